/*
 * Runs three legacy emitters together for two seconds, then turns them off and keeps IsPlaying
 * true until all three have no particles left. Initialize clears and silences all three, and Stop
 * halts them and the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarPowerStarShower : BaseParticleEffect
{
	
	public ParticleEmitter floatingLightEmitter;
	public ParticleEmitter swirlingStarEmitter;
	public ParticleEmitter groundAuraEmitter;
	
	public override void Initialize()
	{
		floatingLightEmitter.particles = new Particle[0];
		swirlingStarEmitter.particles = new Particle[0];
		groundAuraEmitter.particles = new Particle[0];
		floatingLightEmitter.emit = false;
		swirlingStarEmitter.emit = false;
		groundAuraEmitter.emit = false;
			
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
		floatingLightEmitter.emit = false;
		swirlingStarEmitter.emit = false;
		groundAuraEmitter.emit = false;
		
		StopCoroutine("__RunParticleEffect");
		_isPlaying = false;
	}
	
	private IEnumerator __RunParticleEffect()
	{
		floatingLightEmitter.emit = true;
		swirlingStarEmitter.emit = true;
		groundAuraEmitter.emit = true;
		
		// WaitForSeconds uses scaled time, so a time scale of 0.5 stretches the two seconds to
		// four real seconds.
		yield return new WaitForSeconds(2);
		floatingLightEmitter.emit = false;
		swirlingStarEmitter.emit = false;
		groundAuraEmitter.emit = false;
		
		// All three counts are checked before each frame wait, so the loop ends on the first frame
		// where every emitter is empty, or at once if they already are.
		bool allParticlesKilled = false;
		while(!allParticlesKilled)
		{
			if(floatingLightEmitter.particleCount == 0 && swirlingStarEmitter.particleCount == 0 && groundAuraEmitter.particleCount == 0)
			{
				allParticlesKilled = true;
			}
			else
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		_isPlaying = false;
	}
}
