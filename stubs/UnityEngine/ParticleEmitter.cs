// Stand-in for UnityEngine.ParticleEmitter (Unity 4 legacy particles): keeps particles alive by time, draws nothing.
// While emit is on it adds particles at the emitter's position (minEmission..maxEmission a second, at least one on the
// first frame) that live minEnergy..maxEnergy seconds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		static readonly System.Random _rng = new System.Random(1);

		List<Particle> _particles = new List<Particle>();
		float _pending;
		bool _wasEmitting;

		public ParticleEmitter()
		{
			emit = true;
			minEnergy = 3f;
			maxEnergy = 3f;
			minEmission = 50f;
			maxEmission = 50f;
		}

		public bool emit { get; set; }
		public float minEnergy { get; set; }
		public float maxEnergy { get; set; }
		public float minEmission { get; set; }
		public float maxEmission { get; set; }

		/// <summary>A copy of the live particles; setting it replaces them.</summary>
		public Particle[] particles
		{
			get { return _particles.ToArray(); }
			set { _particles = new List<Particle>(value ?? new Particle[0]); }
		}

		public int particleCount { get { return _particles.Count; } }

		internal override void EngineTick(float dt)
		{
			for(int i = _particles.Count - 1; i >= 0; i--)
			{
				Particle p = _particles[i];
				p._energy -= dt;
				if(p._energy <= 0f) _particles.RemoveAt(i);
				else _particles[i] = p;
			}
			if(!emit)
			{
				_wasEmitting = false;
				_pending = 0f;
				return;
			}
			_pending += Between(minEmission, maxEmission) * dt;
			if(!_wasEmitting && _pending < 1f) _pending = 1f;
			_wasEmitting = true;
			for(; _pending >= 1f; _pending -= 1f)
			{
				Particle p = new Particle();
				p.position = transform.position;
				p.color = Color.white;
				p._energy = Between(minEnergy, maxEnergy);
				_particles.Add(p);
			}
		}

		static float Between(float a, float b)
		{
			return a + (b - a) * (float)_rng.NextDouble();
		}
	}
}
