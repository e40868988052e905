/*
 * Shows a reward popup with the cash type and amount. It hides the ad banner while open, and on
 * close restores the banner only if it was showing when the popup opened.
 */
using UnityEngine;

public class CashConfirmInterface : MonoBehaviour
{
    public bool _wasIAdsActive = false;

    public UILabel cashTypeLbl;
    public UILabel cashAmountLbl;

    public NarrativeModelControl narAnimControl;

    public void BtnAction_CloseWindow()
    {
        if (_wasIAdsActive)
            AdManager.Instance.ShowBanner( true );
        
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void Initialize(string pCashName, string pCashAmount)
    {
        cashTypeLbl.text = "more " + pCashName + "!";
        cashAmountLbl.text = pCashAmount;

        // Records the banner state before hiding it, so that closing can restore it.
        _wasIAdsActive = AdManager.Instance.IsBannerShowing;
        AdManager.Instance.HideBanner();
        
        narAnimControl.narAnimControl.myAnimation["Hooray"].wrapMode = WrapMode.Loop;
        narAnimControl.narAnimControl.myAnimation.Play("Hooray");
    }


}
