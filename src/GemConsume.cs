/*
 * Plays a flare burst and then a green square burst, with a label placed at the square's first
 * particle. Play starts the coroutine, IsPlaying stays true until both emitters are empty, and
 * Initialize and Deactivate hide the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GemConsume : BaseParticleEffect
{
	
	public ParticleEmitter primaryFlare;
	public ParticleEmitter greenSquare;
	
	public UILabel	lblEnergySpent;
	
	public override void Initialize()
	{
		primaryFlare.particles = new Particle[0];
		greenSquare.particles = new Particle[0];
		primaryFlare.emit = false;
		greenSquare.emit = false;
			
		gameObject.SetActive(true);
		lblEnergySpent.enabled = false;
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
		primaryFlare.emit = false;
		greenSquare.emit = false;
		
		StopCoroutine("__RunParticleEffect");
		_isPlaying = false;
	}
	
	private IEnumerator __RunParticleEffect()
	{
		primaryFlare.emit = true;
		
		yield return new WaitForEndOfFrame();
		primaryFlare.emit = false;
		
		// The square starts after half the flare's maxEnergy. A maxEnergy of 3 gives 1.5 seconds.
		yield return new WaitForSeconds(primaryFlare.maxEnergy * 0.5f);
		greenSquare.emit = true;
		
		yield return new WaitForEndOfFrame();
		greenSquare.emit = false;
		
		lblEnergySpent.enabled = true;
		// The offset is one localScale.x to the right and a tenth of localScale.y up. A label
		// scale of (10, 30) puts it 10 right and 3 up.
		lblEnergySpent.transform.position = new Vector3(greenSquare.particles[0].position.x + lblEnergySpent.transform.localScale.x, greenSquare.particles[0].position.y + lblEnergySpent.transform.localScale.y * 0.1f, greenSquare.particles[0].position.z);
				
		// Runs until both emitters have no particles left, copying the square's alpha onto the
		// label each frame while the square has particles.
		while(greenSquare.particleCount > 0 || primaryFlare.particleCount > 0)
		{
			if(greenSquare.particleCount > 0)
			{
				lblEnergySpent.transform.position = new Vector3(greenSquare.particles[0].position.x + lblEnergySpent.transform.localScale.x, greenSquare.particles[0].position.y + lblEnergySpent.transform.localScale.y * 0.1f, greenSquare.particles[0].position.z);
				lblEnergySpent.color = new Color(lblEnergySpent.color.r, lblEnergySpent.color.g, lblEnergySpent.color.b, greenSquare.particles[0].color.a);
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		
		// The label is turned off again here, after the last particle of either emitter is gone.
		lblEnergySpent.enabled = false;
		_isPlaying = false;
	}
}
