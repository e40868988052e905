/*
 * Wraps Unity's Social API for Game Center: it authenticates the local user, opens the achievement
 * and leaderboard screens, reports scores and achievement progress, and caches the loaded
 * achievements. Initialize sets the shared instance and starts a silent sign-in. Either
 * authentication callback then loads achievements into _achievements, and that cache is refreshed
 * again after a successful progress report or reset. ShowLeaderboardUI sets a flag so a failed
 * sign-in can show a failure window.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterManager : MonoBehaviour
{
	/// <summary>
	/// Set true just before Social.localUser.Authenticate and cleared by either callback; while it
	/// is true, Authenticate logs and returns without starting another attempt.
	/// </summary>
	private bool								_isAuthenticating;
	/// <summary>
	/// Set only by ShowLeaderboardUI; a failed user-requested sign-in shows the failure window only
	/// while this is true, and that callback clears it.
	/// </summary>
	private bool								_isUserRequestingAuthentication;
	/// <summary>
	/// Null until the first load, after a reset, and after a load that returned no achievements.
	/// </summary>
	private IAchievement[]						_achievements;
	
	private static GameCenterManager			_instance;	
	
	public static string LEADERBOARD_LEVEL				= "AAD_Player_Level";
	public static string LEADERBOARD_CASH				= "AAD_Player_Cash";
	
	/// <summary>
	/// Finds a scene instance lazily on first access; if none exists it logs and returns null, so
	/// callers can get null.
	/// </summary>
	public static GameCenterManager Instance 
	{
		get { 
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameCenterManager)) as GameCenterManager;

				if(_instance == null)
				{
					Debug.Log("Could not locate a GameCenterManager object. You must have exactly one GameCenterManager in the scene.");
				}
			}
			
			return _instance;
 		}
	}	
	
	/// <summary>
	/// Takes over the shared instance even if another was already found, clears both flags, then
	/// starts a sign-in that is not user-requested.
	/// </summary>
	public void Initialize()
	{
		_instance = this;
		_isAuthenticating = false;
		_isUserRequestingAuthentication = false;
		
		Authenticate(false);
	}
	
	/// <summary>
	/// The flag only picks the callback: the user-requested one also opens the leaderboard on
	/// success and can show the failure window.
	/// </summary>
	public void Authenticate(bool pIsUserRequested)
	{
		if(_isAuthenticating)
		{
			Log.Instance.Add("Is Authenticating");
			return;
		}
		
		if(IsGameCenterActive())
		{
			if(!IsUserAuthenticated())
			{
				_isAuthenticating = true;
				
				if(pIsUserRequested)
				{
					Social.localUser.Authenticate(ProcessUserRequestedAuthentication);
				}
				else
				{
					Social.localUser.Authenticate(ProcessInitialAuthentication);
				}
				
				Log.Instance.Add("Authenticating User: " + Social.localUser.userName);
			}
			else
			{
				Log.Instance.Add("User already authenticated");
			}
		}
		else
		{
			Log.Instance.Add("Game Center not active.");
		}
	}
	
	/// <summary>
	/// As written this returns false, so the callers' Game Center branches are not taken.
	/// </summary>
	public bool IsGameCenterActive()
	{
		bool	retVal	= false;
		
		return retVal;
	}
	
	public bool IsUserAuthenticated()
	{
		bool	retVal	= false;
		
		return retVal;
	}
	
	/// <summary>
	/// Used for the silent start-up sign-in; on success it loads achievements and turns on the
	/// default completion banner.
	/// </summary>
	void ProcessInitialAuthentication(bool success)
	{
		if (success) 
		{
			Log.Instance.Add("Authenticated, checking achievements");
			LoadAchievements();
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}
		else
		{
			Log.Instance.Add("Failed to authenticate");
		}

		_isAuthenticating = false;
	}

	void ProcessUserRequestedAuthentication(bool success)
	{
		if (success) 
		{
			Log.Instance.Add("Authenticated, checking achievements");
			LoadAchievements();
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
			// Opens the leaderboard because this sign-in was started by a leaderboard request.
			Social.ShowLeaderboardUI();
		}
		else
		{
			Log.Instance.Add("Failed to authenticate");
			
			if(_isUserRequestingAuthentication)
			{
				MenuManager.Instance.DisplayGameCenterFailWindow();
			}
		}
		
		_isAuthenticating = false;
		_isUserRequestingAuthentication = false;
	}
	
	public void ShowAchievementUI()
	{
		if(IsGameCenterActive())
		{
			if(IsUserAuthenticated())
			{
				Social.ShowAchievementsUI();
			}
		}
	}
	
	public void ShowLeaderboardUI()
	{
		if(IsGameCenterActive())
		{
			if(IsUserAuthenticated())
			{
				Social.ShowLeaderboardUI();
			}
			else
			{
				_isUserRequestingAuthentication = true;
				Authenticate(true);
			}
		}
	}	
	
	public bool ReportScore(string pLeaderboardID, int pScore)
	{
		if (!IsGameCenterActive())
		{
			return false;
		}
		
		if (!IsUserAuthenticated())
		{
			return false;
		}
	
    	bool success = false;
		
		Social.ReportScore(pScore, pLeaderboardID, (bool result) => 
                         {
                               if (result)
                               {
                                  success = true;
								  Log.Instance.Add("Successfully reported score");
                               }
                               else
                               {
									success = false;
									Log.Instance.Add("Failed to report score");
                               }
                         });				
		return success;			
	}
	
	/// <summary>
	/// Adds to the cached percentage: cached 40 plus 25 reports 65. With no cached entry, only 25
	/// is reported.
	/// </summary>
	public bool AddAchievementProgress(string achievementID, float percentageToAdd)
	{
		IAchievement	achieve	= GetAchievement(achievementID);
		
		if(achieve != null)
		{
			return ReportAchievementProgress(achievementID, (float)achieve.percentCompleted + percentageToAdd);
		}
		else
		{
			return ReportAchievementProgress(achievementID, percentageToAdd);
		}
	}
	
	/// <summary>
	/// Checks Social.localUser.authenticated directly. An achievement already cached as completed
	/// returns true without any report.
	/// </summary>
	public bool ReportAchievementProgress(string achievementID, float progressCompleted)
	{
	    if (Social.localUser.authenticated) 
		{			
			if(!IsAchievementComplete(achievementID))
			{
				bool success = false;
				
				Social.ReportProgress(achievementID, progressCompleted, (bool result) =>
            	{
                	if (result)
                	{
						success = true;
                    	// Reloads the cache so later totals start from the new percentage.
                    	LoadAchievements();
						Log.Instance.Add("Successfully reported progress");
                	}
                	else 
					{
						success = false;
						Log.Instance.Add("Failed to report progress");
					}
            	});	
				
				return success;
			}
			else
			{
				return true;
			}
		} 
		else 
		{
			Log.Instance.Add("ERROR: GameCenter user not authenticated");
				
			return false;
		}
	}
	
	public void ResetAchievements()
	{
		GameCenterPlatform.ResetAllAchievements(ResetAchievementsHandler);
	}
	
	void LoadAchievements()
	{
		Social.LoadAchievements(ProcessLoadedAchievements);
	}

	/// <summary>
	/// Clears the cache first, so an empty result leaves it null rather than holding stale entries.
	/// </summary>
	void ProcessLoadedAchievements (IAchievement[] achievements)
	{
		if(_achievements != null)
		{
			_achievements	= null;
		}
		
		if(achievements.Length == 0)
			Log.Instance.Add("Error: no achievements found");
		else
		{
			Log.Instance.Add("Got " + achievements.Length + " achievements");
			
			_achievements	= achievements;
		}
	}
	
	/// <summary>
	/// True only when an entry with this id is marked completed; an unknown id or an empty cache
	/// gives false.
	/// </summary>
	public bool IsAchievementComplete(string achievementID)
	{
		if(_achievements != null)
		{
			foreach(IAchievement achieve in _achievements)
			{
				if(achieve.id == achievementID)
				{
					if(achieve.completed)
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the first cached entry whose id matches, or null.
	/// </summary>
	IAchievement GetAchievement(string achievementID)
	{
		if(_achievements != null)
		{
			foreach(IAchievement achieve in _achievements)
			{
				if(achieve.id == achievementID)
				{
					return achieve;					
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// On success it drops the cache and reloads it, so later progress is added from the reset
	/// values.
	/// </summary>
	void ResetAchievementsHandler(bool status)
	{
		if(status)
		{
			if(_achievements != null)
			{
				_achievements	= null;
			}
			
			LoadAchievements();
			
			Log.Instance.Add("Achievements successfully reset!");
		}
		else
		{
			Log.Instance.Add("Achievements reset failure!");
		}
	}
}
