using UnityEngine;

/// <summary>
/// One hero's upgrades, one array per track. As a table (CSVLoader.LoadCharUpgradeData) each array
/// holds ranks 1 to MAX_UPGRADE_RANK at index rank - 1. As the hero's owned upgrades
/// (PlayerData.LoadCharacterUpgrades) each array holds exactly the ranks bought so far.
/// </summary>
[System.Serializable]
public class CharUpgradesData
{
	public UpgradeData[] health;
	public UpgradeData[] shotPower;
	public UpgradeData[] range;
	public UpgradeData[] reloadSpeed;
	public UpgradeData[] aoeDOTDuration;
	public UpgradeData[] aoeRadius;
	public UpgradeData[] blitzPower;
	public string characterName;
	
	/// <summary>
	/// Starts with empty tracks, so an instance with nothing loaded reads as rank 0 everywhere.
	/// </summary>
	public CharUpgradesData()
	{
		health = new UpgradeData[0];
		shotPower = new UpgradeData[0];
		range = new UpgradeData[0];
		reloadSpeed = new UpgradeData[0];
		aoeDOTDuration = new UpgradeData[0];
		aoeRadius = new UpgradeData[0];
		blitzPower = new UpgradeData[0];
		characterName = string.Empty;
	}
	
	/// <summary>
	/// The rank bought so far on an owned-upgrades instance: the length of the track, the same
	/// count PlayerData.SaveCharacterUpgrades stores.
	/// </summary>
	public int GetUpgradeRank(UpgradeType pType)
	{
		UpgradeData[] track = GetTrack(pType);
		return (track == null) ? 0 : track.Length;
	}
	
	/// <summary>
	/// The entry of a 1-based rank on a table instance, or null when the track has no such rank.
	/// </summary>
	public UpgradeData GetUpgradeDataByType(UpgradeType pType, int pRank)
	{
		UpgradeData[] track = GetTrack(pType);
		if (track == null || pRank < 1 || pRank > track.Length)
		{
			return null;
		}
		return track[pRank - 1];
	}
	
	private UpgradeData[] GetTrack(UpgradeType pType)
	{
		switch (pType)
		{
		case UpgradeType.Health:
			return health;
		case UpgradeType.ShotPower:
			return shotPower;
		case UpgradeType.Range:
			return range;
		case UpgradeType.ReloadSpeed:
			return reloadSpeed;
		case UpgradeType.AOEDOTDuration:
			return aoeDOTDuration;
		case UpgradeType.AOERadius:
			return aoeRadius;
		case UpgradeType.BlitzPower:
			return blitzPower;
		default:
			return null;
		}
	}
}
