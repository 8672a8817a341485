// Stand-in for NGUI's Localization: texts by key from the TextAsset "Localization" (CSV, header "KEY,<language>..."); a key not there returns the key.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static TextAsset mAsset;
	static Dictionary<string, string[]> mDictionary;
	static string[] mLanguages;
	static string mLanguage;
	static int mIndex = 0;

	// the language (a column of the header); the first one until set
	public static string language
	{
		get { return Load() && mIndex < mLanguages.Length ? mLanguages[mIndex] : mLanguage; }
		set
		{
			mLanguage = value;
			if (Load() && System.Array.IndexOf(mLanguages, value) < 0) Debug.LogWarning("Localization: no language " + value);
			mIndex = mLanguages != null ? System.Math.Max(0, System.Array.IndexOf(mLanguages, value)) : 0;
		}
	}

	public static string Get(string key)
	{
		if (key == null) return null;
		string[] vals;
		if (Load() && mDictionary.TryGetValue(key, out vals) && mIndex < vals.Length && vals[mIndex] != null)
			return vals[mIndex];
		return key;
	}

	// (re)reads the texts when the installed TextAsset is not the one read last
	static bool Load()
	{
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return false;
		if (asset == mAsset && mDictionary != null) return true;
		mAsset = asset;
		List<List<string>> rows = ReadCSV(asset.text);
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		if (rows.Count == 0) return true;
		List<string> header = rows[0];
		mLanguages = header.GetRange(1, header.Count - 1).ToArray();
		mIndex = System.Math.Max(0, System.Array.IndexOf(mLanguages, mLanguage));
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
			mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
		}
		return true;
	}

	// comma separated rows; a quoted value may hold commas, line breaks and doubled quotes
	static List<List<string>> ReadCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
				else if (c == '"') quoted = false;
				else cell.Append(c);
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Length = 0; }
			else if (c == '\r') { }
			else if (c == '\n')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else cell.Append(c);
		}
		row.Add(cell.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}
