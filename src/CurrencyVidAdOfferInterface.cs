/*
 * Presents an offer to watch a video for soft or hard cash, hiding the ad banner while open and
 * restoring it on close. Either watch button asks NativeXManager to play a video and disables both
 * buttons until a result comes back. The callbacks registered in OnEnable and removed in OnDisable
 * re-enable the buttons, and a reward with at least one balance shows a confirmation and closes
 * the window. Initialize must be called after creation to record the banner state, fill the amount
 * labels and start the looping gesture animation.
 */
using UnityEngine;

public class CurrencyVidAdOfferInterface : MonoBehaviour {
    public UILabel lblSoftCashAmount;
    public UILabel lblHardCashAmount;
    public UIButtonEx btnSoftCashOffer;
    public UIButtonEx btnHardCashOffer;
    public NarrativeModelControl narrativeModelControl;
    /// <summary>
    /// Captured in Initialize, not Start; if Initialize is never called this stays false and the
    /// banner is not restored on close.
    /// </summary>
    bool _wasIAdsActive;

    public void BtnAction_CloseWindow() {
        if (this._wasIAdsActive) {
            AdManager.Instance.ShowBanner(true);
        }
        Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();

        // Destroy only takes effect at the end of the frame, so the video cancel and the button
        // resets below still run on this instance.
        NativeXManager.Instance.CancelVideo();

        this.btnSoftCashOffer.isEnabled = true;
        this.btnHardCashOffer.isEnabled = true;
    }

    public void BtnAction_WatchVideoForSoftCash() {
        if (NativeXManager.Instance.CanWatchVideo) {
            NativeXManager.Instance.ShowVideoForSoftCash();
            this.btnSoftCashOffer.isEnabled = false;
            this.btnHardCashOffer.isEnabled = false;
            FlurryManager.Instance.LogEvent(FlurryManager.EVENT_VIDEO_OFFER_ATTEMPT_SOFTCASH, false);
        } else {
            this.btnSoftCashOffer.isEnabled = true;
            this.btnHardCashOffer.isEnabled = true;

            MenuManager.Instance.DisplayNoVideosAvailableWindow();
        }
    }

    public void BtnAction_WatchVideoForHardCash() {
        if (NativeXManager.Instance.CanWatchVideo) {
            NativeXManager.Instance.ShowVideoForHardCash();
            this.btnSoftCashOffer.isEnabled = false;
            this.btnHardCashOffer.isEnabled = false;
            FlurryManager.Instance.LogEvent(FlurryManager.EVENT_VIDEO_OFFER_ATTEMPT_HARDCASH, false);
        } else {
            this.btnSoftCashOffer.isEnabled = true;
            this.btnHardCashOffer.isEnabled = true;

            MenuManager.Instance.DisplayNoVideosAvailableWindow();
        }
    }

    public void OnVideoSuccessful(NativeXCurrencyData pCurrencyData) {
        // An empty balance list leaves the window open and both buttons disabled; only the first
        // balance is reported, with its Amount cast to int.
        if (pCurrencyData.balances.Count > 0) {
            MenuManager.Instance.DisplayVideoAdOfferRewardConfirm(pCurrencyData.balances[0].DisplayName, GameManager.ToCurrencyString((int)pCurrencyData.balances[0].Amount));
            this.BtnAction_CloseWindow();
            this.btnSoftCashOffer.isEnabled = true;
            this.btnHardCashOffer.isEnabled = true;

        }
    }

    public void OnVideoLoadFail(string pAdName) {
        MenuManager.Instance.DisplayNoVideosAvailableWindow();
        this.btnSoftCashOffer.isEnabled = true;
        this.btnHardCashOffer.isEnabled = true;
    }

    public void OnVideoComplete(string pAdName) {
        this.btnSoftCashOffer.isEnabled = true;
        this.btnHardCashOffer.isEnabled = true;
    }

    public void Initialize() {
        this._wasIAdsActive = AdManager.Instance.IsBannerShowing;
        AdManager.Instance.HideBanner();

        this.lblHardCashAmount.text = GameManager.ToCurrencyString(NativeXManager.VIDEO_OFFER_AMOUNT_HARDCASH);
        this.lblSoftCashAmount.text = GameManager.ToCurrencyString(NativeXManager.VIDEO_OFFER_AMOUNT_SOFTCASH);

        this.narrativeModelControl.narAnimControl.myAnimation["Gesture"].wrapMode = WrapMode.Loop;
        this.narrativeModelControl.narAnimControl.myAnimation.Play("Gesture");
        if (MenuManager.Instance.IsCharPreviewStageShowing == false) {
            MenuManager.Instance.LoadHeroPreviewStage();
        }
    }

    void OnEnable() {
        // Tying registration to the enabled state stops callbacks once the window is disabled or
        // destroyed.
        NativeXManager.Instance.RegisterActionCompleteCallback(OnVideoSuccessful, OnVideoLoadFail, OnVideoComplete);
    }
    void OnDisable() {
        NativeXManager.Instance.UnregisterActionCompleteCallback(OnVideoSuccessful, OnVideoLoadFail, OnVideoComplete);
    }
}
