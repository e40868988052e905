/*
 * Runs the party screen. Initialize loads each filled party slot's character into the select
 * button with the same index, and Update keeps the hire, upgrade and map buttons disabled until
 * every filled slot reports its model loaded. After that, Update forwards mouse press and release
 * to the character model that was clicked. PartyMemberIDs marks an empty slot with -1, and the
 * popup tracks one character by ID. The ad banner is shown on Initialize outside the tutorial and
 * hidden on disable.
 */
using UnityEngine;

public class CharacterMenuInterface : MonoBehaviour
{
    public UIButtonMessageEx btnHireHeroes;
    public UIButtonMessageEx btnUpgradeHeroes;
    public UIButtonMessageEx btnMetaMap;

    public UIButtonCharacterSelect[] btnCharSelect;

    public GameObject charPopup;
    public UILabel lblPopupCharName;
    /// <summary>
    /// Stays false until Update has seen every filled slot loaded; Initialize resets it so the
    /// check repeats each time the menu opens.
    /// </summary>
    bool _isInited = false;

    /// <summary>
    /// Character shown in the popup, or -1 while the popup is closed.
    /// </summary>
    public int _curPopupCharID = -1;
    CharacterData _selectedChar = null;

    UILabel _lblModelName;

    /// <summary>
    /// Model that received the last press, so the release goes to that same model.
    /// </summary>
    RotateThrow _curRotatingChar;

    public void BtnAction_OpenMenu_Upgrades()
    {
        // Opens upgrades for the first filled party slot; for example, IDs [-1, 7, 3] give 7. With
        // every slot empty it shows a prompt for two seconds instead.
        int charID = -1;
        for (int i = 0; i < GameManager.Instance.playerData.PartyMemberIDs.Length; i++)
        {
            if (GameManager.Instance.playerData.PartyMemberIDs[i] > -1)
            {
                charID = GameManager.Instance.playerData.PartyMemberIDs[i];
                break;
            }
        }

        if (charID > -1)
            MenuManager.Instance.DisplayUpgradesMenu(charID);
        else
            MenuManager.Instance.DisplayTextLabel("Select A Hero To Upgrade", 2.0f);
    }

    public void BtnAction_OpenMenu_HireHeroes(float[] pParams)
    {
        MenuManager.Instance.DisplayHeroMenu();
    }

    public void BtnAction_OpenMenu_MetaMap()
    {
        MenuManager.Instance.DisplayMetaMap();
    }

    public void BtnAction_OpenPopup(float[] pParams)
    {
        // The button passes the party slot index as its first parameter; an empty slot sends the
        // player to hire a hero.
        int pArrayPos = (int)pParams[0];
        int pCharID = GameManager.Instance.playerData.PartyMemberIDs[pArrayPos];

        if (pCharID > -1)
        {
            OpenCharacterPopup(pCharID);
        }
        else
        {
            MenuManager.Instance.DisplayHeroMenu();
        }

    }

    public void BtnAction_Popup_ClosePopup()
    {
        CloseCharacterPopup();
    }

    public void BtnAction_Popup_RemoveFromParty()
    {
        // Acts only while the popup holds a character. It finds that character's slot, unloads its
        // model, marks the slot -1, saves the whole party and closes the popup.
        int pCharID = _curPopupCharID;
        int pArrayPos = 0;

        if (pCharID > -1)
        {
            // Find the position in the party array
            for (int i = 0; i < GameManager.Instance.playerData.PartyMemberIDs.Length; i++)
            {
                if (pCharID == GameManager.Instance.playerData.PartyMemberIDs[i])
                {
                    pArrayPos = i;
                    break;
                }
            }

            btnCharSelect[pArrayPos].UnloadCharacter();

            GameManager.Instance.playerData.PartyMemberIDs[pArrayPos] = -1;
            GameManager.Instance.playerData.SaveAllPartyMembers();

            CloseCharacterPopup();
        }
    }

