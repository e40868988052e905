/*
 * Holds one level's settings as serializable data built on BaseAssetBundleData: scoring points,
 * cash rewards, three star score goals, display text, wave list and energy cost. The constructor
 * sets every field to a starting value, so a new instance has empty strings and an empty wave
 * array rather than nulls. GetAllCharIDsInLevel reads that wave array to gather the distinct
 * character IDs the level uses.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelDetails : BaseAssetBundleData
{
    public int levelID;
    public int zoneID;
    public int battlefieldID;
    public int playerSurvivalPoints;
    public int playerKillPoints;
    public int enemyKillPoints;
    public int softCashReward;
    public int hardCashReward;
    public int scoreGoal_Star1;
    public int scoreGoal_Star2;
    public int scoreGoal_Star3;
    public string levelDescription;
    public string levelTip;
    public string winRequirements;
    public string levelWinDescription;
    public string levelLoseDescription;
    public int waveTotal;
    public WaveData[] waves;
    public int waveInterval;
    public string levelName;
    public int energyCost;

    public bool isLoaded;

    public LevelDetails()
	{
        this.levelID = -1;
		this.zoneID = 0;
		this.battlefieldID = 0;
		
		this.playerSurvivalPoints = 0;
		this.playerKillPoints = 0;
		this.enemyKillPoints = 0; 
		this.softCashReward = 0;
		this.hardCashReward = 0;
		
		this.scoreGoal_Star1 = 0;
		this.scoreGoal_Star2 = 0;
		this.scoreGoal_Star3 = 0; 
        this.levelDescription = string.Empty;
        this.levelTip = string.Empty;
		this.winRequirements = string.Empty;
		this.levelWinDescription = string.Empty; 
		this.levelLoseDescription = string.Empty;

		this.waveTotal = 0;
		// An empty array rather than null lets GetAllCharIDsInLevel loop zero times and return an
		// empty result on a fresh instance.
		this.waves = new WaveData[0];
		this.levelName = string.Empty;
        this.energyCost = 0;
        this.isLoaded = false;
    }
	
	// Return an array of all characters IDs in the Level
	public int[] GetAllCharIDsInLevel()
	{
		// IDs keep first-seen order; waves holding characters 3,5 then 5,7 give [3,5,7].
		List<int> charIDs = new List<int>(0);
		for(int i = 0; i < waves.Length; i++)
		{
			for(int j = 0; j < waves[i].waveCharacters.Length; j++)
			{
				// check if the char already exists
				if (!charIDs.Contains(waves[i].waveCharacters[j].charID)) {
					charIDs.Add(waves[i].waveCharacters[j].charID);
				}
			}
		}
		
		return charIDs.ToArray();
	}
}
