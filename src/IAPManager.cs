/*
 * Sells in-game purchases through the Google Play billing plugin and turns each successful
 * purchase into soft cash, hard cash, an energy refill or sabotage items. A purchase starts in one
 * of the Purchase* methods and goes to PurchaseProduct, which checks the server connection. It
 * then goes to a coroutine that waits until an inventory query has answered before it opens the
 * store purchase. The plugin reports back through the events hooked up in Initialize, so
 * Initialize must run before any purchase, and SetCurrencyValues must run before a cash pack can
 * be granted. The steps share state through fields: the product being bought, the chosen currency
 * type and item index, the inventory query status, and one completion callback that tells the UI a
 * purchase attempt has ended.
 */
using UnityEngine;
using System; 
using System.Collections;
using System.Collections.Generic; 

public class IAPManager : MonoBehaviour 
{
	#region Enums
	#endregion

	#region Event Handling
	#endregion
	
	#region Constants	
	/// <summary>
	/// Sent as the developer payload with each purchase request made in __PurchaseProduct.
	/// </summary>
	const string CONSUMABLE_PAYLOAD = "consume";
	const string NON_CONSUMABLE_PAYLOAD = "nonconsume";
	
	/// <summary>
	/// Each iOS constant holds the same string as its Android twin, so the two sets compare equal;
	/// the purchase and grant code uses the Android names.
	/// </summary>
	public const string IOS_PRODUCT_ENERGY099 = "com.gardaria.energy1"; 
	public const string IOS_PRODUCT_SOFTCASH299 = "com.gardaria.gold3"; 
	public const string IOS_PRODUCT_SOFTCASH499 = "com.gardaria.gold5"; 
	public const string IOS_PRODUCT_SOFTCASH999 = "com.gardaria.gold10"; 
	public const string IOS_PRODUCT_SOFTCASH1999 = "com.gardaria.gold20"; 
	public const string IOS_PRODUCT_SOFTCASH4999 = "com.gardaria.gold50"; 
	public const string IOS_PRODUCT_SOFTCASH9999 = "com.gardaria.gold100"; 
	public const string IOS_PRODUCT_HARDCASH299 = "com.gardaria.gem3"; 
	public const string IOS_PRODUCT_HARDCASH499 = "com.gardaria.gem5"; 
	public const string IOS_PRODUCT_HARDCASH999 = "com.gardaria.gem10"; 
	public const string IOS_PRODUCT_HARDCASH1999 = "com.gardaria.gem20"; 
	public const string IOS_PRODUCT_HARDCASH4999 = "com.gardaria.gem50"; 
	public const string IOS_PRODUCT_HARDCASH9999 = "com.gardaria.gem100"; 
	public const string IOS_PRODUCT_DEAL_SOFTCASH299 = "com.gardaria.gold3bonus"; 
	public const string IOS_PRODUCT_DEAL_SOFTCASH499 = "com.gardaria.gold5bonus"; 
	public const string IOS_PRODUCT_DEAL_SOFTCASH999 = "com.gardaria.gold10bonus"; 
	public const string IOS_PRODUCT_DEAL_SOFTCASH1999 = "com.gardaria.gold20bonus"; 
	public const string IOS_PRODUCT_DEAL_SOFTCASH4999 = "com.gardaria.gold50bonus"; 
	public const string IOS_PRODUCT_DEAL_SOFTCASH9999 = "com.gardaria.gold100bonus"; 
	public const string IOS_PRODUCT_DEAL_HARDCASH299 = "com.gardaria.gem3bonus"; 
	public const string IOS_PRODUCT_DEAL_HARDCASH499 = "com.gardaria.gem5bonus"; 
	public const string IOS_PRODUCT_DEAL_HARDCASH999 = "com.gardaria.gem10bonus"; 
	public const string IOS_PRODUCT_DEAL_HARDCASH1999 = "com.gardaria.gem20bonus"; 
	public const string IOS_PRODUCT_DEAL_HARDCASH4999 = "com.gardaria.gem50bonus"; 
	public const string IOS_PRODUCT_DEAL_HARDCASH9999 = "com.gardaria.gem100bonus"; 
	public const string IOS_PRODUCT_SABOTAGE_0_099_HEAL = "com.gardaria.heal1"; 
	public const string IOS_PRODUCT_SABOTAGE_1_099_AUTOFIRE = "com.gardaria.auto1"; 
	public const string IOS_PRODUCT_SABOTAGE_2_099_SHIELD = "com.gardaria.shield1"; 
	public const string IOS_PRODUCT_SABOTAGE_3_099_RAGE = "com.gardaria.rage1"; 
	public const string IOS_PRODUCT_SABOTAGE_4_099_RAINOFFIRE = "com.gardaria.rain1";
	public const string IOS_PRODUCT_SABOTAGE_BUNDLE_0_499 = "com.gardaria.bundle5";
	
