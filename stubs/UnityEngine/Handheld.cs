// Stand-in for UnityEngine.Handheld and AndroidActivityIndicatorStyle (Unity 4 engine): vibration and the activity indicator print.
namespace UnityEngine
{
	public sealed class Handheld
	{
		static bool _indicatorShown;

		static Handheld()
		{
			Engine.Resetting += delegate { _indicatorShown = false; };
		}

		public static void Vibrate()
		{
			// Only logs a line here; on a device Unity makes it vibrate.
			Debug.Log("Handheld.Vibrate");
		}

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
		}

		public static void StartActivityIndicator()
		{
			_indicatorShown = true;
			Debug.Log("Handheld.StartActivityIndicator");
		}

		public static void StopActivityIndicator()
		{
			if(!_indicatorShown) return;
			_indicatorShown = false;
			Debug.Log("Handheld.StopActivityIndicator");
		}
	}

	public enum AndroidActivityIndicatorStyle
	{
		Large = 0
	}
}
