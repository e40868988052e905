/*
 * Fills the pre-level window from a LevelDetails: title, description, energy cost and gold reward,
 * the current party as 3D models, and mugshot buttons for the character types in the level.
 * Initialize must run before Update or the info buttons are used, because it builds the character
 * array they index. Update raycasts mouse presses on the NGUI layer so the player can spin a party
 * model. The ad banner is shown in Initialize and hidden on close and on disable.
 */
using UnityEngine;

public class LevelStartWindow : MonoBehaviour {
    public UILabel lblLevelName;
    public UILabel lblLevelDescription;
    public UILabel lblWinRequirements;
    public UILabel lblEnergyCostValue;
    public UILabel lblRewardGoldValue;
    public UIButtonEx btnHireHeroes;
    public UIButtonEx[] btnClassTypes;
    public UISprite[] icoClassTypes;
    public Transform[] charSpawnPoints;
    public UIButtonEx btnPlay;

    public LevelDetails levelDetails;

    CharacterData[] _uniqueCharsInLvl;
    bool _isInited = false;
    bool _isPartyEmpty = true;
    bool _iAdsActiveOnOpen = false;

    RotateThrow _curRotatingChar = null;

    /// <summary>
    /// Scale for each party slot, indexed like charSpawnPoints; Initialize reads it per spawn
    /// point, so there can be at most three spawn points.
    /// </summary>
    Vector3[] _modelSpawnSize = {
                                    new Vector3(0.9f, 0.9f, 0.9f),
                                    new Vector3(0.8f, 0.8f, 0.8f),
                                    new Vector3(0.7f, 0.7f, 0.7f)
                                };

    public void BtnAction_CloseWindow() {
        AdManager.Instance.HideBanner();

        MenuManager.Instance.BtnAction_CloseWindow();
    }

    public void BtnAction_HireHeroes() {
        BtnAction_CloseWindow();
        MenuManager.Instance.DisplayHeroMenu();
    }

    /// <summary>
    /// pParams[0] carries the button index as a float; indices at or beyond the level's character
    /// count are ignored.
    /// </summary>
    public void BtnAction_OpenCharInfoPopup(float[] pParams) {
        int index = (int)pParams[0];

        if (index < _uniqueCharsInLvl.Length) {
            MenuManager.Instance.DisplayCharInfoPopup(_uniqueCharsInLvl[index]);
        }
    }

    public void BtnAction_PlaySelectedLevel(float[] pParams) {
        if (_isPartyEmpty) {
            BtnAction_CloseWindow();
            MenuManager.Instance.DisplayHeroMenu();
            MenuManager.Instance.DisplayTextLabel("Create your party", 2f);
        }
        else {
            GameManager.Instance.RunLevel(levelDetails);
        }
        // Play is disabled in both branches, so a repeated tap does not call RunLevel again.
        btnPlay.isEnabled = false;
    }

