// Stand-in for UnityEngine.Random (Unity 4 engine): seeded pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static int _seed = System.Environment.TickCount;
		static System.Random _rng = new System.Random(_seed);

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _rng = new System.Random(value); }
		}

		// 0..1, both ends included.
		public static float value { get { return (float)(_rng.Next(0, 16777217) / 16777216.0); } }

		// Float range includes max.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Int range excludes max; returns min when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : _rng.Next(min, max); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
