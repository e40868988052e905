// Stand-in for UnityEngine.Time (Unity 4 engine): frame time advanced by Engine.Step (deterministic: real time = sum of unscaled steps).
namespace UnityEngine
{
	public sealed class Time
	{
		static float _timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * _timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			frameCount = 0;
			_timeScale = 1f;
		}
	}
}
