using UnityEngine;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// CSVLoader
/// 
/// Description:
/// This class' purpose is to take CSV files provided and load them in to game data arrays ready to use in the main game loop
/// </summary>
public class CSVLoader
{
	public static char NEW_LINE = '\n'; // This is the end of line character for CSV Files
	public static char FIELD_DELIMITER = ','; // This is the column / cell delimiter for CSV Files
	public static char TEXT_DELIMITER = '\"'; // This is the string value delimiter for CSV Files
	// Value Delimiter
	public static char VALUE_DELIMITER = ':'; // Trying to get numbers to run together without adding a comma or a space, this is the hack :)
	// quantity Delimiter
	public static char QUANTITY_DELIMITER = '-'; // Trying to get numbers to run together without adding a comma or a space, this is the hack :)

	/// <summary>
	/// Builds a file-name to version map from every listed asset version table. Each name in the
	/// array maps to a file named "GameData_&lt;name&gt;.dat" in the persistent data folder.
	/// </summary>
	public static Dictionary<string, int> LoadAssetVersionDataAsDictionary( string[] pAssetVersionDataFileNames )
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>(0);
		
		for (int i=0; i<pAssetVersionDataFileNames.Length; i++)
		{
			// Loading Text File
			// PreLoad Data
			string assetVersionDataFileName = Application.persistentDataPath + "/GameData_"+pAssetVersionDataFileNames[i]+".dat";
			// A missing file leaves the data empty. Split then returns a single element, the loop
			// below starts at 1, and the file adds nothing.
			string data = string.Empty;
			if (File.Exists(assetVersionDataFileName))
	        {
	            data = File.ReadAllText(assetVersionDataFileName);
	        }
		
			// Set GameData
			string[] assetVersionRows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

			// Temporary Variable
			string fileName = string.Empty;
			int fileVersion = 0;
			string[] columns = null;
			// Row 0 is the header row and is always skipped. Rows are split on '\n' only, so a
			// file saved with "\r\n" leaves a trailing '\r' on each row's last column.
			for (int j=1; j<assetVersionRows.Length; j++)
			{
				string row = assetVersionRows[j];
				// Flag is nonzero while inside a quoted run. Commas inside the quotes are kept as
				// text, and the quote characters themselves become spaces. For example, a,"b,c",d
				// becomes a|bc|d with spaces around the middle field, where bc keeps its comma.
				int flag = 0;
				// Vital Code, don't touch, replaces all commas within our strings
				char[] rowChars = new char[row.Length];
				for (int k=0; k<row.Length; k++)
				{
					if (row[k] == TEXT_DELIMITER && flag > 0) // Closes " + "
					{
						flag = 0; // Flag must already be open and string must start with "
						rowChars[k] = ' ';
					}
					else if (row[k] == TEXT_DELIMITER && flag == 0) // Opens " - 
					{
						flag = k + 1; // One past the opening quote, so a quote at the first character opens too
						rowChars[k] = ' ';
					}
					else if (row[k] == FIELD_DELIMITER && flag == 0) // Replace , + with |
					{
						rowChars[k] = '|';
					}
					else
					{
						rowChars[k] = row[k];
					}
				}
				// Quoted fields keep the spaces left where the quotes were. Later name and type
				// comparisons strip spaces for this reason.
				columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
				if (columns.Length > 1)
				{
					fileName = columns[0];
					fileVersion = (int)ParseString(columns[1]);
					// Dictionary.Add throws on a repeated file name, whether it repeats within one
					// table or across the listed tables.
					dictionary.Add(fileName, fileVersion);
				}
			}
		}

