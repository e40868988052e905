// Stand-in for UnityEngine.Social (Unity 4 Social API): no platform is reachable, the user is never authenticated.
// Sign-in and reports answer false, achievement lists are empty and the native screens only print.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser _localUser = new LocalUser();

		public static ILocalUser localUser { get { return _localUser; } }

		/// <summary>
		/// Only logs, unlike Unity, which opens the platform's leaderboard screen.
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social.ShowLeaderboardUI: no social platform");
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social.ShowAchievementsUI: no social platform");
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social.ReportScore(" + score + ", " + board + "): not authenticated");
			if(callback != null) callback(false);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social.ReportProgress(" + achievementID + ", " + progress + "): not authenticated");
			if(callback != null) callback(false);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Debug.Log("Social.LoadAchievements: not authenticated");
			if(callback != null) callback(new IAchievement[0]);
		}

		sealed class LocalUser : ILocalUser
		{
			public string userName { get { return ""; } }

			public bool authenticated { get { return false; } }

			/// <summary>
			/// Always fails here; Unity passes on the active platform's sign-in result.
			/// </summary>
			public void Authenticate(Action<bool> callback)
			{
				Debug.Log("Social.localUser.Authenticate: no social platform, not authenticated");
				if(callback != null) callback(false);
			}
		}
	}
}
