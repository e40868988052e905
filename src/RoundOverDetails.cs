/*
 * Gathers one finished round's outcome: win flag, score, payouts, star rating and the characters
 * in it.
 */
using System;
using UnityEngine;

[Serializable]
public class RoundOverDetails
{
	public int levelID;

	public bool didWin;

	public int totalRoundScore;

	public int villagersSaved;

	public int rewardSoftCash;

	public int survivalSoftCash;

	public int starRating;

	public BaseCharacter[] charactersInRound;

	public RoundOverDetails()
	{
		levelID = 0;
		didWin = false;
		totalRoundScore = 0;
		villagersSaved = 0;
		rewardSoftCash = 0;
		survivalSoftCash = 0;
		starRating = 0;
		// An empty array rather than null, so loops over charactersInRound run zero times until
		// one is assigned.
		charactersInRound = new BaseCharacter[0];
	}
}
