// Stand-in for Prime31's GoogleIABManager: the billing events the game subscribes to, raised by the GoogleIAB stand-in.
// Engine.Reset drops the subscriptions, as a new app process starts without them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	static GoogleIABManager()
	{
		Engine.Resetting += delegate
		{
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
		};
	}

	internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if(queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void purchaseSucceeded(GooglePurchase purchase)
	{
		if(purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void purchaseFailed(string error)
	{
		if(purchaseFailedEvent != null)
			purchaseFailedEvent(error);
	}
}
