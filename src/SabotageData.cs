using UnityEngine;

/// <summary>
/// One in-round boost. id is also the boost's slot in PlayerData.SabotagesAvailable, its button in
/// the round HUD and its store product.
/// </summary>
[System.Serializable]
public class SabotageData
{
	public int id;
	public int requiredLevel;
	public string title;
	public string description;
	public string iconName;
	public int quantity;
	public float cost;
	public SabotageType sabotageType;
	public int pointsMin;
	public int pointsMax;
	public bool isLoaded;
	
	public SabotageData()
	{
		id = 0;
		requiredLevel = 0;
		title = string.Empty;
		description = string.Empty;
		iconName = string.Empty;
		quantity = 0;
		cost = 0f;
		sabotageType = SabotageType.None;
		pointsMin = 0;
		pointsMax = 0;
		isLoaded = false;
	}
}
