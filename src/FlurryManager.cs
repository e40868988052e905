/*
 * Holds the analytics event names as public static strings, starts and ends a Flurry session
 * through the Prime31 FlurryAndroid plugin, and sends named events with LogEvent. It also receives
 * native callbacks, which arrive as SendMessage calls by method name, and re-raises each one as a
 * static C# event for any subscribers. Instance finds the single scene object on first use and
 * caches it. Initialize or StartSession keeps the object alive across scene loads and opens the
 * session, and EndSession closes it.
 */
using System;
using UnityEngine;
using Prime31;

/// <summary>
/// All events are fired as GameObject.SendMessage calls.
/// </summary>
public class FlurryManager : AbstractManager
{
    /// <summary>
    /// Static and never set in this class, so it stays false unless assigned somewhere else.
    /// </summary>
    public static bool USE_TEST_ADS;

    /// <summary>
    /// These are static but not readonly, so they can be reassigned before Initialize runs.
    /// Initialize passes only the Android key to the plugin.
    /// </summary>
    public static string FLURRY_IOS_KEY = "YOUR_FLURRY_IOS_API_KEY";
    public static string FLURRY_ANDROID_KEY = "YOUR_FLURRY_ANDROID_API_KEY";
    
    /// <summary>
    /// Callers pass these names to LogEvent as pEventName. They are mutable statics, so any
    /// reassignment changes the name logged from then on.
    /// </summary>
    public static string EVENT_START_TUTORIAL = "StartTutorial";
    public static string EVENT_START_ROUND_TUTORIAL = "StartRoundTutorial";
    public static string EVENT_FINISH_TUTORIAL = "FinishTutorial";
    public static string EVENT_FINISH_ROUND_TUTORIAL = "FinishRoundTutorial";
    public static string EVENT_COMPLETE_TUT_STEP = "CompleteTutorialStep";
    
    public static string EVENT_ATTRIBUTE_UPGRADED = "AttributeUpgraded";
    
    public static string EVENT_UNLOCK_LEVEL = "UnlockLevel";
    public static string EVENT_BATTLE_WON = "BattleWon";
    public static string EVENT_BATTLE_LOST = "BattleLost";
    public static string EVENT_STAR_POWER_USED = "StarPowerUsed";
    public static string EVENT_RECRUIT_MODEL = "RecruitCharacter";
    public static string EVENT_UNLOCK_MODEL = "UnlockCharacter";
    
    public static string EVENT_OUT_OF_ENERGY = "OutOfEnergy"; 
    public static string EVENT_UNDER_5000 = "Under5000SoftCash";
    public static string EVENT_OVER_15000 = "Over15000SoftCash";
    public static string EVENT_GEM_TO_CASH_SWAP = "HardToSoftCashSwap";
    
    public static string EVENT_ENERGY_ATTEMPT = "EnergyAttempt";
    
    /// <summary>
    /// Each numeric suffix matches the price in its trailing comment, for example 299 for 2.99. The
    /// matching Complete event further down has the same suffix, so an attempt and its completion
    /// can be paired by that suffix.
    /// </summary>
    public static string EVENT_CASH_ATTEMPT_299 = "SoftCashAttempt_299";           // USD -- 2.99
    public static string EVENT_CASH_ATTEMPT_499 = "SoftCashAttempt_499";           // USD -- 4.99
    public static string EVENT_CASH_ATTEMPT_999 = "SoftCashAttempt_999";           // USD -- 9.99
    public static string EVENT_CASH_ATTEMPT_1999 = "SoftCashAttempt_1999";         // USD -- 19.99
    public static string EVENT_CASH_ATTEMPT_4999 = "SoftCashAttempt_4999";         // USD -- 49.99
    public static string EVENT_CASH_ATTEMPT_9999 = "SoftCashAttempt_9999";         // USD -- 99.99
    
    /// <summary>
    /// These use the same six suffixes as the soft cash attempts.
    /// </summary>
    public static string EVENT_DIAMONDS_ATTEMPT_299 = "HardCashAttempt_299";
    public static string EVENT_DIAMONDS_ATTEMPT_499 = "HardCashAttempt_499";
    public static string EVENT_DIAMONDS_ATTEMPT_999 = "HardCashAttempt_999";
    public static string EVENT_DIAMONDS_ATTEMPT_1999 = "HardCashAttempt_1999";
    public static string EVENT_DIAMONDS_ATTEMPT_4999 = "HardCashAttempt_4999";
    public static string EVENT_DIAMONDS_ATTEMPT_9999 = "HardCashAttempt_9999";

