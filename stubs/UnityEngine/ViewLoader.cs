// Stand-in for Unity's prefab/asset-bundle deserializer: builds a template GameObject from a text view. Not a Unity type.
//
// Form, one object per line ('#' starting a token begins a comment; "double quotes" keep spaces, \" \\ \n \t inside):
//   Path/To/Child  @active=false @layer=NAME|n @tag=NAME @pos=x,y,z @rot=x,y,z @scale=x,y,z  CompType field=value ...  OtherComp ...
// - Path is relative to the root ('.' = root; missing parents are created; a path seen again adds to the same object).
// - A component token is a type name (simple or full) from any loaded assembly; `field=value` sets a field (any access)
//   or settable property of the last component on the line; `a.b=value` reaches into a nested object/struct.
// - Values: numbers, bool, enum names (a|b for flags), string, Vector2/3/4 "x,y,z", Color "r,g,b[,a]", Rect "x,y,w,h",
//   Quaternion "x,y,z" (euler) or "x,y,z,w", arrays/lists "a;b;c", null; for engine-object fields: `@Child/Path`
//   (an object of this view: the GameObject, its Transform or its component of the field's type), `Resources/Path`
//   (another asset via Resources.Load; a component type gives that view's root component), or any other text =
//   a blank placeholder of the field's type (Texture2D, AudioClip, Material...) named by it.
// After the lines: every public (or [SerializeField]) field of a component of the view whose type is GameObject,
// Transform or a Component type (or an array/List of those) and is still null/empty is bound to the descendant named
// like the field (searched under the component's object, then the whole view; exact name first, then ignoring case);
// arrays/lists get that descendant's children in order. A missing concrete component there is added. Then, as Unity's
// serializer would, still-null serialized fields of MonoBehaviours get "" (string), empty arrays/lists and new
// instances of [Serializable] classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public static class ViewLoader
	{
		sealed class Token
		{
			internal string text;
			internal int eq = -1;
			internal bool quoted;

			internal string Key { get { return text.Substring(0, eq); } }
			internal string Value { get { return text.Substring(eq + 1); } }
		}

		sealed class Assignment
		{
			internal Component target;
			internal Token token;
			internal int line;
		}

		/// <summary>Builds a template GameObject (not in the scene, no messages) named `name` from view text.</summary>
		public static GameObject Parse(string text, string name)
		{
			GameObject root = new GameObject(name, false);
			Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
			objects["."] = root;
			List<Component> created = new List<Component>();
			List<Assignment> assignments = new List<Assignment>();
			string[] lines = text.Split('\n');
			for(int n = 0; n < lines.Length; n++)
			{
				List<Token> tokens = Tokenize(lines[n].TrimEnd('\r'));
				if(tokens.Count == 0) continue;
				GameObject go = GetOrCreate(objects, tokens[0].text);
				Component last = null;
				for(int i = 1; i < tokens.Count; i++)
				{
					Token tok = tokens[i];
					if(tok.eq > 0 && tok.text[0] == '@') SetObjectProperty(go, tok, name, n + 1);
					else if(tok.eq > 0)
					{
						if(last == null) Error(name, n + 1, "'" + tok.text + "' comes before any component");
						else
						{
							Assignment a = new Assignment();
							a.target = last;
							a.token = tok;
							a.line = n + 1;
							assignments.Add(a);
						}
					}
					else
					{
						Type t = Engine.FindType(tok.text, typeof(Component));
						if(t == null)
						{
							Error(name, n + 1, "unknown component type " + tok.text);
							last = null;
						}
						else if(t == typeof(Transform)) last = go._transform;
						else
						{
							last = Engine.AddComponent(go, t, false);
							if(last != null) created.Add(last);
						}
					}
				}
			}
			foreach(Assignment a in assignments)
			{
				try
				{
					SetPath(a.target, a.token.Key.Split('.'), 0, a.token, objects);
				}
				catch(Exception ex)
				{
					Error(name, a.line, a.token.text + ": " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException.Message : ex.Message));
				}
			}
			for(int i = 0; i < created.Count; i++) Bind(created[i], root, created);
			foreach(Component c in created)
			{
				if(c is MonoBehaviour) FillDefaults(c, c.GetType(), 0);
			}
			return root;
		}

		static void Error(string view, int line, string message)
		{
			Debug.LogError("View " + view + " line " + line + ": " + message);
		}

		// ---- Lines ----

		static List<Token> Tokenize(string line)
		{
			List<Token> tokens = new List<Token>();
			int i = 0;
			while(i < line.Length)
			{
				while(i < line.Length && char.IsWhiteSpace(line[i])) i++;
				if(i >= line.Length || line[i] == '#') break;
				Token tok = new Token();
				StringBuilder sb = new StringBuilder();
				bool inQuote = false;
				while(i < line.Length && (inQuote || !char.IsWhiteSpace(line[i])))
				{
					char c = line[i];
					if(c == '"')
					{
						inQuote = !inQuote;
						tok.quoted = true;
						i++;
						continue;
					}
					if(inQuote && c == '\\' && i + 1 < line.Length)
					{
						char e = line[i + 1];
						sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e);
						i += 2;
						continue;
					}
					if(!inQuote && c == '=' && tok.eq < 0) tok.eq = sb.Length;
					sb.Append(c);
					i++;
				}
				tok.text = sb.ToString();
				tokens.Add(tok);
			}
			return tokens;
		}

		static GameObject GetOrCreate(Dictionary<string, GameObject> objects, string path)
		{
			path = NormalizePath(path);
			GameObject go;
			if(objects.TryGetValue(path, out go)) return go;
			int slash = path.LastIndexOf('/');
			GameObject parent = slash < 0 ? objects["."] : GetOrCreate(objects, path.Substring(0, slash));
			go = new GameObject(path.Substring(slash + 1), false);
			go._transform._parent = parent._transform;
			parent._transform._children.Add(go._transform);
			objects[path] = go;
			return go;
		}

		static string NormalizePath(string path)
		{
			while(path.StartsWith("./")) path = path.Substring(2);
			path = path.Trim('/');
			return path.Length == 0 ? "." : path;
		}

		static void SetObjectProperty(GameObject go, Token tok, string view, int line)
		{
			string v = tok.Value;
			switch(tok.Key)
			{
				case "@active": go._activeSelf = ParseBool(v); break;
				case "@tag": go.tag = v; break;
				case "@layer":
					int layer;
					if(!int.TryParse(v, out layer)) layer = LayerMask.NameToLayer(v);
					if(layer < 0) Error(view, line, "unknown layer " + v);
					else go.layer = layer;
					break;
				case "@pos": go._transform.localPosition = (Vector3)ParseVector(v, typeof(Vector3)); break;
				case "@rot": go._transform.localEulerAngles = (Vector3)ParseVector(v, typeof(Vector3)); break;
				case "@scale": go._transform.localScale = (Vector3)ParseVector(v, typeof(Vector3)); break;
				default: Error(view, line, "unknown object property " + tok.Key); break;
			}
		}

		// ---- Assignments ----

		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Sets target.parts[i].parts[i+1]... = value; returns target (a struct comes back modified).</summary>
		static object SetPath(object target, string[] parts, int i, Token value, Dictionary<string, GameObject> objects)
		{
			Type t = target.GetType();
			FieldInfo f = FindField(t, parts[i], false);
			PropertyInfo p = f == null ? FindProperty(t, parts[i], false) : null;
			if(f == null && p == null) f = FindField(t, parts[i], true);
			if(f == null && p == null) p = FindProperty(t, parts[i], true);
			if(f == null && p == null) throw new ArgumentException("no field or property " + parts[i] + " on " + t.Name);
			Type mt = f != null ? f.FieldType : p.PropertyType;
			object v;
			if(i == parts.Length - 1) v = Convert(value.Value, value.quoted, mt, objects);
			else
			{
				v = f != null ? f.GetValue(target) : p.GetValue(target, null);
				if(v == null) v = NewInstance(mt);
				v = SetPath(v, parts, i + 1, value, objects);
			}
			if(f != null) f.SetValue(target, v);
			else p.SetValue(target, v, null);
			return target;
		}

		static FieldInfo FindField(Type t, string name, bool ignoreCase)
		{
			for(Type cur = t; cur != null; cur = cur.BaseType)
			{
				foreach(FieldInfo f in cur.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
				{
					if(ignoreCase ? string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase) : f.Name == name) return f;
				}
			}
			return null;
		}

		static PropertyInfo FindProperty(Type t, string name, bool ignoreCase)
		{
			foreach(PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if((ignoreCase ? string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) : p.Name == name) && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static object NewInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch(Exception) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static object Convert(string s, bool quoted, Type type, Dictionary<string, GameObject> objects)
		{
			if(!quoted && s == "null" && !type.IsValueType) return null;
			if(type == typeof(string) || type == typeof(object)) return s;
			if(type == typeof(bool)) return ParseBool(s);
			if(type.IsEnum)
			{
				object r = null;
				foreach(string part in s.Split('|'))
				{
					object e = Enum.Parse(type, part.Trim(), true);
					r = r == null ? e : Enum.ToObject(type, System.Convert.ToInt64(r) | System.Convert.ToInt64(e));
				}
				return r;
			}
			if(type.IsPrimitive || type == typeof(decimal))
			{
				if(s.EndsWith("f") || s.EndsWith("F")) s = s.Substring(0, s.Length - 1);
				return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			}
			if(type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Rect) || type == typeof(Quaternion))
				return ParseVector(s, type);
			if(type.IsArray)
			{
				Type et = type.GetElementType();
				string[] items = s.Length == 0 ? new string[0] : s.Split(';');
				Array arr = Array.CreateInstance(et, items.Length);
				for(int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], false, et, objects), i);
				return arr;
			}
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				if(s.Length > 0)
				{
					foreach(string item in s.Split(';')) list.Add(Convert(item, false, et, objects));
				}
				return list;
			}
			if(typeof(Object).IsAssignableFrom(type)) return ResolveObject(s, type, objects);
			throw new ArgumentException("cannot set a " + type.Name + " from text");
		}

		static Object ResolveObject(string s, Type type, Dictionary<string, GameObject> objects)
		{
			if(s.StartsWith("@"))
			{
				GameObject go;
				if(!objects.TryGetValue(NormalizePath(s.Substring(1)), out go)) throw new ArgumentException("no object " + s.Substring(1) + " in this view");
				return RefFor(go, type, null);
			}
			if(s.StartsWith("Resources/"))
			{
				Object asset = Resources.Load(s.Substring("Resources/".Length), type);
				if(asset != null && !type.IsInstanceOfType(asset)) throw new ArgumentException(s + " is not a " + type.Name);
				return asset;
			}
			Object placeholder = Object.CreatePlaceholder(type, s);
			if(placeholder == null) throw new ArgumentException("a " + type.Name + " needs @Path or Resources/Path");
			return placeholder;
		}

		static bool ParseBool(string s)
		{
			s = s.Trim().ToLowerInvariant();
			return s == "true" || s == "1" || s == "yes";
		}

		static object ParseVector(string s, Type type)
		{
			string[] parts = s.Split(',');
			float[] f = new float[parts.Length];
			for(int i = 0; i < parts.Length; i++)
			{
				string p = parts[i].Trim();
				if(p.EndsWith("f") || p.EndsWith("F")) p = p.Substring(0, p.Length - 1);
				f[i] = float.Parse(p, CultureInfo.InvariantCulture);
			}
			float a = f.Length > 0 ? f[0] : 0f, b = f.Length > 1 ? f[1] : 0f, c = f.Length > 2 ? f[2] : 0f;
			if(type == typeof(Vector2)) return new Vector2(a, b);
			if(type == typeof(Vector3)) return new Vector3(a, b, c);
			if(type == typeof(Vector4)) return new Vector4(a, b, c, f.Length > 3 ? f[3] : 0f);
			if(type == typeof(Color)) return new Color(a, b, c, f.Length > 3 ? f[3] : 1f);
			if(type == typeof(Rect)) return new Rect(a, b, c, f.Length > 3 ? f[3] : 0f);
			if(f.Length > 3) return new Quaternion(a, b, c, f[3]);
			return Quaternion.Euler(a, b, c);
		}

		// ---- Binding ----

		static bool IsRefType(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		static Type BindableElement(Type t)
		{
			if(t.IsArray && t.GetArrayRank() == 1 && IsRefType(t.GetElementType())) return t.GetElementType();
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsRefType(t.GetGenericArguments()[0])) return t.GetGenericArguments()[0];
			return null;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if(f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void Bind(Component c, GameObject root, List<Component> created)
		{
			for(Type cur = c.GetType(); cur != null && cur != typeof(MonoBehaviour) && cur != typeof(Behaviour) && cur != typeof(Component); cur = cur.BaseType)
			{
				foreach(FieldInfo f in cur.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
				{
					if(!IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false)) continue;
					Type ft = f.FieldType;
					Type element = BindableElement(ft);
					if(!IsRefType(ft) && element == null) continue;
					if(!IsUnbound(f.GetValue(c))) continue;
					GameObject named = FindNamed(c._gameObject, f.Name, false) ?? FindNamed(root, f.Name, false)
						?? FindNamed(c._gameObject, f.Name, true) ?? FindNamed(root, f.Name, true);
					if(named == null) continue;
					if(element == null)
					{
						f.SetValue(c, RefFor(named, ft, created));
						continue;
					}
					List<Transform> children = named._transform._children;
					Array arr = Array.CreateInstance(element, children.Count);
					for(int i = 0; i < children.Count; i++) arr.SetValue(RefFor(children[i]._gameObject, element, created), i);
					if(ft.IsArray) f.SetValue(c, arr);
					else
					{
						IList list = (IList)Activator.CreateInstance(ft);
						foreach(object o in arr) list.Add(o);
						f.SetValue(c, list);
					}
				}
			}
		}

		static bool IsUnbound(object v)
		{
			if(v == null) return true;
			Object o = v as Object;
			if((object)o != null) return o == null;
			IList list = v as IList;
			if(list == null) return false;
			foreach(object item in list)
			{
				if(item != null) return false;
			}
			return true;
		}

		/// <summary>The first descendant (not the object itself) with that name, depth first.</summary>
		static GameObject FindNamed(GameObject scope, string name, bool ignoreCase)
		{
			foreach(GameObject go in Engine.Subtree(scope))
			{
				if(go == scope) continue;
				if(ignoreCase ? string.Equals(go._name, name, StringComparison.OrdinalIgnoreCase) : go._name == name) return go;
			}
			return null;
		}

		/// <summary>What a field of type t pointing at go holds: go, its Transform, or its component of type t
		/// (added when missing and t is concrete, if `created` is given).</summary>
		static Object RefFor(GameObject go, Type t, List<Component> created)
		{
			if(t.IsAssignableFrom(typeof(GameObject))) return go;
			Component c = go.GetComponent(t);
			if(c == null && created != null && !t.IsAbstract && typeof(Component).IsAssignableFrom(t))
			{
				c = Engine.AddComponent(go, t, false);
				if(c != null) created.Add(c);
			}
			return c;
		}

		// ---- Unity serializer defaults ----

		static void FillDefaults(object target, Type type, int depth)
		{
			if(depth > 7) return;
			for(Type cur = type; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(object); cur = cur.BaseType)
			{
				foreach(FieldInfo f in cur.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
				{
					if(!IsSerialized(f)) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(target);
					if(IsSerializableClass(ft))
					{
						if(v == null) v = NewInstance(ft);
						FillDefaults(v, ft, depth + 1);
						f.SetValue(target, v);
					}
					else if(v != null) continue;
					else if(ft == typeof(string)) f.SetValue(target, "");
					else if(ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if(ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
				}
			}
		}

		static bool IsSerializableClass(Type t)
		{
			if(!t.IsClass || t.IsAbstract || t.IsGenericType || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if(!t.IsDefined(typeof(SerializableAttribute), false)) return false;
			string asm = t.Assembly.GetName().Name;
			return !(asm.StartsWith("System") || asm.StartsWith("Microsoft") || asm == "mscorlib" || asm == "netstandard");
		}
	}
}
