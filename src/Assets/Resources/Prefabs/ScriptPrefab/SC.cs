/*
 * Scrambles strings and ints into hex text by XORing each character with the key plus a fixed
 * salt, cycling through that combined key. FromString and ToString undo each other, and the int
 * pair goes through the int's decimal string.
 */
using System.Text;

/// <summary>
/// 存放的数值用key打乱, 以十六进制字符串保存: FromInt/ToInt, FromString/ToString 各自互逆
/// </summary>
public static class SC
{
	const string SALT = "wl.sc";

	public static string FromInt(string key, int v)
	{
		return FromString(key, v.ToString());
	}

	public static int ToInt(string key, string s)
	{
		return wlUtil.ToInt(ToString(key, s));
	}

	public static string FromString(string key, string s)
	{
		if (s == null)
			return string.Empty;
		string k = key + SALT;
		StringBuilder sb = new StringBuilder(s.Length * 4);
		for (int i = 0; i < s.Length; i++)
		{
			// Each character becomes exactly four lowercase hex digits, so "305" gives twelve.
			sb.Append(((int)(s[i] ^ k[i % k.Length])).ToString("x4"));
		}
		return sb.ToString();
	}

	public static string ToString(string key, string s)
	{
		if (s == null)
			return string.Empty;
		string k = key + SALT;
		StringBuilder sb = new StringBuilder(s.Length / 4);
		// Only whole four-digit groups are read, and a trailing partial group is dropped; any
		// group that is not hex makes the whole result empty.
		for (int i = 0; i + 4 <= s.Length; i += 4)
		{
			int c;
			if (!int.TryParse(s.Substring(i, 4), System.Globalization.NumberStyles.HexNumber, null, out c))
				return string.Empty;
			sb.Append((char)(c ^ k[(i / 4) % k.Length]));
		}
		return sb.ToString();
	}
}