	public const string ANDROID_PRODUCT_ENERGY099 = "com.gardaria.energy1"; 
	public const string ANDROID_PRODUCT_SOFTCASH299 = "com.gardaria.gold3"; 
	public const string ANDROID_PRODUCT_SOFTCASH499 = "com.gardaria.gold5"; 
	public const string ANDROID_PRODUCT_SOFTCASH999 = "com.gardaria.gold10"; 
	public const string ANDROID_PRODUCT_SOFTCASH1999 = "com.gardaria.gold20"; 
	public const string ANDROID_PRODUCT_SOFTCASH4999 = "com.gardaria.gold50"; 
	public const string ANDROID_PRODUCT_SOFTCASH9999 = "com.gardaria.gold100"; 
	public const string ANDROID_PRODUCT_HARDCASH299 = "com.gardaria.gem3"; 
	public const string ANDROID_PRODUCT_HARDCASH499 = "com.gardaria.gem5"; 
	public const string ANDROID_PRODUCT_HARDCASH999 = "com.gardaria.gem10"; 
	public const string ANDROID_PRODUCT_HARDCASH1999 = "com.gardaria.gem20"; 
	public const string ANDROID_PRODUCT_HARDCASH4999 = "com.gardaria.gem50"; 
	public const string ANDROID_PRODUCT_HARDCASH9999 = "com.gardaria.gem100"; 
	public const string ANDROID_PRODUCT_DEAL_SOFTCASH299 = "com.gardaria.gold3bonus"; 
	public const string ANDROID_PRODUCT_DEAL_SOFTCASH499 = "com.gardaria.gold5bonus"; 
	public const string ANDROID_PRODUCT_DEAL_SOFTCASH999 = "com.gardaria.gold10bonus"; 
	public const string ANDROID_PRODUCT_DEAL_SOFTCASH1999 = "com.gardaria.gold20bonus"; 
	public const string ANDROID_PRODUCT_DEAL_SOFTCASH4999 = "com.gardaria.gold50bonus"; 
	public const string ANDROID_PRODUCT_DEAL_SOFTCASH9999 = "com.gardaria.gold100bonus"; 
	public const string ANDROID_PRODUCT_DEAL_HARDCASH299 = "com.gardaria.gem3bonus"; 
	public const string ANDROID_PRODUCT_DEAL_HARDCASH499 = "com.gardaria.gem5bonus"; 
	public const string ANDROID_PRODUCT_DEAL_HARDCASH999 = "com.gardaria.gem10bonus"; 
	public const string ANDROID_PRODUCT_DEAL_HARDCASH1999 = "com.gardaria.gem20bonus"; 
	public const string ANDROID_PRODUCT_DEAL_HARDCASH4999 = "com.gardaria.gem50bonus"; 
	public const string ANDROID_PRODUCT_DEAL_HARDCASH9999 = "com.gardaria.gem100bonus"; 
	public const string ANDROID_PRODUCT_SABOTAGE_0_099_HEAL = "com.gardaria.heal1"; 
	public const string ANDROID_PRODUCT_SABOTAGE_1_099_AUTOFIRE = "com.gardaria.auto1"; 
	public const string ANDROID_PRODUCT_SABOTAGE_2_099_SHIELD = "com.gardaria.shield1"; 
	public const string ANDROID_PRODUCT_SABOTAGE_3_099_RAGE = "com.gardaria.rage1"; 
	public const string ANDROID_PRODUCT_SABOTAGE_4_099_RAINOFFIRE = "com.gardaria.rain1";
	public const string ANDROID_PRODUCT_SABOTAGE_BUNDLE_0_499 = "com.gardaria.bundle5";
	#endregion
	
	#region Members		
	/// <summary>
	/// Cached by the Instance getter after the first successful scene lookup.
	/// </summary>
	static IAPManager _instance = null;
	
	string[] _alliOSProductIDs = new string[]{IOS_PRODUCT_ENERGY099,
		IOS_PRODUCT_SOFTCASH299,IOS_PRODUCT_SOFTCASH499,IOS_PRODUCT_SOFTCASH999,IOS_PRODUCT_SOFTCASH1999,IOS_PRODUCT_SOFTCASH4999,IOS_PRODUCT_SOFTCASH9999,
		IOS_PRODUCT_HARDCASH299,IOS_PRODUCT_HARDCASH499,IOS_PRODUCT_HARDCASH999,IOS_PRODUCT_HARDCASH1999,IOS_PRODUCT_HARDCASH4999,IOS_PRODUCT_HARDCASH9999,
		IOS_PRODUCT_DEAL_SOFTCASH299,IOS_PRODUCT_DEAL_SOFTCASH499,IOS_PRODUCT_DEAL_SOFTCASH999,IOS_PRODUCT_DEAL_SOFTCASH1999,IOS_PRODUCT_DEAL_SOFTCASH4999,IOS_PRODUCT_DEAL_SOFTCASH9999,
		IOS_PRODUCT_DEAL_HARDCASH299,IOS_PRODUCT_DEAL_HARDCASH499,IOS_PRODUCT_DEAL_HARDCASH999,IOS_PRODUCT_DEAL_HARDCASH1999,IOS_PRODUCT_DEAL_HARDCASH4999,IOS_PRODUCT_DEAL_HARDCASH9999,
		IOS_PRODUCT_SABOTAGE_0_099_HEAL,IOS_PRODUCT_SABOTAGE_1_099_AUTOFIRE,IOS_PRODUCT_SABOTAGE_2_099_SHIELD,IOS_PRODUCT_SABOTAGE_3_099_RAGE,IOS_PRODUCT_SABOTAGE_4_099_RAINOFFIRE,IOS_PRODUCT_SABOTAGE_BUNDLE_0_499
	};
	/// <summary>
	/// Every inventory query sends this list, so a product left out of it is not returned in the
	/// query results.
	/// </summary>
	string[] _allAndroidProductIDs = new string[]{ANDROID_PRODUCT_ENERGY099,
		ANDROID_PRODUCT_SOFTCASH299,ANDROID_PRODUCT_SOFTCASH499,ANDROID_PRODUCT_SOFTCASH999,ANDROID_PRODUCT_SOFTCASH1999,ANDROID_PRODUCT_SOFTCASH4999,ANDROID_PRODUCT_SOFTCASH9999,
		ANDROID_PRODUCT_HARDCASH299,ANDROID_PRODUCT_HARDCASH499,ANDROID_PRODUCT_HARDCASH999,ANDROID_PRODUCT_HARDCASH1999,ANDROID_PRODUCT_HARDCASH4999,ANDROID_PRODUCT_HARDCASH9999,
		ANDROID_PRODUCT_DEAL_SOFTCASH299,ANDROID_PRODUCT_DEAL_SOFTCASH499,ANDROID_PRODUCT_DEAL_SOFTCASH999,ANDROID_PRODUCT_DEAL_SOFTCASH1999,ANDROID_PRODUCT_DEAL_SOFTCASH4999,ANDROID_PRODUCT_DEAL_SOFTCASH9999,
		ANDROID_PRODUCT_DEAL_HARDCASH299,ANDROID_PRODUCT_DEAL_HARDCASH499,ANDROID_PRODUCT_DEAL_HARDCASH999,ANDROID_PRODUCT_DEAL_HARDCASH1999,ANDROID_PRODUCT_DEAL_HARDCASH4999,ANDROID_PRODUCT_DEAL_HARDCASH9999,
		ANDROID_PRODUCT_SABOTAGE_0_099_HEAL,ANDROID_PRODUCT_SABOTAGE_1_099_AUTOFIRE,ANDROID_PRODUCT_SABOTAGE_2_099_SHIELD,ANDROID_PRODUCT_SABOTAGE_3_099_RAGE,ANDROID_PRODUCT_SABOTAGE_4_099_RAINOFFIRE,ANDROID_PRODUCT_SABOTAGE_BUNDLE_0_499
	};

