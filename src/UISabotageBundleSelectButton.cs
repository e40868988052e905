/*
 * Fills a sabotage bundle button's title, description and dollar-prefixed cost from its data, and
 * keeps that data in a public field.
 */
using UnityEngine;

public class UISabotageBundleSelectButton : MonoBehaviour
{
    // Reference
    public UISprite icoSabBundleType;
    public UILabel lblTitle;
    public UILabel lblDescription;
    public UILabel lblPurchaseCost;

    public UIButtonEx btnMyBtnEx;

    // Data
    public SabotageBundleData mySabBundleData;

    public void Initialize(SabotageBundleData pSabBundleData)
    {
        lblTitle.text = pSabBundleData.title;
        lblDescription.text = pSabBundleData.description;
        lblPurchaseCost.text = "$" + pSabBundleData.cost.ToString();

        mySabBundleData = pSabBundleData;
    }
}
