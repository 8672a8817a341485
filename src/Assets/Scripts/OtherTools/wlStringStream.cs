/*
 * Packs ints, int arrays, strings and string dictionaries into one text string. Every number is a
 * fixed four-digit zero-padded field, and every string or collection is preceded by such a length.
 * Reading walks that string with a cursor, so values must be popped in the same order and with the
 * same types as they were pushed.
 */
using System.Collections.Generic;
using UnityEngine;

public class wlStringStream
{
    public static int LENGTH_SIZE = 4;
    public static int MAX_INT = 9999;
    
    private System.Text.StringBuilder mBuilder;
    private string mContent;
    private int mIndex;
    private string mFormat;
	/// <summary>
	/// Writer mode: the format becomes "{0:0000}", so 7 is written as "0007".
	/// </summary>
	public wlStringStream()
	{
        mBuilder = new System.Text.StringBuilder();
        mFormat = "{0:";
        for (int i=0; i<LENGTH_SIZE; ++i)
        {
            mFormat += "0";
        }
        mFormat += "}";
	}

    /// <summary>
    /// Reader mode creates no builder and the writer constructor sets no content, so Push works
    /// only on writer instances and Pop only on instances made here.
    /// </summary>
    public wlStringStream(string s)
    {
        mContent = s;
        mIndex = 0;
    }

    /// <summary>
    /// The string "ab" is written as "0002ab".
    /// </summary>
    public void Push(string s)
    {
        Push(s.Length);
        mBuilder.Append(s);
    }

    public void Push(int v)
    {
        // Larger values are still written, but they take more than four characters, which shifts
        // every later field for a reader.
        if (v > MAX_INT)
        {
            Debug.LogError(string.Format("int length > {0}", MAX_INT));
        }
        mBuilder.Append(string.Format(mFormat, v));
    }

    public void Push(int[] v)
    {
        Push(v.Length);
        for (int i = 0; i < v.Length; ++i)
        {
            Push(v[i]);
        }
    }

    public void Push(Dictionary<string, string> dict)
    {
        mBuilder.Append(string.Format(mFormat, dict.Count));
        foreach (KeyValuePair<string, string> kv in dict)
        {
            Push(kv.Key);
            Push(kv.Value);
        }
    }

    public void Pop(ref string s)
    {
        int len = 0;
        if (Pop(ref len))
        {
            s = mContent.Substring(mIndex, len);
            mIndex += len;
        }
        else
        {
            s = string.Empty;
        }
    }

    public void Pop(Dictionary<string, string> dict)
    {
        int len = 0;
        if (Pop(ref len))
        {
            string key = string.Empty;
            string value = string.Empty;
            for (int i = 0; i < len; ++i)
            {
                Pop(ref key);
                Pop(ref value);
                // Dictionary.Add throws when a key repeats.
                dict.Add(key, value);
            }
        }
    }

    /// <summary>
    /// Always advances four characters, even on failure. Unparsable text reads as 0. Zero or
    /// negative values return false, so callers read no payload: an empty string pops as
    /// string.Empty, and an int array keeps its previous value.
    /// </summary>
    public bool Pop(ref int v)
    {
        v = wlUtil.ToInt(mContent.Substring(mIndex, LENGTH_SIZE));
        mIndex += LENGTH_SIZE;

        if (v <= 0)
            return false;

        return true;
    }

    public void Pop(ref int[] v)
    {
        int len = 0;
        if (Pop(ref len))
        {
            v = new int[len];
            int tmpInt = 0;
            for (int i=0; i<len; ++i)
            {
                Pop(ref tmpInt);
                v[i] = tmpInt;
            }
        }
    }

    public override string ToString()
    {
        return mBuilder.ToString();
    }
}
