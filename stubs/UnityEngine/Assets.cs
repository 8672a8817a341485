// Stands in for UnityEngine.Resources, AssetBundle (read from the stand-in's bundle format, see Serializer.cs),
// AsyncOperation and its requests, and TextAsset. Everything loads at once; requests are done when made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}
	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;
		public AssetBundle assetBundle { get { return m_Bundle; } }
	}
	public sealed class AssetBundleRequest : AsyncOperation { }

	public sealed class AssetBundle : Object
	{
		readonly List<Object> m_Objects = new List<Object>();
		bool m_Unloaded;
		internal AssetBundle() { }

		internal static AssetBundle Read(byte[] binary)
		{
			AssetBundle b = new AssetBundle();
			Serializer.ReadBundle(binary, b.m_Objects);
			return b;
		}
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			try { r.m_Bundle = Read(binary); }
			catch (Exception e) { Debug.LogError("AssetBundle.CreateFromMemory: " + e.Message); }
			return r;
		}

		// the top-level object with that name whose type fits (a component asked of a prefab: the root's component)
		public Object Load(string name, Type type)
		{
			if (m_Unloaded) return null;
			foreach (Object o in m_Objects)
			{
				if (o.m_Destroyed || o.name != name) continue;
				if (type.IsInstanceOfType(o)) return o;
				if (o is GameObject go && typeof(Component).IsAssignableFrom(type))
				{
					Component c = go.GetComponent(type);
					if (c != null) return c;
				}
			}
			return null;
		}
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(); }
		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Unloaded = true;
			if (unloadAllLoadedObjects) foreach (Object o in m_Objects) Engine.DestroyNow(o);
		}
	}

	// Resources: the bundle "resources" in the data path (Engine.SetPaths) made by the editor step, objects named by their path
	// (found without regard to case); once loaded an object is named by the path's last part, as in Unity
	public static class Resources
	{
		static Dictionary<string, List<Object>> s_Objects;
		internal static void Reset() { s_Objects = null; }
		static Dictionary<string, List<Object>> Objects
		{
			get
			{
				if (s_Objects != null) return s_Objects;
				s_Objects = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
				string f = Path.Combine(Engine.s_DataPath ?? "", "resources");
				List<Object> all = new List<Object>();
				if (File.Exists(f)) Serializer.ReadBundle(File.ReadAllBytes(f), all);
				foreach (Object o in all)
				{
					List<Object> l;
					if (!s_Objects.TryGetValue(o.name, out l)) s_Objects[o.name] = l = new List<Object>();
					l.Add(o);
					o.name = o.name.Substring(o.name.LastIndexOf('/') + 1);
				}
				return s_Objects;
			}
		}
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			List<Object> l;
			if (path == null || !Objects.TryGetValue(path, out l)) return null;
			foreach (Object o in l)
			{
				if (o.m_Destroyed) continue;
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
				if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			}
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class TextAsset : Object
	{
		[SerializeField] byte[] m_Bytes = new byte[0];
		internal TextAsset() { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public override string ToString() { return text; }
	}
}
