using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class MetaMapCity : MonoBehaviour
{
	private static Vector3[] HERO_SPAWN_OFFSETS = { new Vector3(0,0,0), new Vector3(-115,0,140), new Vector3(95,0,130) };
	public int cityID;
	public Transform spawnPoint_Coin;
	public Transform spawnPoint_City;
	public Transform spawnPoint_Hero;
	public Transform spawnPoint_Dragon;
	public Transform spawnPoint_ProgBar;
	public Color unlockedColor;
	public Color lockedColor;
	public UILabel lblUpgradeTimeLeft;
	public UISlider upgradeProgBar;
	
	private int _upgradeLevel;
	private LevelUpgradeData _upgradeData;
	private int _starMasteryLevel;
	private bool _isLocked;
	private bool _isUpgrading;
	private bool _isCoinProducing;
	private bool _hasCoinsStored;
	private bool _isUnderAttack;
	private string _strUpgradeTime;
	private string _strRemainingCollectTime;
	private UIButtonEx _btnPlayBtnEx;
	private UIButtonMessageEx _myBtnMsg;
	private UIButtonScale _myBtnScale;
	private GameObject _cityObject;
	private GameObject _cityCoinObj;
	private GameObject _curCityFire;
	private GameObject _curDragonObj;
	private Animation _curDragonAnim;
	private GameObject _curLockIcon;
	private TimeSpan _remainingUpgradeTime;
	private TimeSpan _remainingCollectTime;
	private DateTime _upgradeTime;
	private DateTime _lastCollect;
	private GameManager.EventCallback _onUpgradeCompleteCallback;
	
	public bool IsLocked { get { return _isLocked; } }
	public bool IsUpgrading { get { return _isUpgrading; } }
	public bool HasCoinsStored { get { return _hasCoinsStored; } }
	public float CurrentCoinMax { get { return (_upgradeLevel == -1) ? _upgradeData.baseCoinMax : _upgradeData.upgradeCoinMax[_upgradeLevel]; } }
	public float CurrentCoinRate { get { return (_upgradeLevel == -1) ? _upgradeData.baseCoinRate : _upgradeData.upgradeCoinRate[_upgradeLevel]; } }
	public float CurrentCoinProductionTime { get { return 1.0f / CurrentCoinRate; } }
	public float NextCoinMax { get { return (_upgradeLevel < GameManager.MAX_CITY_UPGRADE_LEVEL) ? _upgradeData.upgradeCoinMax[_upgradeLevel+1] : _upgradeData.upgradeCoinMax[_upgradeLevel]; } }
	public float NextCoinRate { get { return (_upgradeLevel < GameManager.MAX_CITY_UPGRADE_LEVEL) ? _upgradeData.upgradeCoinRate[_upgradeLevel+1] : _upgradeData.upgradeCoinRate[_upgradeLevel]; } }
	public float NextCoinProductionTime { get { return 1.0f / NextCoinRate; } }
	public float UpgradeDeliveryTime { get { return (_upgradeLevel < GameManager.MAX_CITY_UPGRADE_LEVEL) ? _upgradeData.upgradeDelivery[_upgradeLevel+1] : _upgradeData.upgradeDelivery[_upgradeLevel]; } }
	public TimeSpan RemainingUpgradeTime { get { return _remainingUpgradeTime; } }
	public TimeSpan RemainingCollectTime { get { return _remainingCollectTime; } }
	public int CityUpgradeLevel { get { return _upgradeLevel; } }
	public int StarMastery { get { return _starMasteryLevel; } }
	public LevelUpgradeData CityUpgradeData { get { return _upgradeData; } }
	
	public void Initialize(string pUpgradeTime, string pLastCollectTime, int pUpgradeLevel, int pStarMasteryLevel)
	{
		if(lblUpgradeTimeLeft != null)
			lblUpgradeTimeLeft.enabled = false;
		
		_upgradeLevel = pUpgradeLevel;
		_starMasteryLevel = pStarMasteryLevel;
		_strUpgradeTime = pUpgradeTime;
		_isUnderAttack = false;
		_upgradeData = GameManager.Instance.GetLevelUpgradeData(cityID);
		_hasCoinsStored = false;
			
		// all cities probably won't be upgrading on load... unless something crazy happened!
		_isUpgrading = (pUpgradeTime != "N/A") ? true : false;
		_isCoinProducing = (pLastCollectTime != "N/A") ? true : false;
		
		_myBtnMsg = gameObject.GetComponent<UIButtonMessageEx>();
		_myBtnScale = gameObject.GetComponent<UIButtonScale>();
		gameObject.SetActive(true);
		
		if(_starMasteryLevel > 0){
			if(_isUpgrading)
				SetUpgradeTime(GameManager.StringToDateTime(_strUpgradeTime));
				
			if(_starMasteryLevel >= 1 && pLastCollectTime == "N/A"){
				_isCoinProducing = true;
				GameManager.Instance.playerData.SaveCityLastCollectTime(cityID, GameManager.Instance.netSyncClock.NowTime);
			}	
				
			// we don't want to try and calculate an attacking dragon when we have not yet unlocked cities!
			if(_starMasteryLevel > 0 && cityID > 1){
				if(GameManager.Instance.playerData.LoadCityIsUnderAttack(cityID)){
					_isUnderAttack = true;
				}
				else if(GameManager.Instance.playerData.ConcurrentCityAttacks < GameManager.MAX_CONCURRENT_DRAGON_ATTACKS){
					string strLastWinTime = GameManager.Instance.playerData.LoadCityLastWinTime(cityID);
					DateTime lastWinTime = GameManager.StringToDateTime(strLastWinTime);
					TimeSpan delta = GameManager.Instance.netSyncClock.NowTime - lastWinTime;
					if(delta >= GameManager.MIN_CITY_DRAGON_ATTACK_DELAY){
						float attackChance = 0.0f;
						if(cityID < 3)
							attackChance = GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER1;
						else if(cityID >= 3 && cityID < 5)
							attackChance = GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER2;
						else if(cityID >= 5 && cityID < 7)
							attackChance = GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER3;
						else if(cityID >= 7)
							attackChance = GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER4;
						
						if(UnityEngine.Random.Range(0f, 1f) <= attackChance){
							GameManager.Instance.playerData.SaveCityIsUnderAttack(cityID, true);
							_isUnderAttack = true;
							GameManager.Instance.playerData.ConcurrentCityAttacks++;
							GameManager.Instance.playerData.SaveConcurrentCityAttacks(GameManager.Instance.playerData.ConcurrentCityAttacks);
						}
					}
				}
			}
			
			if(_isUnderAttack)
				ShowAttackingDragon(cityID * 0.25f);
		}
		else if(_starMasteryLevel == -1){
			LockCity();
		}
	}
	
	public void OnDisable()
	{
		HideAttackingDragon();
	}
	
	public void Update()
	{
		if(_isUpgrading){
			_remainingUpgradeTime = _upgradeTime - GameManager.Instance.netSyncClock.NowTime;
			float remainingMins = (float)_remainingUpgradeTime.TotalMinutes;
			float totalMins = _upgradeData.upgradeDelivery[_upgradeLevel+1];
			
			if(_remainingUpgradeTime.TotalSeconds <= 0d){
				_isUpgrading = false;
				UpgradeCity();
				HideUpgradeTime();
				GameManager.Instance.playerData.CityUpgradeLevel[cityID-1] = _upgradeLevel;
				GameManager.Instance.playerData.SaveCityUpgradeTime(cityID, "N/A");
				GameManager.Instance.playerData.SaveCitiesUpgrades();
			}
			else{
				upgradeProgBar.sliderValue = Mathf.Abs((remainingMins / totalMins) - 1.0f);
			}
			lblUpgradeTimeLeft.text = GameManager.TimeSpanToString(_remainingUpgradeTime);
		}
		else if(_isCoinProducing && !_hasCoinsStored){
			string strLastCollect = GameManager.Instance.playerData.LoadCityLastCollectTime(cityID);
			_lastCollect = GameManager.StringToDateTime(strLastCollect);
			DateTime nowTime = GameManager.Instance.netSyncClock.NowTime;
			TimeSpan delta = nowTime - GameManager.StringToDateTime(strLastCollect);
			TimeSpan coinMaxTime = new TimeSpan(0,0,0,0,(int)(this.CurrentCoinProductionTime * 1000 * (this.CurrentCoinMax * 0.10f)));
			TimeSpan remaining = coinMaxTime - (GameManager.Instance.netSyncClock.NowTime - _lastCollect);
			_remainingCollectTime = remaining;
			_strRemainingCollectTime = GameManager.TimeSpanToString(_remainingCollectTime);
			if((float)delta.TotalSeconds > (this.CurrentCoinProductionTime * (this.CurrentCoinMax * 0.10f))){
				_hasCoinsStored = true;
				_remainingCollectTime = new TimeSpan(0,0,0);
				_strRemainingCollectTime = GameManager.TimeSpanToString(_remainingCollectTime);
				if(!_isUnderAttack)
					ShowCoin();
			}
			else{
				_hasCoinsStored = false;
				HideCoin();
			}
		}
	}
	
	public void CollectCoins()
	{
		_hasCoinsStored = false;
	}
	
	public void LoadCoin(GameObject pCloneObject)
	{
		_cityCoinObj = Instantiate(pCloneObject, Vector3.zero, Quaternion.identity) as GameObject;
		_cityCoinObj.transform.parent = spawnPoint_Coin;
		_cityCoinObj.transform.localPosition = Vector3.zero;
		_cityCoinObj.transform.localRotation = Quaternion.identity;
		_cityCoinObj.transform.localScale = Vector3.one;
		_cityCoinObj.SetActive(false);
	}
	
	public void ShowCoin()
	{
		if(_cityCoinObj)
			_cityCoinObj.SetActive(true);
	}
	
	public void HideCoin()
	{
		if(_cityCoinObj)
			_cityCoinObj.SetActive(false);
	}
	
	public void ShowCitySparkles(BaseParticleEffect pSparkles)
	{
		pSparkles.transform.parent = spawnPoint_City;
		pSparkles.transform.localPosition = Vector3.zero;
		pSparkles.transform.localRotation = Quaternion.identity;
		pSparkles.transform.localScale = Vector3.one;
		pSparkles.gameObject.SetActive(true);
		pSparkles.Play();
	}
	
	public void LoadCity()
	{
		StartCoroutine(__LoadCity());
	}
	
	IEnumerator __LoadCity()
	{
		if(_cityObject != null){
			UnloadCity();
		}
		
		string strCityID = (cityID <10) ? "0"+ cityID.ToString() : cityID.ToString();
		int ulvl = _upgradeLevel + 1;
		string strUpgradeLevel = (ulvl < 10) ? "0" + ulvl.ToString() : ulvl.ToString();
		string resourcePath = "MapCities/City_"+ strCityID +"/MapCity_"+ strCityID +"_Upgrade_"+ strUpgradeLevel;
		
		// new loading code for asset bundles
		string platform = "iOS";
		string rootFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/ios/";
		string cityName = "MapCity_"+ strCityID;
		string cityUpgrade = "_Upgrade_"+ strUpgradeLevel;
		int assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion(cityName);
		
		string assetPath = "cities/";
		#if UNITY_ANDROID
			platform = "Android";
			rootFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/";
		#endif
			
		bool loadFromBinary = GameManager.BINARY_INCLUDED_CITY_IDS.Contains(cityID) || GameManager.BINARY_INCLUDED_CITY_IDS.Contains(cityID);
		if(loadFromBinary)
			assetPath = Application.streamingAssetsPath + "/AssetBundles/"+ platform +"/Cities/";
		else
			assetPath = rootFolder + "cities/";
		
		AssetBundleLoader cityAssetLoader = new AssetBundleLoader();
		StartCoroutine(cityAssetLoader.__LoadFromCacheAsync<UnityEngine.Object>(cityName, assetPath, assetVersion));
		while(!cityAssetLoader.IsAssetObjectReady){
			yield return new WaitForEndOfFrame();
		}
		
		GameObject cityPrefab = cityAssetLoader.assetBundle.Load(cityName+cityUpgrade, typeof(GameObject)) as GameObject;
		GameObject cityModel = Instantiate(cityPrefab) as GameObject;
		cityModel.transform.parent = spawnPoint_City;
		cityModel.transform.localPosition = Vector3.zero;
		cityModel.transform.localScale = Vector3.one;
		cityModel.transform.localRotation = Quaternion.identity;
		_cityObject = cityModel;
		
		if(_isLocked){
			MeshRenderer[] renderer = _cityObject.GetComponentsInChildren<MeshRenderer>();
			for(int i = 0; i < renderer.Length; i++){
				Material[] newMats = renderer[i].materials;
				for(int j = 0; j < newMats.Length; j++){
					newMats[j].color = new Color(0.70f, 0.70f, 0.70f, 1.00f);
				}
				renderer[i].materials = newMats;
			}
		}
		
		cityAssetLoader.UnloadAssets(false);
	}
	
	public void UnloadCity()
	{
		if(_cityObject != null)
		{
			Destroy(_cityObject);
			_cityObject = null;
		}
	}
	
	public void SetCallbackTarget(GameObject pTarget)
	{
		_myBtnMsg.target = pTarget;
	}
	
	public void SetUpgradeCompleteCallback(GameManager.EventCallback pCallback)
	{
		_onUpgradeCompleteCallback = pCallback;
	}
	
	public void SetUpgradeTime(DateTime pUpgradeTime)
	{
		_isUpgrading = true;
		_upgradeTime = pUpgradeTime;
		_strUpgradeTime = GameManager.DateTimeToString(pUpgradeTime);
		if(upgradeProgBar == null){
			GameObject newProgBar = Instantiate(Resources.Load("MetaMapProps/UpgradeProgressBar"), Vector3.zero, Quaternion.identity) as GameObject;
			newProgBar.transform.parent = spawnPoint_ProgBar;
			newProgBar.transform.localPosition = Vector3.zero;
			newProgBar.transform.localRotation = Quaternion.identity;
			newProgBar.transform.localScale = Vector3.one;
			upgradeProgBar = newProgBar.GetComponent<UISlider>();
			lblUpgradeTimeLeft = GameManager.FindChildGameObject(newProgBar, "Label_UpgradeTimeLeft").GetComponent<UILabel>();
			GameManager.SetLayerRecursively(newProgBar, LayerMask.NameToLayer(GlobalGUIValues.LAYER_META_MAP));
		}
		lblUpgradeTimeLeft.enabled = true;
		_hasCoinsStored = false;
		if(_cityCoinObj){
			_cityCoinObj.SetActive(false);
		}
	}
	
	public void HideUpgradeTime()
	{
		if(upgradeProgBar){
			Destroy(upgradeProgBar);
		}
	}
	
	public void UpgradeCity()
	{	
		_upgradeLevel++;
		
		LoadCity();
		
		if(upgradeProgBar != null){
			Destroy(upgradeProgBar.gameObject);
			upgradeProgBar = null;
		}
		
		_upgradeTime = GameManager.Instance.netSyncClock.NowTime;
		
		if(_onUpgradeCompleteCallback != null)
			_onUpgradeCompleteCallback(cityID);
	}
	
	public void LockCity()
	{
		_isLocked = true;
		_curLockIcon = Instantiate(Resources.Load("MetaMapProps/LockIcon")) as GameObject;
		_curLockIcon.transform.parent = gameObject.transform;
		_curLockIcon.transform.localEulerAngles = Vector3.zero;
		_curLockIcon.transform.localScale = Vector3.one;
		_curLockIcon.transform.localPosition = Vector3.zero;
		GameManager.SetLayerRecursively(_curLockIcon, LayerMask.NameToLayer(GlobalGUIValues.LAYER_META_MAP));
	}
	
	public void UnlockCity()
	{
		_isLocked = false;
		if(_curLockIcon != null){
			Destroy(_curLockIcon);
		}
	}
	
	public void ShowAttackingDragon(float pSpawnDelay)
	{
		StartCoroutine(__ShowAttackingDragon(pSpawnDelay));
	}
	
	IEnumerator __ShowAttackingDragon(float pSpawnDelay)
	{
		_isUnderAttack = true;
		yield return new WaitForSeconds(pSpawnDelay); // delay a bit to nicely separate animations
		HideCoin();
		_curCityFire =  Instantiate(Resources.Load("Props/Prop_CityFirePillar")) as GameObject;
		_curCityFire.transform.parent = spawnPoint_City;
		_curCityFire.transform.localScale = Vector3.one * 2;
		_curCityFire.transform.localPosition = Vector3.zero;
		_curCityFire.transform.localRotation = Quaternion.identity;
			
		// pick a non-boss character of this level to represent the dragon
		// and spawn it in the meta map
		LevelDetails lvlDetails = GameManager.Instance.GetLevelDetails(cityID);
		List<int> enemyIDs = new List<int>(lvlDetails.GetAllCharIDsInLevel());
		int chosenID = -1;
		CharacterData enemyData = null;
		for(int i = 0; i < enemyIDs.Count; ){
			enemyData = GameManager.Instance.GetCharacterData(enemyIDs[i]);
			if(enemyData.displayCharName.Contains("Boss"))
				enemyIDs.RemoveAt(i);
			else
				i++;
		}
		
		chosenID = enemyIDs[UnityEngine.Random.Range(0, enemyIDs.Count)];
		enemyData = GameManager.Instance.GetCharacterData(chosenID);
		GameManager.Instance.SpawnCharacterForMenu(enemyData, spawnPoint_Dragon, Quaternion.identity, Vector3.one * 0.0035f, _SetAttackingDragon);
	}
	
	void _SetAttackingDragon(BaseCharacter pCharacter)
	{
		if(this == null)
		{
			// we can assume that the city which formerly contained this dragon is no longer present/viewing
			// ...so we destroy this decendant instance/obj to prevent a dangling/ghost model
			Destroy(pCharacter.gameObject);
			return;
		}
		
		_curDragonObj = pCharacter.gameObject;
		_curDragonAnim = _curDragonObj.GetComponentInChildren<Animation>();
		GameManager.SetLayerRecursively(_curDragonObj, LayerMask.NameToLayer(GlobalGUIValues.LAYER_META_MAP));
		_curDragonObj.transform.localPosition = new Vector3(1.0f, 1.0f, -1.0f);
		_curDragonObj.transform.localEulerAngles = new Vector3(0.0f, 330.0f, 0.0f);
		
		_curDragonAnim["Idle"].wrapMode = WrapMode.Loop;
		_curDragonAnim["Idle"].time = UnityEngine.Random.Range(0f, _curDragonAnim["Idle"].length);
		_curDragonAnim.Play("Idle");
		
		Collider[] enemyCols = pCharacter.gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider col in enemyCols){
			col.enabled = false;
		}
		
		StopCoroutine("__RunDragonAttackAnims");
		StartCoroutine("__RunDragonAttackAnims");
	}
	
	public void HideAttackingDragon()
	{
		StopCoroutine("__RunDragonAttackAnims");
		if(_curDragonObj != null){
			Destroy(_curDragonObj);
		}
	}
	
	IEnumerator __RunDragonAttackAnims()
	{
		if(_curDragonAnim != null){
			float randDelay = UnityEngine.Random.Range(8f, 16f);
			float randY = UnityEngine.Random.Range(0f, 360f);
			float curDelta = 0.0f;
			spawnPoint_Dragon.transform.localEulerAngles = new Vector3(0f, randY, 0f);
			while(true){
				curDelta = Time.deltaTime;
				randDelay -= curDelta;
				if(randDelay <= 0f){
					_curDragonAnim.CrossFade("Shoot");
					yield return new WaitForSeconds(_curDragonAnim["Shoot"].length * 0.8f);
					_curDragonAnim.CrossFade("Idle", _curDragonAnim["Shoot"].length * 0.2f);
					randDelay = UnityEngine.Random.Range(8f, 16f);
				}
				
				spawnPoint_Dragon.transform.localEulerAngles += Vector3.up * 30f * curDelta;
				yield return new WaitForEndOfFrame();
			}
		}
		else{
			yield return new WaitForEndOfFrame();
		}
    }
	
	public void ShowHeroes(List<PlayerController> pHeroes)
	{
		for(int i = 0; i < pHeroes.Count; i++){
			pHeroes[i].transform.parent = spawnPoint_Hero;
			pHeroes[i].transform.localPosition = HERO_SPAWN_OFFSETS[i];
			pHeroes[i].transform.localEulerAngles = new Vector3(20f, 50f, 20f);
			pHeroes[i].transform.localScale = Vector3.one * 0.0001f;
			HOTween.To(pHeroes[i].transform, 0.25f, new TweenParms().Prop("localScale", Vector3.one));
			pHeroes[i].gameObject.SetActive(true);
		}
	}
}
