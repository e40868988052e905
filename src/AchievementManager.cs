/*
 * Tracks player progress toward achievements and moves them through their statuses. TrackAction
 * selects the entries in GameManager's achievement list that match an action and object ID, drops
 * those already finished or still waiting on a prerequisite, updates and saves the player's
 * running counters, and tests each remaining entry with CheckForAchievementCompletion, which marks
 * it ReadyToPassIn. PassInAchievement then pays the rewards and marks it Completed, which opens
 * the next entry of a chain. GetPlayerAchievementValue reads the current progress without changing
 * it. AchievementData is the serializable record for one entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour
{
	//Singleton
	private static AchievementManager _instance = null;
	/// <summary>
	/// Lazy lookup: the first access searches the scene with FindObjectOfType and caches the
	/// result; if none exists it logs and returns null, and later accesses search again.
	/// </summary>
	public static AchievementManager Instance { get { 
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(AchievementManager)) as AchievementManager;
				if (_instance == null)
				{
					Debug.Log("Could not locate a AchievementManager object. You must have exactly one AchievementManager in the scene.");
				}
			}
			return _instance; }}
	
	//Init
	public void Initialize()
	{
		// Sets the cached instance directly, so Instance skips the scene search once this has been
		// called.
		_instance = this;
	}
	
	///////////////////////////////////////////////////////////////////////////
	// Player Achievement Values
	///////////////////////////////////////////////////////////////////////////
	public int GetPlayerAchievementValue( AchievementActionType pAction, int pObjectID )
	{
		// Counter actions return the player's running totals; every other action returns 1 when
		// its condition for pObjectID holds and 0 otherwise. Nothing is written back.
		int fAmount = 0;
		CharacterData fCharData = null;
		
		switch (pAction) 
		{
		case AchievementActionType.EarnSC:
			fAmount = GameManager.Instance.playerData.TotalSoftCashEarned;
			break;
		case AchievementActionType.EarnHC:
			fAmount = GameManager.Instance.playerData.TotalHardCashEarned;
			break;
		case AchievementActionType.SpendSC:
			fAmount = GameManager.Instance.playerData.TotalSoftCashSpent;
			break;
		case AchievementActionType.SpendHC:
			fAmount = GameManager.Instance.playerData.TotalHardCashSpent;
			break;
		case AchievementActionType.KillDragon:
			fAmount = GameManager.Instance.playerData.TotalDragonsKilled;
			break;
		case AchievementActionType.CityUnlock:
			// Here pObjectID is compared with the player level: with PlayerLevel 5, object IDs 1
			// to 5 give 1 and 6 gives 0.
			if(GameManager.Instance.playerData.PlayerLevel >= pObjectID)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		case AchievementActionType.CityUpgrade:
			// CityUpgradeLevel is indexed by object ID minus one, so object ID 3 reads slot 2; any
			// level above -1 in that slot counts as upgraded.
			if(pObjectID > -1 && GameManager.Instance.playerData.CityUpgradeLevel[pObjectID-1] > -1)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		
		case AchievementActionType.HireHero:
			// Find returns the first character with this charID; only a recruit state other than
			// Locked and Unlocked counts as hired.
			fCharData = GameManager.Instance._characterDataList.Find(delegate(CharacterData element) { return element.charID == pObjectID; });
			if(fCharData.recruiteState != RecruitState.Locked && fCharData.recruiteState != RecruitState.Unlocked)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		case AchievementActionType.FullyTrainHealth:
			fCharData = GameManager.Instance._characterDataList.Find(delegate(CharacterData element) { return element.charID == pObjectID; });
			// Each FullyTrain case follows this pattern on its own rank field: reaching
			// MAX_UPGRADE_RANK gives 1.
			if(fCharData.healthRank >= UpgradeData.MAX_UPGRADE_RANK)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		case AchievementActionType.FullyTrainShotPower:
			fCharData = GameManager.Instance._characterDataList.Find(delegate(CharacterData element) { return element.charID == pObjectID; });
			if(fCharData.shotPowerRank >= UpgradeData.MAX_UPGRADE_RANK)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		case AchievementActionType.FullyTrainRange:
			fCharData = GameManager.Instance._characterDataList.Find(delegate(CharacterData element) { return element.charID == pObjectID; });
			if(fCharData.rangeRank >= UpgradeData.MAX_UPGRADE_RANK)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		case AchievementActionType.FullyTrainReload:
			fCharData = GameManager.Instance._characterDataList.Find(delegate(CharacterData element) { return element.charID == pObjectID; });
			if(fCharData.reloadSpeedRank >= UpgradeData.MAX_UPGRADE_RANK)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		case AchievementActionType.FullyTrainAOEDOTDuration:
			fCharData = GameManager.Instance._characterDataList.Find(delegate(CharacterData element) { return element.charID == pObjectID; });
			if(fCharData.aoeDOTDurationRank >= UpgradeData.MAX_UPGRADE_RANK)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		case AchievementActionType.FullyTrainAOERadius:
			fCharData = GameManager.Instance._characterDataList.Find(delegate(CharacterData element) { return element.charID == pObjectID; });
			if(fCharData.aoeRadiusRank >= UpgradeData.MAX_UPGRADE_RANK)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		case AchievementActionType.FullyTrainBlitz:
			fCharData = GameManager.Instance._characterDataList.Find(delegate(CharacterData element) { return element.charID == pObjectID; });
			if(fCharData.blitzStrRank >= UpgradeData.MAX_UPGRADE_RANK)
			{ fAmount = 1; }
			else
			{ fAmount = 0; }
			break;
		// No condition is read here, so FlawlessBattle always reports 0.
		case AchievementActionType.FlawlessBattle:
			break;
		}
		
		return fAmount;
	}

	public void ResetAchievements()
	{
		
	}
	
	public void TrackAction( AchievementActionType pAction, int pAmount )
	{
		// Passes -1 as the object ID, so only entries whose objectID is -1 are matched.
		TrackAction( pAction, -1, pAmount );
	}

	public void TrackAction( AchievementActionType pAction, int pObjectID, int pAmount )
	{
		List<AchievementData> fAchievementList = null;

		//Load proper chain of achievements
		fAchievementList = GameManager.Instance._achievementsList.
			FindAll(delegate(AchievementData element) { return element.action == pAction && element.objectID == pObjectID; });
		
		//Chains can't have mulitple not completed until you clear the prerequisite, remove all with valid prereqs
		AchievementStatus fAchievementStatus = AchievementStatus.NotStarted;
	
		// After this loop each surviving entry is neither ReadyToPassIn nor Completed, and has
		// either no prerequisite (-1) or a Completed one; in a chain A, B, C with A completed,
		// only B survives.
		for(int i=0; i<fAchievementList.Count; i++)
		{

			fAchievementStatus = GameManager.Instance.playerData.LoadPlayerAchievementStatus(fAchievementList[i].id);
			
			if(fAchievementStatus == AchievementStatus.Completed || 
			   fAchievementStatus == AchievementStatus.ReadyToPassIn)
			{
				// Entries are nulled rather than removed so the index loop stays valid; RemoveAll
				// clears them afterwards.
				fAchievementList[i] = null;
			}
			else
			{
				//we want to go as deep as possible into the chain
				int fPreID = fAchievementList[i].prerequisiteID;
				// A prerequisite that is only ReadyToPassIn still blocks, so the next link opens
				// only after PassInAchievement.
				if(fPreID == -1 || 
				   (fPreID > -1 && GameManager.Instance.playerData.LoadPlayerAchievementStatus(fPreID) == AchievementStatus.Completed))
				{
					//the right one just proceed
				}
				else
				{
					//remove entry, prereq not met
					fAchievementList[i] = null;
				}
			}
		}
		
		//Clean nulls
		fAchievementList.RemoveAll(delegate(AchievementData element) { return element == null; });
		
		//Update Track Count

		int fPlayerTotalAmount = 0;//Will range between new matching amount of previous

		// Cumulative actions add pAmount and test the new total: 4 dragons killed plus pAmount 1
		// gives 5. One-shot actions ignore pAmount and use 1. An action with no case leaves the
		// total at 0, which skips saving and checking.
		switch (pAction) 
		{
		case AchievementActionType.EarnSC:
			GameManager.Instance.playerData.TotalSoftCashEarned += pAmount;
			fPlayerTotalAmount = GameManager.Instance.playerData.TotalSoftCashEarned;
			break;
		case AchievementActionType.EarnHC:
			GameManager.Instance.playerData.TotalHardCashEarned += pAmount;
			fPlayerTotalAmount = GameManager.Instance.playerData.TotalHardCashEarned;
			break;
		case AchievementActionType.SpendSC:
			GameManager.Instance.playerData.TotalSoftCashSpent += pAmount;
			fPlayerTotalAmount = GameManager.Instance.playerData.TotalSoftCashSpent;
			break;
		case AchievementActionType.SpendHC:
			GameManager.Instance.playerData.TotalHardCashSpent += pAmount;
			fPlayerTotalAmount = GameManager.Instance.playerData.TotalHardCashSpent;
			break;
		case AchievementActionType.KillDragon:
			GameManager.Instance.playerData.TotalDragonsKilled += pAmount;
			fPlayerTotalAmount = GameManager.Instance.playerData.TotalDragonsKilled;
			break;
		case AchievementActionType.CityUnlock:
			fPlayerTotalAmount = 1;
			break;
		case AchievementActionType.CityUpgrade:
			fPlayerTotalAmount = 1;
			break;
		case AchievementActionType.HireHero:
			fPlayerTotalAmount = 1;
			break;
		case AchievementActionType.FlawlessBattle:
			fPlayerTotalAmount = 1;
			break;
		case AchievementActionType.FullyTrainRange:
			fPlayerTotalAmount = 1;

			break;
		case AchievementActionType.FullyTrainBlitz:
			fPlayerTotalAmount = 1;

			break;
		case AchievementActionType.FullyTrainHealth:
			fPlayerTotalAmount = 1;

			break;
		case AchievementActionType.FullyTrainShotPower:
			fPlayerTotalAmount = 1;

			break;
		case AchievementActionType.FullyTrainReload:
		case AchievementActionType.FullyTrainAOEDOTDuration:
		case AchievementActionType.FullyTrainAOERadius:
			fPlayerTotalAmount = 1;
			break;
		}
		
		//Save session progress
		if(fPlayerTotalAmount > 0)
		{
			// Counters are saved before any entry is checked, so the totals persist even when
			// nothing completes.
			GameManager.Instance.playerData.SavePlayerAchievementData();
			
			//Verify achievements
			for(int i=0; i<fAchievementList.Count; i++)
			{
				if(GameManager.Instance.playerData.LoadPlayerAchievementStatus(fAchievementList[i].id) != AchievementStatus.Completed)
				{
					CheckForAchievementCompletion(fAchievementList[i], fPlayerTotalAmount);
				}
			}
		}
	}

	/// <summary>
	/// Returns true and stores ReadyToPassIn when pAmount reaches pData.amount, for example 10
	/// against an amount of 10; below that nothing is saved. Rewards wait for PassInAchievement.
	/// </summary>
	public bool CheckForAchievementCompletion(AchievementData pData, int pAmount)
	{
		if( pAmount >= pData.amount )
		{
			//Check for Completion
			GameManager.Instance.playerData.SavePlayerAchievementStatus(pData.id, AchievementStatus.ReadyToPassIn);
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Grants the hard and soft cash rewards, skipping zero or negative amounts, then stores
	/// Completed, which lets a chain entry whose prerequisiteID is this id pass TrackAction's
	/// filter.
	/// </summary>
	public void PassInAchievement(AchievementData pData)
	{
		//Check for Completion
		if(pData.rewardHC > 0)
		{
			GameManager.Instance.AwardHardCash( pData.rewardHC );
		}
		
		if(pData.rewardSC > 0)
		{
			GameManager.Instance.AwardSoftCash( pData.rewardSC );
		}
		
		GameManager.Instance.playerData.SavePlayerAchievementStatus(pData.id, AchievementStatus.Completed);
	}

}

//Data Structure for all achievements, no additional logic
[System.Serializable]
public class AchievementData
{
	public int id;
	/// <summary>
	/// TrackAction treats -1 as no prerequisite; any other value requires that id to be Completed.
	/// </summary>
	public int prerequisiteID;//Chains require previous to be completed before .01
	public int nextChainID;//Ref ID for next in chain
	public string title;
	public string description;
	public string instructions;
	public string iconName;
	public AchievementActionType action;
	public int objectID;
	public int amount;
	public int rewardHC;
	public int rewardSC;
	public AchievementStatus status;
	
	public bool isLoaded;

	//Default constructor
	public AchievementData()
	{	}
	
	//ID constructor
	public AchievementData( int pID )
	{
		// This constructor sets prerequisiteID to 0 rather than -1, so TrackAction gates such an
		// entry on achievement 0 being Completed.
		id = pID;//Must Be unique
		nextChainID = 0;
		title = "Name";//50C w~17C
		description = "Description";//100c w~30C
		instructions = "SubDescription";//thirdly questsish
		iconName = "DefaultIcon";
		prerequisiteID = 0;
		action = AchievementActionType.EarnHC;
		amount = 0;
		objectID = 0;
		rewardHC = 0;
		rewardSC = 0;
		isLoaded = false;
	}
	
	//Clone function
	public AchievementData Clone()
	{
		// Copies every field except status, which stays at its default in the clone.
		AchievementData fData = new AchievementData();
		fData.id = id;
		fData.prerequisiteID = prerequisiteID;
		fData.nextChainID = nextChainID;
		fData.title = title;//50C w~17C
		fData.description = description;//100c w~30C
		fData.instructions = instructions;//thirdly questsish
		fData.iconName = iconName;
		fData.action = action;
		fData.objectID = objectID;
		fData.amount = amount;
		fData.rewardHC = rewardHC;
		fData.rewardSC = rewardSC;
		fData.isLoaded = isLoaded;
		return fData;
	}
}
