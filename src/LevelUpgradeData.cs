using UnityEngine;

/// <summary>
/// A city's coin production and its four upgrade tiers. Tier arrays are indexed by upgrade level
/// 0 to 3; level -1 (no upgrade) uses the base values. Costs are hard cash, delivery in minutes,
/// coin rate in coins a second.
/// </summary>
[System.Serializable]
public class LevelUpgradeData
{
	public int levelID;
	public float baseCoinRate;
	public float baseCoinMax;
	public float[] upgradeCost;
	public float[] upgradeDelivery;
	public float[] upgradeCoinRate;
	public float[] upgradeCoinMax;
	public bool isLoaded;
	
	public LevelUpgradeData()
	{
		levelID = -1;
		baseCoinRate = 0f;
		baseCoinMax = 0f;
		upgradeCost = new float[4];
		upgradeDelivery = new float[4];
		upgradeCoinRate = new float[4];
		upgradeCoinMax = new float[4];
		isLoaded = false;
	}
}
