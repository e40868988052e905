/*
 * Fills a purchase confirmation panel's four labels with the amount of currency bought, that
 * currency's name, and the offered in-game coin deal alongside its real-money cost.
 */
using UnityEngine;

public class IAPConfirmInterface : MonoBehaviour
{
	public UILabel lblPurchasedCurrency;
	public UILabel lblCurrencyTypeName;
	public UILabel lblDealOffered_InGameCurrency;
	public UILabel lblDealOffered_RealMoneyCost;
	
	
	public void Initialize(int pPurchasedCurrency, string pCurrencyName, int pInGameCoinOffer, int pRealMoneyCost)
	{
		this.lblPurchasedCurrency.text = pPurchasedCurrency.ToString();
        this.lblCurrencyTypeName.text = pCurrencyName;
		
		this.lblDealOffered_InGameCurrency.text = pInGameCoinOffer.ToString();
		this.lblDealOffered_RealMoneyCost.text = pRealMoneyCost.ToString();
	}
}
