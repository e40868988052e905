/*
 * Fills a city info popup from LevelDetails and the map city's MetaMapCity by choosing a display
 * state: locked, StarMastery 0, under attack, or active. The active state splits further into
 * upgrading, upgradable, and at maximum level. The play, upgrade and instant-upgrade buttons only
 * forward the city ID to callbacks supplied to Initialize. While an upgrade runs, Update redraws
 * the remaining time each frame. When that time reaches zero, Update calls Initialize again with
 * the same arguments to redraw the popup in its new state.
 */
using UnityEngine;
using System;

public class UICityInfoPopupInterface : MonoBehaviour 
{
	public UISprite icoCoinProduction;
	public UISprite icoLock;

	public UILabel lblLockText;
	public UILabel lblCityName;
	public UILabel lblCurrentActionState;
	public UILabel lblCurCoinProduction;

	public UILabel lblCurCapacityCoins;
	public UILabel lblCurCapacityText;

	public UILabel lblUpgradeCoinProduction;
	public UILabel lblUpgradeMaxCoins;
	public UILabel lblUpgradeTime; // in seconds
	public UISprite icoUpgradeCoin; // same prefab offset second one by sign hardcurrency amount
    public UILabel lblUpgradeToText; // Max Capacity, Time Left
    public UILabel lblUpgradeTimeText;
    public UILabel lblUpgradeCapacityText;
    public UILabel lblMaxUpgradeText;

    public UILabel lblUpgradeHardCost;
    public UILabel lblInstantUpgradeHardCost;

	public UILabel lblCityUnderAttack1;
    public UILabel lblCityUnderAttack2;

	public UIButtonEx btnPlayCity;
	public UIButtonEx btnUpgradeCity;
    public UIButtonEx btnUpgradeInstant;

    public GameObject upgradeWindowObj;

    // private variables
	[HideInInspector]
	public LevelDetails levelDetails;

	[HideInInspector]
	public MetaMapCity btnLevelSelect;

    /// <summary>
    /// _isUpgradeTimerActive drives the countdown in Update; both flags are cleared at the start of
    /// Initialize and set again only by the active branch.
    /// </summary>
    private bool _isUpgradeTimerActive;
    private bool _isCoinProductionTimerActive;
	
    /// <summary>
    /// Each callback receives btnLevelSelect.cityID; a null callback makes its button do nothing.
    /// </summary>
    public GameManager.EventCallback playCityCallback;
    public GameManager.EventCallback upgradeCityCallback;
    public GameManager.EventCallback instantUpgradeCityCallback;
	
	#region UI Interfaces

    public void BtnAction_PlayCity()
    {
        if( playCityCallback != null )
            playCityCallback( btnLevelSelect.cityID );
    }

	public void BtnAction_UpgradeCity()
	{
        if( upgradeCityCallback != null )
            upgradeCityCallback(btnLevelSelect.cityID);
	}

	public void BtnAction_InstantUpgradeCity()
	{
        if( instantUpgradeCityCallback != null )
            instantUpgradeCityCallback(btnLevelSelect.cityID);
	}
	
