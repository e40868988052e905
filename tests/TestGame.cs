// Starts the game as the example does, on a save folder of its own, and steps frames for the tests.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
	public static string SaveFolder = Path.Combine(Path.GetTempPath(), "dragon-defence-tests-" + Environment.ProcessId);

	/// <summary>Starts the game and runs frames until the game data is loaded.</summary>
	public static GameManager Start(bool newSave = true)
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		UnityEngine.Random.seed = 7;	// the same dragons' moves on every run
		Application.dataPath = AssetsFolder();
		Host.SaveFolder = SaveFolder;
		Host.Start(newSave);
		Assert.True(RunUntil(() => GameManager.Instance != null && GameManager.Instance.IsGameDataLoaded, 30f), "game data did not load");
		return GameManager.Instance;
	}

	private static string AssetsFolder([CallerFilePath] string pThisFile = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(pThisFile), "..", "Assets"));
	}

	/// <summary>A tap on the active object of that name, as the example's tap command gives it, then a frame.</summary>
	public static void Tap(string pName)
	{
		GameObject go = GameObject.Find(pName);
		Assert.True(go != null, "no active object named " + pName);
		Assert.True(go.collider == null || go.collider.enabled, pName + " is hidden or disabled");
		Host.Tap(go);
		Engine.Step(Program.FRAME_TIME);
	}

	public static T Find<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
	}

	public static bool Shown(string pName)
	{
		return GameObject.Find(pName) != null;
	}

	/// <summary>What the action prints on the console.</summary>
	public static string Printed(Action pAction)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { pAction(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	/// <summary>Steps frames until the condition holds or the game time runs out.</summary>
	public static bool RunUntil(Func<bool> condition, float seconds)
	{
		for(float t = 0f; t < seconds; t += Program.FRAME_TIME)
		{
			if(condition()) return true;
			Engine.Step(Program.FRAME_TIME);
		}
		return condition();
	}
}
