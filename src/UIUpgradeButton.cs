/*
 * Shows an upgrade button's state through sprite visibility. Awake starts it with the lock shown
 * and the purchased icon hidden. SetPurchased swaps the purchased and not-purchased icons, and
 * SetLocked sets the lock icon and the public isLocked flag together.
 */
using UnityEngine;

public class UIUpgradeButton : MonoBehaviour
{
    public UISprite iconBKG;
    public UISprite iconIsPurchased;
    public UISprite iconNotPurchased;
    public UISprite iconLocked;

    public bool isLocked = false;

    #region References
    UIButtonMessageEx _myBtnMsg;
    UICheckbox _myCheckBox;
    #endregion

    void Awake()
    {
        iconBKG.enabled = true;     // set by Local Class
        iconLocked.enabled = true;  // Set by level lock
        iconIsPurchased.enabled = false;    // set by user purchase event.

        _myBtnMsg = gameObject.GetComponent<UIButtonMessageEx>();
        _myCheckBox = gameObject.GetComponent<UICheckbox>();
    }

    public void SetPurchased(bool pIsPurchased)
    {
        // Exactly one of the two purchase icons is visible after each call.
        if (pIsPurchased)
        {
            iconIsPurchased.enabled = true;
            iconNotPurchased.enabled = false;
        }
        else
        {
            iconIsPurchased.enabled = false;
            iconNotPurchased.enabled = true;
        }
    }

    public void SetLocked(bool pIsLocked)
    {
        iconLocked.enabled = pIsLocked;
        isLocked = pIsLocked;
    }
}
