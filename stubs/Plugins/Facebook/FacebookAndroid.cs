// Stand-in for Prime31's FacebookAndroid: prints each call; no session is ever opened, so login fires FacebookManager.loginFailedEvent.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class FacebookAndroid
	{
		public static void init(bool printKeyHash)
		{
			Debug.Log("Facebook: init");
		}

		public static string getAppLaunchUrl()
		{
			Debug.Log("Facebook: getAppLaunchUrl");
			return string.Empty;
		}

		/// <summary>
		/// Prime31's plugin opens the native Facebook login, but this stub always fails:
		/// PluginCallbacks raises FacebookManager.loginFailedEvent on a later frame.
		/// </summary>
		public static void loginWithReadPermissions(string[] permissions)
		{
			Debug.Log("Facebook: loginWithReadPermissions " + string.Join(",", permissions));
			PluginCallbacks.Later(() => FacebookManager.loginFailed(new P31Error("no Facebook session available")));
		}

		public static void reauthorizeWithReadPermissions(string[] permissions)
		{
			Debug.Log("Facebook: reauthorizeWithReadPermissions " + string.Join(",", permissions));
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			Debug.Log("Facebook: reauthorizeWithPublishPermissions " + string.Join(",", permissions) + " " + defaultAudience);
		}

		/// <summary>
		/// This is always false here because no session ever opens, and the other calls only log or
		/// return empty values.
		/// </summary>
		public static bool isSessionValid()
		{
			return false;
		}

		public static string getAccessToken()
		{
			return string.Empty;
		}

		public static List<object> getSessionPermissions()
		{
			return new List<object>();
		}

		public static void logout()
		{
			Debug.Log("Facebook: logout");
		}

		public static void showDialog(string dialogType, Dictionary<string, string> options)
		{
			Debug.Log("Facebook: showDialog " + dialogType);
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			Debug.Log("Facebook: showFacebookShareDialog");
		}

		public static void setAppVersion(string version)
		{
			Debug.Log("Facebook: setAppVersion " + version);
		}

		public static void logEvent(string eventName, Dictionary<string, object> parameters)
		{
			Debug.Log("Facebook: logEvent " + eventName);
		}

		public static void logEvent(string eventName, double valueToSum, Dictionary<string, object> parameters)
		{
			Debug.Log("Facebook: logEvent " + eventName + " " + valueToSum);
		}
	}
}
