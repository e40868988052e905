// Stand-in for UnityEngine.PlayerPrefs (Unity 4 engine): kept in Application.persistentDataPath/PlayerPrefs.txt,
// one "<i|f|s><TAB>key<TAB>value" line per key (\t \n \r \\ escaped), rewritten on every change and on Save().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> _values;
		static string _loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				// Values are read from disk again whenever the resolved file path differs from the
				// last one loaded, or after ResetCache. Unity keeps a single store per
				// application.
				if(_values == null || _loadedFrom != path) Load(path);
				return _values;
			}
		}

		/// <summary>
		/// Unity also has GetFloat and SetFloat. This stub offers only ints and strings, though
		/// Load and Save keep "f" entries.
		/// </summary>
		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if(Values.Remove(key)) Save();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach(KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(_loadedFrom, sb.ToString());
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		static void Load(string path)
		{
			_values = new Dictionary<string, object>();
			_loadedFrom = path;
			if(!File.Exists(path)) return;
			foreach(string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if(parts.Length != 3) continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				switch(parts[0])
				{
					case "i": _values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "f": _values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
					default: _values[key] = value; break;
				}
			}
		}

		/// <summary>Forgets the values in memory; the next access reads the file again.</summary>
		internal static void ResetCache()
		{
			_values = null;
			_loadedFrom = null;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if(c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
