// Stand-in for UnityEngine.ParticleSystem (Unity 4 Shuriken): counts particles by time, draws nothing.
// Play/Stop/Pause/Clear/IsAlive also cover child systems. Emits emissionRate a second for `duration` seconds (for ever when
// loop), each particle living startLifetime seconds (at most maxParticles); IsAlive while emitting or any particle lives.
// Defaults: no loop, 1 s, 10 a second, 1 s lifetime, so an effect a view leaves unset ends by itself.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		List<float> _lives = new List<float>();
		bool _emitting;
		bool _paused;
		float _time;
		float _pending;

		public ParticleSystem()
		{
			duration = 1f;
			startLifetime = 1f;
			emissionRate = 10f;
			maxParticles = 1000;
		}

		public bool loop { get; set; }
		public float duration { get; internal set; }
		public float startLifetime { get; set; }
		public float emissionRate { get; set; }
		public int maxParticles { get; set; }

		public void Play()
		{
			foreach(ParticleSystem ps in Family())
			{
				if(!ps._emitting)
				{
					ps._time = 0f;
					ps._pending = 0f;
				}
				ps._emitting = true;
				ps._paused = false;
			}
		}

		public void Stop()
		{
			foreach(ParticleSystem ps in Family())
			{
				ps._emitting = false;
				ps._paused = false;
			}
		}

		public void Pause()
		{
			foreach(ParticleSystem ps in Family()) ps._paused = true;
		}

		public void Clear()
		{
			foreach(ParticleSystem ps in Family()) ps._lives.Clear();
		}

		public bool IsAlive()
		{
			foreach(ParticleSystem ps in Family())
			{
				if(ps._emitting || ps._lives.Count > 0) return true;
			}
			return false;
		}

		internal override void EngineTick(float dt)
		{
			if(_paused) return;
			for(int i = _lives.Count - 1; i >= 0; i--)
			{
				_lives[i] -= dt;
				if(_lives[i] <= 0f) _lives.RemoveAt(i);
			}
			if(!_emitting) return;
			_time += dt;
			_pending += emissionRate * dt;
			for(; _pending >= 1f; _pending -= 1f)
			{
				if(_lives.Count < maxParticles) _lives.Add(startLifetime);
			}
			if(!loop && _time >= duration) _emitting = false;
		}

		ParticleSystem[] Family()
		{
			return _gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
