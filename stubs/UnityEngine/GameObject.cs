// Stand-in for UnityEngine.GameObject (Unity 4 engine): components, active state (incl. Unity 4's active/SetActiveRecursively), tags, layers, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _inScene;
		internal bool _dontDestroyOnLoad;
		string _tag = "Untagged";

		public GameObject(string name) : this(name, true)
		{
		}

		/// <summary>inScene=false builds a template (a "prefab"): never active, never found, no messages.</summary>
		internal GameObject(string name, bool inScene)
		{
			_name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if(inScene) Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any value is stored here; Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return _tag; }
			// Any non-empty tag is stored as given here; Unity throws for a tag that is not
			// defined in the project's tag list.
			set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		// ---- Active state ----

		public bool activeSelf { get { return _activeSelf; } }

		/// <summary>Active here and in every parent, ignoring whether the object is a template.</summary>
		internal bool ActiveInTree
		{
			get
			{
				for(Transform t = _transform; t != null; t = t._parent)
				{
					if(!t._gameObject._activeSelf) return false;
				}
				return true;
			}
		}

		public bool activeInHierarchy { get { return _inScene && !_destroyed && ActiveInTree; } }

		/// <summary>Unity 4 (deprecated): reads activeInHierarchy, writes SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if(_activeSelf == value) return;
			Engine.ChangeActive(this, delegate { _activeSelf = value; });
		}

		public void SetActiveRecursively(bool state)
		{
			Engine.ChangeActive(this, delegate
			{
				foreach(GameObject go in Engine.Subtree(this)) go._activeSelf = state;
			});
		}

		// ---- Components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType, true);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			for(int i = 0; i < _components.Count; i++)
			{
				Component c = _components[i];
				if(!c._destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach(GameObject go in Engine.Subtree(this))
			{
				if(!go.ActiveInTree) continue;
				Component c = go.GetComponent(type);
				if(c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach(GameObject go in Engine.Subtree(this))
			{
				if(includeInactive || go.ActiveInTree) go.CollectOwn(typeof(T), list);
			}
			return list.ToArray();
		}

		void CollectOwn<T>(Type type, List<T> list)
		{
			for(int i = 0; i < _components.Count; i++)
			{
				Component c = _components[i];
				if(!c._destroyed && type.IsInstanceOfType(c)) list.Add((T)(object)c);
			}
		}

		// ---- Unity 4 shortcut properties ----
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ---- Messages ----

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Engine.SendTo(this, methodName, value);
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- Find ----

		/// <summary>First active scene object with this name; a name with '/' is a path ("/Root/Child" from a root).</summary>
		public static GameObject Find(string name)
		{
			if(name == null) return null;
			if(name.IndexOf('/') < 0)
			{
				foreach(GameObject go in Engine.SceneObjects())
				{
					if(go._name == name && go.activeInHierarchy) return go;
				}
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string path = fromRoot ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach(GameObject go in Engine.SceneObjects())
			{
				if(go._name != first || (fromRoot && go._transform._parent != null)) continue;
				Transform t = rest == null ? go._transform : go._transform.Find(rest);
				if(t != null && t._gameObject.activeInHierarchy) return t._gameObject;
			}
			return null;
		}
	}
}