	string[] _iOSSoftCashProductIDs = new string[]{
		IOS_PRODUCT_SOFTCASH299,IOS_PRODUCT_SOFTCASH499,IOS_PRODUCT_SOFTCASH999,IOS_PRODUCT_SOFTCASH1999,IOS_PRODUCT_SOFTCASH4999,IOS_PRODUCT_SOFTCASH9999
	};
	
	string[] _iOSHardCashProductIDs = new string[]{
		IOS_PRODUCT_HARDCASH299,IOS_PRODUCT_HARDCASH499,IOS_PRODUCT_HARDCASH999,IOS_PRODUCT_HARDCASH1999,IOS_PRODUCT_HARDCASH4999,IOS_PRODUCT_HARDCASH9999
	};
	
	string[] _iOSSoftCashDealProductIDs = new string[]{
		IOS_PRODUCT_DEAL_SOFTCASH299,IOS_PRODUCT_DEAL_SOFTCASH499,IOS_PRODUCT_DEAL_SOFTCASH999,IOS_PRODUCT_DEAL_SOFTCASH1999,IOS_PRODUCT_DEAL_SOFTCASH4999,IOS_PRODUCT_DEAL_SOFTCASH9999
	};
	
	string[] _iOSHardCashDealProductIDs = new string[]{
		IOS_PRODUCT_DEAL_HARDCASH299,IOS_PRODUCT_DEAL_HARDCASH499,IOS_PRODUCT_DEAL_HARDCASH999,IOS_PRODUCT_DEAL_HARDCASH1999,IOS_PRODUCT_DEAL_HARDCASH4999,IOS_PRODUCT_DEAL_HARDCASH9999
	};
	
	string[] _iOSSabotageProductIDs = new string[]{
		IOS_PRODUCT_SABOTAGE_0_099_HEAL,IOS_PRODUCT_SABOTAGE_1_099_AUTOFIRE,IOS_PRODUCT_SABOTAGE_2_099_SHIELD,IOS_PRODUCT_SABOTAGE_3_099_RAGE,IOS_PRODUCT_SABOTAGE_4_099_RAINOFFIRE
	};
	
	string[] _iOSSabotageBundleProductIDs = new string[]{
		IOS_PRODUCT_SABOTAGE_BUNDLE_0_499
	};
	
	/// <summary>
	/// Each currency list is ordered by item index 0 to 5. That index must line up with the value
	/// arrays filled by SetCurrencyValues and with the price switch in GetCashDealRealMoneyCost, or
	/// a purchase grants the wrong amount.
	/// </summary>
	string[] _androidSoftCashProductIDs = new string[]{
		ANDROID_PRODUCT_SOFTCASH299,ANDROID_PRODUCT_SOFTCASH499,ANDROID_PRODUCT_SOFTCASH999,ANDROID_PRODUCT_SOFTCASH1999,ANDROID_PRODUCT_SOFTCASH4999,ANDROID_PRODUCT_SOFTCASH9999
	};
	
	string[] _androidHardCashProductIDs = new string[]{
		ANDROID_PRODUCT_HARDCASH299,ANDROID_PRODUCT_HARDCASH499,ANDROID_PRODUCT_HARDCASH999,ANDROID_PRODUCT_HARDCASH1999,ANDROID_PRODUCT_HARDCASH4999,ANDROID_PRODUCT_HARDCASH9999
	};
	
	string[] _androidSoftCashDealProductIDs = new string[]{
		ANDROID_PRODUCT_DEAL_SOFTCASH299,ANDROID_PRODUCT_DEAL_SOFTCASH499,ANDROID_PRODUCT_DEAL_SOFTCASH999,ANDROID_PRODUCT_DEAL_SOFTCASH1999,ANDROID_PRODUCT_DEAL_SOFTCASH4999,ANDROID_PRODUCT_DEAL_SOFTCASH9999
	};
	
	string[] _androidHardCashDealProductIDs = new string[]{
		ANDROID_PRODUCT_DEAL_HARDCASH299,ANDROID_PRODUCT_DEAL_HARDCASH499,ANDROID_PRODUCT_DEAL_HARDCASH999,ANDROID_PRODUCT_DEAL_HARDCASH1999,ANDROID_PRODUCT_DEAL_HARDCASH4999,ANDROID_PRODUCT_DEAL_HARDCASH9999
	};
	
	/// <summary>
	/// Indexed by SabotageData.id in PurchaseSabotageBoost, so sabotage ids must run 0 to 4 in this
	/// order to match the grants in the success switch.
	/// </summary>
	string[] _androidSabotageProductIDs = new string[]{
		ANDROID_PRODUCT_SABOTAGE_0_099_HEAL,ANDROID_PRODUCT_SABOTAGE_1_099_AUTOFIRE,ANDROID_PRODUCT_SABOTAGE_2_099_SHIELD,ANDROID_PRODUCT_SABOTAGE_3_099_RAGE,ANDROID_PRODUCT_SABOTAGE_4_099_RAINOFFIRE
	};
	
