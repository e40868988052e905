/*
 * Records on Start whether the ad banner was showing and hides it; closing destroys the window,
 * restores that banner and unloads unused assets.
 */
using UnityEngine;

public class BaseWindow : MonoBehaviour {
    bool _wasIAdsActive;

    public void BtnAction_CloseWindow() {
        if (this._wasIAdsActive) {
            AdManager.Instance.ShowBanner(true);
        }
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void Start() {
        this._wasIAdsActive = AdManager.Instance.IsBannerShowing;
        AdManager.Instance.HideBanner();
    }
}
