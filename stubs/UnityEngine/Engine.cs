// Stand-in for the Unity 4 player loop: the host API (Step, LoadLevelHandler, Reset) plus the engine's object registry,
// MonoBehaviour messages, coroutines, Invoke timers and the destroy queue. Not a Unity type: the host (example, tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Called by Application.LoadLevel with the scene name, after every object not kept by
		/// DontDestroyOnLoad has been destroyed; the host builds that scene's objects.</summary>
		public static Action<string> LoadLevelHandler;

		/// <summary>The scenes of the build, in order (Application.levelCount, the index LoadLevel passes to OnLevelWasLoaded). Set by the host.</summary>
		public static string[] LevelNames = new string[0];


		/// <summary>The last exception thrown by game code inside a message, coroutine or Invoke (they are logged, not rethrown, as in Unity).</summary>
		public static Exception LastException { get; private set; }

		/// <summary>Engine-internal: other stand-ins clear their static state here (raised by Reset).</summary>
		internal static event Action Resetting;

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Routine> _routines = new List<Routine>();
		static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static bool _inStep;
		static bool _inEndOfFrame;
		static string _pendingLevel;
		static int _pendingLevelIndex;

		// =====================================================================================
		// Host API
		// =====================================================================================

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step(float dt)
		{
			if(_inStep) throw new InvalidOperationException("Engine.Step called from inside a frame.");
			_inStep = true;
			try
			{
				Time.Advance(dt);
				try { Input.EngineFrame(); }
				catch(Exception ex) { LogException(ex); }

				MonoBehaviour[] list = _behaviours.ToArray();
				foreach(MonoBehaviour b in list)
				{
					if(!b._started && b._awoken && !b._destroyed && b._enabled && b._gameObject.activeInHierarchy)
					{
						b._started = true;
						object r = CallMessage(b, Messages.Get(b.GetType()).Start, null);
						IEnumerator e = r as IEnumerator;
						if(e != null && Object.IsAlive(b)) StartRoutine(b, e, null);
					}
				}
				// FixedUpdate runs exactly once per Step, whatever dt is. Unity runs it zero or
				// more times per frame on its fixed timestep, so a long frame there gives several
				// FixedUpdate calls and a short one may give none.
				CallAll(list, "FixedUpdate");
				CallAll(list, "Update");
				RunInvokes();
				RunRoutines(false);

				float sdt = Time.deltaTime;
				foreach(GameObject go in _objects.ToArray())
				{
					if(!go.activeInHierarchy) continue;
					foreach(Component c in go._components.ToArray())
					{
						if(c._destroyed) continue;
						try { c.EngineTick(sdt); }
						catch(Exception ex) { LogException(ex); }
					}
				}

				CallAll(list, "LateUpdate");
				// Physics steps once per frame, after LateUpdate, by the scaled frame time. In
				// Unity the physics simulation runs inside the fixed-timestep loop together with
				// FixedUpdate, before Update.
				try { Physics.Step(sdt); }
				catch(Exception ex) { LogException(ex); }
				// OnGUI is sent once per frame here. Unity can call it several times per frame,
				// once for each GUI event, such as layout and repaint.
				CallAll(_behaviours.ToArray(), "OnGUI");

				_inEndOfFrame = true;
				RunRoutines(true);
				_inEndOfFrame = false;

				ProcessDestroyQueue();
				if(_pendingLevel != null)
				{
					string name = _pendingLevel;
					_pendingLevel = null;
					DoLoadLevel(name, _pendingLevelIndex);
				}
			}
			finally
			{
				_inStep = false;
				_inEndOfFrame = false;
			}
		}

		/// <summary>Ends the app as the engine does: every awake behaviour gets OnApplicationQuit.</summary>
		public static void Quit()
		{
			foreach(MonoBehaviour b in _behaviours.ToArray())
			{
				if(b._awoken && !b._destroyed) CallMessage(b, Messages.Get(b.GetType()).OnApplicationQuit, null);
			}
		}

		/// <summary>Destroys every object (with OnDisable/OnDestroy), and clears time, coroutines, timers,
		/// the Resources cache, the loaded level, PlayerPrefs' memory and the other stand-ins' static state.</summary>
		public static void Reset()
		{
			foreach(GameObject go in _objects.ToArray())
			{
				if(go._transform._parent == null) DestroyGameObject(go);
			}
			_objects.Clear();
			_behaviours.Clear();
			_routines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_pendingLevel = null;
			_inStep = false;
			_inEndOfFrame = false;
			Time.Reset();
			Resources.ClearCache();
			Application.ResetLevelState();
			PlayerPrefs.ResetCache();
			Physics.Reset();
			LastException = null;
			if(Resetting != null) Resetting();
		}

		// =====================================================================================
		// Registry and active state
		// =====================================================================================

		internal static void Register(GameObject go)
		{
			if(go._inScene) return;
			go._inScene = true;
			_objects.Add(go);
			foreach(Component c in go._components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && !mb._destroyed) _behaviours.Add(mb);
			}
		}

		static void Unregister(GameObject go)
		{
			if(!go._inScene) return;
			go._inScene = false;
			_objects.Remove(go);
		}

		/// <summary>Live scene objects in creation order (a snapshot).</summary>
		internal static GameObject[] SceneObjects()
		{
			return _objects.ToArray();
		}

		/// <summary>The object and all its descendants, depth first, parents before children.</summary>
		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root._transform, list);
			return list;
		}

		static void AddSubtree(Transform t, List<GameObject> list)
		{
			if(t._gameObject._destroyed) return;
			list.Add(t._gameObject);
			for(int i = 0; i < t._children.Count; i++) AddSubtree(t._children[i], list);
		}

		/// <summary>Applies a change that may alter activeInHierarchy below root, then sends Awake/OnEnable
		/// to what became active and OnDisable (and stops coroutines) on what became inactive.</summary>
		internal static void ChangeActive(GameObject root, Action change)
		{
			List<GameObject> nodes = Subtree(root);
			bool[] was = new bool[nodes.Count];
			for(int i = 0; i < nodes.Count; i++) was[i] = nodes[i].activeInHierarchy;
			change();
			for(int i = 0; i < nodes.Count; i++)
			{
				bool now = nodes[i].activeInHierarchy;
				if(now == was[i]) continue;
				if(now) Activate(nodes[i]);
				else Deactivate(nodes[i]);
			}
		}

		static void Activate(GameObject go)
		{
			foreach(Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb == null || mb._destroyed) continue;
				if(!go.activeInHierarchy) return;
				Awaken(mb);
				RefreshEnabled(mb);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach(Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb == null || mb._destroyed) continue;
				RefreshEnabled(mb);
				StopRoutines(mb, null);
			}
		}

		static void Awaken(MonoBehaviour mb)
		{
			if(mb._awoken) return;
			mb._awoken = true;
			CallMessage(mb, Messages.Get(mb.GetType()).Awake, null);
		}

		/// <summary>Sends OnEnable/OnDisable when the behaviour's enabled-and-active state has changed.</summary>
		internal static void RefreshEnabled(MonoBehaviour mb)
		{
			bool should = mb._awoken && mb._enabled && !mb._destroying && !mb._destroyed && mb._gameObject != null && mb._gameObject.activeInHierarchy;
			if(should == mb._onEnableCalled) return;
			mb._onEnableCalled = should;
			Messages m = Messages.Get(mb.GetType());
			CallMessage(mb, should ? m.OnEnable : m.OnDisable, null);
		}

		internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
		{
			if(type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: " + (type == null ? "null" : type.Name) + " is not a component type that can be added.");
				return null;
			}
			if(type == typeof(Transform)) return go._transform;
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach(Type need in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if(need != null && go.GetComponent(need) == null) AddComponent(go, need, lifecycle);
				}
			}
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch(TargetInvocationException ex)
			{
				LogException(ex.InnerException ?? ex);
				return null;
			}
			c._gameObject = go;
			go._components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null && go._inScene)
			{
				_behaviours.Add(mb);
				if(lifecycle && go.activeInHierarchy)
				{
					Awaken(mb);
					RefreshEnabled(mb);
				}
			}
			return c;
		}

		/// <summary>Live objects of a type: components on active scene objects, or active GameObjects.</summary>
		internal static IEnumerable<Object> FindLiveObjects(Type type)
		{
			bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
			foreach(GameObject go in _objects.ToArray())
			{
				if(!go.activeInHierarchy) continue;
				if(wantsGameObject) yield return go;
				foreach(Component c in go._components.ToArray())
				{
					if(!c._destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		static readonly Dictionary<string, Type> _typeCache = new Dictionary<string, Type>();

		/// <summary>A type by simple or full name from all loaded assemblies (and those the entry assembly references).</summary>
		internal static Type FindType(string name, Type baseType)
		{
			string key = baseType.FullName + ":" + name;
			Type found;
			if(_typeCache.TryGetValue(key, out found)) return found;
			found = SearchType(name, baseType);
			if(found == null)
			{
				Assembly entry = Assembly.GetEntryAssembly();
				if(entry != null)
				{
					foreach(AssemblyName an in entry.GetReferencedAssemblies())
					{
						try { Assembly.Load(an); } catch(Exception) { }
					}
					found = SearchType(name, baseType);
				}
			}
			if(found != null) _typeCache[key] = found;
			return found;
		}

		static Type SearchType(string name, Type baseType)
		{
			Type byName = null;
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch(ReflectionTypeLoadException ex) { types = ex.Types; }
				foreach(Type t in types)
				{
					if(t == null || !baseType.IsAssignableFrom(t)) continue;
					if(t.FullName == name) return t;
					if(byName == null && t.Name == name) byName = t;
				}
			}
			return byName;
		}

		// =====================================================================================
		// Messages
		// =====================================================================================

		internal sealed class Messages
		{
			static readonly Dictionary<Type, Messages> _cache = new Dictionary<Type, Messages>();

			internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy, OnLevelWasLoaded, OnApplicationQuit;

			internal static Messages Get(Type t)
			{
				Messages m;
				if(_cache.TryGetValue(t, out m)) return m;
				m = new Messages();
				m.Awake = Find(t, "Awake", 0);
				m.OnEnable = Find(t, "OnEnable", 0);
				m.Start = Find(t, "Start", 0);
				m.Update = Find(t, "Update", 0);
				m.LateUpdate = Find(t, "LateUpdate", 0);
				m.FixedUpdate = Find(t, "FixedUpdate", 0);
				m.OnGUI = Find(t, "OnGUI", 0);
				m.OnDisable = Find(t, "OnDisable", 0);
				m.OnDestroy = Find(t, "OnDestroy", 0);
				m.OnLevelWasLoaded = Find(t, "OnLevelWasLoaded", 1);
				m.OnApplicationQuit = Find(t, "OnApplicationQuit", 0);
				_cache[t] = m;
				return m;
			}

			internal MethodInfo ByName(string name)
			{
				switch(name)
				{
					case "FixedUpdate": return FixedUpdate;
					case "Update": return Update;
					case "LateUpdate": return LateUpdate;
					case "OnGUI": return OnGUI;
				}
				return null;
			}

			static MethodInfo Find(Type t, string name, int paramCount)
			{
				for(Type cur = t; cur != null && cur != typeof(MonoBehaviour); cur = cur.BaseType)
				{
					foreach(MethodInfo mi in cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if(mi.Name == name && mi.GetParameters().Length == paramCount && !mi.IsGenericMethodDefinition) return mi;
					}
				}
				return null;
			}
		}

		static void CallAll(MonoBehaviour[] list, string message)
		{
			foreach(MonoBehaviour b in list)
			{
				if(!b._started || b._destroyed || !b._enabled || !b._gameObject.activeInHierarchy) continue;
				MethodInfo mi = Messages.Get(b.GetType()).ByName(message);
				if(mi != null) CallMessage(b, mi, null);
			}
		}

		/// <summary>Calls a message method, logging (not throwing) what the game's code throws.</summary>
		static object CallMessage(object target, MethodInfo mi, object[] args)
		{
			if(mi == null) return null;
			try
			{
				return mi.Invoke(target, args);
			}
			catch(TargetInvocationException ex)
			{
				LogException(ex.InnerException ?? ex);
			}
			catch(Exception ex)
			{
				LogException(ex);
			}
			return null;
		}

		internal static void LogException(Exception ex)
		{
			LastException = ex;
			Debug.LogException(ex);
		}

		static readonly Dictionary<string, MethodInfo[]> _methodCache = new Dictionary<string, MethodInfo[]>();

		/// <summary>Instance methods of that name with 0 or 1 parameters, most derived first.</summary>
		static MethodInfo[] MethodsNamed(Type t, string name)
		{
			string key = t.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if(_methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for(Type cur = t; cur != null && cur != typeof(Object); cur = cur.BaseType)
			{
				foreach(MethodInfo mi in cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) list.Add(mi);
				}
			}
			found = list.ToArray();
			_methodCache[key] = found;
			return found;
		}

		/// <summary>Picks the overload SendMessage would call with this value; args gets the arguments.</summary>
		static MethodInfo PickMethod(Type t, string name, object value, out object[] args)
		{
			args = null;
			MethodInfo zero = null;
			MethodInfo[] all = MethodsNamed(t, name);
			foreach(MethodInfo mi in all)
			{
				if(mi.GetParameters().Length == 0)
				{
					zero = mi;
					break;
				}
			}
			if(value == null && zero != null) return zero;
			foreach(MethodInfo mi in all)
			{
				ParameterInfo[] ps = mi.GetParameters();
				if(ps.Length == 0) continue;
				Type pt = ps[0].ParameterType;
				if(value == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(value))
				{
					args = new object[] { value };
					return mi;
				}
			}
			return zero;
		}

		/// <summary>SendMessage to every MonoBehaviour of one object; true if any had the method.</summary>
		internal static bool SendTo(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach(Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb == null || mb._destroyed) continue;
				object[] args;
				MethodInfo mi = PickMethod(mb.GetType(), methodName, value, out args);
				if(mi == null)
				{
					if(MethodsNamed(mb.GetType(), methodName).Length > 0)
						Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name + ": the argument does not fit its parameter.");
					continue;
				}
				received = true;
				IEnumerator e = CallMessage(mb, mi, args) as IEnumerator;
				if(e != null && Object.IsAlive(mb)) StartRoutine(mb, e, null);
			}
			return received;
		}

		// =====================================================================================
		// Coroutines
		// =====================================================================================

		internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string methodName, object value)
		{
			object[] args;
			MethodInfo mi = PickMethod(mb.GetType(), methodName, value, out args);
			if(mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return CallMessage(mb, mi, args) as IEnumerator;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string methodName)
		{
			if(e == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if(!Object.IsAlive(owner) || owner._gameObject == null || !owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner._gameObject != null ? owner._gameObject.name : "?") + "' is inactive!");
				return null;
			}
			Routine r = new Routine();
			r.owner = owner;
			r.enumerator = e;
			r.methodName = methodName;
			r.handle = new Coroutine(r);
			_routines.Add(r);
			Advance(r);
			return r.handle;
		}

		static void Advance(Routine r)
		{
			if(r.done) return;
			object current;
			try
			{
				if(!r.enumerator.MoveNext())
				{
					Finish(r);
					return;
				}
				current = r.enumerator.Current;
			}
			catch(Exception ex)
			{
				LogException(ex);
				r.done = true;
				return;
			}
			if(r.done) return;
			SetWait(r, current);
		}

		static void SetWait(Routine r, object y)
		{
			r.yieldFrame = Time.frameCount;
			r.yieldedAtEndOfFrame = _inEndOfFrame;
			r.waitObject = y;
			r.kind = WaitKind.NextFrame;
			if(y == null) return;
			if(y is WaitForSeconds)
			{
				r.kind = WaitKind.Seconds;
				r.until = Time.time + ((WaitForSeconds)y)._seconds;
			}
			else if(y is WaitForEndOfFrame)
			{
				r.kind = WaitKind.EndOfFrame;
			}
			else if(y is WaitForFixedUpdate)
			{
				// WaitForFixedUpdate only waits for the next frame here. In Unity it resumes after
				// the next fixed-timestep physics update, which can come more or less often than
				// once per frame.
				r.kind = WaitKind.NextFrame;
			}
			else if(y is Coroutine)
			{
				WaitOn(r, ((Coroutine)y)._routine);
			}
			else if(y is YieldInstruction)
			{
				r.kind = WaitKind.Instruction;
			}
			else if(y is IEnumerator)
			{
				Coroutine child = StartRoutine(r.owner, (IEnumerator)y, null);
				if(!r.done && child != null) WaitOn(r, child._routine);
			}
			else
			{
				// A yielded object of any other type that has a public bool isDone is polled until
				// isDone is true. Unity treats any yield value it does not recognise as a wait of
				// one frame.
				PropertyInfo p = y.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if(p != null && p.PropertyType == typeof(bool)) r.kind = WaitKind.IsDoneProperty;
			}
		}

		static void WaitOn(Routine r, Routine child)
		{
			if(child == null || child.done) return;
			r.kind = WaitKind.Routine;
			if(child.waiters == null) child.waiters = new List<Routine>();
			child.waiters.Add(r);
		}

		static void Finish(Routine r)
		{
			r.done = true;
			if(r.waiters == null) return;
			foreach(Routine w in r.waiters.ToArray())
			{
				if(!w.done && w.kind == WaitKind.Routine) Advance(w);
			}
		}

		static bool Ready(Routine r, bool endOfFrame)
		{
			if(r.kind == WaitKind.EndOfFrame)
				return endOfFrame && (r.yieldFrame < Time.frameCount || !r.yieldedAtEndOfFrame);
			if(endOfFrame || r.yieldFrame >= Time.frameCount) return false;
			switch(r.kind)
			{
				case WaitKind.NextFrame: return true;
				case WaitKind.Seconds: return Time.time >= r.until;
				case WaitKind.Instruction:
					try { return !((YieldInstruction)r.waitObject).keepWaiting; }
					catch(Exception ex) { LogException(ex); return true; }
				case WaitKind.IsDoneProperty:
					try { return (bool)r.waitObject.GetType().GetProperty("isDone").GetValue(r.waitObject, null); }
					catch(Exception ex) { LogException(ex); return true; }
			}
			return false;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach(Routine r in _routines.ToArray())
			{
				if(!r.done && Ready(r, endOfFrame)) Advance(r);
			}
			_routines.RemoveAll(delegate(Routine r) { return r.done; });
		}

		/// <summary>Stops the owner's coroutines: all (methodName null) or those started by that method name.</summary>
		internal static void StopRoutines(MonoBehaviour owner, string methodName)
		{
			foreach(Routine r in _routines)
			{
				if(r.owner == (object)owner && (methodName == null || r.methodName == methodName)) r.done = true;
			}
		}

		// =====================================================================================
		// Invoke
		// =====================================================================================

		sealed class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float due;
			internal float rate;
			internal int frame;
			internal bool done;
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.methodName = methodName;
			e.due = Time.time + time;
			e.rate = rate;
			e.frame = Time.frameCount;
			_invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach(InvokeEntry e in _invokes)
			{
				if(e.owner == (object)owner && (methodName == null || e.methodName == methodName)) e.done = true;
			}
		}

		static void RunInvokes()
		{
			foreach(InvokeEntry e in _invokes.ToArray())
			{
				if(e.done || e.frame >= Time.frameCount || Time.time < e.due) continue;
				if(!Object.IsAlive(e.owner))
				{
					e.done = true;
					continue;
				}
				if(e.rate > 0f) e.due += e.rate;
				else e.done = true;
				object[] args;
				MethodInfo mi = PickMethod(e.owner.GetType(), e.methodName, null, out args);
				if(mi == null || mi.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
					continue;
				}
				CallMessage(e.owner, mi, null);
			}
			_invokes.RemoveAll(delegate(InvokeEntry e) { return e.done; });
		}

		// =====================================================================================
		// Destroy
		// =====================================================================================

		internal static void QueueDestroy(Object obj, float delay)
		{
			_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroyQueue()
		{
			for(int guard = 0; guard < 100; guard++)
			{
				List<Object> due = new List<Object>();
				for(int i = _destroyQueue.Count - 1; i >= 0; i--)
				{
					if(Time.time >= _destroyQueue[i].Value)
					{
						due.Insert(0, _destroyQueue[i].Key);
						_destroyQueue.RemoveAt(i);
					}
				}
				if(due.Count == 0) return;
				foreach(Object o in due) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if(!Object.IsAlive(obj) || obj._destroying) return;
			if(obj is GameObject) DestroyGameObject((GameObject)obj);
			else if(obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if(obj is Component) DestroyComponent((Component)obj);
			else obj._destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if(go._destroyed || go._destroying) return;
			List<GameObject> nodes = Subtree(go);
			foreach(GameObject n in nodes) n._destroying = true;
			foreach(GameObject n in nodes)
			{
				foreach(Component c in n._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if(mb == null || mb._destroyed) continue;
					mb._destroying = true;
					RefreshEnabled(mb);
					if(mb._awoken) CallMessage(mb, Messages.Get(mb.GetType()).OnDestroy, null);
				}
			}
			Transform t = go._transform;
			if(t._parent != null)
			{
				t._parent._children.Remove(t);
				t._parent = null;
			}
			foreach(GameObject n in nodes)
			{
				foreach(Component c in n._components) MarkComponentDestroyed(c);
				n._destroyed = true;
				Unregister(n);
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null)
			{
				mb._destroying = true;
				RefreshEnabled(mb);
				if(mb._awoken) CallMessage(mb, Messages.Get(mb.GetType()).OnDestroy, null);
			}
			if(c._gameObject != null) c._gameObject._components.Remove(c);
			MarkComponentDestroyed(c);
		}

		static void MarkComponentDestroyed(Component c)
		{
			c._destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if(ReferenceEquals(mb, null)) return;
			StopRoutines(mb, null);
			CancelInvokes(mb, null);
			_behaviours.Remove(mb);
		}

		// =====================================================================================
		// Levels
		// =====================================================================================

		internal static void RequestLoadLevel(string name, int index)
		{
			if(_inStep)
			{
				_pendingLevel = name;
				_pendingLevelIndex = index;
			}
			else DoLoadLevel(name, index);
		}

		static void DoLoadLevel(string name, int index)
		{
			foreach(GameObject go in _objects.ToArray())
			{
				if(go._destroyed || go._transform._parent != null || go._dontDestroyOnLoad) continue;
				foreach(GameObject n in Subtree(go))
				{
					if(n != go && n._dontDestroyOnLoad) n._transform.parent = null;
				}
				DestroyGameObject(go);
			}
			if(LoadLevelHandler != null)
			{
				try { LoadLevelHandler(name); }
				catch(Exception ex) { LogException(ex); }
			}
			Application.LevelLoaded(name, index);
			foreach(MonoBehaviour mb in _behaviours.ToArray())
			{
				if(mb._destroyed || !mb._gameObject.activeInHierarchy) continue;
				MethodInfo mi = Messages.Get(mb.GetType()).OnLevelWasLoaded;
				if(mi != null && mi.GetParameters()[0].ParameterType == typeof(int)) CallMessage(mb, mi, new object[] { index });
			}
		}
	}
}
