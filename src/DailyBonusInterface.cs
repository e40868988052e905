/*
 * Runs the daily login reward window. Initialize disables both buttons, fills in the cash icon and
 * amount, starts the star animation coroutine, loads the what's-new text, hides the ad banner
 * while remembering whether it was visible, and loops the narrator's gesture. The coroutine
 * reveals one star per login rank, then awards the cash and re-enables the buttons, so the window
 * cannot be closed before the reward is granted. Closing restores the banner if it had been
 * showing, hides the window and unloads unused assets.
 */
using UnityEngine;
using System.Collections;

public class DailyBonusInterface : MonoBehaviour
{
    public UISprite icoCashType;
    public UILabel lblCashValue;

    public UILabel lblText;

    public UIButtonEx btnOk;
    public UIButtonEx btnClose;

    public UISprite[] icoRanks;

    public string[] whatsNewText;

    public NarrativeModelControl narrativeModelControl;

    /// <summary>
    /// Set in Initialize and read on close to decide whether the banner comes back.
    /// </summary>
    private bool _wasIAdsActive;

    public void BtnAction_CloseWindow()
    {
        if (_wasIAdsActive)
        {
            AdManager.Instance.ShowBanner(true);
        }

        MenuManager.Instance.HideWindow();
        Resources.UnloadUnusedAssets();
    }

    public void Initialize(int pLoginRank, CashType pCashType, int pCashValue)
    {
        Log.Instance.Add("Daily Login: " + pLoginRank);

        // Both buttons stay off until __RunBonusAnim has awarded the cash.
        btnOk.isEnabled = false;
        btnClose.isEnabled = false;

        icoCashType.spriteName = "Icon_" + pCashType.ToString();
        lblCashValue.text = "x" + pCashValue;

        StartCoroutine(__RunBonusAnim(pLoginRank, pCashType, pCashValue));


        whatsNewText = CSVLoader.LoadWhatsNewText();
        // If the loaded array is empty or its first entry is empty, the label keeps whatever text
        // it already had.
        if (whatsNewText.Length > 0 && whatsNewText[0].Length > 0 && whatsNewText[0] != string.Empty)
        {
            lblText.text = whatsNewText[0];
        }
        

        Debug.Log(whatsNewText.ToString());

        // Read before HideBanner so it records the banner state from before this window opened.
        _wasIAdsActive = AdManager.Instance != null && AdManager.Instance.IsBannerShowing;

        if (AdManager.Instance != null)
        {
            AdManager.Instance.HideBanner();
        }

        narrativeModelControl.narAnimControl.myAnimation["Gesture"].wrapMode = WrapMode.Loop;
        narrativeModelControl.narAnimControl.myAnimation.Play("Gesture");
    }

    public void Show(bool pImmediate, float pTweenTime)
    {
    }

    IEnumerator __RunBonusAnim(int pLoginRank, CashType pCashType, int pCashValue)
    {
        yield return new WaitForSeconds(0.75f);
        
        float bonusIconDelay = 0.25f;
        
        // Bounded by both the rank and the number of star icons. For example, rank 7 with 5 icons
        // shows 5 stars, so the award comes after about 0.75 + 5 × 0.25 = 2 seconds.
        for (int i = 0; i < pLoginRank && i < icoRanks.Length; i++)
        {
            icoRanks[i].gameObject.SetActive(true);
            icoRanks[i].spriteName = "Star_Gold";

            MenuManager.Instance.BloopObject(icoRanks[i].gameObject);

            ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, icoRanks[i].transform);

            yield return new WaitForSeconds(bonusIconDelay);
        }

        yield return new WaitForEndOfFrame();


        // award cash
        if (pCashType == CashType.HardCash)
        {
            GameManager.Instance.AwardHardCash(pCashValue);
        } else 
        {
            GameManager.Instance.AwardSoftCash(pCashValue);
        }

        btnOk.isEnabled = true;
        btnClose.isEnabled = true;
    }
}
