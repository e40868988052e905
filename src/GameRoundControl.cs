using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameRoundControl : MonoBehaviour
{
	
	public float startingMarkTime = 2.0f;
    public float heroAIWalkSpeed = 2.0f;
	
	private int _currentLevel = 0;
	private bool _isStageReady = false;
	private bool _isGameLoopRunning = false;
	private bool _isPaused = false;
	private bool _isPlayerWinning = false;
	public static float DRAGON_DROP_RATE = 1.0f;
	
	/// <summary>
	/// Gets the array of players in the game round.
	/// </summary>
	/// <value>
	/// The players.
	/// </value>
	public PlayerController[] Players
	{
		get
		{
			return this._players.ToArray();
		}
	}
	
	/// <summary>
	/// Gets the array of enemies in the game round.
	/// </summary>
	/// <value>
	/// The enemies.
	/// </value>
	public EnemyController[] Enemies
	{
		get
		{
			return this._enemies.ToArray();
		}
	}
	
	/// <summary>
	/// Gets the score for the current game round.
	/// </summary>
	/// <value>
	/// The score.
	/// </value>
	public int RoundScore
	{
		get
		{
			return this._roundScore;
		}
	}
	
	/// <summary>
	/// Gets the current level details.
	/// </summary>
	/// <value>
	/// The current level details.
	/// </value>
	public LevelDetails CurrentLevelDetails
	{
		get
		{
			return this._curLevelDetails;
		}
	}
	
	/// <summary>
	/// Gets the current state of the game round.
	/// </summary>
	/// <value>
	/// The state of the current game round.
	/// </value>
	public GameRoundState CurrentGameRoundState
	{
		get
		{
			return this._gameRoundState;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="GameRoundControl"/> is paused.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is paused; otherwise, <c>false</c>.
	/// </value>
	public bool IsPaused
	{
		get
		{
			return this._isPaused;
		}
	}
	
	/// <summary>
	/// Gets the enemy count for the current game round.
	/// </summary>
	/// <value>
	/// The enemy count.
	/// </value>
	public int EnemyCount
	{
		get
		{
			return this._enemies.Count;
		}
	}
	
	/// <summary>
	/// Gets the player count for the current game round.
	/// </summary>
	/// <value>
	/// The player count.
	/// </value>
	public int PlayerCount
	{
		get
		{
			return this._players.Count;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether the game round loop is running.
	/// </summary>
	/// <value>
	/// <c>true</c> if the game round loop is running; otherwise, <c>false</c>.
	/// </value>
	public bool IsGameLoopRunning
	{
		get
		{
			return this._isGameLoopRunning;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether the stage is ready.
	/// </summary>
	/// <value>
	/// <c>true</c> if the stage is ready; otherwise, <c>false</c>.
	/// </value>
	public bool IsStageReady
	{
		get
		{
			return this._isStageReady;
		}
	}
	
	/// <summary>
	/// Gets the starting player count.
	/// </summary>
	/// <value>
	/// The starting player count.
	/// </value>
	public int StartingPlayerCount
	{
		get
		{
			return this._startingPlayerCount;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether the vibrate functionality is enabled on the device.
	/// </summary>
	/// <value>
	/// <c>true</c> if the vibrate functionality is enabled; otherwise, <c>false</c>.
	/// </value>
	public bool IsVibrateEnabled
	{
		get
		{
			return this._isVibrateEnabled;
		}
	}

    public Camera gameWorldCam;
    public Transform worldDecorSpawnAnchor;
    public GameObject leftWall;
    public GameObject rightWall;
    public GameObject topWall;
    public GameObject bottomWall;
    public GameObject enemyCenterWall;
    public GameObject playerCenterWall;
	public GameObject enemyNearWall;
	public GameObject trajectoryPointPanel;
	public GameObject chargeBarCharParticleObject;
	public ParticleSystem chargeBarCharParticleSystem;
	public Transform[] playerSpawnPoints;
	public LevelDetails _curLevelDetails;
	public SFXContainer sfxContainer;
	public GameRoundInterface gameRoundInterface;
	public int _roundScore;
	
	public List<PlayerController> _players;
	public List<EnemyController> _enemies;
	public List<EnemyController> _enemyPrefabs;
	public List<EnemyController> _enemyPool;
	public List<ItemDrop> _itemDropPool;
	public GameObject _curGameWorld;
	
	public float _tmrWaveCountdown = 0.0f;
	public int _curWaveIndex = 0;
	public bool _isWavesComplete = false;
	public bool _isCurPlayerLoaded = false;
	public bool _isEnemyPrefabsLoaded = false;
	public bool _isVibrateEnabled = true;
	
	private int[] _partyMemberIDs;
	private int _startingPlayerCount = 0;
	private GameRoundState _gameRoundState;
    private int[] _idsInLevel;

	private bool _isAutoFireActive = false;
	private bool _isShieldActive = false;
	private bool _isRageActive = false;
	private float _tmrAutoFireLength = 0.0f;
	private float _tmrShieldLength = 0.0f;
	private float _tmrRageLength = 0.0f;

	private AssetBundleLoader stageBKGAssetLoader;
	
	private OnRoundOverCallback _onActionRoundOverCallback;
	private OnActionCallback _onScoreUpdateCallback;
	private System.Action _onRoundActionStartCallback;
	
	private bool isTweening = false;
	
	/// <summary>
	/// Sets the callback invoked when the round action starts.
	/// </summary>
	/// <param name='pCallback'>
	/// P callback.
	/// </param>
	public void SetOnRoundStartCallback(System.Action pCallback)
	{
		this._onRoundActionStartCallback = pCallback;
	}
	
	/// <summary>
	/// Sets the callback invoked when the round is over.
	/// </summary>
	/// <param name='pCallback'>
	/// P callback.
	/// </param>
	public void SetOnRoundOverCallback(OnRoundOverCallback pCallback)
	{
		this._onActionRoundOverCallback = pCallback;
	}
	
	/// <summary>
	/// Sets the callback invoked when the score changes.
	/// </summary>
	/// <param name='pCallback'>
	/// P callback.
	/// </param>
	public void SetOnScoreUpdateCallback(OnActionCallback pCallback)
	{
		this._onScoreUpdateCallback = pCallback;
	}
	
	/// <summary>
	/// Initializes the game round with the specified level details.
	/// </summary>
	/// <param name='pLevelDetails'>
	/// The details of the level to initialize with.
	/// </param>
	public void Initialize(LevelDetails pLevelDetails)
	{
		this.PauseGameRound();
		StartCoroutine(__Init(pLevelDetails));
	}
	
	private  IEnumerator __Init(LevelDetails pLevelDetails)
	{
        this._isCurPlayerLoaded = false;
		this._isPaused = false;
		this._isPlayerWinning = true;
		_curLevelDetails = pLevelDetails;
		this._isGameLoopRunning = false;
		this._gameRoundState = GameRoundState.Initializing;
		this._roundScore = 0;
		this._isWavesComplete = false;
		this._isStageReady = false;
		this._tmrWaveCountdown = 0.0f;
		this.isTweening = false;
		this._isVibrateEnabled = GameManager.Instance.playerData.IsVibrateEnabled;
		this._players = new List<PlayerController>(0);
		this._enemies = new List<EnemyController>(0);

		int levelID = 0;
		string rootFolder = string.Empty;
		string assetName = string.Empty;
		string fileName = string.Empty;
		string assetPath = string.Empty;
		string platform = "iOS";
		int assetVersion = 0;
		
		#region Battlefield_Background_Upload_Code
#if UNITY_IOS
		rootFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/ios/";
		
		levelID = pLevelDetails.battlefieldID;
		assetName = "WorldBkg_Stage" + levelID;

		assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion(assetName);
		assetPath = "stagebkgs/";
		this.stageBKGAssetLoader = new AssetBundleLoader();
		
		
		
#elif UNITY_ANDROID
        platform = "Android";
		rootFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/";
		
		levelID = pLevelDetails.battlefieldID;
		assetName = "WorldBkg_Stage" + levelID;
		
		assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion(assetName);
		assetPath = "stagebkgs/";
		this.stageBKGAssetLoader = new AssetBundleLoader();
#endif
		
		bool loadFromBinary = 
			GameManager.BINARY_INCLUDED_BATTLEFIELD_IDS.Contains(levelID) ||
			GameManager.BINARY_INCLUDED_BATTLEFIELD_IDS.Contains(levelID);
		if(loadFromBinary)
		{
			assetPath = Application.streamingAssetsPath + "/AssetBundles/" + platform + "/" + "Battlefields/";
		}else
		{
			assetPath = rootFolder + "stagebkgs/";
		}
		
		yield return StartCoroutine(this.stageBKGAssetLoader.__LoadFromCacheAsync<UnityEngine.Object>(assetName, assetPath, assetVersion));
		while(!this.stageBKGAssetLoader.IsAssetObjectReady)
		{
			yield return new WaitForEndOfFrame();
		}
		this._curGameWorld = GameObject.Instantiate(stageBKGAssetLoader.asset) as GameObject;
		this._curGameWorld.AddComponent<UIPanel>();

		this.worldDecorSpawnAnchor.GetComponent<UIAnchor>().enabled = false;
		
		this.stageBKGAssetLoader.UnloadAssets(false);
		#endregion
		
		this._partyMemberIDs = GameManager.Instance.playerData.PartyMemberIDs.Clone() as int[];

		this._curGameWorld.transform.parent = this.worldDecorSpawnAnchor;
		this._curGameWorld.transform.localPosition = Vector3.zero;
		this._curGameWorld.transform.localRotation = Quaternion.identity;
		this._curGameWorld.transform.localScale = Vector3.one;
		
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerProjectile"), LayerMask.NameToLayer("Player"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerProjectile"), LayerMask.NameToLayer("PlayerHandle"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyProjectile"), LayerMask.NameToLayer("Enemy"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyProjectile"), LayerMask.NameToLayer("PlayerHandle"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Enemy"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerProjectile"), LayerMask.NameToLayer("PlayerProjectile"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyProjectile"), LayerMask.NameToLayer("EnemyProjectile"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerProjectile"), LayerMask.NameToLayer("WorldBounds"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyProjectile"), LayerMask.NameToLayer("WorldBounds"));
		
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerProjectile"), LayerMask.NameToLayer("ItemDrop"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyProjectile"), LayerMask.NameToLayer("ItemDrop"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDrop"), LayerMask.NameToLayer("ItemDrop"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDrop"), LayerMask.NameToLayer("PlayerHandle"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDrop"), LayerMask.NameToLayer("Player"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDrop"), LayerMask.NameToLayer("Enemy"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ItemDrop"), LayerMask.NameToLayer("WorldBounds"));
		
		//Initialize Walls
		Vector3 screenLeft = new Vector3(0, Screen.height / 2.0f, this.gameWorldCam.nearClipPlane);
		Vector3 screenRight = new Vector3(Screen.width, Screen.height / 2.0f, this.gameWorldCam.nearClipPlane);
		
		Vector3 screenTop = new Vector3(Screen.width / 2.0f, Screen.height * 0.75f, this.gameWorldCam.nearClipPlane);
		Vector3 screenBottom = new Vector3(Screen.width / 2.0f, 0, this.gameWorldCam.nearClipPlane);
		
		Vector3 screenCenter = new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, this.gameWorldCam.nearClipPlane);
		
		int groundLayer = 1 << LayerMask.NameToLayer("Walkable");
		
		Ray ray = this.gameWorldCam.ScreenPointToRay(screenLeft);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer))
		{
			leftWall.transform.position = hit.point;
		}
		ray = this.gameWorldCam.ScreenPointToRay(screenRight);
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer))
		{
			rightWall.transform.position = hit.point;
		}
		
		ray = this.gameWorldCam.ScreenPointToRay(screenTop);
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer))
		{
			topWall.transform.position = hit.point;
		}
		ray = this.gameWorldCam.ScreenPointToRay(screenBottom);
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer))
		{
			bottomWall.transform.position = hit.point;
		}
		
		ray = this.gameWorldCam.ScreenPointToRay(screenCenter);
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer))
		{
			enemyCenterWall.transform.position = hit.point + (Vector3.right * 1.5f);
		}
		
		ray = this.gameWorldCam.ScreenPointToRay(screenCenter);
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer))
		{
			playerCenterWall.transform.position = hit.point + (Vector3.right * 0.5f);
		}

		//Set the rotation of the walls
		this.leftWall.transform.localEulerAngles = new Vector3(leftWall.transform.localEulerAngles.x, gameWorldCam.transform.localEulerAngles.y, leftWall.transform.localEulerAngles.z);
		this.rightWall.transform.localEulerAngles = new Vector3(rightWall.transform.localEulerAngles.x, gameWorldCam.transform.localEulerAngles.y, rightWall.transform.localEulerAngles.z);
		this.topWall.transform.localEulerAngles = new Vector3(topWall.transform.localEulerAngles.x, gameWorldCam.transform.localEulerAngles.y + 90.0f, topWall.transform.localEulerAngles.z);
		this.bottomWall.transform.localEulerAngles = new Vector3(bottomWall.transform.localEulerAngles.x, gameWorldCam.transform.localEulerAngles.y + 90.0f, bottomWall.transform.localEulerAngles.z);
		this.enemyCenterWall.transform.localEulerAngles = new Vector3(enemyCenterWall.transform.localEulerAngles.x, gameWorldCam.transform.localEulerAngles.y, enemyCenterWall.transform.localEulerAngles.z);
		this.playerCenterWall.transform.localEulerAngles = new Vector3(playerCenterWall.transform.localEulerAngles.x, gameWorldCam.transform.localEulerAngles.y, playerCenterWall.transform.localEulerAngles.z);
		
		//instantiate item drop pool
		this._itemDropPool = new List<ItemDrop>(0);
		GameObject coinPrefab = Resources.Load("ItemDrops/GoldCoin") as GameObject;
		
		for(int i = 0; i < 5; i++)
		{
			GameObject newObj = GameObject.Instantiate(coinPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			ItemDrop newItem = newObj.GetComponent<ItemDrop>();
			
			newItem.Deactivate();
			this._itemDropPool.Add(newItem);
		}
		
		this.SpawnPlayers();
		
		//Load all enemy prefabs, prevent instantiation issues
        this._idsInLevel = this._curLevelDetails.GetAllCharIDsInLevel();
        for (int i = 0; i < this._idsInLevel.Length; i++)
        {
            CharacterData charData = GameManager.Instance._characterDataList.Find((CharacterData element) =>
            {
                return element.charID == _idsInLevel[i];
            });
            if (charData != null)
            {
                GameManager.Instance.SpawnCharacterForBattle(charData, this, Vector3.zero, Quaternion.identity, (Vector3.one * 0.0045f), new System.Action<BaseCharacter>(SetEnemyPrefab));
            }
        }
		
		while(!this._isEnemyPrefabsLoaded)
		{
			yield return new WaitForEndOfFrame();
		}
		
		//Initialize enemy pool
		this._enemyPool = new List<EnemyController>(0);
		
		for(int i = 0; i < this._enemyPrefabs.Count; i++)
		{
			GameObject newObject = null;
			EnemyController newEnemy = null;
			
			for(int j = 0; j < 5; j++)
			{
				newObject = GameObject.Instantiate(this._enemyPrefabs[i].gameObject, Vector3.zero, Quaternion.identity) as GameObject;
				newEnemy = newObject.GetComponent<EnemyController>();
				
				newEnemy.Deactivate();
				this._enemyPool.Add(newEnemy);
			}
		}

        _isStageReady = true;

        this.PauseGameRound();
		
        
    }
	
	/// <summary>
	/// Cleans up the game world.
	/// Use this IMMEDIATELY before going into load state.
	/// </summary>
	public void CleanUp()
	{
		for(int i = 0; i < this._players.Count; i++)
		{
			this._players[i].CurrentWeapon.CleanUp();
		}
		
		for(int i = 0; i < this._enemyPrefabs.Count; i++)
		{
			Destroy(this._enemyPrefabs[i].gameObject);
		}
		
		for(int i = 0; i < this._enemyPool.Count; i++)
		{
			Destroy(this._enemyPool[i].gameObject);
		}
		
		for(int i = 0; i < this._itemDropPool.Count; i++)
		{
			Destroy(this._itemDropPool[i].gameObject);
		}

		this._enemyPrefabs.Clear();
		this._enemyPool.Clear();
		this._itemDropPool.Clear();
        this.stageBKGAssetLoader.UnloadAssets(true);
	}

	/// <summary>
	/// Determines if a transform is inside the game bounds.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the transform is inside bounds; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='pTrans'>
	/// P trans.
	/// </param>
	public bool IsObjectInsideGameBounds(Transform pTrans)
	{
		if(pTrans.position.x > this.leftWall.transform.position.x)
		{
			if(pTrans.position.x < this.rightWall.transform.position.x)
			{
				if(pTrans.position.z > this.bottomWall.transform.position.z)
				{
					if(pTrans.position.z < this.topWall.transform.position.z)
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Enemy died.
	/// </summary>
	/// <param name='pEnemy'>
	/// The enemy that died
	/// </param>
	public void EnemyDied(EnemyController pEnemy)
	{
		StartCoroutine(__EnemyDied(pEnemy));
	}
	
	private IEnumerator __EnemyDied(EnemyController pEnemy)
	{
		this._roundScore += this._curLevelDetails.enemyKillPoints;
		this._onScoreUpdateCallback(this._roundScore);
		
		this._enemies.Remove(pEnemy);
		
		//check if item drop needs to be spawned
		if(Random.Range(0.0f, 1.0f) <= DRAGON_DROP_RATE)
		{
			int itemAmount = (int) (pEnemy.HealthMax / 2);
			SpawnItemDrop(ItemDropType.GoldCoin, itemAmount, pEnemy.transform.position);
		}
		
		//check for game related ending
		if(this._enemies.Count <= 0 && !this.isTweening)
		{
			if(this._isWavesComplete)
			{
				ItemDrop drop = FindObjectOfType<ItemDrop>();
				
				if(drop != null)
				{
					yield return new WaitForSeconds(3.0f);
				}
				
		        this.EndGameRound(true);
			}else
			{
		        this.SpawnNextWave();
			}
		}
		
		//delayed update
		
		yield return new WaitForSeconds(1.0f);
		
		ParticleManager.Instance.StartParticleEffect(ParticleEffectType.DragonDeathSmoke, pEnemy.transform);
		AchievementManager.Instance.TrackAction(AchievementActionType.KillDragon, 1);
		
		yield return new WaitForSeconds(0.5f);
		
		pEnemy.Deactivate();
	}
	
	/// <summary>
	/// Player died.
	/// </summary>
	/// <param name='pPlayer'>
	/// The player that died
	/// </param>
	public void PlayerDied(PlayerController pPlayer)
	{
		this._roundScore += this._curLevelDetails.playerKillPoints;
		this._onScoreUpdateCallback(this._roundScore);

		int charID = pPlayer.myData.charID;
		if(charID > -1)
		{
			int index = -1;
			for(int i = 0; i < GameManager.Instance.playerData.PartyMemberIDs.Length; ++i)
			{
				if(GameManager.Instance.playerData.PartyMemberIDs[i] == charID)
				{
					index = i;
					break;
				}
			}

			int listIndex = GameManager.Instance._characterDataList.FindIndex((element) => element.charID == charID);
			int timeInSec = (int)(GameManager.Instance._characterDataList[listIndex].recoveryTime * 60.0f);
			System.DateTime recoveryEndTime = 
				GameManager.Instance.netSyncClock.NowTime +
					new System.TimeSpan(0, 0, timeInSec);

			GameManager.Instance._characterDataList[listIndex].curRecoveryTime = recoveryEndTime;
			GameManager.Instance.playerData.SaveCharRecoveryTime(charID, recoveryEndTime);
			
			GameManager.Instance._characterDataList[listIndex].recruiteState = RecruitState.Recovering;
			GameManager.Instance.playerData.SaveCharacterRecruitState(charID, RecruitState.Recovering);
			
			GameManager.Instance.playerData.PartyMemberIDs[index] = -1;
			GameManager.Instance.playerData.SaveAllPartyMembers();
		}
		
		this.chargeBarCharParticleSystem.Stop();
		this.chargeBarCharParticleSystem.Clear();
		this.chargeBarCharParticleObject.transform.parent = null;
		this.chargeBarCharParticleObject.transform.localPosition = Vector3.zero;
		this.chargeBarCharParticleObject.SetActive(false);
		this._players.Remove(pPlayer);
		
		
		if(this._players.Count <= 0)
		{
			this.EndGameRound(false);
		}
	}
	
	/// <summary>
	/// Starts the game round.
	/// </summary>
	public void StartGameRound()
	{
		this.StartGameRound(false);
	}
	
	/// <summary>
	/// Starts the game round.
	/// </summary>
	/// <param name='pForceStart'>
	/// If set to <c>true</c> p force start.
	/// </param>
	public void StartGameRound(bool pForceStart)
	{
		if(!AudioManager.Instance.IsAmbiencePlaying)
		{
			AudioManager.Instance.PlayAmbience();
		}
		
		this._gameRoundState = GameRoundState.StartingMark;
		
	    if (!this._isGameLoopRunning)
	    {
			StartCoroutine("__GameRoundLoop");
	    }
		
		if(pForceStart)
		{
			this._isPaused = false;
		}
	}
	
	/// <summary>
	/// Stops the game round.
	/// </summary>
	public void StopGameRound()
	{
		this.PauseGameRound();
		this._gameRoundState = GameRoundState.RoundOver;
		StopCoroutine("__GameRoundLoop");
		StopCoroutine("__ActivateAutoFire");
		StopCoroutine("__ActivateShield");
		StopCoroutine("__ActivateRage");
		StopCoroutine("__ActivateRainOfFire");
	}
	
	/// <summary>
	/// Ended the game round.
	/// </summary>
	public void EndGameRound(bool pRoundWon)
	{
		bool flawlessVictory = true;
		if(pRoundWon)
		{
			if(this._players.Count == this._startingPlayerCount)
			{
				for(int i = 0; i < this._players.Count; i++)
				{
					if(this._players[i].Health < this._players[i].HealthMax)
					{
						flawlessVictory = false;
						break;
					}
				}
				
				if(flawlessVictory)
				{
					AchievementManager.Instance.TrackAction(AchievementActionType.FlawlessBattle, this._curLevelDetails.levelID, 1);
				}
			}
		}else
		{
			flawlessVictory = false;
			AudioManager.Instance.FadeOutAmbience(0.3f);
			this.sfxContainer.PlayClip("Lost_QuickMusic");
		}
		
		for(int i = 0; i < this._players.Count; i++)
		{
			this._players[i].PlayIdleAnim();
		}
		
		this._onActionRoundOverCallback(this._curLevelDetails, pRoundWon, flawlessVictory);
		this.StopGameRound();
	}
	
	/// <summary>
	/// Restarts the game round.
	/// </summary>
	/// <param name='pUseContinue'>
	/// P use continue.
	/// </param>
	public void RestartGameRound(bool pUseContinue)
	{
		this._isPaused = false;
        this._isPlayerWinning = true;
        this._isGameLoopRunning = false;
		StopAllCoroutines();	// the old round's waves and boosts
		this.isTweening = this._isAutoFireActive = this._isShieldActive = this._isRageActive = false;
		this._tmrAutoFireLength = this._tmrShieldLength = this._tmrRageLength = 0.0f;
		this._gameRoundState = GameRoundState.Initializing;
		
		//remove players
		PlayerController[] players = this._players.ToArray();
		for(int i = 0; i < players.Length; i++)
		{
			if(players[i] != null)
			{
				Destroy(players[i].gameObject);
			}
		}
		
		if(pUseContinue)
		{
			GameManager.Instance.playerData.PartyMemberIDs = this._partyMemberIDs.Clone() as int[];
			GameManager.Instance.playerData.SaveAllPartyMembers();

			for(int i = 0; i < this._partyMemberIDs.Length; i++)
			{
				if(this._partyMemberIDs[i] < 0)
				{
					continue;
				}

				int listIndex = GameManager.Instance._characterDataList.FindIndex((element) => element.charID == this._partyMemberIDs[i]);
				GameManager.Instance._characterDataList[listIndex].curRecoveryTime = GameManager.Instance.netSyncClock.NowTime;
				GameManager.Instance.playerData.SaveCharRecoveryTime(this._partyMemberIDs[i], GameManager.Instance.netSyncClock.NowTime);

				GameManager.Instance._characterDataList[listIndex].recruiteState = RecruitState.Recruited;
				GameManager.Instance.playerData.SaveCharacterRecruitState(this._partyMemberIDs[i], RecruitState.Recruited);
			}

			if(this._enemies.Count <= 0 && this._isWavesComplete)
			{
				this.EndGameRound(true);
			}
		}
		
		this._players = new List<PlayerController>(0);
		this.SpawnPlayers();
		
		if(!pUseContinue)
		{
			this._roundScore = 0;
			this._onScoreUpdateCallback(this._roundScore);
			
			//remove enemies, back to the pool (with those still dying)
			EnemyController[] enemies = this._enemyPool.ToArray();
			for(int i = 0; i < enemies.Length; i++)
			{
				if(enemies[i] != null)
				{
					enemies[i].Deactivate();
				}
			}
			
			this._enemies = new List<EnemyController>(0);
			this._curWaveIndex = 0;
			this._isWavesComplete = false;
			this._tmrWaveCountdown = 0.0f;
		}else
		{
			for(int i = 0; i < this._enemies.Count; i++)
			{
				if(this._enemies[i] != null)
				{
					this._enemies[i].UnpauseAction();
				}
			}
		}
		
		this.UnpauseGameRound();
		this.StartGameRound();
	}
	
	/// <summary>
	/// Pauses the game round.
	/// </summary>
	public void PauseGameRound()
	{
		for(int i = 0; i < this._players.Count; i++)
		{
			if(this._players[i] != null)
			{
				this._players[i].PauseAction();
			}
		}
		
		for(int i = 0; i < this._enemies.Count; i++)
		{
			if(this._enemies[i] != null)
			{
				this._enemies[i].PauseAction();
			}
		}
		
		this._isPaused = true;
	}
	
	/// <summary>
	/// Resumes the game round.
	/// </summary>
	public void UnpauseGameRound()
	{
		for(int i = 0; i < this._players.Count; i++)
		{
			if(this._players[i] != null)
			{
				this._players[i].UnpauseAction();
			}
		}
		
		for(int i = 0; i < this._enemies.Count; i++)
		{
			if(this._enemies[i] != null)
			{
				this._enemies[i].UnpauseAction();
			}
		}
		
		this._isPaused = false;
	}
	
	private IEnumerator __GameRoundLoop()
	{
		this._isGameLoopRunning = true;
		float delta = 0.0f;
		float tmrStartingMark = 0.0f;
		
		while(!this._isStageReady)
		{
			yield return new WaitForEndOfFrame();
		}
        MenuManager.Instance.DisplayTextLabel("Get Ready!", 1.5f);
		while(this._isGameLoopRunning)
        {
			if(!this._isPaused)
			{
				delta = Time.deltaTime;
				
				switch(this._gameRoundState)
				{
				case GameRoundState.StartingMark:
					tmrStartingMark += delta;
					if(tmrStartingMark >= startingMarkTime)
	                {
	                    tmrStartingMark = 0.0f;
	                    this._gameRoundState = GameRoundState.RunningIdle;
						
						for(int i = 0; i < this._players.Count; i++)
						{
							if(this._players[i] != null)
							{
								this._players[i].UnpauseAction();
								this._players[i].Activate();
							}
						}
						
						for(int i = 0; i < this._enemies.Count; i++)
						{
							if(this._enemies[i] != null)
							{
								this._enemies[i].UnpauseAction();
							}
						}
						
						this._onRoundActionStartCallback();
	                }
					break;
				case GameRoundState.RunningIdle:
		            this._tmrWaveCountdown -= delta;
		            if (this._tmrWaveCountdown <= 0.0f)
		            {
		                SpawnNextWave();
		                this._tmrWaveCountdown = this._curLevelDetails.waveInterval;
		            }
					break;
				case GameRoundState.RoundOver:
					this._isGameLoopRunning = false;
					break;
				default:
					break;
				}
				
				yield return new WaitForEndOfFrame();
			}else
			{
				yield return new WaitForEndOfFrame();
			}
        }
        
        Log.Instance.Add("Clean Up") ;
    }
	
	/// <summary>
	/// Sets the player.
	/// </summary>
	/// <param name='pChar'>
	/// P char.
	/// </param>
	public void SetPlayer(BaseCharacter pChar)
	{
		PlayerController player = pChar as PlayerController;
		if(player != null)
		{
			this._players.Add(player);
		}
		
		pChar.PauseAction();
		
		this._isCurPlayerLoaded = true;
	}
	
	/// <summary>
	/// Sets the enemy prefab.
	/// </summary>
	/// <param name='pChar'>
	/// P char.
	/// </param>
	public void SetEnemyPrefab(BaseCharacter pChar)
	{
		EnemyController enemy = pChar as EnemyController;
		if(enemy != null)
		{
			enemy.gameObject.SetActive(false);
			if(!this._enemyPrefabs.Contains(enemy))
			{
				this._enemyPrefabs.Add(enemy);
			}
		}
		
		if(this._enemyPrefabs.Count >= this._idsInLevel.Length)
		{
			this._isEnemyPrefabsLoaded = true;
		}
	}
	
	/// <summary>
	/// Spawns the players.
	/// </summary>
	public void SpawnPlayers()
	{
		StartCoroutine(__SpawnPlayers() );
	}
	
	private IEnumerator __SpawnPlayers()
	{
		CharacterData charData = null;
		Vector3 spawnPos = Vector3.zero;
		
		int[] ids = GameManager.Instance.playerData.PartyMemberIDs;
		for (int i = 0; i < ids.Length; i++)
		{
			if(ids[i] < 0)
			{
				continue;
			}
			
			charData = GameManager.Instance.GetCharacterData(ids[i]);
			if(i < this.playerSpawnPoints.Length)
			{
				spawnPos = this.playerSpawnPoints[i].position;
			}else
			{
				spawnPos.x = Random.Range((int)this.leftWall.transform.position.x + 2.0f, (int)this.playerCenterWall.transform.position.x - 2.0f);
				spawnPos.y = 0;
				spawnPos.z = Random.Range((int)this.bottomWall.transform.position.z + 2.0f, (int)this.topWall.transform.position.z - 2.0f);
			}
			
			GameManager.Instance.SpawnCharacterForBattle(charData, this, spawnPos, Quaternion.identity, (Vector3.one * 0.006f), new System.Action<BaseCharacter>(SetPlayer));
			
			while(!this._isCurPlayerLoaded)
			{
				yield return new WaitForEndOfFrame();
			}
			this._isCurPlayerLoaded = false;
		}
		
		this._startingPlayerCount = this._players.Count;
	}
	
	/// <summary>
	/// Spawns the next wave in the current level.
	/// </summary>
	public void SpawnNextWave()
	{
		StartCoroutine(__SpawnNextWave() );
	}
	
	private IEnumerator __SpawnNextWave()
	{
		if (this._curWaveIndex < this._curLevelDetails.waveTotal)
        {
			MenuManager.Instance.DisplayTextLabel("Dragons approaching!\nWave " + (this._curWaveIndex + 1) + "/" + this._curLevelDetails.waveTotal, 2.0f);
			if(this._curWaveIndex > 0)
			{
				for(int i = 0; i < this._enemies.Count; i++)
				{
					if(this._enemies[i].IsDead)
					{
						continue;
					}
					
					this._enemies[i].PauseAction();
				}

                this.isTweening = true;
				this._tmrWaveCountdown = this._curLevelDetails.waveInterval;
				yield return new WaitForSeconds(1.8f);
				HOTween.To(this.gameWorldCam.transform, 4.0f, new TweenParms().Prop("position", new Vector3(gameWorldCam.transform.position.x + 14.0f, gameWorldCam.transform.position.y, gameWorldCam.transform.position.z)));
				
				for(int i = 0; i < this._players.Count; i++)
				{
					if(this._players[i].IsDead)
					{
						continue;
					}
					
					this._players[i].StopAIOverrideTimer();
					this._players[i].PlayRunAnim();
					this._players[i].CanDrag = false;
					HOTween.To(this._players[i].transform, 3.5f, new TweenParms().Prop("position", new Vector3(this._players[i].transform.position.x + 14.0f, this._players[i].transform.position.y, this._players[i].transform.position.z)).Ease(EaseType.EaseInOutSine));
                    yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
				}
				
				for(int i = 0; i < this._enemies.Count; i++)
				{
					if(this._enemies[i].IsDead)
					{
						continue;
					}
					
					HOTween.To(this._enemies[i].transform, 3.5f, new TweenParms().Prop("position", new Vector3(this._enemies[i].transform.position.x + 14.0f, this._enemies[i].transform.position.y, this._enemies[i].transform.position.z)).Ease(EaseType.EaseInOutSine));
                    yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
				}
			}
			
			yield return new WaitForSeconds(2.0f);
			
			if(this._curWaveIndex > 0)
			{
				for(int i = 0; i < this._players.Count; i++)
				{
					this._players[i].myAnimation.CrossFade("Idle", 1.5f);
					HOTween.To(this._players[i].myAnimation["Run"], 1.4f, new TweenParms().Prop("speed", 0.15f).Ease(EaseType.EaseInOutSine));
				}
			}
			
			yield return new WaitForSeconds(1.8f);
			this.isTweening = false;
			this._tmrWaveCountdown = this._curLevelDetails.waveInterval;

			for(int i = 0; i < this._players.Count; i++)
			{
				_players[i].myAnimation.Stop("Run");
			}
			
            WaveData curWave = this._curLevelDetails.waves[this._curWaveIndex];
			
			for(int i = 0; i < this._players.Count; i++)
			{
				if(this._players[i].IsDead)
				{
					continue;
				}
				
				_players[i].myAnimation.Stop("Run");
				
				_players[i].myAnimation["Run"].speed = 1f;
				_players[i].CanDrag = true;
			}
			
			while(this._isPaused)
			{
				yield return new WaitForEndOfFrame();
			}
			
			for(int i = 0; i < this._enemies.Count; i++)
			{
				if(this._enemies[i].IsDead)
				{
					continue;
				}
				
				this._enemies[i].UnpauseAction();
			}
			
            for (int i = 0; i < curWave.waveCharacters.Length; i++)
            {
                yield return StartCoroutine(__SpawnEnemy(curWave.waveCharacters[i].charID, curWave.waveCharacters[i].amount));
            }

            this._curWaveIndex++;
        }
		
        if (this._curWaveIndex >= this._curLevelDetails.waveTotal)
        {
            this._isWavesComplete = true;
        }
	}
	
	/// <summary>
	/// Spawns an enemy of the given character.
	/// </summary>
	/// <param name='pCharID'>
	/// P char ID.
	/// </param>
	public void SpawnEnemy(int pCharID)
	{
		StartCoroutine(__SpawnEnemy(pCharID, 1));
	}
	
	private IEnumerator __SpawnEnemy(int pCharID, int pAmount)
	{
		CharacterData charData = null;
		EnemyController unusedObj = null;
		Vector3 spawnPos = Vector3.zero;
		Vector3 offScreenPos = Vector3.zero;
		
		for (int i = 0; i < pAmount; i++)
		{			
			while(this._isPaused)
			{
				yield return new WaitForEndOfFrame();
			}
			this._isEnemyPrefabsLoaded = false;
			charData = GameManager.Instance.GetCharacterData(pCharID);
			spawnPos.x = Random.Range((int) this.enemyCenterWall.transform.position.x, (int)this.rightWall.transform.position.x);
			spawnPos.y = 0;
			spawnPos.z = Random.Range((int)this.bottomWall.transform.position.z, (int)this.topWall.transform.position.z);
			
			offScreenPos.x = spawnPos.x + 7.5f;
			offScreenPos.y = spawnPos.y;
			offScreenPos.z = spawnPos.z;
			
			unusedObj = this._enemyPool.Find((EnemyController element) =>
			{
				return element.myData.charID == pCharID && !element.IsActive;
			} );
			
			if(unusedObj == null)
			{
				EnemyController newPrefab = this._enemyPrefabs.Find((EnemyController element) =>
				{
					return element.myData.charID == pCharID;
				});
				
				GameObject newEnemyObj = GameObject.Instantiate(newPrefab.gameObject, offScreenPos, Quaternion.identity) as GameObject;
				EnemyController newEnemy = newEnemyObj.GetComponent<EnemyController>();
				
				DontDestroyOnLoad(newEnemyObj);
				unusedObj = newEnemy;
				this._enemyPool.Add(newEnemy);
			}
			
			unusedObj.transform.parent = null;
			unusedObj.transform.localPosition = offScreenPos;
			unusedObj.transform.localRotation = Quaternion.identity;
			unusedObj.gameObject.SetActive(true);
			
			unusedObj.Initialize(this, unusedObj.myData);
			
	        unusedObj.Activate();
			unusedObj.MoveHorizontally();
			this._enemies.Add(unusedObj);
			
			yield return new WaitForSeconds(0.15f);
		}
		
		yield return new WaitForEndOfFrame();
	}
	
		
	/// <summary>
	/// Spawns an item drop on the map.
	/// </summary>
	/// <param name='pDropType'>
	/// P drop type.
	/// </param>
	/// <param name='pDropAmount'>
	/// P drop amount.
	/// </param>
	public void SpawnItemDrop (ItemDropType pDropType, int pDropAmount, Vector3 pWorldPosition)
	{
		GameObject newObj = null;
		ItemDrop newItem = null;
		
		ItemDrop unusedObj = this._itemDropPool.Find((ItemDrop element) =>
		{
			return !element.IsActive;
		} );
		
		if(unusedObj == null)
		{
			newObj = GameObject.Instantiate(this._itemDropPool[0].gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			newItem = newObj.GetComponent<ItemDrop>();
			
			DontDestroyOnLoad(newObj);
			unusedObj = newItem;
			this._itemDropPool.Add(unusedObj);
		}
		
		unusedObj.Initialize(pDropType, pDropAmount,  pWorldPosition);
		unusedObj.Activate();
		unusedObj.rigidbody.AddForce(Vector3.up * 2.5f, ForceMode.VelocityChange);
		unusedObj.rigidbody.WakeUp();
	}
	
	/// <summary>
	/// Activates the sabotage_ heal.
	/// </summary>
	public void ActivateSabotage_Heal()
	{
		for(int i = 0; i < this._players.Count; i++)
		{
			this._players[i].HealHealthFully();
		}
	}
	
	/// <summary>
	/// Activates the sabotage_ auto fire.
	/// </summary>
	public void ActivateSabotage_AutoFire(UILabel pTimerLabel)
	{
		this._tmrAutoFireLength += 21.0f;
		
		if(!this._isAutoFireActive)
		{
			StartCoroutine("__ActivateAutoFire", pTimerLabel);
		}
	}
	
	private IEnumerator __ActivateAutoFire(UILabel pTimerLabel)
	{
		this._isAutoFireActive = true;
		
		float deltaTime = 0.0f;
		float intervalDelay = 1.0f;
		float tmrInterval = intervalDelay;
		while(this._tmrAutoFireLength > 0.0f)
		{
			for(int i = 0; i < this._players.Count; i++)
			{
				if(!this._players[i].IsChargingWeapon && !this._players[i].IsStunned)
				{
					this._players[i].ShootFullCharge();
				}
			}
			while(tmrInterval >= 0.0f)
			{
				if(!this._isPaused)
				{
					deltaTime = Time.deltaTime;
					tmrInterval -= deltaTime;
					this._tmrAutoFireLength -= deltaTime;
				}
				
				pTimerLabel.text = "00:" + (this._tmrAutoFireLength >= 10.0f ? string.Empty : "0") + ((int) this._tmrAutoFireLength).ToString();
				yield return new WaitForEndOfFrame();
			}
			
			tmrInterval = intervalDelay;
		}
		
		pTimerLabel.text = string.Empty;
		
		this._isAutoFireActive = false;
		this._tmrAutoFireLength = 0.0f;
	}
	
	/// <summary>
	/// Activates the sabotage_ shield.
	/// </summary>
	public void ActivateSabotage_Shield(UILabel pTimerLabel)
	{
		this._tmrShieldLength += 21.0f;
		
		if(!this._isShieldActive)
		{
			StartCoroutine("__ActivateShield", pTimerLabel);
		}
	}
	
	private IEnumerator __ActivateShield(UILabel pTimerLabel)
	{
		this._isShieldActive = true;
		
		float curDelta = 0.0f;
		
		//time when shield flickers
		float flickerStartTime = 5.0f;
		float flickerIntervalMin = 0.2f;
		float flickerIntervalMax = 0.5f;
		float flickerLengthMin = 0.15f;
		float flickerLengthMax = 0.05f;
		float tmrFlickerInterval = 0.0f;
		float tmrFlickerLength = flickerLengthMin;
		bool isFlickering = false;
		
		PlayerController[] players = this._players.ToArray();	// a hero who dies keeps his own boost to remove
		float[][] defMatrix = new float[_players.Count][];
		GenericLoopingParticleEffect[] particleEffects = new GenericLoopingParticleEffect[_players.Count];
		for(int i = 0; i < this._players.Count; i++)
		{
			//store original defences
			defMatrix[i] = new float[4];
			defMatrix[i][0] = (float)(100.0f - _players[i].myData.fireDefence);
			defMatrix[i][1] = (float)(100.0f - _players[i].myData.iceDefence);
			defMatrix[i][2] = (float)(100.0f - _players[i].myData.physicalDefence);
			defMatrix[i][3] = (float)(100.0f - _players[i].myData.poisonDefence);
			
			//apply defence boosts
			this._players[i].ApplyDefenceBoost(defMatrix[i][0], ElementType.Fire);
			this._players[i].ApplyDefenceBoost(defMatrix[i][1], ElementType.Ice);
			this._players[i].ApplyDefenceBoost(defMatrix[i][2], ElementType.Physical);
			this._players[i].ApplyDefenceBoost(defMatrix[i][3], ElementType.Poison);
			
			//activate shield effect
			particleEffects[i] = ParticleManager.Instance.StartLoopingParticleEffect(ParticleEffectType.Boost_ShieldEffect, _players[i].transform, true, LayerMask.NameToLayer("Player")) as GenericLoopingParticleEffect;
		}
		
		while(this._tmrShieldLength >= 0.0f)
		{
			curDelta = Time.deltaTime;
			
			if(!this._isPaused)
			{
				this._tmrShieldLength -= curDelta;
			}
			
			pTimerLabel.text = "00:" + (this._tmrShieldLength >= 10.0f ? string.Empty : "0") + ((int) this._tmrShieldLength).ToString();
			
			if(this._tmrShieldLength < flickerStartTime)
			{
				if(!isFlickering)
				{
					tmrFlickerInterval -= curDelta;
					if(tmrFlickerInterval <= 0.0f)
					{
						for(int i = 0; i < particleEffects.Length; i++)
						{
							particleEffects[i].primarySystem.renderer.enabled = false;
						}
						tmrFlickerInterval = Random.Range(flickerIntervalMin, flickerIntervalMax);
						isFlickering = true;
					}
				}else
				{
					tmrFlickerLength -= curDelta;
					if(tmrFlickerLength <= 0.0f)
					{
						for(int i = 0; i < particleEffects.Length; i++)
						{
							particleEffects[i].primarySystem.renderer.enabled = true;
						}
						tmrFlickerLength = Random.Range(flickerLengthMin, flickerLengthMax);
						isFlickering = false;
					}
				}
			}else
			{
				if(isFlickering)
				{
					for(int i = 0; i < particleEffects.Length; i++)
					{
						particleEffects[i].primarySystem.renderer.enabled = true;
					}
					tmrFlickerLength = Random.Range(flickerLengthMin, flickerLengthMax);
					isFlickering = false;
				}
			}
			
			yield return new WaitForEndOfFrame();
		}
		for(int i = 0; i < players.Length; i++)
		{
			//remove defence boosts
			players[i].ApplyDefenceBoost(-defMatrix[i][0], ElementType.Fire);
			players[i].ApplyDefenceBoost(-defMatrix[i][1], ElementType.Ice);
			players[i].ApplyDefenceBoost(-defMatrix[i][2], ElementType.Physical);
			players[i].ApplyDefenceBoost(-defMatrix[i][3], ElementType.Poison);
		}
		
		pTimerLabel.text = string.Empty;

		for(int i = 0; i < particleEffects.Length; i++)
		{
			particleEffects[i].Stop();
		}

		this._isShieldActive = false;
		this._tmrShieldLength = 0.0f;
	}
	
	/// <summary>
	/// Activates the sabotage_ rage.
	/// </summary>
	public void ActivateSabotage_Rage(UILabel pTimerLabel)
	{
		this._tmrRageLength += 21.0f;
		
		if(!this._isRageActive)
		{
			StartCoroutine("__ActivateRage", pTimerLabel);
		}
	}
	
	private IEnumerator __ActivateRage(UILabel pTimerLabel)
	{
		this._isRageActive = true;
		BaseParticleEffect[] particleEffects = new BaseParticleEffect[this._players.Count];
		
		for(int i = 0; i < this._players.Count; i++)
		{
			//apply rage boost
			this._players[i].ApplyDamageBoost(this._players[i].myData.shotPower);
			
			//activate rage effect
			particleEffects[i] = ParticleManager.Instance.StartLoopingParticleEffect(ParticleEffectType.Boost_RageEffect, this._players[i].transform, true, LayerMask.NameToLayer("Player"));
		}
		
		while(this._tmrRageLength >= 0.0f)
		{
			if(!this._isPaused)
			{
				this._tmrRageLength -= Time.deltaTime;
			}
			
			pTimerLabel.text = "00:" + (this._tmrRageLength >= 10.0f ? string.Empty : "0") + ((int) this._tmrRageLength).ToString();
			
			yield return new WaitForEndOfFrame();
		}
		for(int i = 0; i < this._players.Count; i++)
		{
			//remove rage boost
			this._players[i].ApplyDamageBoost(-this._players[i].myData.shotPower);
		}
		
		pTimerLabel.text = string.Empty;

		for(int i = 0; i < particleEffects.Length; i++)
		{
			particleEffects[i].Stop();
		}
		
		this._isRageActive = false;
		this._tmrRageLength = 0.0f;
	}
	
	/// <summary>
	/// Activates the sabotage_ rain of fire.
	/// </summary>
	public void ActivateSabotage_RainOfFire(UILabel pTimerLabel)
	{
		this.StopCoroutine("__ActivateRainOfFire");
		StartCoroutine("__ActivateRainOfFire", pTimerLabel);
	}
	
	private IEnumerator __ActivateRainOfFire(UILabel pTimerLabel)
	{
		float minBallDamage = 15.0f;
		int waves = 4;
		int ballsPerWave = 5;
		
		float deltaTime = 0.0f;
		float timeBetween = 1.0f;
		float tmrInterval = timeBetween;
		float fireballDamage = 0.0f;
		float tmrLife = timeBetween * waves + timeBetween * 2;
		
		GameObject projPrefab = Resources.Load("Props/Prop_FireballRegular") as GameObject;
		
		for(int i = 0; i < this._players.Count; i++)
		{
			if(this._players[i] != null)
			{
				fireballDamage += this._players[i].myData.shotPower;
			}
		}
		
		if(fireballDamage < minBallDamage)
		{
			fireballDamage = minBallDamage;
		}
		
		for(int i = 0; i < waves; i++)
		{
			StartCoroutine(__SpawnRainOfFireFireballs(projPrefab, fireballDamage, waves, ballsPerWave));
			
			tmrInterval = timeBetween;
			while(tmrInterval >= 0.0f)
			{
				if(!this._isPaused)
				{
					deltaTime = Time.deltaTime;
					tmrLife -= deltaTime;
					tmrInterval -= deltaTime;
				}
				
				pTimerLabel.text = "00:" + (tmrLife >= 10.0f ? string.Empty : "0") + ((int) tmrLife).ToString();
				yield return new WaitForEndOfFrame();
			}
		}
		
		while(tmrLife >= 0.0f)
		{
			if(!this._isPaused)
			{
				tmrLife -= Time.deltaTime;
				pTimerLabel.text = "00:" + (tmrLife >= 10.0f ? string.Empty : "0") + ((int) tmrLife).ToString();
			}
			yield return new WaitForEndOfFrame();
		}
		
		pTimerLabel.text = string.Empty;
	}
	
	private IEnumerator __SpawnRainOfFireFireballs(GameObject pPrefab, float pFireballDamage, int pWaves, int pBallsPerWave)
	{
		GameObject projObj = null;
		Projectile proj = null;
		Vector3 pos = Vector3.zero;
		
		float delayTime = 0.5f;
		float tmrDelay = delayTime;
		WeaponData wData = new WeaponData();
		wData.elementType = ElementType.Fire;
		wData.damage = pFireballDamage;
		wData.aoeDamage = pFireballDamage / 2;
		wData.aoeRadius = 2.0f;
		wData.aoeTimeLength = 3.0f;
		wData.aoeTriggerInterval = 1.0f;
		
		for(int i = 0; i < pBallsPerWave; i++)
		{
			
			pos.x = Random.Range(this.playerCenterWall.transform.position.x, this.rightWall.transform.position.x);
			pos.z = Random.Range(this.bottomWall.transform.position.z, this.topWall.transform.position.z);
			pos.y = 10;
			
			projObj = GameObject.Instantiate(pPrefab, pos, Quaternion.identity) as GameObject;
			proj = projObj.GetComponent<Projectile>();
			
			proj.transform.forward = Vector3.down;
			
			proj.Initialize(null, wData, LayerMask.NameToLayer("Player"));
			proj.ExplodeOnGroundImpact = true;
			proj.DestroyOnImpact = true;
			proj.Activate(1.0f);
			GameManager.SetLayerRecursively(proj.gameObject, LayerMask.NameToLayer("PlayerProjectile") );
			
			proj.myRigidbody.AddForce(proj.transform.forward * Random.Range(15.0f, 40.0f), ForceMode.VelocityChange);
			
			while(tmrDelay >= 0.0f)
			{
				if(!this._isPaused)
				{
					tmrDelay -= Time.deltaTime;
				}
				
				yield return new WaitForEndOfFrame();
			}
			tmrDelay = delayTime;
		}
	}
	
	/// <summary>
	/// Reactivates the AI behaviours of all enemies and stunned players
	/// </summary>
	public void ReactivateAIBehaviours()
	{
		for(int i = 0; i < this._players.Count; i++)
		{
			this._players[i].StartAIOverrideTimer();
		}

		for(int i = 0; i < this._enemies.Count; i++)
		{
			this._enemies[i].UnpauseAction();
		}
	}
	
	public delegate void OnActionCallback(int pValue);
	public delegate void OnRoundOverCallback(LevelDetails pLevelDetails, bool pDidWin, bool pFlawlessVictory);
}
