/*
 * Builds each menu screen from prefabs under Resources "InterfaceObjects/", parents it under
 * uiPanelSpawnRoot and sends its button messages back to this component. On-screen UI is kept in
 * three slots: a panel (curUIPanel), a window (curUIWindow) and a HUD (curUIHUD). A non-additive
 * load into the panel or window slot destroys that slot's previous object and records the new one.
 * An additive load leaves the old object in place and does not record the new one, so the caller
 * or a coroutine here must remove it. The BtnAction_ callbacks forward to the Display methods or
 * to other managers, and coroutines run the cloud-swipe transitions, confirm windows and pulsing
 * effects. The class also tracks a 3D hero preview stage, the background texture and overlays such
 * as loading screens and text labels, each with its own flag.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MenuManager : MonoBehaviour 
{
	/// <summary>
	/// Seconds used for panel and window scale-in tweens and background fades. Several coroutines
	/// also wait this long before initializing an interface, so changing it changes both the
	/// animation and that delay.
	/// </summary>
	public static float PANEL_TWEEN_IN_TIME = 0.3f;
	
	private static MenuManager _instance;
	/// <summary>
	/// Found lazily with FindObjectOfType on first access and then cached; Initialize also assigns
	/// it. If no MenuManager exists, the getter logs a message and returns null.
	/// </summary>
	public static MenuManager Instance
	{
		get
	    {
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(MenuManager)) as MenuManager;
				if(_instance == null)
				{
					Debug.Log("Could not locate a MenuManager object. You must have exactly one MenuManager in the scene.");
				}
			}
	
	        return _instance;
	    }
	}
	
	public GameObject CurrentUIPanel
	{
		get 
		{
			return curUIPanel;
		}
	}
	
	/// <summary>
	/// Tests the heroPreviewStage reference rather than the private isCharPreviewStageShowing flag.
	/// LoadHeroPreviewStage and the unload methods set the reference and the flag together.
	/// </summary>
	public bool IsCharPreviewStageShowing
	{
		get 
		{
			return heroPreviewStage != null;
		}
	}
	
	public GameObject uiRoot;
	public GameObject uiPanelSpawnRoot;
	public UITexture bkgTexture;
	
	/// <summary>
	/// The panel loaded non-additively most recently. _LoadNewUIPanel compares a requested name
	/// against this object's name to avoid rebuilding the same panel.
	/// </summary>
	[HideInInspector]
	public GameObject curUIPanel;
	[HideInInspector]
	public GameObject curUIWindow;
	[HideInInspector]
	public GameObject curUIHUD;
	[HideInInspector]
	public HeroPreviewStage heroPreviewStage;
	[HideInInspector]
	public GameObject charPreviewSpawnPoint;
	[HideInInspector]
	public GameObject charPreviewShadow;
	
	/// <summary>
	/// Spinner created as a child of the loading screen and rotated by __SpinLoadingSpinner while
	/// that screen is up.
	/// </summary>
	private GameObject _curLoadingSpinner;
	
	/// <summary>
	/// Name of the background last loaded into bkgTexture. LoadBackground skips the load when the
	/// same name is requested again.
	/// </summary>
	private string _curBkgName;
	
	/// <summary>
	/// Holds whichever loading overlay was shown last, from either DisplayLoadingScreen or
	/// DisplayiTunesLoadingScreen; each Hide method destroys the object this field points at.
	/// </summary>
	private GameObject loadingScreenPanel;
	
	private GameObject reconnectWindow;
	private GameObject curTextLabel;
	
	/// <summary>
	/// Show/hide flags. Each Display/Hide pair checks its own flag before destroying or creating
	/// its overlay.
	/// </summary>
	private	bool isReconnectShowing;
	private	bool isTextLabelShowing;
	private	bool isLoadingScreenShowing;
	private bool isiTunesLoadingShowing;
	private bool isCharPreviewStageShowing;
	private bool isMenuTransitioning;	

	/// <summary>
	/// Set by the Display methods once a screen is reached; the coroutine-driven screens set it
	/// only after their setup finishes.
	/// </summary>
	MenuState currentMenuState;
	
	/// <summary>
	/// Sets the singleton to this component and clears the flags, the preview-stage reference, the
	/// background name and the loading panel reference. It destroys nothing, so objects that
	/// already exist stay in the scene but are no longer tracked.
	/// </summary>
	public void Initialize()
	{
		_instance = this;
		
		isReconnectShowing = false;
		isCharPreviewStageShowing = false;
		isMenuTransitioning = false;
		isTextLabelShowing = false;
		isLoadingScreenShowing = false;
		isiTunesLoadingShowing = false;
		heroPreviewStage = null;
		_curBkgName = string.Empty;
		
		loadingScreenPanel = null;
	}
	
	#region Menu Button Callbacks
	
	/// <summary>
	/// pParams[0] selects the currency type (0 soft, 1 hard) and pParams[1] indexes the matching
	/// product ID array; the float-to-int casts truncate. For example, {1, 2} buys
	/// HardCashProductIDs[2], and any other type value does nothing.
	/// </summary>
	public void BtnAction_IAP_BuyCurrencyItem(float[] pParams)
	{
		int currencyType = (int)pParams[0];
		int currencyID = (int)pParams[1];
		
		Log.Instance.Add("Request Currency Item Purchase - Type:" +currencyType.ToString()+", Value: "+currencyID.ToString());
		if(currencyType==0) //softcash
		{
			IAPManager.Instance.PurchaseCurrency(currencyType, currencyID, IAPManager.Instance.SoftCashProductIDs[currencyID], 1);
		}
		else if(currencyType==1) //hardcash
		{
			IAPManager.Instance.PurchaseCurrency(currencyType, currencyID, IAPManager.Instance.HardCashProductIDs[currencyID], 1);
		}
	}
	
	public void BtnAction_IAP_ConfirmCurrencyDeal(float[] pParams)
	{
		Log.Instance.Add("Request Offered Currency Deal Item Purchase");
		IAPManager.Instance.PurchaseCurrencyDeal(1);
	}
	
	/// <summary>
	/// Offers the paid refill only while energy is below PlayerData.MAX_ENERGY; at or above the
	/// cap, a confirm window explains why.
	/// </summary>
	public void BtnAction_RealMoneyEnergyRefill(float[] pParams)
	{
		if(GameManager.Instance.playerData.PlayerEnergy < PlayerData.MAX_ENERGY)
		{
			Log.Instance.Add("Request Energy Refill Purchase");
			IAPManager.Instance.PurchaseEnergy(1);
		}
		else
		{
			DisplayConfirmWindow("Energy Full!", "Your energy is already full silly!");
		}
	}
	
	/// <summary>
	/// Refills only if SpendHardCash reports success; when the spend fails, nothing further happens
	/// here.
	/// </summary>
	public void BtnAction_GemEnergyRefill(float[] pParams)
	{
		if(GameManager.Instance.playerData.PlayerEnergy < PlayerData.MAX_ENERGY)
		{
			if(GameManager.Instance.SpendHardCash(GameManager.ENERGY_REFILL_GEM_COST))
			{
				GameManager.Instance.RefillEnergy();
			}
		}
		else
		{
			DisplayConfirmWindow("Energy Full!", "Your energy is already full silly!");
		}
	}
	
	/// <summary>
	/// Soft cash is awarded only after the hard-cash spend succeeds, and the swap is logged just
	/// before the award.
	/// </summary>
	public void BtnAction_SwapHardForSoftCash(float[] pParams)
	{
		if(GameManager.Instance.SpendHardCash(IAPManager.Instance.ConvertCashHardCashCost))
		{
			FlurryManager.Instance.LogEvent(FlurryManager.EVENT_GEM_TO_CASH_SWAP, false);
			
			GameManager.Instance.AwardSoftCash(IAPManager.Instance.ConvertCashSoftCashReturn);
		}
	}
	
	public void BtnAction_OpenCashShop()
	{	
		DisplayIAPWin_Currency();
	}
	
	public void BtnAction_OpenMenu_GameTitle()
	{
		DisplayGameTitleMenu();
	}
	
	/// <summary>
	/// The HUD loads synchronously, while DisplayHeroMenu runs as a coroutine, so the HUD is
	/// already in place when the cloud swipe starts.
	/// </summary>
	public void BtnAction_OpenMenu_CharMenu()
	{
		DisplayCharacterMainHUD();
		DisplayHeroMenu();
	}
	
	public void BtnAction_OpenMenu_Inventory()
	{
		DisplayInventoryMenu();
	}
	
	public void BtnAction_OpenMenu_Store()
	{
		DisplayHeroMenu();
	}
	
	public void BtnAction_OpenMenu_LevelSelect()
	{
		DisplayMetaMap();
	}
	
	public void BtnAction_OpenIAPWin_Currency()
	{
		DisplayIAPWin_Currency();
	}
	
	public void BtnAction_OpenIAPWin_Energy()
	{
		DisplayIAPWin_Energy();
	}
	
	/// <summary>
	/// Same as opening the character menu, but it also closes the current window.
	/// </summary>
	public void BtnAction_StartTutorialSteps()
	{
		DisplayCharacterMainHUD();
		DisplayHeroMenu();
		
		HideWindow();
	}
	
	public void BtnAction_SoundToggle()
	{
		AudioManager.Instance.ToggleAudioMute();
		AudioManager.Instance.SaveAudioSettings();
	}
	
	public void BtnAction_MusicToggle()
	{
		AudioManager.Instance.ToggleAmbienceMute();
		AudioManager.Instance.SaveAudioSettings();
	}
	
	public void BtnAction_SFXToggle()
	{	
		AudioManager.Instance.ToggleMuteSFX();
		AudioManager.Instance.SaveAudioSettings();
	}
	
	/// <summary>
	/// A missing key reads as 1 (enabled), so the first press stores 0. Each press flips the stored
	/// value between 0 and 1.
	/// </summary>
	public void BtnAction_TargetAssistToggle()
	{
		bool oldState = PlayerPrefs.GetInt("TargetAssistance", 1) == 0 ? false : true;
		PlayerPrefs.SetInt("TargetAssistance", oldState ? 0 : 1);
	}
	
	public void BtnAction_VibrationToggle()
	{
		bool oldState = PlayerPrefs.GetInt("VibrateEnabled", 1) == 0 ? false : true;
		PlayerPrefs.SetInt("VibrateEnabled", oldState ? 0 : 1);
	}
	
	public void BtnAction_CloseWindow()
	{
		HideWindow();
	}
	
	/// <summary>
	/// Requires a GameRoundInterface in the scene; the three round buttons look it up by type on
	/// each press.
	/// </summary>
	public void BtnAction_PauseGameRound()
	{
		GameRoundInterface roundInterface = FindObjectOfType(typeof(GameRoundInterface)) as GameRoundInterface;
		roundInterface.PauseGameRound();
	}
	
	public void BtnAction_UnpauseGameRound()
	{
		GameRoundInterface roundInterface = FindObjectOfType(typeof(GameRoundInterface)) as GameRoundInterface;
		roundInterface.UnpauseGameRound();
		MenuManager.Instance.HideWindow();
	}
	
	public void BtnAction_RestartGameRound()
	{
		GameRoundInterface roundInterface = FindObjectOfType(typeof(GameRoundInterface)) as GameRoundInterface;
		roundInterface.RestartGameRound(false);
		HideWindow();
	}
	
	/// <summary>
	/// The optional first parameter is the unlocked level ID, truncated to int; without it, -1 is
	/// passed. The ad banner is hidden before the level is exited.
	/// </summary>
	public void BtnAction_ExitGameRound(float[] pParams=null)
	{
		AdManager.Instance.HideBanner();
		
		int unlockedLevelID = -1;
		
		if(pParams!=null && pParams.Length>0)
		{
			unlockedLevelID = (int) pParams[0];
		}
		
		ExitGameRound(unlockedLevelID);
	}
	
	/// <summary>
	/// The reconnect runs in a coroutine so that the native activity indicator can show before
	/// Connect is called.
	/// </summary>
	public void BtnAction_RetryNetConnection()
	{		
		Log.Instance.Add("Retry Net Connection");
		StartCoroutine(__RetryNetConnect());
	}
	
	public void BtnAction_CloseRetryConnectionWindow()
	{
		HideReconnectWindow();
		HideiTunesLoadingScreen();
	}
	
	/// <summary>
	/// Leaves the level through GameManager, then closes the current window.
	/// </summary>
	public void ExitGameRound(int pUnlockedLevelID)
	{
		GameManager.Instance.ExitLevel(pUnlockedLevelID);
		BtnAction_CloseWindow();
	}
	
	
	#endregion
	
	#region Object Management
		
	/// <summary>
	/// Starts the native indicator, waits one second, then calls Connect. Nothing here stops the
	/// indicator; HideNativeLoadingSpinner and HideiTunesLoadingScreen do.
	/// </summary>
	IEnumerator __RetryNetConnect()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
		
		yield return new WaitForSeconds(1.0f);
		
		PHPConnectManager.Instance.Connect();
	}
	
	/// <summary>
	/// Creates the stage at the world origin only when none is referenced, so repeated calls keep a
	/// single stage.
	/// </summary>
	public void LoadHeroPreviewStage()
	{
		if(heroPreviewStage == null)
		{
			GameObject stageObj = (GameObject) Instantiate(Resources.Load("Props/HeroPreviewStage"), Vector3.zero, Quaternion.identity);
			heroPreviewStage = stageObj.GetComponent<HeroPreviewStage>();
			isCharPreviewStageShowing = true;
		}
	}
	
	/// <summary>
	/// Guarded by the flag, so calling it when no stage is loaded does nothing.
	/// </summary>
	public void UnloadHeroPreviewStage()
	{
		if(isCharPreviewStageShowing)
		{
			Destroy(heroPreviewStage.gameObject);
			
			heroPreviewStage = null;
			isCharPreviewStageShowing = false;
		}
	}
	
	/// <summary>
	/// Makes sure a stage exists first, because the character spawns at the stage's heroSpawnPoint.
	/// pCompleteCallback is passed on to GameManager.SpawnCharacterForMenu.
	/// </summary>
	public void LoadPreviewCharacter(CharacterData pCharData, Quaternion pRotation, Vector3 pScale, Action<BaseCharacter> pCompleteCallback)
	{
		if(!isCharPreviewStageShowing)
		{
			LoadHeroPreviewStage();
		}
		
		GameManager.Instance.SpawnCharacterForMenu(pCharData, heroPreviewStage.heroSpawnPoint, pRotation, pScale, pCompleteCallback);
	}
	
	public void UnloadPreviewCharacter()
	{			
		StartCoroutine(__UnloadPreviewCharacter());
	}
	
	/// <summary>
	/// Waits for the end of the frame, then destroys the whole preview stage, not only the
	/// character, and clears the stage reference and flag.
	/// </summary>
	public IEnumerator __UnloadPreviewCharacter()
	{
		yield return new WaitForEndOfFrame();
		
		if(isCharPreviewStageShowing)
		{
			Destroy(heroPreviewStage.gameObject);
			
			heroPreviewStage = null;
			isCharPreviewStageShowing = false;
		}
	}
	
	private GameObject _LoadNewUIPanel(string pPanelName)
	{
		return _LoadNewUIPanel(pPanelName, false);
	}
	private GameObject _LoadNewUIPanel(string pPanelName, bool pLoadAdditively)
	{	
		return _LoadNewUIPanel(pPanelName, pLoadAdditively, true);
	}
	/// <summary>
	/// Central panel loader that the two shorter overloads call. Requesting the panel already in
	/// curUIPanel returns it unchanged, even when an additive load is requested. Otherwise a
	/// non-additive load destroys the old panel and unloads unused assets, then instantiates the
	/// prefab and attaches it under uiPanelSpawnRoot. The panel scales from 0.001 to one, either by
	/// tween or at once.
	/// </summary>
	private GameObject _LoadNewUIPanel(string pPanelName, bool pLoadAdditively, bool pTweenOpen)
	{
		if(curUIPanel!=null && curUIPanel.name == pPanelName)
		{
			return curUIPanel;
		}

		if(!pLoadAdditively)
		{
			// Unity defers Destroy to the end of the frame, so the old panel is still present
			// while the new one is built.
			Destroy(curUIPanel);

			Resources.UnloadUnusedAssets();
		}
		
		// The clone is renamed to the bare prefab name. The early-return check and lookups such as
		// GameObject.Find("Panel_GamePauseScreen") depend on the name not carrying Unity's
		// "(Clone)" suffix.
		GameObject menuPanel = Instantiate(Resources.Load("InterfaceObjects/"+pPanelName)) as GameObject;
		menuPanel.name = pPanelName;
		
		menuPanel.transform.parent = uiPanelSpawnRoot.transform;
		menuPanel.transform.localPosition = Vector3.zero;
		menuPanel.transform.localScale = Vector3.one * 0.001f;
		
		// Button message components without a target are pointed at this GameObject, so their
		// messages reach the BtnAction_ methods; buttons with a target set in the prefab keep it.
		UIButtonMessageEx[] messages = menuPanel.GetComponentsInChildren<UIButtonMessageEx>();
		for(int i=0; i<messages.Length; i++)
		{
			if(messages[i].target==null)
			{
				messages[i].target = base.gameObject;
			}
		}
		
		if(pTweenOpen)
			HOTween.To(menuPanel.transform, PANEL_TWEEN_IN_TIME, new TweenParms().Prop("localScale", Vector3.one));
		else
			menuPanel.transform.localScale = Vector3.one;
		
		// Additive panels, such as the cloud swiper, are not recorded, so a later non-additive
		// load does not destroy them; whoever loaded them must destroy them.
		if(!pLoadAdditively)
			curUIPanel = menuPanel;
		
		// Reapplied after every load, using the value GameManager provides.
		QualitySettings.masterTextureLimit = GameManager.Instance.MasterTextureLimit;
		
		return menuPanel;		
	}
	
	private GameObject _LoadNewUIWindow(string pPanelName)
	{
		return _LoadNewUIWindow(pPanelName, true);
	}
	private GameObject _LoadNewUIWindow(string pPanelName, bool pTweenOpen)
	{
		return _LoadNewUIWindow(pPanelName, pTweenOpen, false);
	}
	/// <summary>
	/// Window loader. A non-additive load destroys the current window before the new one is
	/// created. Any "Background_Transparent" sprite fades in and any "Window" child scales in,
	/// while the root stays at scale one. Additive windows, for example the final purchase
	/// confirmations, stack on top and are not recorded, so HideWindow does not close them.
	/// </summary>
	private GameObject _LoadNewUIWindow(string pPanelName, bool pTweenOpen, bool pLoadAdditively)
	{
		if(curUIWindow!=null && !pLoadAdditively)
		{
			Destroy(curUIWindow);

			Resources.UnloadUnusedAssets();
		}
		
		GameObject menuWindow = Instantiate(Resources.Load("InterfaceObjects/"+pPanelName)) as GameObject;
		
		GameObject bkgGO = GameManager.FindRecursively(menuWindow, "Background_Transparent");
		GameObject windowGO = GameManager.FindRecursively(menuWindow, "Window");
		
		UISprite bkgSprite = null;
		Color oldColor;
		Color clearColor;
		Color fullColor;
		
		menuWindow.name = pPanelName;

		if(bkgGO)
		{
			bkgSprite = bkgGO.GetComponent<UISprite>();
			if(bkgSprite)
			{
				// The fade keeps the sprite's RGB and animates alpha from 0 to 1. A sprite
				// authored at (0,0,0,0.6) therefore ends at (0,0,0,1), not at its prefab alpha.
				oldColor = bkgSprite.color;
				clearColor = new Color(oldColor.r, oldColor.g, oldColor.b, 0.0f);
				fullColor = new Color(oldColor.r, oldColor.g, oldColor.b, 1.0f);
				
				bkgSprite.color = clearColor;
				
				HOTween.To(bkgSprite, PANEL_TWEEN_IN_TIME, new TweenParms().Prop("color", fullColor));
			}
		}
			
		menuWindow.name = pPanelName;
		menuWindow.transform.parent = uiPanelSpawnRoot.transform;
		menuWindow.transform.localPosition = Vector3.zero;
		menuWindow.transform.localScale = Vector3.one;
		
		UIButtonMessageEx[] messages = menuWindow.GetComponentsInChildren<UIButtonMessageEx>();
			
		for(int i=0; i<messages.Length; i++)
		{
			if(messages[i].target==null)
			{
				messages[i].target = base.gameObject;
			}
		}
		
		// If the prefab has no "Window" child, no scale tween runs and the window appears at full
		// size.
		if(pTweenOpen && windowGO)
		{
			windowGO.transform.localScale = Vector3.one * 0.001f;
			
			HOTween.To(windowGO.transform, PANEL_TWEEN_IN_TIME, new TweenParms().Prop("localScale", Vector3.one));
		}
		
		QualitySettings.masterTextureLimit = GameManager.Instance.MasterTextureLimit;
		
		if(!pLoadAdditively)
			curUIWindow = menuWindow;
		
		return menuWindow;
	}
	
	private GameObject _LoadNewUIHUD(string pPanelName)
	{
		return _LoadNewUIHUD(pPanelName, true, false);
	}
	
	/// <summary>
	/// HUD loader. It returns the current HUD when the name matches, and only a non-additive load
	/// destroys the previous HUD. The new HUD is recorded in curUIHUD in both modes, so the SetHUD_
	/// methods act on the HUD loaded last.
	/// </summary>
	private GameObject _LoadNewUIHUD(string pPanelName, bool pTweenOpen, bool pLoadAdditively)
	{
		if(curUIHUD!=null &&  curUIHUD.name == pPanelName)
		{
			return curUIHUD;
		}
		
		if(curUIHUD!=null && !pLoadAdditively)
		{
			Destroy(curUIHUD);
			
			Resources.UnloadUnusedAssets();
		}
			
		
		GameObject menuWindow = (GameObject) Instantiate(Resources.Load("InterfaceObjects/"+pPanelName));
		
		GameObject bkgGO = GameManager.FindChildGameObject(menuWindow, "Background_Transparent");
		GameObject windowGO = GameManager.FindChildGameObject(menuWindow, "Window");
		
		UISprite bkgSprite = null;
		Color oldColor;
		Color clearColor;
		Color fullColor;
		
		if(bkgGO)
		{
			bkgSprite = bkgGO.GetComponent<UISprite>();
			if(bkgSprite)
			{
				oldColor = bkgSprite.color;
				clearColor = new Color(oldColor.r, oldColor.g, oldColor.b, 0.0f);
				fullColor = new Color(oldColor.r, oldColor.g, oldColor.b, 1.0f);
				
				bkgSprite.color = clearColor;
				
				HOTween.To(bkgSprite, PANEL_TWEEN_IN_TIME, new TweenParms().Prop("color", fullColor));
			}
		}
			
		
		menuWindow.name = pPanelName;
		menuWindow.transform.parent = uiPanelSpawnRoot.transform;
		menuWindow.transform.localPosition = Vector3.zero;
		menuWindow.transform.localScale = Vector3.one;
		
		
		UIButtonMessageEx[] messages = menuWindow.GetComponentsInChildren<UIButtonMessageEx>();
			
		for(int i=0; i<messages.Length; i++)
		{
			if(messages[i].target==null)
			{
				messages[i].target = base.gameObject;
			}
		}

		if(pTweenOpen && windowGO)
		{
			windowGO.transform.localScale = Vector3.one * 0.001f;
			
			HOTween.To(windowGO.transform, PANEL_TWEEN_IN_TIME, new TweenParms().Prop("localScale", Vector3.one));
		}
		
		QualitySettings.masterTextureLimit = GameManager.Instance.MasterTextureLimit;
		
		curUIHUD = menuWindow;

		return curUIHUD;
	}
	
	/// <summary>
	/// Returns true without reloading when pBkgName is already current. Otherwise it loads
	/// "Backgrounds/BG_" plus the name, for example "Menu" becomes "Backgrounds/BG_Menu". On
	/// success it assigns an instantiated copy of the texture and records the name. On failure it
	/// returns false and keeps the previous texture and name, although bkgTexture has already been
	/// enabled.
	/// </summary>
	public bool LoadBackground(string pBkgName)
	{	
		if(_curBkgName != pBkgName)
		{
			bkgTexture.enabled = true;
			
			// Resources.Load yields null for a missing file, which is not handed to Instantiate, so
			// the false branch is reached.
			UnityEngine.Object bkgRes = Resources.Load("Backgrounds/BG_"+pBkgName, typeof(Texture2D));
			Texture2D newTex = bkgRes != null ? Instantiate(bkgRes) as Texture2D : null;

			QualitySettings.masterTextureLimit = GameManager.Instance.MasterTextureLimit;
			
			if(newTex!=null)
			{
				bkgTexture.mainTexture = newTex;				
				_curBkgName = pBkgName;
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// Clearing the name makes the next LoadBackground call reload, even for the previous name; the
	/// hero menu relies on this by unloading before loading "Menu".
	/// </summary>
	public void UnloadBackground()
	{
		bkgTexture.mainTexture = null;
		_curBkgName = string.Empty;		
		bkgTexture.enabled = false;
	}
	
	#endregion
	
	#region Window Interface Controls
	
	/// <summary>
	/// Loaded without the scale tween and non-additively, so it replaces whatever window was open.
	/// </summary>
	public void DisplayIAPWin_Currency()
	{
		GameObject currencyWin = _LoadNewUIWindow("Panel_IAPWin_Currency", false, false);
		
		IAPCurrencyInterface currencyInterface = currencyWin.GetComponent<IAPCurrencyInterface>();
		if(currencyInterface!=null)
		{
			currencyInterface.Initialize();
		}

		// Many Display methods end with this check so the 3D preview stage is present behind the
		// window. Because it tests the property, a stage that is already loaded is not created
		// twice.
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	public void DisplayIAPWin_ConfirmCashDeal(int pCurrencyType, int pCurrencyItem)
	{
		GameObject confirmWin = _LoadNewUIWindow("Panel_IAPWin_ConfirmCashDeal");
		ConfirmCashDealInterface confirmInterface = confirmWin.GetComponent<ConfirmCashDealInterface>();
		
		confirmInterface.Initialize(pCurrencyType, pCurrencyItem);
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	/// <summary>
	/// Stacks additively over the purchase window. It reads the pending deal's type and amount from
	/// IAPManager, plays "Hooray" on a CharacterAnimationControl that the prefab must contain, and
	/// then clears the pending values.
	/// </summary>
	public void DisplayIAPWin_ConfirmCashFinal()
	{
		GameObject confirmWin = _LoadNewUIWindow("Panel_IAPWin_ConfirmCashFinal", true, true);
		CashConfirmInterface iFace = confirmWin.gameObject.GetComponent<CashConfirmInterface>();
		iFace.Initialize(IAPManager.Instance.curCashDealCashType, IAPManager.Instance.curCashDealValueAmount.ToString());
		
		CharacterAnimationControl animControl = GameManager.FindObjectTypeRecursively<CharacterAnimationControl>(confirmWin);
		animControl.myAnimation.Play("Hooray");
		
		IAPManager.Instance.curCashDealCashType = string.Empty;
		IAPManager.Instance.curCashDealValueAmount = 0;
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	public void DisplayIAPWin_Energy()
	{
		_LoadNewUIWindow("Panel_IAPWin_Energy");
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	/// <summary>
	/// The energy window is found by type and destroyed first, because the additive confirmation
	/// below would otherwise leave it underneath.
	/// </summary>
	public void DisplayIAPWin_ConfirmEnergyFinal()
	{
		IAPEnergyInterface energyInterface = FindObjectOfType(typeof(IAPEnergyInterface)) as IAPEnergyInterface;
		if(energyInterface)
		{
			Destroy(energyInterface.gameObject);
		}
		
		GameObject confirmWin = _LoadNewUIWindow("Panel_IAPWin_ConfirmEnergyFinal", true, true);
		
		CharacterAnimationControl animControl = GameManager.FindObjectTypeRecursively<CharacterAnimationControl>(confirmWin);
		animControl.myAnimation.Play("Hooray");

		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
		
		// Unloads assets left unused after the energy window was destroyed.
		Resources.UnloadUnusedAssets();
	}
	
	public void DisplayIAPWin_InstantRecruit(CharacterData pCharData)
	{
		GameObject instantWin = _LoadNewUIWindow("Panel_IAPWin_InstantRecruit");
		IAPInstantRecruitInterface irInterface = instantWin.GetComponent<IAPInstantRecruitInterface>();
		irInterface.Initialize(pCharData);
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
		
		AdManager.Instance.HideBanner();
	}
	
	public void DisplayIAPWin_InstantRecovery(CharacterData pCharData)
	{
		GameObject recoveryWin = _LoadNewUIWindow("Panel_InstantRecoveryWindow");
		InstantRecoveryInterface iRecoveryInterface = recoveryWin.GetComponent<InstantRecoveryInterface>();
		iRecoveryInterface.Initialize(pCharData);
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
		
		AdManager.Instance.HideBanner();
	}
	
	/// <summary>
	/// Loaded additively, so the window beneath stays open and is still the one HideWindow closes.
	/// </summary>
	public void DisplayIAPWin_CurrencyVidAdOffer()
	{
		GameObject offerWin = _LoadNewUIWindow("Panel_CurrencyVidAdOffer", true, true);
		CurrencyVidAdOfferInterface iface = offerWin.gameObject.GetComponent<CurrencyVidAdOfferInterface>();
		iface.Initialize();
	}
	
	/// <summary>
	/// Sets the large style before starting the device's native activity indicator; the style
	/// argument is an Android enumeration.
	/// </summary>
	public void DisplayNativeLoadingSpinner()
	{		
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
	}
	
	public void HideNativeLoadingSpinner()
	{	
		Handheld.StopActivityIndicator();
	}
	
	/// <summary>
	/// Reuses the final-confirmation prefab through the panel loader, additively and without a
	/// tween, so the result is tracked in neither the panel nor the window slot.
	/// </summary>
	public void DisplayVideoAdOfferRewardConfirm(string pRewardName, string pRewardAmount)
	{
		GameObject confirmWin = _LoadNewUIPanel("Panel_IAPWin_ConfirmCashFinal", true, true);
		CashConfirmInterface iFace = confirmWin.gameObject.GetComponent<CashConfirmInterface>();
		iFace.Initialize(pRewardName, pRewardAmount);
	}
	
	public void DisplayOutOfCashWindow(int pCashType)
	{		
		GameObject buyCashWin = _LoadNewUIWindow("Panel_OutOfCashWindow");
		OutOfCashInterface oocInterface = buyCashWin.GetComponent<OutOfCashInterface>();
		
		oocInterface.Initialize(pCashType);
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	public void DisplayGameCenterFailWindow()
	{
		_LoadNewUIWindow("Panel_GameCenterFailWindow");
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	public void DisplayTutorialStartWindow()
	{
		_LoadNewUIWindow("Panel_TutorialStart");
	}
	
	public void DisplayTutorialRoundStartWindow()
	{
		_LoadNewUIWindow("Panel_TutorialRoundStart");
	}
	
	#endregion
	
	#region Panel Interface Controls
			
	/// <summary>
	/// Loads the title panel at full size with no tween and switches it to its loading-text
	/// display.
	/// </summary>
	public void DisplayGameSplashScreen()
	{
		GameObject newPanel = _LoadNewUIPanel("Panel_GameTitleMenu", false, false);
		GameTitleInterface gtInterface = newPanel.GetComponent<GameTitleInterface>();
		
		gtInterface.Initialize();
		gtInterface.ShowLoadingText();
		
		currentMenuState = MenuState.GameTitle;
	}
	
	/// <summary>
	/// Destroys any HUD directly, then loads the title panel without a tween.
	/// </summary>
	public void DisplayGameTitleMenu()
	{
		LoadBackground("GameTitle");
		
		if(curUIHUD!=null)
			Destroy(curUIHUD);
		
		GameObject newPanel = _LoadNewUIPanel("Panel_GameTitleMenu", false, false);
		GameTitleInterface gtInterface = newPanel.GetComponent<GameTitleInterface>();
		
		gtInterface.Initialize();
		
		currentMenuState = MenuState.GameTitle;
	}
	
	public GameObject DisplayCharacterMainHUD()
	{
		return DisplayCharacterMainHUD(false);
	}
	
	/// <summary>
	/// Loads the main HUD with a tween and initializes it; additive mode keeps any existing HUD
	/// alive.
	/// </summary>
	public GameObject DisplayCharacterMainHUD(bool pLoadAdditively)
	{
		GameObject newPanel = _LoadNewUIHUD("Panel_CharacterMainHUD", true, pLoadAdditively);
		CharacterMainHUDInterface chMainInterface = newPanel.GetComponent<CharacterMainHUDInterface>();
		
		chMainInterface.Initialize();
	
		return newPanel;
	}
	
	public void DisplayHeroMenu()
	{
		StartCoroutine(__DisplayHeroMenu());
	}
	
	/// <summary>
	/// The cloud swiper loads additively so the old panel stays visible beneath it until its intro
	/// finishes. The background then changes and the hero panel replaces the old panel; the swiper
	/// is unaffected because it was never recorded in curUIPanel. PreInitialize runs at once and
	/// Initialize runs after the scale-in time. The swiper's outro is allowed only after that, and
	/// the swiper is destroyed when the outro finishes.
	/// </summary>
	IEnumerator __DisplayHeroMenu()
	{
		GameObject swiperObj = _LoadNewUIPanel("Panel_CloudScreenSwipe", true, false);
		CloudScreenSwiper screenSwiper = swiperObj.GetComponent<CloudScreenSwiper>();
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		screenSwiper.Initialize();
		screenSwiper.IntroSequence();
		
		// The menu change proceeds only once CloudScreenSwiper reports IsIntroFinished.
		while(!screenSwiper.IsIntroFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		
		UnloadBackground();
		LoadBackground("Menu");
		
		GameObject newPanel = _LoadNewUIPanel("Panel_HeroMenu");
		HeroMenuInterface hmInterface = newPanel.GetComponent<HeroMenuInterface>();
		
		
		hmInterface.PreInitialize();
		
		yield return new WaitForSeconds(PANEL_TWEEN_IN_TIME);
		hmInterface.Initialize();
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
		
		currentMenuState = MenuState.CharMenu;
		
		// Releases the swiper's outro only after the new panel is set up, so the clouds cover the
		// switch.
		screenSwiper.IsOutroAllowed = true;
		
		while(!screenSwiper.IsOutroFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		Destroy(swiperObj);
	}
	
	/// <summary>
	/// The state is set immediately, while the store interface initializes later in
	/// __InitializeInventoryMenu.
	/// </summary>
	public void DisplayInventoryMenu()
	{
		LoadBackground("Menu");
		
		GameObject newPanel = _LoadNewUIPanel("Panel_CharacterSelect");
		StartCoroutine(__InitializeInventoryMenu(newPanel.GetComponent<CharacterStoreInterface>()));
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}

		currentMenuState = MenuState.CharSelect;
	}
	
	/// <summary>
	/// The store looks its buttons up by name, so, as the hero menu does, it starts once the panel
	/// has scaled in and the old panel, whose buttons may have the same names, is gone.
	/// </summary>
	IEnumerator __InitializeInventoryMenu(CharacterStoreInterface pInterface)
	{
		yield return new WaitForSeconds(PANEL_TWEEN_IN_TIME);
		pInterface.PreInitialize();
		pInterface.Initialize();
	}
	
	public void DisplayUpgradesMenu(int pCharID)
	{
		StartCoroutine(__DisplayUpgradesMenu(pCharID));
	}
	
	/// <summary>
	/// If GetCharacterData returns null, the panel stays as it is and a label shows for three
	/// seconds. Otherwise the upgrade panel loads with the "Training" background and initializes
	/// after the tween time.
	/// </summary>
	IEnumerator __DisplayUpgradesMenu(int pCharID)
	{
		CharacterData charData = GameManager.Instance.GetCharacterData(pCharID);
		
		if(charData!=null)
		{	
			LoadBackground("Training");
			
			GameObject newPanel = _LoadNewUIPanel("Panel_CharacterUpgrade");
			CharacterUpgradeInterface cuInterface = newPanel.GetComponent<CharacterUpgradeInterface>();
			
			yield return new WaitForSeconds(PANEL_TWEEN_IN_TIME);
			cuInterface.Initialize(pCharID);
			
			if(!MenuManager.Instance.IsCharPreviewStageShowing)
			{
				MenuManager.Instance.LoadHeroPreviewStage();
			}
			
			currentMenuState = MenuState.CharUpgrade;
		}
		else
		{
			DisplayTextLabel("Please select a model to upgrade", 3.0f);
		}
	}
	
	public void DisplayMetaMap()
	{
		DisplayMetaMap(-1);
	}
	public void DisplayMetaMap(int pUnlockedLevelID)
	{
		StartCoroutine(__DisplayMetaMap(-1));
	}
	
	/// <summary>
	/// Follows the same swipe sequence as the hero menu. It waits for the panel's scale tween to
	/// finish, then for IsMetaMapLoaded, before releasing the swiper outro, so the map loads behind
	/// the clouds. LevelSelect is set only after the swiper is destroyed.
	/// </summary>
	IEnumerator __DisplayMetaMap(int pUnlockedLevelID)
	{
		GameObject swiperObj = _LoadNewUIPanel("Panel_CloudScreenSwipe", true, false);
		CloudScreenSwiper screenSwiper = swiperObj.GetComponent<CloudScreenSwiper>();
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		screenSwiper.Initialize();
		screenSwiper.IntroSequence();
		
		while(!screenSwiper.IsIntroFinished)
		{
			yield return new WaitForEndOfFrame();
		}
				
		UnloadBackground();
		
		GameObject newPanel = _LoadNewUIPanel("Panel_MetaMapNEW");
		MetaMapInterface mmInterface = newPanel.GetComponent<MetaMapInterface>();
		
		// Polls HOTween on the panel transform each frame rather than waiting a fixed time.
		while(HOTween.IsTweening(newPanel.transform))
		{
			yield return new WaitForEndOfFrame();
		}
		
		mmInterface.Initialize();
		
		while(!mmInterface.IsMetaMapLoaded)
		{
			yield return new WaitForEndOfFrame();
		}

		screenSwiper.IsOutroAllowed = true;
		
		while(!screenSwiper.IsOutroFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		Destroy(swiperObj);
		
		currentMenuState = MenuState.LevelSelect;
	}
	
	public GameObject DisplayGameRoundGUI()
	{
		return DisplayGameRoundGUI(false);
	}
	
	/// <summary>
	/// Loads the round HUD and sets the menu state before the interface initializes.
	/// </summary>
	public GameObject DisplayGameRoundGUI(bool pLoadAdditively)
	{
		GameObject menuWindow = _LoadNewUIHUD("Panel_GameRoundHUD", true, pLoadAdditively);
		GameRoundInterface gInterface = menuWindow.GetComponent<GameRoundInterface>();
		
		currentMenuState = MenuState.GameRoundRun;
		
		gInterface.Initialize();
		
		return menuWindow;
	}
	
	public void DisplayGamePauseScreen()
	{
		_LoadNewUIWindow("Panel_GamePauseScreen", true);
	}
	
	/// <summary>
	/// Works by name because the loaders rename clones to the prefab name; it destroys only the
	/// first object that GameObject.Find returns.
	/// </summary>
	public void HideGamePauseScreen()
	{
		GameObject pauseWindow = GameObject.Find("Panel_GamePauseScreen");
		
		if(pauseWindow!=null)
		{
			Destroy(pauseWindow);
		}	
	}
	
	public void DisplaySabotageBoostWindow()
	{
		DisplaySabotageBoostWindow(false);
	}
	
	/// <summary>
	/// Loaded without the scale tween; pShowBackBackground is passed unchanged to the interface.
	/// </summary>
	public void DisplaySabotageBoostWindow(bool pShowBackBackground)
	{
		GameObject boostWindow = _LoadNewUIWindow("Panel_IAPWin_SabotagePurchase", false);
		IAPSabotageInterface iaPSabInterface = boostWindow.GetComponent<IAPSabotageInterface>();
		
		iaPSabInterface.Initialize(pShowBackBackground);
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	public void DisplayDailyLoginBonusWindow(int pLoginRank, CashType pCashType, int pCashValue)
	{
		GameObject bonusWindow = _LoadNewUIWindow("Panel_DailyLoginBonusWindow", true);
		DailyBonusInterface bonusInterface = bonusWindow.GetComponent<DailyBonusInterface>();
		
		if(bonusInterface)
		{
			bonusInterface.Initialize(pLoginRank, pCashType, pCashValue);
		}
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	/// <summary>
	/// The checkboxes are found scene-wide by name right after the window is instantiated, and any
	/// that are missing are skipped. Music and sound boxes show checked when not muted.
	/// Notifications and the social connect box are always shown unchecked here, and target assist
	/// and vibration come from playerData.
	/// </summary>
	public void DisplayOptionsWindow()
	{
		GameObject optWin = _LoadNewUIWindow("Panel_OptionsWindow", true);
		
		GameObject muteMusicCheckbox = GameObject.Find("Checkbox_Music");
		GameObject muteSoundCheckbox = GameObject.Find("Checkbox_Sound");
		GameObject pushNotifyCheckbox = GameObject.Find("Checkbox_Notifications");
		GameObject fbCheckbox = GameObject.Find("Checkbox_FBConnect");
		GameObject targetAssistCheckbox = GameObject.Find("Checkbox_TargetAssist");
		GameObject vibrateCheckbox = GameObject.Find("Checkbox_Vibration");
		
		if(muteMusicCheckbox)
		{
			UICheckbox checkBoxComp = muteMusicCheckbox.GetComponent<UICheckbox>();
			checkBoxComp.isChecked = !AudioManager.Instance.isMusicMuted;
		}
		
		if(muteSoundCheckbox)
		{
			UICheckbox checkBoxComp = muteSoundCheckbox.GetComponent<UICheckbox>();
			checkBoxComp.isChecked = !AudioManager.Instance.isSFXMuted;
		}
		
		if(pushNotifyCheckbox)
		{
			UICheckbox checkBoxComp = pushNotifyCheckbox.GetComponent<UICheckbox>();
			checkBoxComp.isChecked = false;
		}
		
		if(fbCheckbox)
		{
			UICheckbox checkBoxComp = fbCheckbox.GetComponent<UICheckbox>();
			checkBoxComp.isChecked = false;
		}
		
		if(targetAssistCheckbox)
		{
			UICheckbox checkBoxComp = targetAssistCheckbox.GetComponent<UICheckbox>();
			checkBoxComp.isChecked = GameManager.Instance.playerData.IsTargetAssistEnabled;
		}
		
		if(vibrateCheckbox)
		{
			UICheckbox checkBoxComp = vibrateCheckbox.GetComponent<UICheckbox>();
			checkBoxComp.isChecked = GameManager.Instance.playerData.IsVibrateEnabled;
		}
	}
	
	/// <summary>
	/// Non-additive, so it replaces the current window.
	/// </summary>
	public void DisplayLevelStartWindow(LevelDetails pLevelDetails, bool pIsLocked)
	{
		GameObject startWin = _LoadNewUIWindow("Panel_LevelStartWindow");
		LevelStartWindow lsInterface = startWin.GetComponent<LevelStartWindow>();
		
		lsInterface.Initialize(pLevelDetails, pIsLocked);
	}
	
	public void DisplayAchievementsWindow()
	{
		GameObject achievementWin = _LoadNewUIWindow("Panel_AchievementsWindow");
		AchievementsWindow achievementsWindow = achievementWin.GetComponent<AchievementsWindow>();
		
		achievementsWindow.Initialize();
		
		if(!MenuManager.Instance.IsCharPreviewStageShowing)
		{
			MenuManager.Instance.LoadHeroPreviewStage();
		}
	}
	
	public void DisplayRecruitSuccessfulWindow()
	{
		_LoadNewUIWindow("Panel_RecruitSuccessWindow");
	}
	
	/// <summary>
	/// Stacks additively; initialization is skipped if the prefab has no popup interface.
	/// </summary>
	public void DisplayCharInfoPopup(CharacterData pCharData)
	{
		GameObject popupWin = _LoadNewUIWindow("Panel_CharInfoPopup", true, true);
		UICharInfoPopupInterface popupIFace = popupWin.GetComponent<UICharInfoPopupInterface>();
		
		if(popupIFace != null)
			popupIFace.Initialize(pCharData);
	}
	
	/// <summary>
	/// Stacks additively and returns the window, so the caller can destroy it directly, since
	/// HideWindow would not close it.
	/// </summary>
	public GameObject DisplayCityInfoPopup(LevelDetails pLevelData, MetaMapCity pLevelSelectButton, GameManager.EventCallback pPlayCityCallback, GameManager.EventCallback pUpgradeCityCallback, GameManager.EventCallback pInstantUpgradeCityCallback )
	{
		GameObject popupWin = _LoadNewUIWindow("Panel_CityInfoPopup", true, true);
		UICityInfoPopupInterface popupIFace = popupWin.GetComponent<UICityInfoPopupInterface>();
		
		if(popupIFace != null)
		{
			popupIFace.Initialize(pLevelData, pLevelSelectButton, pPlayCityCallback, pUpgradeCityCallback, pInstantUpgradeCityCallback);
		}
		
		return popupWin;
	}
	
	public void DisplayLevelUpWindow(int pPlayerLevel, int pHardCashReward, string pUnlockCityName, int pUnlockCityID, string pUnlockCharName)
	{
		GameObject levelUpWin = _LoadNewUIWindow("Panel_LevelUpWindow", true, true);
		LevelUpInterface luInterface = levelUpWin.GetComponent<LevelUpInterface>();
		
		luInterface.Initialize(pPlayerLevel, pHardCashReward, pUnlockCityName, pUnlockCityID, pUnlockCharName);
	}
	
	public void DisplayRoundWinInterface(RoundOverDetails pRoundOverDetails)
	{
		DisplayRoundWinInterface(pRoundOverDetails, false);
	}
	
	/// <summary>
	/// Tests heroPreviewStage directly, which is the same test the IsCharPreviewStageShowing
	/// property makes.
	/// </summary>
	public void DisplayRoundWinInterface(RoundOverDetails pRoundOverDetails, bool pNextLevelUnlocked)
	{
		GameObject roundWinPanel = _LoadNewUIWindow("Panel_RoundWinInterface");
		RoundWinWindow rInterface = roundWinPanel.GetComponent<RoundWinWindow>();
		
		rInterface.Initialize(pRoundOverDetails, pNextLevelUnlocked);
		
		if(heroPreviewStage==null)
		{
			LoadHeroPreviewStage();
		}
	}
	
	/// <summary>
	/// Uses the panel loader, so the lose screen replaces the current panel, while the win screen
	/// loads as a window.
	/// </summary>
	public void DisplayRoundLoseInterface()
	{
		GameObject roundWinPanel = _LoadNewUIPanel("Panel_RoundLoseInterface");
		RoundLoseWindow rInterface = roundWinPanel.GetComponent<RoundLoseWindow>();
		
		rInterface.Initialize();
	}
	
	public void DisplayCinematic(string pCinematicName)
	{
		StartCoroutine(__DisplayCinematic(pCinematicName));
	}
	
	/// <summary>
	/// Fades a black overlay from alpha 0 to 1 over 0.4 seconds, waits for the fade, and starts the
	/// cinematic. Two seconds later it destroys the overlay and unloads unused assets. The overlay
	/// is a tracked window, so it replaces the open window.
	/// </summary>
	IEnumerator __DisplayCinematic(string pCinematicName)
	{
		GameObject cinematicBkg = _LoadNewUIWindow("Panel_Cinematic_Background");
		GameObject textureObj = GameManager.FindRecursively(cinematicBkg, "Background_Transparent");
		UITexture texture = textureObj.GetComponent<UITexture>();
		
		Color startColor = new Color(0,0,0,0);
		Color endColor = new Color(0,0,0,1);
		
		texture.color = startColor;
		HOTween.To(texture, 0.4f, new TweenParms()
			.Prop("color", endColor)
			);
		
		yield return new WaitForSeconds(0.4f);
		
		EtceteraTwoComboManager.Instance.PlayCinematic(pCinematicName);
		
		yield return new WaitForSeconds(2.0f);
		
		Destroy(cinematicBkg);
		Resources.UnloadUnusedAssets();
	}
	
	public void DisplayNoVideosAvailableWindow()
	{
		_LoadNewUIWindow("Panel_NoVideosAvailable", true, true);
	}
	
	#endregion
	
	#region Non-Window Controls
	
	/// <summary>
	/// The shorter overloads pass empty button text and cash type, a cost of 0 and null callbacks
	/// down to the full form.
	/// </summary>
	public void DisplayConfirmWindow(string pLabelText, string pMsgText)
	{
		DisplayConfirmWindow(pLabelText, pMsgText, null, null, null, null);
	}
	
	public void DisplayConfirmWindow(string pTitleText, string pMsgText, UIConfirmWindowControl.ConfirmWindowCallback pAcceptCallback, object pAcceptCallbackParam, UIConfirmWindowControl.ConfirmWindowCallback pDeclineCallback, object pDeclineCallbackParam)
	{		
		DisplayConfirmWindow(pTitleText, pMsgText, string.Empty, string.Empty, 0, pAcceptCallback, pAcceptCallbackParam, pDeclineCallback, pDeclineCallbackParam);
	}
	
	public void DisplayConfirmWindow(string pTitleText, string pMsgText, string pAcceptBtnText, string pCashTypeName, int pCashCost, UIConfirmWindowControl.ConfirmWindowCallback pAcceptCallback, object pAcceptCallbackParam, UIConfirmWindowControl.ConfirmWindowCallback pDeclineCallback, object pDeclineCallbackParam)
	{		
		StartCoroutine(__HandleConfirmWindow(pTitleText, pMsgText, pAcceptBtnText, pCashTypeName, pCashCost, pAcceptCallback, pAcceptCallbackParam, pDeclineCallback, pDeclineCallbackParam));
	}
	
	/// <summary>
	/// The confirm window is created outside all three slots, so several can stack and HideWindow
	/// never closes them. The coroutine owns each one, polling IsComplete every frame and
	/// destroying the window once UIConfirmWindowControl sets it.
	/// </summary>
	IEnumerator __HandleConfirmWindow(string pTitleText, string pMsgText, string pAcceptBtnText, string pCashTypeName, int pCashCost, UIConfirmWindowControl.ConfirmWindowCallback pAcceptCallback, object pAcceptCallbackParam, UIConfirmWindowControl.ConfirmWindowCallback pDeclineCallback, object pDeclineCallbackParam)
	{
		GameObject confirmWindowGO =  (GameObject) Instantiate(Resources.Load("InterfaceObjects/Panel_ConfirmWindow"));
		UIConfirmWindowControl confirmWindow = confirmWindowGO.GetComponent<UIConfirmWindowControl>();
		
		confirmWindowGO.transform.parent = uiPanelSpawnRoot.transform;
		confirmWindowGO.transform.localPosition = Vector3.zero;
		confirmWindowGO.transform.localScale = Vector3.one * 0.001f;
		
		confirmWindow.SetTitleText(pTitleText);
		confirmWindow.SetMessageText(pMsgText);
		confirmWindow.SetButtonText(pAcceptBtnText);
		confirmWindow.SetCashType(pCashTypeName);
		confirmWindow.SetCashCost(pCashCost);
		confirmWindow.SetCallbackFunctions(pAcceptCallback, pAcceptCallbackParam, pDeclineCallback, pDeclineCallbackParam);
		
		HOTween.To(confirmWindowGO.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one));
		
		// IsComplete is reset before polling so the loop waits for this window's answer whatever
		// the prefab's value was.
		confirmWindow.IsComplete = false;
		while(!confirmWindow.IsComplete)
		{
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(confirmWindowGO);
		
		Resources.UnloadUnusedAssets();
	}
	
	public void DisplayUnlockConfirmWindow(string pMsgText, string pCashTypeName, int pCashCost, UIConfirmWindowControl.ConfirmWindowCallback pAcceptCallback)
	{
		StartCoroutine(__DisplayUnlockConfirmWindow(pMsgText, pCashTypeName, pCashCost, pAcceptCallback));
	}
	
	/// <summary>
	/// Same ownership pattern as __HandleConfirmWindow, with the hero-locked prefab and only an
	/// accept callback.
	/// </summary>
	IEnumerator __DisplayUnlockConfirmWindow(string pMsgText, string pCashTypeName, int pCashCost, UIConfirmWindowControl.ConfirmWindowCallback pAcceptCallback)
	{
		GameObject confirmWindowGO =  (GameObject) Instantiate(Resources.Load("InterfaceObjects/Panel_HeroLockedWindow"));
		UIConfirmWindowControl confirmWindow = confirmWindowGO.GetComponent<UIConfirmWindowControl>();
		
		confirmWindowGO.transform.parent = uiPanelSpawnRoot.transform;
		confirmWindowGO.transform.localPosition = Vector3.zero;
		confirmWindowGO.transform.localScale = Vector3.one * 0.001f;
		
		confirmWindow.SetMessageText(pMsgText);
		confirmWindow.SetCashType(pCashTypeName);
		confirmWindow.SetCashCost(pCashCost);
		confirmWindow.SetCallbackFunctions(pAcceptCallback, null, null, null);
		
		HOTween.To(confirmWindowGO.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one));
		
		confirmWindow.IsComplete = false;
		while(!confirmWindow.IsComplete)
		{
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(confirmWindowGO);
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Ignored while a loading screen is showing, so repeated calls keep one screen. The screen
	/// scales in over 0.2 seconds, shows a random tip, and receives a spinner child.
	/// </summary>
	public void DisplayLoadingScreen(string pLoadingText)
	{
		if(isLoadingScreenShowing)
		{
			return;
		}
		
		GameObject loadingScreen = (GameObject) Instantiate(Resources.Load("InterfaceObjects/Panel_LoadingScreen"));
		
		loadingScreen.transform.parent = uiPanelSpawnRoot.transform;
		loadingScreen.transform.localPosition = Vector3.zero;
		loadingScreen.transform.localScale = Vector3.one * 0.001f;
		
		HOTween.To(loadingScreen.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one));
		
		loadingScreenPanel = loadingScreen;
		isLoadingScreenShowing = true;
		
		LoadingScreenInterface lsInterface = loadingScreen.GetComponent<LoadingScreenInterface>();

		lsInterface.Initialize(GameManager.Instance.RandomLoadingTip);
		
		Vector3 spawnOffset = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
		Vector3 screenPos = GameManager.Instance.nguiCam.ScreenToWorldPoint(spawnOffset );
        
		_curLoadingSpinner = (GameObject) Instantiate(Resources.Load<GameObject>("Props/LoadingSpinner"));
        _curLoadingSpinner.transform.parent = loadingScreen.transform;
	
		_curLoadingSpinner.transform.localPosition = Vector3.zero;
		_curLoadingSpinner.transform.localScale = Vector3.one;

        // Started by name so that HideLoadingScreen can stop it by name.
        StartCoroutine("__SpinLoadingSpinner");
	}
	
	/// <summary>
	/// The flag is cleared and unused assets are unloaded even when nothing was showing, so calling
	/// this extra times is harmless.
	/// </summary>
	public void HideLoadingScreen()
	{
		if(isLoadingScreenShowing)
		{
			if(loadingScreenPanel != null)
			{
				Destroy(loadingScreenPanel);
			}
			
			StopCoroutine("__SpinLoadingSpinner");
			
			if(_curLoadingSpinner != null)
				Destroy(_curLoadingSpinner);
		}
		Resources.UnloadUnusedAssets();

		isLoadingScreenShowing = false;
	}
	
    /// <summary>
    /// Rotates the spinner one degree around z per frame, so the speed follows the frame rate; at
    /// 60 frames per second it turns 60 degrees a second.
    /// </summary>
    IEnumerator __SpinLoadingSpinner()
    {
        while(true)
        {
            if(_curLoadingSpinner != null)
			{
            	_curLoadingSpinner.transform.localEulerAngles += new Vector3(0, 0, 1);
			}
			
            yield return new WaitForEndOfFrame();
        }
    }
	
	/// <summary>
	/// Has no showing-guard. Each call creates a new full-size panel, replaces loadingScreenPanel
	/// with it and starts the native activity indicator.
	/// </summary>
	public void DisplayiTunesLoadingScreen()
	{
		GameObject loadingScreen = (GameObject) Instantiate(Resources.Load("InterfaceObjects/Panel_ConnectingToITunes"));
		
		loadingScreen.transform.parent = uiPanelSpawnRoot.transform;
		loadingScreen.transform.localPosition = Vector3.zero;
		loadingScreen.transform.localScale = Vector3.one;
		
		loadingScreenPanel = loadingScreen;
		isiTunesLoadingShowing = true;
		
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
	}
	
	/// <summary>
	/// Stops the native indicator and clears the flag whether or not a panel was destroyed.
	/// </summary>
	public void HideiTunesLoadingScreen()
	{
		if(isiTunesLoadingShowing && loadingScreenPanel!=null)
		{
			Destroy(loadingScreenPanel);
			Resources.UnloadUnusedAssets();
		}
			
		Handheld.StopActivityIndicator();
		
		isiTunesLoadingShowing = false;
	}
	
	/// <summary>
	/// Any earlier reconnect window is destroyed first, so at most one is tracked. The new one
	/// loads additively, so the window beneath stays open.
	/// </summary>
	public void DisplayReconnectWindow()
	{
		if(isReconnectShowing && reconnectWindow!=null)
		{
			Destroy(reconnectWindow);
			Resources.UnloadUnusedAssets();
		}
		
		
		GameObject newWindow = _LoadNewUIWindow("Panel_ReconnectWindow", true, true);
			
		
		reconnectWindow = newWindow;
		isReconnectShowing = true;
	}
	
	public void HideReconnectWindow()
	{
		if(isReconnectShowing && reconnectWindow!=null)
		{
			Destroy(reconnectWindow);
			Resources.UnloadUnusedAssets();	
		}
		
		isReconnectShowing = false;
	}
	
	public GameObject DisplayTextLabel(string pMsgText)
	{
		return DisplayTextLabel(pMsgText, 0f);
	}
	
	public GameObject DisplayTextLabel(string pMsgText, float pDisplayTime)
	{
		return DisplayTextLabel(pMsgText, pDisplayTime, Vector3.zero);
	}
	
	/// <summary>
	/// One label at a time. A shown label is destroyed, and its pending timed hide is cancelled so
	/// the old timer cannot remove the new label. The first UILabel found under the new panel gets
	/// the text. A pDisplayTime of zero or less sets no timer, so the label stays until another
	/// label replaces it or HideTextLabel is called.
	/// </summary>
	public GameObject DisplayTextLabel(string pMsgText, float pDisplayTime, Vector3 pPosition)
	{
		if(isTextLabelShowing)
		{
			CancelInvoke("HideTextLabel");
			Destroy(curTextLabel);

			Resources.UnloadUnusedAssets();
		}
		
		GameObject newPanelObj = (GameObject) Instantiate(Resources.Load("InterfaceObjects/Panel_TextLabel"));
		
		if(newPanelObj)
		{
			GameObject lblMsgObj = GameObject.Find("TextLabel_Message");
			UILabel tLabel = null;
		 	
			newPanelObj.transform.parent = uiPanelSpawnRoot.transform;
			newPanelObj.transform.localPosition = Vector3.zero;
			newPanelObj.transform.localScale = Vector3.one * 0.001f;
			
			curTextLabel = newPanelObj;
			isTextLabelShowing = true;
			
			tLabel = newPanelObj.GetComponentInChildren<UILabel>();
			tLabel.text = pMsgText;
			
			HOTween.To(newPanelObj.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one));
			
			if(pDisplayTime >0 )
			{
				Invoke("HideTextLabel", pDisplayTime);
			}
		}
		
		return newPanelObj;
	}

	/// <summary>
	/// Called through Invoke by its name string, so renaming it requires changing both Invoke and
	/// CancelInvoke.
	/// </summary>
	public void HideTextLabel()
	{
		if(isTextLabelShowing)
		{
			if(curTextLabel)
			{
				Destroy(curTextLabel);

				Resources.UnloadUnusedAssets();
			}
		}
	}
	
	
	public void DisplayFloatingLabel(int pScorePoints, Color pTextColor, Vector3 pPosition, float pFloatTime, float pFloatDist)
	{
		StartCoroutine(__DisplayFloatingLabel(pScorePoints, pTextColor, pPosition, pFloatTime, pFloatDist));
	}
	
	/// <summary>
	/// Each call creates its own untracked label. Values above -1 get a plus sign: 0 shows "+0" and
	/// -5 shows "-5". The label scales from 0.01 to full size over 0.35 seconds and rises
	/// pFloatDist local units at a linear rate over pFloatTime. It is destroyed after pFloatTime.
	/// </summary>
	IEnumerator __DisplayFloatingLabel(int pScorePoints, Color pTextColor, Vector3 pPosition, float pFloatTime, float pFloatDist)
	{
		GameObject textPanel = (GameObject) Instantiate(Resources.Load("InterfaceObjects/Panel_TextLabel"));
		
		if(textPanel)
		{
			GameObject textLabelObj = GameManager.FindRecursively(textPanel, "TextLabel_Message");
			UILabel lblText = textPanel.GetComponentInChildren<UILabel>();
						
			lblText.text = pScorePoints > -1 ? "+"+pScorePoints.ToString() : pScorePoints.ToString();
			lblText.color = pTextColor;
		
			textPanel.transform.parent = uiPanelSpawnRoot.transform;
			textPanel.transform.localPosition = Vector3.zero;
			textPanel.transform.localScale = Vector3.one;
			
			// Captured right after the scale was set to one, so the grow tween targets scale one.
			Vector3 textScale = textPanel.transform.localScale;
			
			textPanel.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			// Moves x and y to the world position pPosition but keeps the z of the
			// "TextLabel_Message" child, so the label's depth does not change.
			textPanel.transform.position = new Vector3(pPosition.x, pPosition.y, textLabelObj.transform.position.z);
			
			HOTween.To(textPanel.transform, 0.35f, new TweenParms().Prop("localScale", textScale));

			// localPosition is read after the world position was set, so the float starts from
			// pPosition.
			HOTween.To(textPanel.transform, pFloatTime, new TweenParms().Prop("localPosition",(textPanel.transform.localPosition + Vector3.up * pFloatDist)).Ease(EaseType.Linear));

			yield return new WaitForSeconds(pFloatTime);
			
			if(textPanel!=null)
			{
				Destroy(textPanel);

				Resources.UnloadUnusedAssets();
			}
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Closes only the tracked window; windows loaded additively stay open.
	/// </summary>
	public void HideWindow()
	{
		if(curUIWindow!=null)
		{
			Destroy(curUIWindow);

			Resources.UnloadUnusedAssets();
		}
	}
	
	#endregion
	
	/// <summary>
	/// The expansion windows below all load additively over the current window.
	/// </summary>
	public void DisplayExpansionNotDownloadedWindow(CharacterData pCharacterData)
	{
		GameObject downloadWindow = _LoadNewUIWindow("Panel_ExpansionNotOwnedWindow", true, true);
		ExpansionNotOwnedWindow downloadInterface = downloadWindow.GetComponent<ExpansionNotOwnedWindow>();
		downloadInterface.Initialize(pCharacterData);
	}
	
	public void DisplayNewRegionExpansionDownloadWindow(int pExpansionID)
	{
		GameObject downloadWindow = _LoadNewUIWindow("Panel_NewRegionExpansionDownloadWindow", true, true);
		ExpansionNotOwnedWindow downloadInterface = downloadWindow.GetComponent<ExpansionNotOwnedWindow>();
		downloadInterface.Initialize(pExpansionID);
	}
	
	public void DisplayExpansionDownloadNotificationWindow()
	{
		_LoadNewUIWindow("Panel_ExpansionDownloadNotificationWindow", true, true);
	}

	/// <summary>
	/// On failure, a three-second text label replaces the window; on success, the done window is
	/// shown.
	/// </summary>
	public void DisplayExpansionDownloadDoneWindow(bool pIsSuccessful)
	{
		if(!pIsSuccessful)
		{
			DisplayTextLabel("Download failed. Please try again later.", 3.0f);
			return;
		}
		DisplayExpansionDownloadDoneWindow();
	}
	public void DisplayExpansionDownloadDoneWindow()
	{
		GameObject doneWindow = _LoadNewUIWindow("Panel_ExpansionDownloadDoneWindow", true, true);
		ExpansionDownloadDoneWindow doneInterface = doneWindow.GetComponent<ExpansionDownloadDoneWindow>();
		doneInterface.Initialize();
	}
	
	#region HUD Values

	/// <summary>
	/// Requires a loaded HUD, since curUIHUD is used without a null check here and in the character
	/// class setter.
	/// </summary>
	public void SetHUD_CharacterName(string pCharacterName)
	{
		CharacterMainHUDInterface chMainInterface = curUIHUD.GetComponent<CharacterMainHUDInterface>();

		if(chMainInterface)
		{
			chMainInterface.CharacterName = pCharacterName;
		}
	}
	
	public void SetHUD_CharacterClass(string pCharacterClass)
	{
		CharacterMainHUDInterface chMainInterface = curUIHUD.GetComponent<CharacterMainHUDInterface>();
		
		if(chMainInterface)
		{
			chMainInterface.CharacterClass = pCharacterClass;
		}
	}
	
	/// <summary>
	/// Does nothing when no HUD is loaded or the HUD has no CharacterMainHUDInterface. With
	/// pAnimate, the update plays a star burst, a pulse and a sound; the value is set either way.
	/// </summary>
	public void SetHUD_SoftCash(int pSoftCash, bool pAnimate)
	{
		if(curUIHUD!=null)
		{
			CharacterMainHUDInterface chMainInterface = curUIHUD.GetComponent<CharacterMainHUDInterface>();
			
			if(chMainInterface)
			{
				if(pAnimate)
				{
					ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Small, chMainInterface.icoSoftCash.transform);
					
					BloopObject(chMainInterface.lblSoftCashValue.gameObject);
					AudioManager.Instance.PlaySFXClip(GameManager.Instance.audioContainer.sfxPositiveFeedback, AudioPriority.Menu, 0f, false);
				}
				
				chMainInterface.SoftCash = pSoftCash;
			}
		}
	}
	
	/// <summary>
	/// If both flags are true, the increase effects win. The decrease effect shows only the
	/// gem-consume particles.
	/// </summary>
	public void SetHUD_HardCash(int pHardCash, bool pAnimateIncrease, bool pAnimateDecrease)
	{
		CharacterMainHUDInterface chMainInterface = curUIHUD.GetComponent<CharacterMainHUDInterface>();
	
		if(chMainInterface)
		{
			if(pAnimateIncrease)
			{
				ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Small, chMainInterface.icoHardCash.transform);
				
				BloopObject(chMainInterface.lblHardCashValue.gameObject);
				AudioManager.Instance.PlaySFXClip(GameManager.Instance.audioContainer.sfxPositiveFeedback, AudioPriority.Menu, 0f, false);
			}
			else if(pAnimateDecrease)
			{
				ParticleManager.Instance.StartParticleEffect(ParticleEffectType.GemConsume, chMainInterface.icoHardCash.transform);
			}
			
			chMainInterface.HardCash = pHardCash;
		}
	}
	/// <summary>
	/// Uses MAX_ENERGY as the maximum and an offset of 0, so no effects play.
	/// </summary>
	public void SetHUD_Energy(int pEnergy)
	{
		SetHUD_Energy(pEnergy, PlayerData.MAX_ENERGY, 0);
	}
	
	/// <summary>
	/// The sign of pEnergyOffset chooses the effect: a positive offset plays a star burst, a pulse
	/// and a sound; a negative one plays the consume particles at the bar centre; zero plays
	/// nothing. The offset is also passed on to SetEnergy.
	/// </summary>
	public void SetHUD_Energy(int pCurrentEnergy, int pMaxEnergy, int pEnergyOffset)
	{
		if(curUIHUD == null)
			return;
		
		CharacterMainHUDInterface chMainInterface = curUIHUD.GetComponent<CharacterMainHUDInterface>();
	
		if(chMainInterface)
		{
			if(pEnergyOffset > 0)
			{
				ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Small, chMainInterface.energyValueParent.transform);
				
				BloopObject(chMainInterface.lblEnergyValue.gameObject);
				AudioManager.Instance.PlaySFXClip(GameManager.Instance.audioContainer.sfxPositiveFeedback, AudioPriority.Menu, 0f, false);
			}
			else if(pEnergyOffset < 0)
			{
				ParticleManager.Instance.StartParticleEffect(ParticleEffectType.EnergyConsume, chMainInterface.energyBarCenter.transform);
			}
			
			chMainInterface.SetEnergy(pCurrentEnergy, pMaxEnergy, pEnergyOffset);
		}
	}
	
	public void SetHUD_EnergyTimer(string pTimeRemaining)
	{
		if(curUIHUD == null)
			return;
		
		CharacterMainHUDInterface chMainInterface = curUIHUD.GetComponent<CharacterMainHUDInterface>();
	
		if(chMainInterface)
		{
			chMainInterface.SetEnergyTimer(pTimeRemaining);
		}
	}
			
	/// <summary>
	/// Skips inactive objects and any whose transform is already tweening. Otherwise a second pulse
	/// started mid-pulse would record the enlarged scale as its original and leave the object
	/// bigger.
	/// </summary>
	public void BloopObject(GameObject pGameObject)
	{
		if(pGameObject.active && !HOTween.IsTweening(pGameObject.transform))
		{
			StartCoroutine(__PulseObject(pGameObject));
		}
	}
	
	/// <summary>
	/// Scales to 1.15 times over 0.1 seconds, then back over 0.1 seconds, for example 1 to 1.15 to
	/// 1. The final assignment snaps to the exact original scale.
	/// </summary>
	IEnumerator __PulseObject(GameObject pGameObject)
	{
		Vector3 originalScale = pGameObject.transform.localScale;
		Vector3 goalScale = originalScale * 1.15f;
		
		yield return StartCoroutine(HOTween.To(pGameObject.transform, 
			0.1f, 
			new TweenParms()
				.Prop("localScale", goalScale)).WaitForCompletion());
		
		yield return StartCoroutine(HOTween.To(pGameObject.transform, 
			0.1f, 
			new TweenParms()
				.Prop("localScale", originalScale)).WaitForCompletion());
		
		pGameObject.transform.localScale = originalScale;
	}
	
	public Vector3[] StartPulseObjects(GameObject[] pGameObjects)
	{
		return StartPulseObjects(pGameObjects, false);
	}
	
	/// <summary>
	/// Returns each object's scale before pulsing; the caller keeps the array and passes it to
	/// StopPulseObjects to restore them. The glitter particles use the layer named by
	/// GlobalGUIValues.LAYER_NGUI_UI.
	/// </summary>
	public Vector3[] StartPulseObjects(GameObject[] pGameObjects, bool pDoGlitterEffect)
	{	
		Vector3[] originalScales = new Vector3[pGameObjects.Length];
		
		for(int i=0; i< pGameObjects.Length; i++)
		{
			originalScales[i] = pGameObjects[i].transform.localScale;
			
			if(pDoGlitterEffect)
			{
				ParticleManager.Instance.StartLoopingParticleEffect(ParticleEffectType.ButtonGlitter, pGameObjects[i].transform, false, LayerMask.NameToLayer(GlobalGUIValues.LAYER_NGUI_UI));
			}
		}
		
		// Started by name so it can be stopped by name.
		StartCoroutine("__PulseObjects", pGameObjects);
		
		return originalScales;
	}
	
	
	/// <summary>
	/// Alternates a tween to 1.05 times and one to 0.95 times each object's starting scale, 0.375
	/// seconds each, so one cycle lasts 0.75 seconds. Scales are recorded once at the start, so the
	/// swing stays within plus or minus five percent of them.
	/// </summary>
	IEnumerator __PulseObjects(GameObject[] pGameObjects)
	{
		float growTime = 0.375f;
		float shrinkTime = 0.375f;

		Vector3[] originalScales = new Vector3[pGameObjects.Length];
			
		for(int i=0; i< pGameObjects.Length; i++)
		{
			originalScales[i] = pGameObjects[i].transform.localScale;
		}

		while(true)
		{
				for(int i=0; i< pGameObjects.Length; i++)
				{
					HOTween.To(pGameObjects[i].transform, 
				           growTime,		
				           new TweenParms().Prop("localScale", (originalScales[i] * 1.05f)));
			
				}
			
			yield return new WaitForSeconds(growTime);
			
			for(int i=0; i< pGameObjects.Length; i++)
			{
				HOTween.To(pGameObjects[i].transform, 
				           shrinkTime,		
				           new TweenParms().Prop("localScale", (originalScales[i] * 0.95f)));
			}
			
			yield return new WaitForSeconds(shrinkTime);
		}		
	}
	
	
	/// <summary>
	/// Stopping by name ends every __PulseObjects coroutine on this component, not only the one for
	/// these objects. It then kills the objects' tweens, restores the scales passed in and stops
	/// all button glitter.
	/// </summary>
	public void StopPulseObjects(GameObject[] pGameObjects, Vector3[] pOriginalScales)
	{
		StopCoroutine("__PulseObjects");
		
		for(int i=0; i<pGameObjects.Length; i++)
		{
			HOTween.Kill(pGameObjects[i].transform);
			pGameObjects[i].transform.localScale = pOriginalScales[i];
		}
		
		ParticleManager.Instance.StopAllButtonGlitter();
	}
	
	#endregion
	
	/// <summary>
	/// F3, or four touches all beginning in the same frame, toggle the log. F4 logs
	/// GC.GetTotalMemory(false), which reports the managed heap without forcing a collection. F5
	/// logs the sum of system and graphics memory sizes, which Unity reports in megabytes.
	/// </summary>
	public void Update()
	{	
		if(Input.GetKeyDown(KeyCode.F3))
		{
			Log.Instance.Toggle();
		}

		if (Input.touchCount == 4 && 
			Input.touches[0].phase == TouchPhase.Began && 
			Input.touches[1].phase == TouchPhase.Began && 
			Input.touches[2].phase == TouchPhase.Began &&
			Input.touches[3].phase == TouchPhase.Began)
		{
			Log.Instance.Toggle();
		}
		
		if(Input.GetKeyDown(KeyCode.F4))
		{
			Log.Instance.Add("Memory Used: " + System.GC.GetTotalMemory(false).ToString()+ " mb");
		}
		
		if(Input.GetKeyDown(KeyCode.F5))
		{
			Log.Instance.Add("Memory Max: " + (SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize) + " mb");
		}
	}
}
