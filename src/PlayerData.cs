/*
 * Keeps the player's save state in memory and mirrors it to Unity PlayerPrefs under the string
 * keys declared at the top, reading and writing each value by key. Initialize sizes the per-city
 * and party arrays and then calls LoadAllData. LoadAllData runs LoadPlayerStatus, which either
 * seeds a new save through SetNewPlayerData and writes it out, or reads the stored status; it then
 * loads city progress, city upgrades, achievement totals and sabotage counts. Each Save method
 * writes one group of fields or one keyed entry, and plain property setters do not persist
 * anything except CityMasteryLevel, so callers pair changes with the matching Save call. Times are
 * converted with GameManager.DateTimeToString and StringToDateTime. The current time is read from
 * GameManager.Instance.netSyncClock.NowTime, and the character, sabotage and level lists also come
 * from GameManager.Instance.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerData
{
    // Public static Properties
    public static int MAX_AREAS = 5;
    /// <summary>
    /// Copied into _totalStagePerLevel by Initialize.
    /// </summary>
    public static int MAX_STAGE_PER_AREA = 5;
    /// <summary>
    /// Energy a new player starts with in SetNewPlayerData; DoEnergyTick does not check against it.
    /// </summary>
    public static int MAX_ENERGY = 10;
    /// <summary>
    /// Starting soft and hard cash below are applied only by SetNewPlayerData.
    /// </summary>
    public static int STARTING_SOFT_CASH = 5000;
    public static int STARTING_HARD_CASH = 3;
    
    /// <summary>
    /// Starting count for each sabotage, indexed by its position in
    /// GameManager.Instance._sabotageList; SetNewPlayerData reads one entry per list item, so that
    /// list may hold at most six entries.
    /// </summary>
    public static int[] STARTING_SABOTAGE_AMOUNTS = { 3, 2, 2, 3, 2, 1 };

    // Player Prefs Static Properties

    public static string PP_EXISTING_PLAYER = "AAD_IS_EXISTING_PLAYER";

    /// <summary>
    /// Read as seen when the stored value is exactly 1.
    /// </summary>
    public static string PP_HAS_SEEN_METAMAP_TUTORIAL = "AAD_HAS_SEEN_MAP_TUT";

    /// <summary>
    /// Holds the level number passed to SetLastLevelRatePrompt, not a yes/no flag.
    /// </summary>
    public static string PP_HAS_ASKED_FOR_RATING = "AAD_ASKED_FOR_RATING";


    /// <summary>
    /// Single-value keys for the status fields that SaveStatusData writes together and
    /// LoadPlayerStatus reads back.
    /// </summary>
    public static string PP_PLAYER_LEVEL = "AAD_PLAYER_LEVEL";

    public static string PP_PLAYER_EXP = "AAD_PLAYER_EXP";

    public static string PP_PLAYER_ENERGY = "AAD_PLAYER_ENERGY";

    public static string PP_TOTAL_SCORE = "AAD_TOTAL_SCORE";

    public static string PP_TOTAL_SOFT_CASH = "AAD_TOTAL_SOFT_CASH";

    public static string PP_TOTAL_HARD_CASH = "AAD_TOTAL_HARD_CASH";

    public static string PP_MODEL_ID_COUNTER = "AAD_MODEL_ID_COUNTER";

    public static string PP_CURRENT_ACTIVE_CHAR_ID = "AAD_CURRENT_ACTIVE_CHAR_ID";

    /// <summary>
    /// Holds the last energy tick as the string produced by GameManager.DateTimeToString.
    /// </summary>
    public static string PP_LAST_ENERGY_TICK = "AAD_LAST_ENERGY_TICK";

    public static string PP_LAST_LOGIN_BONUS = "AAD_LAST_LOGIN_BONUS";

    public static string PP_LOGIN_BONUS_RANK = "AAD_LOGIN_BONUS_RANK";


    /// <summary>
    /// Prefix keys like this one get "_" plus a character or city ID appended, so ID 5 gives
    /// "ADD_MODEL_DELIVER_TIME__5" with two underscores; the prefixes must keep their exact
    /// spelling or existing saves will no longer be found.
    /// </summary>
    public static string PP_MODEL_DELIVER_TIME = "ADD_MODEL_DELIVER_TIME_";

    public static string PP_CHAR_RECOVERY_TIME = "ADD_CHAR_RECOVERY_TIME_";

    public static string PP_CHAR_LAST_PLAY_TIME = "ADD_CHAR_LAST_PLAY_TIME_";

    public static string PP_CITY_UPGRADE_TIME = "ADD_CITY_UPGRADE_TIME_";

    public static string PP_LAST_CITY_PLAYED = "ADD_LAST_CITY_PLAYED";

    /// <summary>
    /// The character ID is appended with no extra underscore, so ID 7 gives
    /// "AAD_CHAR_RECRUIT_STATE_7".
    /// </summary>
    public static string PP_CHAR_RECRUIT_STATE = "AAD_CHAR_RECRUIT_STATE_";

    // Unlock upgrades
    public static string PP_MODELS_UNLOCKED_MATRIX = "AAD_MODELS_UNLOCKED_";

    /// <summary>
    /// Each of the seven rank prefixes from here to PP_BLITZ_UPGRADE_RANK gets "_" plus the
    /// character ID appended, and the key stores how many ranks that character holds for one
    /// UpgradeType.
    /// </summary>
    public static string PP_HEALTH_UPGRADE_RANK = "AAD_HEALTH_RANK_";

    public static string PP_SHOT_POWER_UPGRADE_RANK = "AAD_SHOT_POWER_RANK_";

    public static string PP_RANGE_UPGRADE_RANK = "AAD_RANGE_RANK_";

    public static string PP_RELOAD_SPEED_UPGRADE_RANK = "AAD_RELOAD_SPEED_RANK_";

    public static string PP_AOE_DOT_DURATION = "AAD_AOE_DOT_DURATION_RANK_";

    public static string PP_AOE_RADIUS = "AAD_AOE_RADIUS_RANK_";

    public static string PP_BLITZ_UPGRADE_RANK = "AAD_BLITZ_RANK_";

    /// <summary>
    /// Per-city mastery, keyed by "_" plus the index into _playerCitiesMasteryList.
    /// </summary>
    public static string PP_LEVELS_MATRIX = "AAD_LEVEL_PROGRESS_";

    /// <summary>
    /// Per-city upgrade level, keyed by "_" plus the index into _playerCitiesUpgradeList.
    /// </summary>
    public static string PP_CITIES_UPGRADES = "AAD_CITIES_UPGRADES_";

    public static string PP_CITIES_LAST_COLLECT_TIMES = "ADD_CITY_LAST_COLLECT_";

    public static string PP_CITY_LAST_WIN_TIME = "ADD_CITY_LAST_PLAY_TIME_";

    /// <summary>
    /// Per-city flag stored as 1 or 0; LoadAndSetAllCityAttacksFromSave counts the cities stored as
    /// 1.
    /// </summary>
    public static string PP_CITY_UNDER_ATTACK = "ADD_CITY_UNDER_ATTACK_";

    /// <summary>
    /// Written by SaveStatusData and SaveConcurrentCityAttacks; LoadPlayerStatus rebuilds the count
    /// from the per-city flags instead of reading this key.
    /// </summary>
    public static string PP_CONCURRENT_CITY_ATTACKS = "ADD_CITIES_UNDER_ATTACK";

    // Sabotage inventory save variables
    public static string PP_SABOTAGE_INVENTORY_LIST = "ADD_SABOTOGE_";

    // Party Members
    public static string PP_PARTY_MEMBER = "AAD_PARTY_MEMBER_";

    // Achievement
    public static string PP_ACHIEVEMENT_COMPLETE = "ADD_ACHIEVE_COMPLETE_";
    
    // Achievement Data
    public static string PP_TOTAL_HC_EARNED = "AAD_TOTAL_HC_EARNED";
    /// <summary>
    /// Achievement totals, together with the HC-earned key above, are written by
    /// SavePlayerAchievementData and read by LoadPlayerAchievementData.
    /// </summary>
    public static string PP_TOTAL_HC_SPENT = "AAD_TOTAL_HC_SPENT";
    public static string PP_TOTAL_SC_EARNED = "AAD_TOTAL_SC_EARNED";
    public static string PP_TOTAL_SC_SPENT = "AAD_TOTAL_SC_SPENT";
    public static string PP_TOTAL_DRAGONS_KILLED = "AAD_TOTAL_DRAGONS_KILLED";
    

    #region DATAMEMBERS

    // Instance Variables

    #region TutorialMemberData
    
    public int _lastLvlRatePrompt;

    #endregion

    #region LevelMemberData

    /// <summary>
    /// City count passed to Initialize; it sets the length of both per-city arrays.
    /// </summary>
    public int _totalLevels;

    public int _totalStagePerLevel;

    #endregion

    #region PlayerStatus

    /// <summary>
    /// Starts at 1 for a new player, and LoadPlayerStatus also falls back to 1 when the key is
    /// missing.
    /// </summary>
    public int _playerLevel;

    public int _playerExp;

    public int _playerEnergy;

    public int _totalScore;

    public int _softCash;

    public int _hardCash;

    /// <summary>
    /// Saved together with the login bonus time by SaveLoginBonusTime.
    /// </summary>
    public int _loginBonusRank;

    public bool _isCharSelected;

    public int _curModelID;

    public int _playerLevelMax;

    /// <summary>
    /// Number of cities flagged as under attack, recomputed from the per-city flags on load.
    /// </summary>
    public int _concurrentCityAttacks;

    /// <summary>
    /// Start of the current energy countdown; PlayerTimeToNextEnergy measures elapsed time from
    /// this value.
    /// </summary>
    public DateTime _lastEnergyTick;

    public DateTime _lastLoginBonus;    // records the time last login bonus was checked so it can count down from there    

    #endregion

    #region PlayerData

    /// <summary>
    /// Three party slots allocated by Initialize; -1 marks an empty slot after SetNewPlayerData and
    /// when a slot key is missing on load.
    /// </summary>
    public int[] _curPartyMembers;

    public int[][] _modelsCurrentFanbase;

    public int[][] _modelsLastFanbase;

    public DateTime[][] _modelsLastPlaySess;

    /// <summary>
    /// Its length sets the loop count in SaveAllCharacterRecruitStates; nothing in this class
    /// assigns it, so it must be set before that call.
    /// </summary>
    public int[] _charsRecruitStatusArray;

    /// <summary>
    /// SetNewPlayerData rebuilds this and the matrix below with one row per UpgradeType value and
    /// MAX_UPGRADE_RANK columns, all false; the load methods here do not restore them.
    /// </summary>
    public bool[][] _playerUpgradeMatrix;

    public bool[][] _curCharUpgradeMatrix;

    /// <summary>
    /// Count held for each sabotage, parallel to GameManager.Instance._sabotageList by index.
    /// </summary>
    public int[] _sabotagesAvailable;

    /// <summary>
    /// One entry per city: -1 means locked and 0 or more means unlocked, as set by
    /// SetNewPlayerData; SaveLevelProgress writes it.
    /// </summary>
    public int[] _playerCitiesMasteryList;

    /// <summary>
    /// -1 means no upgrade, which is also the default LoadCitiesUpgrades uses for a missing key.
    /// </summary>
    public int[] _playerCitiesUpgradeList;

    public DateTime[] _citiesLastCollectTimes;

    #endregion

    #region AchievementData
    
    public int _totalHCEarned;        // total number of Hard Cash the player has earned
                                     
    public int _totalHCSpent;         // total number of Hard Cash the player has spent
                                      
    public int _totalSCEarned;        // total number of Soft Cash the player has earned
                                      
    public int _totalSCSpent;         // total number of Soft Cash the player has spent
                                      
    public int _totalHealthFullTrainings;

    public int _totalShotPowerFullTrainings;

    public int _totalRangeFullTrainings;

    public int _totalReloadFullTrainings;

    public int _totalAOEDOTDurationFullTrainings;

    public int _totalAOERadiusFullTrainings;

    public int _totalBlitzFullTrainings;

    public int _totalCitiesUnlocked;

    public int _totalCityUpgrades;

    public int _totalDragonsKilled;

    #endregion

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Reads PlayerPrefs on every access instead of a cached field, so it reflects
    /// SetMetapMapTutorialAsFinished immediately.
    /// </summary>
    public bool IsMetaMapTutorialStepComplete
    {
        get { return PlayerPrefs.GetInt(PP_HAS_SEEN_METAMAP_TUTORIAL, 0) == 1 ? true : false; }
    }

    public bool IsTargetAssistEnabled
    {
        // Defaults to on: only a stored 0 turns it off, and any other value reads as enabled.
        get { return PlayerPrefs.GetInt("TargetAssistance", 1) == 0 ? false : true; }
    }

    public bool IsVibrateEnabled
    {
        // Same rule as target assist: missing or non-zero means enabled.
        get { return PlayerPrefs.GetInt("VibrateEnabled", 1) == 0 ? false : true; }
    }

    public int PlayerLevel
    {
        get
        {
            return _playerLevel;
        }

        set
        {
            _playerLevel = value;
        }
    }

    public int PlayerLevelMax
    {
        get
        {
            return _playerLevelMax;
        }
    }

    public int PlayerExp
    {
        get
        {
            return _playerExp;
        }

        set
        {
            _playerExp = value;
        }
    }

    public int[] PartyMemberIDs
    {
        get
        {
            return _curPartyMembers;
        }

        set
        {
            _curPartyMembers = value;
        }
    }

    public int PlayerEnergy
    {
        get
        {
            return _playerEnergy;
        }

        set
        {
            _playerEnergy = value;
        }
    }

    public TimeSpan PlayerTimeToNextEnergy
    {
        get
        {
            // Regen delay minus the time elapsed since the last tick. With a 10-minute delay and a
            // tick 4 minutes ago this gives 6 minutes, and it turns negative once the delay has
            // passed because nothing clamps it.
            return (GameManager.ENERGY_REGEN_DELAY - (GameManager.Instance.netSyncClock.NowTime - this.LastEnergyTickUTC));
        }
    }

    public DateTime LastEnergyTickUTC
    {
        get { return _lastEnergyTick; }
        set { _lastEnergyTick = value; }
    }

    public DateTime LastLoginBonusUTC
    {
        get { return _lastLoginBonus; }
        set { _lastLoginBonus = value; }
    }

    public int LoginBonusRank
    {
        get { return _loginBonusRank; }
        set { _loginBonusRank = value; }
    }

    public int[] CityMasteryLevel
    {
        get { return _playerCitiesMasteryList; }
        set 
        { 
            // Assigning a new array saves every entry through SaveLevelProgress; changing elements
            // of the returned array does not save them.
            _playerCitiesMasteryList = value;
            SaveLevelProgress();
        }
    }

    public int[] CityUpgradeLevel
    {
        get { return _playerCitiesUpgradeList; }
        // Unlike CityMasteryLevel, this setter does not save; call SaveCitiesUpgrades to persist.
        set { _playerCitiesUpgradeList = value; }
    }


    public bool[][] CharacterUpgradeMatrix
    {
        get { return _curCharUpgradeMatrix; }

        set
        { 
            _curCharUpgradeMatrix = value;
        }
     }

    public int SoftCash
    {
        get { return _softCash; }

        set { _softCash = value; }
    }

    public int HardCash
    {
        get { return _hardCash; }

        set { _hardCash = value; }
    }

    public int TotalSoftCashEarned
    {
        get { return _totalSCEarned; }

        set { _totalSCEarned = value; }
    }

    public int TotalHardCashEarned
    {
        get { return _totalHCEarned; }

        set { _totalHCEarned = value; }
    }

    public int TotalSoftCashSpent
    {
        get { return _totalSCSpent; }

        set { _totalSCSpent = value; }
    }

    public int TotalHardCashSpent
    {
        get { return _totalHCSpent; }

        set { _totalHCSpent = value; }
    }

    public int TotalDragonsKilled
    {
        get { return _totalDragonsKilled; }

        set { _totalDragonsKilled = value; }
    }

    public int LastLvlRatePrompt
    {
        // Set only through SetLastLevelRatePrompt; none of this class's load methods read
        // PP_HAS_ASKED_FOR_RATING back.
        get { return _lastLvlRatePrompt; }
    }

    public int[] SabotagesAvailable
    {
        get 
        { 
            return _sabotagesAvailable; 
        }

        set 
        {
            _sabotagesAvailable = value;
        }
    }

    public int ConcurrentCityAttacks
    {
        get { return _concurrentCityAttacks; }
        set { this._concurrentCityAttacks = value; }
    }

    #endregion

    #region METHODS

    /// <summary>
    /// Must run before the other methods. It sizes the city arrays to pTotalLevels and gives the
    /// party three slots, which SetNewPlayerData and the loaders rely on, then loads; it returns
    /// true when a new player was created.
    /// </summary>
    public bool Initialize(int pTotalLevels)
    {
        _totalScore = 0;
        _playerLevel = 0;
        _playerEnergy = 0;
        _totalLevels = pTotalLevels;
        _totalStagePerLevel = PlayerData.MAX_STAGE_PER_AREA;
        _playerCitiesMasteryList = new int[_totalLevels];
        _playerCitiesUpgradeList = new int[_totalLevels];
        // An empty array makes LoadPlayerSabotagesAvailable size it from the sabotage list.
        _sabotagesAvailable = new int[0];
        _curPartyMembers = new int[3];

        return LoadAllData();
    }

    /// <summary>
    /// Linear scan of the party slots; an ID of -1 matches an empty slot.
    /// </summary>
    public bool IsPartyMember(int pCharID)
    {
        for (int i = 0; i < _curPartyMembers.Length; i++)
        {
            if (_curPartyMembers[i] == pCharID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds one energy point and restamps the tick so the next countdown starts now. No MAX_ENERGY
    /// cap is applied here, and only the energy count is written; the tick time is saved by
    /// SaveStatusData or SaveLastEnergyTickTime.
    /// </summary>
    public void DoEnergyTick()
    {
        this.PlayerEnergy += 1;
        this.LastEnergyTickUTC = GameManager.Instance.netSyncClock.NowTime;
        this.SavePlayerEnergy();
    }

    /// <summary>
    /// SaveLoginBonusTime writes the current rank along with the time.
    /// </summary>
    public void SetLoginBonusTimeAsNow() {
        _lastLoginBonus = GameManager.Instance.netSyncClock.NowTime;
        this.SaveLoginBonusTime();
    }

    /// <summary>
    /// Seeds a fresh save. It relies on Initialize having set _totalLevels and _curPartyMembers,
    /// and on GameManager having its character and sabotage lists filled.
    /// </summary>
    public void SetNewPlayerData()
    {
        _playerLevel = 1;
        _playerExp = 0;
        _playerEnergy = PlayerData.MAX_ENERGY;
        _softCash = PlayerData.STARTING_SOFT_CASH;
        _hardCash = PlayerData.STARTING_HARD_CASH;
        _lastEnergyTick = GameManager.Instance.netSyncClock.NowTime;
        _lastLoginBonus = GameManager.Instance.netSyncClock.NowTime;
        _loginBonusRank = 0;
        _totalScore = 0;
        _playerCitiesMasteryList = new int[_totalLevels];
        _playerCitiesUpgradeList = new int[_totalLevels];

        // Only the first city starts unlocked
        for (int i = 0; i < _totalLevels; i++)
        {
            // Every city starts with no upgrade (-1); city 0 gets mastery 0 (unlocked) and every
            // other city gets -1. With three cities this gives mastery {0, -1, -1} and upgrades
            // {-1, -1, -1}.
            _playerCitiesUpgradeList[i] = -1;
            if (i == 0)
            {
                _playerCitiesMasteryList[i] = 0;
            }
            else
            {
                _playerCitiesMasteryList[i] = -1;
            }

        }

        // Reset all character recruited states
        CharacterData[] pCharData = GameManager.Instance._characterDataList.ToArray();
        for (int i = 0; i < pCharData.Length; i++)
        {
            // Deleting these keys makes LoadCharacterRecruitState fall back to state 0 for every
            // character.
            PlayerPrefs.DeleteKey(PP_CHAR_RECRUIT_STATE + "" + pCharData[i].charID);
        }

        // Reset party members
        for (int i = 0; i < _curPartyMembers.Length; i++)
        {
            // -1 is the empty-slot marker, which LoadPartyMembers also uses as its default.
            _curPartyMembers[i] = -1;
        }

        // Reset sabotages
        _sabotagesAvailable = new int[GameManager.Instance._sabotageList.Count];
        for (int i = 0; i < GameManager.Instance._sabotageList.Count; i++)
        {
            // Position i in the sabotage list gets STARTING_SABOTAGE_AMOUNTS[i], so the first
            // sabotage starts at 3 and the third at 2.
            _sabotagesAvailable[i] = STARTING_SABOTAGE_AMOUNTS[i];
        }

        // One row per UpgradeType value, each UpgradeData.MAX_UPGRADE_RANK wide, with every cell
        // set to false.
        int totalUpgrades = System.Enum.GetValues(typeof(UpgradeType)).Length;
        _curCharUpgradeMatrix = new bool[totalUpgrades][];
        _playerUpgradeMatrix = new bool[totalUpgrades][];
        for(int i = 0; i < totalUpgrades; i++)
        {
            _curCharUpgradeMatrix[i] = new bool[UpgradeData.MAX_UPGRADE_RANK];
            _playerUpgradeMatrix[i] = new bool[UpgradeData.MAX_UPGRADE_RANK];
            for(int j = 0; j < UpgradeData.MAX_UPGRADE_RANK; j++)
            {
                if(j == 0)
                {
                    _curCharUpgradeMatrix[i][j] = false;
                    _playerUpgradeMatrix[i][j] = false;
                }
                else
                {
                    _curCharUpgradeMatrix[i][j] = false;
                    _playerUpgradeMatrix[i][j] = false;
                }
            }
        }

        // Writes level, cash, energy, tick time, city upgrades and sabotages; LoadPlayerStatus
        // then calls SaveStatusData and SaveAllPartyMembers for the rest.
        SavePlayerLevel();
        SavePlayerCash();
        SavePlayerEnergy();
        SaveLastEnergyTickTime();
        SaveCitiesUpgrades();
        SavePlayerSabotagesAvailable();
    }

    public void SetLastLevelRatePrompt(int pLevel) {
        _lastLvlRatePrompt = pLevel;
        // Stores the level number itself under the rating key.
        PlayerPrefs.SetInt(PlayerData.PP_HAS_ASKED_FOR_RATING, _lastLvlRatePrompt);
    }

    public void SetMenuTutorialAsFinished()
    {
        // Writing this key makes LoadPlayerStatus treat later loads as an existing player.
        PlayerPrefs.SetInt(PlayerData.PP_EXISTING_PLAYER, 1);
    }

    public void SetMetapMapTutorialAsFinished()
    {
        PlayerPrefs.SetInt(PlayerData.PP_HAS_SEEN_METAMAP_TUTORIAL, 1);
    }

    public void SetCharRecruitStatus(int pCharID, RecruitState pRecruitState)
    {
        // Updates only the in-memory CharacterData found by ID and writes nothing to PlayerPrefs,
        // so pair it with SaveCharacterRecruitState; an unknown ID is ignored.
        CharacterData pCharData = GameManager.Instance._characterDataList.Find(element => element.charID == pCharID);

        if (pCharData != null)
            pCharData.recruiteState = pRecruitState;
    }

    // Save Methods

    public void SaveAllData()
    {
        // Writes only the status group, which includes level progress; party, sabotages,
        // achievements and city upgrades need their own Save calls.
        this.SaveStatusData();
    }

    public void SaveStatusData()
    {
        PlayerPrefs.SetInt(PlayerData.PP_PLAYER_LEVEL, _playerLevel);
        PlayerPrefs.SetInt(PlayerData.PP_PLAYER_EXP, _playerExp);
        PlayerPrefs.SetInt(PlayerData.PP_PLAYER_ENERGY, _playerEnergy);
        PlayerPrefs.SetString(PlayerData.PP_LAST_ENERGY_TICK, GameManager.DateTimeToString(_lastEnergyTick));
        PlayerPrefs.SetString(PlayerData.PP_LAST_LOGIN_BONUS, GameManager.DateTimeToString(_lastLoginBonus));
        PlayerPrefs.SetInt(PlayerData.PP_CONCURRENT_CITY_ATTACKS, _concurrentCityAttacks);
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_SOFT_CASH, _softCash);
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_HARD_CASH, _hardCash);
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_SCORE, _totalScore);
        PlayerPrefs.SetInt(PlayerData.PP_LOGIN_BONUS_RANK, _loginBonusRank);
        // City mastery is written here as well, so a status save also keeps city unlocks.
        SaveLevelProgress();
    }

    public void SavePlayerEnergy()
    {
        PlayerPrefs.SetInt(PlayerData.PP_PLAYER_ENERGY, _playerEnergy);
    }

    public void SaveLastEnergyTickTime()
    {
        PlayerPrefs.SetString(PlayerData.PP_LAST_ENERGY_TICK, GameManager.DateTimeToString(_lastEnergyTick));
    }

    public void SaveLoginBonusTime() {
        PlayerPrefs.SetInt(PlayerData.PP_LOGIN_BONUS_RANK, _loginBonusRank);
        PlayerPrefs.SetString(PlayerData.PP_LAST_LOGIN_BONUS, GameManager.DateTimeToString(_lastLoginBonus));
    }

    public void SavePlayerCash()
    {
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_SOFT_CASH, _softCash);
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_HARD_CASH, _hardCash);
    }

    public void SavePlayerLevel()
    {
        PlayerPrefs.SetInt(PlayerData.PP_PLAYER_LEVEL, _playerLevel);
    }

    public void SavePlayerExp()
    {
        PlayerPrefs.SetInt(PlayerData.PP_PLAYER_EXP, _playerExp);
    }

    public void SaveAllCharacterRecruitStates()
    {
        // The loop count comes from _charsRecruitStatusArray, while IDs and states come from the
        // character list at the same index, so that list needs at least as many entries as the
        // array.
        for (int i = 0; i < _charsRecruitStatusArray.Length; i++)
        {
            SaveCharacterRecruitState(GameManager.Instance._characterDataList[i].charID, GameManager.Instance._characterDataList[i].recruiteState);
        }
    }

    public void SaveCharacterRecruitState(int pCharacterID, RecruitState pRecruitState)
    {
        PlayerPrefs.SetInt(PlayerData.PP_CHAR_RECRUIT_STATE + "" + pCharacterID, (int)pRecruitState);
    }

    public void SaveAllPartyMembers()
    {
        for (int i = 0; i < _curPartyMembers.Length; i++)
        {
            // The key is the prefix plus the slot index with no separator, so slot 2 is
            // "AAD_PARTY_MEMBER_2".
            PlayerPrefs.SetInt(PP_PARTY_MEMBER + i, _curPartyMembers[i]);
        }
    }

    public void SavePartyMember(int pIndex, int pCharID)
    {
        PlayerPrefs.SetInt(PP_PARTY_MEMBER + pIndex, pCharID);
    }

    public void SavePlayerSabotagesAvailable()
    {
        for (int i = 0; i < _sabotagesAvailable.Length; i++)
        {
            // One key per sabotage index; the array length decides how many keys are written.
            PlayerPrefs.SetInt(PlayerData.PP_SABOTAGE_INVENTORY_LIST + "" + i, _sabotagesAvailable[i]);
        }
    }

    public void SaveCharacterUpgrades(int pCharacterID, CharUpgradesData pUpgradesData)
    {
        // ID 0 stands for no character selected, and nothing is written.
        if (pCharacterID == 0)
        {
            Debug.Log("No Character Selected - Not Saving Char-Upgrade Data.");
            return; // Don't save anything if this is not a character
        }

        // Each key stores the length of the matching upgrade array, meaning how many ranks the
        // character holds, not the upgrade data; LoadCharacterUpgrades rebuilds the arrays from
        // these counts.
        PlayerPrefs.SetInt(PlayerData.PP_HEALTH_UPGRADE_RANK + "_" + pCharacterID, pUpgradesData.health.Length);
        PlayerPrefs.SetInt(PlayerData.PP_SHOT_POWER_UPGRADE_RANK + "_" + pCharacterID, pUpgradesData.shotPower.Length);
        PlayerPrefs.SetInt(PlayerData.PP_RANGE_UPGRADE_RANK + "_" + pCharacterID, pUpgradesData.range.Length);
        PlayerPrefs.SetInt(PlayerData.PP_RELOAD_SPEED_UPGRADE_RANK + "_" + pCharacterID, pUpgradesData.reloadSpeed.Length);
        PlayerPrefs.SetInt(PlayerData.PP_AOE_DOT_DURATION + "_" + pCharacterID, pUpgradesData.aoeDOTDuration.Length);
        PlayerPrefs.SetInt(PlayerData.PP_AOE_RADIUS + "_" + pCharacterID, pUpgradesData.aoeRadius.Length);
        PlayerPrefs.SetInt(PlayerData.PP_BLITZ_UPGRADE_RANK + "_" + pCharacterID, pUpgradesData.blitzPower.Length);
    }

    // Save Achievement Data
    public void SavePlayerAchievementData()
    {
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_SC_EARNED, _totalSCEarned);
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_SC_SPENT, _totalSCSpent);
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_HC_EARNED, _totalHCEarned);
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_HC_SPENT, _totalHCSpent);
        PlayerPrefs.SetInt(PlayerData.PP_TOTAL_DRAGONS_KILLED, _totalDragonsKilled);
    }

    public void SavePlayerAchievementStatus(int pAchievementID, AchievementStatus pAchievementStatus)
    {
        PlayerPrefs.SetInt(PlayerData.PP_ACHIEVEMENT_COMPLETE + "" + pAchievementID, (int)pAchievementStatus);
    }

    public void SaveLevelProgress()
    {
        for (int i = 0; i < _playerCitiesMasteryList.Length; i++)
        {
            // The key is prefix + "_" + index; because the prefix already ends in an underscore,
            // city 0 is "AAD_LEVEL_PROGRESS__0".
            PlayerPrefs.SetInt(PlayerData.PP_LEVELS_MATRIX + "_" + i, _playerCitiesMasteryList[i]);
        }
    }

    public void SaveCitiesUpgrades()
    {  
        for (int i = 0; i < _playerCitiesUpgradeList.Length; i++)
        {
            PlayerPrefs.SetInt(PlayerData.PP_CITIES_UPGRADES + "_" + i, _playerCitiesUpgradeList[i]);
        }
    }

    public void SaveCityLastCollectTime(int pCityID, DateTime pCollectTime) {
        PlayerPrefs.SetString(PlayerData.PP_CITIES_LAST_COLLECT_TIMES + "_" + pCityID, GameManager.DateTimeToString(pCollectTime));
    }

    public void SaveCharDeliverTime(int pCharID, DateTime pDeliveryTime) {
        PlayerPrefs.SetString(PlayerData.PP_MODEL_DELIVER_TIME + "_" + pCharID, GameManager.DateTimeToString(pDeliveryTime));
    }

    public void SaveCharRecoveryTime(int pCharID, DateTime pRecoveryTime)
    {
        PlayerPrefs.SetString(PlayerData.PP_CHAR_RECOVERY_TIME + "_" + pCharID, GameManager.DateTimeToString(pRecoveryTime));
    }

    public void SaveCharLastPlayTime(int pCharID, DateTime pLastPlayTime)
    {
        PlayerPrefs.SetString(PlayerData.PP_CHAR_LAST_PLAY_TIME + "_" + pCharID, GameManager.DateTimeToString(pLastPlayTime));
    }

    public void SaveCityUpgradeTime(int pCityID, string pUpgradeTime)
    {
        // Takes a string that is already formatted, unlike the DateTime-based savers above, and
        // stores it as given.
        PlayerPrefs.SetString(PlayerData.PP_CITY_UPGRADE_TIME + "_" + pCityID, pUpgradeTime);
    }

    public void SaveCityLastWinTime(int pCityID, string pLastWinTime)
    {
        PlayerPrefs.SetString(PlayerData.PP_CITY_LAST_WIN_TIME + "_" + pCityID, pLastWinTime);
    }

    public void SaveCityIsUnderAttack(int pCityID, bool pIsUnderAttack)
    {
        // Stored as 1 or 0; LoadCityIsUnderAttack reads 1 as true.
        PlayerPrefs.SetInt(PlayerData.PP_CITY_UNDER_ATTACK + "_" + pCityID, pIsUnderAttack == true ? 1 : 0);
    }

    public void SaveLastCityPlayed(int pCityID)
    {
        PlayerPrefs.SetInt(PlayerData.PP_LAST_CITY_PLAYED, pCityID);
    }

    public void SaveConcurrentCityAttacks(int pNumOfAttacks)
    {
        PlayerPrefs.SetInt(PlayerData.PP_CONCURRENT_CITY_ATTACKS, pNumOfAttacks);
    }

    // Load Methods

    public bool LoadAllData()
    {
        // return whether or not this is a new player
        bool playerExisted = LoadPlayerStatus();

        // Runs after LoadPlayerStatus; for a new player this reads back the mastery values that
        // SetNewPlayerData and SaveStatusData just wrote.
        LoadLevelProgress();

        LoadCitiesUpgrades();

        LoadPlayerAchievementData();

        LoadPlayerSabotagesAvailable();

        // True means LoadPlayerStatus found no existing-player key and created a new save.
        return playerExisted;
    }

    public bool LoadPlayerStatus()
    {
        // Only the key's presence is checked; its stored value is never compared.
        bool playerExists = PlayerPrefs.HasKey(PlayerData.PP_EXISTING_PLAYER);

        // A new player is seeded and saved in full, and the method returns before any of the reads
        // below.
        if (!playerExists) {
            Log.Instance.Add("New Player");
            this.SetNewPlayerData();
            this.SaveStatusData();
            this.SaveAllPartyMembers();
            return true;        // indicates that this is a new player, was not an existing one
        }

        string checkEnergyTimeString = string.Empty, loginBonusString = string.Empty;
        // Missing keys fall back to level 1 and to zero for the counters and cash.
        _playerLevel = PlayerPrefs.GetInt(PlayerData.PP_PLAYER_LEVEL, 1);
        _playerExp = PlayerPrefs.GetInt(PlayerData.PP_PLAYER_EXP, 0);
        _playerEnergy = PlayerPrefs.GetInt(PlayerData.PP_PLAYER_ENERGY, 0);
        checkEnergyTimeString = PlayerPrefs.GetString(PlayerData.PP_LAST_ENERGY_TICK, string.Empty);
        loginBonusString = PlayerPrefs.GetString(PlayerData.PP_LAST_LOGIN_BONUS, string.Empty);
        _softCash = PlayerPrefs.GetInt(PlayerData.PP_TOTAL_SOFT_CASH, 0);
        _hardCash = PlayerPrefs.GetInt(PlayerData.PP_TOTAL_HARD_CASH, 0);
        _totalScore = PlayerPrefs.GetInt(PlayerData.PP_TOTAL_SCORE, 0);
        _loginBonusRank = PlayerPrefs.GetInt(PlayerData.PP_LOGIN_BONUS_RANK, 0);
        _lastEnergyTick = GameManager.StringToDateTime(checkEnergyTimeString);
        _lastLoginBonus = GameManager.StringToDateTime(loginBonusString);

        if (_playerCitiesMasteryList.Length < _totalLevels -1) {
            _playerCitiesMasteryList = new int[_totalLevels];
        }

        if (_playerCitiesUpgradeList.Length < _totalLevels - 1) {
            _playerCitiesUpgradeList = new int[_totalLevels];
        }

        // Fills mastery into a fresh array of length _totalLevels, then rebuilds the attack count
        // from the per-city flags and fills the party slots.
        LoadLevelProgress();

        LoadAndSetAllCityAttacksFromSave();

        LoadPartyMembers();

        // False means an existing save was loaded.
        return false;
    }

    public RecruitState LoadCharacterRecruitState(int pCharacterID)
    {
        // A missing key reads as state 0, which every character has after SetNewPlayerData deletes
        // its key.
        return (RecruitState)PlayerPrefs.GetInt(PlayerData.PP_CHAR_RECRUIT_STATE + "" + pCharacterID, 0);
    }

    public void LoadPartyMembers()
    {
        for (int i = 0; i < _curPartyMembers.Length; i++)
        {
            // A missing slot key yields -1, the empty marker.
            _curPartyMembers[i] = PlayerPrefs.GetInt(PP_PARTY_MEMBER + i, -1);
        }
    }

    public void LoadPlayerAchievementData()
    {
        _totalSCEarned = PlayerPrefs.GetInt(PlayerData.PP_TOTAL_SC_EARNED, 0);
        _totalSCSpent = PlayerPrefs.GetInt(PlayerData.PP_TOTAL_SC_SPENT, 0);
        _totalHCEarned = PlayerPrefs.GetInt(PlayerData.PP_TOTAL_HC_EARNED, 0);
        _totalHCSpent = PlayerPrefs.GetInt(PlayerData.PP_TOTAL_HC_SPENT, 0);
        _totalDragonsKilled = PlayerPrefs.GetInt(PlayerData.PP_TOTAL_DRAGONS_KILLED, 0);
    }

    public void LoadLevelProgress()
    {
        // Reallocates to _totalLevels regardless of the current length; a city with no saved key
        // reads as 0, which counts as unlocked.
        _playerCitiesMasteryList = new int[_totalLevels];
        for (int i = 0; i < _playerCitiesMasteryList.Length; i++)
        {
            _playerCitiesMasteryList[i] = PlayerPrefs.GetInt(PlayerData.PP_LEVELS_MATRIX + "_" + i, 0);
        }
    }

    public void LoadCitiesUpgrades()
    {
        _playerCitiesUpgradeList = new int[_totalLevels];
        for(int i = 0; i < _playerCitiesUpgradeList.Length; i++)
        {
            // A missing key reads as -1, meaning no upgrade.
            _playerCitiesUpgradeList[i] = PlayerPrefs.GetInt(PlayerData.PP_CITIES_UPGRADES + "_" + i, -1);
        }
    }

    public void LoadPlayerSabotagesAvailable()
    {
        // Sizes the array from the sabotage list only when it is null or empty, as it is after
        // Initialize; an existing array keeps its length.
        if (_sabotagesAvailable == null || _sabotagesAvailable.Length < 1)
        {
            _sabotagesAvailable = new int[GameManager.Instance._sabotageList.Count];
        }

        for (int i = 0; i < _sabotagesAvailable.Length; i++)
        {
            // A missing key gives a count of 0 for that sabotage.
            _sabotagesAvailable[i] = PlayerPrefs.GetInt(PlayerData.PP_SABOTAGE_INVENTORY_LIST + "" + i, 0);
        }
    }

    /// <summary>
    /// Reads the stored rank count for one upgrade type directly from PlayerPrefs; an UpgradeType
    /// with no case here returns 0.
    /// </summary>
    public int GetCharacterUpgradeRank(int pCharID, UpgradeType pUpgradeType)
    {
        int charUpgradeRank = 0;

        switch (pUpgradeType)
        {
            case UpgradeType.Health:
                charUpgradeRank = PlayerPrefs.GetInt(PlayerData.PP_HEALTH_UPGRADE_RANK + "_" + pCharID, 0);
                break;
            case UpgradeType.ShotPower:
                charUpgradeRank = PlayerPrefs.GetInt(PlayerData.PP_SHOT_POWER_UPGRADE_RANK + "_" + pCharID, 0);
                break;
            case UpgradeType.Range:
                charUpgradeRank = PlayerPrefs.GetInt(PlayerData.PP_RANGE_UPGRADE_RANK + "_" + pCharID, 0);
                break;
            case UpgradeType.ReloadSpeed:
                charUpgradeRank = PlayerPrefs.GetInt(PlayerData.PP_RELOAD_SPEED_UPGRADE_RANK + "_" + pCharID, 0);
                break;
            case UpgradeType.AOEDOTDuration:
                charUpgradeRank = PlayerPrefs.GetInt(PlayerData.PP_AOE_DOT_DURATION + "_" + pCharID, 0);
                break;
            case UpgradeType.AOERadius:
                charUpgradeRank = PlayerPrefs.GetInt(PlayerData.PP_AOE_RADIUS + "_" + pCharID, 0);
                break;
            case UpgradeType.BlitzPower:
                charUpgradeRank = PlayerPrefs.GetInt(PlayerData.PP_BLITZ_UPGRADE_RANK + "_" + pCharID, 0);
                break;
            default:
                break;
        }

        return charUpgradeRank;
    }

    /// <summary>
    /// Rebuilds a character's held upgrades from the stored rank counts by copying the first n
    /// entries of each pMaxUpgrades array, where n is the saved count. A saved health rank of 2
    /// gives health = {pMaxUpgrades.health[0], pMaxUpgrades.health[1]}, so each pMaxUpgrades array
    /// must be at least that long.
    /// </summary>
    public CharUpgradesData LoadCharacterUpgrades(int pCharacterID, CharUpgradesData pMaxUpgrades)
    {
        // ID 0 returns an empty CharUpgradesData without reading PlayerPrefs.
        if (pCharacterID == 0)
        {
            Debug.Log("No Character Selected - Not Saving Char-Upgrade Data.");
            return new CharUpgradesData();// Don't load anything if this is not a character
        }

        int healthRankMax = PlayerPrefs.GetInt(PlayerData.PP_HEALTH_UPGRADE_RANK + "_" + pCharacterID, 0);
        int shotPowerRankMax = PlayerPrefs.GetInt(PlayerData.PP_SHOT_POWER_UPGRADE_RANK + "_" + pCharacterID, 0);
        int rangeRankMax = PlayerPrefs.GetInt(PlayerData.PP_RANGE_UPGRADE_RANK + "_" + pCharacterID, 0);
        int reloadSpeedRankMax = PlayerPrefs.GetInt(PlayerData.PP_RELOAD_SPEED_UPGRADE_RANK + "_" + pCharacterID, 0);
        int aoeDotDurationRankMax = PlayerPrefs.GetInt(PlayerData.PP_AOE_DOT_DURATION + "_" + pCharacterID, 0);
        int aoeRadiusRankMax = PlayerPrefs.GetInt(PlayerData.PP_AOE_RADIUS + "_" + pCharacterID, 0);
        int blitzPowerRankMax = PlayerPrefs.GetInt(PlayerData.PP_BLITZ_UPGRADE_RANK + "_" + pCharacterID, 0);

        // Local var to be sent back to CharacterData to set upgrades after they are loaded from PlayerPrefs
        CharUpgradesData thisCharsUpgradesMaxed = new CharUpgradesData();
        UpgradeData[] emptyUpgradeRanks = new UpgradeData[UpgradeData.MAX_UPGRADE_RANK];

        // Clear local var's values and reset them to the values just loaded from PlayerPrefs
        emptyUpgradeRanks = new UpgradeData[healthRankMax];
        for (int i = 0; i < healthRankMax; i++)
        {
            emptyUpgradeRanks[i] = pMaxUpgrades.health[i];
        }
        thisCharsUpgradesMaxed.health = emptyUpgradeRanks;

        emptyUpgradeRanks = new UpgradeData[shotPowerRankMax];
        for (int i = 0; i < shotPowerRankMax; i++)
        {
            emptyUpgradeRanks[i] = pMaxUpgrades.shotPower[i];
        }
        thisCharsUpgradesMaxed.shotPower = emptyUpgradeRanks;

        emptyUpgradeRanks = new UpgradeData[rangeRankMax];
        for (int i = 0; i < rangeRankMax; i++)
        {
            emptyUpgradeRanks[i] = pMaxUpgrades.range[i];
        }
        thisCharsUpgradesMaxed.range = emptyUpgradeRanks;

        emptyUpgradeRanks = new UpgradeData[reloadSpeedRankMax];
        for (int i = 0; i < reloadSpeedRankMax; i++)
        {
            emptyUpgradeRanks[i] = pMaxUpgrades.reloadSpeed[i];
        }
        thisCharsUpgradesMaxed.reloadSpeed = emptyUpgradeRanks;

        emptyUpgradeRanks = new UpgradeData[aoeDotDurationRankMax];
        for (int i = 0; i < aoeDotDurationRankMax; i++)
        {
            emptyUpgradeRanks[i] = pMaxUpgrades.aoeDOTDuration[i];
        }
        thisCharsUpgradesMaxed.aoeDOTDuration = emptyUpgradeRanks;

        emptyUpgradeRanks = new UpgradeData[aoeRadiusRankMax];
        for (int i = 0; i < aoeRadiusRankMax; i++)
        {
            emptyUpgradeRanks[i] = pMaxUpgrades.aoeRadius[i];
        }
        thisCharsUpgradesMaxed.aoeRadius = emptyUpgradeRanks;

        emptyUpgradeRanks = new UpgradeData[blitzPowerRankMax];
        for (int i = 0; i < blitzPowerRankMax; i++)
        {
            emptyUpgradeRanks[i] = pMaxUpgrades.blitzPower[i];
        }
        thisCharsUpgradesMaxed.blitzPower = emptyUpgradeRanks;

        CharacterData thisChar = GameManager.Instance.GetCharacterData(pCharacterID);
        // The name is copied from GameManager's record for this character ID.
        thisCharsUpgradesMaxed.characterName = thisChar.internalCharName;

        // Return local Character Upgrade data
        return thisCharsUpgradesMaxed;
    }

    public string LoadCharDeliveryTime(int pCharID)
    {
        // A missing key returns the current synced time as a string, so a character with no saved
        // delivery time gets the current time.
        return PlayerPrefs.GetString(PlayerData.PP_MODEL_DELIVER_TIME + "_" + pCharID, GameManager.DateTimeToString(GameManager.Instance.netSyncClock.NowTime));
    }

    public string LoadCharRecoveryTime(int pCharID)
    {
        return PlayerPrefs.GetString(PlayerData.PP_CHAR_RECOVERY_TIME + "_" + pCharID, GameManager.DateTimeToString(GameManager.Instance.netSyncClock.NowTime));
    }

    public string LoadCharLastPlayTime(int pCharID)
    {
        // The default is new DateTime(), which is DateTime.MinValue, not the current time.
        return PlayerPrefs.GetString(PlayerData.PP_CHAR_LAST_PLAY_TIME + "_" + pCharID, GameManager.DateTimeToString(new DateTime()));
    }
    
    public string LoadCityUpgradeTime(int pCityID)
    {
        // "N/A" is returned when no time is saved; check for it before converting the string to a
        // DateTime.
        return PlayerPrefs.GetString(PlayerData.PP_CITY_UPGRADE_TIME + "_" + pCityID, "N/A");
    }

    public string LoadCityLastCollectTime(int pCityID) {
        // Uses the same "N/A" fallback as LoadCityUpgradeTime.
        return PlayerPrefs.GetString(PlayerData.PP_CITIES_LAST_COLLECT_TIMES + "_" + pCityID, "N/A");
    }

    public string LoadCityLastWinTime(int pCityID)
    {
        // If this attack has not been made before, set last win time to = NOW
        if (!PlayerPrefs.HasKey(PlayerData.PP_CITY_LAST_WIN_TIME + "_" + pCityID))
        {
            // The first call for a city writes the current time, so later calls return that first
            // stored time instead of a new one.
            SaveCityLastWinTime(pCityID, GameManager.DateTimeToString(GameManager.Instance.netSyncClock.NowTime));
        }
                
        return PlayerPrefs.GetString(PlayerData.PP_CITY_LAST_WIN_TIME + "_" + pCityID, GameManager.DateTimeToString(GameManager.Instance.netSyncClock.NowTime));
    }

    public bool LoadCityIsUnderAttack(int pCityID)
    {
        return PlayerPrefs.GetInt(PlayerData.PP_CITY_UNDER_ATTACK + "_" + pCityID, 0) == 1 ? true : false;
    }

    public int LoadLastCityPlayed()
    {
        // Defaults to city ID 1 when nothing is saved.
        return PlayerPrefs.GetInt(PlayerData.PP_LAST_CITY_PLAYED, 1);
    }

    public void LoadAndSetAllCityAttacksFromSave()
    {
        // Counts the cities flagged as 1 across every level detail in GameManager and overwrites
        // the in-memory count; two flagged cities out of five gives 2. The stored
        // PP_CONCURRENT_CITY_ATTACKS value is not used here.
        LevelDetails[] pLevelDetailsAr = GameManager.Instance._levelDetailsList.ToArray();
        int attacksCount = 0;
        for (int i = 0; i < pLevelDetailsAr.Length; i++)
        {
            if (LoadCityIsUnderAttack(pLevelDetailsAr[i].levelID))
            {
                attacksCount++;
            }
        }
        this._concurrentCityAttacks = attacksCount;
    }

    public int LoadConcurrentCityAttacks()
    {
        return PlayerPrefs.GetInt(PlayerData.PP_CONCURRENT_CITY_ATTACKS, 0);
    }

    public AchievementStatus LoadPlayerAchievementStatus(int pAchievementID)
    {
        return (AchievementStatus)PlayerPrefs.GetInt(PlayerData.PP_ACHIEVEMENT_COMPLETE + "" + pAchievementID, 0);
    }

    public void AddCharacter(CharacterData pCharData)
    {
        // Shorthand for a timed delivery rather than an instant one.
        AddCharacter(pCharData, false);
    }

    public void AddCharacter(CharacterData pCharData, bool pIsInstantDelivered)
    {
        // Only characters that are neither Recruited nor UnDelivered are added; a repeat call for
        // a character already held or on its way does nothing.
        if (pCharData.recruiteState != RecruitState.Recruited && pCharData.recruiteState != RecruitState.UnDelivered)
        {
            if (pCharData != null)
            {
                DateTime pDeliveryTime = new DateTime();
                if (!pIsInstantDelivered && pCharData.deliverTime > 0)
                {
                    // A positive deliverTime is counted in whole minutes, so 30 sets delivery to
                    // 30 minutes after now and leaves the character UnDelivered until then.
                    pDeliveryTime = GameManager.Instance.netSyncClock.NowTime + new TimeSpan(0, (int)(pCharData.deliverTime), 0);
                    pCharData.curDeliveryTime = pDeliveryTime;
                    pCharData.curRecoveryTime = GameManager.Instance.netSyncClock.NowTime;
                    pCharData.recruiteState = RecruitState.UnDelivered;

                    SaveCharDeliverTime(pCharData.charID, pCharData.curDeliveryTime);
                    SaveCharRecoveryTime(pCharData.charID, pCharData.curRecoveryTime);
                }
                else
                {
                    // Instant delivery, or a deliverTime of 0 or less, recruits the character at
                    // once with both times set to now.
                    pCharData.curDeliveryTime = GameManager.Instance.netSyncClock.NowTime;
                    pCharData.curRecoveryTime = GameManager.Instance.netSyncClock.NowTime;
                    pCharData.recruiteState = RecruitState.Recruited;

                    SaveCharDeliverTime(pCharData.charID, GameManager.Instance.netSyncClock.NowTime);
                    SaveCharRecoveryTime(pCharData.charID, GameManager.Instance.netSyncClock.NowTime);
                }
            }

            // The recruit state is saved in both branches.
            SaveCharacterRecruitState(pCharData.charID, pCharData.recruiteState);
        }
    }
    
    /// <summary>
    /// Sets mastery 0 (unlocked) for every city in memory only; call SaveLevelProgress or assign
    /// CityMasteryLevel to persist the change.
    /// </summary>
    public void UnlockAllLevels() {
        for (int i = 0; i < _playerCitiesMasteryList.Length; i++) {
            _playerCitiesMasteryList[i] = 0;
        }
    }

    #endregion
}
