/// <summary>
/// 调试日志, 只在wlUtil.IS_DEBUG时输出
/// </summary>
public static class wlLog
{
    public static void Debug(string s)
    {
        // Logs nothing unless wlUtil.IS_DEBUG is true at call time.
        if (wlUtil.IS_DEBUG)
        {
            UnityEngine.Debug.Log(s);
        }
    }
}
