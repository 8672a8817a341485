using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// NetworkManager 向 PHP 接口 POST 表单、读取应答用的流
///
/// 请求: application/x-www-form-urlencoded, "key=value&key=value..." (按 Write 的顺序);
///       BeginWrite(true) 时值用 Uri.EscapeDataString 编码.
/// 应答: UTF-8 文本, 一行一个值 ('\n' 分隔, 行尾的 '\r' 忽略), 按 ReadInt / ReadString 的顺序;
///       BeginRead(www, true) 时每行先做 Uri.UnescapeDataString. ReadInt 读一行十进制整数.
///       EndRead() 在每次读取都有对应的行且整数格式正确时返回 true.
///       例: register.php 应答 "1" (成功); promote_code.php / gift.php 应答个数, 然后每项的各行.
/// </summary>
public class PostStream
{
    private bool mUrlEncode;
    private StringBuilder mForm;
    private byte[] mBytes;
    private Dictionary<string, string> mHeaders;
    private string[] mLines;
    private int mLineIndex;
    private bool mReadOk;

    public byte[] BYTES
    {
        get { return mBytes; }
    }

    public Dictionary<string, string> Headers
    {
        get { return mHeaders; }
    }

    public void BeginWrite(bool urlEncode)
    {
        mUrlEncode = urlEncode;
        mForm = new StringBuilder();
    }

    public void Write(string key, string value)
    {
        if (mForm.Length > 0)
        {
            mForm.Append('&');
        }
        mForm.Append(key).Append('=').Append(mUrlEncode ? System.Uri.EscapeDataString(value ?? string.Empty) : value);
    }

    public void EndWrite()
    {
        mBytes = Encoding.UTF8.GetBytes(mForm.ToString());
        mHeaders = new Dictionary<string, string>();
        mHeaders["Content-Type"] = "application/x-www-form-urlencoded";
    }

    public void BeginRead(WWW www, bool urlEncode)
    {
        mUrlEncode = urlEncode;
        mLines = www.text.Split('\n');
        mLineIndex = 0;
        mReadOk = true;
    }

    public bool EndRead()
    {
        return mReadOk;
    }

    public void ReadString(ref string value)
    {
        if (mLineIndex >= mLines.Length)
        {
            mReadOk = false;
            return;
        }
        string line = mLines[mLineIndex++].TrimEnd('\r');
        value = mUrlEncode ? System.Uri.UnescapeDataString(line) : line;
    }

    public void ReadInt(ref int value)
    {
        string line = null;
        ReadString(ref line);
        if (!int.TryParse(line, out value))
        {
            mReadOk = false;
        }
    }
}
