using UnityEngine;

public class EtceteraComboManager : MonoBehaviour {
	public static string GAME_TRIVE_IOS_APP_ID = "YOUR_GAMETHRIVE_APP_ID";

	#region Singleton

	private static EtceteraComboManager _instance = null;

	// Gets the singleton for this class. Does a find in the scene if necessary.
	public static EtceteraComboManager Instance {
		// Searches the scene only while nothing is cached. If nothing is found it logs and returns
		// null, and the next call searches again.
		get {
			// Check if the instance has not been found yet.
			if(_instance == null) {
				// Try to find the EtceteraComboManager in the scene.
				_instance = GameObject.FindObjectOfType(typeof(EtceteraComboManager)) as EtceteraComboManager;
				
				// Check to see if the instance could not be found in the scene.
				if(_instance == null) {
					// Log an error.
					Debug.Log("Could not locate a EtceteraComboManager object. You must have exactly one EtceteraComboManager in the scene.");
				}
			}
			
			// Return the singleton EtceteraComboManager object.
			return _instance;
		}
	}

	#endregion

   

	public void OnRemoteNotificationRegisterSuccess( string pDeviceToken )
	{
	}


	/// <summary>
	/// Only logs the request's text form.
	/// </summary>
	public void OnGameThriveDeviceRegisterSuccess( WWW pWWW )
	{
        Log.Instance.Add("----------------Device Registered Successfully: " + pWWW.ToString());
	}


	/// <summary>
	/// Records that a notification arrived; the dictionary's contents are not read.
	/// </summary>
	public void OnRemoteNotificationReceived( System.Collections.IDictionary pDictionary )
	{
        Log.Instance.Add("---------------Remote Notification Received");
	}

	public void Initialize(){}
}
