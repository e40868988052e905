/*
 * Shows an in-app currency deal offer. Initialize fills the labels with the regular amount, the
 * deal amount and the price from IAPManager, and stores the deal amount and currency name back on
 * IAPManager. It also loops a celebration animation and hides the ad banner. Both buttons destroy
 * the window and unload unused assets.
 */
using UnityEngine;

public class ConfirmCashDealInterface : MonoBehaviour
{
	public UILabel lblCashValuePurchased;
	public UILabel lblCashTypePurchased;
	public UILabel lblCashDealValue;
	public UILabel lblCashDealCostValue;
	
	public NarrativeModelControl narAnimControl;
	
	private bool _wasIAdsActive;
	
	public void BtnAction_CloseWindow()
	{
		if(_wasIAdsActive)
		{
			AdManager.Instance.ShowBanner(true);
		}
		
		Destroy(gameObject);
		Resources.UnloadUnusedAssets();
	}
	
	public void BtnAction_IAP_ConfirmCurrencyDeal(float[] pParams)
	{
		MenuManager.Instance.BtnAction_IAP_ConfirmCurrencyDeal(pParams);
		Destroy (gameObject);
		Resources.UnloadUnusedAssets();
	}
	
	public void Initialize(int pCashType, int pCashItem)
	{
		int cashValue = IAPManager.Instance.GetRegularCashValue(pCashType, pCashItem);
		int cashDealValue = IAPManager.Instance.GetCashDealValue(pCashType, pCashItem);
		float cost = IAPManager.Instance.GetCashDealRealMoneyCost(pCashType, pCashItem);
		
		lblCashValuePurchased.text = cashValue.ToString();
		lblCashTypePurchased.text = "more " + (pCashType == 0 ? "Gold" : "Gems");
		lblCashDealValue.text = cashDealValue.ToString() + (pCashType == 0 ? " Gold" : " Gems");
		lblCashDealCostValue.text = "$" + cost.ToString();
		
		IAPManager.Instance.curCashDealValueAmount = cashDealValue;
		IAPManager.Instance.curCashDealCashType = pCashType == 0 ? "Gold" : "Gems";
		
		narAnimControl.narAnimControl.myAnimation["Hooray"].wrapMode = WrapMode.Loop;
		narAnimControl.narAnimControl.myAnimation.Play("Hooray");
		
		// Remembered so BtnAction_CloseWindow shows the banner again only if it was visible
		// before; the confirm path doesn't restore it.
		_wasIAdsActive = AdManager.Instance.IsBannerShowing;
		
		AdManager.Instance.HideBanner();
	}
}
