// Stand-in for NativeX's NativeXHandler: the SDK events the game subscribes to, raised by the NativeXCore stand-in.
using System;
using UnityEngine;

public class NativeXHandler
{
	public static event Action<bool> e_didSDKinitialize;
	public static event Action<string> e_didAdLoad;
	public static event Action<string> e_noAdLoaded;
	public static event Action<string> e_actionCompleted;
	public static event Action<NativeXCurrencyData> e_balanceTransfered;

	public static void CancelVideo()
	{
		Debug.Log("NativeX: CancelVideo");
	}

	internal static void didSDKinitialize(bool success)
	{
		if(e_didSDKinitialize != null)
			e_didSDKinitialize(success);
	}

	internal static void didAdLoad(string placement)
	{
		if(e_didAdLoad != null)
			e_didAdLoad(placement);
	}

	internal static void noAdLoaded(string placement)
	{
		if(e_noAdLoaded != null)
			e_noAdLoaded(placement);
	}

	internal static void actionCompleted(string placement)
	{
		if(e_actionCompleted != null)
			e_actionCompleted(placement);
	}

	internal static void balanceTransfered(NativeXCurrencyData data)
	{
		if(e_balanceTransfered != null)
			e_balanceTransfered(data);
	}
}
