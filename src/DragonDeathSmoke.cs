/*
 * Emits smoke for 0.75 seconds, then stops emission, waits for the remaining particles to die,
 * clears the system and sets IsPlaying false. Stop cuts this short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonDeathSmoke : BaseParticleEffect
{
	public ParticleSystem primarySystem;
	
	
	public override void Initialize()
	{
		primarySystem.Clear();
		primarySystem.Stop();
			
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
	
	public override void Pause()
	{}
	public override void Stop()
	{
		if(primarySystem)
		{
			primarySystem.Stop();
		}
		
		StopCoroutine("__RunParticleEffect");
		_isPlaying = false;
	}
	
	private IEnumerator __RunParticleEffect()
	{
		primarySystem.Play();
		yield return new WaitForSeconds(0.75f);
		// This ends emission but leaves live particles, which the IsAlive loop waits out.
		primarySystem.Stop();
		while(primarySystem.IsAlive())
		{
			yield return new WaitForEndOfFrame();
		}
		primarySystem.Clear();
		_isPlaying = false;
	}
}
