using UnityEngine;
using HOTween = Holoville.HOTween.HOTween;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class MetaMapInterface: MonoBehaviour
{
	public static float CENTERIZE_TWEEN_TIME = 0.75f;
	
	public Camera metaMapCam;
	public Transform metaMapSpawnPoint;
	
	public UISprite[] icoPartyMembers;
	public UILabel lblAchievementsToPassIn;
	public UISprite icoNotificationCircle;
	
	public float minZoom = 5;
	public float maxZoom = 10;
	public float inertiaPanDampening = 0.8f;
	public float minInertiaPanVelocity = 0.05f;
	public float minTurnAngleLimit = -30;
	public float maxTurnAngleLimit = 30;
	
	public float perspectiveZoomSpeed = 0.05f;
	public float orthoZoomSpeed = 0.5f;
	
	public List<MetaMapCity> cityContainers;
	
	public ButtonGlitter cityGlitterParticles;
	
	public bool IsMetaMapLoaded
	{
		get{
			return _isInited;
		}
	}
	
	
	private bool _isInited = false;
	private bool _isLoadingZone = false;
	private bool _isDragging = false;
	private bool _isAutoPanning = false;
	private bool _isInertiaPanning = false;
	
	private bool _isAtMinZoom = false;
	private bool _isAtMaxZoom = false;
	
	private bool _isTutorialShowing = false;
	
	private bool _isAllHeroesLoaded = false;
	
	private float _originAngle = 0;
	
	private float _curZoomDist = 0;//track how far we've zoomed in or out
	
	private int _partyMemberCount = 0;
	
	private Vector3 _cursorDownPos = Vector3.zero;
	private Vector3 _curPanVelocity = Vector3.zero;
	
	private GameObject _curCityInfoPopup;
	
	private GameObject _tutorialPanel;
	private UITexture _tutorialArrowTexture;
	
	private Plane _curGroundPlane;
	
	private List<PlayerController> _curHeroes;
	
	private BoxCollider _boundsCollider;
	
	private GameObject _zoneEnvironObj;
	
	public void OnPlayLevelCallback( int pCityID )
	{
		HideCityInfoPopup();
		GameManager.Instance.gameRoundData.curLevelDetails = GameManager.Instance.GetLevelDetails(pCityID);
		LevelDetails pLevelDetails = GameManager.Instance.gameRoundData.curLevelDetails;
		MenuManager.Instance.DisplayLevelStartWindow( pLevelDetails, false );
	}
	
	public void OnCityUpgrade( int pCityID )
	{
		System.DateTime newDT = new System.DateTime();
		
		int curCityLevel = GameManager.Instance.playerData.CityUpgradeLevel[ pCityID - 1 ];
		
		MetaMapCity metaMapCity = GetMetaMapCity(pCityID);
		LevelUpgradeData citydata = metaMapCity.CityUpgradeData;
		
		int curCost = (int)citydata.upgradeCost[ curCityLevel + 1 ];
		
		if( GameManager.Instance.SpendHardCash( curCost ) )
		{
			if( citydata.upgradeDelivery[ curCityLevel + 1 ] > 0 )
			{//If there is a set upgrade time...
				newDT = GameManager.Instance.netSyncClock.NowTime + new System.TimeSpan( 0, (int)citydata.upgradeDelivery[ curCityLevel + 1 ], 0);
				GameManager.Instance.playerData.SaveCityUpgradeTime(pCityID, GameManager.DateTimeToString(newDT));
				metaMapCity.SetUpgradeTime( newDT );
			}else{//Else, instantly upgrade the city..
				newDT = GameManager.Instance.netSyncClock.NowTime;
				GameManager.Instance.playerData.SaveCityUpgradeTime(pCityID, GameManager.DateTimeToString(GameManager.Instance.netSyncClock.NowTime));
				metaMapCity.UpgradeCity();
			}
			
			AchievementManager.Instance.TrackAction(AchievementActionType.CityUpgrade, pCityID, 1);
			
			CalculateAchievementsReady();
			HideCityInfoPopup();
		}
	}
	
	public void OnInstantUpgradeCity( int pCityID )
	{
		System.DateTime newDT = new System.DateTime();		
		MetaMapCity metaMapCity = GetMetaMapCity(pCityID);
		LevelUpgradeData citydata = metaMapCity.CityUpgradeData;
		int curCityLevel = GameManager.Instance.playerData.CityUpgradeLevel[ pCityID - 1 ];
		
		float curCost = citydata.upgradeCost[ curCityLevel + 1 ];
		if( GameManager.Instance.SpendHardCash( (int)curCost ) )
		{
			metaMapCity.SetUpgradeTime( GameManager.Instance.netSyncClock.NowTime );
			HideCityInfoPopup();
		}
		
	}
	
	public void OnCityUpgradeComplete( int pCityID )
	{
	}
	
	public void BtnAction_OpenAchievements( float[] pParams )
	{
		MenuManager.Instance.DisplayAchievementsWindow();
	}
	
	public void BtnAction_CloseInfoPopup( float[] pParams )
	{
		HideCityInfoPopup();
	}
	
	public void BtnAction_PlayLevel( float[] pParams )
	{
		int pCityID = (int)pParams[0];
		
		HideCityInfoPopup();
		GameManager.Instance.gameRoundData.curLevelDetails = GameManager.Instance.GetLevelDetails(pCityID);
		LevelDetails pLevelDetails = GameManager.Instance.gameRoundData.curLevelDetails;
		MenuManager.Instance.DisplayLevelStartWindow( pLevelDetails, false );
	}
	
	public void BtnAction_CharUpgradeMenu( float[] pParams )
	{
		int index = (int)pParams[ 0 ];
		int charID = GameManager.Instance.playerData.PartyMemberIDs[ index ];
		
		LevelStartWindow curLevelStartWindow = FindObjectOfType<LevelStartWindow>();
		if( curLevelStartWindow != null )
		{
			curLevelStartWindow.BtnAction_CloseWindow();
			AdManager.Instance.HideBanner();
		}
	
		if( charID > -1 )
		{
			MenuManager.Instance.DisplayUpgradesMenu( charID );
		}else{
			MenuManager.Instance.DisplayHeroMenu();
		}
	}
	
	public void BtnAction_CharMenu()
	{
		MenuManager.Instance.DisplayHeroMenu();
	}
	
	public void BtnAction_GameTitle()
	{
		MenuManager.Instance.DisplayGameTitleMenu();
		
		GameTitleInterface lTitle = FindObjectOfType<GameTitleInterface>();
		lTitle.HideLoadingText();
	}
	
	public void Initialize()
	{
		StartCoroutine(__Initialize());
	}
	
	private IEnumerator __Initialize()
	{
		//CLEANUP OLD CHARACTER
		BaseCharacter[] oldCharacters = FindObjectsOfType<BaseCharacter>();
		for( int i = 0; i < oldCharacters.Length; i++ )
		{
			Destroy( oldCharacters[ i ].gameObject );
		}
		
		while( !GameManager.Instance.IsGameDataLoaded )
		{
			yield return new WaitForEndOfFrame();
		}
		
		metaMapCam.transform.position = new Vector3( metaMapCam.transform.position.x, maxZoom, metaMapCam.transform.position.z);
		
		LoadZone(1, GameManager.Instance.playerData.LoadLastCityPlayed());
		
		int[] ids = GameManager.Instance.playerData.PartyMemberIDs;
		
		for( int i = 0; i < icoPartyMembers.Length; i++ )
		{
			if( ids[i] > 0 )
			{
				CharacterData cData = GameManager.Instance.GetCharacterData(ids[i]);
				if( cData != null )
				{
					icoPartyMembers[i].spriteName = "Mugshot_" + cData.internalCharName.Replace(" ", string.Empty);
				}else{
					icoPartyMembers[i].spriteName = "Mugshot_Unknown";
				}
			}else{
				icoPartyMembers[i].spriteName = "Mugshot_Unknown";
			}
		}
		
		if( GameManager.Instance.playerData.IsMetaMapTutorialStepComplete == false )
		{
			ShowTutorialStep();
		}else{
			_isTutorialShowing = false;
		}
		
		CalculateAchievementsReady();
		
		AdManager.Instance.HideBanner();
		
		GameManager.Instance.DailyLoginBonusCheck();
		
		_isAtMaxZoom = true;
	}
	
	public void OnDisable()
	{
		if( _zoneEnvironObj )
		{
			Destroy(_zoneEnvironObj);
		}
		
		HideCityInfoPopup();
		
		Resources.UnloadUnusedAssets();
	}
	
	public void LoadZone( int pZoneID, int pCityID = -1 )
	{
		StartCoroutine(__LoadZone(pZoneID, pCityID));
	}
	
	private IEnumerator __LoadZone( int pZoneID, int pCityID )
	{
		string platform = "iOS";
		string baseRemoteURL = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/ios/";
		string assetName = "MetaMap_Zone_" + pZoneID.ToString();
		int assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion(assetName);
		string assetPath = "ZoneEnvironment/";
		
		AssetBundleLoader charAssetLoader = new AssetBundleLoader();
		
#if UNITY_ANDROID
		platform = "Android";
		baseRemoteURL = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/";
#endif
		
		bool loadFromBinary = GameManager.BINARY_INCLUDED_ZONE_ENVIRONS.Contains(pZoneID) || GameManager.BINARY_INCLUDED_ZONE_ENVIRONS.Contains(pZoneID);
		
		if( loadFromBinary )
		{
			assetPath = Application.streamingAssetsPath + "/AssetBundles/" + platform + "/ZoneEnvironment/";
			
		}else{//Else, load it from the remote location
			assetPath = baseRemoteURL + "zone_environment/";
		}
		
		AssetBundleLoader zoneLoader = new AssetBundleLoader();
		StartCoroutine(zoneLoader.__LoadFromCacheAsync<GameObject>(assetName, assetPath, assetVersion));
		
		while(!zoneLoader.IsAssetObjectReady)
		{
			yield return new WaitForEndOfFrame();
		}
		
		_zoneEnvironObj = Instantiate(zoneLoader.asset, Vector3.zero, Quaternion.identity) as GameObject;
		_zoneEnvironObj.transform.localScale = Vector3.one * 0.1f;
		_zoneEnvironObj.transform.parent = metaMapSpawnPoint;
		_zoneEnvironObj.transform.localRotation = Quaternion.identity;
		_zoneEnvironObj.transform.localPosition = Vector3.zero;
		
		zoneLoader.UnloadAssets(false);
		
		cityContainers = new List<MetaMapCity>( _zoneEnvironObj.gameObject.GetComponentsInChildren<MetaMapCity>() );
		
		GameObject coinPrefab = Resources.Load<GameObject>("MetaMapProps/CityCoin");
		
		int cityID = 0;
		int cityMasteryLevel = 0;
		int cityUpgradeLevel = 0;
		string upgradeTime = string.Empty;
		string lastCollectTime = string.Empty;
		for( int i = 0; i < cityContainers.Count; i++)
		{
			cityID = cityContainers[i].cityID;
			cityUpgradeLevel = GameManager.Instance.playerData.CityUpgradeLevel[ cityID - 1 ];
			cityMasteryLevel = GameManager.Instance.playerData.CityMasteryLevel[ cityID - 1 ];
			upgradeTime = GameManager.Instance.playerData.LoadCityUpgradeTime( cityID );
			lastCollectTime = GameManager.Instance.playerData.LoadCityLastCollectTime( cityID );
			
			cityContainers[i].Initialize(upgradeTime, lastCollectTime, cityUpgradeLevel, cityMasteryLevel);
			cityContainers[i].LoadCity();
			
			if( cityMasteryLevel > 0 )
			{
				cityContainers[i].LoadCoin(coinPrefab);
			}
		}
		
		int focalCityID = pCityID > 0 ? pCityID : (pCityID == -1 ? cityContainers[0].cityID : cityContainers[cityContainers.Count-1].cityID );
		MetaMapCity focalCity = GetMetaMapCity(focalCityID);
		MetaMapCity highestCity = GetMetaMapCity(GameManager.Instance.playerData.PlayerLevel);
		
		CenterOnPosition(GameObject.Find("CameraFocalPoint").transform.position, false);
		
		yield return new WaitForSeconds(0.75f);
		
		//SPAWN HEROES HERE
		_curHeroes = new List<PlayerController>(0);
		_partyMemberCount = 0;
		_isAllHeroesLoaded = false;
		
		CharacterData cData = null;
		
		for( int i = 0; i < GameManager.Instance.playerData.PartyMemberIDs.Length; i++ )
		{
			if( GameManager.Instance.playerData.PartyMemberIDs[i] > -1 )
			{
				cData = GameManager.Instance.GetCharacterData( GameManager.Instance.playerData.PartyMemberIDs[i]);
				GameManager.Instance.SpawnCharacterForMenu(cData, null , Quaternion.identity, Vector3.zero * 0.0001f, _SetHero);
				_partyMemberCount++;
			}
		}
		
		GameObject boundsObj = GameManager.FindRecursively( _zoneEnvironObj, "ZoneBounds" );
		
		if( boundsObj )
		{
			_boundsCollider = boundsObj.GetComponent<BoxCollider>();
		}
		
		_isInited = true;
		
		while(!_isAllHeroesLoaded)
		{
			yield return new WaitForEndOfFrame();
		}
		
		focalCity.ShowHeroes(_curHeroes);
		
		for( int i = 0; i < _curHeroes.Count; i++ )
		{
			_curHeroes[i].PlayMenuIdleAnim();
		}
		
		if( highestCity && highestCity.StarMastery < 1 )
		{
			highestCity.ShowCitySparkles( cityGlitterParticles );
		
		}
	}
	
	//Only update this script if the map has been loaded
	private void Update()
	{
		if(!_isInited || _isLoadingZone )
		{
			return;
		}
		
		if (Input.GetMouseButtonUp(0) && Application.platform == RuntimePlatform.OSXEditor )
		{
			if( _isAutoPanning )
			{
				HOTween.Kill(metaMapCam.transform);
				_isAutoPanning = false;
			}
			
			RaycastHit mHit;
			if (Physics.Raycast(GameManager.Instance.nguiCam.ScreenPointToRay(Input.mousePosition), out mHit, 100.0f, 1 << LayerMask.NameToLayer(GlobalGUIValues.LAYER_NGUI_UI) ) )
			{//Hit UI
			
			}else if (Physics.Raycast(metaMapCam.ScreenPointToRay(Input.mousePosition), out mHit, 100.0f, 1 << LayerMask.NameToLayer(GlobalGUIValues.LAYER_META_MAP_CITY) ) )
			{
				SelectCity( mHit.collider.gameObject.GetComponent<MetaMapCity>() );
			}else{
				HideCityInfoPopup();
			}
		}
		
		if( Input.GetMouseButton(0) && Application.platform == RuntimePlatform.OSXEditor || Input.touchCount == 1)
		{
			if( ( Input.GetMouseButton(0) && Application.platform == RuntimePlatform.OSXEditor ) || Input.touches[ 0 ].phase == TouchPhase.Moved )//Mouse Start Drag
			{
				Ray mRay = metaMapCam.ScreenPointToRay( Input.mousePosition );
				
				if( _isDragging )
				{
					float rayDist;
					bool plDraggingCheck = true;
					_curGroundPlane.Raycast (mRay, out rayDist);
					
					Vector3 mp = mRay.GetPoint (rayDist);
					_curPanVelocity = (_cursorDownPos - mp);
					metaMapCam.transform.position = _LimitPanGoalPos( metaMapCam.transform.position + _curPanVelocity );
					
				}else{
					RaycastHit mHit;
					float rayDist;
					Vector3 planeOriginPoint = Vector3.zero;
					
					
					if (Physics.Raycast(GameManager.Instance.nguiCam.ScreenPointToRay( Input.mousePosition ), out mHit, 100.0f, 1 << LayerMask.NameToLayer(GlobalGUIValues.LAYER_NGUI_UI) ) )
					{//Hit the header button...
					}else if(Physics.Raycast (mRay, out mHit, 100.0f, 1 << LayerMask.NameToLayer(GlobalGUIValues.LAYER_META_MAP) ) )
					{
						planeOriginPoint = mHit.point;
					
						if( _isAutoPanning )
						{
							HOTween.Kill(metaMapCam.transform);
							_isAutoPanning = false;
						}
						
						HideCityInfoPopup();
						
						_curGroundPlane = new Plane(new Vector3(0, 1, 0), planeOriginPoint);
						
						_curGroundPlane.Raycast (mRay, out rayDist);
						_cursorDownPos = mRay.GetPoint(rayDist);
						
						_isDragging = true;
						_isInertiaPanning = false;
					}
				}
				
			}else if( Input.touches[ 0 ].phase == TouchPhase.Ended || Input.touches[ 0 ].phase == TouchPhase.Canceled )//Mouse released
			{
				if( _isDragging )
				{
					_isInertiaPanning = true;
					_isDragging = false;
				}else{
					if( ! _isDragging && ! _isInertiaPanning )
					{
						if( _isAutoPanning )
						{
							HOTween.Kill(metaMapCam.transform);
							_isAutoPanning = false;
						}
						
						RaycastHit mHit;
						if (Physics.Raycast(GameManager.Instance.nguiCam.ScreenPointToRay( Input.mousePosition ), out mHit, 100.0f, 1 << LayerMask.NameToLayer(GlobalGUIValues.LAYER_NGUI_UI) ) )
						{//Hit UI
						
						}else if (Physics.Raycast(metaMapCam.ScreenPointToRay(Input.mousePosition), out mHit, 100.0f, 1 << LayerMask.NameToLayer(GlobalGUIValues.LAYER_META_MAP_CITY) ) )
						{
							SelectCity( mHit.collider.gameObject.GetComponent<MetaMapCity>() );
						}else{
							HideCityInfoPopup();
						}
					}	
				}
				
			}else if( Input.touches[ 0 ].phase == TouchPhase.Began || Input.touches[ 0 ].phase == TouchPhase.Stationary )
			{
				_isDragging = false;
				_isInertiaPanning = false;
				
				if( _isAutoPanning )
				{
					HOTween.Kill(metaMapCam.transform);
					_isAutoPanning = false;
				}
			}
			
		}else{
			_isDragging = false;
		}
		
		if( _isInertiaPanning )
		{
			metaMapCam.transform.position = _LimitPanGoalPos( metaMapCam.transform.position + _curPanVelocity );
			_curPanVelocity *= inertiaPanDampening;
			
			if( Mathf.Abs(_curPanVelocity.x) <= minInertiaPanVelocity  &&  Mathf.Abs(_curPanVelocity.y) <= minInertiaPanVelocity && Mathf.Abs(_curPanVelocity.z) <= minInertiaPanVelocity )
			{
				_curPanVelocity = Vector3.zero;
				_isInertiaPanning = false;
			}
		}
		
		if (Input.touchCount == 2)
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
			
			// ... change the orthographic size based on the change in distance between the touches.
			if( metaMapCam.isOrthoGraphic )
			{
				metaMapCam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				metaMapCam.orthographicSize = Mathf.Max(metaMapCam.orthographicSize, 0.1f);
			}else{
				
				float deltaChange = deltaMagnitudeDiff * perspectiveZoomSpeed;
				Vector3 goalPos = metaMapCam.transform.position + -metaMapCam.transform.forward * deltaChange;
				_curZoomDist += deltaChange;
				
				goalPos = _LimitPanGoalPos(goalPos);
				if( goalPos.y > minZoom && deltaChange < 0 )
				{
					metaMapCam.transform.position = goalPos;	
				}else if( goalPos.y < maxZoom && deltaChange > 0 )
				{
					metaMapCam.transform.position = goalPos;	
				}
			}
			
		}
		
	}
	
	private Vector3 _LimitPanGoalPos(Vector3 pGoalPos)
	{
		if( pGoalPos.x > _boundsCollider.transform.position.x + _boundsCollider.bounds.extents.x )
		{
			pGoalPos.x = _boundsCollider.transform.position.x + _boundsCollider.bounds.extents.x;
		}
		
		if( pGoalPos.x < _boundsCollider.transform.position.x - _boundsCollider.bounds.extents.x )
		{
			pGoalPos.x = _boundsCollider.transform.position.x - _boundsCollider.bounds.extents.x;
		}
		
		if( pGoalPos.z > _boundsCollider.transform.position.z + _boundsCollider.bounds.extents.z )
		{
			pGoalPos.z = _boundsCollider.transform.position.z + _boundsCollider.bounds.extents.z;
		}
		
		if( pGoalPos.z < _boundsCollider.transform.position.z - _boundsCollider.bounds.extents.z )
		{
			pGoalPos.z = _boundsCollider.transform.position.z - _boundsCollider.bounds.extents.z;
		}
		
		return pGoalPos;
	}
	
	private void _SetHero( BaseCharacter pCharacter )
	{
		if( this == null )
		{
			Destroy( pCharacter.gameObject );
			return;
		}
		
		HOTween.Kill(pCharacter.gameObject.transform);
		
		Collider[] c = pCharacter.gameObject.GetComponentsInChildren<Collider>();
		for( int i = 0; i < c.Length; i ++)
		{
			c[i].enabled = false;
		}
		
		UISprite[] s = pCharacter.gameObject.GetComponentsInChildren<UISprite>();
		for( int i = 0; i < s.Length; i ++)
		{
			s[i].enabled = false;
		}
		
		ParticleSystem[] p = pCharacter.gameObject.GetComponentsInChildren<ParticleSystem>();
		for( int i = 0; i < p.Length; i ++)
		{
			p[i].gameObject.SetActive(false);
		}
		
		pCharacter.transform.localPosition = Vector3.zero;
		pCharacter.transform.localEulerAngles = new Vector3(20, 50, 20);
		pCharacter.transform.localScale = Vector3.one * 0.001f;
		pCharacter.gameObject.SetActive(false);
		
		GameManager.SetLayerRecursively(pCharacter.gameObject, LayerMask.NameToLayer(GlobalGUIValues.LAYER_META_MAP));
		
		_curHeroes.Add( pCharacter as PlayerController );
		
		if( _curHeroes.Count == _partyMemberCount )
		{
			_isAllHeroesLoaded = true;
		}
		
		pCharacter.PlayIdleAnim();
	}
	
	public void ShowTutorialStep()
	{
		GameObject mPanel = Instantiate( Resources.Load("TutorialObjects/Tutorial_Part3_Step0") ) as GameObject;
		mPanel.transform.parent = MenuManager.Instance.uiPanelSpawnRoot.transform;
		mPanel.transform.localPosition = Vector3.zero;
		mPanel.transform.localScale = Vector3.one;
		
		GameObject arrowObj = GameObject.Find("MetaMapTutorialArrow");
		
		UITexture arrowTexture = arrowObj.GetComponent<UITexture>();
		arrowTexture.enabled = true;
		
		_tutorialArrowTexture = arrowTexture;
		
		_tutorialPanel = mPanel;
		
		_isTutorialShowing = true;
	}
	
	public void HideTutorialStep()
	{
		Destroy( _tutorialPanel );
		_tutorialPanel = null;
		
		_tutorialArrowTexture.enabled = false;
		GameManager.Instance.playerData.SetMetapMapTutorialAsFinished();
		
		_isTutorialShowing = false;
	}
	
	public void CalculateAchievementsReady()
	{
		int acReadyToPassIn = 0;
		for( int i = 0; i < GameManager.Instance._achievementsList.Count; i++)
		{
			if( GameManager.Instance.playerData.LoadPlayerAchievementStatus( i ) == AchievementStatus.ReadyToPassIn )
			{
				acReadyToPassIn ++;
			}
		}
		
		
		if( acReadyToPassIn > 0 )
		{
			lblAchievementsToPassIn.text = acReadyToPassIn.ToString();
			icoNotificationCircle.enabled = true;
		}else{
			lblAchievementsToPassIn.text = string.Empty;
			icoNotificationCircle.enabled = false;
		}
	}
	
	public void SelectCity( MetaMapCity pCity )
	{
		if( pCity == null )
		{//Do not bother with null cities...
			return;
		}
		
		MenuManager.Instance.BloopObject(pCity.gameObject);
		
		int cityID = pCity.cityID;
		int masteryLevel = GameManager.Instance.playerData.CityMasteryLevel[ cityID - 1 ];
		bool underAttack = GameManager.Instance.playerData.LoadCityIsUnderAttack(cityID);
		bool canAccess = false;
		
		if( masteryLevel > -1 )
		{
			if( ! underAttack )
			{
				if( ! CollectCityCoins(cityID) )
				{
					DisplayCityInfoPopup( cityID );
					canAccess = true;
				}
			}else{
				DisplayCityInfoPopup( cityID );
				canAccess = true;
			}
			
			if( canAccess )
			{
				CenterOnPosition( pCity.transform.position, true );
				
				int lastCityPlayed = GameManager.Instance.playerData.LoadLastCityPlayed();
				if( lastCityPlayed != cityID )
				{
					GameManager.Instance.playerData.SaveLastCityPlayed( cityID );
					
					MetaMapCity metaMapCity = GetMetaMapCity(cityID);
					metaMapCity.ShowHeroes(_curHeroes);				
				}
			}
		}else{
			DisplayCityInfoPopup( cityID );
			CenterOnPosition( pCity.transform.position, true );
		}
	}
	
	public void CenterOnPosition( Vector3 pPosition, bool pZoomOnCity = false)
	{
		Vector3 origin = metaMapCam.transform.position;
		
		if( pZoomOnCity )
		{
			origin.y = minZoom;
		}
		
		Vector3 dest = pPosition;
		Vector3 dir = -metaMapCam.transform.forward;
		
		Vector3 result = Vector3.zero;
		
		Plane plane = new Plane(Vector3.up, pPosition);
		Ray mRay = new Ray(origin, metaMapCam.transform.forward);
		float focalZ = 0;
		
		plane.Raycast(mRay, out focalZ);
		
		mRay = new Ray(dest, dir);
		result = mRay.GetPoint(focalZ);
		
		HOTween.To(metaMapCam.transform, CENTERIZE_TWEEN_TIME, new Holoville.HOTween.TweenParms().Prop("position", result).Ease(Holoville.HOTween.EaseType.EaseOutQuad).OnComplete( () => {
		
			_isAutoPanning = false;
		}));
		_isAutoPanning = true;
	}
	
	public MetaMapCity GetMetaMapCity( int pLevelID)
	{
		return cityContainers.Find(element => element.cityID == pLevelID );
	}
	
	public void DisplayCityInfoPopup( int pLevelID )
	{
		int cityIndex = pLevelID - 1;
	
		HideCityInfoPopup();
		
		GameManager.Instance.gameRoundData.curLevelDetails = GameManager.Instance.GetLevelDetails(pLevelID);
		LevelDetails pLevelDetails = GameManager.Instance.gameRoundData.curLevelDetails;
		
		
		int cityUpgradeLevel = GameManager.Instance.playerData.CityUpgradeLevel[ cityIndex ];
		int cityMasteryLevel = GameManager.Instance.playerData.CityMasteryLevel[ cityIndex ];
		
		_curCityInfoPopup = MenuManager.Instance.DisplayCityInfoPopup( pLevelDetails, GetMetaMapCity(pLevelID), new GameManager.EventCallback( OnPlayLevelCallback ), new GameManager.EventCallback( OnCityUpgrade ), new GameManager.EventCallback( OnInstantUpgradeCity ) );
	}
	
	public void HideCityInfoPopup( )
	{
		Destroy( _curCityInfoPopup );
		
		if( _isTutorialShowing )
		{
			HideTutorialStep();
		}
		
		Resources.UnloadUnusedAssets();
		
		_curCityInfoPopup = null;
	}
	
	public bool CollectCityCoins( int pCityID )
	{
		bool hasMastery = GameManager.Instance.playerData.CityMasteryLevel[ pCityID - 1 ] >= 1;
		
		if( ! hasMastery )
		{
			return false;
		}
		
		string lastCollectTime = GameManager.Instance.playerData.LoadCityLastCollectTime( pCityID );
		if( lastCollectTime == "N/A" )
		{
			lastCollectTime = GameManager.DateTimeToString( GameManager.Instance.netSyncClock.NowTime );
		}
		
		GameObject cityObj = GetMetaMapCity( pCityID ).gameObject;
		
		System.TimeSpan elapsedTime;
		System.TimeSpan untilAccessTime;
		bool canCollect = false;
		
		
		MetaMapCity city = GetMetaMapCity(pCityID);
		
		if( city.IsUpgrading )
		{
			canCollect = false;
		}else{
			if( city.HasCoinsStored )
			{
				canCollect = true;
			}else{
				canCollect = false;
			}
		}
		
		if( ! canCollect )
		{
			return false;
		}
		
		System.DateTime lastDT = GameManager.StringToDateTime( lastCollectTime );
		System.DateTime nowDT = GameManager.Instance.netSyncClock.NowTime;
		elapsedTime = nowDT - lastDT;
		
		untilAccessTime = ( new System.TimeSpan(0,0,0,0, (int)(city.CurrentCoinProductionTime * 1000) )) - (GameManager.Instance.netSyncClock.NowTime - lastDT);
		
		bool coinsCollected = false;
		if( (float)elapsedTime.TotalSeconds > city.CurrentCoinProductionTime )
		{//Collect the coins...
			float regenVal = 0;
			float totalAmount = 0;
			city.CollectCoins();
			
			
			totalAmount = city.CurrentCoinRate * (float)elapsedTime.TotalSeconds;
		
			if( totalAmount > city.CurrentCoinMax )
			{
				totalAmount = city.CurrentCoinMax;
			}
			
			GameManager.Instance.AwardSoftCash( (int)totalAmount );
			
			Vector3 sPoint = metaMapCam.WorldToScreenPoint( city.spawnPoint_Coin.transform.position );
			Vector3 rayPoint = GameManager.Instance.nguiCam.ScreenToWorldPoint( sPoint );
			
			MenuManager.Instance.DisplayFloatingLabel( (int)totalAmount, Color.yellow, rayPoint, 1.5f, Screen.height / 4f );
			
			GameManager.Instance.playerData.SaveCityLastCollectTime(pCityID, nowDT);
			
			ParticleManager.Instance.LoadParticleFromResources("Gold_Collect", cityObj.transform.position, LayerMask.NameToLayer(GlobalGUIValues.LAYER_META_MAP) ,0);
			coinsCollected = true;
		}
		
		return coinsCollected;
	}
}
