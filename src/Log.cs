using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game message log. Every entry is kept and also printed through Debug.Log with its type.
/// Toggle shows or hides the log; showing it prints the entries so far.
/// </summary>
public class Log
{
	public enum EntryType
	{
		ReceiveMsg,
		SendMsg,
		Warning,
		Message
	}
	
	private static Log _instance = null;
	public static Log Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Log();
			}
			return _instance;
		}
	}
	
	private List<string> _entries = new List<string>(0);
	private bool _isShowing = false;
	
	public void Add(string pText)
	{
		Add(pText, EntryType.Message);
	}
	
	public void Add(string pText, EntryType pEntryType)
	{
		string entry = "[" + pEntryType.ToString() + "] " + pText;
		_entries.Add(entry);
		Debug.Log(entry);
	}
	
	public void Warning(string pText)
	{
		Add(pText, EntryType.Warning);
	}
	
	public void Toggle()
	{
		_isShowing = !_isShowing;
		if (_isShowing)
		{
			Debug.Log("Log shown (" + _entries.Count + " entries):\n" + string.Join("\n", _entries.ToArray()));
		}
		else
		{
			Debug.Log("Log hidden");
		}
	}
}
