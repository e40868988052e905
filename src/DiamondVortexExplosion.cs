/*
 * Plays two one-shot bursts from legacy emitters in turn: diamonds first, then red flares once
 * every diamond particle is gone. IsPlaying turns false only after the flares are gone too, and
 * Stop halts both emitters and the sequence at any point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiamondVortexExplosion : BaseParticleEffect
{
	
	public ParticleEmitter diamondEmitter;
	public ParticleEmitter redFlareEmitter;
	
	public override void Initialize()
	{
		diamondEmitter.particles = new Particle[0];
		redFlareEmitter.particles = new Particle[0];
		diamondEmitter.emit = false;
		redFlareEmitter.emit = false;
			
		gameObject.SetActive(true);
	}
	
	public override void Deactivate()
	{
		Initialize();
		gameObject.SetActive(false);
	}
	
	public override void Play()
	{
		_isPlaying = true;
		StartCoroutine("__RunParticleEffect");
	}
	
	public override void Pause(){}
	public override void Stop()
	{
		diamondEmitter.emit = false;
		redFlareEmitter.emit = false;
		
		StopCoroutine("__RunParticleEffect");
		_isPlaying = false;
	}
	
	private IEnumerator __RunParticleEffect()
	{
		diamondEmitter.emit = true;
		// Emitting for a single frame gives one burst, and turning emission off lets particleCount
		// fall to zero.
		yield return new WaitForEndOfFrame();
		diamondEmitter.emit = false;
		
		while(diamondEmitter.particleCount > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		
		redFlareEmitter.emit = true;
		yield return new WaitForEndOfFrame();
		redFlareEmitter.emit = false;
		
		while(redFlareEmitter.particleCount > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		
		_isPlaying = false;
	}
}
