// Stands in for the Scut client's NetWriter: the server address, the session, and a request body "MsgId=..&Sid=..&Uid=..&ActionId=..&key=value...".
using System;
using System.Globalization;
using System.Text;

public class NetWriter
{
    private static string mUrl;
    private static string mUserID = string.Empty;
    private static string mSessionID = string.Empty;

    private StringBuilder mBody = new StringBuilder();

    // socket 地址 "host:port"
    public static void SetUrl(string url)
    {
        mUrl = url;
    }

    internal static string Url
    {
        get { return mUrl; }
    }

    public static void setUserID(string userID)
    {
        mUserID = userID;
    }

    public static void setSessionID(string sessionID)
    {
        mSessionID = sessionID;
    }

    internal NetWriter(int msgId, int actionId)
    {
        writeInt32("MsgId", msgId);
        writeString("Sid", mSessionID);
        writeString("Uid", mUserID);
        writeInt32("ActionId", actionId);
    }

    public void writeString(string key, string value)
    {
        if (mBody.Length > 0)
        {
            mBody.Append('&');
        }
        mBody.Append(key).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
    }

    public void writeInt32(string key, int value)
    {
        writeString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    internal byte[] ToBytes()
    {
        return Encoding.UTF8.GetBytes(mBody.ToString());
    }
}
