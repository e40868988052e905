/*
 * Fills a sabotage purchase button from its data. It shows the title, description, icon, pack
 * quantity as x followed by the number, the cost after a dollar sign, and how many the player
 * already holds.
 */
using UnityEngine;

public class UISabotageSelectButton : MonoBehaviour
{
    // References
    public UISprite icoSabotageType;
    public UISprite icoPlayerAmountBkg;

    public UILabel lblTitle;
    public UILabel lblDescription;
    public UILabel lblPlayerAmount;
    public UILabel lblPurchaseQuantity;
    public UILabel lblPurchaseCost;

    public UIButtonEx btnMyBtnEx;

    // Data
    public SabotageData mySabotageData;

    
    public void Initialize(SabotageData pSabotageData, int pCurrentAmount)
    {
        lblTitle.text = pSabotageData.title;
        lblDescription.text = pSabotageData.description;
        lblPurchaseQuantity.text = "x" + pSabotageData.quantity.ToString();
        lblPurchaseCost.text = "$" + pSabotageData.cost.ToString();
        icoSabotageType.spriteName = pSabotageData.iconName;

        UpdatePlayerAmount(pCurrentAmount);

        mySabotageData = pSabotageData;
    }

    /// <summary>
    /// Refreshes only the owned count, leaving the other labels as Initialize set them.
    /// </summary>
    public void UpdatePlayerAmount(int pAmount)
    {
        lblPlayerAmount.text = pAmount.ToString();
    }
}
