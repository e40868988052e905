using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterStoreInterface : MonoBehaviour {
	#region Hero Stats Interface Elements
	public UISprite icoCashType;
	public UIButtonEx btnExLockedModel;
	public UIButtonMessageEx btnBack;
	public UITexture bkgBlackTrans;
	[Space(10)]
	public UILabel healthStatValue;
	public UISlider healthProgBar;
	public UILabel shotPowerStatValue;
	public UISlider shotPowerProgBar;
	public UILabel distanceStatValue;
	public UISlider distanceProgBar;
	public UILabel reloadSpeedStatValue;
	public UISlider reloadSpeedProgBar;	
	public UILabel aoeDurationStatValue;
	public UISlider aoeDurationProgBar;
	public UILabel aoeRadiusStatValue;
	public UISlider aoeRadiusProgBar;
	public UILabel blitzStrStatValue;
	public UISlider blitzStrProgBar;
	[Space(10)]
	public UILabel lblDeliveryTime;
	public UILabel lblRecoveryTime;
	public UISlider progRecoveryBar;
	[Space(10)]
	[HideInInspector] private string _unlockModelCashCostType = "HardCash";
	[HideInInspector] private int _unlockModelCost = 5;
	#endregion

	public UIGrid scrollGrid;
	public UISprite[] icoPartyMembers;

	public UIButtonEx btnInstantRecruit;
	public UIButtonEx btnInstantRecovery;
	public UIButtonEx btnInstantRecoveryLock;
	
	public Color btnSelectedColor;
	public Color btnUnselectedColor;
		
	public int _curDisplayListIndex = 0;
	public List<CharacterData> _iCharList;
	public List<UICharacterSelectDisplay> _charSelectDisplayList;

    private UICenterOnChildEx _centerOnChildScript;
    private GameObject _curFocalPanel = null;
    private int _curCharIndex;
    public CharacterData _currentCharData;
	private UIButtonEx _btnRecruit;
	private UIButtonScale _btnRecruitScale;
	private UIButtonMessageEx _btnRecruitMsg;
	private UIButtonEx _btnAddToParty;
	private UIButtonEx _btnNextChar;
	private UIButtonScale _btnNextCharScale;
	private UIButtonMessageEx _btnNextCharMsg;
	private UIButtonEx _btnPrevChar;
	private UIButtonScale _btnPrevCharScale;
	private UIButtonMessageEx _btnPrevCharMsg;
	private UILabel _lblBuyBtnCostValue;
	private bool _isCountingDownDeliveryTime = false;
	private bool _isCountingDownRecoveryTime = false;

	private RotateThrow _curRotatingChar;
	
	public bool IsCountingDownDeliveryTime {
		get { return _isCountingDownDeliveryTime; }
		set { _isCountingDownDeliveryTime = value; }
	}

	public bool IsCountingDownRecoveryTime {
		get { return _isCountingDownRecoveryTime; }
		set { _isCountingDownRecoveryTime = value; }
	}
	
	/// <summary>
	/// This method is called through the OnFinished() function in the linked Center On Child Script.
	/// It is called when the panel being displayed is centered after swiping. It is a callback function only.
	/// </summary>
	public void OnNewPanelFocus() {
		
		// Called after each swipe settles; it only reloads when a different panel is now centred,
		// so repeated callbacks for the same panel are ignored.
		GameObject centeredPanel = _centerOnChildScript.centeredObject;
		if(_curFocalPanel != centeredPanel) {
			// if the Central panel being displayed is a new one, then the inner character model on the newly displayed panel needs to be brought into focus / loaded, and all other panels unloaded			
			int charIndex = 0;
			UIButtonMessageEx panelMsgScript = null;
			UICharacterSelectDisplay charDisplayScript = centeredPanel.GetComponent<UICharacterSelectDisplay>();
			if(charDisplayScript) {
				panelMsgScript = charDisplayScript.GetComponent<UIButtonMessageEx>();
				// The panel's first message parameter carries its index into _iCharList; an
				// out-of-range index leaves the current hero unchanged.
				if(panelMsgScript.pParam.Length > 0) {
					charIndex = (int)panelMsgScript.pParam[0];
					if(charIndex < _iCharList.Count) {
						_curCharIndex = charIndex;
						_curDisplayListIndex = charIndex;
						// Back stays disabled until OnNewPanelCharLoad reports that the model has
						// finished loading.
						btnBack.enabled = false;
						charDisplayScript.LoadModel(_iCharList[charIndex]);
						DisplayCharacterStats(_iCharList[charIndex]);
					}
				}				
				
			}			
			_curFocalPanel = centeredPanel;
		}
	}
	
	/// <summary>
	/// This method is called after the model load has completed. The model load takes a few 
	/// frames and so this method is invoked through a custom delegate once the load completes
	/// to synch the UI / animation so that the user doesn't see the Next / Prev buttons reactivating
	/// until the ready for selection.
	/// </summary>
	public void OnNewPanelCharLoad() {
		btnBack.enabled = true;
		// Next is disabled on the last hero and Prev on the first.
		if(_curCharIndex >= (_iCharList.Count-1)) {
			EnableButton_NextCharacter(false);
		}
		else {
			EnableButton_NextCharacter(true);
		}
		
		if(_curCharIndex > 0) {
			EnableButton_PrevCharacter(true);
		}
		else {
			EnableButton_PrevCharacter(false);
		}
	}
	
	public void BtnAction_RecruitSelectedChar() {
		if(GameManager.Instance.RecruitCharacter(_currentCharData)) {
			DisplayCharacterStats(_currentCharData);

			FlurryManager.Instance.LogEvent(FlurryManager.EVENT_RECRUIT_MODEL + "_" + _currentCharData.internalCharName, false);
		}
	}

	/// <summary>
	/// Removes the character in the given party slot from the player's party.
	/// </summary>
	/// <param name="pParams">P parameters.</param>
	public void BtnAction_RemoveCharFromParty(float[] pParams) {
		// Determine proper party icon
		int partySlotID = (int)pParams[0];
		
		// The slot icon is reset even when the slot is already empty.
		icoPartyMembers[partySlotID].spriteName = "Mugshot_Unknown";
		
		// If not empty, remove Character from party
		int charID = GameManager.Instance.playerData.PartyMemberIDs[partySlotID];
		// -1 marks an empty party slot.
		if(charID > -1) {
			// Attempt to return the model scale back, if it was displayed on the screen
			UICharacterSelectDisplay charSelectPanel = _charSelectDisplayList.Find( delegate (UICharacterSelectDisplay element) {
				return element.MyCharacterData.charID == charID;			
			});
			// If found on screen, scale size of model back to original scale
			if(charSelectPanel != null) {
				charSelectPanel.SetRecruitState(RecruitState.Recruited, false);
			}
			
			// Re-enables add-to-party only if the removed hero is the one on screen.
			if(charID == _currentCharData.charID) {
				_btnAddToParty.isEnabled = true;
			}
			
			GameManager.Instance.playerData.PartyMemberIDs[partySlotID] = -1;
			GameManager.Instance.playerData.SaveAllPartyMembers();
		}		
	}
	
	public void BtnAction_AddToParty(float[] pParams) {
		// Check if hero is already in party
		int[] partyArr = GameManager.Instance.playerData.PartyMemberIDs;
		bool isCharInParty = false;
		for(int i=0; i < partyArr.Length; i++) {
			if(partyArr[i] == _currentCharData.charID) {
				isCharInParty = true;
				break;
			}
		}
		
		if(isCharInParty) {
			MenuManager.Instance.DisplayTextLabel("Already in Party!", 2.5f);
			_btnAddToParty.isEnabled = false;
			return;
		}
		
		
		// Determine proper party icon
		int partySlotID = -1;
		// A free slot is found by its icon name, not by PartyMemberIDs, so the icons must stay in
		// sync with the saved party.
		for(int i=0; i<icoPartyMembers.Length; i++) {
			if(icoPartyMembers[i].spriteName == "Mugshot_Unknown") {
				partySlotID = i;
				break;
			}
		}
		
		
		// If empty slot found, add the Character to that position in the party
		if(partySlotID > -1) {
			// First update the UI.
			icoPartyMembers[partySlotID].spriteName = "Mugshot_" + _currentCharData.internalCharName.Replace(" ", string.Empty);
			
			
			// Determine if the newly equipped character is being displayed. If true, then:
			// Attempt to scale up the displayed model size, and set "isSelected" flag to true
			UICharacterSelectDisplay charSelectPanel = _charSelectDisplayList.Find( delegate (UICharacterSelectDisplay element) {
				return element.MyCharacterData.charID == _currentCharData.charID;			
			});
			
			// If found on screen, scale size of model up, and show highlight
			if(charSelectPanel != null) {
				charSelectPanel.SetRecruitState(RecruitState.Recruited, true);
			}

			// Deactivate the button to avoid multiple additions to party
			_btnAddToParty.isEnabled = false;
			
			// Lastly, save the new party member to the specific slot
			GameManager.Instance.playerData.PartyMemberIDs[partySlotID] = _currentCharData.charID;
			GameManager.Instance.playerData.SaveAllPartyMembers();
			// Generate Party Particle effect
			ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, icoPartyMembers[partySlotID].transform);
		}
		else {
			MenuManager.Instance.DisplayTextLabel("Party is already full!", 2.5f);
		}
	}
	
	public void BtnAction_NextChar () {
        if(_currentCharData != null) {
            int newCharIndex = _curDisplayListIndex + 1;
		    // Stops at the last hero; the prev and next buttons are still disabled until the next
		    // model load re-enables them.
		    if (newCharIndex < _iCharList.Count) {
			    UnloadCurrentCharacter();
			    _curDisplayListIndex = newCharIndex;
		    	_centerOnChildScript.CenterOnChild(_charSelectDisplayList[_curDisplayListIndex].gameObject);
			    DisplayCharacterStats(_iCharList[_curDisplayListIndex]);
			}
        }
		// Both arrows stay disabled until OnNewPanelCharLoad runs after the model load.
		EnableButton_NextCharacter(false);
		EnableButton_PrevCharacter(false);
	}
	
	public void BtnAction_PrevChar () {
        if(_currentCharData != null) {
		    int newCharIndex = _curDisplayListIndex - 1;
		    // Unlike moving forward, stats are not redrawn here; they are updated by
		    // OnNewPanelFocus once the panel is centred.
		    if(newCharIndex > -1) {
			    UnloadCurrentCharacter();
			    _curDisplayListIndex = newCharIndex;
		    	_centerOnChildScript.CenterOnChild(_charSelectDisplayList[_curDisplayListIndex].gameObject);
			}
		}
		EnableButton_NextCharacter(false);
		EnableButton_PrevCharacter(false);
	}
	

	public void BtnAction_UnlockSelectedModel() {
		int lvlRequired = _currentCharData.lvlUnlocked;
		string lvlRequiredName = GameManager.Instance.GetLevelDetails(lvlRequired).levelName;
		string msg = "You must reclaim\n[5DFC0A]" + lvlRequiredName + "[-]\nto unlock this Hero!";
		MenuManager.Instance.DisplayUnlockConfirmWindow(msg, _unlockModelCashCostType, _unlockModelCost, new UIConfirmWindowControl.ConfirmWindowCallback(UnlockSelectedModel));
	}
	
	public void BtnAction_InstantRecruit() {
		MenuManager.Instance.DisplayIAPWin_InstantRecruit(_currentCharData);
	}
	
	public void BtnAction_InstantRecovery() {
		MenuManager.Instance.DisplayIAPWin_InstantRecovery(_currentCharData);
	}

	public void PreInitialize() {
		GameObject go = null;
		go = GameObject.Find("Button_RecruitConfirm");
		_btnRecruit = go.GetComponent<UIButtonEx>();
		_btnRecruitScale = go.GetComponent<UIButtonScale>();
		_btnRecruitMsg = go.GetComponent<UIButtonMessageEx>();
		
		go = GameObject.Find("Button_AddToParty");
		_btnAddToParty = go.GetComponent<UIButtonEx>();
		
		go = GameObject.Find("Button_NextChar");
		_btnNextChar = go.GetComponent<UIButtonEx>();
		_btnNextCharScale = go.GetComponent<UIButtonScale>();
		_btnNextCharMsg = go.GetComponent<UIButtonMessageEx>();
		
		go = GameObject.Find("Button_PrevChar");
		_btnPrevChar = go.GetComponent<UIButtonEx>();
		_btnPrevCharScale = go.GetComponent<UIButtonScale>();
		_btnPrevCharMsg = go.GetComponent<UIButtonMessageEx>();
		
		go = GameObject.Find("Label_RecruitCostValue");		
		_lblBuyBtnCostValue = go.GetComponent<UILabel>();
		
		
		// Hide is passed true for most buttons, but add-to-party uses false.
		_btnAddToParty.Hide(false);	
		btnInstantRecovery.Hide(true);
		btnInstantRecoveryLock.Hide(true);
		btnInstantRecruit.Hide(true);
		progRecoveryBar.gameObject.SetActive(false);
	}

    /// <summary>
    /// Rebuilds the gallery: collects the panels, filters out hidden heroes, sorts them, binds one
    /// panel per hero, and destroys the extra panels. It assumes at least one visible hero, because
    /// it reads _iCharList[0].
    /// </summary>
    public void Initialize() {
		_curDisplayListIndex = 0;
		_currentCharData = null;
		_iCharList = new List<CharacterData>(0);
		_charSelectDisplayList = new List<UICharacterSelectDisplay>(0);
		
		_centerOnChildScript = base.gameObject.GetComponentInChildren<UICenterOnChildEx>();
		_centerOnChildScript.onFinished = new SpringPanel.OnFinished(OnNewPanelFocus);
			
		// Locate all the hero panels in the scroll gallery
		bool continueSearch = true;
		int i = 0;
		GameObject goChar = null;
		string charIndexStr = string.Empty;
		while(continueSearch) {
			// Panels are found by two-digit suffixes 00, 01 and so on. The search stops at the
			// first missing number, so a gap in the numbering hides every panel after it.
			charIndexStr = (i < 10 ? "0" : string.Empty) + i.ToString();
			goChar = GameObject.Find("Button_CharacterSelect_" + charIndexStr);
			if(goChar) {
				UICharacterSelectDisplay charScript = goChar.GetComponent<UICharacterSelectDisplay>();
				_charSelectDisplayList.Add(charScript);
				i++;
			}
			else {
				continueSearch = false;
			}
		}
		
		// Grab a list of all hero that are not hidden
		_iCharList = GameManager.Instance._characterDataList.FindAll( delegate (CharacterData element) {
			return !element.isHidden;			
		});
		
		// Sort Hero List
		if(!GameManager.Instance.isTutorialActive) {
			_iCharList = SortCharacterList(_iCharList);
		}
		
		// First load all the hero panels, and then delete any unused panels based on the # of Unused Characters
		for(i=0; i<_charSelectDisplayList.Count; i++) {
			if(i < _iCharList.Count) {
				// Initialize the panel with the newly loaded character
				_charSelectDisplayList[i].Initialize(_iCharList[i], new System.Action(OnNewPanelCharLoad));	

                // Set Active
                _charSelectDisplayList[i].SetAsEmpty(false);

			}
			else {							
				// Destroy takes effect at the end of the frame, so the grid is asked to reposition
				// rather than being repositioned right away.
				Destroy(_charSelectDisplayList[i].gameObject);
				scrollGrid.repositionNow = true;
			}
		}
		// Throws if there are more visible heroes than panels, because the count would be
		// negative.
		_charSelectDisplayList.RemoveRange(_iCharList.Count, _charSelectDisplayList.Count - _iCharList.Count);

		
		// Synch the update the Character Party member mugshot icons
		int[] partyArr = GameManager.Instance.playerData.PartyMemberIDs;		
		for(i=0; i<icoPartyMembers.Length; i++) {
			// Only ids above 0 are looked up; empty slots hold -1 elsewhere, so a hero with id 0
			// would also show as unknown here.
			if(partyArr[i] > 0) {
				CharacterData charData = GameManager.Instance.GetCharacterData(partyArr[i]);
				if(charData != null) {
					icoPartyMembers[i].spriteName = "Mugshot_" + charData.internalCharName.Replace(" ", string.Empty);
				}
				else {
					icoPartyMembers[i].spriteName = "Mugshot_Unknown";
				}
			}
			else {
				icoPartyMembers[i].spriteName = "Mugshot_Unknown";
			}
		}
		// Binds the centred panel and loads its model before the stats are drawn.
		OnNewPanelFocus();
		DisplayCharacterStats(_iCharList[0]);	
		
		
		EnableButton_PrevCharacter(false);
		if(_iCharList.Count > 1) {
			EnableButton_NextCharacter(true);
		}
		else {
			EnableButton_NextCharacter(false);
		}
	}
		

	
	public void Update() {
		// Perform mouse raycast and check for 3D model rotation
		if(Input.GetMouseButtonDown(0)) {
			// Cast a ray from camera position to mouse position
			Ray cursorRay = GameManager.Instance.nguiCam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hitInfo;
			
			// Perform raycasting to see if we're touching the model (max raycast range = 1500 units)
			RotateThrow curHitRotateScript = null;
			// Only colliders within 1500 units of the NGUI camera are tested. A hit on an object
			// without RotateThrow clears the current rotation target.
			if( Physics.Raycast( cursorRay, out hitInfo, 1500 ) ) {
				curHitRotateScript = hitInfo.collider.transform.gameObject.GetComponent<RotateThrow>();
				_curRotatingChar = curHitRotateScript;
				if(curHitRotateScript != null) {
					curHitRotateScript.OnMousePressDown();
				}
			}		
		}
		// Perform mouse button up check
		else if(Input.GetMouseButtonUp(0) && _curRotatingChar != null) {
			_curRotatingChar.OnMousePressUp();
			_curRotatingChar = null;
		}
		
	}

	/// <summary>
	/// The preview model is unloaded whenever the screen is disabled; the null check guards against
	/// the manager being gone during teardown.
	/// </summary>
	public void OnDisable() {
		if(MenuManager.Instance != null) {
			MenuManager.Instance.UnloadPreviewCharacter();
		}
	}
	
	/// <summary>
	/// Orders the store list in four groups: played heroes, newest play first; heroes that are
	/// recruited (or on delivery) but never played, highest unlock level first; Unlocked heroes,
	/// highest level first; Locked heroes, lowest level first. A default DateTime marks a hero that
	/// has never been played.
	/// </summary>
	public List<CharacterData> SortCharacterList(List<CharacterData> pCharList) {		
		
		// Grab 'Recruited' or 'Recovering' Characters
		List<CharacterData> pRecruitedCharacters = pCharList.FindAll( delegate(CharacterData element) {	
			return (element.recruiteState != RecruitState.Locked 
			        && element.recruiteState != RecruitState.Unlocked 
			        && element.curLastPlayTime != default(DateTime));
		});
		// Sort the Recruited characters list based on last play time
		pRecruitedCharacters.Sort( delegate(CharacterData p1, CharacterData p2) {
			return p1.curLastPlayTime.CompareTo(p2.curLastPlayTime);
		});
		// The sort is ascending, so reversing puts the latest play time first.
		pRecruitedCharacters.Reverse();
		
		
		
		// Grab 'Delevered 'Recruited' or 'Recovering' Characters
		List<CharacterData> pDeliveredCharacters = pCharList.FindAll( delegate(CharacterData element) {	
			return (element.recruiteState != RecruitState.Locked 
			        && element.recruiteState != RecruitState.Unlocked
			        && element.curLastPlayTime == default(DateTime));
		});
		// Sort the Recruited characters list based on Unlocked level
		pDeliveredCharacters.Sort( delegate(CharacterData p1, CharacterData p2) {
			return p1.lvlUnlocked.CompareTo(p2.lvlUnlocked);
		});
		pDeliveredCharacters.Reverse();
		
		
		
		
		// Grab 'Unlocked' Characters
		List<CharacterData> pUnlockedCharacters = pCharList.FindAll( delegate(CharacterData element) {
			return element.recruiteState == RecruitState.Unlocked;
		});
		// Sort the Recruited characters list based on Unlocked level
		pUnlockedCharacters.Sort( delegate(CharacterData p1, CharacterData p2) {
			return p1.lvlUnlocked.CompareTo(p2.lvlUnlocked);
		});
		pUnlockedCharacters.Reverse();
		
		
		
		// Grab 'Locked' Characters
		List<CharacterData> pLockedCharacters = pCharList.FindAll( delegate(CharacterData element) {
			return element.recruiteState == RecruitState.Locked;
		});
		// Sort the locked character list based on the level required to unlock
		pLockedCharacters.Sort( delegate(CharacterData p1, CharacterData p2) {
			// No reverse here: locked heroes stay lowest-level-first, so the nearest unlock comes
			// first.
			return p1.lvlUnlocked.CompareTo(p2.lvlUnlocked);
		});
		
		
		
		// Create a new character list
		List<CharacterData> sortedCharList = new List<CharacterData>(0);
		sortedCharList.AddRange(pRecruitedCharacters);
		sortedCharList.AddRange(pDeliveredCharacters);
		sortedCharList.AddRange(pUnlockedCharacters);
		sortedCharList.AddRange(pLockedCharacters);

		return sortedCharList;
	}
	
	public void UnloadCurrentCharacter() {
		if(_curFocalPanel != null) {
			UICharacterSelectDisplay[] curCharPanelList = _curFocalPanel.GetComponentsInChildren<UICharacterSelectDisplay>();
			for(int i=0; i<curCharPanelList.Length; i++) {
				curCharPanelList[i].UnloadModel();
			}
		}
	}

	public void DisplayCharacterStats(CharacterData pCharData) {
		// First, reset the recruit countdown elements
		StopDeliveryCountdown();
		StopRecoveryCountdown();

		_currentCharData = pCharData;
		
		// Set up Data values
		healthStatValue.text = _currentCharData.health.ToString("0");
		shotPowerStatValue.text = _currentCharData.shotPower.ToString("0");
		// Set up Shot Range and Movement Cost display
		distanceStatValue.text = _currentCharData.range.ToString("0");
		reloadSpeedStatValue.text = _currentCharData.reloadSpeed.ToString("0.#s");
		
		// Special Flame Thrower Weapon Elements
		aoeDurationStatValue.text = _currentCharData.dotLength.ToString("0.#");
		aoeRadiusStatValue.text = _currentCharData.aoeRadius.ToString("0.##");
		blitzStrStatValue.text = _currentCharData.blitzStrength.ToString("0");
		
		// Obtain current "level" for each stat
		int healthUpgRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.Health);
		int shotPowerUpgRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.ShotPower);
		int distanceUpgRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.Range);
		int reloadSpeedUpgRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.ReloadSpeed);
		int aoeDurationUpgRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.AOEDOTDuration);
		int aoeRadiusUpgRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.AOERadius);	
		int blitzPowerUpgRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.BlitzPower);	
		
		// Set up default progress bars while we update progress bars with proper values
		healthProgBar.sliderValue = 0.01f;
		shotPowerProgBar.sliderValue = 0.01f;
		distanceProgBar.sliderValue = 0.01f;
		reloadSpeedProgBar.sliderValue = 0.01f;
		aoeDurationProgBar.sliderValue = 0.01f;
		aoeRadiusProgBar.sliderValue = 0.01f;
		blitzStrProgBar.sliderValue = 0.01f;
		
		// Update each stat progress bar (doesn't set the text)
		if(healthUpgRank > 0) {
			// Rank as a fraction of the maximum, e.g. rank 3 with MAX_UPGRADE_RANK 10 gives 0.3.
			healthProgBar.sliderValue = ((float)healthUpgRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		if(shotPowerUpgRank > 0) {
			shotPowerProgBar.sliderValue = ((float)shotPowerUpgRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		if(distanceUpgRank > 0) {
			distanceProgBar.sliderValue = ((float)distanceUpgRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}	
		if(reloadSpeedUpgRank > 0) {
			reloadSpeedProgBar.sliderValue = ((float)reloadSpeedUpgRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}	
		if(aoeDurationUpgRank > 0) {
			aoeDurationProgBar.sliderValue = ((float)aoeDurationUpgRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		if(aoeRadiusUpgRank > 0) {
			aoeRadiusProgBar.sliderValue = ((float)aoeRadiusUpgRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		if(blitzPowerUpgRank > 0) {
			blitzStrProgBar.sliderValue = ((float)blitzPowerUpgRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		
		// Set up buy button UI
		if(_currentCharData.costHC > 0) {
			icoCashType.spriteName = "Icon_HardCash";
			_lblBuyBtnCostValue.text = _currentCharData.costHC.ToString();
		} else {
			icoCashType.spriteName = "Icon_SoftCash";
			_lblBuyBtnCostValue.text = _currentCharData.costSC.ToString();
		}
		
		// Set the Visible Buttons for the UI => Locked / Delivering / Recruited / Recovering
		SetActiveButton(pCharData);
	}

	/// <summary>
	/// Chooses one of the Locked, Delivering, Delivered, Unlocked, Recovering or Recovered layouts,
	/// then disables add-to-party if the hero is already in a party slot.
	/// </summary>
	public void SetActiveButton(CharacterData pCharData) {
		// The first branch tests pCharData while the later branches test _currentCharData; callers
		// pass the same object, so both refer to one hero.
		if (pCharData.recruiteState == RecruitState.Locked && GameManager.Instance.playerData.PlayerLevel < _currentCharData.lvlUnlocked) {
			// Set the Unlock button as the default
			btnExLockedModel.Show();
			btnExLockedModel.isEnabled = true;
			bkgBlackTrans.enabled = true;

			_btnRecruit.Show();
			_btnRecruit.isEnabled = false;
			_btnRecruitMsg.enabled = false;
			_btnRecruitScale.enabled = false;
			
			btnInstantRecovery.Hide();
			btnInstantRecovery.isEnabled = false;
			btnInstantRecoveryLock.Hide();
			btnInstantRecoveryLock.isEnabled = false;
			
			_btnAddToParty.Hide();
			_btnAddToParty.isEnabled = false;

			btnInstantRecruit.Hide();
			btnInstantRecruit.isEnabled = false;
			
			progRecoveryBar.gameObject.SetActive(false);
		} 
		else if (_currentCharData.recruiteState == RecruitState.Recruited || _currentCharData.recruiteState == RecruitState.UnDelivered) {
			System.DateTime deliveryTime = pCharData.curDeliveryTime;
			// A delivery time in the future means the hero is still in transit; otherwise the hero
			// is treated as delivered.
			if(deliveryTime > GameManager.Instance.netSyncClock.NowTime ) {
				// Set the Delivery Time
				_lblBuyBtnCostValue.text = "--";
				lblDeliveryTime.text = GameManager.ToCurrencyString((int)pCharData.deliverCost);
				
				// Model is being delivered
				btnExLockedModel.isEnabled = false;
				bkgBlackTrans.enabled = false;
				
				_btnRecruit.isEnabled = false;
				_btnRecruitMsg.enabled = false;
				_btnRecruitScale.enabled = false;
				_btnRecruit.Hide();
				
				btnInstantRecovery.Hide();
				btnInstantRecovery.isEnabled = false;
				btnInstantRecoveryLock.Hide();
				btnInstantRecoveryLock.isEnabled = false;
				
				_btnAddToParty.Hide();
				_btnAddToParty.isEnabled = false;

				btnInstantRecruit.Show();
				btnInstantRecruit.isEnabled = true;
				
				progRecoveryBar.gameObject.SetActive(false);
				
                // Start the Count down.
				ContinueDeliveryCountdown();
			}
			else {
				// Model has been Delivered!
				_lblBuyBtnCostValue.text = "--";
				
				btnExLockedModel.isEnabled = false;
				bkgBlackTrans.enabled = false;
				
				_btnRecruit.isEnabled = false;
				_btnRecruitMsg.enabled = false;
				_btnRecruitScale.enabled = false;
				_btnRecruit.Hide();
				
				btnInstantRecovery.Hide();
				btnInstantRecovery.isEnabled = false;
				btnInstantRecoveryLock.Hide();
				btnInstantRecoveryLock.isEnabled = false;
				
				_btnAddToParty.Show();
				_btnAddToParty.isEnabled = true;

				btnInstantRecruit.Hide();
				btnInstantRecruit.isEnabled = false;
				
				progRecoveryBar.gameObject.SetActive(false);
				_charSelectDisplayList[_curDisplayListIndex].SetRecruitState(RecruitState.Recruited, GameManager.Instance.playerData.IsPartyMember(pCharData.charID));
			}
		}
		else if(_currentCharData.recruiteState == RecruitState.Unlocked) {
			// Character is ready for delivery!
			btnExLockedModel.isEnabled = false;
			bkgBlackTrans.enabled = false;
			
			_btnRecruit.isEnabled = true;
			_btnRecruitMsg.enabled = true;
			_btnRecruitScale.enabled = true;
			_btnRecruit.Show();
			
			btnInstantRecovery.Hide();
			btnInstantRecovery.isEnabled = false;
			btnInstantRecoveryLock.Hide();
			btnInstantRecoveryLock.isEnabled = false;
			
			_btnAddToParty.Hide();
			_btnAddToParty.isEnabled = false;

			btnInstantRecruit.Hide();
			btnInstantRecruit.isEnabled = false;
			
			progRecoveryBar.gameObject.SetActive(false);
		}
		else if(_currentCharData.recruiteState == RecruitState.Recovering) {
			// See if Recovery time countdown has expired
			System.DateTime recoveryTime = pCharData.curRecoveryTime;
			if(recoveryTime > GameManager.Instance.netSyncClock.NowTime) {							
				// Recovery countdown in progress!, set the proper recovery time
				_lblBuyBtnCostValue.text = "--";
				lblRecoveryTime.text = GameManager.ToCurrencyString((int)_currentCharData.recoveryCost);
				
				btnExLockedModel.isEnabled = false;
				bkgBlackTrans.enabled = false;
				
				_btnRecruit.isEnabled = false; 
				_btnRecruitMsg.enabled = false;
				_btnRecruitScale.enabled = false;
				_btnRecruit.Hide();
				
				btnInstantRecovery.Show();
				btnInstantRecovery.isEnabled = true;
				btnInstantRecoveryLock.Show();
				btnInstantRecoveryLock.isEnabled = true;
				
				_btnAddToParty.Hide();
				_btnAddToParty.isEnabled = false;

				btnInstantRecruit.Hide();
				btnInstantRecruit.isEnabled = false;
				
				progRecoveryBar.gameObject.SetActive(true);
				
				// Activate the recruit stat set to on, and starts the countdown
				ContinueRecoveryCountdown();
			}
			else {
				//  Recovery countdown expired! Set the UI as if the character is now recruited and ready for player party!
				_lblBuyBtnCostValue.text = "--";

				btnExLockedModel.isEnabled = false;
				bkgBlackTrans.enabled = false;
				
				_btnRecruit.isEnabled = false; 
				_btnRecruitMsg.enabled = false;
				_btnRecruitScale.enabled = false;
				_btnRecruit.Hide();
				
				btnInstantRecovery.Hide();
				btnInstantRecovery.isEnabled = false;
				btnInstantRecoveryLock.Hide();
				btnInstantRecoveryLock.isEnabled = false;
				
				_btnAddToParty.Show();
				_btnAddToParty.isEnabled = true;

				btnInstantRecruit.Hide();
				btnInstantRecruit.isEnabled = false;
				
				progRecoveryBar.gameObject.SetActive(false);
				_charSelectDisplayList[_curDisplayListIndex].SetRecruitState(RecruitState.Recruited, false);
				GameManager.Instance.playerData.SaveCharacterRecruitState(_currentCharData.charID, RecruitState.Recruited);
			}
			
		}
		else if(_currentCharData.recruiteState == RecruitState.Locked && GameManager.Instance.playerData.PlayerLevel >= _currentCharData.lvlUnlocked) {
            // Arrive here only when I just unlocked All models. Update List and unlock models.
            int charDataIndex = GameManager.Instance._characterDataList.FindIndex( delegate (CharacterData element) {
	            return element.charID == _currentCharData.charID;			
            });			
            if(charDataIndex > -1) {
                _currentCharData.recruiteState = RecruitState.Unlocked;
                GameManager.Instance._characterDataList[charDataIndex].recruiteState = RecruitState.Unlocked;
                GameManager.Instance.playerData.SaveCharacterRecruitState(_currentCharData.charID, RecruitState.Unlocked);
                // The recursive call ends because the state is now Unlocked, which the branch
                // above handles.
                SetActiveButton(_currentCharData);
            }
		}
		

		
		// Runs after every branch, so this overrides any earlier enable of add-to-party when the
		// hero already holds a slot.
		int[] partyArr = GameManager.Instance.playerData.PartyMemberIDs;
		bool isCharInParty = false;
		for(int i=0; i < partyArr.Length; i++) {
			if(partyArr[i] == _currentCharData.charID) {
				isCharInParty = true;
				break;
			}
		}
		if(isCharInParty) {
			_btnAddToParty.isEnabled = false;
		}

	}
	
	/// <summary>
	/// Callback method from the confirmation window.
	/// </summary>
	/// <param name="pObject">P object.</param>
	public void UnlockSelectedModel(object pObject) {
		// The UI and saved state change only if the spend succeeds; a failed spend leaves
		// everything as it was.
		if(GameManager.Instance.SpendHardCash(_unlockModelCost)) {
			btnExLockedModel.Hide();
			bkgBlackTrans.enabled = false;
			_btnRecruit.isEnabled = true;
			_btnRecruitMsg.enabled = true;
			_btnRecruitScale.enabled = true;
			
			_charSelectDisplayList[_curDisplayListIndex].SetRecruitState(RecruitState.Unlocked, false);
			
			// Reset the recruit status in both player data and Character save data
			GameManager.Instance.playerData.SetCharRecruitStatus(_currentCharData.charID, RecruitState.Unlocked);
			GameManager.Instance.playerData.SaveCharacterRecruitState(_currentCharData.charID, RecruitState.Unlocked);
			
			// Reset the Button Display Mode
			SetActiveButton(_currentCharData);
			
			
			FlurryManager.Instance.LogEvent(FlurryManager.EVENT_UNLOCK_MODEL + "_" + _currentCharData.internalCharName, false);
		}
	}

	public void EnableButton_NextCharacter(bool pEnable) {
		_btnNextChar.isEnabled = pEnable;
		_btnNextCharMsg.enabled = pEnable;
		_btnNextCharScale.enabled = pEnable;
	}
	
	public void EnableButton_PrevCharacter(bool pEnable) {
		_btnPrevChar.isEnabled = pEnable;	
		_btnPrevCharMsg.enabled = pEnable;
		_btnPrevCharScale.enabled = pEnable;
	}
	
	public void ContinueDeliveryCountdown() {
		_isCountingDownDeliveryTime = true;
		// Started by string name so that StopCoroutine with the same name can halt it; calling
		// this twice without a stop runs two countdowns at once.
		StartCoroutine("__DeliveryCountdown");	
	}
	
	public void StopDeliveryCountdown() {
		// Must run before a new hero is displayed, otherwise the old coroutine keeps writing the
		// previous hero's time into the shared label.
		StopCoroutine("__DeliveryCountdown");
		_isCountingDownDeliveryTime = false;
	}
	
	private IEnumerator __DeliveryCountdown() {
		System.DateTime modelDeliverTime = _currentCharData.curDeliveryTime;
		// The loop ends either when the time passes or when StopDeliveryCountdown clears the flag;
		// a StopCoroutine by name also halts it before the completion code below runs.
		while(_isCountingDownDeliveryTime) {
			// The target is captured before the loop; restarting the countdown is the only way to
			// pick up a changed delivery time.
			if(modelDeliverTime > GameManager.Instance.netSyncClock.NowTime ) {
				TimeSpan timeRemaining = modelDeliverTime - GameManager.Instance.netSyncClock.NowTime;
				string arriveTime = GameManager.TimeSpanToString(timeRemaining);
				lblDeliveryTime.text = arriveTime;
				yield return new WaitForSeconds(1);
			} else {
				_isCountingDownDeliveryTime = false;
			}
		}

		// Everything from here runs only when the delivery time has passed, never after
		// StopDeliveryCountdown, because that stops the coroutine by name first.
		btnInstantRecruit.isEnabled = false;

		// Generate Particle that shows model delivery is complete!
		ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _curFocalPanel.transform, LayerMask.NameToLayer("GameSprites"));
		
		_lblBuyBtnCostValue.text = "--";
		btnExLockedModel.isEnabled = false;
		bkgBlackTrans.enabled = false;
		
		_btnRecruit.isEnabled = false;
		_btnRecruitMsg.enabled = false;
		_btnRecruitScale.enabled = false;
		_btnRecruit.Hide();
		
		_btnAddToParty.Show();
		_btnAddToParty.isEnabled = true;

		btnInstantRecruit.Hide();
		btnInstantRecruit.isEnabled = false;
		
		// Uses the display-list index, not _curCharIndex, so the two must point at the same hero
		// when the countdown completes.
		_charSelectDisplayList[_curDisplayListIndex].SetRecruitState(RecruitState.Recruited, false);
		
		// Persists the recruited state and delivery time after the UI has already switched to the
		// add-to-party layout.
		OnRecruitComplete();
	}	
		
		
		
	public void ContinueRecoveryCountdown() {
		_isCountingDownRecoveryTime = true;
		// Same naming rule as the delivery countdown: only StopRecoveryCountdown can halt this
		// coroutine.
		StartCoroutine("__RecoveryCountdown");	
	}
	
	public void StopRecoveryCountdown() {
		StopCoroutine("__RecoveryCountdown");
		_isCountingDownRecoveryTime = false;
	}
	
	private IEnumerator __RecoveryCountdown() {
		System.DateTime charRecoveryTime = _currentCharData.curRecoveryTime;
		while(_isCountingDownRecoveryTime) {
			// The target time is read once when the coroutine starts, so a later change to
			// curRecoveryTime on the data is not picked up until the countdown is restarted.
			if(charRecoveryTime > GameManager.Instance.netSyncClock.NowTime ) {
				TimeSpan timeRemaining = charRecoveryTime - GameManager.Instance.netSyncClock.NowTime;
				
				// Fraction of recovery elapsed, assuming recoveryTime is in minutes: with
				// recoveryTime 60 and 15 minutes left, |15/60 - 1| = 0.75. Abs keeps the bar
				// non-negative if the remaining time exceeds recoveryTime.
				progRecoveryBar.sliderValue = Mathf.Abs((float)timeRemaining.TotalMinutes / _currentCharData.recoveryTime - 1);
				lblRecoveryTime.text = GameManager.TimeSpanToString(timeRemaining);
				
				yield return new WaitForSeconds(1);
			} else {
				_isCountingDownRecoveryTime = false;
			}
		}
		
		// Copied into a local so the lookup delegate compares against a fixed id.
		int charID = _currentCharData.charID;
		int charDataIndex = GameManager.Instance._characterDataList.FindIndex( delegate (CharacterData element) {
			return element.charID == charID;			
		});		
		// FindIndex returns -1 when the hero is not in the master list, which would make this
		// indexer throw.
		GameManager.Instance._characterDataList[charDataIndex].recruiteState = RecruitState.Recruited;		
		GameManager.Instance.playerData.SaveCharacterRecruitState(charID, RecruitState.Recruited);
		
		_lblBuyBtnCostValue.text = "--";
		btnExLockedModel.isEnabled = false;
		bkgBlackTrans.enabled = false;
		_btnRecruit.isEnabled = false; 
		
		_btnRecruitMsg.enabled = false;
		_btnRecruitScale.enabled = false;
		_btnRecruit.Hide();
		
		btnInstantRecovery.Hide();
		btnInstantRecovery.isEnabled = false;
		btnInstantRecoveryLock.Hide();
		btnInstantRecoveryLock.isEnabled = false;
		
		_btnAddToParty.Show();
		_btnAddToParty.isEnabled = true;

		btnInstantRecruit.Hide();
		btnInstantRecruit.isEnabled = false;
		
		progRecoveryBar.gameObject.SetActive(false);
		_charSelectDisplayList[_curDisplayListIndex].SetRecruitState(RecruitState.Recruited, false);
		
		// The master list entry was already saved as Recruited above; this also marks the
		// displayed copy and saves its delivery time.
		OnRecruitComplete();
	}	
	
	public void OnRecruitComplete() {
		_currentCharData.recruiteState = RecruitState.Recruited;
		GameManager.Instance.playerData.SaveCharDeliverTime(_currentCharData.charID, _currentCharData.curDeliveryTime);		
		GameManager.Instance.playerData.SaveCharacterRecruitState(_currentCharData.charID, _currentCharData.recruiteState);
	}
}
