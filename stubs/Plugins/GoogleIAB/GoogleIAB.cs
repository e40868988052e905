// Stand-in for Prime31's GoogleIAB (Google Play billing): answers unpaid, as Google's billing reports a purchase the user cancels;
// only a test's own testMarkNextPurchasePaid() lets the next purchase succeed (until Engine.Reset).
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	/// <summary>The failure text Google's billing gives when the buyer does not pay (IabResult of a cancelled purchase).</summary>
	const string UNPAID_MESSAGE = "User canceled. (response: -1005:User cancelled)";

	static bool _nextPurchasePaid;

	static GoogleIAB()
	{
		Engine.Resetting += delegate { _nextPurchasePaid = false; };
	}

	/// <summary>Test hook: the next purchaseProduct call succeeds with a GooglePurchase of its sku.</summary>
	public static void testMarkNextPurchasePaid()
	{
		_nextPurchasePaid = true;
	}

	public static void init(string publicKey)
	{
		Debug.Log("GoogleIAB: init");
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB: queryInventory " + skus.Length + " skus");
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach(string sku in skus)
			infos.Add(new GoogleSkuInfo(sku));
		PluginCallbacks.Later(() => GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), infos));
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		bool paid = _nextPurchasePaid;
		_nextPurchasePaid = false;
		Debug.Log("GoogleIAB: purchaseProduct " + sku + (paid ? " paid" : " unpaid"));
		if(paid)
			PluginCallbacks.Later(() => GoogleIABManager.purchaseSucceeded(new GooglePurchase(sku)));
		else
			PluginCallbacks.Later(() => GoogleIABManager.purchaseFailed(UNPAID_MESSAGE));
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("GoogleIAB: consumeProduct " + sku);
	}
}
