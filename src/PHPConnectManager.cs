/*
 * Holds the connection to a PHP backend through a PHPHandler and checks each reply against a
 * one-use ID sent with its request. Initialize must run first: it sets the singleton, makes the ID
 * list and hooks the connect callbacks. Connect then asks the handler to connect, and a Success
 * reply sends the version code and UTC time requests. Each Put method parses a reply of the form
 * ID, ';', value, drops it unless the ID was issued and not yet used, and passes the value, or
 * Fail, to its callback.
 */
using UnityEngine;
using System.Text;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

public class PHPConnectManager : MonoBehaviour 
{
	public static string 	ARRAY_DELIMITER = ";";
	public static string 	ARRAY_VALUE_DELIMITER = ":";
	public static string 	ARRAY_QUANTITY_DELIMITER = "-";

	public static int INT_MAX = int.MaxValue;
	
	public PHPHandler 	php;
	
	public bool 		errorReadingStream;
	public bool 		_isInited;
	public bool 		_isConnected;
	
	/// <summary>
	/// Holds IDs issued by GetNewConnectID and not yet matched by a reply. Initialize replaces the
	/// list, so IDs issued earlier are forgotten.
	/// </summary>
	public List<int>	_connectionIDList;
	
	public PHPHandler.Callback	onUTCNowReceive;
	public PHPHandler.Callback	onVersionCodeReceive;
	
	public Action<string, string>	onAssetVersionCodeReceive;
	
	private static PHPConnectManager	_instance;
	
	private static RNGCryptoServiceProvider	_connectIDGenerator = new RNGCryptoServiceProvider();
	
	public static PHPConnectManager Instance 
	{
		get 
		{
			if(_instance == null)
			{
				_instance =  FindObjectOfType(typeof(PHPConnectManager)) as PHPConnectManager;
			 
				if(_instance == null)
				{
					Debug.Log("Could not locate a PHPConnectManager object. You must have exactly one PHPConnectManager in the scene.");
				}
			}
			return _instance;
		}
	}
	
	public bool IsInited { get{ return _isInited; } }
	public bool IsConnected { get{ return _isConnected; } }
	
	public void OnConnectEvent(string pDataString)
	{
		Handheld.StopActivityIndicator();
		if(pDataString == "Success")
		{
			_isConnected = true;
			MenuManager.Instance.HideReconnectWindow();
			// The version code is requested before the UTC time, and each request gets its own ID.
			SendRequest_GetVersionCode();
			SendRequest_GetUTCNow();
		}
		else
		{
			_isConnected = false;
		}
		// This is set on any connect reply, success or not, so IsInited means a reply came, not
		// that the link is up. OnConnectError leaves it unchanged.
		_isInited = true;
	}
	
	public void OnConnectError(string pErrorString)
	{
		_isConnected = false;
		MenuManager.Instance.DisplayReconnectWindow();
	}
	
	public void Initialize()
	{
		_instance = this;
		DontDestroyOnLoad(this.gameObject);
		_connectionIDList = new List<int>(5);
		
		_isInited = false;
		
		php.Initialize();
		
		php.onConnectCallback += OnConnectEvent;
		php.onConnectErrorCallback += OnConnectError;
	}
	
	public void Connect()
	{
		_isConnected = false;
		php.Connect();
	}
	
	private int GetNewConnectID()
	{
		byte[] tRandomBytes = new byte[4];
		_connectIDGenerator.GetBytes(tRandomBytes);
		// Masking with int.MaxValue clears the sign bit, so IDs range from 0 to 2147483647. Bytes
		// that read as -5 give 2147483643.
		int tConnectID = BitConverter.ToInt32(tRandomBytes, 0) & INT_MAX;
		
		_connectionIDList.Add(tConnectID);
		return tConnectID;
	}
	
	private bool UseConnectID(int pConnectID)
	{
		// Only the first match is removed, so an ID is accepted once for each time it was issued.
		int foundIndex = _connectionIDList.FindIndex(delegate(int element){ return element == pConnectID; });
		if(foundIndex > -1)
		{
			_connectionIDList.RemoveAt(foundIndex);
			return true;
		}
		Log.Instance.Add("Invalid ConnectID, Hacker Suspected!!");
		return false;
	}
	
