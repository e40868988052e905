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
		StartServer();
		Engine.LoadLevelHandler = Scenes.Build;
		Scenes.Build(Scenes.SPLASH);
	}

	public static void Stop()
	{
		GameServer.Stop();
	}

	/// <summary>The game-server stand-in on the port of PHPHandler.SERVER_URL, serving Assets/Server.</summary>
	public static void StartServer()
	{
		GameServer.Start(Path.Combine(Application.dataPath, "Server"), new Uri(PHPHandler.SERVER_URL).Port);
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
			Engine.Quit();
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
			else if(go.collider != null && !go.collider.enabled) output.WriteLine(arg + " is hidden or disabled");
			else { Tap(go); Engine.Step(Program.FRAME_TIME); }
			break;
		case "touch":
			string[] t = arg.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
			GameObject touched = t.Length > 0 ? GameObject.Find(t[0]) : null;
			if(touched == null) output.WriteLine("no active object named " + arg);
			else if(!Touch(touched, t.Length > 2 ? float.Parse(t[1], CultureInfo.InvariantCulture) : 0f, t.Length > 2 ? float.Parse(t[2], CultureInfo.InvariantCulture) : 0f))
				output.WriteLine(t[0] + " is not on screen");
			break;
		case "aim":
			string[] a = arg.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
			if(a.Length < 3 || !Aim(a[0], float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture), a.Length > 3 ? float.Parse(a[3], CultureInfo.InvariantCulture) : 1.5f))
				output.WriteLine("no hero " + (a.Length > 0 ? a[0] : string.Empty) + " to aim (aim HERO DX DY [HOLD])");
			break;
		case "clock":
			// Time passing while the game is closed: the synced clock moves on that many hours.
			NetSyncClock clock = GameManager.Instance.netSyncClock;
			clock.SetServerTime(clock.NowTime.AddHours(double.Parse(arg, CultureInfo.InvariantCulture)));
			output.WriteLine("clock " + GameManager.DateTimeToString(clock.NowTime) + " UTC");
			break;
		case "versions":
			// The editor's part: the exporter object holds the export list, the helper and the robot.
			GameObject exporter = new GameObject("AssetBundleExporter");
			exporter.AddComponent<ExportList>();
			AssetBundleExporterHelper helper = exporter.AddComponent<AssetBundleExporterHelper>();
			helper.Initialize();
			foreach(string table in NetworkUpdateManager.ASSET_VERSION_DATA_FILE_NAMES)
			{
				foreach(KeyValuePair<string, int> pair in helper.DownloadAssetVersions(table)) output.WriteLine(table + ": " + pair.Key + " " + pair.Value);
			}
			exporter.AddComponent<AssetBundleExporterRobot>().GetAssetVersions();
			Wait(1f);
			break;
		case "server":
			if(arg == "stop") GameServer.Stop();
			else if(arg == "start") StartServer();
			output.WriteLine("game server " + (GameServer.IsRunning ? "running on " + PHPHandler.SERVER_URL : "stopped"));
			break;
		default:
			output.WriteLine("commands: tap NAME | touch NAME [DX DY] | aim HERO DX DY [HOLD] | wait SECONDS | clock HOURS | print | versions | server stop|start | quit");
			break;
		}
		return true;
	}

	/// <summary>A tap as the player's finger gives it: NGUI's camera sends the press and click.</summary>
	public static void Tap(GameObject go)
	{
		UICamera.Tap(go);
	}

	/// <summary>A finger put on the screen where the camera that draws go (highest depth) shows it, moved dx, dy pixels
	/// over DRAG_FRAMES frames if asked, then lifted: for what the game reads from Input touches rather than NGUI,
	/// such as the map's cities and its drag.</summary>
	public static bool Touch(GameObject go, float dx = 0f, float dy = 0f)
	{
		Camera cam = null;
		foreach(Camera c in Camera.allCameras)
		{
			if((c.cullingMask & (1 << go.layer)) != 0 && (cam == null || c.depth > cam.depth)) cam = c;
		}
		if(cam == null) return false;
		Vector3 p = cam.WorldToScreenPoint(go.transform.position);
		if(p.z <= 0f || p.x < 0f || p.y < 0f || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height) return false;
		UnityEngine.Touch finger = new UnityEngine.Touch();
		finger.position = new Vector2(p.x, p.y);
		finger.phase = TouchPhase.Began;
		Input.SetTouches(finger);
		Engine.Step(Program.FRAME_TIME);
		for(int i = 1; i <= DRAG_FRAMES && (dx != 0f || dy != 0f); i++)
		{
			finger.deltaPosition = new Vector2(dx / DRAG_FRAMES, dy / DRAG_FRAMES);
			finger.position += finger.deltaPosition;
			finger.phase = TouchPhase.Moved;
			Input.SetTouches(finger);
			Engine.Step(Program.FRAME_TIME);
		}
		finger.deltaPosition = Vector2.zero;
		finger.phase = TouchPhase.Ended;
		Input.SetTouches(finger);
		Engine.Step(Program.FRAME_TIME);
		return true;
	}

	const int DRAG_FRAMES = 10;

	/// <summary>Aims a hero in battle as the finger does: put on the hero's drag handle, dragged dx, dy pixels
	/// (which moves the hero), held for hold seconds while the shot charges, then lifted, which fires.</summary>
	public static bool Aim(string hero, float dx, float dy, float hold)
	{
		GameRoundControl round = GameManager.Instance != null ? GameManager.Instance.currentRoundControl : null;
		if(round == null) return false;
		PlayerController player = null;
		foreach(PlayerController p in round.Players)
		{
			if(p != null && p.name.IndexOf(hero, StringComparison.OrdinalIgnoreCase) >= 0) player = p;
		}
		if(player == null || player.playerHandle == null) return false;
		Vector3 start = round.gameWorldCam.WorldToScreenPoint(player.playerHandle.collider.bounds.center);
		UnityEngine.Touch finger = new UnityEngine.Touch();
		finger.position = new Vector2(start.x, start.y);
		finger.phase = TouchPhase.Began;
		Input.SetTouches(finger);
		Engine.Step(Program.FRAME_TIME);
		finger.position = new Vector2(start.x + dx, start.y + dy);
		finger.deltaPosition = new Vector2(dx, dy);
		finger.phase = TouchPhase.Moved;
		Input.SetTouches(finger);
		Wait(hold);
		finger.deltaPosition = Vector2.zero;
		finger.phase = TouchPhase.Ended;
		Input.SetTouches(finger);
		Engine.Step(Program.FRAME_TIME);
		return true;
	}

	/// <summary>The screen as text: the game's state line, then each panel, window and HUD with its labels,
	/// buttons (in brackets) and checkboxes.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		GameManager gm = GameManager.Instance;
		MetaMapInterface map = UnityEngine.Object.FindObjectOfType(typeof(MetaMapInterface)) as MetaMapInterface;
		if(gm != null)
		{
			sb.AppendLine("game: " + (gm.IsGameDataLoaded ? "data loaded" : "loading data") + "; clock " + GameManager.DateTimeToString(gm.netSyncClock.NowTime) + " UTC"
				+ (PHPConnectManager.Instance != null && PHPConnectManager.Instance.IsConnected ? "; connected" : "; not connected")
				+ (AudioManager.Instance.sourceAmbient != null && AudioManager.Instance.IsAmbiencePlaying ? "; music playing" : "; music stopped")
				+ (map != null ? "; map camera " + map.metaMapCam.transform.position : string.Empty));
		}
		MenuManager mm = MenuManager.Instance;
		if(mm == null || mm.uiPanelSpawnRoot == null)
		{
			sb.AppendLine("(no menu)");
			return sb.ToString();
		}
		foreach(Transform screen in mm.uiPanelSpawnRoot.transform)
		{
			if(!screen.gameObject.activeInHierarchy) continue;
			string kind = screen.gameObject == mm.curUIHUD ? "HUD" : screen.gameObject == mm.curUIWindow ? "window" : screen.gameObject == mm.curUIPanel ? "panel" : "overlay";
			sb.AppendLine("[" + screen.name + "] " + kind);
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
			if(label != null && label.enabled && !string.IsNullOrEmpty(label.text)) sb.AppendLine("  " + child.name + ": " + label.text.Replace("\n", " / "));
			UISlider slider = child.GetComponent<UISlider>();
			if(slider != null) sb.AppendLine("  " + child.name + ": " + Mathf.RoundToInt(slider.sliderValue * 100f) + "%");
			UICheckbox box = child.GetComponent<UICheckbox>();
			UIButtonMessageEx button = child.GetComponent<UIButtonMessageEx>();
			if(box != null) sb.AppendLine("  (" + child.name + ") " + (box.isChecked ? "on" : "off"));
			else if(button != null && button.enabled && button.IsEnabled && !string.IsNullOrEmpty(button.functionName)) sb.AppendLine("  (" + child.name + ")");
			Describe(child, sb);
		}
	}
}
