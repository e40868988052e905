/*
 * Shows the energy refill popup, which has a live countdown to the next energy point, a real-money
 * refill button and a watch-video-for-energy button. Video results arrive through callbacks
 * registered with NativeXManager in OnEnable and removed in OnDisable. Each result re-checks
 * whether energy is already at PlayerData.MAX_ENERGY; if so, the countdown stops and both buttons
 * are disabled. Closing the popup hides the banner and destroys it.
 */
using UnityEngine;
using System;

public class IAPEnergyInterface : MonoBehaviour
{
    public UILabel lblEnergyTimer;
    public UIButtonEx btnRefillEnergy;
    public UIButtonEx btnWatchVidForEnergy;

    public NarrativeModelControl narAnimControl;

    /// <summary>
    /// When true, Update stops rewriting the timer label, so the "---" placeholder stays.
    /// </summary>
    private bool _isTimerDisabled = false;
	bool _wasIAdsActive = false;

    #region Callback Functions

    public void BtnAction_CloseWindow()
    {
		AdManager.Instance.HideBanner();

		GameObject.Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
    }

    public void BtnAction_BuyInstantRefill()
    {
       
        // An empty parameter array is passed, and the popup closes right after the request.
        MenuManager.Instance.BtnAction_RealMoneyEnergyRefill(new float[0]);
        this.BtnAction_CloseWindow();

    }

    public void BtnAction_WatchVidForEnergy(float[] pParams)
    {
        if ( NativeXManager.Instance.CanWatchVideo  )
        {
            Log.Instance.Add("Showing Video Ad");
			
			// Both buttons stay disabled while the video plays; OnVideoComplete turns them back on
			// unless energy is full.
			btnRefillEnergy.isEnabled = false;
			btnWatchVidForEnergy.isEnabled = false;
            NativeXManager.Instance.ShowVideoForEnergy();
        }
        else
        {
            MenuManager.Instance.DisplayNoVideosAvailableWindow();   
        }

    }


    public void OnVideoSuccessful(NativeXCurrencyData pCurrencyData)
    {

        if (GameManager.Instance.playerData.PlayerEnergy >= PlayerData.MAX_ENERGY)
        {
			
			_isTimerDisabled = true;
            btnRefillEnergy.isEnabled = false;
			lblEnergyTimer.text = "---";
			btnWatchVidForEnergy.isEnabled = false;
        }

        // Award popup...
        if (pCurrencyData.balances.Count > 0)
        {
            {
                // The popup closes before the reward confirmation opens. Only the first balance
                // entry is shown, with its amount truncated to int.
                this.BtnAction_CloseWindow();

                MenuManager.Instance.DisplayVideoAdOfferRewardConfirm(pCurrencyData.balances[0].DisplayName, GameManager.ToCurrencyString((int)pCurrencyData.balances[0].Amount));
            }
        }
    }

    public void OnVideoComplete(string pAdName)
    {
        if (GameManager.Instance.playerData.PlayerEnergy >= PlayerData.MAX_ENERGY)
        {
            _isTimerDisabled = true;
            btnRefillEnergy.isEnabled = false;
			lblEnergyTimer.text = "---";
			btnWatchVidForEnergy.isEnabled = false;
        }
        else
        {
            btnRefillEnergy.isEnabled = true;
            btnWatchVidForEnergy.isEnabled = true;
        }
    }

    public void OnVideoLoadFail(string pAdName)
    {
        MenuManager.Instance.DisplayNoVideosAvailableWindow();   
        // Reuses OnVideoComplete to restore the buttons that BtnAction_WatchVidForEnergy disabled.
        this.OnVideoComplete(pAdName);
    }

    #endregion


    void Start()
    {
        // initialize to the correct state
        if (GameManager.Instance.playerData.PlayerEnergy >= PlayerData.MAX_ENERGY)
        {
            _isTimerDisabled = true;
            btnRefillEnergy.isEnabled = false;
			btnWatchVidForEnergy.isEnabled = false;
            lblEnergyTimer.text = "---";
        }
		
		// The banner state is recorded before the banner is hidden for this popup.
		_wasIAdsActive = AdManager.Instance.IsBannerShowing;
		AdManager.Instance.HideBanner();
		
        narAnimControl.narAnimControl.myAnimation["Gesture"].wrapMode = WrapMode.Loop;
        narAnimControl.narAnimControl.myAnimation.Play("Gesture");

        if (MenuManager.Instance.IsCharPreviewStageShowing == false)
            MenuManager.Instance.LoadHeroPreviewStage();
    }

    void Update()
    {
        if (_isTimerDisabled == false)
        {
            TimeSpan ts = GameManager.Instance.playerData.PlayerTimeToNextEnergy;
            // Shows only the minutes component (0–59) and zero-padded seconds, so 4 min 7 s gives
            // "4:07".
            lblEnergyTimer.text = ts.Minutes + ":" + (ts.Seconds < 10 ? "0" + ts.Seconds : ts.Seconds.ToString());
        }
    }

    void OnEnable()
    {
        NativeXManager.Instance.RegisterActionCompleteCallback(OnVideoSuccessful, OnVideoLoadFail, OnVideoComplete);
    }

    void OnDisable()
    {
        NativeXManager.Instance.UnregisterActionCompleteCallback(OnVideoSuccessful, OnVideoLoadFail, OnVideoComplete);
    }
}
