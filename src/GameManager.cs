using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's central object on the main scene. It starts every manager, downloads and loads the
/// game data, owns the player's data and the synced clock, spends and awards the currencies, runs
/// and leaves the battle scene, and spawns the heroes and dragons from their bundles. It keeps
/// itself, the menu and the interface camera alive across scene loads.
/// </summary>
public class GameManager : MonoBehaviour
{
	public delegate void EventCallback(int pValue);
	
	#region CONSTANTS
	
	/// <summary>
	/// Scene names: the main (menu) scene and the battle scene, which must hold the object named
	/// "GameRoundControl".
	/// </summary>
	public static string SCENE_MAIN = GlobalGUIValues.NAME_MAIN_EMPTY;
	public static string SCENE_GAME_ROUND = GlobalGUIValues.NAME_GAME_WORLD;
	
	public static string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
	
	public static TimeSpan ENERGY_REGEN_DELAY = new TimeSpan(0, 10, 0);
	public static TimeSpan MIN_CITY_DRAGON_ATTACK_DELAY = new TimeSpan(4, 0, 0);
	
	public static int ENERGY_REFILL_GEM_COST = 3;
	public static int REVIVE_HARDCASH_COST = 3;
	public static int MAX_CITY_STAR_RATING = 3;
	/// <summary>
	/// The highest level (city) id; set from the level table once it is loaded.
	/// </summary>
	public static int MAX_LEVELS = 10;
	/// <summary>
	/// City upgrade levels run from -1 (none) to this, indexing the four upgrade tiers.
	/// </summary>
	public static int MAX_CITY_UPGRADE_LEVEL = 3;
	public static int MAX_CONCURRENT_DRAGON_ATTACKS = 2;
	public static int HARD_CASH_AMOUNT_DOWNLOAD = 5;
	public static int LEVEL_UP_HARD_CASH_REWARD = 2;
	
	public static float LEVEL_REPLAY_REWARD_MOD = 0.5f;
	public static float DRAGON_ATTACK_ROLL_CHANCE_TIER1 = 0.10f;
	public static float DRAGON_ATTACK_ROLL_CHANCE_TIER2 = 0.15f;
	public static float DRAGON_ATTACK_ROLL_CHANCE_TIER3 = 0.20f;
	public static float DRAGON_ATTACK_ROLL_CHANCE_TIER4 = 0.25f;
	
	/// <summary>
	/// Daily login bonus by rank: rank r (1-based) pays DAILY_LOGIN_BONUS_AMOUNTS[r-1] of
	/// DAILY_LOGIN_BONUS_CASH_TYPES[r-1]. A missed day starts again at rank 1; the last rank repeats.
	/// </summary>
	public static CashType[] DAILY_LOGIN_BONUS_CASH_TYPES = { CashType.SoftCash, CashType.SoftCash, CashType.SoftCash, CashType.SoftCash, CashType.HardCash };
	public static int[] DAILY_LOGIN_BONUS_AMOUNTS = { 100, 200, 300, 500, 2 };
	public static TimeSpan DAILY_LOGIN_BONUS_DELAY = new TimeSpan(1, 0, 0, 0);
	
	/// <summary>
	/// Content shipped with the app (expansion pack 0, zone 1), filled from the game data when it
	/// loads: heroes and dragons of pack 0, the cities and battlefields of zone 1, zone 1's map.
	/// Their bundles are in streamingAssetsPath/AssetBundles/Android/.
	/// </summary>
	public static List<int> BINARY_INCLUDED_HERO_IDS = new List<int>();
	public static List<int> BINARY_INCLUDED_ENEMY_IDS = new List<int>();
	public static List<int> BINARY_INCLUDED_CITY_IDS = new List<int>();
	public static List<int> BINARY_INCLUDED_BATTLEFIELD_IDS = new List<int>();
	public static List<int> BINARY_INCLUDED_ZONE_ENVIRONS = new List<int>();
	
	private static int BINARY_ZONE_ID = 1;
	private static float DATA_RETRY_DELAY = 5.0f;
	private static float SERVER_TIME_WAIT = 3.0f;
	
	#endregion
	
	#region PUBLIC MEMBERS
	
	public Camera nguiCam;
	public AudioContainer audioContainer;
	
	public PlayerData playerData;
	public NetSyncClock netSyncClock;
	public GameRoundData gameRoundData;
	public GameRoundControl currentRoundControl;
	public GameState gameState;
	public bool isTutorialActive;
	
	public List<CharacterData> _characterDataList;
	public List<CharUpgradesData> _charUpgradesDataList;
	public List<LevelDetails> _levelDetailsList;
	public List<LevelUpgradeData> _levelUpgradeDataList;
	public List<SabotageData> _sabotageList;
	public List<SabotageBundleData> _sabotageBundleList;
	public List<AchievementData> _achievementsList;
	
	#endregion
	
	#region PRIVATE MEMBERS
	
	private static GameManager _instance;
	
	private string[] _loadingTips;
	private bool _isGameDataLoaded;
	private bool _isNewPlayer;
	private bool _isServerTimeReceived;
	private bool _isLoadingCharacterBundle;
	private int _masterTextureLimit;
	private float _tmrEnergyUpdate;
	
	#endregion
	
	#region PROPERTIES
	
