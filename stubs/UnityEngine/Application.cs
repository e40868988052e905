// Stand-in for UnityEngine.Application (Unity 4 engine): paths set by the host (defaults: this checkout's Assets folder, a temp folder), Android player, LoadLevel via Engine.LoadLevelHandler.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		static string _dataPath;
		static string _streamingAssetsPath;
		static string _persistentDataPath;
		static string _createdPath;

		/// <summary>The checkout's Assets folder, found by walking up from the current directory or the program's folder.</summary>
		public static string dataPath
		{
			get
			{
				if(_dataPath == null) _dataPath = FindAssetsFolder();
				return _dataPath;
			}
			set { _dataPath = value; }
		}

		/// <summary>dataPath/StreamingAssets as a file:// URL unless set: on the Android player it is a URL (jar:file://...) that WWW reads.</summary>
		public static string streamingAssetsPath
		{
			get { return _streamingAssetsPath ?? "file://" + dataPath + "/StreamingAssets"; }
			set { _streamingAssetsPath = value; }
		}

		/// <summary>A temp folder per process unless set; created on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				if(_persistentDataPath == null)
					_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity_persistent_" + Environment.ProcessId);
				if(_persistentDataPath != _createdPath)
				{
					Directory.CreateDirectory(_persistentDataPath);
					_createdPath = _persistentDataPath;
				}
				return _persistentDataPath;
			}
			set { _persistentDataPath = value; }
		}

		static string FindAssetsFolder()
		{
			foreach(string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for(DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string assets = Path.Combine(d.FullName, "Assets");
					if(Directory.Exists(assets)) return assets;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		// ---- Levels ----

		public static int loadedLevel { get; private set; }

		public static string loadedLevelName { get; private set; }

		public static bool isLoadingLevel { get; private set; }

		public static int levelCount { get { return Engine.LevelNames == null ? 0 : Engine.LevelNames.Length; } }

		/// <summary>Loads at the end of the current frame (at once outside a frame): destroys what is not kept by
		/// DontDestroyOnLoad, calls Engine.LoadLevelHandler(name), then sends OnLevelWasLoaded(index).</summary>
		public static void LoadLevel(string name)
		{
			isLoadingLevel = true;
			Engine.RequestLoadLevel(name, Engine.LevelNames == null ? -1 : Array.IndexOf(Engine.LevelNames, name));
		}

		internal static void LevelLoaded(string name, int index)
		{
			loadedLevel = index;
			loadedLevelName = name;
			isLoadingLevel = false;
		}

		internal static void ResetLevelState()
		{
			loadedLevel = 0;
			loadedLevelName = null;
			isLoadingLevel = false;
		}

		// ---- Other ----

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}
}
