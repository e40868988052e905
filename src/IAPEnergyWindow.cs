/*
 * Shows the countdown to the next energy point, hiding the ad banner while open and restoring it
 * when the close button is used. At full energy, Start disables the refill button and freezes the
 * timer on a placeholder.
 */
using UnityEngine;
using System;

public class IAPEnergyWindow : MonoBehaviour {
    public UILabel lblEnergyTimer;
    public UIButtonEx btnRefillEnergy;

    bool _isTimerDisabled = false;
    bool _iAdsActiveOnOpen = false;

    public void BtnAction_CloseWindow() {
        if (this._iAdsActiveOnOpen && AdManager.Instance != null) {
            AdManager.Instance.ShowBanner(true);
        }

        MenuManager.Instance.BtnAction_CloseWindow();
    }

    private void Start() {
        if (AdManager.Instance != null) {
            this._iAdsActiveOnOpen = AdManager.Instance.IsBannerShowing;
            AdManager.Instance.HideBanner();
        }
        if (GameManager.Instance.playerData.PlayerEnergy >= PlayerData.MAX_ENERGY) {
            this._isTimerDisabled = true;
            btnRefillEnergy.isEnabled = false;
            lblEnergyTimer.text = "---";
        }
    }

    void Update() {
        if (!this._isTimerDisabled) {
            TimeSpan timeDiff = GameManager.Instance.playerData.PlayerTimeToNextEnergy;
            // Formats minutes with zero-padded seconds, so 3 min 7 s becomes 3:07; any hours are
            // dropped.
            lblEnergyTimer.text = timeDiff.Minutes.ToString() + ":" + (timeDiff.Seconds < 10 ? "0" + timeDiff.Seconds.ToString() : timeDiff.Seconds.ToString());
        }
    }
}