    /// <summary>
    /// Can run more than once on the same popup. Items reset at the top are restored each time, but
    /// fields disabled inside a state branch stay disabled unless the new branch enables them
    /// again.
    /// </summary>
    public void Initialize(LevelDetails pLevelDetails, MetaMapCity pLevelSelectButton, GameManager.EventCallback pPlayCityCallback, GameManager.EventCallback pUpgradeCityCallback, GameManager.EventCallback pInstantUpgradeCityCallback)
	{
        _isUpgradeTimerActive = false;
        _isCoinProductionTimerActive = false;

        levelDetails = pLevelDetails;
		btnLevelSelect = pLevelSelectButton;
		playCityCallback = pPlayCityCallback;
        upgradeCityCallback = pUpgradeCityCallback;
        instantUpgradeCityCallback = pInstantUpgradeCityCallback;

        // Capacity to be default text
		lblCurCapacityText.enabled = true;
        lblCurCapacityCoins.enabled = true;

		icoLock.gameObject.SetActive(false);
		lblLockText.gameObject.SetActive(false);

        lblCurCoinProduction.text = string.Empty;

        // what every state have to truthfullly listen to
        lblCurCapacityCoins.text = btnLevelSelect.CurrentCoinMax.ToString();

		lblCityName.text = pLevelDetails.levelName;

		LevelUpgradeData fUpgradeData = GameManager.Instance.GetLevelUpgradeData(pLevelDetails.levelID);
        // CityUpgradeLevel is indexed by level ID minus one: level 1 reads slot 0.
        int fCityLevel = GameManager.Instance.playerData.CityUpgradeLevel[pLevelDetails.levelID - 1];

		lblMaxUpgradeText.enabled = false;
		lblCityUnderAttack1.enabled = false;
		lblCityUnderAttack2.enabled = false;

		#region State Interfaces

		// StarMastery -1 shows the Locked state: the buttons, coin production, capacity and
		// upgrade window are hidden, and the lock icon and text are shown.
		if(btnLevelSelect.StarMastery == -1)
		{
			lblCurrentActionState.text = "Locked";

			btnUpgradeCity.Hide ();
			btnUpgradeInstant.Hide ();

			icoLock.gameObject.SetActive(true);
			lblLockText.gameObject.SetActive(true);

			// Turns off the UIStretchEx component on the descendant named Stretch for the locked
			// layout.
			GameObject stretchObject = GameManager.FindRecursively(this.gameObject, "Stretch");
			UIStretchEx uiStretch = stretchObject.GetComponent<UIStretchEx>();
			uiStretch.enabled = false;

			// Hide Coin Production Interfaces
            icoCoinProduction.enabled = false;

            // Hide Play Button
            btnPlayCity.Hide();

            // Hide Capacity Left
			lblCurCapacityText.enabled = false;
            lblCurCapacityCoins.enabled = false;

            // Deactivate Upgrade Window
            upgradeWindowObj.SetActive(false);
		}
        else if (btnLevelSelect.StarMastery == 0)
        {
            // Show City Capacity
            btnUpgradeCity.Hide();
            btnUpgradeInstant.Hide();

            lblCurCapacityCoins.text = "Capacity: " + ((int)btnLevelSelect.CurrentCoinMax).ToString();
            lblCurrentActionState.text = "Produces:";

            // CurrentCoinRate is multiplied by 60 to show a per-minute figure with at most one
            // decimal: a rate of 0.0125 gives 0.75, shown as 0.8.
            lblCurCoinProduction.text = ((btnLevelSelect.CurrentCoinRate * 60f)).ToString("0.#") + "/Min";

            // Deactivate Upgrade Window
            upgradeWindowObj.SetActive(false);
        }
		else if (GameManager.Instance.playerData.LoadCityIsUnderAttack(levelDetails.levelID))
		{
            // Under attack, production, capacity, the action state and upgrades are hidden and the
            // two attack labels are shown; this is checked only after the -1 and 0 cases.
            btnUpgradeCity.Hide();
            btnUpgradeInstant.Hide();

			// Hide Coin Production Interfaces
			icoCoinProduction.enabled = false;

            // Hide Capacity Left
			lblCurCapacityText.enabled = false;
            lblCurCapacityCoins.enabled = false;

            // Show Hide Text
            lblCurrentActionState.enabled = false;
            lblCurCoinProduction.enabled = false;
			
            // Show Barbarian Action States
			lblCityUnderAttack1.enabled = true;
            lblCityUnderAttack2.enabled = true;
			
            // Deactivate Upgrade Window
            upgradeWindowObj.SetActive(false);
		}
        else
        {
            // Remaining case: the city is neither locked, at StarMastery 0, nor under attack.
            this._isCoinProductionTimerActive = true;

            // During an upgrade, the instant button shows the hard cost of the next level and the
            // countdown starts.
            if( btnLevelSelect.IsUpgrading )
            {
                lblCurrentActionState.text = "Upgrading!";
                btnUpgradeCity.Hide();
                btnUpgradeInstant.Show();

                // upgrade instant cost
                lblInstantUpgradeHardCost.text = "x" + fUpgradeData.upgradeCost[(fCityLevel + 1)].ToString();

                // Hide Coin Production Interfaces
                icoCoinProduction.enabled = false;
                lblCurCoinProduction.enabled = false;

                // Starts the per-frame countdown in Update, which overwrites lblUpgradeTime.
                this._isUpgradeTimerActive = true;
                lblCurCapacityText.enabled = false;
                lblCurCapacityCoins.enabled = false;

                // Active / Show Upgrade State Interfaces
                lblUpgradeToText.text = "Upgrading To:";
                lblUpgradeTimeText.text = "Remaining: ";

                // Next-level capacity and rate use the same format as the current ones.
                lblUpgradeMaxCoins.text = ((int)(btnLevelSelect.NextCoinMax)).ToString();
                lblUpgradeCoinProduction.text = ((btnLevelSelect.NextCoinRate * 60f)).ToString("0.#") + "/Min";
                lblUpgradeTime.text = btnLevelSelect.UpgradeDeliveryTime.ToString("0.#") + "Min"; // in seconds
            }
            else if( btnLevelSelect.CityUpgradeLevel < GameManager.MAX_CITY_UPGRADE_LEVEL )
            {
                // Fix World Coin to / Min
                lblCurCapacityCoins.text = ((int)(btnLevelSelect.CurrentCoinMax)).ToString();
                lblCurrentActionState.text = "Produces:";
                lblCurCoinProduction.text = ((btnLevelSelect.CurrentCoinRate * 60f)).ToString("0.#") + "/Min";
                // Cost of the next level: a city at level 2 shows upgradeCost[3].
                lblUpgradeHardCost.text = "x" + fUpgradeData.upgradeCost[(fCityLevel + 1)].ToString();

                lblUpgradeMaxCoins.text = ((int)(btnLevelSelect.NextCoinMax)).ToString();
                lblUpgradeCoinProduction.text = ((btnLevelSelect.NextCoinRate * 60f)).ToString("0.#") + "/Min";
                lblUpgradeTime.text = btnLevelSelect.UpgradeDeliveryTime.ToString("0.#") + "Min"; // in seconds

                // Only this branch shows the regular upgrade button.
                btnUpgradeCity.Show();
				btnUpgradeInstant.Hide ();

                // Show Coin Production Interfaces
                icoCoinProduction.enabled = true;
                lblCurCoinProduction.enabled = true;
                lblCurCapacityCoins.enabled = true;
            }
            else
            {
                // Fix World Coin to / Min
                lblCurCapacityCoins.text = ((int)(btnLevelSelect.CurrentCoinMax)).ToString();
                lblCurrentActionState.text = "Produces:";
                lblCurCoinProduction.text = ((btnLevelSelect.CurrentCoinRate * 60f)).ToString("0.#") + "/Min";

                // Hide
                lblUpgradeMaxCoins.enabled = false;
                // At MAX_CITY_UPGRADE_LEVEL every upgrade detail is hidden and the max-upgrade
                // label is shown instead.
                lblUpgradeCoinProduction.enabled = false;
                lblUpgradeTime.enabled = false; // in seconds
                icoUpgradeCoin.enabled = false;
                lblUpgradeToText.enabled = false; // Max Capacity, Time Left
                lblUpgradeTimeText.enabled = false;
                lblUpgradeCapacityText.enabled = false;
				
                btnUpgradeCity.Hide();
				btnUpgradeInstant.Hide ();

                // Show Coin Production Interfaces
                icoCoinProduction.enabled = true;
                lblCurCoinProduction.enabled = true;
                lblMaxUpgradeText.enabled = true;
            }

		}
		
		#endregion
	
	}

