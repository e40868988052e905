using UnityEngine;
using System.Collections.Generic;
using System;

public class AchievementsWindow : MonoBehaviour 
{
	public UILabel lblNoneAvailable;

	public List<UIAchievementButton> achievementButtons;

	#region BUTTON EVENTS ----

	public void BtnAction_CloseWindow()
	{
        // Lets the map recount achievements that are ready to collect after rewards taken here;
        // the window still closes when no map is in the scene.
        MetaMapInterface mapInterface = FindObjectOfType<MetaMapInterface>();
        if (mapInterface != null)
        {
            mapInterface.CalculateAchievementsReady();
        }
		MenuManager.Instance.BtnAction_CloseWindow();
	}
	public void BtnAction_ShowLeaderboards()
	{
		if (AdManager.Instance) 
		{
			AdManager.Instance.HideBanner();
		}
		GameCenterManager.Instance.ShowLeaderboardUI();
	}
	/// <summary>
	/// pParams[0] is the button index written in the last loop of Initialize; the float is
	/// truncated back to an int.
	/// </summary>
	public void BtnAction_CollectReward( float[] pParams )
	{
		int id = ( int )pParams[ 0 ];
		if (id < achievementButtons.Count)
		{
			AchievementManager.Instance.PassInAchievement(achievementButtons[id].myAchievementData);
			achievementButtons[id].btnCollectReward.Hide(true);
			achievementButtons[id].lblProgress.text = "Completed!";
    		// Rebuilding drops the now-completed achievement and re-sends indexes, so later
    		// buttons can get different data and indexes after a collect.
    		Initialize();
		}
	}
	
	#endregion
	
	#region INITIALIZATION ----
	public UIGrid grid;
	public void Initialize()
	{
		if (AdManager.Instance) 
		{
			AdManager.Instance.HideBanner();
		}
		
		achievementButtons = new List<UIAchievementButton>(0);

		//populate achievementButtons w/ all achievement buttons
		GameObject obj = null;
		UIAchievementButton btn;
		int index = 0;
		bool searchingForButtons = true;
		string indexName = "00";
		// Scans Achievement_00 through Achievement_09, then Achievement_10 without padding, and
		// stops at the first name not found, so a gap hides every later button. GameObject.Find
		// only returns active objects.
		while(searchingForButtons)
		{
			if (index < 10)
			{
				indexName = "0" + index;
			}
			else
			{
				indexName = index.ToString();
			}
			obj = GameObject.Find("Achievement_" + indexName);
			
			if (obj)
			{
				btn = obj.GetComponent<UIAchievementButton>();
				if (btn != null)
				{
					achievementButtons.Add(btn);
				}
				index++;
			}
			else
			{
				searchingForButtons = false;
			}
		}
		
		AchievementStatus playersAchievementStatus = AchievementStatus.NotStarted;
		int playersAchievementValue = 0;
		
		//starting w/ Achievement_00, load achievement data for UI
		
		List<AchievementData> eligibleAchievements = new List<AchievementData>(GameManager.Instance._achievementsList.ToArray());
		
		AchievementStatus prereqStatus = AchievementStatus.NotStarted;
		int prereqID = -1;
		//go through all achievemetns and remove anything not eligible -- aka if its completed, its not eligible (you only see what you can go for)
		for (int i = 0; i < eligibleAchievements.Count; i++)
		{
			prereqStatus = GameManager.Instance.playerData.LoadPlayerAchievementStatus(eligibleAchievements[i].id);
			if (prereqStatus != AchievementStatus.Completed)	//not completed
			{
				prereqID = eligibleAchievements[i].prerequisiteID;
				// prerequisiteID -1 means no prerequisite; otherwise the achievement shows only
				// once its prerequisite is Completed.
				if (prereqID == -1 || (prereqID > -1 && GameManager.Instance.playerData.LoadPlayerAchievementStatus(prereqID) == AchievementStatus.Completed))
				{
					//valid option to go for
					//dont do nuthin'
				}
				else
				{
					//not eligible 'cause must go for prereq before can do this one
					eligibleAchievements[ i ] = null;
				}
			}
			else
			{
				//not eligible 'cause its completed
				eligibleAchievements[ i ] = null;
			}
		}
		
		//remove all null entries (all not-eligible entries)
		eligibleAchievements.RemoveAll(delegate( AchievementData element ){ return element == null; });
		
		
		//go through buttons and if there are more buttons then there are eligible achievements, destroy extra buttons
		for (int i = 0; i < achievementButtons.Count; i++)
		{
			//if we have more buttons then we have achievements
			if (i >= eligibleAchievements.Count)
			{
				// Only buttons past the eligible count are destroyed, so the remaining names stay
				// contiguous for the next scan.
				GameObject.Destroy(achievementButtons[i].gameObject);
				achievementButtons[i] = null;
			}
			else
			{
				//get achievement data
				AchievementData achievementData = eligibleAchievements[ i ];

				//calculate player's achievementLevel so we can update UI accordingly
				playersAchievementValue = AchievementManager.Instance.GetPlayerAchievementValue(achievementData.action, achievementData.objectID);

				//check to see if achievement has been just completed, if so, set to completed 
				AchievementManager.Instance.CheckForAchievementCompletion(achievementData, playersAchievementValue);
				
				//get player's achievementStatus based on the value we just calc'd above
				playersAchievementStatus = GameManager.Instance.playerData.LoadPlayerAchievementStatus(achievementData.id);
				
				
				//update UI w data
				achievementButtons[ i ].Initialize(achievementData, playersAchievementStatus, playersAchievementValue);
			}
		}
		
		//go through the lists and remove all null entries
		achievementButtons.RemoveAll(delegate( UIAchievementButton element ){ return element == null; });
		
		
		lblNoneAvailable.text = string.Empty;

        // Pass each collect button its index
        UIButtonMessageEx uIBBtn = null;
        for (int x = 0; x < achievementButtons.Count; x++)
        {
            uIBBtn = achievementButtons[x].btnCollectReward.GetComponent<UIButtonMessageEx>();
            if (uIBBtn)
            {
                // This is the index into achievementButtons after null removal, the position
                // BtnAction_CollectReward reads back; the third button gets {2}.
                uIBBtn.pParam = new float[] { x };
            }
        }

		//LINE UP
		grid.repositionNow = true;
	}
	
	#endregion

    public NarrativeModelControl narAnimControl;
}
