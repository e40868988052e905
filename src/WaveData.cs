using UnityEngine;

/// <summary>
/// The enemies of one wave of a level, in spawn order.
/// </summary>
[System.Serializable]
public class WaveData
{
	public WaveCharData[] waveCharacters;
	
	public WaveData()
	{
		waveCharacters = new WaveCharData[0];
	}
}