	#endregion

    /// <summary>
    /// Only the upgrade countdown runs here, reading RemainingUpgradeTime every frame.
    /// </summary>
    public void Update()
    {
        if( this._isUpgradeTimerActive )
        {
            // Hours and minutes are not padded but seconds are: 1 h 5 min 7 s shows as 1:5:07.
            this.lblUpgradeTime.text = this.btnLevelSelect.RemainingUpgradeTime.Hours + ":" + this.btnLevelSelect.RemainingUpgradeTime.Minutes + ":" + ( this.btnLevelSelect.RemainingUpgradeTime.Seconds < 10 ? "0" + this.btnLevelSelect.RemainingUpgradeTime.Seconds : this.btnLevelSelect.RemainingUpgradeTime.Seconds.ToString() );;

            if( this.btnLevelSelect.RemainingUpgradeTime.TotalSeconds <= 0 )
            {
                // Initialize rebuilds the popup and turns the countdown back on only if the city
                // still reports IsUpgrading.
                this._isUpgradeTimerActive = false;

                // upgrade just completed update ui
                this.Initialize( this.levelDetails, this.btnLevelSelect, this.playCityCallback, this.upgradeCityCallback, this.instantUpgradeCityCallback );
            }
        }
        else if( this._isCoinProductionTimerActive )
        {
        }

    }
}
