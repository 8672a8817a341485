// Stands in for UnityEngine.PlayerPrefs: kept in "playerprefs.json" in the parent folder of Application.persistentDataPath,
// written at each change and on Save (kept in memory only while no persistent path is set).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Prefs;   // value with a type prefix: "s:", "i:", "f:"

		internal static void Reset() { s_Prefs = null; }
		static string FilePath
		{
			get
			{
				string p = Engine.s_PersistentDataPath;
				if (string.IsNullOrEmpty(p)) return null;
				string dir = Path.GetDirectoryName(Path.GetFullPath(p).TrimEnd('/', '\\'));
				return Path.Combine(dir ?? p, "playerprefs.json");
			}
		}
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (s_Prefs != null) return s_Prefs;
				string f = FilePath;
				s_Prefs = f != null && File.Exists(f)
					? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f))
					: new Dictionary<string, string>();
				return s_Prefs;
			}
		}

		public static void Save()
		{
			string f = FilePath;
			if (f == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(f));
			File.WriteAllText(f, JsonSerializer.Serialize(Prefs));
		}
		static void Set(string key, string value) { Prefs[key] = value; Save(); }
		static string Get(string key, char type)
		{
			string v;
			return Prefs.TryGetValue(key, out v) && v.Length >= 2 && v[0] == type ? v.Substring(2) : null;
		}

		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
