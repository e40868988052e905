// Stand-in for the native side of the plugins (Prime31, NativeX): answers reach the game on a later frame, run by a hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
	class Pending
	{
		public int frame;
		public Action action;
	}

	static PluginCallbacks _driver;
	static List<Pending> _pending = new List<Pending>();

	/// <summary>Runs the action on the next frame.</summary>
	internal static void Later(Action pAction)
	{
		if(_driver == null)
		{
			_pending.Clear();
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			_driver = go.AddComponent<PluginCallbacks>();
		}
		Pending p = new Pending();
		p.frame = Time.frameCount;
		p.action = pAction;
		_pending.Add(p);
	}

	void Update()
	{
		List<Pending> due = _pending.FindAll(p => p.frame < Time.frameCount);
		_pending.RemoveAll(p => p.frame < Time.frameCount);
		foreach(Pending p in due)
			p.action();
	}
}
