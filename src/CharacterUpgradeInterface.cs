/*
 * Drives a hero upgrade screen that shows a party member's preview model, a progress slider for
 * each upgrade type, and the stats and prices of the next stage of one focused upgrade type.
 * Initialize and the next/previous buttons call DisplayCharacter, which refreshes the sliders and
 * then either reuses the model already on stage or asks MenuManager to load one. The load callback
 * SetCharacter picks the focused type, and SetCurrentUpgradeType passes that stage to
 * DisplayUpgrade. The flags _isCharLoaded and _isCharUnloaded gate button input and make a new
 * load wait until the old model is destroyed. A successful purchase applies the upgrade, plays
 * effects, logs analytics and forces a reload without scale tweens.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CharacterUpgradeInterface : MonoBehaviour
{
	public static Vector3 CHAR_SPAWN_SIZE = new Vector3(0.03f,0.03f,0.03f);
	
	public UIButtonMessageEx btnBack;
	
	public UITexture imgUpgradeIcon;
	public UISprite imgCurCharMugshot;
	
	public UILabel lblCurCharName;
	public UILabel lblCurUpgradeName;
	public UILabel lblUpgradeDescription;
	public UILabel lblNextUpgradeName_Inst2;
	public UILabel lblBought;
	public UILabel lblUpgradeSoftCostValue;
	public UILabel lblUpgradeHardCostValue;
	public UILabel lblHealthBoost;
	public UILabel lblHealthStatWithBoost;
	public UISlider sldrHealthProgWithBoost;
	public UILabel lblShotPowerBoost;
	public UILabel lblShotPowerStatWithBoost;
	public UISlider sldrShotPowerProgWithBoost;
	public UILabel lblRangeBoost;
	public UILabel lblRangeStatWithBoost;
	public UISlider sldrRangeProgWithBoost;
	public UILabel lblReloadSpeedBoost;
	public UILabel lblReloadSpeedStatWithBoost;
	public UISlider sldrReloadSpeedProgWithBoost;
	public UILabel lblAOEDOTDurationBoost;
	public UILabel lblAOEDOTDurationStatWithBoost;
	public UISlider sldrAOEDOTDurationProgWithBoost;
	public UILabel lblAOERadiusBoost;
	public UILabel lblAOERadiusStatWithBoost;
	public UISlider sldrAOERadiusProgWithBoost;
	public UILabel lblBlitzStrengthBoost;
	public UILabel lblBlitzStrengthWithBoost;
	public UISlider sldrBlitzStrengthProgWithBoost;
	
	public GameObject upgradeTypeDisplay;
	public UIButtonScaleEx[] icoUpgradesScale;
	public UISprite[] icoUpgradesBkg;
	public UISprite[] icoUpgradesIcon;
	public UICenterOnScrollObjectEx[] icoUpgradesCenter;
	
	public AudioClip sfxUpgradeAdded;
	
	private UIButtonEx _btnHardBuyUpgrade;
	private UIButtonMessageEx _btnHardBuyUpgradeBtnMsg;
	private UIButtonScale _btnHardBuyUpgradeBtnScale;
	private UIButtonEx _btnSoftBuyUpgrade;
	private UIButtonMessageEx _btnSoftBuyUpgradeBtnMsg;
	private UIButtonScale _btnSoftBuyUpgradeBtnScale;
	
	/// <summary>
	/// Focused upgrade type, stored as its enum value. It survives character switches, so the same
	/// tab is reselected after each load.
	/// </summary>
	private int _curFocalBtnIndex;
	/// <summary>
	/// Position in playerData.PartyMemberIDs of the hero on screen. The next/previous buttons step
	/// it and wrap around at either end.
	/// </summary>
	private int _curPartyMemberIndex;
	
	private BaseCharacter _selectedCharacter;
	private CharUpgradesData _selectedCharUpgradeData;
	private CharacterData _selectedCharData;
	/// <summary>
	/// Stage shown in the detail panel, which the buy buttons purchase. DisplayUpgrade replaces a
	/// null with a default UpgradeData.
	/// </summary>
	private UpgradeData _selectedUpgrade;
	private RotateThrow _curRotatingChar;
	
	/// <summary>
	/// Handshake between loads. _isCharLoaded becomes true once a model is set and buttons may act.
	/// _isCharUnloaded becomes true once the previous model is destroyed, and __LoadHero waits on
	/// it.
	/// </summary>
	private bool _isCharLoaded;
	private bool _isCharUnloaded = true;
	
	public void BtnAction_NextChar()
	{
		// Ignored while a model is loading, so a second switch can't start before the first
		// finishes.
		if(!_isCharLoaded) { return; }
		
		int charToLoad = -1;
		// Steps forward with wrap-around and skips negative IDs. For example, with IDs {3, -1, 7}
		// and index 0, slot 1 is skipped and 7 loads at index 2.
		while(charToLoad < 0)
		{
			_curPartyMemberIndex++;
			if(_curPartyMemberIndex >= GameManager.Instance.playerData.PartyMemberIDs.Length)
			{
				_curPartyMemberIndex = 0;
			}
			
			charToLoad = GameManager.Instance.playerData.PartyMemberIDs[_curPartyMemberIndex];
		}
		
		CharacterData charData = GameManager.Instance.GetCharacterData(charToLoad);
		if(charData != null)
		{
			// DisplayCharacter loads this hero's own upgrades; the upgrade is shown once its model has
			// loaded (__SetCharacter).
			DisplayCharacter(charData, false);
		}
	}
	
	public void BtnAction_PrevChar()
	{
		if(!_isCharLoaded) { return; }
		
		int charToLoad = -1;
		while(charToLoad < 0)
		{
			// Same walk backwards; from index 0 it wraps to the last slot.
			_curPartyMemberIndex--;
			if(_curPartyMemberIndex < 0)
			{
				_curPartyMemberIndex = GameManager.Instance.playerData.PartyMemberIDs.Length - 1;
			}
			
			charToLoad = GameManager.Instance.playerData.PartyMemberIDs[_curPartyMemberIndex];
		}
		
		CharacterData charData = GameManager.Instance.GetCharacterData(charToLoad);
		if(charData != null)
		{
			DisplayCharacter(charData, false);
		}
	}
	
	public void BtnAction_UpgradeTypeSelect(float[] pParams)
	{
		// pParams[0] is both the icon index and the UpgradeType value, so icoUpgradesCenter must
		// be ordered like the enum.
		icoUpgradesCenter[(int)pParams[0]].Center();
		SetCurrentUpgradeType((UpgradeType)pParams[0]);
	}
	
	public void BtnAction_BuyUpgrade(float[] pParams)
	{
		// Purchases are refused until the model is set, because the code below reads
		// _selectedCharacter.
		if(!_isCharLoaded) 
		{ 
			MenuManager.Instance.DisplayTextLabel("Please Wait A Moment", 2.0f);
			return; 
		}
		
		// The button passes 1 for hard cash; any other value pays with soft cash.
		bool useHardCash = pParams[0] == 1 ? true : false;
		
		UpgradeData data 				= 	_selectedUpgrade;
		// Kept for types the switch does not list. It is only used when the stage just bought is
		// the maximum.
		AchievementActionType achType 	= 	AchievementActionType.EarnSC;
		// GameManager decides whether the purchase succeeds. Only then are the local stats changed
		// and effects played.
		if(GameManager.Instance.BuyUpgrade(data, _selectedCharacter.myData.charID, useHardCash))
		{
			_selectedCharacter.myData.ApplyUpgrade(data);
			
			int upgradeLevel = data.rank;
			// isMaxed is true when the bought stage is the last one, and that is the only case
			// where the full-training achievement is tracked.
			bool isMaxed = false;
			if(data.rank < UpgradeData.MAX_UPGRADE_RANK)
			{
				upgradeLevel = data.rank + 1;
			}
			else
			{
				isMaxed = true;
			}
			
			AudioManager.Instance.PlaySFXClip(sfxUpgradeAdded, AudioPriority.Menu, 0, false);
			// Each type bursts stars at the body points it affects, skipping any point the model
			// lacks.
			switch(data.type)
			{
				case UpgradeType.ReloadSpeed:
					achType = 	AchievementActionType.FullyTrainReload;
					
					if(_selectedCharacter.leftBootPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.leftBootPoint);
					}
					
					if(_selectedCharacter.rightBootPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.rightBootPoint);
					}
					break;
				case UpgradeType.Range:
					achType = 	AchievementActionType.FullyTrainRange;
					if(_selectedCharacter.leftHandPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.leftHandPoint);
					}
					
					if(_selectedCharacter.rightHandPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.rightHandPoint);
					}
					break;
				case UpgradeType.ShotPower:
					achType = 	AchievementActionType.FullyTrainShotPower;
					if(_selectedCharacter.leftWeaponPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.leftWeaponPoint);
					}
					
					if(_selectedCharacter.rightWeaponPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.rightWeaponPoint);
					}
					break;
				case UpgradeType.Health:
					achType = 	AchievementActionType.FullyTrainHealth;
					if(_selectedCharacter.torsoPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.torsoPoint);
					}
					break;
				case UpgradeType.AOEDOTDuration:
					achType = 	AchievementActionType.FullyTrainAOEDOTDuration;
					if(_selectedCharacter.torsoPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.torsoPoint);
					}
					break;
				case UpgradeType.AOERadius:
					achType = 	AchievementActionType.FullyTrainAOERadius;
					if(_selectedCharacter.torsoPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.torsoPoint);
					}
					break;
				case UpgradeType.BlitzPower:
					achType = AchievementActionType.FullyTrainBlitz;
					if(_selectedCharacter.leftWeaponPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.leftWeaponPoint);
					}
					
					if(_selectedCharacter.rightWeaponPoint)
					{
						ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _selectedCharacter.rightWeaponPoint);
					}
					break;
			}
			
			// The event name joins the constant, the type and the bought rank with underscores.
			// For example, Health at rank 3 gives the constant followed by _Health_3.
			string upgradeEvent = FlurryManager.EVENT_ATTRIBUTE_UPGRADED + "_" + data.type.ToString() + "_" + data.rank.ToString();
			FlurryManager.Instance.LogEvent(upgradeEvent, false);
			
			if(isMaxed)
			{
				AchievementManager.Instance.TrackAction(achType, _selectedCharacter.myData.charID, 1);	
			}
			
			// A forced reload rebuilds the model and panel so the new stats and the next stage
			// appear.
			DisplayCharacter(_selectedCharacter.myData, true);
		}
		else
		{
			Debug.Log("Purchase not completed successfully.");
		}
	}
	
	public void BtnAction_Done()
	{
		MenuManager.Instance.DisplayHeroMenu();
	}
	
	public void Initialize(int pCharID)
	{
		_isCharLoaded = false;
		// Falls back to slot 0 when pCharID isn't in the party.
		_curPartyMemberIndex = 0;
		for(int i = 0; i < GameManager.Instance.playerData.PartyMemberIDs.Length; ++i)
		{
			if(GameManager.Instance.playerData.PartyMemberIDs[i] == pCharID)
			{
				_curPartyMemberIndex = i;
				break;
			}
		}
		
		// Buy buttons start disabled, with their message and scale components off; DisplayUpgrade
		// enables them once a priced stage is shown. The EnableButton methods depend on these
		// lookups having found the buttons.
		GameObject objBtn = GameObject.Find("Button_HardBuyUpgrade");
		if(objBtn)
		{
			_btnHardBuyUpgrade = objBtn.GetComponent<UIButtonEx>();
			_btnHardBuyUpgradeBtnMsg = objBtn.GetComponent<UIButtonMessageEx>();
			_btnHardBuyUpgradeBtnScale = objBtn.GetComponent<UIButtonScale>();
			_btnHardBuyUpgrade.isEnabled = false;
			_btnHardBuyUpgradeBtnMsg.enabled = false;
			_btnHardBuyUpgradeBtnScale.enabled = false;
		}
		
		objBtn = GameObject.Find("Button_SoftBuyUpgrade");
		if(objBtn)
		{
			_btnSoftBuyUpgrade = objBtn.GetComponent<UIButtonEx>();
			_btnSoftBuyUpgradeBtnMsg = objBtn.GetComponent<UIButtonMessageEx>();
			_btnSoftBuyUpgradeBtnScale = objBtn.GetComponent<UIButtonScale>();
			_btnSoftBuyUpgrade.isEnabled = false;
			_btnSoftBuyUpgradeBtnMsg.enabled = false;
			_btnSoftBuyUpgradeBtnScale.enabled = false;
		}
		
		// Placeholder text until DisplayUpgrade fills in the real stats.
		lblHealthStatWithBoost.text = "0";
		lblShotPowerStatWithBoost.text = "0";
		lblRangeStatWithBoost.text = "0";
		lblReloadSpeedStatWithBoost.text = "0";
		lblAOEDOTDurationStatWithBoost.text = "0";
		lblAOERadiusStatWithBoost.text = "0";
		lblBlitzStrengthWithBoost.text = "0";
		
		lblHealthBoost.text = string.Empty;
		lblShotPowerBoost.text = string.Empty;
		lblRangeBoost.text = string.Empty;
		lblReloadSpeedBoost.text = string.Empty;
		lblAOEDOTDurationBoost.text = string.Empty;
		lblAOERadiusBoost.text = string.Empty;
		lblBlitzStrengthBoost.text = string.Empty;
		
		// Every opening starts on the Health tab.
		_curFocalBtnIndex = (int)UpgradeType.Health;
		CharacterData charData = GameManager.Instance.GetCharacterData(pCharID);
		if(charData != null)
		{
			DisplayCharacter(charData);
		}
	}
	
	public void Update()
	{
		// A press starts dragging whichever preview model is hit on the PlayerMenu layer within
		// 1500 units of the NGUI camera, and the release ends that drag. Only one model is tracked
		// at a time.
		if(Input.GetMouseButtonDown(0))
		{
			Ray camRay = GameManager.Instance.nguiCam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if(Physics.Raycast(camRay,out hit,1500.0f, 1<<LayerMask.NameToLayer("PlayerMenu")))
			{
				_curRotatingChar = hit.collider.transform.gameObject.GetComponent<RotateThrow>();
				if(_curRotatingChar != null)
				{
					_curRotatingChar.OnMousePressDown();
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			if(_curRotatingChar != null)
			{
				_curRotatingChar.OnMousePressUp();
				_curRotatingChar = null;
			}
		}
	}
	
	public void LoadHero(CharacterData pCharData, bool pTweenOnStage = true)
	{
		StartCoroutine(__LoadHero(pCharData, pTweenOnStage));
	}
	private IEnumerator __LoadHero(CharacterData pCharData, bool pTweenOnStage)
	{
		// Waits for __UnloadCurrentHero to destroy the previous model, so two heroes are never on
		// stage together.
		while(!_isCharUnloaded)
		{
			yield return new WaitForEndOfFrame();
		}
		
		_isCharLoaded = false;
		Vector3 startScale = Vector3.zero;
		// A near-zero start scale lets __SetCharacter grow the model in over 0.15 s. Otherwise the
		// model appears at full size and that tween changes nothing.
		if(pTweenOnStage)
		{
			startScale = Vector3.one * 0.0001f;
		}
		else
		{
			startScale = Vector3.one;
		}
		
		// SetCharacter is called back with the spawned model.
		MenuManager.Instance.LoadPreviewCharacter(pCharData, Quaternion.identity, startScale, SetCharacter);
	}
	
	public void SetCharacter(BaseCharacter pChar)
	{
		// Unity's overloaded == makes a destroyed component compare equal to null. So if this
		// screen closed during loading, the new model is destroyed instead of shown.
		if(this != null)
		{
			StartCoroutine(__SetCharacter(pChar));
		}
		else
		{
			Destroy(pChar.gameObject);
		}
	}
	private IEnumerator __SetCharacter(BaseCharacter pChar)
	{
		_selectedCharacter = pChar;
		
		_selectedCharacter = pChar;
		// Grows the model from its start scale to full size. The focused upgrade is then shown
		// using the new model's data.
		HOTween.To(pChar.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one));

		btnBack.enabled = true;
		_isCharLoaded = true;
		_isCharUnloaded = false;
		
		SetCurrentUpgradeType((UpgradeType)_curFocalBtnIndex);
		yield return new WaitForEndOfFrame();
	}
	
	public void UnloadCurrentHero(bool pTweenOffStage = true)
	{
		if(_selectedCharacter)
		{
			// Cleared before the coroutine starts so a pending LoadHero waits for it. With no
			// model, the flag is left as it was.
			_isCharUnloaded = false;
			StartCoroutine(__UnloadCurrentHero(pTweenOffStage));
		}
	}
	private IEnumerator __UnloadCurrentHero(bool pTweenOffStage)
	{
		// The field is nulled at once so other code stops using the model while it shrinks.
		GameObject oldHero = _selectedCharacter.gameObject;
		_selectedCharacter = null;
		
		if(pTweenOffStage)
		{
			// Shrinks the model over 0.15 s, waits for the tween to finish, then pauses 0.2 s
			// before destroying it.
			yield return StartCoroutine(HOTween.To(oldHero.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one * 0.001f)).WaitForCompletion());
			yield return new WaitForSeconds(0.2f);
		}
		
		// With no tween, this coroutine runs to here synchronously inside StartCoroutine. A
		// LoadHero called right after therefore finds _isCharUnloaded already true.
		Destroy(oldHero);
		_isCharUnloaded = true;
	}
	
	public void DisplayCharacter(CharacterData pCharData, bool pForceReload = false)
	{
		Quaternion rotation = Quaternion.identity;
		if(_selectedCharacter != null && _selectedCharacter.myData == pCharData)
		{
			rotation = _selectedCharacter.transform.localRotation;
		}

		lblCurCharName.text = pCharData.displayCharName;
		
		// Passes the hero's upgrade template to playerData.LoadCharacterUpgrades. The result is
		// kept as _selectedCharUpgradeData, which SetCurrentUpgradeType reads ranks from.
		CharUpgradesData charUpgrades = GameManager.Instance.GetCharacterUpgradesData(pCharData.internalCharName);
		CharUpgradesData charUpgradeData = GameManager.Instance.playerData.LoadCharacterUpgrades(pCharData.charID, charUpgrades);
		
		int charHpBoostRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.Health);
		int charShotPowerBoostRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.ShotPower);
		int charRangeBoostRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.Range);
		int charReloadSpeedBoostRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.ReloadSpeed);
		int charAOEDOTBoostRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.AOEDOTDuration);
		int charAOERadiusBoostRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.AOERadius);
		int charBlitzPowerBoostRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.BlitzPower);
		
		
		// Sliders show rank divided by MAX_UPGRADE_RANK, and rank 0 keeps a small 0.01 instead of
		// zero. If the maximum were 5, rank 2 would fill 0.4.
		sldrHealthProgWithBoost.sliderValue = 0.01f;
		sldrShotPowerProgWithBoost.sliderValue = 0.01f;
		sldrRangeProgWithBoost.sliderValue = 0.01f;
		sldrReloadSpeedProgWithBoost.sliderValue = 0.01f;
		sldrAOEDOTDurationProgWithBoost.sliderValue = 0.01f;
		sldrAOERadiusProgWithBoost.sliderValue = 0.01f;
		sldrBlitzStrengthProgWithBoost.sliderValue = 0.01f;
		if(charHpBoostRank > 0)
		{
			sldrHealthProgWithBoost.sliderValue = ((float)charHpBoostRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		
		if(charShotPowerBoostRank > 0)
		{
			sldrShotPowerProgWithBoost.sliderValue = ((float)charShotPowerBoostRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		
		if(charRangeBoostRank > 0)
		{
			sldrRangeProgWithBoost.sliderValue = ((float)charRangeBoostRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		
		if(charReloadSpeedBoostRank > 0)
		{
			sldrReloadSpeedProgWithBoost.sliderValue = ((float)charReloadSpeedBoostRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		
		if(charAOEDOTBoostRank > 0)
		{
			sldrAOEDOTDurationProgWithBoost.sliderValue = ((float)charAOEDOTBoostRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		
		if(charAOERadiusBoostRank > 0)
		{
			sldrAOERadiusProgWithBoost.sliderValue = ((float)charAOERadiusBoostRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		
		if(charBlitzPowerBoostRank > 0)
		{ 
			sldrBlitzStrengthProgWithBoost.sliderValue = ((float)charBlitzPowerBoostRank / (float)UpgradeData.MAX_UPGRADE_RANK);
		}
		
		_selectedCharData = pCharData;
		_selectedCharUpgradeData = charUpgradeData;
		
		// A forced reload swaps in a fresh model at full scale with no tweens, even for the same
		// hero. __LoadHero sets _isCharLoaded back to false right after.
		if(pForceReload)
		{
			_isCharLoaded = true;
			_isCharUnloaded = false;
			btnBack.enabled = false;
			UnloadCurrentHero(false);
			LoadHero(pCharData, false);
		}
		else
		{
			// Adopts the model already on the preview stage, if any, so the same hero is not
			// loaded twice.
			if(MenuManager.Instance.IsCharPreviewStageShowing)
			{
				_selectedCharacter = MenuManager.Instance.heroPreviewStage.GetPreviewHero();
			}
		
			if (_selectedCharacter != null)
			{
				// For a different hero, the old model tweens out and the new one tweens in. For
				// the same hero, the model is reused and only the panel refreshes.
				if (_selectedCharacter.myData.charID != pCharData.charID)
				{
					_isCharLoaded = false;
					_isCharUnloaded = false;
					btnBack.enabled = false;
					UnloadCurrentHero();
					LoadHero(pCharData);
				}
				else
				{
					btnBack.enabled = true;
					_isCharLoaded = true;
					_isCharUnloaded = false;
					
					SetCurrentUpgradeType((UpgradeType)_curFocalBtnIndex);
				}
			}
			else
			{
				// With no model there is nothing to unload, so _isCharUnloaded is set true to let
				// __LoadHero start at once.
				_isCharLoaded = false;
				_isCharUnloaded = true;
				btnBack.enabled = false;
				LoadHero(pCharData);
			}
		}


	}
	
	public void SetCurrentUpgradeType(UpgradeType pType)
	{
		// Shows the stage after the current rank, or the last stage when maxed. For example, rank
		// 0 shows stage 1, and rank MAX_UPGRADE_RANK shows that stage with isMaxed set.
		int maxLevel = UpgradeData.MAX_UPGRADE_RANK;
		int curRank = _selectedCharUpgradeData.GetUpgradeRank(pType);
		bool isMaxed = false;
		if(curRank >= maxLevel)
		{
			isMaxed = true;
		}
		else
		{
			curRank += 1;
		}
		
		_curFocalBtnIndex = (int)pType;
		CharUpgradesData charUpgrades = GameManager.Instance.GetCharacterUpgradesData(_selectedCharData.internalCharName);
		// Stage data comes from the hero's template upgrades, not from the saved progress.
		UpgradeData data = charUpgrades.GetUpgradeDataByType(pType, curRank);
		DisplayUpgrade(data, isMaxed);
	}
	
	public void DisplayUpgrade(UpgradeData pUpgradeData, bool pIsMaxed)
	{
		bool isMaxed = pIsMaxed;
		if(pUpgradeData == null)
		{
			pUpgradeData = new UpgradeData();
		}
		_selectedUpgrade = pUpgradeData;

		string valueText = string.Empty;

		// Array index equals the UpgradeType value, so the four icon arrays must follow the enum's
		// order. The focused icon grows and draws above the others.
		for(int i = 0; i < icoUpgradesScale.Length; ++i)
		{
			if(i == (int)pUpgradeData.type)
			{
				icoUpgradesScale[i].Grow();
				icoUpgradesBkg[i].depth = 26;
				icoUpgradesIcon[i].depth = 28;
			}
			else
			{
				icoUpgradesScale[i].Shrink();
				icoUpgradesBkg[i].depth = 23;
				icoUpgradesIcon[i].depth = 25;
			}
		}
		
		// Stats are read from the live model's data, so _selectedCharacter must be set. After a
		// purchase, ApplyUpgrade has already changed these values.
		lblHealthStatWithBoost.text = _selectedCharacter.myData.health.ToString("0");
		lblShotPowerStatWithBoost.text = _selectedCharacter.myData.shotPower.ToString("0");
		lblRangeStatWithBoost.text = _selectedCharacter.myData.range.ToString("0");
		lblReloadSpeedStatWithBoost.text = _selectedCharacter.myData.reloadSpeed.ToString("0.#s");
		lblAOEDOTDurationStatWithBoost.text = _selectedCharacter.myData.dotLength.ToString("0.#");
		lblAOERadiusStatWithBoost.text = _selectedCharacter.myData.aoeRadius.ToString("0.##");
		lblBlitzStrengthWithBoost.text = _selectedCharacter.myData.blitzStrength.ToString("0");
		
		lblUpgradeDescription.text = _selectedUpgrade.description;
		// Each boost label shows a positive delta as +n in green and a negative one in red. It
		// shows nothing when the delta is zero or the type is maxed.
		if(_selectedUpgrade.health > 0 && !isMaxed)
		{
			lblHealthBoost.text = "+" + _selectedUpgrade.health.ToString();
			lblHealthBoost.color = Color.green;			
		}
		else if(_selectedUpgrade.health < 0 && !isMaxed)
		{
			lblHealthBoost.text = _selectedUpgrade.health.ToString();
			lblHealthBoost.color = Color.red;
		}
		else
		{
			lblHealthBoost.text = string.Empty;
		}
		
		if(_selectedUpgrade.shotPower > 0 && !isMaxed)
		{
			lblShotPowerBoost.text = "+" + _selectedUpgrade.shotPower.ToString();
			lblShotPowerBoost.color = Color.green;			
		}
		else if(_selectedUpgrade.shotPower < 0 && !isMaxed)
		{
			lblShotPowerBoost.text = _selectedUpgrade.shotPower.ToString();
			lblShotPowerBoost.color = Color.red;
		}
		else
		{
			lblShotPowerBoost.text = string.Empty;
		}
		
		if(_selectedUpgrade.range > 0 && !isMaxed)
		{
			lblRangeBoost.text = "+" + _selectedUpgrade.range.ToString();
			lblRangeBoost.color = Color.green;			
		}
		else if(_selectedUpgrade.range < 0 && !isMaxed)
		{
			lblRangeBoost.text = _selectedUpgrade.range.ToString();
			lblRangeBoost.color = Color.red;
		}
		else
		{
			lblRangeBoost.text = string.Empty;
		}
		
		// Reload speed is the exception: a positive value is shown with a minus sign, in green.
		if(_selectedUpgrade.reloadSpeed > 0 && !isMaxed)
		{
			lblReloadSpeedBoost.text = "-" + _selectedUpgrade.reloadSpeed.ToString();
			lblReloadSpeedBoost.color = Color.green;			
		}
		else if(_selectedUpgrade.reloadSpeed < 0 && !isMaxed)
		{
			lblReloadSpeedBoost.text = _selectedUpgrade.reloadSpeed.ToString();
			lblReloadSpeedBoost.color = Color.red;
		}
		else
		{
			lblReloadSpeedBoost.text = string.Empty;
		}
		
		if(_selectedUpgrade.dotLength > 0 && !isMaxed)
		{
			lblAOEDOTDurationBoost.text = "+" + _selectedUpgrade.dotLength.ToString();
			lblAOEDOTDurationBoost.color = Color.green;			
		}
		else if(_selectedUpgrade.dotLength < 0 && !isMaxed)
		{
			lblAOEDOTDurationBoost.text = _selectedUpgrade.dotLength.ToString();
			lblAOEDOTDurationBoost.color = Color.red;
		}
		else
		{
			lblAOEDOTDurationBoost.text = string.Empty;
		}
		
		if(_selectedUpgrade.aoeRadius > 0 && !isMaxed)
		{
			lblAOERadiusBoost.text = "+" + _selectedUpgrade.aoeRadius.ToString();
			lblAOERadiusBoost.color = Color.green;			
		}
		else if(_selectedUpgrade.aoeRadius < 0 && !isMaxed)
		{
			lblAOERadiusBoost.text = _selectedUpgrade.aoeRadius.ToString();
			lblAOERadiusBoost.color = Color.red;
		}
		else
		{
			lblAOERadiusBoost.text = string.Empty;
		}
		
		if(_selectedUpgrade.blitz > 0 && !isMaxed)
		{
			lblBlitzStrengthBoost.text = "+" + _selectedUpgrade.blitz.ToString();
			lblBlitzStrengthBoost.color = Color.green;			
		}
		else if(_selectedUpgrade.blitz < 0 && !isMaxed)
		{
			lblBlitzStrengthBoost.text = _selectedUpgrade.blitz.ToString();
			lblBlitzStrengthBoost.color = Color.red;
		}
		else
		{
			lblBlitzStrengthBoost.text = string.Empty;
		}
		
		
		
		if(pIsMaxed)
		{
			// When maxed, the final stage is shown as current. Otherwise the shown rank is the
			// next stage and current is rank - 1: rank 1 gives Base and Stage 1, and rank 3 gives
			// Stage 2 and Stage 3.
			lblCurUpgradeName.text = "Current " + _selectedUpgrade.upgradeName.ToString() + " - Stage " + UpgradeData.MAX_UPGRADE_RANK.ToString();
			lblNextUpgradeName_Inst2.text = string.Empty;
		}
		else
		{
			lblCurUpgradeName.text = "Current " + _selectedUpgrade.upgradeName.ToString() + (_selectedUpgrade.rank - 1 == 0 ? " - Base" : " - Stage " + (_selectedUpgrade.rank - 1).ToString());
			lblNextUpgradeName_Inst2.text = "Stage " + _selectedUpgrade.rank.ToString() + "\nUpgrade For:";
		}
		
		// A price of zero or less disables that currency's button and shows --.
		if(_selectedUpgrade.hardCashCost > 0)
		{
			EnableButton_HardBuyUpgrade(true);
			lblUpgradeHardCostValue.text = _selectedUpgrade.hardCashCost.ToString();
		}
		else
		{
			EnableButton_HardBuyUpgrade(false);
			lblUpgradeHardCostValue.text = "--";
		}
		
		if(_selectedUpgrade.softCashCost > 0)
		{
			EnableButton_SoftBuyUpgrade(true);
			lblUpgradeSoftCostValue.text = _selectedUpgrade.softCashCost.ToString();
		}
		else
		{
			EnableButton_SoftBuyUpgrade(false);
			lblUpgradeSoftCostValue.text = "--";
		}
		
		// Maxed overrides the price checks above and disables both buttons.
		if(isMaxed)
		{
			lblBought.text = "Fully Trained!";
			lblUpgradeSoftCostValue.text = "--";
			lblUpgradeHardCostValue.text = "--";
			EnableButton_HardBuyUpgrade(false);
			EnableButton_SoftBuyUpgrade(false);
		}
		else
		{
			lblBought.text = string.Empty;
		}
	}
	
	public void EnableButton_HardBuyUpgrade(bool pEnable)
	{
		// Toggles all three components together, so a disabled button neither reacts visually nor
		// sends its message.
		_btnHardBuyUpgrade.isEnabled = pEnable;
		_btnHardBuyUpgradeBtnMsg.enabled = pEnable;
		_btnHardBuyUpgradeBtnScale.enabled = pEnable;
	}

	public void EnableButton_SoftBuyUpgrade(bool pEnable)
	{
		_btnSoftBuyUpgrade.isEnabled = pEnable;
		_btnSoftBuyUpgradeBtnMsg.enabled = pEnable;
		_btnSoftBuyUpgradeBtnScale.enabled = pEnable;
	}
}
