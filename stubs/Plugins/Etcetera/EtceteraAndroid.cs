// Stand-in for Prime31's EtceteraAndroid: playing a movie prints its path, nothing is shown.
using UnityEngine;

public class EtceteraAndroid
{
	public enum ScalingMode
	{
		None,
		AspectFit
	}

	public static void playMovie(string pathOrUrl, uint bgColor, bool showControls, ScalingMode scalingMode, bool closeOnTouch)
	{
		Debug.Log("Etcetera: play movie " + pathOrUrl);
	}
}
