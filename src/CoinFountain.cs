/*
 * Plays one particle system once. Play starts a coroutine that keeps IsPlaying true until the
 * system is no longer alive, and Stop halts the system and the coroutine at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinFountain : BaseParticleEffect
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
		// The first IsAlive check comes one frame after Play.
		yield return new WaitForEndOfFrame();
		while(primarySystem.IsAlive())
		{
			yield return new WaitForEndOfFrame();
		}
		_isPlaying = false;
	}
}
