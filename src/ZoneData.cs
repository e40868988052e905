/// <summary>
/// Holds a zone's ID, its city and battlefield IDs and the character data of its enemies. The
/// parameterless constructor gives zero and empty arrays, and the other constructor stores the
/// arrays it is given. ToString puts each ID list on one line with ':' after every entry, so cities
/// {3, 7} give "Cities: \t3:7:"; enemies are shown by charID.
/// </summary>
public class ZoneData : BaseAssetBundleData
{ 
	public int zoneID;
	public int[] cityIDs;
	public int[] battlefieldIDs;
	public CharacterData[] dragonData;
	
	public ZoneData()
	{
		zoneID = 0;
		cityIDs = new int[0];
		battlefieldIDs = new int[0];
		dragonData = new CharacterData[0];
	}
	
	public ZoneData(int pZoneID, int[] pCityIDs, int[] pBattlefieldIDs, CharacterData[] pDragonsData)
	{
		zoneID = pZoneID;
		cityIDs = pCityIDs;
		battlefieldIDs = pBattlefieldIDs;
		dragonData = pDragonsData;
	}
	
	public override string ToString ()
	{
		string strToReturn = string.Empty;
		strToReturn += "ID: \t" + zoneID.ToString() + "\n";
		strToReturn += "Cities: \t";
		for(int i = 0; i < cityIDs.Length; i++)
		{
			strToReturn += cityIDs[i].ToString() + ":";
		}
		strToReturn += "\n";
		
		strToReturn += "Battlefields: \t";
		for(int i = 0; i < battlefieldIDs.Length; i++)
		{
			strToReturn += battlefieldIDs[i].ToString() + ":";
		}
		strToReturn += "\n";
		
		strToReturn += "Enemies: \t";
		for(int i = 0; i < dragonData.Length; i++)
		{
			strToReturn += dragonData[i].charID + ":";
		}
		strToReturn += "\n";
		
		return strToReturn;
	}
}
