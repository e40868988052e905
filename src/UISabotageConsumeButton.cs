/*
 * Drives a button for spending a sabotage. Initialize caches its button components, clears the
 * boost timer, records the remaining count and then activates. Activate and Deactivate switch the
 * look between usable and greyed out.
 */
using UnityEngine;

public class UISabotageConsumeButton : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
    }

    // References
    public UISprite bkgButtonSprite;
    public UISprite bkgButtonHighlight;

    public UISprite icoRemainingAmountBkg;

    public UILabel lblRemainingUses;
    public UILabel lblBoostTimer;               // Only used for boost type sabotages

    // Sourced - Audio
    public string[] audioClipNames;
    public float[] audioClipPlayDelays;

    // Sourced - Sab Settings
    public Trigger trigger;

    // Sabotage Data Reference
    public SabotageData mySabotageData;

    public UIButtonMessageEx myBtnMsgEx;
    public UIButtonScale myBtnScale;

    public int currentAmount;
    
    public void Initialize(SabotageData pSabotageData, int pCurrentAmount)
    {
        // Setup all references
        myBtnMsgEx = gameObject.GetComponent<UIButtonMessageEx>();
        myBtnScale = gameObject.GetComponent<UIButtonScale>();

        lblBoostTimer.text = string.Empty;

        // The amount is set before Activate because Activate only restores the button when the
        // count is above zero.
        UpdateAmount(pCurrentAmount);
        mySabotageData = pSabotageData;

        Activate();
        HighlightButton(false);
    }

    public void UpdateAmount(int pCurrentAmount)
    {
        currentAmount = pCurrentAmount;

        lblRemainingUses.text = pCurrentAmount.ToString();
    }

    public void HighlightButton(bool pHighlight)
    {
    }

    public void Activate()
    {
        // With zero or fewer uses left this does nothing, so the button keeps whatever state it
        // already had.
        if (currentAmount > 0)
        {
            myBtnMsgEx.enabled = true;
            myBtnScale.enabled = true;

            bkgButtonSprite.color = Color.white;
            lblRemainingUses.text = currentAmount.ToString();
            icoRemainingAmountBkg.enabled = true;
        }
    }

    public void Deactivate()
    {
        // Greys the background and hides the count and its badge.
        bkgButtonSprite.color = Color.gray;

        lblRemainingUses.text = string.Empty;
        icoRemainingAmountBkg.enabled = false;
    }
}
