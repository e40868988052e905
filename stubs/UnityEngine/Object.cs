// Stand-in for UnityEngine.Object (Unity 4 engine): base of every engine object; destroyed objects compare equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int _nextInstanceID = 1;

		internal int _instanceID;
		internal bool _destroyed;
		internal bool _destroying;
		internal string _name = "";

		public Object()
		{
			_instanceID = _nextInstanceID++;
		}

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID()
		{
			return _instanceID;
		}

		internal static bool IsAlive(Object o)
		{
			return (object)o != null && !o._destroyed;
		}

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if(aNull && bNull) return true;
			if(bNull) return a._destroyed;
			if(aNull) return b._destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b)
		{
			return CompareBaseObjects(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !CompareBaseObjects(a, b);
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if(o == null && other != null && !(other is Object)) return false;
			return CompareBaseObjects(this, o);
		}

		public override int GetHashCode()
		{
			return _instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if(!IsAlive(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if(go == null && target is Component) go = ((Component)target).gameObject;
			if(go != null) go._dontDestroyOnLoad = true;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy._instanceID = _nextInstanceID++;
			return copy;
		}

		/// <summary>A blank instance of an asset type (Texture2D, AudioClip, Material...) standing in for missing art.</summary>
		internal static Object CreatePlaceholder(Type type, string name)
		{
			if(type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
			Object o;
			try
			{
				o = (Object)Activator.CreateInstance(type, true);
			}
			catch(Exception)
			{
				o = (Object)RuntimeHelpers.GetUninitializedObject(type);
				o._instanceID = _nextInstanceID++;
			}
			o._name = name;
			return o;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			foreach(Object o in Engine.FindLiveObjects(type))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>(Engine.FindLiveObjects(type));
			Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for(int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach(Object o in Engine.FindLiveObjects(typeof(T))) found.Add((T)o);
			return found.ToArray();
		}
	}

	/// <summary>Instantiate's deep copy (engine-internal). A GameObject tree is copied with every field of its
	/// components (any access level): references to objects and components inside the copied tree point at the
	/// copies, other engine objects are shared; arrays, generic lists/dictionaries and [Serializable] (or engine)
	/// classes are copied, delegates keep the new component's own value.</summary>
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if(!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if(src == null && original is Component) src = ((Component)original)._gameObject;
			if(src == null)
			{
				// Any other asset, such as a Material, is copied member by member, so its
				// reference fields (a list, a dictionary) stay shared between the original and the
				// copy; Unity's Instantiate gives the copy its own data.
				Object copy = original.ShallowCopy();
				copy._name = original._name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, null, map, pairs);
			foreach(KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			root._name = src._name + "(Clone)";
			Transform rt = root._transform;
			rt.localPosition = placed ? position : src._transform.position;
			rt.localRotation = placed ? rotation : src._transform.rotation;
			Engine.ChangeActive(root, delegate
			{
				foreach(GameObject go in Engine.Subtree(root)) Engine.Register(go);
			});
			if(original is Component) return (Object)map[original];
			return root;
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(src._name, false);
			g._activeSelf = src._activeSelf;
			g.layer = src.layer;
			g.tag = src.tag;
			map[src] = g;
			map[src._transform] = g._transform;
			Transform t = g._transform;
			t.localPosition = src._transform.localPosition;
			t.localRotation = src._transform.localRotation;
			t.localScale = src._transform.localScale;
			if(parent != null)
			{
				t._parent = parent._transform;
				parent._transform._children.Add(t);
			}
			foreach(Component c in src._components)
			{
				if(c is Transform || c._destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = g;
				g._components.Add(copy);
				Behaviour b = c as Behaviour;
				if(b != null) ((Behaviour)copy)._enabled = b._enabled;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach(Transform child in src._transform._children)
			{
				if(!child._gameObject._destroyed) CloneTree(child._gameObject, g, map, pairs);
			}
			return g;
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// Copies every instance field declared by the component's own classes, public or private,
		/// serialized or not, while fields of MonoBehaviour, Behaviour and Component keep the new
		/// instance's values; Unity copies only fields its serializer handles, so private fields
		/// without SerializeField, NonSerialized fields and dictionaries are not carried over there
		/// but are here.
		/// </summary>
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for(Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(Fields))
				{
					if(typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		internal static object CopyValue(object v, Dictionary<object, object> map)
		{
			if(v == null) return null;
			Object o = v as Object;
			if((object)o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if(t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Delegate) return v;
			if(t.IsValueType)
			{
				if(IsFramework(t) || IsPlainStruct(t)) return v;
				return CopyObject(v, t, map);
			}
			object done;
			if(map.TryGetValue(v, out done)) return done;
			if(t.IsArray)
			{
				Array a = (Array)v;
				if(a.Rank != 1) return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for(int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if(t.IsGenericType && t.Namespace == "System.Collections.Generic" && t.GetConstructor(Type.EmptyTypes) != null)
			{
				if(v is IList)
				{
					IList nl = (IList)Activator.CreateInstance(t);
					map[v] = nl;
					foreach(object item in (IList)v) nl.Add(CopyValue(item, map));
					return nl;
				}
				if(v is IDictionary)
				{
					IDictionary nd = (IDictionary)Activator.CreateInstance(t);
					map[v] = nd;
					foreach(DictionaryEntry de in (IDictionary)v) nd[CopyValue(de.Key, map)] = CopyValue(de.Value, map);
					return nd;
				}
			}
			// An object of a non-framework class marked Serializable (or of an engine class) is
			// copied deeply, and two fields that pointed at one such object still point at one
			// shared copy through the map, where Unity's serializer gives each reference its own
			// copy; an instance of any other class is shared as it is, where Unity leaves the new
			// component's own value.
			if(IsFramework(t) || !(t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly)) return v;
			return CopyObject(v, t, map);
		}

		static object CopyObject(object v, Type t, Dictionary<object, object> map)
		{
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			if(!t.IsValueType) map[v] = copy;
			for(Type cur = t; cur != null && cur != typeof(object) && cur != typeof(ValueType); cur = cur.BaseType)
			{
				foreach(FieldInfo f in cur.GetFields(Fields)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
			}
			return copy;
		}

		static readonly Dictionary<Type, bool> _plain = new Dictionary<Type, bool>();

		/// <summary>A struct holding only numbers, enums and other such structs (Vector3, Color...).</summary>
		static bool IsPlainStruct(Type t)
		{
			bool plain;
			if(_plain.TryGetValue(t, out plain)) return plain;
			_plain[t] = true;
			plain = true;
			foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type ft = f.FieldType;
				if(!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && IsPlainStruct(ft)))) plain = false;
			}
			_plain[t] = plain;
			return plain;
		}

		static bool IsFramework(Type t)
		{
			string n = t.Assembly.GetName().Name;
			return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard";
		}
	}
}
