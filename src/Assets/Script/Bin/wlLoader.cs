/*
 * Loads encoded asset bundles by file name, caches them and hands each one to a callback. Instance
 * finds or makes the single loader component and keeps it across scenes. Load starts the _Load
 * coroutine, which reads the file from the persistent data folder if it is there, else from
 * streaming assets. It then decodes the bytes with VersionManager and builds the bundle in memory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 加载.wl资源包: 可写目录有就用可写目录的, 否则用安装目录的; 用VersionManager解码后生成AssetBundle
/// </summary>
public class wlLoader : MonoBehaviour
{
    private static wlLoader mInstance = null;
    /// <summary>
    /// Filled only after a successful load, so a file that failed is fetched again on the next
    /// call.
    /// </summary>
    private Dictionary<string, AssetBundle> mBundles = new Dictionary<string, AssetBundle>();

    public static wlLoader Instance
    {
        get
        {
            if (mInstance == null)
            {
                // The lookup order is a loader already in the scene, then one added to the
                // GameManager object, which is created if it is absent.
                mInstance = FindObjectOfType(typeof(wlLoader)) as wlLoader;
                if (mInstance == null)
                {
                    GameObject obj = GameObject.Find("GameManager");
                    if (obj == null)
                    {
                        obj = new GameObject("GameManager");
                    }
                    mInstance = obj.AddComponent<wlLoader>();
                }
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }

    public void Load(string file, System.Action<AssetBundle> onLoaded)
    {
        Load(file, onLoaded, null);
    }

    public void Load(string file, System.Action<AssetBundle> onLoaded, System.Action<float> onProgress)
    {
        StartCoroutine(_Load(file, onLoaded, onProgress));
    }

    private IEnumerator _Load(string file, System.Action<AssetBundle> onLoaded, System.Action<float> onProgress)
    {
        AssetBundle bundle;
        mBundles.TryGetValue(file, out bundle);
        if (bundle == null)
        {
            string path = Application.persistentDataPath + "/webresources/" + file;
            if (wlFile.FileExists(path))
            {
                path = "file://" + path;
            }
            else
            {
                path = Application.streamingAssetsPath + "/android/" + file;
            }
            using (WWW w = new WWW(path))
            {
                yield return w;
                if (w.error != null && w.error != string.Empty)
                {
                    // After an error the coroutine still reports progress 1 and calls onLoaded
                    // with null.
                    Debug.LogError(w.error);
                }
                else
                {
                    if (onProgress != null)
                    {
                        // A bundle found in the cache skips this step, so its callers see only
                        // progress 1.
                        onProgress(0.5f);
                    }
                    byte[] by = VersionManager.Instance.Decode(VersionManager.ENCODE_NUM, w.bytes);
                    AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(by);
                    yield return acr;
                    bundle = acr.assetBundle;
                    mBundles[file] = bundle;
                }
            }
        }
        if (onProgress != null)
        {
            onProgress(1f);
        }
        onLoaded(bundle);
    }
}
