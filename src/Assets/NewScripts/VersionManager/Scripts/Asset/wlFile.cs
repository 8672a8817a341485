using UnityEngine;
using System.IO;

/// <summary>
/// 文件读写: 可写目录, 文件和目录操作, 整个文件按文本存取
/// </summary>
public class wlFile
{
    private static wlFile mInstance = null;

    public static wlFile Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new wlFile();
            }
            return mInstance;
        }
    }

    public static string GetWritePath()
    {
        return Application.persistentDataPath;
    }

    // 文件或目录是否存在
    public static bool FileExists(string path)
    {
        // This is also true for a directory, so a true result does not mean the path can be opened
        // as a file.
        return File.Exists(path) || Directory.Exists(path);
    }

    // 打开写文件, 原有的内容清掉
    public static Stream FileOpenWrite(string path)
    {
        // FileMode.Create truncates an existing file to zero length. The caller owns the returned
        // stream and must dispose it.
        return new FileStream(path, FileMode.Create, FileAccess.Write);
    }

    public static void DirectoryCreate(string path)
    {
        Directory.CreateDirectory(path);
    }

    public static void DirectoryDelete(string path)
    {
        // The delete is recursive, so all contents go as well. It throws if the directory is
        // missing.
        Directory.Delete(path, true);
    }

    // 读出整个文件, 没有或读不了时返回"0"
    public string LoadString(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                return File.ReadAllText(path);
            }
        }
        catch (IOException e)
        {
            Debug.LogError(e.Message);
        }
        // A missing file also yields "0", so callers cannot tell it apart from a file whose text
        // is "0". Only IOException is caught here.
        return "0";
    }

    public bool Write(string path, string text)
    {
        try
        {
            // The whole file is replaced. False is returned only when an IOException occurs.
            File.WriteAllText(path, text);
            return true;
        }
        catch (IOException e)
        {
            Debug.LogError(e.Message);
        }
        return false;
    }

    public void deleteUserInfo(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
