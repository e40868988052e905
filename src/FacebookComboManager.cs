using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class FacebookComboManager : MonoBehaviour
{
	private static FacebookComboManager _instance = null;

	public static FacebookComboManager Instance
	{
		get
		{
			// Unity's null check also treats a destroyed instance as null, so a fresh scene lookup
			// runs again.
			if (_instance == null)
			{
				_instance = (FacebookComboManager)FindObjectOfType(typeof(FacebookComboManager));

				// Only a log line is written here; callers get null back when the scene has no
				// such object.
				if (_instance == null)
				{
					Debug.Log("Could not locate a FacebookComboManager object. You must have exactly one FacebookComboManager in the scene.");
				}
			}

			return _instance;
		}
	}

	public void Initialize()
	{
		// These lambdas on static events cannot be removed, so each call to Initialize adds
		// another pair of log handlers.
		FacebookManager.sessionOpenedEvent += () =>
		{
			Log.Instance.Add("----------------> Facebook session opened");
		};

		FacebookManager.loginFailedEvent += (pError) =>
		{
			Log.Instance.Add("----------------> Facebook Session failed: " + pError.ToString());
		};


		// The handlers are attached first so that a session event raised during init is not
		// missed.
		FacebookAndroid.init(true);
	}


	// use this method to get the URL that launched the app
	public string GetAppLaunchURL()
	{
		return FacebookAndroid.getAppLaunchUrl();
	}


	// begins the Facebook session by displaying the login dialog
	public void Login()
	{
		// An empty array asks for login without any extra read permissions.
		LoginWithReadPermissions(new string[0]);
	}

	// begin login request
	public void LoginWithReadPermissions( string [] pPermissions )
	{
		FacebookAndroid.loginWithReadPermissions(pPermissions);
	}


	// ask for read permissions
	public void ReauthorizeWithReadPermissions( string [] pPermissions )
	{
		FacebookAndroid.reauthorizeWithReadPermissions(pPermissions);
	}


	// asks for publish permissions
	public void ReauthorizeWithPublishPermissions( string[] pPermissions, FacebookSessionDefaultAudience pDefaultAudience )
	{
		FacebookAndroid.reauthorizeWithPublishPermissions(pPermissions, pDefaultAudience);
	}


	public bool IsSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}


	public string GetAccessToken()
	{
		return FacebookAndroid.getAccessToken();
	}


	public List<object> GetSessionPermissions()
	{
		return FacebookAndroid.getSessionPermissions();
	}


	// logs out the user of the app
	public void Logout()
	{
		FacebookAndroid.logout();
	}


	// generic method to show any new or old dialog.
	// call after calling init
	// Required params:
	//  - pDialogType: will be passed directly to the dialog web url
	//  - pOptions: all the optional params you want to pass to the dialog in a Dictionary
	public void ShowDialog( string pDialogType, Dictionary<string,string> pOptions )
	{
		FacebookAndroid.showDialog(pDialogType, pOptions);
	}


	// show the Facebook Share Dialog
	// Available Share Dialog params include:
	//  - link: the link to share
	//  - name: the name of the link
	//  - caption: the caption of the link
	//  - description: the description of the link
	//  - picture: the picture associated with the link
	public void ShowFacebookShareDialog( Dictionary<string,object> pParameters )
	{
		FacebookAndroid.showFacebookShareDialog(pParameters);
	}


	// sets the current app version
	public void SetAppVersion( string pVersion )
	{
		FacebookAndroid.setAppVersion(pVersion);
	}



	/// App Events
	public void LogEvent( string pEventName, Dictionary<string,object> pParameters = null )
	{
		FacebookAndroid.logEvent(pEventName,pParameters);
	}


	/// <summary>
	/// Same as the other overload but also passes a value to sum; pParameters may stay null.
	/// </summary>
	public void LogEvent( string pEventName, double pValueToSum, Dictionary<string,object> pParameters = null )
	{
		FacebookAndroid.logEvent(pEventName, pValueToSum, pParameters);
	}
}