	/// <summary>
	/// Holds one element, so only bundle id 0 maps to a product; any other id throws
	/// IndexOutOfRangeException.
	/// </summary>
	string[] _androidSabotageBundleProductIDs = new string[]{
		ANDROID_PRODUCT_SABOTAGE_BUNDLE_0_499
	};
	
	
	/// <summary>
	/// The product being bought. It is set when __PurchaseProduct starts and cleared after a
	/// successful grant, and the failure handler reads it to consume or recover that product.
	/// </summary>
	public string _curProductID = string.Empty; 
	/// <summary>
	/// Type 0 means soft cash, 1 means hard cash and -1 means none; the item is an index 0 to 5, or
	/// -1. PurchaseCurrency sets both, the success handler reads them to pick the amount, and
	/// PurchaseCurrencyDeal resets them.
	/// </summary>
	public int curIAPCurrencyType = -1;
	public int curIAPCurrencyItem = -1;
	/// <summary>
	/// Amount awarded on any cash deal success. Nothing in this class assigns it, so it must be set
	/// before the deal purchase completes.
	/// </summary>
	public int curCashDealValueAmount = 0;
	public string curCashDealCashType = string.Empty;
	/// <summary>
	/// Shared between the waiting coroutine and the inventory handlers. Requested holds the
	/// coroutine, Received lets the purchase go ahead, and Failed ends the attempt without buying.
	/// </summary>
	public ProductListStatus productListReceiveStatus;
	List<StoreKitProduct> _iosProductList;
	List<GoogleSkuInfo> _androidProductList;
	/// <summary>
	/// These four arrays are filled by SetCurrencyValues and are null until then.
	/// </summary>
	public int[] _softCashProductValues;
	public int[] _hardCashProductValues;
	public int[] _softCashDealProductValues;
	public int[] _hardCashDealProductValues;
	public int _convertHardCashCost;
	public int _convertSoftCashReturn;
	public bool _currencyValuesSet = false;
	/// <summary>
	/// Set to true only by a successful inventory query; while it is false, each purchase first
	/// sends a fresh query.
	/// </summary>
	public bool canMakePurchases = false;
	/// <summary>
	/// Set when a purchase fails with null data. It tells the next inventory success to replay the
	/// owned purchases as grants.
	/// </summary>
	public bool isRecoveringFromPurchaseError = false;
	
	/// <summary>
	/// Holds a single callback; setting a new one replaces the old, so only the latest caller is
	/// told when an attempt ends.
	/// </summary>
	Action _onPurchaseCompleteCallback;
	
	#endregion

	/// <summary>
	/// Finds the scene's IAPManager on first use and caches it. If none exists, it logs and returns
	/// null, and the getter searches again on the next call.
	/// </summary>
	public static IAPManager Instance
	{
		get 
		{
	        if (_instance == null) 
			{
	            _instance = FindObjectOfType(typeof(IAPManager)) as IAPManager;
	            if (_instance == null) 
				{
	                Debug.Log("Could not locate an IAPManager object. You must have exactly one IAPManager in the scene.");
	            }
	        }
	        return _instance;
	    }
	}	
	
	/// <summary>
	/// These getters return the Android arrays themselves, not copies, so a caller that writes into
	/// them changes the IDs that later purchases use.
	/// </summary>
	public string[] SoftCashProductIDs
	{
		get { return _androidSoftCashProductIDs; }
	}
	
	public string[] HardCashProductIDs
	{
		get { return _androidHardCashProductIDs; }
	}
	
	public string[] SoftCashDealProductIDs
	{
		get { return _androidSoftCashDealProductIDs; }
	}
	
	public string[] HardCashDealProductIDs
	{
		get { return _androidHardCashDealProductIDs; }
	}
	
	public int ConvertCashHardCashCost
	{
		get { return _convertHardCashCost; }
	}
	
	public int ConvertCashSoftCashReturn
	{
		get { return _convertSoftCashReturn; }
	}

#region Event Handlers

	/// <summary>
	/// Hides the loading screen and fires the completion callback; no currency type, item or
	/// product ID is reset here.
	/// </summary>
	public void OnPurchaseCancelled(string pCanceledString)
	{
		Log.Instance.Add("Purchase Cancelled: " + pCanceledString);
		MenuManager.Instance.HideiTunesLoadingScreen();
		
		if(_onPurchaseCompleteCallback != null)
			_onPurchaseCompleteCallback();
		
	}
	
	/// <summary>
	/// Only hides the loading screen; the completion callback is not fired at this stage.
	/// </summary>
	public void OniOSProductAwaitingConfirmation(StoreKitTransaction pTransaction)
	{
		Log.Instance.Add("Awaiting Confirmation");
		MenuManager.Instance.HideiTunesLoadingScreen();
	}
	
	/// <summary>
	/// On an iOS failure, the reconnect window replaces the loading screen and the completion
	/// callback still fires.
	/// </summary>
	public void OniOSProductPurchaseFail(string pPurchaseFailMsg)
	{
		Log.Instance.Add("Error Purchasing: " + pPurchaseFailMsg);	
		
		MenuManager.Instance.HideiTunesLoadingScreen();
		MenuManager.Instance.DisplayReconnectWindow();
		
		if(_onPurchaseCompleteCallback != null)
			_onPurchaseCompleteCallback();
	}
	
	public void OniOSProductPurchased(StoreKitTransaction pTransactionInfo)
	{}
	
