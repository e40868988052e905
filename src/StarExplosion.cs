/*
 * Plays a single burst from a legacy emitter. Emission is on for one frame, and IsPlaying stays
 * true until the emitter has no particles left. Stop ends it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarExplosion : BaseParticleEffect
{
	public ParticleEmitter primaryEmitter;
	
	public override void Initialize()
	{
		primaryEmitter.particles = new Particle[0];
		primaryEmitter.emit = false;
			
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
		primaryEmitter.emit = false;
		
		StopCoroutine("__RunParticleEffect");
		_isPlaying = false;
	}
	
	private IEnumerator __RunParticleEffect()
	{
		primaryEmitter.emit = true;
		// One frame of emission gives the burst before emission is turned off.
		yield return new WaitForEndOfFrame();
		primaryEmitter.emit = false;
		
		while(primaryEmitter.particleCount > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		
		_isPlaying = false;
	}
}