    public void BtnAction_Popup_SwapHero()
    {
        MenuManager.Instance.DisplayHeroMenu();
    }

    public void BtnAction_Popup_Upgrade()
    {
        if (_curPopupCharID > -1)
            MenuManager.Instance.DisplayUpgradesMenu(_curPopupCharID);
    }

    public void Initialize()
    {
        _isInited = false;
        _selectedChar = null;
        
        MenuManager.Instance.LoadHeroPreviewStage();

        CharacterData pCharData = null;
        int[] pPartyIDs = GameManager.Instance.playerData.PartyMemberIDs;
        for (int i = 0; i < pPartyIDs.Length; i++)
        {
            if (pPartyIDs[i] > -1)
            {
                pCharData = GameManager.Instance.GetCharacterData(pPartyIDs[i]);
                btnCharSelect[i].LoadCharacter(pCharData);
            }
        }

        CloseCharacterPopup();

        // Navigation stays disabled until Update confirms every party model has loaded.
        btnHireHeroes.enabled = false;
        btnUpgradeHeroes.enabled = false;
        btnMetaMap.enabled = false;

        if (!GameManager.Instance.isTutorialActive)
            AdManager.Instance.ShowBanner(true);
        
    }

    void OnDisable()
    {
        // The banner is hidden only when an ad manager instance exists.
        if (AdManager.Instance != null)
            AdManager.Instance.HideBanner();
    }

    public void Update()
    {
        if (!_isInited)
        {
            // Check to see if all party members are set
            bool pIsAllSet = true;
            // Any filled slot whose button has not finished loading keeps the menu waiting; empty
            // slots are skipped.
            int[] pMemberArray = GameManager.Instance.playerData.PartyMemberIDs;
            for (int i = 0; i < pMemberArray.Length; i++)
            {
                if (pMemberArray[i] > -1 && !btnCharSelect[i].IsCharacterLoaded)
                {
                    pIsAllSet = false;
                    break;
                }
            }

            if (pIsAllSet)
            {
                _isInited = true;
                btnHireHeroes.enabled = true;
                btnUpgradeHeroes.enabled = true;
                btnMetaMap.enabled = true;
            }
            else
            {
                return;
            }
        }

        #region Character Rotation Controls
        
        Ray pRay;
        RaycastHit pHit;
        RotateThrow pRotChar = null;

        if (Input.GetMouseButtonDown(0))
        {
            pRay = GameManager.Instance.nguiCam.ScreenPointToRay(Input.mousePosition);

            // Casts from the NGUI camera against a bit mask holding only NGUI_Layer, so only
            // objects on that layer can be picked.
            if (Physics.Raycast(pRay, out pHit, Mathf.Infinity, (1 << LayerMask.NameToLayer("NGUI_Layer"))))
            {
                pRotChar = pHit.collider.transform.gameObject.GetComponent<RotateThrow>();

                // Stored even when the hit object has no RotateThrow, which clears any model
                // pressed earlier.
                _curRotatingChar = pRotChar;

                if (pRotChar != null) // Found a character object!
                    pRotChar.OnMousePressDown();
            }
        }
        else if (Input.GetMouseButtonUp(0) && _curRotatingChar != null)
        {
            _curRotatingChar.OnMousePressUp();
            _curRotatingChar = null;
        }

        #endregion
    }
    

    #region Character Popup Methods

    public void OpenCharacterPopup(int pCharID)
    {
        _curPopupCharID = pCharID;
        // The popup opens even without character data; the name label is updated only when data is
        // found.
        charPopup.SetActive(true);

        CharacterData pCharData = GameManager.Instance.GetCharacterData(pCharID);
        if (pCharData != null)
        {
            lblPopupCharName.text = pCharData.displayCharName;
        }
    }
    
    public void CloseCharacterPopup()
    {
        charPopup.SetActive(false);
        _curPopupCharID = -1;
    }
    #endregion

}