		return dictionary;
	}


	/// <summary>
	/// Loads the text of the character data file that stores our character attributes and places the data in a list to retrieve from
	/// </summary>
	/// <returns>
	/// The <see cref="List{CharacterData}"/>
	/// </returns>
	public static List<CharacterData> LoadCharacterData()
	{
		/// Loading Text File
		// PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_CharacterData.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<CharacterData> characterDataList=new List<CharacterData>(0);

		// Temporary Variable
		bool isHidden = true;
		// These defaults are declared outside the row loop. A row with an unrecognised hidden,
		// class or element text inherits the value from the previous accepted row, not a fresh
		// default.
		ClassType classType = ClassType.Archer;
		ElementType eType = ElementType.Physical;
		ElementType eTypeBestAgainst = ElementType.Physical;

		CharacterData charData=null;

		string[] columns = null;
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
			string strClassType = string.Empty;
			charData=new CharacterData();
			if (columns.Length >= 32) // Make sure our strings aren't too short, caused issues on android we had an extra string in our arrays
            {
				strClassType = columns[0];
				charData.internalCharName   = columns[1];
				charData.displayCharName    = columns[2];
				charData.charID             = (int)ParseString(columns[3]);
				charData.expansionPackID    = (int)ParseString(columns[4]);
				string hidden               = columns[5];
				charData.lvlUnlocked        = (int)ParseString(columns[6]);
				// Costs go through the money parser, so "$1,200" and "1200.50" both give 1200.
				charData.costSC             = (int)ParseMoneyValue(columns[7]);
				charData.costHC             = (int)ParseMoneyValue(columns[8]);
                
				charData.deliverTime        = ParseString(columns[9]);
				charData.deliverCost        = ParseString(columns[10]);
				charData.recoveryTime       = ParseString(columns[11]);
				charData.recoveryCost       = ParseString(columns[12]);
                
				string strType              = columns[13];
				string strBestAgainst       = columns[14];

				charData.health             = ParseString(columns[15]);
				charData.shotPower          = ParseString(columns[16]);
				charData.range              = ParseString(columns[17]);
				charData.reloadSpeed        = ParseString(columns[18]);
				charData.aoeDOTDuration     = ParseString(columns[19]);
				charData.aoeRadius          = ParseString(columns[20]);
				charData.blitzStrength      = ParseString(columns[21]);

				charData.dotPower           = ParseString(columns[22]);
				charData.dotLength          = ParseString(columns[23]);
				charData.dotIntervalDelay   = ParseString(columns[24]);
				charData.aoePower           = ParseString(columns[25]);
				charData.aoeDOTInterval     = ParseString(columns[26]);

				charData.physicalDefence    = ParseString(columns[27]);
				charData.poisonDefence      = ParseString(columns[28]);
				charData.fireDefence        = ParseString(columns[29]);
				charData.iceDefence         = ParseString(columns[30]);

				charData.description        = columns[31];

				// Only "true" and "false" are recognised, ignoring case and spaces. Any other
				// value keeps the previous row's flag.
				hidden = hidden.ToLower();
				hidden = hidden.Replace(" ", string.Empty);
				switch( hidden )
				{
				case "true":
					isHidden=true;
					break;
				case "false":
					isHidden=false;
					break;
				default:
					break;
				}

				// Character Class
				strClassType = strClassType.ToLower();
				strClassType = strClassType.Replace(" ", string.Empty);
				switch( strClassType )
				{
				case "archer":
					classType=ClassType.Archer;
					break;
				case "firemage":
					classType=ClassType.FireMage;
					break;
				case "icemage":
					classType=ClassType.IceMage;
					break;
				case "thief":
					classType=ClassType.Thief;
					break;
				case "dragonrider":
					classType=ClassType.DragonRider;
					break;
				case "paladin":
					classType=ClassType.Paladin;
					break;
				case "dragon":
					classType=ClassType.Dragon;
					break;
				default:
					break;
				}
				
				// Character Type
				strType = strType.ToLower();
				strType = strType.Replace(" ", string.Empty);
				switch( strType )
				{
				case "physical":
					eType=ElementType.Physical;
					break;
				case "poison":
					eType=ElementType.Poison;
					break;
				case "fire":
					eType=ElementType.Fire;
					break;
				case "ice":
					eType=ElementType.Ice;
					break;
				default:
					break;
				}

				// Best Against Type
				strBestAgainst = strBestAgainst.ToLower();
				strBestAgainst = strBestAgainst.Replace(" ", string.Empty);
				switch( strBestAgainst )
				{
				case "physical":
					eTypeBestAgainst=ElementType.Physical;
					break;
				case "poison":
					eTypeBestAgainst=ElementType.Poison;
					break;
				case "fire":
					eTypeBestAgainst=ElementType.Fire;
					break;
				case "ice":
					eTypeBestAgainst=ElementType.Ice;
					break;
				default:
					break;
				}
				
				// Update CharacterData with Parsed Values
				charData.isHidden=isHidden;
				charData.classType=classType;
				charData.elementType=eType;
				charData.elementBestAgainst=eTypeBestAgainst;

				// Only add characters that have an internal name
				charData.isLoaded=true;
				if (charData.internalCharName != string.Empty && charData.internalCharName != " ")
				{
					characterDataList.Add(charData);
				}
			}
		}

		return characterDataList;
	}

	/// <summary>
	/// Builds one hero's upgrade tracks from "GameData_UpgradeData_&lt;class&gt;&lt;name&gt;.dat",
	/// with spaces removed from both parts of the name. Every track array is MAX_UPGRADE_RANK long,
	/// and any slot with no row stays null.
	/// </summary>
	public static CharUpgradesData LoadCharUpgradeData( string pCharClass, string pCharName )
	{
		/// Loading Text File
		// PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_UpgradeData_"+pCharClass.Replace(" ",string.Empty)+pCharName.Replace(" ",string.Empty)+".dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		CharUpgradesData upgrades=new CharUpgradesData();
		upgrades.health=new UpgradeData[UpgradeData.MAX_UPGRADE_RANK];
		upgrades.shotPower=new UpgradeData[UpgradeData.MAX_UPGRADE_RANK];
		upgrades.range=new UpgradeData[UpgradeData.MAX_UPGRADE_RANK];
		upgrades.reloadSpeed=new UpgradeData[UpgradeData.MAX_UPGRADE_RANK];
		upgrades.aoeDOTDuration=new UpgradeData[UpgradeData.MAX_UPGRADE_RANK];
		upgrades.aoeRadius=new UpgradeData[UpgradeData.MAX_UPGRADE_RANK];
		upgrades.blitzPower=new UpgradeData[UpgradeData.MAX_UPGRADE_RANK];

		UpgradeData charUpgradeData=null;

		string[] columns = null;
		string upgradeType=string.Empty;
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need

			// Temporary Variables
			upgradeType=string.Empty;
			charUpgradeData=new UpgradeData();
			charUpgradeData.forCharacter=pCharName;
			// A row shorter than 24 columns leaves the upgrade type empty. It then matches no case
			// below and is discarded.
			if (columns.Length >= 24) // Make sure our strings aren't too short, caused issues on android we had an extra string in our arrays
            {
				upgradeType                     = columns[0];
				charUpgradeData.upgradeName     = columns[1];
				// Ranks are 1-based. Rank 1 goes into slot 0, and a rank below 1 or past the array
				// length is ignored. When two rows share a type and rank, the later row wins.
				charUpgradeData.rank            = (int)ParseString(columns[2]);
				charUpgradeData.softCashCost    = (int)ParseMoneyValue(columns[3]);
				charUpgradeData.hardCashCost    = (int)ParseMoneyValue(columns[4]);
				charUpgradeData.prepTime        = (int)ParseString(columns[5]);
				charUpgradeData.prepTimeInstantCost    = (int)ParseString(columns[6]);
				charUpgradeData.health          = ParseString(columns[7]);
				charUpgradeData.shotPower       = ParseString(columns[8]);
				charUpgradeData.range           = ParseString(columns[9]);
				charUpgradeData.reloadSpeed     = ParseString(columns[10]);
				charUpgradeData.aoeDOTDuration  = ParseString(columns[11]);
				charUpgradeData.aoeRadius       = ParseString(columns[12]);
				charUpgradeData.blitz           = ParseString(columns[13]);
				charUpgradeData.dotPower        = ParseString(columns[14]);
				charUpgradeData.dotLength       = ParseString(columns[15]);
				charUpgradeData.dotInterval     = ParseString(columns[16]);
				charUpgradeData.aoePower        = ParseString(columns[17]);
				charUpgradeData.aoeDOTInterval  = ParseString(columns[18]);
				charUpgradeData.physicalDef     = ParseString(columns[19]);
				charUpgradeData.poisonDef       = ParseString(columns[20]);
				charUpgradeData.fireDef         = ParseString(columns[21]);
				charUpgradeData.iceDef          = ParseString(columns[22]);
                charUpgradeData.description     = columns[23];
               
			}
			charUpgradeData.isLoaded=true;
			
			// Temporary Variable
			upgradeType=upgradeType.ToLower();
			upgradeType=upgradeType.Replace(" ", string.Empty);
			// A rank below 1 has no slot, so the row is dropped.
			if( charUpgradeData.rank < 1 )
				continue;
			// Several spellings map to the same track. For example, "Hit Points" becomes
			// "hitpoints" after lowering and space removal, and goes to health. Unknown types are
			// dropped.
			switch( upgradeType )
			{
			case "health":
			case "hitpoints":
				charUpgradeData.type=UpgradeType.Health;
				if( (charUpgradeData.rank-1) < upgrades.health.Length )
					upgrades.health[charUpgradeData.rank-1]=charUpgradeData;
				break;
			case "power":
			case "shotpower":
				charUpgradeData.type=UpgradeType.ShotPower;
				if( (charUpgradeData.rank-1) < upgrades.shotPower.Length )
					upgrades.shotPower[charUpgradeData.rank-1]=charUpgradeData;
				break;
			case "range":
			case "distance":
				charUpgradeData.type=UpgradeType.Range;
				if( (charUpgradeData.rank-1) < upgrades.range.Length )
					upgrades.range[charUpgradeData.rank-1]=charUpgradeData;
				break;
			case "reloadspeed":
				charUpgradeData.type=UpgradeType.ReloadSpeed;
				if( (charUpgradeData.rank-1) < upgrades.reloadSpeed.Length )
					upgrades.reloadSpeed[charUpgradeData.rank-1]=charUpgradeData;
				break;
			case "aoedotlength":
			case "aoedotduration":
				charUpgradeData.type=UpgradeType.AOEDOTDuration;
				if( (charUpgradeData.rank-1) < upgrades.aoeDOTDuration.Length )
					upgrades.aoeDOTDuration[charUpgradeData.rank-1]=charUpgradeData;
				break;
			case "aoeradius":
				charUpgradeData.type=UpgradeType.AOERadius;
				if( (charUpgradeData.rank-1) < upgrades.aoeRadius.Length )
					upgrades.aoeRadius[charUpgradeData.rank-1]=charUpgradeData;
				break;
			case "blitz":
			case "blitzpower":
			case "blitztraining":
				charUpgradeData.type=UpgradeType.BlitzPower;
				if( (charUpgradeData.rank-1) < upgrades.blitzPower.Length )
					upgrades.blitzPower[charUpgradeData.rank-1]=charUpgradeData;
				break;
			}
		}

		upgrades.characterName=pCharName;

		return upgrades;
	}

	/// <summary>
	/// Reads every level row that has at least 22 columns. Each level always gets exactly four wave
	/// slots, taken from columns 18 to 21.
	/// </summary>
	public static List<LevelDetails> LoadAllLevelDetails()
	{
		/// Loading Text File
		// PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_LevelData.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<LevelDetails> lvlDetailsList=new List<LevelDetails>(rows.Length);

		// Temporary Variable
		LevelDetails lvlDetails=null;

		string[] columns = null;
		WaveData[] wavesArray=new WaveData[0]; // We'll pre-fab as many as our level can have (4)
		string[] waveStringArray=new string[0];
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
			lvlDetails = new LevelDetails();
			wavesArray=new WaveData[4];
			waveStringArray=new string[4];
			if (columns.Length >= 22)
            {
				lvlDetails.levelID                = (int)ParseString(columns[0]);
				lvlDetails.levelName              = columns[1];
				lvlDetails.zoneID                 = (int)ParseString(columns[2]);
				lvlDetails.battlefieldID          = (int)ParseString(columns[3]);
				lvlDetails.energyCost             = (int)ParseString(columns[4]);
				lvlDetails.softCashReward         = (int)ParseString(columns[5]);
				lvlDetails.playerSurvivalPoints   = (int)ParseString(columns[6]);
				lvlDetails.playerKillPoints       = (int)ParseString(columns[7]);
				lvlDetails.enemyKillPoints        = (int)ParseString(columns[8]);
				lvlDetails.scoreGoal_Star1        = (int)ParseString(columns[9]);
				lvlDetails.scoreGoal_Star2        = (int)ParseString(columns[10]);
				lvlDetails.scoreGoal_Star3        = (int)ParseString(columns[11]);
				lvlDetails.levelDescription       = columns[12];
				lvlDetails.levelTip               = columns[13];
				lvlDetails.winRequirements        = columns[14];
				lvlDetails.levelWinDescription    = columns[15];
				lvlDetails.levelLoseDescription   = columns[16];
				lvlDetails.waveInterval           = (int)ParseString(columns[17]);
				waveStringArray[0]                = columns[18];
				waveStringArray[1]                = columns[19];
				waveStringArray[2]                = columns[20];
				waveStringArray[3]                = columns[21];
				lvlDetails.waves=new WaveData[4];
				// ParseWaveData must run after the hero list is loaded into GameManager. It
				// resolves wave entries by hero name, and names not found in that list are
				// silently left out.
				for(int k=0; k<lvlDetails.waves.Length; k++)
				{
					lvlDetails.waves[k]=ParseWaveData(waveStringArray[k]);
				}
				int waveTotal=0;
				// waveTotal counts the non-empty waves, not the highest wave index used. A level
				// with waves 1 and 3 filled reports 2.
				for(int k=0; k<lvlDetails.waves.Length; k++)
				{
					if (lvlDetails.waves[k].waveCharacters.Length > 0)
						waveTotal++;
				}
				lvlDetails.waveTotal=waveTotal;
				// The expansion pack is always taken from the zone ID. The table has no separate
				// column for it.
				lvlDetails.expansionPackID=lvlDetails.zoneID;
				lvlDetails.isLoaded=true;

				// Add Level Details to List
				lvlDetailsList.Add(lvlDetails);
			}
		}

		return lvlDetailsList;
	}
	
	/// <summary>
	/// Loads all level upgrade data.
	/// </summary>
	/// <returns>
	/// The all level upgrade data.
	/// </returns>
	public static List<LevelUpgradeData> LoadAllLevelUpgradeData()
	{
		/// Loading Text File
		// PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_LevelUpgradeData.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<LevelUpgradeData> upgradeData=new List<LevelUpgradeData>(rows.Length);

		// Temporary Variable
		LevelUpgradeData lvlUpgradeData=null;

		string[] columns = null;
		WaveData[] wavesArray=new WaveData[0]; // We'll pre-fab as many as our level can have (4)
		string[] waveStringArray=new string[0];
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
			lvlUpgradeData = new LevelUpgradeData();
			// The four tier arrays are allocated before the length check. Even a skipped row has
			// correctly sized arrays, but skipped rows are never added.
			lvlUpgradeData.upgradeCost=new float[4];
			lvlUpgradeData.upgradeCoinRate=new float[4];
			lvlUpgradeData.upgradeCoinMax=new float[4];
			lvlUpgradeData.upgradeDelivery=new float[4];
			if (columns.Length >= 19)
			{
				lvlUpgradeData.levelID            = (int)ParseString(columns[0]);
				lvlUpgradeData.baseCoinRate       = ParseString(columns[1]);
				lvlUpgradeData.baseCoinMax        = ParseString(columns[2]);
				lvlUpgradeData.upgradeCost[0]     = ParseString(columns[3]);
				lvlUpgradeData.upgradeDelivery[0] = ParseString(columns[4]);
				lvlUpgradeData.upgradeCoinRate[0] = ParseString(columns[5]);
				lvlUpgradeData.upgradeCoinMax[0]  = ParseString(columns[6]);
				lvlUpgradeData.upgradeCost[1]     = ParseString(columns[7]);
				lvlUpgradeData.upgradeDelivery[1] = ParseString(columns[8]);
				lvlUpgradeData.upgradeCoinRate[1] = ParseString(columns[9]);
				lvlUpgradeData.upgradeCoinMax[1]  = ParseString(columns[10]);
				lvlUpgradeData.upgradeCost[2]     = ParseString(columns[11]);
				lvlUpgradeData.upgradeDelivery[2] = ParseString(columns[12]);
				lvlUpgradeData.upgradeCoinRate[2] = ParseString(columns[13]);
				lvlUpgradeData.upgradeCoinMax[2]  = ParseString(columns[14]);
				lvlUpgradeData.upgradeCost[3]     = ParseString(columns[15]);
				lvlUpgradeData.upgradeDelivery[3] = ParseString(columns[16]);
				lvlUpgradeData.upgradeCoinRate[3] = ParseString(columns[17]);
				lvlUpgradeData.upgradeCoinMax[3]  = ParseString(columns[18]);
				lvlUpgradeData.isLoaded=true;
				upgradeData.Add(lvlUpgradeData);
			}
		}

		return upgradeData;
	}
	
	/// <summary>
	/// Parses the wave data.
	/// 
	/// UglyLegs:32-25:Doomlings:32:DevilsMinions:32
	/// 
	/// </summary>
	/// <returns>
	/// The wave data.
	/// </returns>
	/// <param name='pWaveString'>
	/// P wave string.
	/// </param>
	static WaveData ParseWaveData( string pWaveString )
	{
		// Used when iterating through wave characters
		int qty=0;
		string strCharName=string.Empty;
		string[] waves=new string[0];
		string[] wave=new string[0];
		WaveData waveData=new WaveData();
		List<WaveCharData> tempCharList=new List<WaveCharData>(0);

		// Character Name and Quantity will be split
		waves=GameManager.ExplodeArrayAsString(pWaveString, VALUE_DELIMITER.ToString());
		for(int i=0; i<waves.Length; i++)
		{
			if (waves[i]==string.Empty)
			{
				continue;
			}

			wave=GameManager.ExplodeArrayAsString(waves[i], QUANTITY_DELIMITER.ToString());
			if (wave.Length < 2)
			{
				continue; // If the wave is invalid skip it
			}
			strCharName=wave[0];
			qty=(int)ParseString(wave[1]);
			
			// Both sides are compared with spaces removed and in lower case. Because of this,
			// "Ugly Legs" in a wave matches a hero named "uglylegs".
			strCharName=strCharName.Replace(" ", string.Empty);
			strCharName=strCharName.ToLower();
			
			CharacterData charForWave=GameManager.Instance._characterDataList.Find(
				delegate (CharacterData element) {
				return element.internalCharName.Replace(" ", string.Empty).ToLower().Equals(strCharName);
				} );

			if (charForWave != null)
			{
				tempCharList.Add( new WaveCharData(charForWave.charID, charForWave.internalCharName, qty) );
			}
		}
		
		// An empty or fully unmatched wave string gives a zero-length array, never null. The
		// waveTotal count relies on that.
		waveData.waveCharacters=tempCharList.ToArray();
		
		return waveData;
	}

	/// <summary>
	/// Reads boost rows with at least 10 columns. Any unrecognised type text becomes
	/// SabotageType.None.
	/// </summary>
	public static List<SabotageData> LoadAllSabotageData()
	{
		/// Loading Text File
		// PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_SabotageData.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<SabotageData> sabDataList=new List<SabotageData>(0);

		// Temporary Variable
		SabotageData sabData=null;

		string[] columns = null;
		string parsedSabType=string.Empty;
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
			
			// Temporary Variables
			parsedSabType=string.Empty;
			sabData=new SabotageData();
			if (columns.Length >= 10) // Make sure our strings aren't too short, caused issues on android we had an extra string in our arrays
            {
				sabData.id                 = (int)ParseString(columns[0]);
				sabData.requiredLevel      = (int)ParseString(columns[1]);
				sabData.title              = columns[2];
				sabData.quantity           = (int)ParseString(columns[3]);
				sabData.cost               = ParseString(columns[4]);
				parsedSabType              = columns[5];
				sabData.pointsMin          = (int)ParseString(columns[6]);
				sabData.pointsMax          = (int)ParseString(columns[7]);
				sabData.iconName           = columns[8];
                sabData.description        = columns[9];
            
				// Sabotage Type
				parsedSabType=parsedSabType.ToLower();
				parsedSabType=parsedSabType.Replace(" ", string.Empty);
				switch( parsedSabType )
				{
				case "heal":
					sabData.sabotageType=SabotageType.Heal;
					break;
				case "autofire":
					sabData.sabotageType=SabotageType.AutoFire;
					break;
				case "shield":
					sabData.sabotageType=SabotageType.Shield;
					break;
				case "rage":
					sabData.sabotageType=SabotageType.Rage;
					break;
				case "rainoffire":
					sabData.sabotageType=SabotageType.RainOfFire;
					break;
				default:
					sabData.sabotageType=SabotageType.None;
					break;
				}

				sabData.isLoaded=true;
				if (sabData.title != string.Empty || sabData.title == null)
				{
					sabDataList.Add(sabData);
				}
			}
		}

		return sabDataList;
	}
	
	
	/// <summary>
	/// Reads bundle rows with at least 12 columns. Only the "the499special" type is recognised, and
	/// rows of any other type are not returned.
	/// </summary>
	public static List<SabotageBundleData> LoadAllSabotageBundleData()
	{
		/// Loading Text File
		// PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_SabotageBundleData.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<SabotageBundleData> sabDataList=new List<SabotageBundleData>(0);

		// Temporary Variable
		SabotageBundleData sabData=null;

		string[] columns = null;
		string parsedSabType=string.Empty;
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
			
			// Temporary Variables
			parsedSabType=string.Empty;
			sabData=new SabotageBundleData();
			if (columns.Length >= 12) // Make sure our strings aren't too short, caused issues on android we had an extra string in our arrays
            {
				sabData.id                 = (int)ParseString(columns[0]);
				sabData.requiredLevel      = (int)ParseString(columns[1]);
				sabData.title              = columns[2];
				parsedSabType              = columns[3];
				sabData.iconName           = columns[4];
				sabData.cost               = ParseString(columns[5]);
				sabData.healAmount         = (int)ParseString(columns[6]);
				sabData.autoFireAmount     = (int)ParseString(columns[7]);
				sabData.shieldAmount       = (int)ParseString(columns[8]);
				sabData.rageAmount         = (int)ParseString(columns[9]);
				sabData.rainOfFireAmount   = (int)ParseString(columns[10]);
                sabData.description        = columns[11];
            
				// Sabotage Type
				parsedSabType=parsedSabType.ToLower();
				parsedSabType=parsedSabType.Replace(" ", string.Empty);
				switch( parsedSabType )
				{
				case "the499special":
					sabData.sabotageBundleType=SabotageBundleType.The499Special;
					break;
				default:
					sabData.sabotageBundleType=SabotageBundleType.None;
					break;
				}

				sabData.isLoaded=true;
				// A bundle is kept only if it has a title and a recognised bundle type.
				if (sabData.title != null && sabData.title != string.Empty && sabData.sabotageBundleType != SabotageBundleType.None)
				{
					sabDataList.Add(sabData);
				}
			}
		}
        
		return sabDataList;
	}
    
	/// <summary>
	/// Loads all achievement data from our .CSV
	/// </summary>
	/// <returns>
	/// The all achievement data.
	/// </returns>
	public static List<AchievementData> LoadAllAchievementData()
	{
		/// Loading Text File
		// PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_AchievementData.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<AchievementData> achievementDataList=new List<AchievementData>(0);

		// Temporary Variable
		AchievementData achievementData=null;

		string[] columns = null;
		string parsedAction=string.Empty;
		string parsedInstructions=string.Empty;
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
			
			// Temporary Variables
			parsedAction=string.Empty;
			achievementData=new AchievementData();
			if (columns.Length >= 12) // Make sure our strings aren't too short, caused issues on android we had an extra string in our arrays
			{
				achievementData.id                 = (int)ParseString(columns[0]);
				achievementData.prerequisiteID     = (int)ParseString(columns[1]);
				achievementData.nextChainID        = (int)ParseString(columns[2]);
				achievementData.title              = columns[3];
				parsedAction                       = columns[4];
				achievementData.objectID           = (int)ParseString(columns[5]);
				achievementData.amount             = (int)ParseString(columns[6]);
				achievementData.rewardHC           = (int)ParseString(columns[7]);
				achievementData.rewardSC           = (int)ParseString(columns[8]);
				achievementData.iconName           = columns[9];
				achievementData.instructions       = columns[10];
				achievementData.description        = columns[11];
            
				// Achievement Action
				parsedAction=parsedAction.ToLower();
				parsedAction=parsedAction.Replace(" ", string.Empty);
				switch( parsedAction )
				{
				case "earnhc":
					achievementData.action=AchievementActionType.EarnHC;
					break;
				case "earnsc":
					achievementData.action=AchievementActionType.EarnSC;
					break;
				case "spendhc":
					achievementData.action=AchievementActionType.SpendHC;
					break;
				case "spendsc":
					achievementData.action=AchievementActionType.SpendSC;
					break;
				case "hirehero":
					achievementData.action=AchievementActionType.HireHero;
					break;
				case "fullytrainhealth":
					achievementData.action=AchievementActionType.FullyTrainHealth;
					break;
				case "fullytrainshotpower":
					achievementData.action=AchievementActionType.FullyTrainShotPower;
					break;
				case "fullytrainrange":
					achievementData.action=AchievementActionType.FullyTrainRange;
					break;
				case "fullytrainreload":
					achievementData.action=AchievementActionType.FullyTrainReload;
					break;
				case "fullytrainaoedotduration":
					achievementData.action=AchievementActionType.FullyTrainAOEDOTDuration;
					break;
				case "fullytrainaoeradius":
					achievementData.action=AchievementActionType.FullyTrainAOERadius;
					break;
				case "fullytrainblitz":
					achievementData.action=AchievementActionType.FullyTrainBlitz;
					break;
				case "cityunlock":
					achievementData.action=AchievementActionType.CityUnlock;
					break;
				case "cityupgrade":
					achievementData.action=AchievementActionType.CityUpgrade;
					break;
				case "killdragon":
					achievementData.action=AchievementActionType.KillDragon;
					break;
				case "flawlessbattle":
					achievementData.action=AchievementActionType.FlawlessBattle;
					break;
				}

				achievementData.isLoaded=true;
				if (achievementData.title != string.Empty || achievementData.title == null)
				{
					achievementDataList.Add(achievementData);
				}
			}
		}
		
		return achievementDataList;
	}

	/// <summary>
	/// Returns the first column of each data row. Rows whose first column is empty are left out.
	/// </summary>
	public static string[] LoadAllLoadingTips()
	{
		/// Loading Text File
		// PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_LoadingTips.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<string> strLoadingTipsList=new List<string>(rows.Length);

		// Temporary Variable
		string loadingTip=string.Empty;

		string[] columns = null;
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
			// Temporary Variables
			loadingTip=string.Empty;
			if (columns.Length >= 1) // Make sure our strings aren't too short, caused issues on android we had an extra string in our arrays
            {
				loadingTip = columns[0];
               
			}
			
			if (loadingTip != string.Empty)
			{
				strLoadingTipsList.Add(loadingTip);
			}
		}

		return strLoadingTipsList.ToArray();
	}

	/// <summary>
	/// Returns a flat list of whole-number amounts. The first data row contributes its first and
	/// second columns, and each later row contributes only its second column. For example, the rows
	/// "100,500" and "1200" (no comma) give [100, 500, 999999].
	/// </summary>
	public static int[] LoadCurrencyValues()
	{
		/// Loading Text File
		// Altered to PreLoad Data
		string charDataFileName = Application.persistentDataPath + "/GameData_Currency.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }
		
		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<string> currencyCostList=new List<string>(rows.Length);
		List<int> currencyCountList=new List<int>(rows.Length);

		// Temporary Variable
		int currenyCount=999999;

		string[] columns = null;
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need

			// Temporary Variables
			currenyCount=999999; // Remeber to set back to default after each loop
			if (columns.Length >= 2) // Make sure our strings aren't too short, caused issues on android we had an extra string in our arrays
			{
				if( i==1 )
				{
					// The first row also contributes the value of its first column
					currencyCountList.Add( (int)ParseString(columns[0]) ); // Parse out the decimal we don't want that
				}
				currenyCount = (int)ParseString(columns[1]);
			}

			currencyCountList.Add(currenyCount);
		}

		return currencyCountList.ToArray();
	}

	/// <summary>
	/// Returns the second column of every data row. A row with fewer than two columns still adds an
	/// empty string, so positions stay aligned with the file's rows.
	/// </summary>
	public static string[] LoadWhatsNewText()
	{
		/// Loading Text File
		string charDataFileName = Application.persistentDataPath + "/GameData_WhatsNew.dat";
		string data = string.Empty;
		if (File.Exists(charDataFileName))
        {
            data = File.ReadAllText(charDataFileName);
        }

		// Set GameData
		string[] rows = data.Split(NEW_LINE); // Need to split fields or else we get an empty first character in our array

		List<string> strWhatsNewList=new List<string>(rows.Length);

		// Temporary Variable
		string whatsNewText=string.Empty;

		string[] columns = null;
		for (int i=1; i<rows.Length; i++)
		{
			string row = rows[i];
			int flag = 0;
			// Vital Code, don't touch, replaces all commas within our strings
			char[] rowChars = new char[row.Length];
			for (int j=0; j<row.Length; j++)
			{
				if (row[j] == TEXT_DELIMITER && flag > 0) // Closes " + "
				{
					flag = 0; // Flag must already be open and string must start with "
					rowChars[j] = ' ';
				}
				else if (row[j] == TEXT_DELIMITER && flag == 0) // Opens " - 
				{
					flag = j + 1; // One past the opening quote, so a quote at the first character opens too
					rowChars[j] = ' ';
				}
				else if (row[j] == FIELD_DELIMITER && flag == 0) // Replace , + with |
				{
					rowChars[j] = '|';
				}
				else
				{
					rowChars[j] = row[j];
				}
			}
			columns = new string(rowChars).Split('|'); // Use a | to delimit each column we need
			
			// Temporary Variables
			whatsNewText=string.Empty;
			if (columns.Length >= 2) // Make sure our strings aren't too short, caused issues on android we had an extra string in our arrays
            {
				whatsNewText = columns[1];
            }
			
			strWhatsNewList.Add(whatsNewText);
		}
        
		return strWhatsNewList.ToArray();
	}
    
	/// <summary>
	/// Parses a whole number float out of a string and gets rid of commas
	/// </summary>
	/// <returns>
	/// The string.
	/// </returns>
	/// <param name='pString'>
	/// P string.
	/// </param>
	public static float ParseString( string pString )
	{
		float result=0f;
		// Test Value 46,50x
		if( pString != string.Empty )
		{
			try
			{
				int index=-1;
				
				// Deal with commas
				index=pString.IndexOf(",");
				while( index>-1 )
				{
					if( index>-1 )
					{
						pString=pString.Remove(index, 1);
					}
					index=pString.IndexOf(",");
				}
				
				// Now deal with our x
				index=pString.IndexOf("x");
				// Only the first 'x' is removed. Text with a second 'x' fails to parse and gives
				// 0.
				if( index>-1 )
				{
					pString=pString.Remove(index, 1);
				}
				
				// Parse it!
				result=float.Parse(pString, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch(System.Exception)
			{
				result=0f;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Parses the money value.
	/// </summary>
	/// <returns>
	/// The money value.
	/// </returns>
	/// <param name='pString'>
	/// P string.
	/// </param>
	public static float ParseMoneyValue( string pString )
	{
		float result=0f;
		// Excel stores as a string if its not in a proper numbers type, so we have to parse out the 
		// $ and , so its a whole number
		if( pString != string.Empty )
		{
			try
			{
				int index=-1;
				
				// Deal with dollar signs
				index=pString.IndexOf("$");
				if( index>-1 )
				{
					pString=pString.Remove(index, 1);
				}
				
				// Deal with commas
				index=pString.IndexOf(",");
				while( index>-1 )
				{
					if( index>-1 )
					{
						pString=pString.Remove(index, 1);
					}
					index=pString.IndexOf(",");
				}
				
				// Deal with decimals, because currently there are no decimals
				index=pString.IndexOf(".");
				if( index>-1 )
				{
					// Remove with a single argument truncates the rest of the string, so the cents
					// are dropped rather than rounded.
					pString=pString.Remove(index);
				}
				
				// Parse it!
				result=float.Parse(pString);
			}
			catch(System.Exception)
			{
				result=0f;
			}
		}
		return result;
	}
}
