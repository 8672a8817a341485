/*
 * Keeps a list of word entries loaded from a string table, one per row. InitFromStringTable
 * appends entries, Get finds one by exact text, and ToString joins them one per line.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using System.Collections.Generic;

public class Sensitive : wlDataObject
{
	[Serializable]
	public class SensitiveInfo
	{
		public string words;

		public SensitiveInfo () { }

		public override string ToString ()
		{
			return string.Format ("[SensitiveInfo] {0}", words);
		}			

	}// end inner class

	public List<SensitiveInfo> mList;

	public Sensitive ()
	{
		// The list starts empty and InitFromStringTable only appends to it, so loading twice
		// duplicates every entry.
		mList = new List<SensitiveInfo> ();		
	}

	public override string ToString ()
	{
		string str = string.Empty;
		for (int i = 0; i < mList.Count; i++)
			str += mList [i].ToString () + "\n";
		return str;
	}

	/// <summary>
	/// Get the specified title.
	/// </summary>
	/// <param name="title">Title.</param>
	public SensitiveInfo Get (string title)
	{
		// Returns the first entry whose text equals title, or null when none does.
		return mList.Find (s=>s.words == title);
	}

	public override void InitFromStringTable (string[][] t)
	{
		for (int i = 0; i < t.Length; i++) {
			int j = 0;
			SensitiveInfo ret = new SensitiveInfo ();
			// Only the first cell of each row is read; an empty row throws.
			ret.words = t [i] [j++];

			Debug.Log ("--------" + ret.words);
			mList.Add (ret);
		}
	}

}// end
