// Stand-in for UnityEngine.Particle (Unity 4 legacy particles): one particle of a ParticleEmitter.
namespace UnityEngine
{
	public struct Particle
	{
		internal float _energy;

		public Vector3 position { get; set; }

		public Color color { get; set; }
	}
}
