// Stand-in for NativeX's NativeXCore (video ads): no ad is ever available unless a test's own testProvideVideo() call provides one (until Engine.Reset).
using UnityEngine;

public class NativeXCore
{
	static NativeXBalance _video;

	static NativeXCore()
	{
		Engine.Resetting += delegate { _video = null; };
	}

	/// <summary>Test hook: makes one video available; watching it transfers amount of displayName (e.g. "Energy", "Gems", "Gold").</summary>
	public static void testProvideVideo(int amount, string displayName)
	{
		_video = new NativeXBalance(amount, displayName);
	}

	public static void initialization(NativeXAndroid android, NativeXiOS iOS)
	{
		Debug.Log("NativeX: initialization " + android.appId);
		PluginCallbacks.Later(() => NativeXHandler.didSDKinitialize(true));
	}

	public static void fetchAd(NativeXAdPlacement placement)
	{
		string name = placement.ToString();
		bool available = _video != null;
		Debug.Log("NativeX: fetchAd " + name + (available ? "" : ", no ad available"));
		if(available)
			PluginCallbacks.Later(() => NativeXHandler.didAdLoad(name));
		else
			PluginCallbacks.Later(() => NativeXHandler.noAdLoaded(name));
	}

	public static void showAd(NativeXAdPlacement placement)
	{
		string name = placement.ToString();
		NativeXBalance video = _video;
		_video = null;
		Debug.Log("NativeX: showAd " + name + (video != null ? "" : ", no ad available"));
		if(video == null)
			return;
		PluginCallbacks.Later(() =>
		{
			NativeXHandler.actionCompleted(name);
			NativeXHandler.balanceTransfered(new NativeXCurrencyData(video));
		});
	}

	public static void dismissAd(NativeXAdPlacement placement)
	{
		Debug.Log("NativeX: dismissAd " + placement);
	}
}
