// The host's part of the engine: scenes built in code, frames stepped, commands typed on stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	public static string SaveFolder = Path.Combine(Path.GetTempPath(), "dragon-defence-save");

	public static void Start(bool newSave)
	{
		if(newSave && Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
		Directory.CreateDirectory(SaveFolder);
		Application.persistentDataPath = SaveFolder;
		GameServer.Start(Path.Combine(Application.dataPath, "Server"), new Uri(PHPHandler.SERVER_URL).Port);
		Engine.LoadLevelHandler = Scenes.Build;
		Scenes.Build(Scenes.SPLASH);
	}

	public static void Stop()
	{
		GameServer.Stop();
	}

	public static void Wait(float seconds)
	{
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Program.FRAME_TIME));
		for(int i = 0; i < frames; i++) Engine.Step(Program.FRAME_TIME);
	}

	/// <summary>Runs one command line; false on quit.</summary>
	public static bool Command(string line, TextWriter output)
	{
		line = line.Trim();
		if(line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split(new char[] {' '}, 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		output.WriteLine("> " + line);
		switch(words[0])
		{
		case "quit":
			return false;
		case "wait":
			Wait(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "print":
			output.Write(Screen());
			break;
		case "tap":
			GameObject go = GameObject.Find(arg);
			if(go == null) output.WriteLine("no active object named " + arg);
			else { Tap(go); Engine.Step(Program.FRAME_TIME); }
			break;
		default:
			output.WriteLine("commands: tap NAME | wait SECONDS | print | quit");
			break;
		}
		return true;
	}

	/// <summary>A tap as the player's finger gives it: NGUI's camera sends the press and click.</summary>
	public static void Tap(GameObject go)
	{
		UICamera.Tap(go);
	}

	/// <summary>The screen as text: each panel, window and HUD with its labels and buttons.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		MenuManager mm = MenuManager.Instance;
		if(mm == null || mm.uiPanelSpawnRoot == null)
		{
			sb.AppendLine("(no menu)");
			return sb.ToString();
		}
		foreach(Transform screen in mm.uiPanelSpawnRoot.transform)
		{
			if(!screen.gameObject.activeInHierarchy) continue;
			sb.AppendLine("[" + screen.name + "]");
			Describe(screen, sb);
		}
		return sb.ToString();
	}

	private static void Describe(Transform t, StringBuilder sb)
	{
		foreach(Transform child in t)
		{
			if(!child.gameObject.activeInHierarchy) continue;
			UILabel label = child.GetComponent<UILabel>();
			if(label != null && !string.IsNullOrEmpty(label.text)) sb.AppendLine("  " + child.name + ": " + label.text.Replace("\n", " / "));
			UIButtonMessageEx button = child.GetComponent<UIButtonMessageEx>();
			if(button != null && button.enabled && button.IsEnabled && !string.IsNullOrEmpty(button.functionName)) sb.AppendLine("  (" + child.name + ")");
			UICheckbox box = child.GetComponent<UICheckbox>();
			if(box != null) sb.AppendLine("  (" + child.name + ") " + (box.isChecked ? "on" : "off"));
			Describe(child, sb);
		}
	}
}
