/*
 * Plays a particle system with no coroutine, so IsPlaying stays true until Stop, which also
 * detaches the object from its parent.
 */
using UnityEngine;

public class DizzySparkles : BaseParticleEffect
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
		primarySystem.Play();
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
		transform.parent = null;
		_isPlaying = false;
	}
}