    public static string EVENT_SABOTAGE_PURCHASE_ATTEMPT = "BoostPurchaseAttempt_";    // need to add boost type (ie tasered, cola, etc) on the end of this String
    public static string EVENT_SAB_BUNDLE_PURCHASE_ATTEMPT = "BoostBundlePurchaseAttempt_";
    
    /// <summary>
    /// Deal attempts have their own names, so they are logged apart from the plain cash attempts
    /// above.
    /// </summary>
    public static string EVENT_CASH_DEAL_ATTEMPT_299 = "CashDealAttempt_299";           // USD -- 2.99
    public static string EVENT_CASH_DEAL_ATTEMPT_499 = "CashDealAttempt_499";           // USD -- 4.99
    public static string EVENT_CASH_DEAL_ATTEMPT_999 = "CashDealAttempt_999";           // USD -- 9.99
    public static string EVENT_CASH_DEAL_ATTEMPT_1999 = "CashDealAttempt_1999";          // USD -- 19.99
    public static string EVENT_CASH_DEAL_ATTEMPT_4999 = "CashDealAttempt_4999";           // USD -- 49.99
    public static string EVENT_CASH_DEAL_ATTEMPT_9999 = "CashDealAttempt_9999";           // USD -- 99.99
    
    /// <summary>
    /// Use the same suffix set as the soft cash deal attempts.
    /// </summary>
    public static string EVENT_DIAMONDS_DEAL_ATTEMPT_299 = "HardCashDealAttempt_299";
    public static string EVENT_DIAMONDS_DEAL_ATTEMPT_499 = "HardCashDealAttempt_499";
    public static string EVENT_DIAMONDS_DEAL_ATTEMPT_999 = "HardCashDealAttempt_999";
    public static string EVENT_DIAMONDS_DEAL_ATTEMPT_1999 = "HardCashDealAttempt_1999";
    public static string EVENT_DIAMONDS_DEAL_ATTEMPT_4999 = "HardCashDealAttempt_4999";
    public static string EVENT_DIAMONDS_DEAL_ATTEMPT_9999 = "HardCashDealAttempt_9999";
    
    
    /// <summary>
    /// This is the completion event for EVENT_ENERGY_ATTEMPT.
    /// </summary>
    public static string EVENT_ENERGY_COMPLETE = "EnergyComplete";
    
    /// <summary>
    /// Completion counterparts of the SoftCashAttempt names, using the same price suffixes.
    /// </summary>
    public static string EVENT_CASH_COMPLETE_299 = "SoftCashComplete_299";           // USD -- 2.99
    public static string EVENT_CASH_COMPLETE_499 = "SoftCashComplete_499";           // USD -- 4.99
    public static string EVENT_CASH_COMPLETE_999 = "SoftCashComplete_999";           // USD -- 9.99
    public static string EVENT_CASH_COMPLETE_1999 = "SoftCashComplete_1999";         // USD -- 19.99
    public static string EVENT_CASH_COMPLETE_4999 = "SoftCashComplete_4999";         // USD -- 49.99
    public static string EVENT_CASH_COMPLETE_9999 = "SoftCashComplete_9999";         // USD -- 99.99
    
    /// <summary>
    /// Completion counterparts of the HardCashAttempt names.
    /// </summary>
    public static string EVENT_DIAMONDS_COMPLETE_299 = "HardCashComplete_299";
    public static string EVENT_DIAMONDS_COMPLETE_499 = "HardCashComplete_499";
    public static string EVENT_DIAMONDS_COMPLETE_999 = "HardCashComplete_999";
    public static string EVENT_DIAMONDS_COMPLETE_1999 = "HardCashComplete_1999";
    public static string EVENT_DIAMONDS_COMPLETE_4999 = "HardCashComplete_4999";
    public static string EVENT_DIAMONDS_COMPLETE_9999 = "HardCashComplete_9999";

    /// <summary>
    /// The attempt names use the prefix "Boost" and these completion names use "Sabotage". An
    /// attempt and its completion therefore cannot be matched by a shared prefix.
    /// </summary>
    public static string EVENT_SABOTAGE_PURCHASE_COMPLETE = "SabotagePurchaseComplete_";    // need to add boost type (ie tasered, cola, etc) on the end of this String
    public static string EVENT_SAB_BUNDLE_PURCHASE_COMPLETE = "SabotageBundlePurchaseComplete_";
    
