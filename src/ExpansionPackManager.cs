/*
 * Tracks which character and zone expansion packs are on the device and brings their asset bundles
 * into Unity's cache. The Build methods turn game data into per-pack lists of content entries,
 * each holding an asset name, a version from NetworkUpdateManager and a folder URL. The download
 * and update coroutines walk those lists, check Caching for each name-and-version URL, mark cached
 * files as used and fetch the rest through AssetBundleLoader. A pack counts as downloaded when a
 * PlayerPrefs flag keyed by its type and ID is 1. The Build methods append to the lists Initialize
 * creates, and the download and update coroutines index into what the Build methods fill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExpansionPackManager : MonoBehaviour
{
	private static ExpansionPackManager _instance;
	/// <summary>
	/// Looks the manager up in the scene on first use and caches it; when none exists it logs and
	/// returns null, so the next access searches again.
	/// </summary>
	public static ExpansionPackManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType( typeof( ExpansionPackManager ) ) as ExpansionPackManager;
				
				if( _instance == null )
				{
					Debug.Log( "Could not locate an ExpansionPackManager object. You must have exactly one ExpansionPackManager in the scene." );
				}
			}
			
			return _instance;
		}
	}
	
	// -- PlayerPref Saves --
	private static string PPREFS_PACK_DOWNLOADED = "DF2_PACK_DOWNLOADED_";
	// -- END PlayerPref Saves --
	
	public List<List<ExpansionPackContentData>> expansionPackContents_Chars;	// Elements are equivalent to the expansion pack ID's
	/// <summary>
	/// Outer index i holds zone pack i, which covers zoneID i+1, while in the character list index
	/// i matches expansionPackID i directly.
	/// </summary>
	public List<List<ExpansionPackContentData>> expansionPackContents_Zones;	// Elements are equivalent to the expansion pack ID's
	
	/// <summary>
	/// _isDownloading, _expTypeDownloading and _expIDDownloading together describe the one pack a
	/// download coroutine is working on; they are set at its start and reset at its end.
	/// </summary>
	private bool _isDownloading = false;
	private ExpansionType _expTypeDownloading = ExpansionType.Character;
	private int _expIDDownloading;
	
	/// <summary>
	/// Guards __UpdateExpansionPackFiles so only one update pass runs at a time; later passes wait
	/// frame by frame until it clears.
	/// </summary>
	private bool _isUpdatingExpansion = false;
	
	/// <summary>
	/// Set by the Build methods to the number of consecutive pack IDs found in the game data.
	/// </summary>
	public int totalCharacterExpansionPacks;
	public int totalZoneExpansionPacks;

    public List<List<ExpansionPackContentData>> binaryContents_Chars; // Elements are equivalent to the expansion pack ID's
    public List<List<ExpansionPackContentData>> binaryContents_Zones;	// Elements are equivalent to the expansion pack ID's
	
	
	/// <summary>
	/// False only while a pack download runs; update passes and __CacheBinaryExpansion do not
	/// change it.
	/// </summary>
	public bool CanDownload
	{
		get
		{
			return !_isDownloading;
		}
	}
	private float _downloadProgress = 0f;
	public float DownloadProgress
	{
		get
		{
			return _downloadProgress;
		}
	}
	
	public bool IsDownloadingExpansion
	{
		get{ return _isDownloading; }
	}
	
	/// <summary>
	/// Replaces both content lists with empty ones, dropping anything built earlier; the Build
	/// methods then append into these lists.
	/// </summary>
	public void Initialize()
	{
		this.expansionPackContents_Chars = new List<List<ExpansionPackContentData>>( 0 );
		this.expansionPackContents_Zones = new List<List<ExpansionPackContentData>>( 0 );
	}
	
	
	// -------------------
	// Expansion Pack Handling
	// -------------------
	public bool IsExpansionPackDownloaded( ExpansionType pType, int pExpansionPackID )
	{
		// For a Zone pack with ID 2 the key is the prefix plus "Zone_2"; a missing key reads as 0,
		// so a pack never marked counts as not downloaded.
		return PlayerPrefs.GetInt( PPREFS_PACK_DOWNLOADED + pType.ToString() + "_" + pExpansionPackID.ToString() ) == 1 ? true : false;
	}
	
	public bool IsExpansionPackCurrentlyDownloading( ExpansionType pType, int pExpansionPackID )
	{
		// True only for the exact type and ID held by the running download.
		if( _isDownloading && pType == _expTypeDownloading && pExpansionPackID == _expIDDownloading )
		{
			return true;
		}
		return false;
	}
	
	public bool IsFileCached( ExpansionPackContentData pContentData )
	{
		// IsFileCached and the MarkAsUsed calls both build their key with _GetCacheURL, so a
		// lookup and a mark agree on the same URL and version.
		return Caching.IsVersionCached( _GetCacheURL( pContentData ), pContentData.assetVersion );
	}
	
	private string _GetCacheURL( ExpansionPackContentData pContentData )
	{
		// Example: folder ".../zones/", name "ZoneEnviron_3" and version 4 give
		// ".../zones/ZoneEnviron_3_v4.unity3d".
		string verstring = "_v" + pContentData.assetVersion.ToString() + ".unity3d";
		return pContentData.assetFolderURL + pContentData.assetName + verstring;
	}
	
	/// <summary>
	/// Fills expansionPackContents_Chars with one entry per character, grouped by expansionPackID,
	/// each pointing at an Android bundle under characters/ and the lowercased class type.
	/// </summary>
	public void BuildHeroContentDataList( List<CharacterData> pCharacterList )
	{
		string androidBaseUrl = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/";
		
		// Determine total number of expansion packs by going up the list and testing for an expansion pack ID == expansion pack increment
		int expCount = 0;
		bool foundEnd = false;
		// Counts pack IDs upward from 0 until one has no character; with IDs {0, 1, 3} the loop
		// stops at 2, so expCount is 2 and pack 3 is not reached.
		while( foundEnd == false )
		{
			if( pCharacterList.Find( delegate(CharacterData element) {
				return element.expansionPackID == expCount;
			}) == null )
			{
				foundEnd = true;
			}
			else
			{
				expCount++;
			}
		}
		
		this.totalCharacterExpansionPacks = expCount;
		List<CharacterData> charList = new List<CharacterData>( 0 );
		List<ExpansionPackContentData> contentsList = new List<ExpansionPackContentData>( 0 );
		
		for( int i = 0; i <= expCount; i++ )
		{
			// Missing outer lists are created on demand so the index used below is valid.
			if( this.expansionPackContents_Chars.Count <= i )
			{
				this.expansionPackContents_Chars.Add( new List<ExpansionPackContentData>( 0 ) );
			}
			charList = pCharacterList.FindAll( delegate(CharacterData element) {
				return element.expansionPackID == i;
			});
			contentsList = this.expansionPackContents_Chars[i];
			
			for( int j = 0; j < charList.Count; j++ )
			{
				ExpansionPackContentData expPack = new ExpansionPackContentData();
				// Asset name is the class type followed by the internal name with spaces removed,
				// e.g. class Mage and name "Iron Fang" give "MageIronFang".
				expPack.assetName = charList[j].classType.ToString() + charList[j].internalCharName.Replace( " ", string.Empty );
				// A version of 0 is stored as is here; __CacheBinaryExpansion treats 0 as an asset
				// that does not exist.
				expPack.assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( expPack.assetName );
				expPack.assetFileName = expPack.assetName;
				expPack.assetFolderURL = androidBaseUrl + "characters/" + charList[j].classType.ToString().ToLower() + "/";
				expPack.myData = charList[j];

				if( contentsList.Contains( expPack ) ) continue;
				
				contentsList.Add( expPack );
			}
		}
	}
	
	
	/// <summary>
	/// Fills expansionPackContents_Zones with, for each zone, its environment bundle, one bundle
	/// per city level, one per distinct battlefield and one per enemy character used in its levels.
	/// </summary>
	public void BuildZoneContentDataList( List<LevelDetails> pLevelDetailsList, List<CharacterData> pCharDataList )
	{
		string androidBaseUrl = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/";
		
		// Determine total number of expansion packs by going up the list and testing for an expansion pack ID == expansion pack increment
		int expCount = 0;
		bool foundEnd = false;
		// Counts zone IDs upward from 1 until one has no level; with zones {1, 2, 4} expCount is
		// 2, so only zones 1 and 2 are built.
		while( foundEnd == false )
		{
			if( pLevelDetailsList.Find( delegate(LevelDetails element) {
				return element.zoneID == expCount+1;
			}) == null )
			{
				foundEnd = true;
			}
			else
			{
				expCount++;
			}
		}
		
		this.totalZoneExpansionPacks = expCount;
		
		List<LevelDetails> levelList = new List<LevelDetails>( 0 );
		List<ExpansionPackContentData> contentsList = new List<ExpansionPackContentData>( 0 );

		// Exclusive bound: outer index i is built for zone i+1.
		for( int i = 0; i < expCount; i++ )
		{
			if( this.expansionPackContents_Zones.Count <= i )
			{
				this.expansionPackContents_Zones.Add( new List<ExpansionPackContentData>( 0 ) );
			}
			levelList = pLevelDetailsList.FindAll( delegate(LevelDetails element) {
				return element.zoneID == i+1;
			});
			contentsList = this.expansionPackContents_Zones[i];
			
			// The full level list is passed, and _BuildZoneData does its own filtering by zone ID.
			ZoneData zData = _BuildZoneData( pLevelDetailsList, pCharDataList, i+1 );

			// Metamap Assets
			ExpansionPackContentData expPack = new ExpansionPackContentData();
			expPack.assetName = "ZoneEnviron_" + zData.zoneID.ToString();
			expPack.assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( expPack.assetName );
			expPack.assetFileName = expPack.assetName;
			expPack.assetFolderURL = androidBaseUrl + "zones/";
			expPack.myData = zData;
			contentsList.Add( expPack );
			
			// City Assets
			for( int j = 0; j < zData.cityIDs.Length; j++ )
			{
				expPack = new ExpansionPackContentData();
				// City IDs below 10 get a leading zero: 7 gives "MapCity_07", 12 gives
				// "MapCity_12".
				expPack.assetName = "MapCity_" + (zData.cityIDs[j] < 10 ? "0" : string.Empty) + zData.cityIDs[j].ToString();
				expPack.assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( expPack.assetName );
				expPack.assetFileName = expPack.assetName;
				expPack.assetFolderURL = androidBaseUrl + "cities/";
				// myData is the level whose levelID equals the city ID, so the loading flags for a
				// city entry live on that level's data.
				expPack.myData = levelList.Find( delegate(LevelDetails element) {
					return element.levelID == zData.cityIDs[j];
				});
				
				if( contentsList.Contains( expPack ) ) continue;
				
				contentsList.Add( expPack );
			}
			
			// Battlefield Assets
			for( int j = 0; j < zData.battlefieldIDs.Length; j++ )
			{
				expPack = new ExpansionPackContentData();
				expPack.assetName = "WorldBkg_Stage_" + zData.battlefieldIDs[j].ToString();
				expPack.assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( expPack.assetName );
				expPack.assetFileName = expPack.assetName;
				expPack.assetFolderURL = androidBaseUrl + "battlefields/";
				// Battlefields have no data object of their own, so a fresh BaseAssetBundleData
				// carries the flags the download coroutine sets.
				expPack.myData = new BaseAssetBundleData();
				
				if( contentsList.Contains( expPack ) ) continue;
				
				contentsList.Add( expPack );
			}
			
			// Character Assets
			for( int j = 0; j < zData.dragonData.Length; j++ )
			{
				expPack = new ExpansionPackContentData();
				expPack.assetName = zData.dragonData[j].classType.ToString() + zData.dragonData[j].internalCharName.Replace( " ", string.Empty );
				expPack.assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( expPack.assetName );
				expPack.assetFileName = expPack.assetName;
				// Every enemy character of a zone is taken from characters/dragon/, whatever its
				// class type, unlike the per-class folders in BuildHeroContentDataList.
				expPack.assetFolderURL = androidBaseUrl + "characters/dragon/";
				expPack.myData = zData.dragonData[j];
				
				if( contentsList.Contains( expPack ) ) continue;
				
				contentsList.Add( expPack );
			}
		}
	}
	
	
	/// <summary>
	/// City IDs are the zone's level IDs in list order, battlefield IDs are the distinct
	/// battlefield IDs of those levels, and dragon data is the distinct characters those levels
	/// reference.
	/// </summary>
	private ZoneData _BuildZoneData( List<LevelDetails> pLevelDetailsList, List<CharacterData> pEnemyCharList, int pZoneID )
	{
		ZoneData zData = new ZoneData();
		zData.zoneID = pZoneID;
		
		// Gather all the levels that match this zone ID
		List<LevelDetails> lvlList = pLevelDetailsList.FindAll( delegate( LevelDetails element ) {
			return element.zoneID == pZoneID;
		});
		
		// Set CityID's
		int[] cityIDs = new int[lvlList.Count];
		for( int i = 0; i < lvlList.Count; i++ )
		{
			cityIDs[i] = lvlList[i].levelID;
		}
		zData.cityIDs = cityIDs;
		
		// Determine Battlefield ID's from the levelID's found 
		List<int> lvlList_battlefieldIDs = new List<int>( 0 );
		for( int i = 0; i < lvlList.Count; i++ )
		{
			// Levels sharing a battlefield yield one ID: battlefields 5, 5, 6 give {5, 6}.
			if( lvlList_battlefieldIDs.Contains( lvlList[i].battlefieldID ) ) continue;
			
			lvlList_battlefieldIDs.Add( lvlList[i].battlefieldID );
		}
		zData.battlefieldIDs = lvlList_battlefieldIDs.ToArray();
		
		// Determine Enemy Character ID's from the levels
		List<CharacterData> enemyCharList = new List<CharacterData>( 0 );
		// Only this zone's levels are scanned. Character IDs that have no CharacterData are
		// skipped, and each character is kept only once.
		for( int i = 0; i < lvlList.Count; i++ )
		{
			int[] charIDsInThisBattlefield = lvlList[i].GetAllCharIDsInLevel();
			for( int j = 0; j < charIDsInThisBattlefield.Length; j++ )
			{
				CharacterData enemyChar = pEnemyCharList.Find( delegate( CharacterData element ) {
					return element.charID == charIDsInThisBattlefield[j];
				});
				
				if( enemyChar == null || enemyCharList.Contains( enemyChar ) ) continue;
				
				enemyCharList.Add( enemyChar );
			}
		}
		zData.dragonData = enemyCharList.ToArray();
		
		return zData;
	}
	
	
	/// <summary>
	/// Walks five fixed ID lists from GameManager for bundles shipped under StreamingAssets:
	/// heroes, enemies, cities, battlefields and zone environments. Each existing asset is either
	/// marked as used in the cache or loaded through __LoadTheBundle, one at a time, and afterwards
	/// pack 0 of both types is flagged as downloaded. pGtInterface is optional; with null no
	/// loading text or progress is shown.
	/// </summary>
	public IEnumerator __CacheBinaryExpansion( GameTitleInterface pGtInterface = null )
	{
		// let's get some caching goin'
		string assetName = string.Empty;
		string assetFolderBaseURL = string.Empty;
		int assetVersion = 0;
		// With this platform name the base folder is the StreamingAssets path plus
		// /AssetBundles/Android/.
		string platform = "Android";
		
		// Load all the files we KNOW are needed based on information that comes with the binary
		// --
		{
			assetFolderBaseURL = Application.streamingAssetsPath + "/AssetBundles/" + platform + "/";

			if( pGtInterface != null )
			{
				pGtInterface.LoadingText = "Checking Files...";
				pGtInterface.LoadingProgress = 0f;
			}

			for( int i = 0; i < GameManager.BINARY_INCLUDED_HERO_IDS.Count; i++ )
			{
				CharacterData thisCharData = GameManager.Instance._characterDataList.Find( delegate(CharacterData element) {
					return element.charID == GameManager.BINARY_INCLUDED_HERO_IDS[i];
				});
				assetName = thisCharData.classType.ToString() + thisCharData.internalCharName.Replace( " ", string.Empty );
				assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( assetName );
				
				// A version of 0 from NetworkUpdateManager skips the asset entirely, with no load
				// and no progress update.
				if( assetVersion == 0 ) continue;	// Asset doesn't exist...
				
				string suffixURL = "Characters/" + thisCharData.classType.ToString() + "/";
				
				string url = assetFolderBaseURL + suffixURL + assetName + "_v" + assetVersion.ToString() + ".unity3d";
				// Cached assets only get their usage refreshed; progress advances only on the
				// loading branch.
				if( Caching.IsVersionCached( url, assetVersion ) )
				{
					Caching.MarkAsUsed( url, assetVersion );
				}
				else
				{
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Downloading\nNew Hero " + (i+1).ToString() + "/" + GameManager.BINARY_INCLUDED_HERO_IDS.Count.ToString();
					}
					yield return StartCoroutine( __LoadTheBundle( assetName, assetFolderBaseURL + suffixURL, assetVersion ) );
					
					// Progress Bar Update
					if( pGtInterface != null )
					{
						// Progress restarts per category: loading hero 2 of 5 sets 0.4, and the
						// enemy loop then counts from its own 1/n.
						pGtInterface.LoadingProgress = (float)(i+1) / (float)GameManager.BINARY_INCLUDED_HERO_IDS.Count;
					}
					yield return new WaitForEndOfFrame();
					
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Checking Files...";
					}
				}
			}
			
			for( int i = 0; i < GameManager.BINARY_INCLUDED_ENEMY_IDS.Count; i++ )
			{
				CharacterData thisCharData = GameManager.Instance._characterDataList.Find( delegate(CharacterData element) {
					return element.charID == GameManager.BINARY_INCLUDED_ENEMY_IDS[i];
				});
				assetName = thisCharData.classType.ToString() + thisCharData.internalCharName.Replace( " ", string.Empty );
				assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( assetName );
				
				if( assetVersion == 0 ) continue;	// Asset doesn't exist...
				
				string suffixURL = "Characters/" + thisCharData.classType.ToString() + "/";
				
				string url = assetFolderBaseURL + suffixURL + assetName + "_v" + assetVersion.ToString() + ".unity3d";
				if( Caching.IsVersionCached( url, assetVersion ) )
				{
					Caching.MarkAsUsed( url, assetVersion );
				}
				else
				{
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Downloading\nNew Dragon " + (i+1).ToString() + "/" + GameManager.BINARY_INCLUDED_ENEMY_IDS.Count.ToString();
					}
					yield return StartCoroutine( __LoadTheBundle( assetName, assetFolderBaseURL + suffixURL, assetVersion ) );
					
					// Progress Bar Update
					if( pGtInterface != null )
					{
						pGtInterface.LoadingProgress = (float)(i+1) / (float)GameManager.BINARY_INCLUDED_ENEMY_IDS.Count;
					}
					yield return new WaitForEndOfFrame();
					
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Checking Files...";
					}
				}
			}
			
			for( int i = 0; i < GameManager.BINARY_INCLUDED_CITY_IDS.Count; i++ )
			{
				int id = GameManager.BINARY_INCLUDED_CITY_IDS[i];
				// Same two-digit padding as the zone list: 3 gives "MapCity_03", 10 gives
				// "MapCity_10".
				assetName = "MapCity_" + (id > 9 ? id.ToString() : "0"+id.ToString());
				assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( assetName );
				
				if( assetVersion == 0 ) continue;	// Asset doesn't exist...
				
				string suffixURL = "Cities/";
				
				string url = assetFolderBaseURL + suffixURL + assetName + "_v" + assetVersion.ToString() + ".unity3d";
				if( Caching.IsVersionCached( url, assetVersion ) )
				{
					Caching.MarkAsUsed( url, assetVersion );
				}
				else
				{
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Downloading\nNew City " + (i+1).ToString() + "/" + GameManager.BINARY_INCLUDED_CITY_IDS.Count.ToString();
					}
					yield return StartCoroutine( __LoadTheBundle( assetName, assetFolderBaseURL + suffixURL, assetVersion ) );
					
					// Progress Bar Update
					if( pGtInterface != null )
					{
						pGtInterface.LoadingProgress = (float)(i+1) / (float)GameManager.BINARY_INCLUDED_CITY_IDS.Count;
					}
					yield return new WaitForEndOfFrame();
					
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Checking Files...";
					}
				}
			}
			
			for( int i = 0; i < GameManager.BINARY_INCLUDED_BATTLEFIELD_IDS.Count; i++ )
			{
				int id = GameManager.BINARY_INCLUDED_BATTLEFIELD_IDS[i];
				// No underscore before the ID here: 4 gives "WorldBkg_Stage4".
				assetName = "WorldBkg_Stage" + id.ToString();
				assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( assetName );
				
				if( assetVersion == 0 ) continue;	// Asset doesn't exist...
				
				string suffixURL = "Battlefields/";
				
				string url = assetFolderBaseURL + suffixURL + assetName + "_v" + assetVersion.ToString() + ".unity3d";
				if( Caching.IsVersionCached( url, assetVersion ) )
				{
					Caching.MarkAsUsed( url, assetVersion );
				}
				else
				{
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Downloading\nNew Battlefield " + (i+1).ToString() + "/" + GameManager.BINARY_INCLUDED_BATTLEFIELD_IDS.Count.ToString();
					}
					yield return StartCoroutine( __LoadTheBundle( assetName, assetFolderBaseURL + suffixURL, assetVersion ) );
					
					// Progress Bar Update
					if( pGtInterface != null )
					{
						pGtInterface.LoadingProgress = (float)(i+1) / (float)GameManager.BINARY_INCLUDED_BATTLEFIELD_IDS.Count;
					}
					yield return new WaitForEndOfFrame();
					
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Checking Files...";
					}
				}
			}
			
			for( int i = 0; i < GameManager.BINARY_INCLUDED_ZONE_ENVIRONS.Count; i++ )
			{
				int id = GameManager.BINARY_INCLUDED_ZONE_ENVIRONS[i];
				assetName = "MetaMap_Zone_" + id.ToString();
				assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion( assetName );
				
				if( assetVersion == 0 ) continue;	// Asset doesn't exist...
				
				string suffixURL = "ZoneEnvironment/";
				
				string url = assetFolderBaseURL + suffixURL + assetName + "_v" + assetVersion.ToString() + ".unity3d";
				if( Caching.IsVersionCached( url, assetVersion ) )
				{
					Caching.MarkAsUsed( url, assetVersion );
				}
				else
				{
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Downloading\nNew Zone " + (i+1).ToString() + "/" + GameManager.BINARY_INCLUDED_ZONE_ENVIRONS.Count.ToString();
					}
					yield return StartCoroutine( __LoadTheBundle( assetName, assetFolderBaseURL + suffixURL, assetVersion ) );
					
					// Progress Bar Update
					if( pGtInterface != null )
					{
						pGtInterface.LoadingProgress = (float)(i+1) / (float)GameManager.BINARY_INCLUDED_ZONE_ENVIRONS.Count;
					}
					yield return new WaitForEndOfFrame();
					
					if( pGtInterface != null )
					{
						pGtInterface.LoadingText = "Checking Files...";
					}
				}
			}
			
			// Once we've gone through these everything
			PlayerPrefs.SetInt( PPREFS_PACK_DOWNLOADED + ExpansionType.Character.ToString() + "_0", 1 );
			// Both flags are set after the loops without regard to individual load results.
			PlayerPrefs.SetInt( PPREFS_PACK_DOWNLOADED + ExpansionType.Zone.ToString() + "_0", 1 );
		}
		// --
		yield return new WaitForEndOfFrame();
	}
	
	
	/// <summary>
	/// Loads one bundle through a new AssetBundleLoader, waits until it reports ready or an error,
	/// then calls UnloadAssets(true) in either case; the result is not passed back.
	/// </summary>
	private IEnumerator __LoadTheBundle( string pAssetName, string pAssetFolderURL, int pVersion )
	{
		AssetBundleLoader charAssetLoader = new AssetBundleLoader();
		yield return StartCoroutine( charAssetLoader.__DownloadAndCacheAsync<Object>( pAssetName, pAssetFolderURL, pVersion ) );
		
		while( charAssetLoader.IsAssetObjectReady == false && charAssetLoader.IsLoadError == false )
		{
			yield return new WaitForEndOfFrame();
		}
		
		// done, let's just cleanup
		charAssetLoader.UnloadAssets( true );
	}
	
	
	/// <summary>
	/// Starts the update coroutine and returns at once, without reporting when it finishes.
	/// </summary>
	public void UpdateExpansionPackFiles( ExpansionType pType, int pExpansionPackID )
	{
		StartCoroutine( __UpdateExpansionPackFiles( pType, pExpansionPackID ) );
	}
	
	private IEnumerator __UpdateExpansionPackFiles( ExpansionType pType, int pExpansionPackID )
	{
		// Waits instead of skipping, so overlapping calls each run in turn, one at a time.
		while( _isUpdatingExpansion )
		{
			yield return new WaitForEndOfFrame();
		}
		
		_isUpdatingExpansion = true;
		
		// For an expansion pack, go through and try to update a number of files
		// We only want to worry about this though if the expansion pack is downloaded
		if( IsExpansionPackDownloaded( pType, pExpansionPackID ) )
		{
			// Loop through each content file in the expansion pack and see if it's in the cache (downloaded) and mark it as used.
			// Otherwise we gotta update it
			List<ExpansionPackContentData> contentList = pType == ExpansionType.Zone ? expansionPackContents_Zones[pExpansionPackID] : expansionPackContents_Chars[pExpansionPackID];
			
			// Only packs already flagged as downloaded get here; each entry not cached at its
			// stored version is fetched, the rest are marked as used.
			for( int i = 0; i < contentList.Count; i++ )
			{
				if( IsFileCached( contentList[i] ) == false )
				{
					Debug.Log( "Updating: " + contentList[i].assetName + ", v: " + contentList[i].assetVersion.ToString() );
					Debug.Log( "---Folder: " + contentList[i].assetFolderURL );
					yield return StartCoroutine( __DownloadAndCacheExpansionFile( contentList[i] ) );
					
				}
				else
				{
					Caching.MarkAsUsed( _GetCacheURL( contentList[i] ), contentList[i].assetVersion );
				}
			}
		}
		
		// Cleared only after every file is handled, which lets the next waiting update start.
		_isUpdatingExpansion = false;
	}
	
	/// <summary>
	/// Starts the pack download coroutine; pOnCompleteCallback receives true only when the pack's
	/// list was non-empty and every file ended up cached.
	/// </summary>
	public void DownloadExpansionPackAsync( ExpansionType pType, int pExpansionID, System.Action<bool> pOnCompleteCallback )
	{
		StartCoroutine( __DownloadExpansionPackAsync( pType, pExpansionID, pOnCompleteCallback ) );
	}
	
	private IEnumerator __DownloadExpansionPackAsync( ExpansionType pType, int pExpansionID, System.Action<bool> pOnCompleteCallback )
	{
		bool downloadSuccessful = true;
		// Nothing here checks CanDownload; a second call overwrites the tracked type and ID.
		_isDownloading = true;
		_expIDDownloading = pExpansionID;
		_expTypeDownloading = pType;
			
		// For an expansion pack, go through each file that needs to be downloaded and see if it's in the cache. If not, download it, if so, mark it as used.
		// We need to build up an arraylist we know we have to download and then start the coroutine for each file
		// If the content list is empty, return false for complete call.
		// If success, mark the expansion as downloaded in PlayerPrefs.
		List<ExpansionPackContentData> expContents = new List<ExpansionPackContentData>(0);
		switch( pType )
		{
			case ExpansionType.Character:
				expContents = this.expansionPackContents_Chars[pExpansionID];
				break;
				
			case ExpansionType.Zone:
				expContents = this.expansionPackContents_Zones[pExpansionID];
				break;
				
			// Any other type keeps the empty list, which marks the download as failed below.
			default:
				break;
		}
		
		if( expContents.Count == 0 )
		{
			downloadSuccessful = false;
			Debug.LogWarning( "Expansion Pack #" + pExpansionID.ToString() + " Content List<> not populated." );
		}
		
		// Create a to download list
		List<ExpansionPackContentData> downloadList = new List<ExpansionPackContentData>(0);
		// Files already cached at their version are marked as used and not fetched again.
		for( int i = 0; i < expContents.Count; i++ )
		{
			if( IsFileCached( expContents[i] ) )
			{
				Caching.MarkAsUsed( _GetCacheURL( expContents[i] ), expContents[i].assetVersion );
			}
			else
			{
				downloadList.Add( expContents[i] );
			}
		}
		
		// Every queued entry reads IsLoading true before the first file starts, and each is
		// cleared right after its own download.
		for( int i = 0; i < downloadList.Count; i++ )
		{
			downloadList[i].myData.IsLoading = true;
		}
		
		// Now cache each one
		for( int i = 0; i < downloadList.Count; i++ )
		{
			yield return StartCoroutine( __DownloadAndCacheExpansionFile( downloadList[i] ) );
			downloadList[i].myData.IsLoading = false;
			// Success is rechecked against the cache after each file rather than taken from the
			// loader.
			if( IsFileCached( downloadList[i] ) == false ) downloadSuccessful = false;
		}
		
		// downloadSuccessful is false for an empty content list or a file that did not reach the
		// cache; only then is the pack left not downloaded.
		if( downloadSuccessful )
		{
			PlayerPrefs.SetInt( PPREFS_PACK_DOWNLOADED + pType.ToString() + "_" + pExpansionID, 1 );
		}
		
		// The callback runs before the tracking fields are reset, so inside it CanDownload is
		// still false and IsExpansionPackCurrentlyDownloading is still true for this pack.
		if( pOnCompleteCallback != null )
		{
			pOnCompleteCallback( downloadSuccessful );
		}
		
		_isDownloading = false;
		// Pack IDs built here start at 0, so -1 matches no pack after the reset.
		_expIDDownloading = -1;
		_expTypeDownloading = ExpansionType.Character;
	}
	
	public IEnumerator __LoadExpansionFileFromCache( string pAssetName, string pURL, int pVersion )
	{
		yield return new WaitForEndOfFrame();
	}
	
	
	
	// --------------
	// Hidden Methods
	// --------------
	private IEnumerator __DownloadAndCacheExpansionFile( ExpansionPackContentData pContentData )
	{
		// Fetches one entry and waits for ready or error; IsLoaded is set on its data, and
		// UnloadAssets(true) called, only when an asset actually came back.
		AssetBundleLoader abLoader = new AssetBundleLoader();
		yield return StartCoroutine( abLoader.__DownloadAndCacheAsync<Object>( pContentData.assetName, pContentData.assetFolderURL, pContentData.assetVersion ) );
		
		while( abLoader.IsAssetObjectReady == false && abLoader.IsLoadError == false )
		{
			yield return new WaitForEndOfFrame();
		}
		
		if( abLoader.IsAssetObjectReady && abLoader.asset != null )
		{
			pContentData.myData.IsLoaded = true;
			abLoader.UnloadAssets( true );
		}
		
		yield return new WaitForEndOfFrame();
	}
}


/// <summary>
/// One asset bundle of a pack: its name, version, folder URL and the game data whose IsLoading and
/// IsLoaded flags follow its download.
/// </summary>
[System.Serializable]
public class ExpansionPackContentData
{
	public string assetName;
	public string assetFileName;
	public int assetVersion;
	public string assetFolderURL;
	
	public BaseAssetBundleData myData;
	
	/// <summary>
	/// myData stays null here; the download coroutines read myData, so entries handed to them need
	/// it set.
	/// </summary>
	public ExpansionPackContentData()
	{
		this.assetName = string.Empty;
		this.assetFileName = string.Empty;
		this.assetVersion = 0;
		this.assetFolderURL = string.Empty;
	}
	
	public ExpansionPackContentData( string pAssetName, string pAssetFileName, int pAssetVersion, string pUrlPath, BaseAssetBundleData pAssetData )
	{
		this.assetName = pAssetName;
		this.assetFileName = pAssetFileName;
		this.assetVersion = pAssetVersion;
		this.assetFolderURL = pUrlPath;
		this.myData = pAssetData;
	}
	
	#region OVERRIDES
	/// <summary>
	/// Tab-separated, multi-line dump for logs; the expansion pack ID line appears only when myData
	/// is set.
	/// </summary>
	public override string ToString()
	{
		string s = string.Empty;
		
		s = s + "Name: \t" + assetName + "\n";
		if( myData != null )
			s = s + "EXP ID: \t" + myData.expansionPackID + "\n";
		s = s + "FileName: \t" + assetFileName + "\n";
		s = s + "Version: \t" + assetVersion + "\n";
		s = s + "FolderPath: \t" + assetFolderURL + "\n";
		
		return s;
	}
	#endregion
}
