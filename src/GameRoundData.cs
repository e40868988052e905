/*
 * Tracks the state of one running round; the constructor calls ResetData, so a new object and a
 * reset one start alike.
 */
using System;
using UnityEngine;

[Serializable]
public class GameRoundData
{
	public LevelDetails curLevelDetails;

	public float playerHealth;

	public int playerCoins;

	public float tmrTotalGameTime;

	public bool isGameLevelRunning;

	public GameRoundData()
	{
		ResetData();
	}

	public void ResetData()
	{
		tmrTotalGameTime = 0f;
		playerHealth = 0f;
		playerCoins = 0;
		isGameLevelRunning = false;
		// Each reset assigns a fresh LevelDetails, so curLevelDetails is set right after
		// construction.
		curLevelDetails = new LevelDetails();
	}

	public void SetLevelDetails()
	{
	}
}
