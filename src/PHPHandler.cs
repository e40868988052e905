using UnityEngine;
using System.Collections;

/// <summary>
/// The game's own HTTP client of its PHP server. Connect asks the connect page and passes its
/// answer on; Request posts a form, with the action added as a field, and hands the reply text to
/// the callback ("" when the request failed).
/// </summary>
public class PHPHandler : MonoBehaviour
{
	public delegate void Callback(string pData);
	
	public enum Action
	{
		RequestUTCNowTime,
		RequestVersionCode
	}
	
	/// <summary>
	/// Base URL of the game server, ending in '/'. The environment variable GAME_SERVER_URL
	/// overrides the default when the class is first used.
	/// </summary>
	public static string SERVER_URL = ReadServerURL();
	public static string CONNECT_PAGE = "connect.php";
	public static string REQUEST_PAGE = "request.php";
	public static string ACTION_FIELD = "action";
	
	public event Callback onConnectCallback;
	public event Callback onConnectErrorCallback;
	
	private static string ReadServerURL()
	{
		string url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if(string.IsNullOrEmpty(url))
		{
			url = "http://127.0.0.1:8642/";
		}
		return url.EndsWith("/") ? url : url + "/";
	}
	
	public void Initialize()
	{
		Debug.Log("PHPHandler: game server " + SERVER_URL);
	}
	
	public void Connect()
	{
		StartCoroutine(__Connect());
	}
	
	public void Request(WWWForm pForm, Action pAction, Callback pCallback)
	{
		pForm.AddField(ACTION_FIELD, pAction.ToString());
		StartCoroutine(__Request(pForm, pCallback));
	}
	
	private IEnumerator __Connect()
	{
		string url = SERVER_URL + CONNECT_PAGE;
		WWW www = new WWW(url);
		yield return www;
		
		string error = www.error;
		string text = string.IsNullOrEmpty(error) ? www.text.Trim() : string.Empty;
		www.Dispose();
		
		if(!string.IsNullOrEmpty(error))
		{
			Debug.Log("PHPHandler: connect to " + url + " failed: " + error);
			if(onConnectErrorCallback != null)
			{
				onConnectErrorCallback(error);
			}
		}
		else if(onConnectCallback != null)
		{
			onConnectCallback(text);
		}
	}
	
	private IEnumerator __Request(WWWForm pForm, Callback pCallback)
	{
		string url = SERVER_URL + REQUEST_PAGE;
		WWW www = new WWW(url, pForm);
		yield return www;
		
		string reply = string.Empty;
		if(string.IsNullOrEmpty(www.error))
		{
			reply = www.text;
		}
		else
		{
			Debug.Log("PHPHandler: request to " + url + " failed: " + www.error);
		}
		www.Dispose();
		
		if(pCallback != null)
		{
			pCallback(reply);
		}
	}
}
