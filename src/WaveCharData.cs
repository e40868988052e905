using UnityEngine;

/// <summary>
/// One entry of a wave: which character spawns and how many of it.
/// </summary>
[System.Serializable]
public class WaveCharData
{
	public int charID;
	public string internalCharName;
	public int amount;
	
	public WaveCharData(int pCharID, string pInternalCharName, int pQuantity)
	{
		charID = pCharID;
		internalCharName = pInternalCharName;
		amount = pQuantity;
	}
}