	/// <summary>
	/// Sorts a Google Play failure by substrings of its message. A message matching none of them
	/// shows the reconnect window. The checks run in order, so a message containing more than one
	/// phrase takes only the first branch.
	/// </summary>
	public void OnAndroidProductPurchaseFail(string pPurchaseFailMsg)
	{
		Log.Instance.Add("Error Purchasing: " + pPurchaseFailMsg);
		Log.Instance.Add("Error Sku: "+_curProductID);
        MenuManager.Instance.HideiTunesLoadingScreen();
		
		//the inventory reporting that a certain item is already owned, is always a failed purchase error so handle it that way
		if(pPurchaseFailMsg.Contains("Unable to buy item"))
		{
			//we need to consume the item since the store says that we already own the item
			GoogleIAB.consumeProduct(_curProductID);
			Log.Instance.Add("Unable to buy item");
			MenuManager.Instance.DisplayTextLabel("Purchase Failed", 2f);
		}       
		else if(pPurchaseFailMsg.Contains("Null data in IAB result") && _curProductID!=string.Empty)
		{
			// Recovery only starts when a product is recorded, because without one nothing
			// identifies the purchase that may have gone through.
			Log.Instance.Add("Purchase Error - Null Data");
			isRecoveringFromPurchaseError = true;

			// The query's success handler in Initialize sees the recovery flag and runs every
			// owned purchase through _OnAndroidProductPurchased, which grants and consumes each
			// one.
			GoogleIAB.queryInventory(_allAndroidProductIDs);
		}
        else if(pPurchaseFailMsg.Contains("User canceled."))
		{
			// A user cancel only shows a short label and not the reconnect window.
			MenuManager.Instance.DisplayTextLabel("Purchase Canceled.", 2f);
		}
		else
			MenuManager.Instance.DisplayReconnectWindow();
        
        // Fires on every branch, including recovery, where the grant has not happened yet and
        // comes later from the inventory handler.
        if(_onPurchaseCompleteCallback != null)
			_onPurchaseCompleteCallback();
	}
	
	/// <summary>
	/// Reduces the purchase to its product ID, so a live purchase and the recovery replay share one
	/// grant routine.
	/// </summary>
	public void OnAndroidProductPurchased(GooglePurchase pTransactionInfo)
	{
		_OnAndroidProductPurchased(pTransactionInfo.productId);
	}
	
