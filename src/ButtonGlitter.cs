/*
 * Runs a legacy emitter with no set end: after Play, the effect emits and jumps to the position of
 * the transform given to SetTargetTransform each frame, until Stop clears IsPlaying and halts the
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonGlitter : BaseParticleEffect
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
	
	public override void Pause()
	{}
	public override void Stop()
	{
		if(primaryEmitter)
		{
			primaryEmitter.emit = false;
		}
		
		StopCoroutine("__RunParticleEffect");
		_isPlaying = false;
	}
	
	private IEnumerator __RunParticleEffect()
	{
		primaryEmitter.emit = true;
		
		// Nothing inside the loop clears _isPlaying, so only Stop ends it.
		while(_isPlaying)
		{
			// With no target set, the effect stays where it is.
			if(_targetTrans != null)
			{
				transform.position = _targetTrans.position;
			}
			yield return new WaitForEndOfFrame();
		}
		
		_isPlaying = false;
	}
}
