// Stand-in for UnityEngine.Time (Unity 4 engine): frame time advanced by Engine.Step (deterministic: real time = sum of unscaled steps).
namespace UnityEngine
{
	public sealed class Time
	{
		static float _timeScale = 1f;
		static float _fixedDeltaTime = 0.02f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
		public static int frameCount { get; private set; }

		static float _levelLoadTime;

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return _fixedDeltaTime; }
			set { _fixedDeltaTime = value; }
		}

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * _timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void LevelLoaded()
		{
			_levelLoadTime = time;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			frameCount = 0;
			_levelLoadTime = 0f;
			_timeScale = 1f;
			_fixedDeltaTime = 0.02f;
		}
	}
}
