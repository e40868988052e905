/*
 * Drives the hero selection screen: it builds a scrollable row of hero buttons from the game's
 * character data, shows the selected hero's 3D preview, stats and cost, and switches the recruit,
 * unlock, instant-buy, party and upgrade buttons by the hero's recruit state. PreInitialize must
 * run before Initialize, which fills the parallel per-button arrays and then selects a hero
 * through BtnAction_SelectHero. Selecting leads to DisplayHero, which swaps the preview model
 * through coroutines guarded by the loading and unloading flags, then calls SetActiveButtons.
 * Delivery and recovery timers run as named coroutines; when one runs out, the hero is marked
 * Recruited and saved through playerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class HeroMenuInterface : MonoBehaviour
{
	
    #region Lockbox Members
	
    // Model unlock expansion members.
    private string _unlockModelCashCostType = "HardCash";
    /// <summary>
    /// Price passed to the unlock confirm window and later spent through SpendHardCash when the
    /// player confirms; the cost type string is only passed to the window.
    /// </summary>
    private int _unlockModelCost = 5;

    #endregion

    #region Menu Members

    /// <summary>
    /// Currency icon beside the recruit cost; DisplayHero switches it between the hard-cash and
    /// soft-cash sprite.
    /// </summary>
    public UISprite icoCashType;

    // Lockbox menu members.
    public UIButtonEx btnExLockedModel;
    public UIButtonMessageEx btnBack;
    public UITexture bkgBlackTrans;

    // Character spawn size.
    public static Vector3 CHAR_SPAWN_SIZE = new Vector3(.75f, .75f, .75f);

    // Stat members.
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
    public UILabel lblDeliveryTime;
    public UILabel lblRecoveryTime;
    public UISlider progRecoveryBar;
    public UIButtonEx btnInstantRecruit;
    public UIButtonEx btnInstantRecovery;
    public UIButtonEx btnInstantRecoveryLock;

    /// <summary>
    /// Exposes the delivery countdown flag; setting it false ends the __DeliveryCountdown loop at
    /// its next check, and the completion steps after the loop still run.
    /// </summary>
    public bool IsCountingDownDeliveryTime
    {
        get
        {
            return _isCountingDownDeliveryTime;
        }
        set
        {
            _isCountingDownDeliveryTime=value;
        }
    }

    /// <summary>
    /// Exposes the recovery countdown flag; setting it false ends the __RecoveryCountdown loop at
    /// its next check, and the hero is then marked Recruited as on a normal finish.
    /// </summary>
    public bool IsCountingDownRecoveryTime
    {
        get
        {
            return _isCountingDownRecoveryTime;
        }
        set
        {
            _isCountingDownRecoveryTime=value;
        }
    }

    #endregion

    #region Button Actions
    /// <summary>
    /// Handles a tap on a hero button; pParams[0] is the index into _iCharList and into the
    /// parallel mugshot arrays. Taps are ignored while a preview model is loading or unloading.
    /// Only a hero whose character expansion pack is downloaded is shown; otherwise a message says
    /// whether that pack is downloading, another download is running, or the pack still needs
    /// downloading.
    /// </summary>
    public void BtnAction_SelectHero(float[] pParams)
    {
        if (_isLoadingHero || _isUnloadingHero) return;

        int heroBtnIndex = (int)pParams[0];
        CharacterData pHeroData = _iCharList[heroBtnIndex];

        if (ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Character, pHeroData.expansionPackID))
        {
            #region Update Button Colors

            // Grows the chosen mugshot and shrinks the rest; the chosen one gets depths 28 and 29
            // so it and its lock icon draw above neighbours at 25 and 26, and each lock stays one
            // above its own mugshot.
            for (int i = 0; i < _icoMugshotScale.Length; i++)
            {
                if (i == heroBtnIndex)
                {
                    _icoMugshotScale[i].Grow();
                    _icoHeroMugshots[i].depth = 28;
                    _icoHeroLock[i].depth = 29;
                }
                else
                {
                    _icoMugshotScale[i].Shrink();
                    _icoHeroMugshots[i].depth = 25;
                    _icoHeroLock[i].depth = 26;
                }
            }

            _centerScroll[heroBtnIndex].Center(); // Center on the currently selected object.
            // Stored before UpdateInPartyLabels, which reads this index to decide which in-party
            // label to show.
            _curDisplayListIndex = heroBtnIndex;
            UpdateInPartyLabels();

            #endregion

            #region Asset bundle Model Stuff
            DisplayHero(pHeroData);
            #endregion
        }
        else if (ExpansionPackManager.Instance.IsExpansionPackCurrentlyDownloading(ExpansionType.Character, pHeroData.expansionPackID))
        {
            MenuManager.Instance.DisplayTextLabel("This Expansion is currently downloading.", 3.0f);
        }
        else if (ExpansionPackManager.Instance.IsDownloadingExpansion)
        {
            MenuManager.Instance.DisplayTextLabel("Another download in progress. Please wait a moment.", 3.0f);
        }
        else
        {
            MenuManager.Instance.DisplayExpansionNotDownloadedWindow(pHeroData);
            Debug.Log("Expansion not downloaded yet.");
        }
    }

    /// <summary>
    /// Asks GameManager to recruit the current hero; on success DisplayHero runs again so the
    /// buttons match the new state. A hero with no delivery time goes straight into the party when
    /// any slot holds -1, the empty-slot marker in PartyMemberIDs. The in-party labels refresh
    /// whether or not the recruit succeeded.
    /// </summary>
    public void BtnAction_RecruitSelectedChar()
    {
        if (GameManager.Instance.RecruitCharacter(_currentCharData))
        {
            DisplayHero(_currentCharData);

            // If a model is recruited with no deliver time, add it to the party
            if (_currentCharData.deliverTime <= 0f)
            {
                int freeIndex = -1;
                for (int i = 0; i < GameManager.Instance.playerData.PartyMemberIDs.Length; i++)
                {
                    if (GameManager.Instance.playerData.PartyMemberIDs[i] == -1)
                    {
                        freeIndex = i;
                        break;
                    }
                }

                if (freeIndex > -1)
                {
                    // BtnAction_AddToParty doesn't read its parameter array, so an empty array is
                    // enough.
                    BtnAction_AddToParty(new float[0]);
                }
            }
            FlurryManager.Instance.LogEvent(FlurryManager.EVENT_RECRUIT_MODEL + "_" + _currentCharData.internalCharName, false);
        }
        UpdateInPartyLabels();
    }

    /// <summary>
    /// Takes the current hero out of the party: finds its slot, resets that slot's icon, writes -1
    /// into PartyMemberIDs and saves, then swaps the remove button for the add button.
    /// </summary>
    public void BtnAction_RemoveFromParty()
    {
        if (_currentCharData == null)
        {
            return;
        }

        // Defaults to slot 0 when no slot holds the hero's charID.
        int currentPartyIndex = 0;
        int[] mPartyIDs = GameManager.Instance.playerData.PartyMemberIDs;
        for (int i = 0; i < mPartyIDs.Length; i++)
        {
            if (mPartyIDs[i] == _currentCharData.charID)
            {
                currentPartyIndex = i;
                break;
            }
        }
        icoPartyMembers[currentPartyIndex].spriteName = "Mugshot_Unknown";

        int id = _currentCharData.charID;

        // A negative charID skips the party change; only the icon reset above has happened then.
        if (id > -1)
        {
            // Sets only the in-memory state to Recruited; this call saves nothing.
            SetCurHeroRecruitState(RecruitState.Recruited, false);
            if (id == _currentCharData.charID)
            {
                _btnAddToParty.Show();
                _btnAddToParty.isEnabled = true;
                _btnRemoveFromParty.Hide(false);
                _btnRemoveFromParty.isEnabled = false;
            }
            GameManager.Instance.playerData.PartyMemberIDs[currentPartyIndex] = -1;
            GameManager.Instance.playerData.SaveAllPartyMembers();
        }

        UpdateInPartyLabels();
    }

    /// <summary>
    /// Puts the current hero into the first party slot whose icon still shows the unknown mugshot,
    /// stores its charID there and saves. A hero already listed in PartyMemberIDs only gets a
    /// message and the remove button; when no unknown icon is left the party counts as full and a
    /// message is shown instead. pParams isn't read.
    /// </summary>
    public void BtnAction_AddToParty(float[] pParams)
    {
        // Check to see if the model is already in the party
        int[] mPartyIDs = GameManager.Instance.playerData.PartyMemberIDs;
        bool isInParty = false;
        for (int i = 0; i < mPartyIDs.Length; i++)
        {
            if (mPartyIDs[i] == _currentCharData.charID)
            {
                isInParty = true;
                break;
            }
        }

        if (isInParty)
        {
            MenuManager.Instance.DisplayTextLabel("Already in Party!", 2.5f);
            _btnAddToParty.Hide(false);
            _btnAddToParty.isEnabled = false;
            _btnRemoveFromParty.Show();
            _btnRemoveFromParty.isEnabled = true;
            return;
        }

        int freeIndex = -1;
        // Free slots are found by icon sprite name, not by -1 in PartyMemberIDs, so the party
        // icons and the ID array must stay in step for the chosen slot to really be empty.
        for (int i = 0; i < icoPartyMembers.Length; i++)
        {
            if (icoPartyMembers[i].spriteName == "Mugshot_Unknown")
            {
                freeIndex = i;
                break;
            }
        }

        if (freeIndex > -1)
        {
            // Spaces are stripped from the internal name to form the sprite name, e.g. "Fire Mage"
            // gives "Mugshot_FireMage".
            icoPartyMembers[freeIndex].spriteName = "Mugshot_" + _currentCharData.internalCharName.Replace(" ", String.Empty);

            SetCurHeroRecruitState(RecruitState.Recruited, true);
            _btnAddToParty.Hide(false);
            _btnAddToParty.isEnabled = false;
            _btnRemoveFromParty.Show();
            _btnRemoveFromParty.isEnabled = true;

            GameManager.Instance.playerData.PartyMemberIDs[freeIndex] = _currentCharData.charID;
            GameManager.Instance.playerData.SaveAllPartyMembers();

            ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, icoPartyMembers[freeIndex].transform);
        }
        else
        {
            MenuManager.Instance.DisplayTextLabel("Party is already full!", 2.5f);
        }

        UpdateInPartyLabels();
    }

    /// <summary>
    /// Builds the unlock prompt from the name of the level given by lvlUnlocked, looked up through
    /// GetLevelDetails, and opens the confirm window with the hard-cash price; UnlockSelectedModel
    /// runs as the confirm callback.
    /// </summary>
    public void BtnAction_UnlockSelectedModel()
    {
        int curUnlockLevel = _currentCharData.lvlUnlocked;

        string curUnlockName = GameManager.Instance.GetLevelDetails(curUnlockLevel).levelName;

        string confirmMessage = "You must reclaim\n[5DFC0A]" + curUnlockName + "[-]\nto unlock this Hero!";

        MenuManager.Instance.DisplayUnlockConfirmWindow(confirmMessage, _unlockModelCashCostType, _unlockModelCost, UnlockSelectedModel);
    }

    /// <summary>
    /// Hands the current hero to MenuManager's instant-recruit purchase window; no state changes
    /// here.
    /// </summary>
    public void BtnAction_InstantRecruit()
    {
        MenuManager.Instance.DisplayIAPWin_InstantRecruit(_currentCharData);
    }

    /// <summary>
    /// Hands the current hero to MenuManager's instant-recovery purchase window; no state changes
    /// here.
    /// </summary>
    public void BtnAction_InstantRecovery()
    {
        MenuManager.Instance.DisplayIAPWin_InstantRecovery(_currentCharData);
    }

    public void BtnAction_Done()
    {
		// Stops any tween still running on the preview hero's transform before the preview stage
		// is unloaded and the meta map shown.
		if(_curHero != null)
		{
			HOTween.Kill(_curHero.transform);
		}
		
        MenuManager.Instance.UnloadHeroPreviewStage();
        MenuManager.Instance.DisplayMetaMap();
    }

    /// <summary>
    /// pParams[0], when given, is a party slot index: the slot's charID is looked up in _iCharList;
    /// without parameters the current hero is used. Only a Recruited or Recovering hero opens the
    /// upgrades menu; a hero not found or in any other state gets the same message.
    /// </summary>
    public void BtnAction_OpenUpgradeMenu(float[] pParams)
    {
        int charID = -1;
        CharacterData charData = null;
        if (pParams != null && pParams.Length > 0)
        {
            charID = GameManager.Instance.playerData.PartyMemberIDs[(int)pParams[0]];
            charData = _iCharList.Find(delegate(CharacterData element) { return element.charID == charID; } );
        }
        else
        {
            charData = _currentCharData;
        }

        if (charData != null)
        {
            if (charData.recruiteState == RecruitState.Recruited || charData.recruiteState == RecruitState.Recovering)
            {
                MenuManager.Instance.DisplayUpgradesMenu(charData.charID);
                return;
            }
        }

        MenuManager.Instance.DisplayTextLabel("No Hero in party slot.", 2.0f);
    }
    #endregion

    #region Class Members
    /// <summary>
    /// Set while a preview model shrinks away or grows in; BtnAction_SelectHero refuses taps while
    /// either is true.
    /// </summary>
    private bool _isUnloadingHero;
    private bool _isLoadingHero;
    private bool _isHeroShowing;

    // Hero button lists.
    public int _curDisplayListIndex;

    // Item lists.
    public List<CharacterData> _iCharList;

    /// <summary>
    /// Hero button objects found by name in Initialize and trimmed to one per listed character;
    /// index i matches _iCharList[i] and the per-button arrays below.
    /// </summary>
    public List<GameObject> _heroBtnList;

    // Currently viewed character data class
    private CharacterData _currentCharData;

    // Hero loader members
    private BaseCharacter _curHero;

    // Universal buttons
    private UIButtonEx _btnRecruit;
    private UIButtonScale _btnRecruitScale;
    private UIButtonMessageEx _btnRecruitMsg;
    private UIButtonEx _btnUpgradeHero;
    private UIButtonEx _btnAddToParty;
    private UIButtonEx _btnRemoveFromParty;
    private UIButtonEx _btnNextRank;
    private UIButtonScale _btnNextRankScale;
    private UIButtonMessageEx _btnNextRankMsg;
    private UIButtonEx _btnPrevRank;
    private UIButtonScale _btnPrevRankScale;
    private UIButtonMessageEx _btnPrevRankMsg;
    private UILabel _lblBuyBtnCostValue;
    /// <summary>
    /// Parallel arrays indexed like _heroBtnList, rebuilt in Initialize.
    /// </summary>
    public UIButtonScaleEx[] _icoMugshotScale;
    public UISprite[] _icoHeroMugshots;
    public UISprite[] _icoHeroLock;
    public UILabel[] _lblHeroInParty;
    public UILabel[] _heroLvlText;
    public UICenterOnScrollObjectEx[] _centerScroll;

    // Whether or not the model delivery time countdown is in-process
    private bool _isCountingDownDeliveryTime;

    // Whether or not the model recovery time countdown is in-process
    private bool _isCountingDownRecoveryTime;

    // Hero item icon colors.
    public Color btnSelectedColor;
    public Color btnUnselectedColor;

    /// <summary>
    /// Party slot icons; a slot showing "Mugshot_Unknown" counts as empty for BtnAction_AddToParty.
    /// </summary>
    public UISprite[] icoPartyMembers;
    public UILabel lblCharName;
    public UILabel lblClassType;
    public UISprite icoClassType;
    public UIGrid scrollView;

    /// <summary>
    /// Shared filter that keeps characters whose isHidden is false; Initialize lists only those.
    /// </summary>
    private static Predicate<CharacterData> IsNotHidden = delegate(CharacterData element) { return !element.isHidden; };

    /// <summary>
    /// RotateThrow hit on mouse press, kept until the button is released so the same object gets
    /// the release.
    /// </summary>
    private RotateThrow _curRotatingChar;
    #endregion

    #region Hero Menu
    /// <summary>
    /// Caches the shared buttons and cost label by scene object name and hides the add-to-party and
    /// instant-buy buttons and the recovery bar. It must run before Initialize or DisplayHero,
    /// which use these cached references; GameObject.Find only returns active objects, so the named
    /// objects must be active at this point.
    /// </summary>
    public void PreInitialize()
    {
        GameObject buttonGo = null;
        ////////////////////
        // UNIVERSAL BUTTONS

        buttonGo = GameObject.Find("Button_RecruitConfirm");
        _btnRecruit = buttonGo.GetComponent<UIButtonEx>();
        _btnRecruitScale = buttonGo.GetComponent<UIButtonScale>();
        _btnRecruitMsg = buttonGo.GetComponent<UIButtonMessageEx>();

        buttonGo = GameObject.Find("Button_AddToParty");
        _btnAddToParty = buttonGo.GetComponent<UIButtonEx>();

        buttonGo = GameObject.Find("Button_RemoveFromParty");
        _btnRemoveFromParty = buttonGo.GetComponent<UIButtonEx>();

        buttonGo = GameObject.Find("Button_UpgradeHero");
        _btnUpgradeHero = buttonGo.GetComponent<UIButtonEx>();

        buttonGo = GameObject.Find("Label_RecruitCostValue");
        _lblBuyBtnCostValue = buttonGo.GetComponent<UILabel>();

        _btnAddToParty.Hide(false);
        btnInstantRecovery.Hide(true);
        btnInstantRecoveryLock.Hide(true);
        btnInstantRecruit.Hide(true);
        progRecoveryBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the hero list: collects numbered hero buttons, lists non-hidden characters, sorts
    /// them outside the tutorial, destroys surplus buttons, caches each button's parts, fills the
    /// party icons and finally selects a hero.
    /// </summary>
    public void Initialize()
    {
        _curDisplayListIndex = 0;
        _currentCharData = null;

        _iCharList = new List<CharacterData>();
        _heroBtnList.Clear();

        bool heroBtnExists = true;
        int heroButtonIndex = 0;
        GameObject heroBtn = null;
        string btnIndex = string.Empty;
        while (heroBtnExists)
        {
            // Pads indexes below 10 with a zero, so index 7 looks up "Button_Hero_07" and 12 looks
            // up "Button_Hero_12"; the search stops at the first missing number.
            btnIndex = (heroButtonIndex < 10) ? "0" : String.Empty;
            btnIndex = btnIndex + heroButtonIndex;
            heroBtn = GameObject.Find("Button_Hero_" + btnIndex);
            if (heroBtn)
            {
                _heroBtnList.Add(heroBtn);
                ++heroButtonIndex;
            }
            else
            {
                heroBtnExists = false;
            }
        }

        _iCharList = GameManager.Instance._characterDataList.FindAll(IsNotHidden);

        // During the tutorial the list keeps GameManager's order.
        if (!GameManager.Instance.isTutorialActive)
        {
            _iCharList = SortCharacterList(_iCharList);
        }

        // Destroy any extra hero list buttons.
        int btnListCount = 0;
        // btnListCount only advances past kept buttons, and a removal shifts the next button into
        // the same index. With 12 buttons and 9 characters, indexes 0 to 8 are kept and index 9 is
        // destroyed three times in a row until the count reaches 9.
        while (btnListCount < _heroBtnList.Count)
        {
            if (btnListCount < _iCharList.Count)
            {
                ++btnListCount;
            }
            else
            {
                Destroy(_heroBtnList[btnListCount]);
                _heroBtnList.RemoveAt(btnListCount);
                // Asks the grid to lay out the remaining buttons again.
                scrollView.repositionNow=true;
            }
        }

        // Initialize hero button element lists.
        _icoHeroMugshots = new UISprite[_heroBtnList.Count];
        _icoMugshotScale = new UIButtonScaleEx[_heroBtnList.Count];
        _icoHeroLock = new UISprite[_heroBtnList.Count];
        _lblHeroInParty = new UILabel[_heroBtnList.Count];
        _heroLvlText = new UILabel[_heroBtnList.Count];
        _centerScroll = new UICenterOnScrollObjectEx[_heroBtnList.Count];
        for (int i = 0; i < _heroBtnList.Count; i++)
        {
            GameObject go = null;
            go = GameManager.FindChildGameObject(_heroBtnList[i], "Icon_HeroMugshot");
            UISprite mugshotSprite = go.GetComponent<UISprite>();
            go = GameManager.FindChildGameObject(_heroBtnList[i], "Icon_Lock");
            UISprite lockedSprite = go.GetComponent<UISprite>();
            go = GameManager.FindChildGameObject(_heroBtnList[i], "Label_HeroLevel");
            UILabel lblHeroLvl = go.GetComponent<UILabel>();
            go = GameManager.FindChildGameObject(_heroBtnList[i], "Label_Recruited");
            UILabel lblInParty = go.GetComponent<UILabel>();

            // A hero in any state other than Locked hides the lock icon and level text; a locked
            // hero shows its unlock level, e.g. "Lv12".
            if (_iCharList[i].recruiteState != RecruitState.Locked)
            {
                lockedSprite.enabled = false;
                lblHeroLvl.text = string.Empty;
            }
            else
            {
                lblHeroLvl.text = "Lv" + _iCharList[i].lvlUnlocked;
            }

            mugshotSprite.spriteName = "Mugshot_" + _iCharList[i].internalCharName.Replace(" ", string.Empty);
            _icoHeroMugshots[i] = mugshotSprite;
            _icoMugshotScale[i] = _heroBtnList[i].GetComponent<UIButtonScaleEx>();
            _icoHeroLock[i] = lockedSprite;
            _lblHeroInParty[i] = lblInParty;
            _heroLvlText[i] = lblHeroLvl;
            _centerScroll[i] = _heroBtnList[i].GetComponent<UICenterOnScrollObjectEx>();
        }

        int[] partyMemberIDs = GameManager.Instance.playerData.PartyMemberIDs;

        // Only positive IDs are looked up; zero, -1 or an ID without character data shows the
        // unknown mugshot.
        for (int i = 0; i < icoPartyMembers.Length; i++)
        {
            if (partyMemberIDs[i] > 0)
            {
                CharacterData mData = GameManager.Instance.GetCharacterData(partyMemberIDs[i]);
                if (mData != null)
                {
                    icoPartyMembers[i].spriteName = "Mugshot_" + mData.internalCharName.Replace(" ", string.Empty);
                }
                else
                {
                    icoPartyMembers[i].spriteName = "Mugshot_Unknown";
                }
            }
            else
            {
                icoPartyMembers[i].spriteName = "Mugshot_Unknown";
            }
        }

        // If the character preview stage is still displaying, determine which character is loaded
        // and jump the hero menu to that character.
        int heroIndex = 0;
        BaseCharacter curHero = null;
        // Reuses the hero still on the preview stage so reopening the menu keeps the same
        // selection; otherwise index 0 is selected.
        if (MenuManager.Instance.IsCharPreviewStageShowing)
        {
            curHero = MenuManager.Instance.heroPreviewStage.GetPreviewHero();
        }
        if (curHero != null)
        {
            heroIndex = _iCharList.FindIndex(delegate(CharacterData element) { return element.charID == curHero.myData.charID; });
        }
        // Selection goes through the button handler so mugshot sizes, centering and DisplayHero
        // all run as for a tap.
        BtnAction_SelectHero(new float[] {heroIndex});

        UpdateInPartyLabels();
    }
    #endregion

    /// <summary>
    /// On left press casts a ray from the UI camera through the pointer, up to 1500 units and only
    /// against the PlayerMenu layer, where 1 &lt;&lt; layer builds the mask, and forwards press and
    /// release to the RotateThrow it hits.
    /// </summary>
    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray collRay = GameManager.Instance.nguiCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            if (Physics.Raycast(collRay, out hitInfo, 1500.0f, 1 << LayerMask.NameToLayer("PlayerMenu")))
            {
                _curRotatingChar = hitInfo.collider.transform.gameObject.GetComponent<RotateThrow>();
                if (_curRotatingChar != null)
                {
                    _curRotatingChar.OnMousePressDown();
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // The release goes to the object pressed earlier even if the pointer moved off it;
            // clearing the reference stops a second release.
            if (_curRotatingChar != null)
            {
                _curRotatingChar.OnMousePressUp();
                _curRotatingChar = null;
            }
        }
    }

    public void OnDisable()
    {
    }

    

    /// <summary>
    /// Orders characters in four groups: played heroes (neither Locked nor Unlocked, with a last
    /// play time) newest play first; such heroes never played, highest unlock level first; Unlocked
    /// heroes, highest unlock level first; Locked heroes, lowest unlock level first. Each state
    /// lands in exactly one group, so each input character appears once. E.g. Unlocked at levels 2
    /// and 8 and Locked at 5 and 3 give 8, 2, 3, 5.
    /// </summary>
    public List<CharacterData> SortCharacterList(List<CharacterData> pCharList)
    {
        // Get the sorted (by last played time) list of played/hired characters.
        List<CharacterData> playedHiredChars = pCharList.FindAll(delegate(CharacterData element)
                { return (element.recruiteState != RecruitState.Locked && element.recruiteState != RecruitState.Unlocked && element.curLastPlayTime != default(DateTime)); } );
        // Ascending sort then Reverse puts the newest play time first; the same pattern below puts
        // the highest unlock level first.
        playedHiredChars.Sort(delegate(CharacterData p1, CharacterData p2) { return p1.curLastPlayTime.CompareTo(p2.curLastPlayTime); });
        playedHiredChars.Reverse();

        // Get the sorted (by level unlocked) list of unplayed/hired characters.
        List<CharacterData> unPlayedHiredChars = pCharList.FindAll(delegate(CharacterData element)
            { return (element.recruiteState != RecruitState.Locked && element.recruiteState != RecruitState.Unlocked && element.curLastPlayTime == default(DateTime) &&
                            !playedHiredChars.Contains(element))
                ? true
                : false; } );
        unPlayedHiredChars.Sort(delegate(CharacterData p1, CharacterData p2) { return (p1.lvlUnlocked.CompareTo(p2.lvlUnlocked)); });
        unPlayedHiredChars.Reverse();

        // Get the sorted (by level unlocked) list of unlocked (and not hired) characters.
        List<CharacterData> unlockedChars = pCharList.FindAll(delegate(CharacterData element)
            { return (element.recruiteState == RecruitState.Unlocked || (element.recruiteState == RecruitState.UnDelivered && !unPlayedHiredChars.Contains(element))) &&
                        !playedHiredChars.Contains(element); } );
        unlockedChars.Sort(delegate(CharacterData p1, CharacterData p2) { return (p1.lvlUnlocked.CompareTo(p2.lvlUnlocked)); });
        unlockedChars.Reverse();

        // Get the sorted (by level unlocked) list of locked (and not unlocked/purchased) characters.
        List<CharacterData> lockedChars = pCharList.FindAll(delegate(CharacterData element)
            { return (element.recruiteState == RecruitState.Locked && !unlockedChars.Contains(element) &&
                        !unPlayedHiredChars.Contains(element) && !playedHiredChars.Contains(element)); } );
        lockedChars.Sort(delegate(CharacterData p1, CharacterData p2) { return p1.lvlUnlocked.CompareTo(p2.lvlUnlocked); });

        // Return the list of the 4 separate lists combined
        List<CharacterData> combinedList = new List<CharacterData>();
        combinedList.AddRange(playedHiredChars);
        combinedList.AddRange(unPlayedHiredChars);
        combinedList.AddRange(unlockedChars);
        combinedList.AddRange(lockedChars);
        return combinedList;
    }

    /// <summary>
    /// Starts the coroutine that swaps the preview model; the load finishes later through the
    /// SetHero callback.
    /// </summary>
    public void LoadHero(CharacterData pCharData)
    {
        StartCoroutine(__LoadHero(pCharData));
    }

    private IEnumerator __LoadHero(CharacterData pCharData)
    {
 		// Starts shrinking the previous model, waits a frame, then requests the new one at a
 		// near-zero scale so __SetHero can grow it to full size.
 		UnloadCurrentHero();
		yield return new WaitForEndOfFrame();
        _isLoadingHero = true;
		MenuManager.Instance.LoadPreviewCharacter(pCharData, Quaternion.identity, Vector3.one*.0001f, SetHero);
    }

    /// <summary>
    /// Load callback. A destroyed Unity object compares equal to null, so a model that arrives
    /// after this menu is gone is destroyed instead of shown.
    /// </summary>
    public void SetHero(BaseCharacter pChar)
    {
		if (this != null)
		{
	        StartCoroutine(__SetHero(pChar));
		}
		else
		{
			Destroy(pChar.gameObject);
		}
    }
	
	private IEnumerator __SetHero(BaseCharacter pChar)
	{
		_curHero = pChar;
		_isHeroShowing = true;

        _curHero.PlayMenuIdleAnim();
		// Scales the model from near zero to full size over 0.15 s; _isLoadingHero clears only
		// after the tween completes, which keeps hero taps blocked until then.
		yield return StartCoroutine(HOTween.To(_curHero.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one)).WaitForCompletion());
        _isLoadingHero = false;
	}

    /// <summary>
    /// Does nothing when no model is shown, leaving _isUnloadingHero false.
    /// </summary>
    public void UnloadCurrentHero()
    {
        if (_curHero)
        {
            _isUnloadingHero = true;
            StartCoroutine(__UnloadCurrentHero());
        }
    }

    private IEnumerator __UnloadCurrentHero()
    {
        GameObject oldHero = _curHero.gameObject;
        // Cleared before the shrink so a newly loaded model can take _curHero while the old one is
        // still shrinking.
        _curHero = null;

		// Shrinks over 0.15 s, waits another 0.2 s, then destroys the old model; taps stay blocked
		// for about 0.35 s in all.
		yield return StartCoroutine(HOTween.To(oldHero.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one*.001f)).WaitForCompletion());
        
		yield return new WaitForSeconds(.20f);
		
		Destroy(oldHero);
        
		_isUnloadingHero = false;
    }

    /// <summary>
    /// Displays a hero from the given class data.
    /// </summary>
    public void DisplayHero(CharacterData pCharData)
    {
        // Stops both countdown coroutines first so the previous hero's timers stop writing to the
        // shared labels.
        StopDeliveryCountdown();
        StopRecoveryCountdown();

        _currentCharData = pCharData;

        // When the preview stage already shows this hero, it is adopted as _curHero without
        // reloading; any other case loads the model.
        if (MenuManager.Instance.IsCharPreviewStageShowing)
        {
            BaseCharacter displayedCharacter = MenuManager.Instance.heroPreviewStage.GetPreviewHero();
            if (displayedCharacter != null)
            {
                _curHero = displayedCharacter;
                if (displayedCharacter.myData.charID != pCharData.charID)
                {
                    LoadHero(pCharData);
                }
            }
            else
            {
                LoadHero(pCharData);
            }
        }
        else
        {
            LoadHero(pCharData);
        }
		
        lblClassType.text = pCharData.classType.ToString();
        lblCharName.text = pCharData.displayCharName.Replace(" ", "\n");
        lblClassType.text = pCharData.classType.ToString();
        icoClassType.spriteName = "StrengthElement_" + pCharData.elementType.ToString();

        healthStatValue.text = _currentCharData.health.ToString("0");
        shotPowerStatValue.text = _currentCharData.shotPower.ToString("0");
        distanceStatValue.text = _currentCharData.range.ToString("0");
        // Custom formats: reload 1.5 shows "1.5s" and 2 shows "2s"; the radius keeps up to two
        // decimals.
        reloadSpeedStatValue.text = _currentCharData.reloadSpeed.ToString("0.#s");
        aoeDurationStatValue.text = _currentCharData.dotLength.ToString("0.#");
        aoeRadiusStatValue.text = _currentCharData.aoeRadius.ToString("0.##");
        blitzStrStatValue.text = _currentCharData.blitzStrength.ToString("0");

        int healthUpgradeRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.Health);
        int shotPowerUpgradeRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.ShotPower);
        int rangeUpgradeRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.Range);
        int reloadSpeedUpgradeRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.ReloadSpeed);
        int aoeDotTimeUpgradeRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.AOEDOTDuration);
        int aoeRadiusUpgradeRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.AOERadius);
        int blitzPowerUpgradeRank = GameManager.Instance.playerData.GetCharacterUpgradeRank(pCharData.charID, UpgradeType.BlitzPower);

        // Every bar starts at 0.01; a positive rank replaces it with rank / MAX_UPGRADE_RANK, e.g.
        // rank 3 of a maximum of 10 gives 0.3.
        healthProgBar.sliderValue = 0.01f;
        shotPowerProgBar.sliderValue = 0.01f;
        distanceProgBar.sliderValue = 0.01f;
        reloadSpeedProgBar.sliderValue = 0.01f;
        aoeDurationProgBar.sliderValue = 0.01f;
        aoeRadiusProgBar.sliderValue = 0.01f;
        blitzStrProgBar.sliderValue = 0.01f;

        if (healthUpgradeRank > 0)
        {
            healthProgBar.sliderValue = (float)healthUpgradeRank / (float)UpgradeData.MAX_UPGRADE_RANK;
        }
        if (shotPowerUpgradeRank > 0)
        {
            shotPowerProgBar.sliderValue = (float)shotPowerUpgradeRank / (float)UpgradeData.MAX_UPGRADE_RANK;
        }
        if (rangeUpgradeRank > 0)
        {
            distanceProgBar.sliderValue = (float)rangeUpgradeRank / (float)UpgradeData.MAX_UPGRADE_RANK;
        }
        if (reloadSpeedUpgradeRank > 0)
        {
            reloadSpeedProgBar.sliderValue = (float)reloadSpeedUpgradeRank / (float)UpgradeData.MAX_UPGRADE_RANK;
        }
        if (aoeDotTimeUpgradeRank > 0)
        {
            aoeDurationProgBar.sliderValue = (float)aoeDotTimeUpgradeRank / (float)UpgradeData.MAX_UPGRADE_RANK;
        }
        if (aoeRadiusUpgradeRank > 0)
        {
            aoeRadiusProgBar.sliderValue = (float)aoeRadiusUpgradeRank / (float)UpgradeData.MAX_UPGRADE_RANK;
        }
        if (blitzPowerUpgradeRank > 0)
        {
            blitzStrProgBar.sliderValue = (float)blitzPowerUpgradeRank / (float)UpgradeData.MAX_UPGRADE_RANK;
        }

        // A positive hard-cash price wins; otherwise the soft-cash price and icon are shown, even
        // when that price is 0.
        if (_currentCharData.costHC > 0)
        {
            icoCashType.spriteName = "Icon_HardCash";
            _lblBuyBtnCostValue.text = _currentCharData.costHC.ToString();
        }
        else
        {
            icoCashType.spriteName = "Icon_SoftCash";
            _lblBuyBtnCostValue.text = _currentCharData.costSC.ToString();
        }

        SetActiveButtons(pCharData);
    }
    
    /// <summary>
    /// Setting button states based on char recruit state
    /// </summary>
    public void SetActiveButtons(CharacterData pCharData)
    {
        // Chooses one button layout by recruit state. A locked hero above the player's level shows
        // the lock overlay and a disabled recruit button. The party check at the end runs after
        // every branch and overrides the add and remove buttons for a hero already in
        // PartyMemberIDs.
        if (pCharData.recruiteState == RecruitState.Locked &&
            GameManager.Instance.playerData.PlayerLevel < _currentCharData.lvlUnlocked)
        {
            btnExLockedModel.Show();
            btnExLockedModel.isEnabled = true;
            bkgBlackTrans.enabled = true;

            _btnRecruit.Show();
            _btnRecruit.isEnabled = false;
            _btnRecruitMsg.enabled = false;
            _btnRecruitScale.enabled = false;
            btnInstantRecovery.Hide(false);
            btnInstantRecovery.isEnabled = false;
            btnInstantRecoveryLock.Hide(false);
            btnInstantRecoveryLock.isEnabled = false;
            _btnAddToParty.Hide(false);
            _btnAddToParty.isEnabled = false;
            _btnRemoveFromParty.Hide(false);
            _btnRemoveFromParty.isEnabled = false;
            _btnUpgradeHero.isEnabled = false;
            btnInstantRecruit.Hide(false);
            btnInstantRecruit.isEnabled = false;
            progRecoveryBar.gameObject.SetActive(false);
        }
        else if (_currentCharData.recruiteState == RecruitState.Recruited ||
                _currentCharData.recruiteState == RecruitState.UnDelivered)
        {
            // Recruited and UnDelivered share this branch: a delivery time still ahead of the
            // synced clock shows the instant-recruit button and resumes the countdown; a past time
            // shows add-to-party and upgrade and marks the hero Recruited in memory only.
            DateTime time = pCharData.curDeliveryTime;
            if (time > GameManager.Instance.netSyncClock.NowTime)
            {
                _lblBuyBtnCostValue.text = "--";
                lblDeliveryTime.text = GameManager.ToCurrencyString((int)pCharData.deliverCost);

                btnExLockedModel.isEnabled = false;
                bkgBlackTrans.enabled = false;
                _btnRecruit.isEnabled = false;
                _btnRecruitMsg.enabled = false;
                _btnRecruitScale.enabled = false;
                _btnRecruit.Hide(false);
                btnInstantRecovery.Hide(false);
                btnInstantRecovery.isEnabled = false;
                btnInstantRecoveryLock.Hide(false);
                btnInstantRecoveryLock.isEnabled = false;
                _btnAddToParty.Hide(false);
                _btnAddToParty.isEnabled = false;
                _btnRemoveFromParty.Hide(false);
                _btnRemoveFromParty.isEnabled = false;

                btnInstantRecruit.Show();
                btnInstantRecruit.isEnabled = true;
                progRecoveryBar.gameObject.SetActive(false);

                ContinueDeliveryCountdown();
            }
            else
            {
                _lblBuyBtnCostValue.text = "--";

                btnExLockedModel.isEnabled = false;
                bkgBlackTrans.enabled = false;
                _btnRecruit.isEnabled = false;
                _btnRecruitMsg.enabled = false;
                _btnRecruitScale.enabled = false;
                _btnRecruit.Hide(false);
                btnInstantRecovery.Hide(false);
                btnInstantRecovery.isEnabled = false;
                btnInstantRecoveryLock.Hide(false);
                btnInstantRecoveryLock.isEnabled = false;
                _btnAddToParty.Show();
                _btnAddToParty.isEnabled = true;
                _btnRemoveFromParty.Hide(false);
                _btnRemoveFromParty.isEnabled = false;
                _btnUpgradeHero.isEnabled = true;
                btnInstantRecruit.Hide(false);
                btnInstantRecruit.isEnabled = false;
                progRecoveryBar.gameObject.SetActive(false);

                SetCurHeroRecruitState(RecruitState.Recruited, false);
            }
        }
        else if (_currentCharData.recruiteState == RecruitState.Unlocked)
        {
            btnExLockedModel.isEnabled = false;
            bkgBlackTrans.enabled = false;
            _btnRecruit.isEnabled = true;
            _btnRecruitMsg.enabled = true;
            _btnRecruitScale.enabled = true;
            _btnRecruit.Show();
            btnInstantRecovery.Hide(false);
            btnInstantRecovery.isEnabled = false;
            btnInstantRecoveryLock.Hide(false);
            btnInstantRecoveryLock.isEnabled = false;
            _btnAddToParty.Hide(false);
            _btnAddToParty.isEnabled = false;
            _btnRemoveFromParty.Hide(false);
            _btnRemoveFromParty.isEnabled = false;
            _btnUpgradeHero.isEnabled = false;
            btnInstantRecruit.Hide(false);
            btnInstantRecruit.isEnabled = false;
            progRecoveryBar.gameObject.SetActive(false);
        }
        else if (_currentCharData.recruiteState == RecruitState.Recovering)
        {
            // A recovery still running shows the instant-recovery buttons and progress bar and
            // resumes the countdown; a finished recovery becomes Recruited and, unlike the
            // delivery branch, is saved here.
            DateTime time = pCharData.curRecoveryTime;
            if (time > GameManager.Instance.netSyncClock.NowTime)
            {
                _lblBuyBtnCostValue.text = "--";
                lblRecoveryTime.text = GameManager.ToCurrencyString((int)_currentCharData.recoveryCost);
                
                btnExLockedModel.isEnabled = false;
                bkgBlackTrans.enabled = false;
                _btnRecruit.isEnabled = false;
                _btnRecruitMsg.enabled = false;
                _btnRecruitScale.enabled = false;
                _btnRecruit.Hide(false);
                btnInstantRecovery.Show();
                btnInstantRecovery.isEnabled = true;
                btnInstantRecoveryLock.Show();
                btnInstantRecoveryLock.isEnabled = true;
                _btnAddToParty.Hide(false);
                _btnAddToParty.isEnabled = false;
                _btnRemoveFromParty.Hide(false);
                _btnRemoveFromParty.isEnabled = false;
                btnInstantRecruit.Hide(false);
                btnInstantRecruit.isEnabled = false;
                progRecoveryBar.gameObject.SetActive(true);

                ContinueRecoveryCountdown();
            }
            else
            {
                _lblBuyBtnCostValue.text = "--";

                btnExLockedModel.isEnabled = false;
                bkgBlackTrans.enabled = false;
                _btnRecruit.isEnabled = false;
                _btnRecruitMsg.enabled = false;
                _btnRecruitScale.enabled = false;
                _btnRecruit.Hide(false);
                btnInstantRecovery.Hide(false);
                btnInstantRecovery.isEnabled = false;
                btnInstantRecoveryLock.Hide(false);
                btnInstantRecoveryLock.isEnabled = false;
                _btnAddToParty.Show();
                _btnAddToParty.isEnabled = true;
                _btnRemoveFromParty.Hide(false);
                _btnRemoveFromParty.isEnabled = false;
                btnInstantRecruit.Hide(false);
                btnInstantRecruit.isEnabled = false;
                progRecoveryBar.gameObject.SetActive(false);

                SetCurHeroRecruitState(RecruitState.Recruited, false);
                GameManager.Instance.playerData.SaveCharacterRecruitState(_currentCharData.charID, RecruitState.Recruited);
            }

            // Upgrades stay enabled whether or not the recovery has finished.
            _btnUpgradeHero.isEnabled = true;
        }
        else if (_currentCharData.recruiteState == RecruitState.Locked &&
                GameManager.Instance.playerData.PlayerLevel >= _currentCharData.lvlUnlocked)
        {
            // A locked hero whose unlock level the player has reached is promoted to Unlocked and
            // saved, and the method calls itself once so the Unlocked branch sets the buttons; its
            // list button then loses the lock icon and level text.
            int characterIndex = _iCharList.FindIndex(delegate(CharacterData element) { return element.charID == _currentCharData.charID; } );
            if (characterIndex > -1)
            {
                _currentCharData.recruiteState = RecruitState.Unlocked;
                _iCharList[characterIndex].recruiteState = RecruitState.Unlocked;
                GameManager.Instance.playerData.SaveCharacterRecruitState(_currentCharData.charID, RecruitState.Unlocked);
                SetActiveButtons(_currentCharData);

                _icoHeroLock[characterIndex].enabled = false;
                _heroLvlText[characterIndex].text = string.Empty;
            }
        }

        // Check to see if the model is already in the party
        int[] mPartyIDs = GameManager.Instance.playerData.PartyMemberIDs;
        bool isInParty = false;
        for (int i = 0; i < mPartyIDs.Length; i++)
        {
            if (mPartyIDs[i] == _currentCharData.charID)
            {
                isInParty = true;
                break;
            }
        }

        if (isInParty)
        {
            _btnAddToParty.Hide(false);
            _btnAddToParty.isEnabled = false;
            _btnRemoveFromParty.Show();
            _btnRemoveFromParty.isEnabled = true;
        }
    }

    /// <summary>
    /// Confirm callback for the unlock window; pObject isn't read. Only when the hard-cash spend
    /// succeeds does the hero become Unlocked, in memory and in playerData, and its list button
    /// drop its lock visuals; SetActiveButtons then shows the recruit button.
    /// </summary>
    public void UnlockSelectedModel(object pObject)
    {
        if (GameManager.Instance.SpendHardCash(_unlockModelCost))
        {
            btnExLockedModel.Hide(false);
            bkgBlackTrans.enabled = false;
            _btnRecruit.isEnabled = true;
            _btnRecruitMsg.enabled = true;
            _btnRecruitScale.enabled = true;
            SetCurHeroRecruitState(RecruitState.Unlocked, false);
            GameManager.Instance.playerData.SetCharRecruitStatus(_currentCharData.charID, RecruitState.Unlocked);
            GameManager.Instance.playerData.SaveCharacterRecruitState(_currentCharData.charID, RecruitState.Unlocked);

            SetActiveButtons(_currentCharData);

            int characterIndex = _iCharList.FindIndex(delegate(CharacterData element) { return element.charID == _currentCharData.charID; } );
            if (characterIndex > -1)
            {
                _icoHeroLock[characterIndex].enabled = false;
                _heroLvlText[characterIndex].text = string.Empty;
            }
            FlurryManager.Instance.LogEvent(FlurryManager.EVENT_UNLOCK_MODEL + "_" + _currentCharData.internalCharName, false);
        }
    }

    #region Delivery Time Countdown
    /// <summary>
    /// Starts the coroutine by name because StopCoroutine with a string only stops coroutines
    /// started with that same string.
    /// </summary>
    public void ContinueDeliveryCountdown()
    {
        _isCountingDownDeliveryTime = true;
        StartCoroutine("__DeliveryCountdown");
    }

    /// <summary>
    /// Stopping the coroutine this way skips its completion steps, unlike letting the loop end.
    /// </summary>
    public void StopDeliveryCountdown()
    {
        StopCoroutine("__DeliveryCountdown");
        _isCountingDownDeliveryTime = false;
    }

    /// <summary>
    /// Snapshots the delivery time and refreshes the remaining-time label once a second. When the
    /// time passes or the flag is cleared from outside, it enables add-to-party and upgrade, adds
    /// the hero to the party if a -1 slot exists, and saves it as Recruited through
    /// OnRecruitComplete.
    /// </summary>
    private IEnumerator __DeliveryCountdown()
    {
        // Loop while there's still time left to countdown.
        DateTime modelDeliverTime = _currentCharData.curDeliveryTime;
        while (_isCountingDownDeliveryTime)
        {
            if (modelDeliverTime > GameManager.Instance.netSyncClock.NowTime)
            {
                string arriveTime = GameManager.TimeSpanToString(modelDeliverTime - GameManager.Instance.netSyncClock.NowTime);
                lblDeliveryTime.text = arriveTime;
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                _isCountingDownDeliveryTime = false;
            }
        }

        // When countdown completes, update the character sprites.
        btnInstantRecruit.isEnabled = false;

        // The star burst plays on _curHero's transform, so the preview model must exist when the
        // countdown ends.
        ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, _curHero.transform, LayerMask.NameToLayer("GameSprites"));

        _lblBuyBtnCostValue.text = "--";
        btnExLockedModel.isEnabled = false;
        bkgBlackTrans.enabled = false;
        _btnRecruit.isEnabled = false;
        _btnRecruitMsg.enabled = false;
        _btnRecruitScale.enabled = false;
        _btnRecruit.Hide(false);
        _btnAddToParty.Show();
        _btnAddToParty.isEnabled = true;
        _btnUpgradeHero.isEnabled = true;
        btnInstantRecruit.Hide(false);
        btnInstantRecruit.isEnabled = false;

        // Add the delivered model to the party if there is a free slot
        int freeIndex = -1;
        for (int i = 0; i < GameManager.Instance.playerData.PartyMemberIDs.Length; i++)
        {
            if (GameManager.Instance.playerData.PartyMemberIDs[i] == -1)
            {
                freeIndex = i;
                break;
            }
        }

        // Same -1 free-slot test as BtnAction_RecruitSelectedChar; BtnAction_AddToParty then picks
        // its slot by icon name.
        if (freeIndex > -1)
        {
            BtnAction_AddToParty(new float[0]);
        }

        SetCurHeroRecruitState(RecruitState.Recruited, false);

        OnRecruitComplete();
    }
    #endregion
	
    #region Recovery Time Countdown
    public void ContinueRecoveryCountdown()
    {
        _isCountingDownRecoveryTime = true;
        StartCoroutine("__RecoveryCountdown");
    }

    public void StopRecoveryCountdown()
    {
        StopCoroutine("__RecoveryCountdown");
        _isCountingDownRecoveryTime = false;
    }

    /// <summary>
    /// Snapshots the recovery time and, once a second, updates the progress bar and remaining-time
    /// label; when the time passes or the flag is cleared, the hero is marked Recruited in
    /// GameManager's list and in playerData, and add-to-party is shown.
    /// </summary>
    private IEnumerator __RecoveryCountdown()
    {
        // Loop while there's still time left to countdown.
        DateTime charRecoveryTime = _currentCharData.curRecoveryTime;
        while (_isCountingDownRecoveryTime)
        {
            if (charRecoveryTime > GameManager.Instance.netSyncClock.NowTime)
            {
                TimeSpan remainingTime = charRecoveryTime - GameManager.Instance.netSyncClock.NowTime;
                // recoveryTime is treated as minutes against TotalMinutes, so the bar reads
                // |remaining / total - 1|: a 60-minute recovery with 15 minutes left gives 15/60 -
                // 1 = -0.75, shown as 0.75.
                progRecoveryBar.sliderValue = Mathf.Abs((((float)remainingTime.TotalMinutes) / _currentCharData.recoveryTime) - 1);
                lblRecoveryTime.text = GameManager.TimeSpanToString(remainingTime);
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                _isCountingDownRecoveryTime = false;
            }
        }

        // When countdown completes, update the character sprites.
        int charID = _currentCharData.charID;
        // Updates the entry in GameManager's full character list by charID as well as
        // _currentCharData, which SetCurHeroRecruitState below changes.
        int charDataIndex = GameManager.Instance._characterDataList.FindIndex(delegate(CharacterData element) { return element.charID == charID; } );
        GameManager.Instance._characterDataList[charDataIndex].recruiteState = RecruitState.Recruited;
        GameManager.Instance.playerData.SaveCharacterRecruitState(charID, RecruitState.Recruited);

        _lblBuyBtnCostValue.text = "--";
        btnExLockedModel.isEnabled = false;
        bkgBlackTrans.enabled = false;
        _btnRecruit.isEnabled = false;
        _btnRecruitMsg.enabled = false;
        _btnRecruitScale.enabled = false;
        _btnRecruit.Hide(false);
        btnInstantRecovery.Hide(false);
        btnInstantRecovery.isEnabled = false;
        btnInstantRecoveryLock.Hide(false);
        btnInstantRecoveryLock.isEnabled = false;
        _btnAddToParty.Show();
        _btnAddToParty.isEnabled = true;
        btnInstantRecruit.Hide(false);
        btnInstantRecruit.isEnabled = false;
        progRecoveryBar.gameObject.SetActive(false);

        SetCurHeroRecruitState(RecruitState.Recruited, false);

        OnRecruitComplete();
    }
    #endregion

    /// <summary>
    /// Sets the current hero to Recruited and saves its delivery time and recruit state; both
    /// countdown endings call it.
    /// </summary>
    public void OnRecruitComplete()
    {
        _currentCharData.recruiteState = RecruitState.Recruited;
        GameManager.Instance.playerData.SaveCharDeliverTime(_currentCharData.charID, _currentCharData.curDeliveryTime);
        GameManager.Instance.playerData.SaveCharacterRecruitState(_currentCharData.charID, _currentCharData.recruiteState);
    }

    /// <summary>
    /// Changes only the in-memory state of the shown hero; nothing is saved and pIsPartyMember
    /// isn't read. Does nothing before a hero has been displayed.
    /// </summary>
    public void SetCurHeroRecruitState(RecruitState pRecruitState, bool pIsPartyMember)
    {
        if (_currentCharData == null)
        {
            return;
        }

        _currentCharData.recruiteState = pRecruitState;
    }

    /// <summary>
    /// First pass refreshes every list button's lock icon, level text and mugshot tint, full white
    /// when not locked and grey at half alpha when locked, and hides each in-party label. Second
    /// pass shows the label only for the selected hero, and only if its charID is in
    /// _curPartyMembers; all other labels stay hidden.
    /// </summary>
    public void UpdateInPartyLabels()
    {
        bool isInParty = false;
        for (int i = 0; i < _iCharList.Count; i++)
        {
            GameObject go = null;
            go = GameManager.FindChildGameObject(_heroBtnList[i], "Icon_HeroMugshot");
            UISprite mugshotSprite = go.GetComponent<UISprite>();
            go = GameManager.FindChildGameObject(_heroBtnList[i], "Icon_Lock");
            UISprite lockedSprite = go.GetComponent<UISprite>();
            go = GameManager.FindChildGameObject(_heroBtnList[i], "Label_HeroLevel");
            UILabel lblHeroLvl = go.GetComponent<UILabel>();
            go = GameManager.FindChildGameObject(_heroBtnList[i], "Label_Recruited");
            UILabel lblInParty = go.GetComponent<UILabel>();

            if (_iCharList[i].recruiteState != RecruitState.Locked)
            {
                lockedSprite.enabled = false;
                lblHeroLvl.text = string.Empty;
                mugshotSprite.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                lockedSprite.enabled = true;
                lblHeroLvl.text = "Lv" + _iCharList[i].lvlUnlocked;
                mugshotSprite.color = new Color(.7f, .7f, .7f, .5f);
            }

            isInParty = false;
            _lblHeroInParty[i].enabled = false;
        }

        // Update the in-party text labels.
        for (int i = 0; i < GameManager.Instance.playerData._curPartyMembers.Length; i++)
        {
            if (_iCharList[_curDisplayListIndex].charID == GameManager.Instance.playerData._curPartyMembers[i])
            {
                isInParty = true;
                _lblHeroInParty[_curDisplayListIndex].enabled = true;
            }
        }
    }
}
