// Stand-in for UnityEngine.Resources (Unity 4 engine): Load reads the text view Assets/Resources/<path>.prefab (see ViewLoader)
// into a cached template GameObject; art (Texture2D, AudioClip, Material...) is a blank placeholder; a missing or unreadable view is null, as in Unity. Never throws.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		static readonly HashSet<string> _loading = new HashSet<string>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			bool wantsView = type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
			string file = Path.Combine(Application.dataPath, "Resources", path + ".prefab");
			string key = file + "|" + (wantsView ? "view" : type.FullName);
			Object found;
			if(_cache.TryGetValue(key, out found)) return Pick(found, type);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if(!wantsView)
			{
				found = Object.CreatePlaceholder(type, name);
			}
			else if(File.Exists(file))
			{
				if(!_loading.Add(key))
				{
					Debug.LogError("Resources.Load: " + path + " refers to itself.");
					return null;
				}
				try
				{
					found = ViewLoader.Parse(File.ReadAllText(file), name);
				}
				catch(Exception ex)
				{
					Debug.LogError("Resources.Load: " + path + ": " + ex.Message);
					found = null;
				}
				finally
				{
					_loading.Remove(key);
				}
			}
			else
			{
				Debug.LogWarning("Resources.Load: no view Assets/Resources/" + path + ".prefab");
			}
			if(found != null) _cache[key] = found;
			return Pick(found, type);
		}

		/// <summary>A view asked for as a component type gives that component of its root.</summary>
		static Object Pick(Object asset, Type type)
		{
			GameObject go = asset as GameObject;
			if(go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void ClearCache()
		{
			_cache.Clear();
			_loading.Clear();
		}
	}
}