    /// <summary>
    /// Completion counterparts of the CashDealAttempt names. Their prefix is "SoftCashDeal", not
    /// "CashDeal".
    /// </summary>
    public static string EVENT_CASH_DEAL_COMPLETE_299 = "SoftCashDealComplete_299";           // USD -- 2.99
    public static string EVENT_CASH_DEAL_COMPLETE_499 = "SoftCashDealComplete_499";           // USD -- 4.99
    public static string EVENT_CASH_DEAL_COMPLETE_999 = "SoftCashDealComplete_999";           // USD -- 9.99
    public static string EVENT_CASH_DEAL_COMPLETE_1999 = "SoftCashDealComplete_1999";          // USD -- 19.99
    public static string EVENT_CASH_DEAL_COMPLETE_4999 = "SoftCashDealComplete_4999";           // USD -- 49.99
    public static string EVENT_CASH_DEAL_COMPLETE_9999 = "SoftCashDealComplete_9999";           // USD -- 99.99
    
    /// <summary>
    /// Completion counterparts of the HardCashDealAttempt names.
    /// </summary>
    public static string EVENT_DIAMONDS_DEAL_COMPLETE_299 = "HardCashDealComplete_299";
    public static string EVENT_DIAMONDS_DEAL_COMPLETE_499 = "HardCashDealComplete_499";
    public static string EVENT_DIAMONDS_DEAL_COMPLETE_999 = "HardCashDealComplete_999";
    public static string EVENT_DIAMONDS_DEAL_COMPLETE_1999 = "HardCashDealComplete_1999";
    public static string EVENT_DIAMONDS_DEAL_COMPLETE_4999 = "HardCashDealComplete_4999";
    public static string EVENT_DIAMONDS_DEAL_COMPLETE_9999 = "HardCashDealComplete_9999";
    
    /// <summary>
    /// There is one video offer attempt name for each reward type: energy, hard cash and soft cash.
    /// </summary>
    public static string EVENT_VIDEO_OFFER_ATTEMPT_ENERGY = "VideoOfferAttempt_Energy";           
    public static string EVENT_VIDEO_OFFER_ATTEMPT_HARDCASH = "VideoOfferAttempt_HardCash"; 
    public static string EVENT_VIDEO_OFFER_ATTEMPT_SOFTCASH = "VideoOfferAttempt_SoftCash";
    
    /// <summary>
    /// Completion counterparts of the three video offer attempts.
    /// </summary>
    public static string EVENT_VIDEO_OFFER_COMPLETE_ENERGY = "VideoOfferComplete_Energy";          
    public static string EVENT_VIDEO_OFFER_COMPLETE_HARDCASH = "VideoOfferComplete_HardCash";
    public static string EVENT_VIDEO_OFFER_COMPLETE_SOFTCASH = "VideoOfferComplete_SoftCash";

    /// <summary>
    /// event that fires when the an FlurrySpace is exited
    /// </summary>
	public static event Action<string> spaceDidDismissEvent;
	
	
	/// <summary>
	/// event that fires when the app gets taken to the background because of a FlurrySpace opening
	/// </summary>
	public static event Action<string> spaceWillLeaveApplicationEvent;
	
	
	/// <summary>
	/// event that fires when a FlurrySpace fails to render
	/// </summary>
	public static event Action<string> spaceDidFailToRenderEvent;
	
	
	/// <summary>
	/// event that fires when an FlurrySpace fails to receive an ad
	/// </summary>
	public static event Action<string> spaceDidFailToReceiveAdEvent;
	
	
	/// <summary>
	/// event fires when an FlurrySpace receives an ad with status of SPACE_STATUS_READY
	/// </summary>
	public static event Action<string> spaceDidReceiveAdEvent;


	/// <summary>
	/// event fires when a currency value is updated
	/// </summary>
	public static event Action<string,float> onCurrencyValueUpdatedEvent;
	
	
	/// <summary>
	/// event fires when a currency value fails to update
	/// </summary>
	public static event Action<P31Error> onCurrencyValueFailedToUpdateEvent;
	
	
	/// <summary>
	/// event that fires when a rewarded video completes with SPACE_STATUS_COMPLETE
	/// </summary>
	public static event Action<string> videoDidFinishEvent;
	
	
    /// <summary>
    /// Caches the scene object that Instance finds, so the lookup is skipped once an object has
    /// been found.
    /// </summary>
    static FlurryManager _instance;
    
