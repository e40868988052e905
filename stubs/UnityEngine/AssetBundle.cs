// Stand-in for UnityEngine.AssetBundle (Unity 4 engine): one text view (see ViewLoader) parsed into a template GameObject.
// Load(name) gives the root or the descendant of that name (a component type gives its component).
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		GameObject _root;

		internal AssetBundle(GameObject root)
		{
			_root = root;
			name = root != null ? root.name : "";
		}

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		/// <summary>null when unloaded or nothing of that name is in the bundle.</summary>
		public Object Load(string name, Type type)
		{
			if(_root == null) return null;
			GameObject found = null;
			foreach(GameObject go in Engine.Subtree(_root))
			{
				if(go.name == name)
				{
					found = go;
					break;
				}
			}
			if(found == null) return null;
			if(type == null || type.IsAssignableFrom(typeof(GameObject))) return found;
			if(typeof(Component).IsAssignableFrom(type)) return found.GetComponent(type);
			return Object.CreatePlaceholder(type, name);
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest(Load(name, type));
		}

		public Object[] LoadAll()
		{
			return _root != null ? new Object[] { _root } : new Object[0];
		}

		/// <summary>Unload(true) also destroys the loaded template; copies made by Instantiate stay.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if(unloadAllLoadedObjects && _root != null) Object.Destroy(_root);
			_root = null;
		}
	}
}
