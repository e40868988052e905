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

		public GameObject() : this("New Game Object", true)
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach(Type t in components) AddComponent(t);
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

		public int layer { get; set; }

		public string tag
		{
			get { return _tag; }
			set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag)
		{
			return _tag == tag;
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

		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className, typeof(Component));
			if(t == null)
			{
				Debug.LogError("AddComponent: no component type named " + className);
				return null;
			}
			return AddComponent(t);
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

		public Component GetComponent(string type)
		{
			for(int i = 0; i < _components.Count; i++)
			{
				Component c = _components[i];
				if(c._destroyed) continue;
				for(Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if(t.Name == type) return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			CollectOwn(typeof(T), list);
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			CollectOwn(type, list);
			return ToTypedArray(type, list);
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

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach(GameObject go in Engine.Subtree(this))
			{
				if(includeInactive || go.ActiveInTree) go.CollectOwn(type, list);
			}
			return ToTypedArray(type, list);
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for(Transform t = _transform; t != null; t = t._parent)
			{
				if(!t._gameObject.ActiveInTree) continue;
				Component c = t._gameObject.GetComponent(type);
				if(c != null) return c;
			}
			return null;
		}

		void CollectOwn<T>(Type type, List<T> list)
		{
			for(int i = 0; i < _components.Count; i++)
			{
				Component c = _components[i];
				if(!c._destroyed && type.IsInstanceOfType(c)) list.Add((T)(object)c);
			}
		}

		static Component[] ToTypedArray(Type type, List<Component> list)
		{
			if(!typeof(Component).IsAssignableFrom(type)) return list.ToArray();
			Array arr = Array.CreateInstance(type, list.Count);
			for(int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Component[])arr;
		}

		// ---- Unity 4 shortcut properties ----
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ---- Messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Engine.SendTo(this, methodName, value);
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for(Transform t = _transform; t != null; t = t._parent)
			{
				if(t._gameObject.activeInHierarchy && Engine.SendTo(t._gameObject, methodName, value)) received = true;
			}
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach(GameObject go in Engine.Subtree(this))
			{
				if(go.activeInHierarchy && Engine.SendTo(go, methodName, parameter)) received = true;
			}
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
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

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach(GameObject go in Engine.SceneObjects())
			{
				if(go._tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach(GameObject go in Engine.SceneObjects())
			{
				if(go._tag == tag && go.activeInHierarchy) list.Add(go);
			}
			return list.ToArray();
		}
	}
}