    /// <summary>
    /// Static instnace property of class for easier referencing.
    /// </summary>
    public static FlurryManager Instance
    {
        get
        {
            // The scene is searched only while nothing is cached. If no object exists, every
            // access searches again.
            if( _instance == null )
            {
                _instance = FindObjectOfType( typeof( FlurryManager ) ) as FlurryManager;
                if( _instance == null )
                {
                    // When no object is found, this only logs a message and Instance returns null.
                    // Callers must check the result before using it.
                    Debug.Log("Could not locate a FlurryManager object. You must have exactly one FlurryManager in the scene.");
                }
            }
            return _instance;
        }
    }


    /// <summary>
    /// Each callback handler has the same name as the native message it receives. Each one checks
    /// its event for null first, because raising an event with no subscribers would throw a
    /// NullReferenceException.
    /// </summary>
    void spaceDidDismiss( string space )
    {
		if( spaceDidDismissEvent != null )
		spaceDidDismissEvent( space );
    }
    
    
    /// <summary>
    /// Raises spaceWillLeaveApplicationEvent with the space name, if anything is subscribed.
    /// </summary>
    void spaceWillLeaveApplication( string space )
    {
		if( spaceWillLeaveApplicationEvent != null )
		spaceWillLeaveApplicationEvent( space );
    }


    /// <summary>
    /// Raises spaceDidFailToRenderEvent with the space name, if anything is subscribed.
    /// </summary>
    void spaceDidFailToRender( string space )
    {
		if( spaceDidFailToRenderEvent != null )
		spaceDidFailToRenderEvent( space );
    }
    
    
    /// <summary>
    /// Raises spaceDidFailToReceiveAdEvent with the space name, if anything is subscribed.
    /// </summary>
    void spaceDidFailToReceiveAd( string space )
    {
		if( spaceDidFailToReceiveAdEvent != null )
		spaceDidFailToReceiveAdEvent( space );
    }
    
    
    /// <summary>
    /// Raises spaceDidReceiveAdEvent with the space name, if anything is subscribed.
    /// </summary>
    void spaceDidReceiveAd( string space )
    {
		if( spaceDidReceiveAdEvent != null )
		spaceDidReceiveAdEvent( space );
    }
    
    
    /// <summary>
    /// Turns the JSON payload into a P31Error with P31Error.errorFromJson, then raises the event
    /// through the Prime31 fire extension instead of invoking it directly.
    /// </summary>
    void onCurrencyValueFailedToUpdate( string json )
    {
		if( onCurrencyValueFailedToUpdateEvent != null )
		onCurrencyValueFailedToUpdateEvent.fire( P31Error.errorFromJson( json ) );
    }


    /// <summary>
    /// Expects a payload of the form "name,value". For example, "gems,25" raises the event with
    /// ("gems", 25f).
    /// </summary>
    void onCurrencyValueUpdated( string response )
    {
		if( onCurrencyValueUpdatedEvent != null )
		{
			// If the text contains any other number of commas, the split does not give two parts
			// and the message is dropped. For example, "gems,1,5" splits into three parts and
			// raises nothing.
			var parts = response.Split( new char[]{ ',' } );
			// float.Parse uses the current culture and throws a FormatException if the second part
			// is not a number.
			if( parts.Length == 2 )
				onCurrencyValueUpdatedEvent( parts[0], float.Parse( parts[1] ) );
		}
    }
    
    
    /// <summary>
    /// Raises videoDidFinishEvent with the space name, if anything is subscribed.
    /// </summary>
    void videoDidFinish( string space )
    {
		if( videoDidFinishEvent != null )
		videoDidFinishEvent( space );
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this object through scene changes, so the cached Instance stays
    /// valid and SendMessage callbacks still find their handlers. The session is then started with
    /// the Android key, and plugin logging is switched on.
    /// </summary>
    public void Initialize()
    {
        DontDestroyOnLoad(gameObject);
       
        FlurryAndroid.onStartSession(FLURRY_ANDROID_KEY, false, true);
		FlurryAndroid.setLogEnabled(true);

    }
    /// <summary>
    /// Passes the name and the timed flag straight to the plugin. The name is usually one of the
    /// EVENT_ constants, or a prefix with a suffix appended.
    /// </summary>
    public void LogEvent(string pEventName,bool pIsTimed)
    {
		FlurryAndroid.logEvent(pEventName,pIsTimed);
    }
    public void StartSession()
    {
        // StartSession only calls Initialize. Calling both StartSession and Initialize therefore
        // runs the session start twice.
        Initialize();

    }
    public void EndSession()
    {
        // Ends the plugin session that Initialize opened.
        FlurryAndroid.onEndSession();
    }
}
