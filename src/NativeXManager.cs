using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#if UNITY_IPHONE
#endif

public class NativeXManager : MonoBehaviour 
{
	public static float MAX_VIDEOS_PER_SESSION = 3;
	public static float VIDEO_TIMEOUT_DELAY = 4;
	
	public static string IOS_APP_ID 	= "YOUR_NATIVEX_IOS_APP_ID";
	public static string ANDROID_APP_ID = "YOUR_NATIVEX_ANDROID_APP_ID";
	public static string NATIVE_X_PUBLISHER_ID = string.Empty;
	public static string NATIVE_X_APP_NAME = "Dragon Fighters 2";
	
	public static string NATIVE_X_URL = "http://api.w3i.com/PublicServices/MobileTrackingApiRestV1.svc/AppWasRunV2?AppId=YOUR_NATIVEX_APP_ID&iOSIDFA={IOSIDFA}";
	
	public static int VIDEO_OFFER_AMOUNT_ENERGY 	= 2;
	public static int VIDEO_OFFER_AMOUNT_HARDCASH 	= 2;
	public static int VIDEO_OFFER_AMOUNT_SOFTCASH 	= 2000;
	
	public bool 	_isInited;
	public bool 	_isVideoLoading;
	public float 	_vidsWatchedThisSession;
	public float 	_tmrVideoLoadTimeout;
	
	private NativeXAdPlacement _currentAd;
	private static NativeXManager _instance;
	
	private System.Action _onAdLoadFailCallback;
	
	public static event Action offerWallDidFailToInitializeEvent;
	public static event Action offerWallDidInitializeEvent;
	public static event Action offerWallWillRedirectUserToAppStoreEvent;
	public static event Action<bool> featuredOfferIsAvailableEvent;
	
	public static event Action<string> offerWallDidFailToRedeemGameBalancesEvent;
	public static event Action<List<object>> offerWallDidRedeemGameBalancesEvent;
	
		#region CALLBACKS
	private void OnSDKInitialization(bool success)
	{
		if(success)
		{
			Log.Instance.Add("NativeX Initialized");
			_isInited = true;
		}
		else
		{
			Log.Instance.Add("NativeX Initialization Error");
			_isInited = false;
		}
	}
	
	private void OnDidAdLoad(string pAdName)
	{
		Log.Instance.Add("Ad Loaded: " + pAdName);
		_isVideoLoading = false;
		
		if (_currentAd == null) return;
		
		if(pAdName == _currentAd.ToString())
		{
			NativeXCore.showAd(_currentAd);
			Log.Instance.Add("Showing Ad");
		}
		MenuManager.Instance.HideNativeLoadingSpinner();
	}
	
	private void OnNoAdLoaded(string pAdName)
	{
		_isVideoLoading = false;
		MenuManager.Instance.HideNativeLoadingSpinner();
	}
	
	private void OnActionCompleted(string pAdName)
	{
		if (_currentAd == null) return;
		
		Log.Instance.Add("Ad action has completed: " + pAdName);
		_currentAd = null;
	}
	
	public void OnBalanceTransferred(NativeXCurrencyData balance) 
	{
	    if (balance.balances.Count < 1)
		{
	        return;
		}

		Log.Instance.Add("Transferred: " + balance.balances[ 0 ].Amount + "  " + balance.balances[ 0 ].DisplayName);
		
		NativeXBalance val = balance.balances[0];
		switch(val.DisplayName)
		{
			case "Energy":		GameManager.Instance.AwardEnergy((int)val.Amount, true); 
								FlurryManager.Instance.LogEvent(FlurryManager.EVENT_VIDEO_OFFER_COMPLETE_ENERGY, false); 
								break;
			case "Gems": 		GameManager.Instance.AwardHardCash(((int)(val.Amount))); 
								FlurryManager.Instance.LogEvent(FlurryManager.EVENT_VIDEO_OFFER_COMPLETE_HARDCASH, false); 
								break;
			case "Gold": 		GameManager.Instance.AwardSoftCash(((int)(val.Amount))); 
								FlurryManager.Instance.LogEvent(FlurryManager.EVENT_VIDEO_OFFER_COMPLETE_SOFTCASH, false); 
								break;
		}
								
		_vidsWatchedThisSession++;
	}
	#endregion CALLBACKS
	#region ACCESSORS
	public static NativeXManager Instance 
	{
		get 
		{
			if(_instance == null)
			{
				_instance = (NativeXManager) FindObjectOfType(typeof(NativeXManager));
			 
				if(_instance == null)
				{
					Debug.Log("Could not locate a NativeXManager object. You must have exactly one NativeXManager in the scene.");
				}
			}
			return _instance;
		}
	}
	
