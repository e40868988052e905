using UnityEngine;


public class IAPCurrencyInterface : MonoBehaviour 
{
    public UILabel lblCashConvertHardCost;
    public UILabel lblCashConvertSoftReturn;
	
	public UILabel lblWhatsNew;
	
	public System.Collections.Generic.List<UIButtonMessageEx> buttons;
	
	private string[] whatsNewText = new string[]
	{
		"Buy 'Coins' to recruit cops or to buy decorations for your citadel!",
		"Buy 'Hard Cash' to purchase new cops, super sabotage bundles, or to instantly heal injured cops.",
		"Cop Characters needed for City Upgrades must be unlocked by inducing perps into your Special Program.  All materials needed for City Upgrades must be purchased using 'Coins'.",
        "Instantly unlock all City Tiers, including the City Upgrades and all Chief characters.  Also receive 10k Hard Cash and 100k Coins.",
		
		"Opt-Out of Video Ads to stop purchase dialogs from pausing your game.",
		"Instantly Heal Injured Cops with Hard Cash!"
	};
	
	#region Callback Functions
	
	bool _wasIAdsActive = false;
	bool _wasProductPurchased = false;
	
	public void BtnAction_CloseWindow()
	{
		AdManager.Instance.HideBanner();
        GameObject.Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
		
		//enable video offer for next time player requests reward
		if(!this._wasProductPurchased)
		{
			MenuManager.Instance.DisplayIAPWin_CurrencyVidAdOffer();
		}
	}

    public void BtnAction_IAP_BuyCurrencyItem(float[] pParams)
    {
		this.EnableButtons(false);
        MenuManager.Instance.BtnAction_IAP_BuyCurrencyItem(pParams);
    }
	
	public void OnPurchaseComplete()
	{
		//enable the buttons
		this.EnableButtons(true);
		this._wasProductPurchased = true;
	}
	#endregion
	
	
	public void Initialize()
	{
		this.buttons = new System.Collections.Generic.List<UIButtonMessageEx>(0);
		
		UIButtonMessageEx tmpBtn;
		GameObject tmpGO = null;
		int tmpCount = 0;
		bool tmpBool = true;
		
		string tmpStr = "00";
		string buyBtn = "_BuyBtn";
		while(tmpBool)
		{
			tmpStr = tmpCount < 10 ? "0"+tmpCount.ToString() : tmpCount.ToString();
			tmpGO = GameManager.FindRecursively(gameObject, "Item_"+tmpStr+buyBtn);
			if(tmpGO)
			{
				if((tmpBtn = tmpGO.GetComponent<UIButtonMessageEx>()) != null)
				{
					int cashType = (int)tmpBtn.pParam[0];
					int cashItem = (int)tmpBtn.pParam[1];
					Transform tmpT = null;
					UILabel tmpLabel = null;
					tmpT = tmpBtn.transform.parent.Find("Label_CashReturn");
					if(tmpT)
					{
						tmpLabel = tmpT.gameObject.GetComponent<UILabel>();
						tmpLabel.text = GameManager.ToCurrencyString(IAPManager.Instance.GetRegularCashValue(cashType, cashItem));
					}
					this.buttons.Add(tmpBtn);
				}
				tmpCount++;
			}
			else
			{
				tmpBool = false;	
			}
		}
		
		this.lblCashConvertHardCost.text = GameManager.ToCurrencyString(IAPManager.Instance._convertHardCashCost);
		this.lblCashConvertSoftReturn.text = GameManager.ToCurrencyString(IAPManager.Instance._convertSoftCashReturn);
		
#if UNITY_IPHONE
       	AdManager.Instance.ShowBanner(true);
#else
        AdManager.Instance.ShowBanner(true);
#endif
	}

    void OnEnable()
    {
        IAPManager.Instance.SetOnPurchaseCompleteCallback(OnPurchaseComplete);
    }

    void OnDisable()
    {
        IAPManager.Instance.UnsetOnPurchaseCompleteCallback();
    }
	
	private void EnableButtons(bool pEnable)
	{
		for(int i = 0; i < this.buttons.Count; i++)
		{
			this.buttons[i].IsEnabled = pEnable;	
		}
	}
}
