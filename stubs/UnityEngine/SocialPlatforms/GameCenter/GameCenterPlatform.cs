// Stand-in for UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform (Unity 4): no Game Center here; calls print, resets fail.
using System;

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
			Debug.Log("GameCenterPlatform.ShowDefaultAchievementCompletionBanner(" + value + ")");
		}

		public static void ResetAllAchievements(Action<bool> callback)
		{
			Debug.Log("GameCenterPlatform.ResetAllAchievements: no Game Center");
			if(callback != null) callback(false);
		}
	}
}