	public bool CanWatchVideo
	{
		get{ return _isInited && _vidsWatchedThisSession < MAX_VIDEOS_PER_SESSION; }
	}
	#endregion ACCESSORS
	#region MAIN FUNCTIONS
	private void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
		_vidsWatchedThisSession = 0;
	}
	
	public void Initialize()
	{
		Log.Instance.Add("Going to init NativeX");
		
		NativeXAndroid android = new NativeXAndroid(ANDROID_APP_ID, string.Empty);
		NativeXiOS iOS = new NativeXiOS(IOS_APP_ID, string.Empty);
		
		NativeXCore.initialization(android, iOS);
		
		Log.Instance.Add("Initing NativeX");
	}
    
	private void OnEnable() 
	{
		NativeXHandler.e_didSDKinitialize += OnSDKInitialization;
		NativeXHandler.e_didAdLoad += OnDidAdLoad;
		NativeXHandler.e_noAdLoaded += OnNoAdLoaded;
		NativeXHandler.e_actionCompleted += OnActionCompleted;
		NativeXHandler.e_balanceTransfered += OnBalanceTransferred;
	}
	
	private void OnDisable() 
	{
		NativeXHandler.e_didSDKinitialize -= OnSDKInitialization;
		NativeXHandler.e_didAdLoad -= OnDidAdLoad;
		NativeXHandler.e_noAdLoaded -= OnNoAdLoaded;
		NativeXHandler.e_actionCompleted -= OnActionCompleted;
		NativeXHandler.e_balanceTransfered -= OnBalanceTransferred;
	}
	
	public void ResetVideoCounter()
	{
		_vidsWatchedThisSession = 0;
	}
	
	public void RegisterActionCompleteCallback(Action<NativeXCurrencyData> pSuccessCallback, Action<string> pAdLoadFailCallback, Action<string> pAdCompleteCallback)
	{
		NativeXHandler.e_balanceTransfered  += pSuccessCallback;
		NativeXHandler.e_noAdLoaded  		+= pAdLoadFailCallback;
		NativeXHandler.e_actionCompleted 	+= pAdCompleteCallback;
	}
	
	public void UnregisterActionCompleteCallback(Action<NativeXCurrencyData> pSuccessCallback, Action<string> pAdLoadFailCallback, Action<string> pAdCompleteCallback)
	{
		NativeXHandler.e_balanceTransfered  -= pSuccessCallback;
		NativeXHandler.e_noAdLoaded  		-= pAdLoadFailCallback;
		NativeXHandler.e_actionCompleted 	-= pAdCompleteCallback;
	}
	
	public void ShowVideoForEnergy()
	{
		_currentAd = NativeXAdPlacement.WATCH_VID_FOR_ENERGY;
		_ShowVideo();
	}
	
	public void ShowVideoForSoftCash()
	{
		_currentAd = NativeXAdPlacement.WATCH_VID_FOR_CASH;
		_ShowVideo();
	}
	
	public void ShowVideoForHardCash()
	{
		_currentAd = NativeXAdPlacement.WATCH_VID_FOR_DIAMONDS;
		_ShowVideo();
	}
	
	public void CancelVideo()
	{
		if(_currentAd != null)
		{
			NativeXCore.dismissAd(_currentAd);
			NativeXHandler.CancelVideo();
		}
		_isVideoLoading = false;
		MenuManager.Instance.HideNativeLoadingSpinner();
	}
	
	private void _ShowVideo()
	{
		NativeXCore.fetchAd(_currentAd);
		
		MenuManager.Instance.DisplayNativeLoadingSpinner();
		
		_isVideoLoading = true;
		_RunVideoLoadTimeOut();
	}
	#endregion MAIN FUNCTIONS
	#region SPECIAL FUNCTIONS
	private void _RunVideoLoadTimeOut()
	{
		StartCoroutine("__RunVideoLoadTimeout");
	}
	
	private IEnumerator __RunVideoLoadTimeout()
	{
		_tmrVideoLoadTimeout = VIDEO_TIMEOUT_DELAY;
		
		
		bool reachedTimeout = false;
		
		while(_isVideoLoading && !reachedTimeout)
		{
			
			_tmrVideoLoadTimeout -= Time.deltaTime;
			
			if(_tmrVideoLoadTimeout <= 0)
			{
				CancelVideo();
				MenuManager.Instance.DisplayNoVideosAvailableWindow();
				
				reachedTimeout = true;
				Log.Instance.Add("Video Load Timeout Reached, Canceling Video Ad");
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
	#endregion SPECIAL FUNCTIONS
}
