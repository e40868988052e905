// Stand-in for Prime31's FlurryAndroid (analytics): prints each call and keeps the logged event names in loggedEvents for tests.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class FlurryAndroid
	{
		/// <summary>Names of the events that reached analytics, in order.</summary>
		public static List<string> loggedEvents = new List<string>();

		public static void onStartSession(string apiKey, bool initializeAppCircle, bool enableTestAds)
		{
			Debug.Log("Flurry: onStartSession " + apiKey + " " + initializeAppCircle + " " + enableTestAds);
		}

		public static void onEndSession()
		{
			Debug.Log("Flurry: onEndSession");
		}

		public static void setLogEnabled(bool enable)
		{
			Debug.Log("Flurry: setLogEnabled " + enable);
		}

		public static void logEvent(string eventName, bool isTimed)
		{
			Debug.Log("Flurry: logEvent " + eventName + " " + isTimed);
			loggedEvents.Add(eventName);
		}
	}
}