	/// <summary>
	/// Grants the reward for one product ID, picks a confirmation window, logs the completion
	/// event, consumes the product, fires the callback and clears the current product. An ID that
	/// matches no case grants nothing and sets no flag, so no window is shown.
	/// </summary>
	void _OnAndroidProductPurchased(string pProductID)
	{

		Log.Instance.Add("Product Purchase Successful");
		MenuManager.Instance.HideiTunesLoadingScreen();
		
		bool isPurchaseEnergy = false;
		bool isPurchasePack = false;
		bool isPurchaseCashDeal = false;
		string flurryLogName = string.Empty;

		// A cash pack's amount comes from curIAPCurrencyItem, not from the product ID. For
		// example, PurchaseCurrency(1, 2, ANDROID_PRODUCT_HARDCASH999, 1) sets the item to 2, and
		// success awards _hardCashProductValues[2]. An item of -1 at this point throws. A cash
		// deal instead awards curCashDealValueAmount, whatever its tier.
		switch(pProductID)
		{	
			//Energy
			case IAPManager.ANDROID_PRODUCT_ENERGY099: GameManager.Instance.RefillEnergy(); isPurchaseEnergy = true; flurryLogName = FlurryManager.EVENT_ENERGY_COMPLETE; break;
			
			//Soft Cash
			case IAPManager.ANDROID_PRODUCT_SOFTCASH299: GameManager.Instance.AwardSoftCash( GetRegularCashValue(0,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_CASH_COMPLETE_299; break;
			case IAPManager.ANDROID_PRODUCT_SOFTCASH499: GameManager.Instance.AwardSoftCash( GetRegularCashValue(0,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_CASH_COMPLETE_499; break;
			case IAPManager.ANDROID_PRODUCT_SOFTCASH999: GameManager.Instance.AwardSoftCash( GetRegularCashValue(0,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_CASH_COMPLETE_999; break;
			case IAPManager.ANDROID_PRODUCT_SOFTCASH1999: GameManager.Instance.AwardSoftCash( GetRegularCashValue(0,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_CASH_COMPLETE_1999; break;
			case IAPManager.ANDROID_PRODUCT_SOFTCASH4999: GameManager.Instance.AwardSoftCash( GetRegularCashValue(0,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_CASH_COMPLETE_4999; break;
			case IAPManager.ANDROID_PRODUCT_SOFTCASH9999: GameManager.Instance.AwardSoftCash( GetRegularCashValue(0,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_CASH_COMPLETE_9999; break;
			
			//Hard Cash
			case IAPManager.ANDROID_PRODUCT_HARDCASH299: GameManager.Instance.AwardHardCash( GetRegularCashValue(1,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_COMPLETE_299; break;
			case IAPManager.ANDROID_PRODUCT_HARDCASH499: GameManager.Instance.AwardHardCash( GetRegularCashValue(1,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_COMPLETE_499; break;
			case IAPManager.ANDROID_PRODUCT_HARDCASH999: GameManager.Instance.AwardHardCash( GetRegularCashValue(1,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_COMPLETE_999; break;
			case IAPManager.ANDROID_PRODUCT_HARDCASH1999: GameManager.Instance.AwardHardCash( GetRegularCashValue(1,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_COMPLETE_1999; break;
			case IAPManager.ANDROID_PRODUCT_HARDCASH4999: GameManager.Instance.AwardHardCash( GetRegularCashValue(1,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_COMPLETE_4999; break;
			case IAPManager.ANDROID_PRODUCT_HARDCASH9999: GameManager.Instance.AwardHardCash( GetRegularCashValue(1,curIAPCurrencyItem) ); isPurchasePack = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_COMPLETE_9999; break;

			//Cash Deal Soft Bonuses
			case IAPManager.ANDROID_PRODUCT_DEAL_SOFTCASH299: GameManager.Instance.AwardSoftCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_CASH_DEAL_COMPLETE_299; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_SOFTCASH499: GameManager.Instance.AwardSoftCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_CASH_DEAL_COMPLETE_499; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_SOFTCASH999: GameManager.Instance.AwardSoftCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_CASH_DEAL_COMPLETE_999; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_SOFTCASH1999: GameManager.Instance.AwardSoftCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_CASH_DEAL_COMPLETE_1999; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_SOFTCASH4999: GameManager.Instance.AwardSoftCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_CASH_DEAL_COMPLETE_4999; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_SOFTCASH9999: GameManager.Instance.AwardSoftCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_CASH_DEAL_COMPLETE_9999; break;
			
			//Cash Deal Hard Bonuses
			case IAPManager.ANDROID_PRODUCT_DEAL_HARDCASH299: GameManager.Instance.AwardHardCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_DEAL_COMPLETE_299; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_HARDCASH499: GameManager.Instance.AwardHardCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_DEAL_COMPLETE_499; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_HARDCASH999: GameManager.Instance.AwardHardCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_DEAL_COMPLETE_999; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_HARDCASH1999: GameManager.Instance.AwardHardCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_DEAL_COMPLETE_1999; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_HARDCASH4999: GameManager.Instance.AwardHardCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_DEAL_COMPLETE_4999; break;
			case IAPManager.ANDROID_PRODUCT_DEAL_HARDCASH9999: GameManager.Instance.AwardHardCash(curCashDealValueAmount); isPurchaseCashDeal = true; flurryLogName = FlurryManager.EVENT_DIAMONDS_DEAL_COMPLETE_9999; break;
		
			//Sabotage
			case IAPManager.ANDROID_PRODUCT_SABOTAGE_0_099_HEAL: GameManager.Instance.AddSabotageBoost(SabotageType.Heal); flurryLogName = FlurryManager.EVENT_SABOTAGE_PURCHASE_COMPLETE; break;
			case IAPManager.ANDROID_PRODUCT_SABOTAGE_1_099_AUTOFIRE: GameManager.Instance.AddSabotageBoost(SabotageType.AutoFire); flurryLogName = FlurryManager.EVENT_SABOTAGE_PURCHASE_COMPLETE; break;
			case IAPManager.ANDROID_PRODUCT_SABOTAGE_2_099_SHIELD: GameManager.Instance.AddSabotageBoost(SabotageType.Shield); flurryLogName = FlurryManager.EVENT_SABOTAGE_PURCHASE_COMPLETE; break;
			case IAPManager.ANDROID_PRODUCT_SABOTAGE_3_099_RAGE: GameManager.Instance.AddSabotageBoost(SabotageType.Rage); flurryLogName = FlurryManager.EVENT_SABOTAGE_PURCHASE_COMPLETE; break;
			case IAPManager.ANDROID_PRODUCT_SABOTAGE_4_099_RAINOFFIRE: GameManager.Instance.AddSabotageBoost(SabotageType.RainOfFire); flurryLogName = FlurryManager.EVENT_SABOTAGE_PURCHASE_COMPLETE; break;
			case IAPManager.ANDROID_PRODUCT_SABOTAGE_BUNDLE_0_499: GameManager.Instance.AddSabotageBundle(SabotageBundleType.The499Special); flurryLogName = FlurryManager.EVENT_SAB_BUNDLE_PURCHASE_COMPLETE; break;
		}		
		
		// Energy gets its own window. A cash pack shows the cash deal window, but only while the
		// type and item are still set. A cash deal shows the final cash window, and sabotage items
		// show none.
		if(isPurchaseEnergy)
			MenuManager.Instance.DisplayIAPWin_ConfirmEnergyFinal();
		else if(isPurchasePack && curIAPCurrencyType >-1 && curIAPCurrencyItem > -1)
			MenuManager.Instance.DisplayIAPWin_ConfirmCashDeal(curIAPCurrencyType,curIAPCurrencyItem);
		else if(isPurchaseCashDeal)
			MenuManager.Instance.DisplayIAPWin_ConfirmCashFinal();	
		
		Log.Instance.Add("ID: " + curIAPCurrencyItem);
		FlurryManager.Instance.LogEvent(flurryLogName,false);
		Log.Instance.Add("Purchase Event Logged");	
		
		// Consuming after the grant lets the same product be bought again.
		GoogleIAB.consumeProduct(pProductID);		
		
		if(_onPurchaseCompleteCallback != null)
			_onPurchaseCompleteCallback();

		// Cleared last so the product stays known until the grant and the callback are done.
		_curProductID = string.Empty;

	}
	/// <summary>
	/// Marking the status Failed makes a waiting purchase coroutine exit without buying, and
	/// clearing canMakePurchases makes the next purchase query again.
	/// </summary>
	public void OniOSProductListFailed(string pError)
	{
		productListReceiveStatus = ProductListStatus.Failed;
		Log.Instance.Add("Product List Request Failed. Error: " + pError);
		MenuManager.Instance.HideiTunesLoadingScreen();
		canMakePurchases = false;
	}

#endregion	
	
	/// <summary>
	/// Call it once. Each call subscribes the inventory and purchase handlers again, and a second
	/// subscription would run every grant twice.
	/// </summary>
	public void Initialize()
	{
		// DontDestroyOnLoad keeps this object, and its subscriptions, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		// Set before the first query so a purchase started early waits for its answer.
		productListReceiveStatus = ProductListStatus.Requested;
		
        string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		GoogleIAB.init(key);
		
		GoogleIABManager.queryInventorySucceededEvent += ( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) =>
		{
			Log.Instance.Add("Product List Request Success");
			productListReceiveStatus = ProductListStatus.Received;
			
			// Storing the SKUs and enabling purchases lets later purchases skip the query step in
			// __PurchaseProduct.
			_androidProductList = skus;
			canMakePurchases = true;
			
			if(isRecoveringFromPurchaseError)
			{
				// Replays each purchase the inventory still holds. Each replay grants its reward
				// and consumes it, so the same purchase is not found again by a later query.
				for(int i = 0; i < purchases.Count; i++)
				{
					Log.Instance.Add("Purchase correcting: " + purchases[i].productId);
					_OnAndroidProductPurchased(purchases[i].productId);
				}
				
				// Cleared after the replay so ordinary later queries do not grant anything.
				isRecoveringFromPurchaseError = false;
			}
		};
		
		GoogleIABManager.queryInventoryFailedEvent += ( string error ) =>
		{
			Log.Instance.Add("Product List Request Failed. Error: " + error);
			
			productListReceiveStatus = ProductListStatus.Failed;
			MenuManager.Instance.HideiTunesLoadingScreen();
			canMakePurchases = false;
		};
		
		// Hooked up before the first query so no purchase result can arrive unhandled.
		GoogleIABManager.purchaseSucceededEvent += OnAndroidProductPurchased;
		GoogleIABManager.purchaseFailedEvent += OnAndroidProductPurchaseFail;
		
		GoogleIAB.queryInventory(_allAndroidProductIDs);
		Log.Instance.Add("QueryInventory");
	}
	
	/// <summary>
	/// The caller is told through this callback when an attempt ends, whether it succeeds, fails,
	/// is cancelled or cannot start.
	/// </summary>
	public void SetOnPurchaseCompleteCallback(Action pCallback)
	{
		_onPurchaseCompleteCallback = pCallback;
	}
	
	public void UnsetOnPurchaseCompleteCallback()
	{
		_onPurchaseCompleteCallback = null;
	}
	
	/// <summary>
	/// Reads a flat array. Index 0 is the hard cash conversion cost and 1 is the soft cash return.
	/// Indexes 2–7 are the soft pack values, 8–13 the soft deal values, 14–19 the hard pack values
	/// and 20–25 the hard deal values. For example, pCurrencyValues[9] becomes
	/// _softCashDealProductValues[1].
	/// </summary>
	public void SetCurrencyValues(int[] pCurrencyValues)
	{ 
		// The arrays are rebuilt on every call, so values missing from a short input read as 0
		// instead of keeping earlier values.
		_softCashProductValues = new int[6];
		_softCashDealProductValues = new int[6];
		_hardCashProductValues = new int[6];
		_hardCashDealProductValues = new int[6];
		_convertHardCashCost = pCurrencyValues[0];
		_convertSoftCashReturn = pCurrencyValues[1];
		
		// Entries past index 25 match no branch and are ignored; an input shorter than 2 throws
		// when the first two entries are read.
		for(int i = 2; i < pCurrencyValues.Length; i++)
		{
			if(i <= 7)
				_softCashProductValues[i -  2] = pCurrencyValues[i];
			else if(i > 7 && i <= 13)
				_softCashDealProductValues[i - 8] = pCurrencyValues[i];
			else if(i > 13 && i <= 19)
				_hardCashProductValues[i - 14] = pCurrencyValues[i];
			else if(i > 19 && i <= 25)
				_hardCashDealProductValues[i - 20] = pCurrencyValues[i];	
		}
		
		_currencyValuesSet = true;
	}
	
	/// <summary>
	/// Always buys the single energy product; the quantity is only passed on.
	/// </summary>
	public void PurchaseEnergy(int pQuantity)
	{
		string prodID = string.Empty;
		
		prodID = ANDROID_PRODUCT_ENERGY099;
		
		PurchaseProduct(prodID,pQuantity);
		
		// StartCoroutine runs the coroutine up to its first yield before returning, so the loading
		// screen is already showing when the attempt is logged.
		FlurryManager.Instance.LogEvent(FlurryManager.EVENT_ENERGY_ATTEMPT,false);
	}
	
	/// <summary>
	/// The sabotage data's id picks the product from the five-entry list.
	/// </summary>
	public void PurchaseSabotageBoost(SabotageData pSabotageData, int pQuantity)
	{
		string prodID = string.Empty;
		
		prodID = _androidSabotageProductIDs[pSabotageData.id];
		
		PurchaseProduct(prodID,pQuantity);
	}
	
	public void PurchaseSabotageBundle(SabotageBundleData pSabotageBundleData, int pQuantity)
	{
		string prodID = string.Empty;
		
		prodID = _androidSabotageBundleProductIDs[pSabotageBundleData.id];
		
		PurchaseProduct(prodID,pQuantity);
	}
	
	/// <summary>
	/// Stores the type and item first, because the success handler later reads them to choose the
	/// amount and the window. The attempt event is logged after the purchase starts.
	/// </summary>
	public void PurchaseCurrency(int pCurrencyType, int pCurrencyItem, string pProductID, int pQuantity)
	{
		curIAPCurrencyType = pCurrencyType;
		curIAPCurrencyItem = pCurrencyItem;
		
		PurchaseProduct(pProductID,pQuantity);
		
		switch(pProductID)
		{
			//cash
			case ANDROID_PRODUCT_SOFTCASH299: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_ATTEMPT_299,false); break;
			case ANDROID_PRODUCT_SOFTCASH499: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_ATTEMPT_499,false); break;
			case ANDROID_PRODUCT_SOFTCASH999: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_ATTEMPT_999,false); break;
			case ANDROID_PRODUCT_SOFTCASH1999: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_ATTEMPT_1999,false); break;
			case ANDROID_PRODUCT_SOFTCASH4999: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_ATTEMPT_4999,false); break;
			case ANDROID_PRODUCT_SOFTCASH9999: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_ATTEMPT_9999,false); break;
			//diamonds
			case ANDROID_PRODUCT_HARDCASH299: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_ATTEMPT_299,false); break;
			case ANDROID_PRODUCT_HARDCASH499: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_ATTEMPT_499,false); break;
			case ANDROID_PRODUCT_HARDCASH999: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_ATTEMPT_999,false); break;
			case ANDROID_PRODUCT_HARDCASH1999: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_ATTEMPT_1999,false); break;
			case ANDROID_PRODUCT_HARDCASH4999: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_ATTEMPT_4999,false); break;
			case ANDROID_PRODUCT_HARDCASH9999: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_ATTEMPT_9999,false); break;
		}
	}
	
	/// <summary>
	/// Buys the deal product at the stored item index, matched to the stored type, then logs the
	/// attempt and resets the type and item. If either is -1, nothing is bought or logged.
	/// </summary>
	public void PurchaseCurrencyDeal(int pQuantity)
	{
		if(curIAPCurrencyType >-1 && curIAPCurrencyItem > -1)
		{
			if(curIAPCurrencyType == 0)
				PurchaseProduct(_androidSoftCashDealProductIDs[curIAPCurrencyItem], pQuantity);
			else if(curIAPCurrencyType == 1)
				PurchaseProduct(_androidHardCashDealProductIDs[curIAPCurrencyItem], pQuantity);
		}
		
		if(curIAPCurrencyType == 0)
		{
			switch(curIAPCurrencyItem)
			{
				case 0: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_DEAL_ATTEMPT_299,false); break;
				case 1: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_DEAL_ATTEMPT_499,false); break;
				case 2: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_DEAL_ATTEMPT_999,false); break;
				case 3: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_DEAL_ATTEMPT_1999,false); break;
				case 4: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_DEAL_ATTEMPT_4999,false); break;
				case 5: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_CASH_DEAL_ATTEMPT_9999,false); break;
			}
		}
		else if(curIAPCurrencyType == 1)
		{
			switch(curIAPCurrencyItem)
			{
				case 0: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_DEAL_ATTEMPT_299,false); break;
				case 1: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_DEAL_ATTEMPT_499,false); break;
				case 2: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_DEAL_ATTEMPT_999,false); break;
				case 3: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_DEAL_ATTEMPT_1999,false); break;
				case 4: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_DEAL_ATTEMPT_4999,false); break;
				case 5: FlurryManager.Instance.LogEvent(FlurryManager.EVENT_DIAMONDS_DEAL_ATTEMPT_9999,false); break;
			}
		}
		