	public void Initialize(LevelDetails pLevelDetails, bool pIsLocked) {
        levelDetails = pLevelDetails;
        AdManager.Instance.ShowBanner(true);
        int goldGainReq = pLevelDetails.softCashReward;

        // levelID is 1-based while CityMasteryLevel is 0-based; any mastery above zero counts as a
        // replay and scales the reward, e.g. 100 gold with a 0.5 modifier shows 50.
        if (GameManager.Instance.playerData.CityMasteryLevel[pLevelDetails.levelID - 1] > 0) {
            goldGainReq = (int)(goldGainReq * GameManager.LEVEL_REPLAY_REWARD_MOD);
        }

        MenuManager.Instance.LoadHeroPreviewStage();


        lblLevelName.text = "Level " + pLevelDetails.levelID.ToString();
        lblLevelDescription.text = pLevelDetails.levelDescription;
        lblRewardGoldValue.text = goldGainReq.ToString();
        lblEnergyCostValue.text = (pLevelDetails.energyCost.ToString() + " Energy");

        _isPartyEmpty = true;
        for (int i = 0; i < GameManager.Instance.playerData.PartyMemberIDs.Length; i++) {
            if (GameManager.Instance.playerData.PartyMemberIDs[i] > -1) {
                _isPartyEmpty = false;
                break;
            }
        }
        if (!_isPartyEmpty) {
            CharacterData dataToLoad = null;

            for (int i = 0; i < charSpawnPoints.Length; i++) {
                // PartyMemberIDs is read by spawn point index, so it must be at least as long as
                // charSpawnPoints; negative IDs mark empty slots.
                if (GameManager.Instance.playerData.PartyMemberIDs[i] >= 0) {
                    dataToLoad = GameManager.Instance.GetCharacterData(GameManager.Instance.playerData.PartyMemberIDs[i]);

                    LoadCharacter(
                            dataToLoad,
                            charSpawnPoints[i],
                            _modelSpawnSize[i]
                        );
                }
            }
        }

        int[] idsInLevel = levelDetails.GetAllCharIDsInLevel();
        _uniqueCharsInLvl = new CharacterData[idsInLevel.Length];

        // Buttons beyond the number of character IDs are hidden; an ID with no matching
        // CharacterData keeps its button state and shows the unknown mugshot.
        for (int i = 0; i < btnClassTypes.Length; i++) {
            if (i < idsInLevel.Length) {
                _uniqueCharsInLvl[i] = GameManager.Instance._characterDataList.Find(
                            delegate(CharacterData element) {
                                return element.charID == idsInLevel[i];
                            }
                        );
                if (_uniqueCharsInLvl[i] != null) {
                    btnClassTypes[i].isEnabled = true;
                    // Spaces are stripped, so a name like Fire Mage maps to Mugshot_FireMage.
                    icoClassTypes[i].spriteName = "Mugshot_" + _uniqueCharsInLvl[i].internalCharName.Replace(" ", string.Empty);
                }
                else {
                    icoClassTypes[i].spriteName = "Mugshot_Unknown";
                }
            }
            else {
                btnClassTypes[i].isEnabled = false;
                btnClassTypes[i].gameObject.SetActive(false);
            }
        }
	}

    public void Update() {
        Ray ray;
        RaycastHit hit;
        RotateThrow rotChar = null;

        if (Input.GetMouseButtonDown(0)) {
            ray = GameManager.Instance.nguiCam.ScreenPointToRay(Input.mousePosition);
            // Only colliders on the NGUI layer are hit; a press on an object without RotateThrow
            // clears the current target.
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("NGUI_Layer"))) {
                rotChar = hit.collider.transform.gameObject.GetComponent<RotateThrow>();

                _curRotatingChar = rotChar;
                if (rotChar != null) { rotChar.OnMousePressDown(); }
            }
        }
        else if (Input.GetMouseButtonUp(0) && _curRotatingChar != null) {
            _curRotatingChar.OnMousePressUp();
            _curRotatingChar = null;
        }
    }

    public void LoadCharacter(CharacterData pCharData, Transform pTrans, Vector3 pScale) {
        // The spawned character is handed to SetCharacter as a callback.
        GameManager.Instance.SpawnCharacterForMenu(pCharData, pTrans, Quaternion.identity, pScale, SetCharacter);
    }

    public void SetCharacter(BaseCharacter pChar) {
        // Unity's overloaded equality makes this true once the window has been destroyed, so a
        // model arriving then is destroyed instead of kept.
        if (this == null) {
            Destroy(pChar.gameObject);
        }
        else {
            // Applies the layer to the model and all of its children.
            GameManager.SetLayerRecursively(pChar.gameObject, LayerMask.NameToLayer(GlobalGUIValues.LAYER_NGUI_UI));
        }
    }

    void OnDisable() {
        if (AdManager.Instance != null) {
            AdManager.Instance.HideBanner();
        }
    }
}
