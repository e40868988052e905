/*
 * Declares achievement progress states and the serializable action kinds an achievement tracks,
 * from currency and training to city and dragon events.
 */
using UnityEngine;

/// <summary>
/// Members take implicit values 0 to 3 in declaration order, so reordering them changes their
/// integer values.
/// </summary>
public enum AchievementStatus {
	NotStarted,
	NotComplete,
	ReadyToPassIn,
	Completed,
}

[System.Serializable]
public enum AchievementActionType
{
	EarnHC,
	EarnSC,
	SpendHC,
	SpendSC,
	HireHero,
	FullyTrainHealth,
	FullyTrainShotPower,
	FullyTrainRange,
	FullyTrainReload,
	FullyTrainAOEDOTDuration,
	FullyTrainAOERadius,
	FullyTrainBlitz,
	CityUnlock,
	CityUpgrade,
	KillDragon,
	FlawlessBattle,			//Player taking no damage during round/battle
}
