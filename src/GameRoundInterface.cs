/*
 * Runs the heads-up display and player input for a battle round. Initialize binds it to the
 * scene's GameRoundControl and registers the round start, score and round-over callbacks. Button
 * taps for charging, shooting, blitz and sabotage boosts go to the selected hero or to the round
 * control. Each frame, Update turns touches or the mouse into OnDown, OnDrag and OnUp, which
 * select and drag heroes, collect gold drops or aim a blitz. The selected hero in _curPlayerTarget
 * is shared state read by the charge bar, the weapon cooldown icon and the trajectory preview.
 * When the round ends, a coroutine shows a win or loss label and then passes a RoundOverDetails to
 * the GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using P31RestKit;

public class GameRoundInterface : MonoBehaviour
{
	/// <summary>
	/// Seconds of unpaused time __CountdownBlitzCooldown counts before a blitz can be armed again.
	/// </summary>
	public const float BLITZ_COOLDOWN = 30f;

	public 	UILabel 		lblScore;
	public	GameObject 		sabotageScrollView;
	public	UISabotageConsumeButton[] 		btnSabotages;
	public	GameObject 	btnSabotageToggle;
	public	UILabel			lblChargeBarAction;
	public	UISprite 	icoBlitzCountdown;
	public 	UISprite	icoWeaponCountdown;
	public	UISprite[]	chargeBarUnits;
	public	ParticleSystem	chargeBarParticleSystem;
	public	GameObject	trajectoryPointPrefeb;
	/// <summary>
	/// Size of the trajectory dot pool built once in Initialize; ShowTrajectoryPoints never draws
	/// more dots than this.
	/// </summary>
	private	int			numOfTrajPoints		= 30;
	private	GameObject			_trajectoryPointPanel;
	
	private	GameObject			_chargeBarCharParticleObject;
	private	ParticleSystem		_chargeBarCharParticleSystem;
	
	private	GameRoundControl	_gameRoundControl;
	private	TutorialRoundControl	_roundTutorialControl;
	
	private	GameObject				_lblBlitzMode;
	
	public	float				tmrBlitzCooldown;
	
		
	/// <summary>
	/// Set to false in Initialize; once LockSabotageMenu(true) sets it, ToggleBoostMenu does
	/// nothing.
	/// </summary>
	public		bool			_isSabotageMenuLocked;
	/// <summary>
	/// -1 means no sabotage button is being handled; BtnAction_UseSabotage sets it only while it
	/// processes a tap.
	/// </summary>
	public		int				selectedSabotageBtn;
	/// <summary>
	/// Horizontal gap between the dragged hero and the ground point under the finger, so the hero
	/// keeps that gap while dragged instead of jumping under the finger.
	/// </summary>
	public 		Vector3 		_dragOffset = Vector3.zero;
	
	public	List<GameObject>	trajectoryPoints;
	
	/// <summary>
	/// The sabotage menu slides between these local positions: -220 is off screen, 300 is shown.
	/// </summary>
	private	Vector3				_boostMenuOffScreenPos		= new Vector3(-220, 0f, 0f);
	private	Vector3				_boostMenuOnScreenPos		= new Vector3(300, 0f, 0f);
	
	private	bool				_isBlitzReady;
	private	bool 				_isChargingPower;
	
	public	GameRoundMode		_gameRoundMode;
	public	bool				_isTutorialRoundActive;
	public 	bool 				_isDragging;
	public 	float				_curWeaponCharge;
	public 	PlayerController	_curPlayerTarget;
	/// <summary>
	/// Finger id of the touch dragging the hero, with the mouse counted as 0 and -1 when no drag is
	/// running; OnDrag and OnUp act only on this id.
	/// </summary>
	public	int					_curPlayerTouchIndex;
	public	bool				_isTargetAssistanceOn;
	
	public bool IsSabotageMenuLocked
	{
		get { return _isSabotageMenuLocked; }
	}
	
	/// <summary>
	/// Called by GameRoundControl through the callback registered in Initialize.
	/// </summary>
	public void OnRoundStart()
	{
		CloseBoostMenu();
	}
	
	/// <summary>
	/// Score callback from GameRoundControl; CalculateRoundOverDetails also calls it to show the
	/// final total.
	/// </summary>
	public void OnScoreUpdate(int pUpdatedScore)
	{
		if(lblScore != null)
		{
			lblScore.text = pUpdatedScore.ToString();
			MenuManager.Instance.BloopObject(lblScore.gameObject);
		}
	}
	
	public void OnRoundOver(LevelDetails pLevelDetails, bool pDidWin, bool pFlawlessVictory)
	{
		// Blocks a second result sequence once the round control reports RoundOver.
		if(_gameRoundControl.CurrentGameRoundState != GameRoundState.RoundOver)
		{
			StartCoroutine(__OnRoundOver(pLevelDetails, pDidWin, pFlawlessVictory));
		}
    }
	
	IEnumerator __OnRoundOver(LevelDetails pLevelDetails, bool pDidWin, bool pFlawlessVictory)
	{
        // Win or loss is decided by the star rating, which CalculateRoundOverDetails forces to 0
        // whenever the round is not won.
        RoundOverDetails roundOverDetails = CalculateRoundOverDetails(pLevelDetails);
		
		
		if(roundOverDetails.starRating > 0)
		{
			string displayText = pFlawlessVictory ? "FLAWLESS VICTORY!!" : "BATTLE WON!";
			MenuManager.Instance.DisplayTextLabel(displayText, 2.0f, new Vector3(0, -100f));
			// The label stays for 2 seconds before the results go to the GameManager.
			yield return new WaitForSeconds(2f);
			LevelWin(roundOverDetails);
		}
		else
		{
			MenuManager.Instance.DisplayTextLabel("Battle lost.", 2.0f, new Vector3(0, -100f));
			yield return new WaitForSeconds(2f);
			LevelLose(roundOverDetails);
		}
    	
	}
	
	
	public void BtnAction_RestartGameRound()
	{
		RestartGameRound(false);
	}
	
	public void BtnAction_ToggleBoostMenu()
	{
		ToggleBoostMenu();
	}
	
	
	
	public void BtnAction_UseBlitz()
	{
		// A second tap while blitz is armed disarms it and removes its on-screen prompt.
		if(_gameRoundMode == GameRoundMode.Blitz)
		{
			_gameRoundMode = GameRoundMode.Regular;
			if(_lblBlitzMode != null)
			{
				Destroy(_lblBlitzMode);
				_lblBlitzMode = null;
			}
			return;
		}
		
		
		if(_gameRoundControl.CurrentGameRoundState != GameRoundState.RoundOver)
		{
			// _isBlitzReady turns true only when the cooldown coroutine has finished; the blitz
			// itself fires on the next OnDown that hits walkable ground.
			if(_isBlitzReady == true)
			{
				_gameRoundMode = GameRoundMode.Blitz;
				_lblBlitzMode = MenuManager.Instance.DisplayTextLabel("BLITZ: HEROES UNITE!\nTap Target Area", 2.0f);
			}
			else
			{
				MenuManager.Instance.DisplayTextLabel("Blitz Not Ready Yet", 2.0f);
			}
		}
	}
	
	/// <summary>
	/// pParam 1 means the button went down and any other value means it was released, which stops
	/// charging.
	/// </summary>
	public void BtnAction_ChargePower(int pParam)
	{
		if(_curPlayerTarget == null || _curPlayerTarget.IsStunned)
		{
			return;
		}
		
		// A dead hero is forced out of charging and its bar is reset.
		if(_curPlayerTarget.IsDead == true)
		{
			_curPlayerTarget.SetIsChargingWeapon(false);
			UpdateChargeBarUnits(0);
			return;
		}
		
		bool isButtonPress 		= (pParam == 1) ? true : false;
		
		if(_curPlayerTarget.CanShoot == true)
		{
			_curPlayerTarget.SetIsChargingWeapon(isButtonPress);
		}
		else if(isButtonPress)
		{
			MenuManager.Instance.DisplayTextLabel("Not ready yet. Select another hero.", 1.0f);
		}
			
	}

	public void BtnAction_UseSabotage(float[] pParams)
	{
		// pParams[0] is the button index; a negative index skips straight to the reset at the end.
		selectedSabotageBtn = (int)pParams[0];
		if(selectedSabotageBtn >= 0)
		{
			// Boosts can only be used while the round control reports RunningIdle.
			if(_gameRoundControl.CurrentGameRoundState != GameRoundState.RunningIdle)
			{
				return;
			}
			
			if(selectedSabotageBtn < btnSabotages.Length)
			{
                SabotageData curSabData = btnSabotages[selectedSabotageBtn].mySabotageData;
                // The stock is read by sabotage id, not by button index. When it is empty, the
                // round is paused and the boost window opens instead.
                if (GameManager.Instance.playerData.SabotagesAvailable[curSabData.id] > 0)
                {
                    GameManager.Instance.RemoveSabotageBoost(curSabData);
                    // The button's timer label goes to GameRoundControl so that timed boosts can
                    // show their countdown on it.
                    ActivateSabotage(curSabData.sabotageType, btnSabotages[selectedSabotageBtn].lblBoostTimer);
                    btnSabotages[selectedSabotageBtn].UpdateAmount(GameManager.Instance.playerData.SabotagesAvailable[curSabData.id]);
                }
				else
				{
					_gameRoundControl.PauseGameRound();
					MenuManager.Instance.DisplaySabotageBoostWindow(true);
				}
			}
		}
		
		selectedSabotageBtn = -1;
		
	}
	
	public void BtnAction_Shoot()
	{
		// A shot fires only while the hero is charging, so a tap without a charge in progress does
		// nothing.
		if(_curPlayerTarget != null && _curPlayerTarget.CanShoot == true
		 	&& _curPlayerTarget.IsChargingWeapon == true)
		{
			_curPlayerTarget.Shoot();
			UpdateChargeBarUnits(0);
			lblChargeBarAction.text = string.Empty;
			HideTrajectoryPoints();
		}
	}
	
	/// <summary>
	/// Sabotage types not listed here do nothing.
	/// </summary>
	public void ActivateSabotage(SabotageType pSabotageType, UILabel pTimerLabel)
	{
		switch(pSabotageType)
		{
			case SabotageType.Heal:
				_gameRoundControl.ActivateSabotage_Heal();
			break;
			case SabotageType.AutoFire:
				_gameRoundControl.ActivateSabotage_AutoFire(pTimerLabel);
			break;
			case SabotageType.Shield:
				_gameRoundControl.ActivateSabotage_Shield(pTimerLabel);
			break;
			case SabotageType.Rage:
				_gameRoundControl.ActivateSabotage_Rage(pTimerLabel);
			break;
			case SabotageType.RainOfFire:
				_gameRoundControl.ActivateSabotage_RainOfFire(pTimerLabel);
				break;
		}
	}
	
	public void HighlightSabotageButton(int pBtnIndex)
	{
		// Exactly one button is highlighted, the one at pBtnIndex; an index outside the array
		// clears every highlight.
		for(int i = 0; i < btnSabotages.Length; i++)
		{
			btnSabotages[i].HighlightButton(i == pBtnIndex);
		}
	}
	
	
	/// <summary>
	/// Must run before any other member is used, since every other path reads _gameRoundControl. It
	/// finds the control by the object name GameRoundControl and registers this component with it.
	/// </summary>
	public void Initialize()
	{
		GameObject gameRoundControlObj = GameObject.Find("GameRoundControl");
		_gameRoundControl = gameRoundControlObj.GetComponent<GameRoundControl>();
		_gameRoundControl.SetOnRoundStartCallback(OnRoundStart);
		_gameRoundControl.SetOnScoreUpdateCallback(OnScoreUpdate);
		_gameRoundControl.SetOnRoundOverCallback(OnRoundOver);
		_gameRoundControl.gameRoundInterface = this;
		
		_chargeBarCharParticleObject = _gameRoundControl.chargeBarCharParticleObject;
		_chargeBarCharParticleSystem = _gameRoundControl.chargeBarCharParticleSystem;
		_trajectoryPointPanel 		 = _gameRoundControl.trajectoryPointPanel;
		
		lblScore.text			= string.Empty;
		lblChargeBarAction.text	= string.Empty;
		
		AdManager.Instance.HideBanner();
		
		_isSabotageMenuLocked 	= false;
		_curWeaponCharge 		= 0f;
		selectedSabotageBtn 	= -1;
		_curPlayerTouchIndex	= -1;
		_isTargetAssistanceOn	= GameManager.Instance.playerData.IsTargetAssistEnabled;
		
		sabotageScrollView.SetActive(false);
		
		// The flag was just set to false, so this branch always runs here.
		if(!_isSabotageMenuLocked)
		{
			SabotageData curSabData;
			int amount = 0;
			for(int i = 0; i < btnSabotages.Length; i++)
			{
                // Button i is bound to the sabotage whose id equals i, so button order must match
                // the ids in _sabotageList.
                curSabData = GameManager.Instance._sabotageList.Find(delegate(SabotageData element)
                {
                    return element.id == i;
                });

				amount = GameManager.Instance.playerData.SabotagesAvailable[curSabData.id];
				btnSabotages[i].Initialize(curSabData, amount);
			}
			sabotageScrollView.transform.localPosition = _boostMenuOnScreenPos;
			sabotageScrollView.SetActive(true);
		}
		else
		{
			btnSabotageToggle.SetActive(false);
		}
		UpdateChargeBarUnits(0);
		// Every round starts with blitz on cooldown.
		CountdownBlitzCooldown();
		
		icoWeaponCountdown.fillAmount = 0f;
		
		trajectoryPoints = new List<GameObject>(0);
		// The dots are made once and start hidden. ShowTrajectoryPoints and HideTrajectoryPoints
		// only move them and switch them on or off.
		for(int i = 0; i < numOfTrajPoints; i++)
		{
			GameObject go = Instantiate(trajectoryPointPrefeb) as GameObject;
			go.SetActive(false);
			go.transform.parent = _trajectoryPointPanel.transform;
			trajectoryPoints.Insert(i, go);
		}
	}
	
	
	public void StartRoundTutorial()
	{
		Log.Instance.Add("Starting Round Tutorial");
		// The tutorial control is created on a new GameObject; OnDisable asks it to clean up.
		GameObject _tutorialRoundControlObj = new GameObject("RoundTutorialControl");
		_roundTutorialControl = _tutorialRoundControlObj.AddComponent<TutorialRoundControl>();
		_isTutorialRoundActive = true;
		_roundTutorialControl.Initialize();
		CloseBoostMenu();
	}
	
	public void LockSabotageMenu(bool pLock)
	{
		_isSabotageMenuLocked = pLock;
		if(_isSabotageMenuLocked == true)
		{
			btnSabotageToggle.SetActive(false);
		}
	}
	
	public void ToggleBoostMenu()
	{
		if(_isSabotageMenuLocked == true)
		{
			return;
		}
		
		// A menu still sliding shut is active, so a tap while it closes reopens it.
		if(sabotageScrollView.activeInHierarchy)
		{
			CloseBoostMenu();
		}
		else
		{
			OpenBoostMenu();
		}
	}
	
	public void OpenBoostMenu()
	{
		// Both coroutines were started by name, so stopping both by name keeps the open and close
		// sequences from overlapping.
		StopCoroutine("__OpenBoostMenu");
		StopCoroutine("__CloseBoostMenu");
		StartCoroutine("__OpenBoostMenu");
	}
	
	IEnumerator __OpenBoostMenu()
	{
		sabotageScrollView.SetActive(true);
		// The menu is placed off screen first, so it always slides in from the left.
		sabotageScrollView.transform.localPosition = _boostMenuOffScreenPos;
		
		yield return StartCoroutine(HOTween.To( sabotageScrollView.transform, 0.25f,
										new TweenParms()
										.Prop( "localPosition", _boostMenuOnScreenPos)
										).WaitForCompletion());
		yield return new WaitForEndOfFrame();
		
	}
	
	public void CloseBoostMenu()
	{
		StopCoroutine("__OpenBoostMenu");
		StopCoroutine("__CloseBoostMenu");
		StartCoroutine("__CloseBoostMenu");
	}
	
	IEnumerator __CloseBoostMenu()
	{
		yield return StartCoroutine(HOTween.To( sabotageScrollView.transform, 0.25f,
										new TweenParms()
										.Prop( "localPosition", _boostMenuOffScreenPos)
										).WaitForCompletion());
		
		// The menu is deactivated only after the slide has finished.
		sabotageScrollView.SetActive(false);
		yield return new WaitForEndOfFrame();
		
	}
	
	public void OnDisable()
	{
		if(ParticleManager.Instance != null)
		{
			ParticleManager.Instance.StopAllButtonGlitter();
		}
		if(_roundTutorialControl != null)
		{
			_roundTutorialControl.CleanUp();
		}
	}
	
	public void Update()
	{
		// Touches are handled by their finger id. The mouse is handled as touch 0 only when there
		// are no touches.
		if(Input.touchCount > 0 )
		{
			// Began and Stationary both call OnDown, so a finger held still reruns the hit test
			// every frame.
			for (int i = 0; i < Input.touches.Length ; i++)
			{
				switch (Input.touches[i].phase)
				{
				case TouchPhase.Began:
				case TouchPhase.Stationary:
					OnDown(Input.touches[i].position, Input.touches[i].fingerId);
					break;
				case TouchPhase.Ended:
					OnUp(Input.touches[i].fingerId);
					break;
				case TouchPhase.Moved:
				
					if(_isDragging && _curPlayerTouchIndex > -1)
					{
						OnDrag(Input.touches[i].position, Input.touches[i].fingerId);
					}
					break;
				}
			}
		}
		else
		{
			if(Input.GetMouseButtonDown(0))
			{
				OnDown(Input.mousePosition, 0);
			}
			else if(Input.GetMouseButton(0) && _isDragging)
			{
				OnDrag(Input.mousePosition, 0);
			}
			else if(Input.GetMouseButtonUp(0))
			{
				OnUp(0);
			}
		}
		
		
		
		
		if(_curPlayerTarget != null)
		{
			if(_curPlayerTarget.IsChargingWeapon == true)
			{
				// The charge percent is scaled to the number of bar units; for example, 0.6 with 5
				// units gives 3, and 1.0 gives 5, which shows Release!.
				int activeUnits = (int)(_curPlayerTarget.CurrentWeapon.CurrentChargePercent * chargeBarUnits.Length);
				
				UpdateChargeBarUnits(activeUnits);
				
				if(activeUnits >= chargeBarUnits.Length)
				{
					lblChargeBarAction.text = "Release!";
				}
				
				if(_isTargetAssistanceOn == true)
				{
					// Velocity is the muzzle's forward vector times the current charge, divided by
					// 1.5 times the projectile mass. For example, a charge of 20 and a mass of 2
					// give 20/3, about 6.7, along forward.
					Vector3 projectileVelocity 	= _curPlayerTarget.CurrentWeapon.projectileStartPoint.forward * _curPlayerTarget.CurrentWeapon.CurrentCharge;
					float projectileMass 		= _curPlayerTarget.CurrentWeapon.projectilePrefab.rigidbody.mass * 1.5f;
					bool projectileGravity 	= _curPlayerTarget.CurrentWeapon.projectilePrefab.rigidbody.useGravity;
					
					ShowTrajectoryPoints(_curPlayerTarget.CurrentWeapon.projectileStartPoint.position,
											(projectileVelocity / projectileMass),
											projectileGravity);
				}
				
			}
			else
			{
				HideTrajectoryPoints();
			}
			
			if(_curPlayerTarget.IsDead == false)
			{
				icoWeaponCountdown.fillAmount = _curPlayerTarget.CurrentWeaponCooldownPercent;
			}
			else
			{
				icoWeaponCountdown.fillAmount = 0f;
			}
		}
		
		// Keyboard shortcuts: H deals 5 and T deals 1000 physical damage to every enemy, and D
		// fires like the shoot button.
		if (Input.GetKeyDown (KeyCode.H)) 
		{
			for(int i = 0; i < _gameRoundControl.Enemies.Length; i++)
			{
				_gameRoundControl.Enemies[i].ApplyDamage(5f, ElementType.Physical);
			}
		} 
		if (Input.GetKeyDown (KeyCode.T)) 
		{
			for(int i = 0; i < _gameRoundControl.Enemies.Length; i++)
			{
				_gameRoundControl.Enemies[i].ApplyDamage(1000f, ElementType.Physical);
			}
		}
		if (Input.GetKeyDown (KeyCode.D)) 
		{
			BtnAction_Shoot();
		}
	}
	
	private void ShowTrajectoryPoints(Vector3 pStartPosition, Vector3 pVelocity, bool pUseGravity)
	{
		// Only shots with a rightward x speed above 0.1 get a preview.
		if(pVelocity.x <= 0.1f)
		{
			HideTrajectoryPoints();
			return;
		}
		
		float minVal = -1.0f;
	    
		// Only the x and y parts of the velocity are used, so the arc is drawn in the x-y plane at
		// the start point's z.
		float velocity 	= Mathf.Sqrt(pVelocity.x * pVelocity.x + pVelocity.y * pVelocity.y) ;
		float angle 	= Mathf.Rad2Deg * Mathf.Atan2(pVelocity.y, pVelocity.x);
		float t 		= 0.0f ;
		float time 		= 0.015f;
		
		float finalx 	= 0.0f; 
		float finaly 	= 0.0f;
		
		float activePointCount = 0f;
		
		for(int i = 0; i < trajectoryPoints.Count; i++)
		{
			finalx = velocity * t * Mathf.Cos(angle * Mathf.Deg2Rad) ;
			
			if(pUseGravity == true)
			{
				// The drop is gravity's magnitude times t squared; with 9.81 and t = 0.15, that is
				// 9.81 × 0.0225, about 0.22, under the straight line.
				finaly = velocity * t * Mathf.Sin(angle * Mathf.Deg2Rad) - (Mathf.Abs(Physics2D.gravity.magnitude) * t * t) /( 1 / 1f)  ;
			}
			else
			{
				finaly = velocity * t * Mathf.Sin(angle * Mathf.Deg2Rad);
			}
			
			// At t = 0 the height is 0, above -1, so at least the first dot is always shown. Once
			// the arc falls to -1 or below, t stops advancing and the remaining dots stay hidden.
			if(finaly > minVal)
			{
				Vector3 trajectoryNode = new Vector3(pStartPosition.x + finalx , pStartPosition.y + finaly, pStartPosition.z);
	
				trajectoryPoints[i].transform.position = trajectoryNode;
				// Each dot is turned to face the direction of travel at its time step.
				trajectoryPoints[i].transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(pVelocity.y - Mathf.Abs(Physics.gravity.magnitude) * t, pVelocity.x) * Mathf.Rad2Deg );
				trajectoryPoints[i].SetActive(true);
		        t += time;
				activePointCount++;
	    	}
			else
			{
				trajectoryPoints[i].SetActive(false);
			}
		}
		
		float maxAlpha = 0.5f;
		float alpha = maxAlpha;
		// Alpha fades from 0.5 down the shown dots; for example, with 10 dots they get 0.5, 0.45
		// and so on to 0.05.
		float alphaDec = maxAlpha / activePointCount;
		UISprite curSprite;
		for(int i = 0; i < activePointCount; i++)
		{
			curSprite = trajectoryPoints[i].GetComponentInChildren<UISprite>();
			curSprite.alpha = alpha;
			alpha -= alphaDec;
		}
	}
	
	public void HideTrajectoryPoints()
	{
		for(int i = 0; i < trajectoryPoints.Count; i++)
		{
			trajectoryPoints[i].SetActive(false);
		}
	}
	
	public void UpdateSabotageAmounts()
	{
		for(int i = 0; i < btnSabotages.Length; i++)
		{
			btnSabotages[i].UpdateAmount(GameManager.Instance.playerData.SabotagesAvailable[btnSabotages[i].mySabotageData.id]);
		}
	}
	
	public void UpdateChargeBarUnits(int pActiveUnits)
	{
		if(_curPlayerTarget != null)
		{	
			// The bar fill comes straight from the selected hero's weapon charge percent.
			_curPlayerTarget.powerSprite.fillAmount = _curPlayerTarget.CurrentWeapon.CurrentChargePercent;
		}
		
	}
	
	void OnDown(Vector2 pCursorPosition, int pCurDragTouch = -2)
	{
		if(_gameRoundMode == GameRoundMode.Blitz)
		{
			Ray ray = GameManager.Instance.nguiCam.ScreenPointToRay(pCursorPosition);
			RaycastHit rayHit;
			
			// A tap that hits a UI element is left to the UI and does nothing here.
			if(Physics.Raycast(ray, out rayHit, 1500, 1 << LayerMask.NameToLayer("NGUI_Layer")))
			{
				
			}
			else
			{
				ray = _gameRoundControl.gameWorldCam.ScreenPointToRay(pCursorPosition);
				
				if(Physics.Raycast(ray, out rayHit, 1500, 1 << LayerMask.NameToLayer("Walkable")))
				{
					// Blitz mode ends after one shot at the tapped ground point; a tap that misses
					// walkable ground keeps it armed.
					DoBlitzAttack(rayHit.point);
					_gameRoundMode = GameRoundMode.Regular;
				}
			}
		}
		else
		{
			Ray ray = GameManager.Instance.nguiCam.ScreenPointToRay(pCursorPosition);
			RaycastHit rayHit;
			
			if(Physics.Raycast(ray, out rayHit, 1500, 1 << LayerMask.NameToLayer("NGUI_Layer")))
			{

			}
			else
			{
				ray = _gameRoundControl.gameWorldCam.ScreenPointToRay(pCursorPosition);
				// One raycast checks hero handles and item drops together, and the hit object's
				// layer then picks the branch.
				int layerMask = (1 << LayerMask.NameToLayer("PlayerHandle"))
								| (1 << LayerMask.NameToLayer("ItemDrop"));
				
				if(Physics.Raycast(ray, out rayHit, Mathf.Infinity, layerMask))
				{
					GameObject hitObject = rayHit.collider.gameObject;
					
					if(hitObject.layer == LayerMask.NameToLayer("PlayerHandle"))
					{		
						// The handle collider is a child of the hero, so the PlayerController is
						// looked up on the parent.
						PlayerController hitCharController = rayHit.transform.parent.gameObject.GetComponent<PlayerController>();
						if(hitCharController != null && hitCharController.IsDead == false && hitCharController.CanDrag == true)
						{
							// Switching heroes stops every hero's selection and charge, then
							// starts charging the new one.
							if(hitCharController != _curPlayerTarget)
							{
								for(int i = 0; i < _gameRoundControl.Players.Length; i++)
								{
									if(_gameRoundControl.Players[i] != null)
									{
										_gameRoundControl.Players[i].SetSelected(false);
										_gameRoundControl.Players[i].SetIsChargingWeapon(false);
									}
									
								}
								UpdateChargeBarUnits(0);
								hitCharController.SetIsChargingWeapon(true);
							}
							hitCharController.SetSelected(true);
							
							_curPlayerTouchIndex = pCurDragTouch;
							_isDragging = true;
							
							if(Physics.Raycast(ray, out rayHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Walkable")))
							{
								// y is zeroed so the offset only moves the hero across the ground.
								_dragOffset = hitCharController.transform.position - rayHit.point;
								_dragOffset.y = 0;
							}
							_curPlayerTarget = hitCharController;
							
						}
					}
					else if(hitObject.layer == LayerMask.NameToLayer("ItemDrop"))
					{
						ItemDrop itemDrop = hitObject.GetComponent<ItemDrop>();
						
						if(itemDrop != null)
						{
							switch(itemDrop.dropType)
							{
								case ItemDropType.GoldCoin:
									// The coin's world position is turned into a screen point with
									// the game camera and then into the UI camera's space, so the
									// label appears over the coin.
									Vector3 tempScreenPos = _gameRoundControl.gameWorldCam.WorldToScreenPoint(itemDrop.transform.position);
									Vector3 myPos = GameManager.Instance.nguiCam.ScreenToWorldPoint(tempScreenPos);
									myPos.z = 0f;
								
									GameManager.Instance.AwardSoftCash(itemDrop.itemAmount);	
									MenuManager.Instance.DisplayFloatingLabel(itemDrop.itemAmount, Color.yellow, myPos, 1.75f, Screen.height / 4f);
									itemDrop.PickUp();
								break;
							}
						}
					}
				}
			}
		}
	}
	
	void OnUp(int pDragTouch = -2)
	{
		// Only the finger that started the drag ends it, so lifting a second finger doesn't drop
		// the hero.
		if( _isDragging == true && _curPlayerTarget != null && _curPlayerTarget.IsDead == false && pDragTouch == _curPlayerTouchIndex)
		{
			_curPlayerTarget.SetIsBeingMoved(false);
			_curPlayerTouchIndex 	= -1;
			_isDragging				= false;
			
		}
		UpdateChargeBarUnits(0);
	}
	
	void OnDrag(Vector3 pInputPosition, int pDragTouch = -2)
	{
		if(_isDragging == true && _curPlayerTarget != null && _curPlayerTarget.IsDead == false && pDragTouch == _curPlayerTouchIndex 
			&& _curPlayerTarget.CanDrag == true)
		{
			Vector3 curMousePosition	= new Vector3();
			Vector3 curTransformPosition	= new Vector3(_curPlayerTarget.transform.position.x, 
										_curPlayerTarget.transform.position.y, _curPlayerTarget.transform.position.z);
			
			// The drag ray uses Camera.main, while OnDown uses gameWorldCam.
			Ray ray = Camera.main.ScreenPointToRay(pInputPosition);
	    		
	    	RaycastHit hit;
	    	
	   		if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Walkable")))
	    	{	
   				
				curMousePosition = hit.point;
				
				// x follows the pointer only while pointer x plus offset stays more than 1 unit
				// inside leftWall and playerCenterWall; otherwise the old x is kept. For example,
				// with the center wall at x = 0 and offset 0, a pointer at -0.5 gives 0.5, which
				// is not below 0, so x does not change.
				if((curMousePosition.x + 1f + _dragOffset.x) < _gameRoundControl.playerCenterWall.transform.position.x)
				{
					if((curMousePosition.x - 1f + _dragOffset.x) > _gameRoundControl.leftWall.transform.position.x)
					{
						curTransformPosition.x = curMousePosition.x + _dragOffset.x;
					}
				}
				// The z bounds are tested on the pointer alone, without the offset, before the
				// offset is added.
				if((curMousePosition.z + 1f) < _gameRoundControl.topWall.transform.position.z)
				{
					if((curMousePosition.z - 1f) > _gameRoundControl.bottomWall.transform.position.z)
					{
						curTransformPosition.z = curMousePosition.z + _dragOffset.z ;
					}
				}
				
				_curPlayerTarget.transform.position = curTransformPosition;
		   }
	   		
			_curPlayerTarget.SetIsBeingMoved(true);
		}
	}
	
	public void CountdownBlitzCooldown()
	{
		StartCoroutine(__CountdownBlitzCooldown());
	}
	
	IEnumerator __CountdownBlitzCooldown()
	{
		_isBlitzReady = false;
		tmrBlitzCooldown = 0;
		float completePercent = 0;
		// Time only counts while the round isn't paused. The icon fills by elapsed over 30, so 15
		// seconds shows 0.5. RestartGameRound setting the timer to 30 ends the loop on its next
		// check.
		while(tmrBlitzCooldown < BLITZ_COOLDOWN)
		{
			yield return new WaitForEndOfFrame();
			if(_gameRoundControl.IsPaused == false)
			{
				tmrBlitzCooldown += Time.deltaTime;
				completePercent = tmrBlitzCooldown / BLITZ_COOLDOWN;
				icoBlitzCountdown.fillAmount = completePercent;	
			}
		}
		_isBlitzReady = true;
	}
	
	public void DoBlitzAttack(Vector3 pWorldPosition)
	{
		// Using a blitz starts the next cooldown at once.
		CountdownBlitzCooldown();
		
		if(_lblBlitzMode != null)
		{
			Destroy(_lblBlitzMode);
			_lblBlitzMode = null;
		}
		
		Vector3 bulletDirect;
		Quaternion initialQuaternion, originalQuaternion;
	
		for(int i = 0; i < _gameRoundControl.Players.Length; i++)
		{
			originalQuaternion = _gameRoundControl.Players[i].CurrentWeapon.projectileStartPoint.rotation;
			// The aim point is lifted to the muzzle's own height, so each hero fires level toward
			// the target.
			bulletDirect = 
			new Vector3(pWorldPosition.x, _gameRoundControl.Players[i].CurrentWeapon.projectileStartPoint.position.y, pWorldPosition.z)
			- _gameRoundControl.Players[i].CurrentWeapon.projectileStartPoint.position;
			
			initialQuaternion = Quaternion.LookRotation(bulletDirect, Vector3.up);
			_gameRoundControl.Players[i].CurrentWeapon.projectileStartPoint.rotation = initialQuaternion;
			_gameRoundControl.Players[i].ShootBlitzCharge();
			// The muzzle's rotation is put back after the shot, so normal aiming isn't affected.
			_gameRoundControl.Players[i].CurrentWeapon.projectileStartPoint.rotation = originalQuaternion;
		}
		ParticleManager.Instance.LoadParticleFromResources("BlitzTarget", pWorldPosition, LayerMask.NameToLayer("Player"), 0);
	}
	
	public	RoundOverDetails	CalculateRoundOverDetails(LevelDetails pLevelDetails)
	{
		RoundOverDetails 	roundOverDetails				= new RoundOverDetails();
		
		roundOverDetails.levelID 		= pLevelDetails.levelID;
		// Survivors add points. For example, a round score of 1200, with 50 survival points each
		// and 3 heroes alive, totals 1350.
		roundOverDetails.totalRoundScore 	= _gameRoundControl.RoundScore + (pLevelDetails.playerSurvivalPoints * _gameRoundControl.PlayerCount);
		roundOverDetails.rewardSoftCash 	= pLevelDetails.softCashReward;
		roundOverDetails.survivalSoftCash	= pLevelDetails.playerSurvivalPoints * _gameRoundControl.PlayerCount;
		
		// Mastery is indexed by levelID - 1. A level already mastered pays its cash reward scaled
		// by the replay modifier and cut to an int.
		if(GameManager.Instance.playerData.CityMasteryLevel[pLevelDetails.levelID - 1] > 0)
		{
			roundOverDetails.rewardSoftCash 	= (int)(roundOverDetails.rewardSoftCash * GameManager.LEVEL_REPLAY_REWARD_MOD);
		}
		
		roundOverDetails.charactersInRound = _gameRoundControl.Players;
		
		OnScoreUpdate(roundOverDetails.totalRoundScore);
		int totalDeadCharacters = _gameRoundControl.StartingPlayerCount - _gameRoundControl.PlayerCount;
		
		// Each hero lost takes one star off the maximum.
		roundOverDetails.starRating = GameManager.MAX_CITY_STAR_RATING - totalDeadCharacters;
		
		// A win needs at least one star and at least one living hero. Otherwise the stars are
		// forced to 0 and didWin is not set here.
		if(roundOverDetails.starRating > 0 && _gameRoundControl.PlayerCount > 0)
		{
			roundOverDetails.didWin = true;
		}
		else
		{
			roundOverDetails.starRating = 0;
		}
		
		return roundOverDetails;
	}
	
	private void LevelWin(RoundOverDetails pRoundOverDetails)
	{
		GameManager.Instance.OnLevelWin(pRoundOverDetails);
		
	}
	
	private void LevelLose(RoundOverDetails pRoundOverDetails)
	{
		GameManager.Instance.OnLevelLose(pRoundOverDetails);
	}
	
	public void PauseGameRound()
	{
		
		MenuManager.Instance.DisplayGamePauseScreen();
		
		_gameRoundControl.PauseGameRound();
		
		// The pause screen, the round control and the global game state are all set to paused
		// together, and a banner ad shows while paused.
		GameManager.Instance.gameState = GameState.RoundPaused;
		if(AdManager.Instance)
		{
			AdManager.Instance.ShowBanner(true);
		}
	}
	

	public void UnpauseGameRound()
	{
		MenuManager.Instance.HideGamePauseScreen();
		
		_gameRoundControl.UnpauseGameRound();
		
		GameManager.Instance.gameState = GameState.RoundRunning;	
		// Reverses PauseGameRound step by step and hides the banner again.
		AdManager.Instance.HideBanner();
	}
	
	public void RestartGameRound(bool pUseContinue)
	{
		_gameRoundControl.RestartGameRound(pUseContinue);
		// The old round's boosts have ended with it.
		for(int i = 0; i < btnSabotages.Length; i++)
		{
			btnSabotages[i].lblBoostTimer.text = string.Empty;
		}
	
		// A fresh restart makes blitz ready at once by ending the running cooldown; a continue
		// keeps the current cooldown.
		if(pUseContinue == false)
		{
			tmrBlitzCooldown = BLITZ_COOLDOWN;
		}
	}
}
