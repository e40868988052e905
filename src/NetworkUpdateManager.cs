using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Knows where the game server keeps its remote files, downloads the game data tables from it into
/// the persistent data folder, and answers asset bundle versions from the asset version tables.
/// </summary>
public class NetworkUpdateManager : MonoBehaviour
{
	/// <summary>
	/// Root of the remote files, without a trailing '/': the game server of PHPHandler.SERVER_URL.
	/// </summary>
	public static string BASE_REMOTE_FOLDER = PHPHandler.SERVER_URL.TrimEnd('/');
	public static string CSV_REMOTE_FOLDER = BASE_REMOTE_FOLDER;
	
	/// <summary>
	/// The asset version tables, one for each kind of remote bundle: rows "assetName,version".
	/// </summary>
	public static string[] ASSET_VERSION_DATA_FILE_NAMES = new string[] { "AssetVersions_Characters", "AssetVersions_Zones", "AssetVersions_Cities", "AssetVersions_Battlefields" };
	
	/// <summary>
	/// The tables CSVLoader reads, besides the per-hero upgrade tables and the asset version tables.
	/// </summary>
	public static string[] GAME_DATA_FILE_NAMES = new string[] { "CharacterData", "LevelData", "LevelUpgradeData", "SabotageData", "SabotageBundleData", "AchievementData", "LoadingTips", "Currency", "WhatsNew" };
	
	Dictionary<string, int> _assetVersions;
	bool _lastDownloadSucceeded;
	
	private static NetworkUpdateManager _instance = null;
	public static NetworkUpdateManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(NetworkUpdateManager)) as NetworkUpdateManager;
				
				if (_instance == null)
				{
					Debug.Log("Could not locate a NetworkUpdateManager object. You must have exactly one NetworkUpdateManager in the scene.");
				}
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// The version of the named bundle in the asset version tables, or 0 if no table lists it.
	/// The tables are read on first use and again after each game data download.
	/// </summary>
	public int GetAssetBundleVersion(string pAssetName)
	{
		if (_assetVersions == null)
		{
			LoadAssetVersions();
		}
		
		int version = 0;
		_assetVersions.TryGetValue(pAssetName, out version);
		return version;
	}
	
	public void LoadAssetVersions()
	{
		_assetVersions = CSVLoader.LoadAssetVersionDataAsDictionary(ASSET_VERSION_DATA_FILE_NAMES);
	}
	
	/// <summary>
	/// The upgrade table of each hero (every class but Dragon): "UpgradeData_" + class + internal
	/// name, spaces removed, as CSVLoader.LoadCharUpgradeData names it.
	/// </summary>
	public static List<string> GetUpgradeDataFileNames(List<CharacterData> pCharacterList)
	{
		List<string> names = new List<string>(pCharacterList.Count);
		for (int i = 0; i < pCharacterList.Count; i++)
		{
			if (pCharacterList[i].classType == ClassType.Dragon) continue;
			
			string name = "UpgradeData_" + pCharacterList[i].classType.ToString().Replace(" ", string.Empty) + pCharacterList[i].internalCharName.Replace(" ", string.Empty);
			if (!names.Contains(name)) names.Add(name);
		}
		return names;
	}
	
	/// <summary>
	/// Downloads every game data table from CSV_REMOTE_FOLDER + "/data/&lt;name&gt;.csv" into
	/// persistentDataPath + "/GameData_&lt;name&gt;.dat": first GAME_DATA_FILE_NAMES and the asset
	/// version tables, then the upgrade table of each hero in the downloaded CharacterData. The
	/// callback gets true only if every table arrived. Yield on the result to wait for it.
	/// </summary>
	public Coroutine DownloadGameData(System.Action<bool> pOnCompleteCallback)
	{
		return StartCoroutine(__DownloadGameData(pOnCompleteCallback));
	}
	
	private IEnumerator __DownloadGameData(System.Action<bool> pOnCompleteCallback)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		
		List<string> names = new List<string>(GAME_DATA_FILE_NAMES);
		names.AddRange(ASSET_VERSION_DATA_FILE_NAMES);
		
		bool allSucceeded = true;
		for (int i = 0; i < names.Count; i++)
		{
			yield return StartCoroutine(__DownloadTable(names[i]));
			allSucceeded &= _lastDownloadSucceeded;
		}
		
		List<string> upgradeNames = GetUpgradeDataFileNames(CSVLoader.LoadCharacterData());
		for (int i = 0; i < upgradeNames.Count; i++)
		{
			yield return StartCoroutine(__DownloadTable(upgradeNames[i]));
			allSucceeded &= _lastDownloadSucceeded;
		}
		
		LoadAssetVersions();
		
		Debug.Log("NetworkUpdateManager: game data download " + (allSucceeded ? "complete" : "incomplete"));
		if (pOnCompleteCallback != null)
		{
			pOnCompleteCallback(allSucceeded);
		}
	}
	
	private IEnumerator __DownloadTable(string pName)
	{
		string url = CSV_REMOTE_FOLDER + "/data/" + pName + ".csv";
		WWW www = new WWW(url);
		yield return www;
		
		_lastDownloadSucceeded = string.IsNullOrEmpty(www.error);
		if (_lastDownloadSucceeded)
		{
			File.WriteAllBytes(Application.persistentDataPath + "/GameData_" + pName + ".dat", www.bytes);
		}
		else
		{
			Debug.Log("NetworkUpdateManager: could not download " + url + ": " + www.error);
		}
		www.Dispose();
	}
}
