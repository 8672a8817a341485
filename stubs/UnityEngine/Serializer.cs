// Stands in for Unity's serialization: which fields are kept, Instantiate's deep copy, and the asset bundle file format.
// Bundle format (JSON, UTF-8): {"format":"UnityEngine stand-in bundle 1","main":ID|null,"objects":[...]}, each object
//   {"id":N,"kind":"GameObject","name":..,"active":..,"layer":..,"tag":..,"static":..,"parent":ID|null,"components":[ID..]}
//   {"id":N,"kind":"Component","type":FULLNAME,"gameObject":ID,"fields":{...}}
//   {"id":N,"kind":"Asset","type":FULLNAME,"name":..,"top":true,"fields":{...}}
// GameObjects come parent first, children in order. Field values follow the declared type: numbers, bool, string, enum as
// its number, byte[] as base64, UnityEngine.Object as the id of an object in the bundle (or null), arrays and List<T> as
// arrays, structs and [Serializable] classes as objects of their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		// the fields Unity keeps: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type; base class first
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (s_Fields.TryGetValue(type, out found)) return found;
			List<FieldInfo> l = new List<FieldInfo>();
			if (type.BaseType != null && type.BaseType != typeof(Object) && type.BaseType != typeof(Component) && type.BaseType != typeof(object) && type.BaseType != typeof(ValueType))
				l.AddRange(Fields(type.BaseType));
			foreach (FieldInfo f in type.GetFields(Flags))
			{
				if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (!IsSerializable(f.FieldType, true)) continue;
				l.Add(f);
			}
			found = l.ToArray();
			s_Fields[type] = found;
			return found;
		}

		static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsClassByValue(Type t) { return !t.IsValueType && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !IsList(t); }
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		// as Unity, a class without a parameterless constructor is made without running one
		static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// Unity gives every serialized collection and [Serializable] class field an instance (never null)
		internal static void FillDefaults(object target) { FillDefaults(target, 0); }
		static void FillDefaults(object target, int depth)
		{
			if (depth > MaxDepth) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t)) f.SetValue(target, New(t));
				else if (IsClassByValue(t)) { object v = New(t); FillDefaults(v, depth + 1); f.SetValue(target, v); }
			}
		}

		// ---------------- Instantiate ----------------

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject;
			Component comp = original as Component;
			if ((object)comp != null) root = comp.m_GameObject;
			if ((object)root == null) return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(root, map);
			foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map))
				if (p.Key is Component) CopyFields(p.Key, p.Value, map);
			copy.name = root.name + "(Clone)";
			Transform rt = root.transform, ct = copy.transform;
			ct.m_LocalPosition = position ?? rt.position;
			ct.m_LocalRotation = rotation ?? rt.rotation;
			ct.m_LocalScale = rt.m_LocalScale;
			Engine.AddTree(copy);
			return (object)comp != null ? map[comp] : copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_Active = src.m_Active; go.layer = src.layer; go.tag = src.tag; go.isStatic = src.isStatic;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = (Component)New(c.GetType());
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in src.transform.m_Children)
			{
				if (ch.m_Destroyed) continue;
				GameObject cc = CloneTree(ch.m_GameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object copy;
			if (original is Material m) copy = new Material(m);
			else
			{
				copy = (Object)New(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
			}
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject) { Messages.Call(copy, "Awake"); Messages.Call(copy, "OnEnable"); }
			return copy;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.FieldType, f.GetValue(src), map, 0));
		}

		static object CopyValue(Type t, object v, Dictionary<Object, Object> map, int depth)
		{
			if (t.IsPrimitive || t.IsEnum) return v;
			if (t == typeof(string)) return v ?? "";
			if (typeof(Object).IsAssignableFrom(t))
			{
				Object o = v as Object;
				if (Object.IsNull(o)) return null;
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = v as Array;
				Array r = Array.CreateInstance(et, a == null ? 0 : a.Length);
				for (int i = 0; i < r.Length; i++) r.SetValue(CopyValue(et, a.GetValue(i), map, depth), i);
				return r;
			}
			if (IsList(t))
			{
				Type et = t.GetGenericArguments()[0];
				IList r = (IList)New(t);
				if (v != null) foreach (object e in (IList)v) r.Add(CopyValue(et, e, map, depth));
				return r;
			}
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return v;
			if (depth >= MaxDepth) return t.IsValueType ? New(t) : null;
			object n = New(t);
			if (v != null) foreach (FieldInfo f in Fields(t)) f.SetValue(n, CopyValue(f.FieldType, f.GetValue(v), map, depth + 1));
			else FillDefaults(n, depth + 1);
			return n;
		}

		// ---------------- bundle writing ----------------

		internal static byte[] WriteBundle(Object mainAsset, Object[] assets)
		{
			Dictionary<Object, int> ids = new Dictionary<Object, int>(ReferenceEqualityComparer.Instance);
			List<Object> order = new List<Object>();
			HashSet<Object> top = new HashSet<Object>(ReferenceEqualityComparer.Instance);
			Queue<Object> pending = new Queue<Object>();
			Action<Object> add = null;
			add = o =>
			{
				if (Object.IsNull(o) || ids.ContainsKey(o)) return;
				GameObject go = o as GameObject;
				if ((object)go == null && o is Component c) go = c.m_GameObject;
				if ((object)go != null)
				{
					GameObject r = go;
					while (r.transform.m_Parent != null) r = r.transform.m_Parent.m_GameObject;
					if (ids.ContainsKey(r)) return;
					top.Add(r);
					AddTree(r, ids, order, pending);
				}
				else
				{
					ids[o] = order.Count; order.Add(o); top.Add(o); pending.Enqueue(o);
				}
			};
			if (!Object.IsNull(mainAsset)) add(mainAsset);
			if (assets != null) foreach (Object o in assets) add(o);
			// dependencies: every object referenced by a serialized field goes in too
			while (pending.Count > 0)
			{
				Object o = pending.Dequeue();
				if (o is GameObject) continue;
				foreach (FieldInfo f in Fields(o.GetType())) CollectRefs(f.FieldType, f.GetValue(o), add, 0);
			}

			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				// The bundle is JSON text, not the binary format Unity's BuildPipeline writes.
				w.WriteString("format", "UnityEngine stand-in bundle 1");
				w.WritePropertyName("main");
				if (!Object.IsNull(mainAsset)) w.WriteNumberValue(ids[mainAsset is Component mc ? mc.m_GameObject : mainAsset]); else w.WriteNullValue();
				w.WriteStartArray("objects");
				for (int i = 0; i < order.Count; i++)
				{
					Object o = order[i];
					w.WriteStartObject();
					w.WriteNumber("id", i);
					if (o is GameObject go)
					{
						w.WriteString("kind", "GameObject");
						w.WriteString("name", go.name);
						w.WriteBoolean("active", go.m_Active);
						w.WriteNumber("layer", go.layer);
						w.WriteString("tag", go.tag);
						w.WriteBoolean("static", go.isStatic);
						w.WritePropertyName("parent");
						if (go.transform.m_Parent != null) w.WriteNumberValue(ids[go.transform.m_Parent.m_GameObject]); else w.WriteNullValue();
						w.WriteStartArray("components");
						foreach (Component c in go.m_Components) if (!c.m_Destroyed) w.WriteNumberValue(ids[c]);
						w.WriteEndArray();
					}
					else
					{
						Component c = o as Component;
						w.WriteString("kind", (object)c != null ? "Component" : "Asset");
						w.WriteString("type", o.GetType().FullName);
						if ((object)c != null) w.WriteNumber("gameObject", ids[c.m_GameObject]);
						else { w.WriteString("name", o.name); w.WriteBoolean("top", top.Contains(o)); }
						w.WriteStartObject("fields");
						foreach (FieldInfo f in Fields(o.GetType()))
						{
							w.WritePropertyName(f.Name);
							WriteValue(w, f.FieldType, f.GetValue(o), ids, 0);
						}
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				w.WriteEndArray();
				w.WriteEndObject();
			}
			return ms.ToArray();
		}

		static void AddTree(GameObject go, Dictionary<Object, int> ids, List<Object> order, Queue<Object> pending)
		{
			ids[go] = order.Count; order.Add(go);
			foreach (Component c in go.m_Components) if (!c.m_Destroyed) { ids[c] = order.Count; order.Add(c); pending.Enqueue(c); }
			foreach (Transform t in go.transform.m_Children) if (!t.m_Destroyed) AddTree(t.m_GameObject, ids, order, pending);
		}

		static void CollectRefs(Type t, object v, Action<Object> add, int depth)
		{
			if (v == null || t.IsPrimitive || t.IsEnum || t == typeof(string)) return;
			if (typeof(Object).IsAssignableFrom(t)) { add((Object)v); return; }
			if (t.IsArray || IsList(t))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				foreach (object e in (IEnumerable)v) CollectRefs(et, e, add, depth);
				return;
			}
			if (depth >= MaxDepth) return;
			foreach (FieldInfo f in Fields(t)) CollectRefs(f.FieldType, f.GetValue(v), add, depth + 1);
		}

		static void WriteValue(Utf8JsonWriter w, Type t, object v, Dictionary<Object, int> ids, int depth)
		{
			if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
			if (t == typeof(float) || t == typeof(double))
			{
				double d = Convert.ToDouble(v);
				if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteStringValue(d.ToString(System.Globalization.CultureInfo.InvariantCulture));
				else if (t == typeof(float)) w.WriteNumberValue((float)v); else w.WriteNumberValue(d);
				return;
			}
			if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
			if (t.IsPrimitive || t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
			if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			if (typeof(Object).IsAssignableFrom(t))
			{
				Object o = v as Object;
				int id;
				if (!Object.IsNull(o) && ids.TryGetValue(o, out id)) w.WriteNumberValue(id); else w.WriteNullValue();
				return;
			}
			if (t == typeof(byte[])) { w.WriteStringValue(Convert.ToBase64String((byte[])v ?? new byte[0])); return; }
			if (t.IsArray || IsList(t))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				w.WriteStartArray();
				if (v != null) foreach (object e in (IEnumerable)v) WriteValue(w, et, e, ids, depth);
				w.WriteEndArray();
				return;
			}
			if (depth >= MaxDepth || v == null) { w.WriteNullValue(); return; }
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(t))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.FieldType, f.GetValue(v), ids, depth + 1);
			}
			w.WriteEndObject();
		}

		// ---------------- bundle reading ----------------

		// the bundle's objects (not in the scene); top-level ones (loadable by name) listed in loadable
		internal static Object ReadBundle(byte[] data, List<Object> loadable)
		{
			// JsonDocument.Parse throws on a bundle built by Unity itself, so only files from
			// WriteBundle can be read here.
			using (JsonDocument doc = JsonDocument.Parse(data))
			{
				JsonElement rootEl = doc.RootElement;
				JsonElement objs = rootEl.GetProperty("objects");
				int n = objs.GetArrayLength();
				Object[] made = new Object[n];
				// pass 1: make the objects and the hierarchy
				foreach (JsonElement e in objs.EnumerateArray())
				{
					int id = e.GetProperty("id").GetInt32();
					string kind = e.GetProperty("kind").GetString();
					if (kind == "GameObject")
					{
						GameObject go = new GameObject(e.GetProperty("name").GetString(), false);
						go.m_Active = e.GetProperty("active").GetBoolean();
						go.layer = e.GetProperty("layer").GetInt32();
						go.tag = e.GetProperty("tag").GetString();
						go.isStatic = e.GetProperty("static").GetBoolean();
						JsonElement p = e.GetProperty("parent");
						if (p.ValueKind == JsonValueKind.Number)
						{
							Transform pt = ((GameObject)made[p.GetInt32()]).transform;
							go.transform.m_Parent = pt;
							pt.m_Children.Add(go.transform);
						}
						else loadable.Add(go);
						made[id] = go;
					}
					else
					{
						Type t = Engine.FindType(e.GetProperty("type").GetString());
						if (t == null) { Debug.LogError("bundle: unknown type " + e.GetProperty("type").GetString()); continue; }
						if (kind == "Component")
						{
							GameObject go = (GameObject)made[e.GetProperty("gameObject").GetInt32()];
							Component c;
							if (t == typeof(Transform)) c = go.transform;
							else { c = (Component)New(t); c.m_GameObject = go; go.m_Components.Add(c); }
							made[id] = c;
						}
						else
						{
							Object o = (Object)New(t);
							o.name = e.GetProperty("name").GetString();
							made[id] = o;
							JsonElement top;
							if (!e.TryGetProperty("top", out top) || top.GetBoolean()) loadable.Add(o);
						}
					}
				}
				// pass 2: the fields
				foreach (JsonElement e in objs.EnumerateArray())
				{
					JsonElement fields;
					Object o = made[e.GetProperty("id").GetInt32()];
					if (o == null || !e.TryGetProperty("fields", out fields)) continue;
					ReadFields(o, fields, made, 0);
				}
				foreach (Object o in made)
					if (o is ScriptableObject) Messages.Call(o, "OnEnable");
				JsonElement main = rootEl.GetProperty("main");
				return main.ValueKind == JsonValueKind.Number ? made[main.GetInt32()] : null;
			}
		}

		static void ReadFields(object target, JsonElement fields, Object[] made, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				JsonElement v;
				if (fields.TryGetProperty(f.Name, out v)) f.SetValue(target, ReadValue(f.FieldType, v, made, depth));
				else if (f.GetValue(target) == null) f.SetValue(target, CopyValue(f.FieldType, null, null, depth));
			}
		}

		static object ReadValue(Type t, JsonElement v, Object[] made, int depth)
		{
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True;
			if (t == typeof(float)) return v.ValueKind == JsonValueKind.String ? float.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetSingle();
			if (t == typeof(double)) return v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble();
			if (t == typeof(ulong)) return v.GetUInt64();
			if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(v.GetInt64(), t);
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : "";
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (v.ValueKind != JsonValueKind.Number) return null;
				Object o = made[v.GetInt32()];
				if (o is GameObject go && t != typeof(GameObject) && t != typeof(Object)) return go.GetComponent(t);
				return t.IsInstanceOfType(o) ? o : null;
			}
			if (t == typeof(byte[])) return v.ValueKind == JsonValueKind.String ? Convert.FromBase64String(v.GetString()) : new byte[0];
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, v.ValueKind == JsonValueKind.Array ? v.GetArrayLength() : 0);
				int i = 0;
				if (v.ValueKind == JsonValueKind.Array) foreach (JsonElement e in v.EnumerateArray()) a.SetValue(ReadValue(et, e, made, depth), i++);
				return a;
			}
			if (IsList(t))
			{
				Type et = t.GetGenericArguments()[0];
				IList l = (IList)New(t);
				if (v.ValueKind == JsonValueKind.Array) foreach (JsonElement e in v.EnumerateArray()) l.Add(ReadValue(et, e, made, depth));
				return l;
			}
			object n = New(t);
			if (v.ValueKind == JsonValueKind.Object && depth < MaxDepth) ReadFields(n, v, made, depth + 1);
			else if (!t.IsValueType) FillDefaults(n, depth + 1);
			return n;
		}
	}
}