		// Reset right away, so a cash pack purchased later must set them again through
		// PurchaseCurrency.
		curIAPCurrencyType = -1;
		curIAPCurrencyItem = -1;
	}
	
	/// <summary>
	/// Without a server connection, nothing is bought; the reconnect window opens and the callback
	/// fires at once, so the caller's UI does not stay waiting.
	/// </summary>
	void PurchaseProduct(string pProductID, int pQuantity)
	{
		if(PHPConnectManager.Instance._isConnected)
		{	
			StartCoroutine(__PurchaseProduct(pProductID,pQuantity));
		}
		else
		{
			MenuManager.Instance.DisplayReconnectWindow();
			if(_onPurchaseCompleteCallback != null)
				_onPurchaseCompleteCallback();
		}
	}
	
	/// <summary>
	/// Shows the loading screen and records the product. If purchases are not yet enabled, it sends
	/// a new inventory query and waits frame by frame for an answer. It starts the store purchase
	/// only on Received; on Failed, the failure handler has already hidden the loading screen.
	/// </summary>
	IEnumerator __PurchaseProduct(string pProductID, int pQuantity)
	{
		MenuManager.Instance.DisplayiTunesLoadingScreen();
		
		_curProductID = pProductID;

		if(!canMakePurchases)
		{
			// Set to Requested before the query goes out, so the wait loop below cannot miss the
			// answer.
			productListReceiveStatus = ProductListStatus.Requested;
			GoogleIAB.queryInventory(_allAndroidProductIDs);
		}
		
		while(productListReceiveStatus == ProductListStatus.Requested)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if(productListReceiveStatus == ProductListStatus.Received)
		{
			GoogleIAB.purchaseProduct(pProductID,CONSUMABLE_PAYLOAD);
		}
		
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Returns a cash pack's amount for type 0 (soft) or 1 (hard) and item 0 to 5. Any other type
	/// gives 0. An item outside 0–5 throws, and calling this before SetCurrencyValues throws on a
	/// null array.
	/// </summary>
	public int GetRegularCashValue(int pCashType, int pCashItem)
	{
		int tValue = 0;
		
		if(pCashType == 0)
			tValue = _softCashProductValues[pCashItem];
		else if(pCashType == 1)
			tValue = _hardCashProductValues[pCashItem];

		return tValue;
	}
	
	/// <summary>
	/// Works the same way as GetRegularCashValue but reads the deal value arrays. For example, type
	/// 1 with item 0 returns pCurrencyValues[20] as passed to SetCurrencyValues.
	/// </summary>
	public int GetCashDealValue(int pCashType, int pCashItem)
	{
		int tValue = 0;

		if(pCashType == 0)
			tValue = _softCashDealProductValues[pCashItem];
		else if(pCashType == 1)
			tValue = _hardCashDealProductValues[pCashItem];

		return tValue;
	}

	/// <summary>
	/// Both currency types use the same price for each item index. For example, item 3 returns 9.99
	/// for either type, and any type or item outside the listed cases returns 0.
	/// </summary>
	public float GetCashDealRealMoneyCost(int pCashType, int pCashItem)
	{
		float tValue = 0;
		
		//1.99
		//2.99
		//4.99
		//9.99
		//24.99
		//49.99
		
		if(pCashType == 0)
		{
			switch(pCashItem)
			{
				case 0: tValue = 1.99f; break;
				case 1: tValue = 2.99f; break;
				case 2: tValue = 4.99f; break;
				case 3: tValue = 9.99f; break;
				case 4: tValue = 24.99f; break;
				case 5: tValue = 49.99f; break;
			}
		}
		else if(pCashType == 1)
		{
			switch(pCashItem)
			{
				case 0: tValue = 1.99f; break;
				case 1: tValue = 2.99f; break;
				case 2: tValue = 4.99f; break;
				case 3: tValue = 9.99f; break;
				case 4: tValue = 24.99f; break;
				case 5: tValue = 49.99f; break;
			}
		}
		
		return tValue;
	}
} 