	public static GameManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				
				if(_instance == null)
				{
					Debug.Log("Could not locate a GameManager object. You must have exactly one GameManager in the scene.");
				}
			}
			return _instance;
		}
	}
	
	public bool IsGameDataLoaded
	{
		get { return _isGameDataLoaded; }
	}
	
	public string RandomLoadingTip
	{
		get
		{
			if(_loadingTips == null || _loadingTips.Length == 0)
			{
				return string.Empty;
			}
			return _loadingTips[UnityEngine.Random.Range(0, _loadingTips.Length)];
		}
	}
	
	/// <summary>
	/// Texture mip level to skip: 1 (half size) on devices with less than 1 GB of memory.
	/// </summary>
	public int MasterTextureLimit
	{
		get { return _masterTextureLimit; }
		set { _masterTextureLimit = value; }
	}
	
	#endregion
	
	#region STATIC HELPERS
	
	public static string[] ExplodeArrayAsString(string pString, string pDelimiter)
	{
		if(string.IsNullOrEmpty(pString))
		{
			return new string[0];
		}
		return pString.Split(new string[] { pDelimiter }, StringSplitOptions.None);
	}
	
	public static string DateTimeToString(DateTime pDateTime)
	{
		return pDateTime.ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Reads a UTC time written by DateTimeToString (the server's format too). Empty or unreadable
	/// text gives DateTime.MinValue.
	/// </summary>
	public static DateTime StringToDateTime(string pString)
	{
		DateTime result;
		if(!string.IsNullOrEmpty(pString) && DateTime.TryParseExact(pString.Trim(), DATE_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result))
		{
			return result;
		}
		return DateTime.MinValue;
	}
	
	/// <summary>
	/// "hh:mm:ss", hours not wrapped at a day; a negative span shows as "00:00:00".
	/// </summary>
	public static string TimeSpanToString(TimeSpan pTimeSpan)
	{
		if(pTimeSpan < TimeSpan.Zero)
		{
			pTimeSpan = TimeSpan.Zero;
		}
		return ((int)pTimeSpan.TotalHours).ToString("00") + ":" + pTimeSpan.Minutes.ToString("00") + ":" + pTimeSpan.Seconds.ToString("00");
	}
	
	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string ToCurrencyString(int pValue)
	{
		return pValue.ToString("N0", CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// The first object named pName in pParent's tree (pParent included), depth first, active or not.
	/// </summary>
	public static GameObject FindRecursively(GameObject pParent, string pName)
	{
		if(pParent == null)
		{
			return null;
		}
		if(pParent.name == pName)
		{
			return pParent;
		}
		foreach(Transform child in pParent.transform)
		{
			GameObject found = FindRecursively(child.gameObject, pName);
			if(found != null)
			{
				return found;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A direct child of pParent named pName, or null.
	/// </summary>
	public static GameObject FindChildGameObject(GameObject pParent, string pName)
	{
		if(pParent == null)
		{
			return null;
		}
		foreach(Transform child in pParent.transform)
		{
			if(child.name == pName)
			{
				return child.gameObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The first T on pParent or below it, depth first, active or not.
	/// </summary>
	public static T FindObjectTypeRecursively<T>(GameObject pParent) where T : Component
	{
		if(pParent == null)
		{
			return null;
		}
		T found = pParent.GetComponent<T>();
		if(found != null)
		{
			return found;
		}
		foreach(Transform child in pParent.transform)
		{
			found = FindObjectTypeRecursively<T>(child.gameObject);
			if(found != null)
			{
				return found;
			}
		}
		return null;
	}
	
	public static void SetLayerRecursively(GameObject pObject, int pLayer)
	{
		if(pObject == null)
		{
			return;
		}
		pObject.layer = pLayer;
		foreach(Transform child in pObject.transform)
		{
			SetLayerRecursively(child.gameObject, pLayer);
		}
	}
	
	#endregion
	
	#region UNITY EVENTS
	
	void Awake()
	{
		// A main scene loaded again brings a second GameManager: the first one stays.
		if(_instance != null && _instance != this)
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(transform.root.gameObject);
		
		TimeManager.Init();
		
		netSyncClock = new NetSyncClock();
		playerData = new PlayerData();
		gameRoundData = new GameRoundData();
		gameState = GameState.Menu;
		isTutorialActive = false;
		
		_characterDataList = new List<CharacterData>();
		_charUpgradesDataList = new List<CharUpgradesData>();
		_levelDetailsList = new List<LevelDetails>();
		_levelUpgradeDataList = new List<LevelUpgradeData>();
		_sabotageList = new List<SabotageData>();
		_sabotageBundleList = new List<SabotageBundleData>();
		_achievementsList = new List<AchievementData>();
		_loadingTips = new string[0];
		
		_masterTextureLimit = (SystemInfo.systemMemorySize > 0 && SystemInfo.systemMemorySize < 1024) ? 1 : 0;
		QualitySettings.masterTextureLimit = _masterTextureLimit;
		
		if(audioContainer == null)
		{
			audioContainer = GetComponentInChildren<AudioContainer>();
		}
		if(audioContainer == null)
		{
			audioContainer = FindObjectOfType(typeof(AudioContainer)) as AudioContainer;
		}
	}
	
	void Start()
	{
		if(_instance != this)
		{
			return;
		}
		StartCoroutine(__Initialize());
	}
	
	void Update()
	{
		if(_instance != this)
		{
			return;
		}
		
		TimeManager.Update();
		
		if(!_isGameDataLoaded)
		{
			return;
		}
		
		_tmrEnergyUpdate -= Time.deltaTime;
		if(_tmrEnergyUpdate <= 0f)
		{
			_tmrEnergyUpdate = 1.0f;
			_UpdateEnergy();
		}
	}
	
	void OnApplicationPause(bool pIsPaused)
	{
		if(_instance != this)
		{
			return;
		}
		
		FlurryManager flurry = FlurryManager.Instance;
		if(pIsPaused)
		{
			if(_isGameDataLoaded)
			{
				playerData.SaveAllData();
			}
			if(flurry != null)
			{
				flurry.EndSession();
			}
		}
		else if(flurry != null)
		{
			flurry.StartSession();
		}
	}
	
	void OnApplicationQuit()
	{
		if(_instance != this)
		{
			return;
		}
		
		if(_isGameDataLoaded)
		{
			playerData.SaveAllData();
		}
		if(FlurryManager.Instance != null)
		{
			FlurryManager.Instance.EndSession();
		}
	}
	
	#endregion
	
	#region START-UP
	
	/// <summary>
	/// Starts the managers present in the scene, shows the title with its loading text, downloads
	/// and loads the game data, sets up the player, caches the shipped bundles, then lets the player
	/// in.
	/// </summary>
	private IEnumerator __Initialize()
	{
		GlobalGUIValues.Initialize();
		
		MenuManager menuManager = FindObjectOfType(typeof(MenuManager)) as MenuManager;
		if(menuManager != null)
		{
			menuManager.Initialize();
			if(nguiCam == null && menuManager.uiRoot != null)
			{
				nguiCam = menuManager.uiRoot.GetComponentInChildren<Camera>();
			}
		}
		
		AudioManager audioManager = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		if(audioManager != null)
		{
			audioManager.Initialize();
			audioManager.SetAmbienceSourceClip(audioManager.musicTracks[0]);
			audioManager.PlayAmbience();
		}
		
		ParticleManager particleManager = FindObjectOfType(typeof(ParticleManager)) as ParticleManager;
		if(particleManager != null) particleManager.Initialize();
		
		ImageEffectManager imageEffectManager = FindObjectOfType(typeof(ImageEffectManager)) as ImageEffectManager;
		if(imageEffectManager != null) imageEffectManager.Initialize();
		
		IAPManager iapManager = FindObjectOfType(typeof(IAPManager)) as IAPManager;
		if(iapManager != null) iapManager.Initialize();
		
		// StartSession is called on each resume (OnApplicationPause).
		FlurryManager flurryManager = FindObjectOfType(typeof(FlurryManager)) as FlurryManager;
		if(flurryManager != null) flurryManager.Initialize();
		
		NativeXManager nativeXManager = FindObjectOfType(typeof(NativeXManager)) as NativeXManager;
		if(nativeXManager != null) nativeXManager.Initialize();
		
		GameCenterManager gameCenterManager = FindObjectOfType(typeof(GameCenterManager)) as GameCenterManager;
		if(gameCenterManager != null) gameCenterManager.Initialize();
		
		FacebookComboManager facebookManager = FindObjectOfType(typeof(FacebookComboManager)) as FacebookComboManager;
		if(facebookManager != null) facebookManager.Initialize();
		
		EtceteraTwoComboManager etceteraTwoManager = FindObjectOfType(typeof(EtceteraTwoComboManager)) as EtceteraTwoComboManager;
		if(etceteraTwoManager != null) etceteraTwoManager.Initialize();
		
		EtceteraComboManager etceteraManager = FindObjectOfType(typeof(EtceteraComboManager)) as EtceteraComboManager;
		if(etceteraManager != null) etceteraManager.Initialize();
		
		PHPConnectManager phpManager = FindObjectOfType(typeof(PHPConnectManager)) as PHPConnectManager;
		if(phpManager != null)
		{
			phpManager.Initialize();
			phpManager.onUTCNowReceive += _OnUTCNowReceive;
			phpManager.Connect();
		}
		
		NetworkUpdateManager networkManager = FindObjectOfType(typeof(NetworkUpdateManager)) as NetworkUpdateManager;
		ExpansionPackManager expansionManager = FindObjectOfType(typeof(ExpansionPackManager)) as ExpansionPackManager;
		AchievementManager achievementManager = FindObjectOfType(typeof(AchievementManager)) as AchievementManager;
		
		// The menu, the interface camera and the managers live on through the battle scene.
		Component[] keep = { menuManager, nguiCam, audioManager, particleManager, imageEffectManager, iapManager, flurryManager, nativeXManager,
			gameCenterManager, facebookManager, etceteraTwoManager, etceteraManager, phpManager, networkManager, expansionManager, achievementManager,
			FindObjectOfType(typeof(AdManager)) as AdManager };
		for(int i = 0; i < keep.Length; i++)
		{
			if(keep[i] != null)
			{
				DontDestroyOnLoad(keep[i].transform.root.gameObject);
			}
		}
		if(menuManager != null && menuManager.uiRoot != null)
		{
			DontDestroyOnLoad(menuManager.uiRoot.transform.root.gameObject);
		}
		
		// Title screen with its loading text while the data comes in.
		GameTitleInterface titleInterface = null;
		if(menuManager != null)
		{
			if(menuManager.bkgTexture != null)
			{
				menuManager.LoadBackground("GameTitle");
			}
			menuManager.DisplayGameSplashScreen();
			if(menuManager.curUIPanel != null)
			{
				titleInterface = menuManager.curUIPanel.GetComponent<GameTitleInterface>();
			}
		}
		
		// Game data download; without it the copies from an earlier run are used.
		if(networkManager != null)
		{
			bool isDownloaded = false;
			while(true)
			{
				if(titleInterface != null) titleInterface.LoadingText = "Downloading Data...";
				yield return networkManager.DownloadGameData(delegate(bool pSuccess) { isDownloaded = pSuccess; });
				
				if(isDownloaded || _IsGameDataOnDisk())
				{
					break;
				}
				
				Log.Instance.Add("Game data download failed; waiting for the server.", Log.EntryType.Warning);
				if(titleInterface != null) titleInterface.LoadingText = "Cannot reach the server";
				if(phpManager != null && !phpManager.IsConnected && menuManager != null)
				{
					menuManager.DisplayReconnectWindow();
				}
				
				yield return new WaitForSeconds(DATA_RETRY_DELAY);
				while(phpManager != null && !phpManager.IsConnected)
				{
					phpManager.Connect();	// a failure shows the reconnect window again
					yield return new WaitForSeconds(DATA_RETRY_DELAY);
				}
			}
		}
		
		// Give the server's time a moment to arrive before new save times are written.
		float tmrWait = SERVER_TIME_WAIT;
		while(phpManager != null && phpManager.IsConnected && !_isServerTimeReceived && tmrWait > 0f)
		{
			tmrWait -= Time.deltaTime;
			yield return null;
		}
		
		if(titleInterface != null) titleInterface.LoadingText = "Loading...";
		_LoadGameData(networkManager, iapManager);
		
		if(titleInterface != null)
		{
			titleInterface.StartLoopingRandomLoadTip();
		}
		
		if(achievementManager != null) achievementManager.Initialize();
		
		_isNewPlayer = playerData.Initialize(MAX_LEVELS);
		_LoadCharacterStates();
		_UpdateEnergy();
		
		_isGameDataLoaded = true;
		Log.Instance.Add("Game data loaded: " + _characterDataList.Count + " characters, " + _levelDetailsList.Count + " levels" + (_isNewPlayer ? ", new player" : string.Empty));
		
		// Expansion packs: the shipped bundles go into the cache, downloaded packs get updated.
		if(expansionManager != null && networkManager != null)
		{
			expansionManager.Initialize();
			expansionManager.BuildHeroContentDataList(_characterDataList);
			expansionManager.BuildZoneContentDataList(_levelDetailsList, _characterDataList);
			
			yield return StartCoroutine(expansionManager.__CacheBinaryExpansion(titleInterface));
			
			for(int i = 1; i < expansionManager.expansionPackContents_Chars.Count; i++)
			{
				if(expansionManager.IsExpansionPackDownloaded(ExpansionType.Character, i))
				{
					expansionManager.UpdateExpansionPackFiles(ExpansionType.Character, i);
				}
			}
			for(int i = 1; i < expansionManager.expansionPackContents_Zones.Count; i++)
			{
				if(expansionManager.IsExpansionPackDownloaded(ExpansionType.Zone, i))
				{
					expansionManager.UpdateExpansionPackFiles(ExpansionType.Zone, i);
				}
			}
		}
		
		// A new player sees the intro and is led through the hero menu.
		if(_isNewPlayer)
		{
			isTutorialActive = true;
			if(titleInterface != null)
			{
				titleInterface.PlayIntroVideo = true;
			}
			if(menuManager != null && flurryManager != null)
			{
				GameObject tutorialObj = new GameObject("TutorialControl");
				TutorialControl tutorialControl = tutorialObj.AddComponent<TutorialControl>();
				tutorialControl.Initialize();
				StartCoroutine(__StartMenuTutorial(menuManager, tutorialControl));
			}
		}
		
		if(titleInterface != null)
		{
			titleInterface.StopLoopingRandomLoadTip();
			titleInterface.HideLoadingText();
		}
	}
	
	/// <summary>
	/// Once the hero menu the title opens for a new player is up and the intro's window gone, the
	/// tutorial start window shows; its button opens the hero menu again and closes it, and then
	/// the tutorial's steps begin.
	/// </summary>
	private IEnumerator __StartMenuTutorial(MenuManager pMenuManager, TutorialControl pTutorialControl)
	{
		while(GameObject.Find("Panel_HeroMenu") == null || pMenuManager.curUIWindow != null)
		{
			yield return null;
		}
		pMenuManager.DisplayTutorialStartWindow();
		while(pMenuManager.curUIWindow != null)
		{
			yield return null;
		}
		if(pTutorialControl != null)
		{
			pTutorialControl.ActivateCurrentTutorialStep();
		}
	}
	
	private bool _IsGameDataOnDisk()
	{
		return File.Exists(Application.persistentDataPath + "/GameData_CharacterData.dat") &&
			File.Exists(Application.persistentDataPath + "/GameData_LevelData.dat");
	}
	
	/// <summary>
	/// Reads every game data table, in the order the parsers need: the characters first (the level
	/// waves name them), then their upgrade tables, levels, city upgrades, boosts, achievements,
	/// tips, currency values and bundle versions.
	/// </summary>
	private void _LoadGameData(NetworkUpdateManager pNetworkManager, IAPManager pIAPManager)
	{
		_characterDataList = CSVLoader.LoadCharacterData();
		
		_charUpgradesDataList = new List<CharUpgradesData>();
		for(int i = 0; i < _characterDataList.Count; i++)
		{
			CharacterData charData = _characterDataList[i];
			if(charData.classType == ClassType.Dragon || _charUpgradesDataList.Exists(element => element.characterName == charData.internalCharName))
			{
				continue;
			}
			_charUpgradesDataList.Add(CSVLoader.LoadCharUpgradeData(charData.classType.ToString(), charData.internalCharName));
		}
		
		_levelDetailsList = CSVLoader.LoadAllLevelDetails();
		_levelUpgradeDataList = CSVLoader.LoadAllLevelUpgradeData();
		_sabotageList = CSVLoader.LoadAllSabotageData();
		_sabotageBundleList = CSVLoader.LoadAllSabotageBundleData();
		_achievementsList = CSVLoader.LoadAllAchievementData();
		_loadingTips = CSVLoader.LoadAllLoadingTips();
		
		int[] currencyValues = CSVLoader.LoadCurrencyValues();
		if(pIAPManager != null && currencyValues.Length >= 2)
		{
			pIAPManager.SetCurrencyValues(currencyValues);
		}
		
		if(pNetworkManager != null)
		{
			pNetworkManager.LoadAssetVersions();
		}
		
		int maxLevelID = 0;
		for(int i = 0; i < _levelDetailsList.Count; i++)
		{
			maxLevelID = Mathf.Max(maxLevelID, _levelDetailsList[i].levelID);
		}
		MAX_LEVELS = maxLevelID;
		
		_BuildBinaryContentLists();
	}
	
	private void _BuildBinaryContentLists()
	{
		BINARY_INCLUDED_HERO_IDS.Clear();
		BINARY_INCLUDED_ENEMY_IDS.Clear();
		BINARY_INCLUDED_CITY_IDS.Clear();
		BINARY_INCLUDED_BATTLEFIELD_IDS.Clear();
		BINARY_INCLUDED_ZONE_ENVIRONS.Clear();
		
		for(int i = 0; i < _characterDataList.Count; i++)
		{
			CharacterData charData = _characterDataList[i];
			if(charData.expansionPackID != 0)
			{
				continue;
			}
			List<int> ids = charData.classType == ClassType.Dragon ? BINARY_INCLUDED_ENEMY_IDS : BINARY_INCLUDED_HERO_IDS;
			if(!ids.Contains(charData.charID))
			{
				ids.Add(charData.charID);
			}
		}
		
		for(int i = 0; i < _levelDetailsList.Count; i++)
		{
			LevelDetails level = _levelDetailsList[i];
			if(level.zoneID != BINARY_ZONE_ID)
			{
				continue;
			}
			if(!BINARY_INCLUDED_CITY_IDS.Contains(level.levelID))
			{
				BINARY_INCLUDED_CITY_IDS.Add(level.levelID);
			}
			if(!BINARY_INCLUDED_BATTLEFIELD_IDS.Contains(level.battlefieldID))
			{
				BINARY_INCLUDED_BATTLEFIELD_IDS.Add(level.battlefieldID);
			}
		}
		
		BINARY_INCLUDED_ZONE_ENVIRONS.Add(BINARY_ZONE_ID);
	}
	
	/// <summary>
	/// Puts the saved recruit state, delivery, recovery and play times and the bought upgrades onto
	/// every character.
	/// </summary>
	private void _LoadCharacterStates()
	{
		for(int i = 0; i < _characterDataList.Count; i++)
		{
			CharacterData charData = _characterDataList[i];
			charData.recruiteState = playerData.LoadCharacterRecruitState(charData.charID);
			charData.curDeliveryTime = StringToDateTime(playerData.LoadCharDeliveryTime(charData.charID));
			charData.curRecoveryTime = StringToDateTime(playerData.LoadCharRecoveryTime(charData.charID));
			charData.curLastPlayTime = StringToDateTime(playerData.LoadCharLastPlayTime(charData.charID));
			if(charData.recruiteState == RecruitState.Recovering && charData.curRecoveryTime <= netSyncClock.NowTime)
			{
				charData.recruiteState = RecruitState.Recruited;
				playerData.SaveCharacterRecruitState(charData.charID, RecruitState.Recruited);
			}
			
			if(charData.classType == ClassType.Dragon || charData.charID == 0)
			{
				continue;
			}
			
			CharUpgradesData ownedUpgrades = playerData.LoadCharacterUpgrades(charData.charID, GetCharacterUpgradesData(charData.internalCharName));
			if(_HasMissingUpgrade(ownedUpgrades))
			{
				Log.Instance.Add("Upgrade table of " + charData.internalCharName + " lacks a bought rank; upgrades not applied.", Log.EntryType.Warning);
				continue;
			}
			
			charData.ApplyAllCharUpgrades(ownedUpgrades);
			_SetUpgradeRanks(charData, ownedUpgrades);
		}
	}
	
	private bool _HasMissingUpgrade(CharUpgradesData pUpgrades)
	{
		UpgradeData[][] tracks = { pUpgrades.health, pUpgrades.shotPower, pUpgrades.range, pUpgrades.reloadSpeed, pUpgrades.aoeDOTDuration, pUpgrades.aoeRadius, pUpgrades.blitzPower };
		for(int i = 0; i < tracks.Length; i++)
		{
			if(tracks[i] == null || Array.IndexOf(tracks[i], null) > -1)
			{
				return true;
			}
		}
		return false;
	}
	
	private void _SetUpgradeRanks(CharacterData pCharData, CharUpgradesData pOwnedUpgrades)
	{
		pCharData.healthRank = pOwnedUpgrades.GetUpgradeRank(UpgradeType.Health);
		pCharData.shotPowerRank = pOwnedUpgrades.GetUpgradeRank(UpgradeType.ShotPower);
		pCharData.rangeRank = pOwnedUpgrades.GetUpgradeRank(UpgradeType.Range);
		pCharData.reloadSpeedRank = pOwnedUpgrades.GetUpgradeRank(UpgradeType.ReloadSpeed);
		pCharData.aoeDOTDurationRank = pOwnedUpgrades.GetUpgradeRank(UpgradeType.AOEDOTDuration);
		pCharData.aoeRadiusRank = pOwnedUpgrades.GetUpgradeRank(UpgradeType.AOERadius);
		pCharData.blitzStrRank = pOwnedUpgrades.GetUpgradeRank(UpgradeType.BlitzPower);
	}
	
	/// <summary>
	/// The server's UTC time ("yyyy-MM-dd HH:mm:ss") sets the synced clock; "Fail" is ignored.
	/// </summary>
	private void _OnUTCNowReceive(string pUTCNow)
	{
		DateTime serverTime = StringToDateTime(pUTCNow);
		if(serverTime == DateTime.MinValue)
		{
			Log.Instance.Add("No server time: " + pUTCNow, Log.EntryType.Warning);
			return;
		}
		netSyncClock.SetServerTime(serverTime);
		_isServerTimeReceived = true;
	}
	
	#endregion
	
	#region DATA LOOKUP
	
	public CharacterData GetCharacterData(int pCharID)
	{
		return _characterDataList.Find(element => element.charID == pCharID);
	}
	
	public LevelDetails GetLevelDetails(int pLevelID)
	{
		return _levelDetailsList.Find(element => element.levelID == pLevelID);
	}
	
	public LevelUpgradeData GetLevelUpgradeData(int pLevelID)
	{
		return _levelUpgradeDataList.Find(element => element.levelID == pLevelID);
	}
	
	/// <summary>
	/// The full upgrade table of a hero (every rank of every track), or null when no table of that
	/// name is loaded.
	/// </summary>
	public CharUpgradesData GetCharacterUpgradesData(string pInternalCharName)
	{
		return _charUpgradesDataList.Find(element => element.characterName == pInternalCharName);
	}
	
	#endregion
	
	#region CURRENCY AND ENERGY
	
	/// <summary>
	/// Takes the gems if the player has enough; otherwise shows the out-of-cash window and returns
	/// false.
	/// </summary>
	public bool SpendHardCash(int pAmount)
	{
		if(pAmount <= 0)
		{
			return true;
		}
		if(playerData.HardCash < pAmount)
		{
			if(MenuManager.Instance != null)
			{
				MenuManager.Instance.DisplayOutOfCashWindow((int)CashType.HardCash);
			}
			return false;
		}
		
		playerData.HardCash -= pAmount;
		playerData.SavePlayerCash();
		_TrackCashAction(AchievementActionType.SpendHC, pAmount);
		_UpdateHUDHardCash(false, true);
		return true;
	}
	
	private bool _SpendSoftCash(int pAmount)
	{
		if(pAmount <= 0)
		{
			return true;
		}
		if(playerData.SoftCash < pAmount)
		{
			if(MenuManager.Instance != null)
			{
				MenuManager.Instance.DisplayOutOfCashWindow((int)CashType.SoftCash);
			}
			return false;
		}
		
		playerData.SoftCash -= pAmount;
		playerData.SavePlayerCash();
		_TrackCashAction(AchievementActionType.SpendSC, pAmount);
		_UpdateHUDSoftCash(false);
		return true;
	}
	
	public void AwardSoftCash(int pAmount)
	{
		if(pAmount <= 0)
		{
			return;
		}
		playerData.SoftCash += pAmount;
		playerData.SavePlayerCash();
		_TrackCashAction(AchievementActionType.EarnSC, pAmount);
		_UpdateHUDSoftCash(true);
	}
	
	public void AwardHardCash(int pAmount)
	{
		if(pAmount <= 0)
		{
			return;
		}
		playerData.HardCash += pAmount;
		playerData.SavePlayerCash();
		_TrackCashAction(AchievementActionType.EarnHC, pAmount);
		_UpdateHUDHardCash(true, false);
	}
	
	/// <summary>
	/// A gift of energy, which may take the player above the maximum.
	/// </summary>
	public void AwardEnergy(int pAmount, bool pAnimate)
	{
		if(pAmount <= 0)
		{
			return;
		}
		playerData.PlayerEnergy += pAmount;
		playerData.SavePlayerEnergy();
		_UpdateHUDEnergy(pAnimate ? pAmount : 0);
	}
	
	public void RefillEnergy()
	{
		int missing = PlayerData.MAX_ENERGY - playerData.PlayerEnergy;
		if(missing <= 0)
		{
			return;
		}
		playerData.PlayerEnergy = PlayerData.MAX_ENERGY;
		playerData.LastEnergyTickUTC = netSyncClock.NowTime;
		playerData.SavePlayerEnergy();
		playerData.SaveLastEnergyTickTime();
		_UpdateHUDEnergy(missing);
	}
	
	/// <summary>
	/// One energy per ENERGY_REGEN_DELAY up to the maximum, offline time included; shows the time
	/// to the next one on the HUD.
	/// </summary>
	private void _UpdateEnergy()
	{
		int added = 0;
		while(playerData.PlayerEnergy < PlayerData.MAX_ENERGY && playerData.PlayerTimeToNextEnergy <= TimeSpan.Zero)
		{
			DateTime nextTick = playerData.LastEnergyTickUTC + ENERGY_REGEN_DELAY;
			playerData.DoEnergyTick();
			// Keep the rest of the time that passed for the next energy.
			playerData.LastEnergyTickUTC = nextTick;
			added++;
		}
		
		if(added > 0)
		{
			playerData.SaveLastEnergyTickTime();
			_UpdateHUDEnergy(added);
		}
		
		if(playerData.PlayerEnergy < PlayerData.MAX_ENERGY && MenuManager.Instance != null)
		{
			MenuManager.Instance.SetHUD_EnergyTimer(TimeSpanToString(playerData.PlayerTimeToNextEnergy));
		}
	}
	
	private void _TrackCashAction(AchievementActionType pAction, int pAmount)
	{
		if(AchievementManager.Instance != null)
		{
			AchievementManager.Instance.TrackAction(pAction, pAmount);
		}
	}
	
	private bool _IsHUDShowing()
	{
		MenuManager menuManager = MenuManager.Instance;
		return menuManager != null && menuManager.curUIHUD != null && menuManager.curUIHUD.GetComponent<CharacterMainHUDInterface>() != null;
	}
	
	private bool _CanAnimateHUD()
	{
		return ParticleManager.Instance != null && AudioManager.Instance != null;
	}
	
	private void _UpdateHUDSoftCash(bool pAnimate)
	{
		if(_IsHUDShowing())
		{
			MenuManager.Instance.SetHUD_SoftCash(playerData.SoftCash, pAnimate && _CanAnimateHUD());
		}
	}
	
	private void _UpdateHUDHardCash(bool pAnimateIncrease, bool pAnimateDecrease)
	{
		if(_IsHUDShowing())
		{
			bool canAnimate = _CanAnimateHUD();
			MenuManager.Instance.SetHUD_HardCash(playerData.HardCash, pAnimateIncrease && canAnimate, pAnimateDecrease && canAnimate);
		}
	}
	
	private void _UpdateHUDEnergy(int pEnergyOffset)
	{
		if(_IsHUDShowing())
		{
			MenuManager.Instance.SetHUD_Energy(playerData.PlayerEnergy, PlayerData.MAX_ENERGY, _CanAnimateHUD() ? pEnergyOffset : 0);
		}
	}
	
	#endregion
	
	#region SABOTAGE BOOSTS
	
	/// <summary>
	/// A bought boost: its quantity (at least one) goes to the player's stock.
	/// </summary>
	public void AddSabotageBoost(SabotageType pSabotageType)
	{
		SabotageData sabData = _sabotageList.Find(element => element.sabotageType == pSabotageType);
		if(sabData == null)
		{
			Log.Instance.Add("No sabotage boost of type " + pSabotageType, Log.EntryType.Warning);
			return;
		}
		_AddSabotageAmount(sabData, Mathf.Max(1, sabData.quantity));
		playerData.SavePlayerSabotagesAvailable();
	}
	
	public void AddSabotageBundle(SabotageBundleType pBundleType)
	{
		SabotageBundleData bundleData = _sabotageBundleList.Find(element => element.sabotageBundleType == pBundleType);
		if(bundleData == null)
		{
			Log.Instance.Add("No sabotage bundle of type " + pBundleType, Log.EntryType.Warning);
			return;
		}
		_AddSabotageAmount(_sabotageList.Find(element => element.sabotageType == SabotageType.Heal), bundleData.healAmount);
		_AddSabotageAmount(_sabotageList.Find(element => element.sabotageType == SabotageType.AutoFire), bundleData.autoFireAmount);
		_AddSabotageAmount(_sabotageList.Find(element => element.sabotageType == SabotageType.Shield), bundleData.shieldAmount);
		_AddSabotageAmount(_sabotageList.Find(element => element.sabotageType == SabotageType.Rage), bundleData.rageAmount);
		_AddSabotageAmount(_sabotageList.Find(element => element.sabotageType == SabotageType.RainOfFire), bundleData.rainOfFireAmount);
		playerData.SavePlayerSabotagesAvailable();
	}
	
	/// <summary>
	/// One boost used in a round.
	/// </summary>
	public void RemoveSabotageBoost(SabotageData pSabotageData)
	{
		int[] available = playerData.SabotagesAvailable;
		if(pSabotageData == null || pSabotageData.id < 0 || pSabotageData.id >= available.Length || available[pSabotageData.id] <= 0)
		{
			return;
		}
		available[pSabotageData.id]--;
		playerData.SavePlayerSabotagesAvailable();
	}
	
	private void _AddSabotageAmount(SabotageData pSabotageData, int pAmount)
	{
		int[] available = playerData.SabotagesAvailable;
		if(pSabotageData == null || pAmount <= 0 || pSabotageData.id < 0 || pSabotageData.id >= available.Length)
		{
			return;
		}
		available[pSabotageData.id] += pAmount;
		
		// An open boost store shows the new stock.
		IAPSabotageInterface boostStore = FindObjectOfType(typeof(IAPSabotageInterface)) as IAPSabotageInterface;
		if(boostStore != null)
		{
			boostStore.UpdateSabotageAmount(pSabotageData.sabotageType, available[pSabotageData.id]);
		}
	}
	
	#endregion
	
	#region HEROES
	
	/// <summary>
	/// Recruits a hero for gems if it has a gem price, else for gold. Its delivery time starts now.
	/// Too little cash opens the out-of-cash window and returns false.
	/// </summary>
	public bool RecruitCharacter(CharacterData pCharData)
	{
		if(pCharData == null)
		{
			return false;
		}
		if(pCharData.recruiteState != RecruitState.Locked && pCharData.recruiteState != RecruitState.Unlocked)
		{
			return false;
		}
		if(playerData.PlayerLevel < pCharData.lvlUnlocked)
		{
			if(MenuManager.Instance != null)
			{
				MenuManager.Instance.DisplayTextLabel("Reach level " + pCharData.lvlUnlocked + " to recruit " + pCharData.displayCharName, 3.0f);
			}
			return false;
		}
		
		bool isPaid = pCharData.costHC > 0 ? SpendHardCash(pCharData.costHC) : _SpendSoftCash(pCharData.costSC);
		if(!isPaid)
		{
			return false;
		}
		
		playerData.AddCharacter(pCharData);
		
		if(AchievementManager.Instance != null)
		{
			AchievementManager.Instance.TrackAction(AchievementActionType.HireHero, pCharData.charID, 1);
		}
		if(MenuManager.Instance != null)
		{
			MenuManager.Instance.DisplayRecruitSuccessfulWindow();
		}
		return true;
	}
	
	/// <summary>
	/// Buys the next rank of one upgrade track for a hero: pays, saves the owned ranks and adds the
	/// stats to the hero. Only the rank after the one owned can be bought.
	/// </summary>
	public bool BuyUpgrade(UpgradeData pUpgradeData, int pCharID, bool pUseHardCash)
	{
		CharacterData charData = GetCharacterData(pCharID);
		if(charData == null || pUpgradeData == null)
		{
			return false;
		}
		
		CharUpgradesData ownedUpgrades = playerData.LoadCharacterUpgrades(pCharID, GetCharacterUpgradesData(charData.internalCharName));
		int ownedRank = ownedUpgrades.GetUpgradeRank(pUpgradeData.type);
		if(pUpgradeData.rank != ownedRank + 1 || pUpgradeData.rank > UpgradeData.MAX_UPGRADE_RANK)
		{
			if(MenuManager.Instance != null)
			{
				MenuManager.Instance.DisplayTextLabel(ownedRank >= UpgradeData.MAX_UPGRADE_RANK ? "Fully trained!" : "Upgrade not available", 2.0f);
			}
			return false;
		}
		
		bool isPaid = pUseHardCash ? SpendHardCash(pUpgradeData.hardCashCost) : _SpendSoftCash(pUpgradeData.softCashCost);
		if(!isPaid)
		{
			return false;
		}
		
		switch(pUpgradeData.type)
		{
		case UpgradeType.Health: ownedUpgrades.health = _AddRank(ownedUpgrades.health, pUpgradeData); break;
		case UpgradeType.ShotPower: ownedUpgrades.shotPower = _AddRank(ownedUpgrades.shotPower, pUpgradeData); break;
		case UpgradeType.Range: ownedUpgrades.range = _AddRank(ownedUpgrades.range, pUpgradeData); break;
		case UpgradeType.ReloadSpeed: ownedUpgrades.reloadSpeed = _AddRank(ownedUpgrades.reloadSpeed, pUpgradeData); break;
		case UpgradeType.AOEDOTDuration: ownedUpgrades.aoeDOTDuration = _AddRank(ownedUpgrades.aoeDOTDuration, pUpgradeData); break;
		case UpgradeType.AOERadius: ownedUpgrades.aoeRadius = _AddRank(ownedUpgrades.aoeRadius, pUpgradeData); break;
		case UpgradeType.BlitzPower: ownedUpgrades.blitzPower = _AddRank(ownedUpgrades.blitzPower, pUpgradeData); break;
		}
		playerData.SaveCharacterUpgrades(pCharID, ownedUpgrades);
		
		charData.ApplyUpgrade(pUpgradeData);
		_SetUpgradeRanks(charData, ownedUpgrades);
		return true;
	}
	
	private UpgradeData[] _AddRank(UpgradeData[] pTrack, UpgradeData pUpgradeData)
	{
		UpgradeData[] track = new UpgradeData[pTrack.Length + 1];
		pTrack.CopyTo(track, 0);
		track[pTrack.Length] = pUpgradeData;
		return track;
	}
	
	#endregion
	
	#region CHARACTER SPAWNING
	
	/// <summary>
	/// Loads the character's bundle and puts the model under pParent (or at the root), set up for
	/// the menus; pCallback gets it when ready.
	/// </summary>
	public void SpawnCharacterForMenu(CharacterData pCharData, Transform pParent, Quaternion pRotation, Vector3 pScale, Action<BaseCharacter> pCallback)
	{
		if(pCharData == null)
		{
			Log.Instance.Add("SpawnCharacterForMenu: no character data", Log.EntryType.Warning);
			return;
		}
		StartCoroutine(__SpawnCharacter(pCharData, false, null, pParent, Vector3.zero, pRotation, pScale, pCallback));
	}
	
	/// <summary>
	/// Loads the character's bundle and places the model in the battle at pPosition, initialized
	/// for pRoundControl; pCallback gets it when ready.
	/// </summary>
	public void SpawnCharacterForBattle(CharacterData pCharData, GameRoundControl pRoundControl, Vector3 pPosition, Quaternion pRotation, Vector3 pScale, Action<BaseCharacter> pCallback)
	{
		if(pCharData == null)
		{
			Log.Instance.Add("SpawnCharacterForBattle: no character data", Log.EntryType.Warning);
			return;
		}
		StartCoroutine(__SpawnCharacter(pCharData, true, pRoundControl, null, pPosition, pRotation, pScale, pCallback));
	}
	
	/// <summary>
	/// Shipped characters come from streamingAssetsPath, the others from the server's
	/// characters/&lt;class&gt;/ folder, as ExpansionPackManager caches them.
	/// </summary>
	private string _GetCharacterBundleFolder(CharacterData pCharData)
	{
		bool isInBinary = pCharData.classType == ClassType.Dragon ?
			BINARY_INCLUDED_ENEMY_IDS.Contains(pCharData.charID) : BINARY_INCLUDED_HERO_IDS.Contains(pCharData.charID);
		
#if UNITY_IOS
		string platform = "iOS";
		string remoteFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/ios/";
#else
		string platform = "Android";
		string remoteFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/";
#endif
		if(isInBinary)
		{
			return Application.streamingAssetsPath + "/AssetBundles/" + platform + "/Characters/" + pCharData.classType.ToString() + "/";
		}
		return remoteFolder + "characters/" + pCharData.classType.ToString().ToLower() + "/";
	}
	
	private IEnumerator __SpawnCharacter(CharacterData pCharData, bool pIsForBattle, GameRoundControl pRoundControl, Transform pParent, Vector3 pPosition, Quaternion pRotation, Vector3 pScale, Action<BaseCharacter> pCallback)
	{
		// One bundle at a time: a bundle cannot be loaded twice at once.
		while(_isLoadingCharacterBundle)
		{
			yield return null;
		}
		_isLoadingCharacterBundle = true;
		
		string assetName = pCharData.classType.ToString() + pCharData.internalCharName.Replace(" ", string.Empty);
		string folder = _GetCharacterBundleFolder(pCharData);
		int version = NetworkUpdateManager.Instance != null ? NetworkUpdateManager.Instance.GetAssetBundleVersion(assetName) : 0;
		
		AssetBundleLoader loader = new AssetBundleLoader();
		yield return StartCoroutine(loader.__LoadFromCacheAsync<GameObject>(assetName, folder, version));
		if(!loader.IsAssetObjectReady && version > 0)
		{
			// Not in the cache yet: fetch it.
			loader = new AssetBundleLoader();
			yield return StartCoroutine(loader.__DownloadAssetBundle<GameObject>(assetName, folder + assetName + "_v" + version.ToString() + ".unity3d", version));
		}
		
		GameObject prefab = loader.IsAssetObjectReady ? loader.asset as GameObject : null;
		GameObject charObj = prefab != null ? Instantiate(prefab) as GameObject : null;
		loader.UnloadAssets(false);
		_isLoadingCharacterBundle = false;
		
		BaseCharacter character = charObj != null ? charObj.GetComponent<BaseCharacter>() : null;
		if(character == null)
		{
			Log.Instance.Add("Could not spawn character " + assetName + " (v" + version + ") from " + folder, Log.EntryType.Warning);
			if(charObj != null)
			{
				Destroy(charObj);
			}
			yield break;
		}
		
		// The round may have ended while the bundle loaded.
		if(pIsForBattle && pRoundControl == null)
		{
			Destroy(charObj);
			yield break;
		}
		
		charObj.name = assetName;
		PlayerController hero = character as PlayerController;
		EnemyController dragon = character as EnemyController;
		
		if(pIsForBattle)
		{
			charObj.transform.position = pPosition;
			charObj.transform.rotation = pRotation;
			charObj.transform.localScale = pScale;
			
			if(hero != null)
			{
				hero.Initialize(pRoundControl, pCharData);
			}
			else if(dragon != null)
			{
				dragon.Initialize(pRoundControl, pCharData);
			}
		}
		else
		{
			// A parent destroyed meanwhile leaves the model at the root; the callback decides.
			if(pParent != null)
			{
				charObj.transform.parent = pParent;
			}
			charObj.transform.localPosition = Vector3.zero;
			charObj.transform.localRotation = pRotation;
			charObj.transform.localScale = pScale;
			
			if(hero != null)
			{
				hero.InitForMenu(pCharData);
			}
			else
			{
				// Menu dragons only show their model; they stay inactive.
				character.myData = pCharData;
			}
		}
		
		if(pCallback != null)
		{
			pCallback(character);
		}
	}
	
	#endregion
	
	#region LEVELS
	
	/// <summary>
	/// Starts a battle: without enough energy the energy shop opens instead. Otherwise the energy is
	/// taken, the battle scene is loaded and the round set up.
	/// </summary>
	public void RunLevel(LevelDetails pLevelDetails)
	{
		if(pLevelDetails == null)
		{
			return;
		}
		
		if(playerData.PlayerEnergy < pLevelDetails.energyCost)
		{
			_LogEvent(FlurryManager.EVENT_OUT_OF_ENERGY);
			if(MenuManager.Instance != null)
			{
				MenuManager.Instance.DisplayIAPWin_Energy();
				MenuManager.Instance.DisplayTextLabel("Not enough energy!", 2.0f);
			}
			return;
		}
		
		if(pLevelDetails.energyCost > 0)
		{
			// A full bar starts counting to the next energy from now.
			if(playerData.PlayerEnergy >= PlayerData.MAX_ENERGY)
			{
				playerData.LastEnergyTickUTC = netSyncClock.NowTime;
				playerData.SaveLastEnergyTickTime();
			}
			playerData.PlayerEnergy -= pLevelDetails.energyCost;
			playerData.SavePlayerEnergy();
			_UpdateHUDEnergy(-pLevelDetails.energyCost);
		}
		
		gameRoundData.ResetData();
		gameRoundData.curLevelDetails = pLevelDetails;
		gameRoundData.isGameLevelRunning = true;
		playerData.SaveLastCityPlayed(pLevelDetails.levelID);
		
		StartCoroutine(__RunLevel(pLevelDetails));
	}
	
	private IEnumerator __RunLevel(LevelDetails pLevelDetails)
	{
		MenuManager menuManager = MenuManager.Instance;
		if(menuManager != null)
		{
			menuManager.HideWindow();
			menuManager.UnloadHeroPreviewStage();
			if(menuManager.curUIPanel != null)
			{
				Destroy(menuManager.curUIPanel);
				menuManager.curUIPanel = null;
			}
			menuManager.DisplayLoadingScreen("Loading");
		}
		
		Application.LoadLevel(SCENE_GAME_ROUND);
		
		GameRoundControl roundControl = null;
		while(roundControl == null)
		{
			yield return null;
			roundControl = FindObjectOfType(typeof(GameRoundControl)) as GameRoundControl;
		}
		
		// Unity gives serialized lists as empty lists, never null.
		if(roundControl._players == null) roundControl._players = new List<PlayerController>();
		if(roundControl._enemies == null) roundControl._enemies = new List<EnemyController>();
		if(roundControl._enemyPrefabs == null) roundControl._enemyPrefabs = new List<EnemyController>();
		if(roundControl._enemyPool == null) roundControl._enemyPool = new List<EnemyController>();
		if(roundControl._itemDropPool == null) roundControl._itemDropPool = new List<ItemDrop>();
		
		currentRoundControl = roundControl;
		roundControl.Initialize(pLevelDetails);
		gameState = GameState.RoundRunning;
		
		GameObject roundHUD = menuManager != null ? menuManager.DisplayGameRoundGUI() : null;
		
		while(roundControl != null && !roundControl.IsStageReady)
		{
			yield return null;
		}
		if(roundControl == null)
		{
			yield break;
		}
		
		if(menuManager != null)
		{
			menuManager.HideLoadingScreen();
		}
		
		// The first battle, until won, teaches the round; otherwise the boost shop opens and its
		// closing starts the round.
		GameRoundInterface roundInterface = roundHUD != null ? roundHUD.GetComponent<GameRoundInterface>() : null;
		bool isFirstBattle = pLevelDetails.levelID == 1 && playerData.CityMasteryLevel.Length > 0 && playerData.CityMasteryLevel[0] < 1;
		if(roundInterface != null && isFirstBattle)
		{
			roundInterface.StartRoundTutorial();
		}
		else if(menuManager != null)
		{
			menuManager.DisplaySabotageBoostWindow();
		}
		else
		{
			roundControl.StartGameRound(true);
		}
	}
	
	/// <summary>
	/// Leaves the battle for the map; a valid pUnlockedLevelID (an unlocked city) becomes the city
	/// the map opens on.
	/// </summary>
	public void ExitLevel(int pUnlockedLevelID)
	{
		StartCoroutine(__ExitLevel(pUnlockedLevelID));
	}
	
	private IEnumerator __ExitLevel(int pUnlockedLevelID)
	{
		gameState = GameState.ExitingLevel;
		gameRoundData.isGameLevelRunning = false;
		
		if(currentRoundControl != null)
		{
			currentRoundControl.StopGameRound();
			if(currentRoundControl.IsStageReady)
			{
				currentRoundControl.CleanUp();
			}
		}
		currentRoundControl = null;
		
		TutorialRoundControl roundTutorial = FindObjectOfType(typeof(TutorialRoundControl)) as TutorialRoundControl;
		if(roundTutorial != null)
		{
			roundTutorial.CleanUp();
		}
		
		MenuManager menuManager = MenuManager.Instance;
		if(menuManager != null)
		{
			menuManager.UnloadHeroPreviewStage();
		}
		
		Application.LoadLevel(SCENE_MAIN);
		yield return null;
		
		LevelDetails unlockedLevel = GetLevelDetails(pUnlockedLevelID);
		if(unlockedLevel != null && pUnlockedLevelID - 1 < playerData.CityMasteryLevel.Length && playerData.CityMasteryLevel[pUnlockedLevelID - 1] > -1)
		{
			playerData.SaveLastCityPlayed(pUnlockedLevelID);
		}
		
		gameState = GameState.Menu;
		
		if(menuManager != null)
		{
			menuManager.DisplayCharacterMainHUD();
			menuManager.DisplayMetaMap(pUnlockedLevelID);
		}
	}
	
	/// <summary>
	/// Records the stars and score, unlocks the next city (a player level) the first time, ends a
	/// dragon attack on the city and shows the win window, which pays the gold.
	/// </summary>
	public void OnLevelWin(RoundOverDetails pRoundOverDetails)
	{
		gameState = GameState.LevelComplete;
		gameRoundData.isGameLevelRunning = false;
		
		int levelID = pRoundOverDetails.levelID;
		int cityIndex = levelID - 1;
		bool isNextLevelUnlocked = false;
		int[] mastery = playerData.CityMasteryLevel;
		
		if(cityIndex >= 0 && cityIndex < mastery.Length)
		{
			int stars = Mathf.Min(pRoundOverDetails.starRating, MAX_CITY_STAR_RATING);
			if(stars > mastery[cityIndex])
			{
				mastery[cityIndex] = stars;
			}
			if(cityIndex + 1 < mastery.Length && mastery[cityIndex + 1] < 0)
			{
				mastery[cityIndex + 1] = 0;
				isNextLevelUnlocked = true;
			}
			// Setting the property saves the mastery.
			playerData.CityMasteryLevel = mastery;
		}
		
		if(isNextLevelUnlocked)
		{
			if(playerData.PlayerLevel < levelID + 1)
			{
				playerData.PlayerLevel = levelID + 1;
				playerData.SavePlayerLevel();
			}
			if(AchievementManager.Instance != null)
			{
				AchievementManager.Instance.TrackAction(AchievementActionType.CityUnlock, levelID + 1, 1);
			}
			_LogEvent(FlurryManager.EVENT_UNLOCK_LEVEL);
		}
		
		if(playerData.LoadCityIsUnderAttack(levelID))
		{
			playerData.SaveCityIsUnderAttack(levelID, false);
			playerData.ConcurrentCityAttacks = Mathf.Max(0, playerData.ConcurrentCityAttacks - 1);
			playerData.SaveConcurrentCityAttacks(playerData.ConcurrentCityAttacks);
		}
		playerData.SaveCityLastWinTime(levelID, DateTimeToString(netSyncClock.NowTime));
		
		playerData._totalScore += pRoundOverDetails.totalRoundScore;
		playerData.SaveStatusData();
		_LogEvent(FlurryManager.EVENT_BATTLE_WON);
		
		if(MenuManager.Instance != null)
		{
			MenuManager.Instance.DisplayRoundWinInterface(pRoundOverDetails, isNextLevelUnlocked);
		}
	}
	
	public void OnLevelLose(RoundOverDetails pRoundOverDetails)
	{
		gameState = GameState.GameOver;
		gameRoundData.isGameLevelRunning = false;
		_LogEvent(FlurryManager.EVENT_BATTLE_LOST);
		
		if(MenuManager.Instance != null)
		{
			MenuManager.Instance.DisplayRoundLoseInterface();
		}
	}
	
	/// <summary>
	/// After a win that unlocked a city: pays the level-up gems and shows the new level, the city it
	/// opened and a hero it unlocked.
	/// </summary>
	public void OnPlayerLevelUp()
	{
		int level = playerData.PlayerLevel;
		AwardHardCash(LEVEL_UP_HARD_CASH_REWARD);
		
		LevelDetails unlockedCity = GetLevelDetails(level);
		CharacterData unlockedChar = _characterDataList.Find(element => element.lvlUnlocked == level && !element.isHidden && element.classType != ClassType.Dragon);
		
		if(MenuManager.Instance != null)
		{
			MenuManager.Instance.DisplayLevelUpWindow(level, LEVEL_UP_HARD_CASH_REWARD,
				unlockedCity != null ? unlockedCity.levelName : string.Empty,
				unlockedCity != null ? unlockedCity.levelID : -1,
				unlockedChar != null ? unlockedChar.internalCharName : string.Empty);
		}
	}
	
	/// <summary>
	/// Once a day has passed since the last bonus, offers the next rank's bonus (rank 1 again after
	/// a missed day); the window pays it.
	/// </summary>
	public void DailyLoginBonusCheck()
	{
		TimeSpan sinceLastBonus = netSyncClock.NowTime - playerData.LastLoginBonusUTC;
		if(sinceLastBonus < DAILY_LOGIN_BONUS_DELAY)
		{
			return;
		}
		
		int rank = playerData.LoginBonusRank + 1;
		if(sinceLastBonus >= DAILY_LOGIN_BONUS_DELAY + DAILY_LOGIN_BONUS_DELAY || rank < 1)
		{
			rank = 1;
		}
		rank = Mathf.Min(rank, DAILY_LOGIN_BONUS_AMOUNTS.Length);
		
		playerData.LoginBonusRank = rank;
		playerData.SetLoginBonusTimeAsNow();
		
		if(MenuManager.Instance != null)
		{
			MenuManager.Instance.DisplayDailyLoginBonusWindow(rank, DAILY_LOGIN_BONUS_CASH_TYPES[rank - 1], DAILY_LOGIN_BONUS_AMOUNTS[rank - 1]);
		}
	}
	
	private void _LogEvent(string pEventName)
	{
		if(FlurryManager.Instance != null)
		{
			FlurryManager.Instance.LogEvent(pEventName, false);
		}
	}
	
	#endregion
}