	/// <summary>
	/// An empty reply, or one whose first field is no connect ID number (such as an error text),
	/// counts as a failure. The flag errorReadingStream is set and is never reset here.
	/// </summary>
	public bool CheckIncomingData(string pData)
	{
		int connectID;
		// Only the text before the first ';' must parse. For "42;x" that is 42, while "Error;x"
		// fails.
		if(pData.ToString() == String.Empty || !Int32.TryParse(pData.Split(ARRAY_DELIMITER.ToCharArray())[0], out connectID))
        {
            Log.Instance.Warning("Error trying to read incoming data from stream.");
            errorReadingStream = true;
            return false;
        }
		return true;
	}
	
	public void CleanUp()
	{}
	
	/// <summary>
	/// Expects "connectID;time". Replies with a number but no second field, or with an unissued ID,
	/// are dropped without a callback.
	/// </summary>
	public void PutUTCNow(string pData)
    {
		if(!CheckIncomingData(pData))
		{
			if(onUTCNowReceive != null) 
			{ 
				onUTCNowReceive.Invoke("Fail");
			}
			return;
		}
		
		string[] allData = pData.Split(ARRAY_DELIMITER.ToCharArray());
		if(allData.Length > 1)
        {
			int connectID 			= Int32.Parse(allData[0]);
			string stringUTCNowTime = allData[1];
			
			if(UseConnectID(connectID))
			{
				if(onUTCNowReceive != null) 
				{ 
					onUTCNowReceive.Invoke(stringUTCNowTime);
				}
			}
		}
	}
	
	public void PutVersionCode(string pData)
    {
		if(!CheckIncomingData(pData))
		{
			if(onVersionCodeReceive != null) 
			{ 
				onVersionCodeReceive.Invoke("Fail");
			}
			return;
		}
		
		
		string[] allData = pData.Split(ARRAY_DELIMITER.ToCharArray());
		if(allData.Length > 1)
        {
			int connectID 			= Int32.Parse(allData[0]);
			string versionCode = allData[1];
			
			if(UseConnectID(connectID))
			{
				Log.Instance.Add("Receive Version Code: " + versionCode + ", Length: " + versionCode.Length / 2f, Log.EntryType.ReceiveMsg);
				
				if(onVersionCodeReceive != null) 
				{ 
					onVersionCodeReceive.Invoke(versionCode);
				}
			}
		}
	}
	
	public void PutAssetBundleVersionCode_Dependencies(string pData)
    {
		if(!CheckIncomingData(pData))
		{
			if(onAssetVersionCodeReceive != null) 
			{ 
				// Asset callbacks get the bundle name as the first argument, here Dependencies.
				onAssetVersionCodeReceive("Dependencies", "Fail");
			}
			return;
		}
		
		string[] allData = pData.Split(ARRAY_DELIMITER.ToCharArray());
		if(allData.Length > 1)
        {
			int connectID 				= Int32.Parse(allData[0]);
			string dependencyVersionCode 	= allData[1];
			
			if(UseConnectID(connectID))
			{
				Log.Instance.Add("Receive Dependencies AssetBundle Version Code.", Log.EntryType.ReceiveMsg);
				
				if(onAssetVersionCodeReceive != null) 
				{ 
					onAssetVersionCodeReceive("Dependencies", dependencyVersionCode);
				}
			}
		}
	}
	
	public void SendRequest_GetUTCNow()
	{
		if(!_isConnected)
		{
			// No ID is issued when not connected, so the list does not grow for requests that
			// never go out.
			return;
		}
		
		int connectID = GetNewConnectID();
		
		WWWForm form = new WWWForm();
		form.AddField("connect_id",Convert.ToString(connectID));
		php.Request(form, PHPHandler.Action.RequestUTCNowTime, PutUTCNow);
	}
	
	public void SendRequest_GetVersionCode()
	{
		if(!_isConnected)
		{
			return;
		}
		
		Log.Instance.Add("Sending Version Code Request.", Log.EntryType.SendMsg);
		
		int connectID = GetNewConnectID();
		
		WWWForm form = new WWWForm();
		form.AddField("connect_id",Convert.ToString(connectID));
		php.Request(form, PHPHandler.Action.RequestVersionCode, PutVersionCode);
	}
}
