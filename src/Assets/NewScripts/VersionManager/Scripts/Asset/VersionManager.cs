/*
 * Keeps a local cache of AssetBundle files (".wl") in sync with a remote server and serves prefabs
 * from those bundles. Init copies the bundled config and per-file state file ("myconfig") into the
 * writable directory if they are missing. ReadVersion then downloads the remote config with a
 * three-second timeout and replaces the local one when the remote version number is higher.
 * Handler builds the object-to-bundle map, compares each bundle's recorded version with the
 * config, and starts downloads for stale entries. GetGameObjBySingleName and GetGameObjByAssetName
 * resolve through three tiers: cached objects, loaded bundles, then a queued file load that serves
 * every waiting caller. Every config and state file is stored in the Encode/Decode byte layout
 * defined at the bottom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
public class VersionManager : MonoBehaviour
{ 
    /// <summary>
    /// Set by ReadVersion when the remote config request runs past three seconds; Init resets it to
    /// false on every run.
    /// </summary>
    public bool WWW_TIMEOUT;
    /// <summary>
    /// Request shared between _NewWWW, which creates it, and ReadVersion, which polls isDone on it
    /// from a separate coroutine.
    /// </summary>
    private WWW wwwTimeOut;
    public float testTime;
    /// <summary>
    /// Invoked once at the end of Handler, after the download requests for stale bundles have been
    /// issued.
    /// </summary>
    public delegate void InitFinish();
    /// <summary>
    /// Callback for single-object loads: receives the loaded object (null when the bundle file
    /// could not be read) plus the caller's param passed back unchanged.
    /// </summary>
    public delegate void OnGameObj(Object o, object param);
    /// <summary>
    /// Callback for whole-bundle loads: called once per object with the total count and a 1-based
    /// index, or once with (null, 0, 0) when the bundle file could not be read.
    /// </summary>
    public delegate void OnGameObjByAssetName(Object o, int maxnum, int curnum);
    /// <summary>
    /// Upper bound for mExistPrefabs; at this count, one entry is evicted before each new object is
    /// cached.
    /// </summary>
    private static int EXIST_PREFABS_MAXCOUNT=1000;
    public enum VersionState
    {
        Normal=0,
        Downloading=1
    }
    /// <summary>
    /// Config path picked by Handler, whichever of the installed or writable config carries the
    /// higher version number.
    /// </summary>
    private string mBiggerPath;
    /// <summary>
    /// Version read from the writable config by ReadVersion; RegenerateMycfg writes it as the
    /// header of myconfig.
    /// </summary>
    private int mVersionNum;
    /// <summary>
    /// streamingAssets directory read through WWW; it also serves as the fallback source when a
    /// bundle is absent from the writable directory.
    /// </summary>
    private static string PATH_INSTALLED;
    private static string PATH_WRITABLE;
    private static string PATH_WRITABLE_WRITE;
    public static string WEB_CONFIG_PATH;
    public static string WEB_ASSET_PATH;
    public static string WEB_RESOURCES_PATH;
    /// <summary>
    /// Object name to bundle name, filled from the cube name lists in the config that Handler
    /// chooses.
    /// </summary>
    private Dictionary<string, string> mObjectName = new Dictionary<string, string>();
    /// <summary>
    /// Per-bundle download state loaded from myconfig and written back by RegenerateMycfg.
    /// </summary>
    private Dictionary<string, MyVersionFile> mMyVersion = new Dictionary<string, MyVersionFile>();
    /// <summary>
    /// Bundle name to version and remote path, taken from the writable config.
    /// </summary>
    private Dictionary<string, VersionFile> mVersionFile = new Dictionary<string, VersionFile>();
    private Dictionary<string, VersionFile> mInatallVersionFile = new Dictionary<string, VersionFile>();
    /// <summary>
    /// Cache of objects already loaded from bundles, each stamped with the time of its last use for
    /// eviction.
    /// </summary>
    private Dictionary<string, ExistPrefabInfo> mExistPrefabs = new Dictionary<string, ExistPrefabInfo>();
    private List<ExistPrefabInfo> mExistArray = new List<ExistPrefabInfo>();
    /// <summary>
    /// Bundles that have finished loading, keyed by bundle name, so that later requests skip the
    /// file load.
    /// </summary>
    private Dictionary<string, AssetBundle> mAssetBundle = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Single-object requests queued per bundle while that bundle's file is still loading.
    /// </summary>
    private Dictionary<string, List<LoadInfo>> mLoad = new Dictionary<string, List<LoadInfo>>();
    /// <summary>
    /// Whole-bundle requests queued per bundle; the first entry's MBundle is set once the bundle
    /// has loaded.
    /// </summary>
    private Dictionary<string, List<LoadAllInfo>> mLoadAllAsset = new Dictionary<string, List<LoadAllInfo>>();
    /// <summary>
    /// Bundle names whose load has started, so that a second request for the same bundle joins the
    /// queue instead of starting another load.
    /// </summary>
    private List<string> mExistAssetName = new List<string>();
    private static VersionManager mInstance = null;
    /// <summary>
    /// Segment count passed to every Encode and Decode call, so writer and reader must share this
    /// value.
    /// </summary>
    public static int ENCODE_NUM = 2;
    public static string CONFIGFILE_NAME = "config.wl";
    public static string MYFILE_NAME = "myconfig.wl";
    public static string[] INIT_PREFABS = new string[] { "dnf.wl", "0", "lol.wl", "0" };
    /// <summary>
    /// Object names left out when a whole bundle is loaded by asset name.
    /// </summary>
    private static string[] mAssetName=new string[]{ "map1","map2","map3"};
    void Awake()
    {
        string UrlBase = NetworkManager.Instance.GetUrlBase();
        // Paths are static but set here, so they stay unset until a VersionManager has awoken;
        // NetworkManager supplies the server base address.
        VersionManager.PATH_INSTALLED = Application.streamingAssetsPath + "/android/";
        // The trailing slash means callers append bare file names, as in PATH_WRITABLE +
        // CONFIGFILE_NAME.
        VersionManager.PATH_WRITABLE ="file://"+ Application.persistentDataPath + "/webresources/";
        VersionManager.WEB_CONFIG_PATH = UrlBase + "arale_android/config.wl";
        VersionManager.WEB_ASSET_PATH = UrlBase + "arale_android/ver1/";
        VersionManager.WEB_RESOURCES_PATH = Application.persistentDataPath + "/webresources";
    }
    /// <summary>
    /// Lazy singleton: it reuses any existing component; otherwise it attaches one to the
    /// "GameManager" object, creating that object if needed.
    /// </summary>
    public static VersionManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = (VersionManager)FindObjectOfType(typeof(VersionManager));
                if (mInstance == null)
                {
                    GameObject GameMessage = GameObject.Find("GameManager");
                    if (GameMessage == null)
                    {
                        GameMessage = new GameObject("GameManager");
                    }
                    mInstance = GameMessage.AddComponent<VersionManager>();
                }
                // Keeps the manager and its caches alive across scene loads.
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Started as its own coroutine so that ReadVersion can poll wwwTimeOut.isDone and give up
    /// after a deadline instead of waiting on the request.
    /// </summary>
    private IEnumerator _NewWWW(string path)
    {
        wwwTimeOut = new WWW(path);
        yield return wwwTimeOut;
    } 

    /// <summary>
    /// Entry point; must be run through StartCoroutine. It clears all state, seeds the writable
    /// directory from the installed copies, then chains into ReadVersion and Handler, which finally
    /// calls mInitFinish.
    /// </summary>
    public IEnumerator Init(InitFinish mInitFinish)
    {
        testTime = Time.realtimeSinceStartup;
        WWW_TIMEOUT = false;
        mObjectName.Clear();
        mMyVersion.Clear();
        mVersionFile.Clear();
        mInatallVersionFile.Clear();
        mAssetBundle.Clear();
        mExistPrefabs.Clear();
        mLoad.Clear();
        mLoadAllAsset.Clear();
        mExistAssetName.Clear();
        // Creates the writable directory before the copy steps below write config.wl and
        // myconfig.wl into it.
        if (!wlFile.FileExists(VersionManager.WEB_RESOURCES_PATH))
        {
            wlFile.DirectoryCreate(VersionManager.WEB_RESOURCES_PATH);
        }
        //读取Installed版本，为之后拷贝做准备
        string path = PATH_INSTALLED + CONFIGFILE_NAME;
        using (WWW w = new WWW(path))
        {
            yield return w;
            if (w.error != null && w.error != string.Empty)
            {
                Debug.LogError(w.error);
            }
            try
            {
                // Installed config layout: uint32 version, uint32 entry count, then per entry a
                // bundle name, uint32 version, path string, uint32 name count and that many name
                // strings, which are skipped here.
                using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                {
                    VersionFile vf = new VersionFile();
                    int mVersionNum = (int)br.ReadUInt32();
                    int filenum = (int)br.ReadUInt32();
                    for (int i = 0; i < filenum; ++i)
                    {
                        string wlName = br.ReadString();
                        vf.Version = (int)br.ReadUInt32();
                        string mParth = br.ReadString();
                        int cubenum = (int)br.ReadUInt32();
                        for (int j = 0; j < cubenum; j++)
                        {
                            br.ReadString();
                        }
                        mInatallVersionFile.Add(wlName, vf);
                    }
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
            }
        }
        //判断Config文件是否存在
        bool configflag = false;
        // Only seeds config.wl on first run; a file already present, possibly newer from the
        // server, is left alone.
        configflag = wlFile.FileExists(VersionManager.WEB_RESOURCES_PATH + "/" + CONFIGFILE_NAME);
        if (!configflag)
        {
            Debug.Log("copy");
            path = PATH_INSTALLED + CONFIGFILE_NAME;
            using (WWW w = new WWW(path))
            {
                yield return w;
                if (w.error != null && w.error != string.Empty)
                {
                    Debug.LogError(w.error);
                }
                try
                {
                    using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                    {
                        try
                        {
                            string pathwrite = VersionManager.WEB_RESOURCES_PATH + "/" + CONFIGFILE_NAME;
                            // Writes the bytes as received, so the copy keeps the encoded form
                            // that later readers Decode.
                            using (BinaryWriter bw = new BinaryWriter(wlFile.FileOpenWrite(pathwrite))) 
                            {
                                bw.Write(w.bytes);
                            }
                        }
                        catch (IOException e)
                        {
                            Debug.LogError(e.Message);
                        }
                    }
                }
                catch (IOException e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }

        //判断Myconfig文件是否存在
        bool flag = false;
        // A missing myconfig is rebuilt from the installed config, with each bundle marked as
        // already at its installed version.
        flag = wlFile.FileExists(VersionManager.WEB_RESOURCES_PATH + "/" + VersionManager.MYFILE_NAME);
        if (!flag)
        {
            path = PATH_INSTALLED + CONFIGFILE_NAME;
            using (WWW w = new WWW(path))
            {
                yield return w;
                if (w.error != null && w.error != string.Empty)
                {
                    Debug.LogError(w.error);
                }
                try
                {
                    using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                    {
                        try
                        {
                            string pathwrite = VersionManager.WEB_RESOURCES_PATH + "/" + VersionManager.MYFILE_NAME;
                            // Per entry this writes name, current version, temp file name, temp
                            // version, path and state, the same order Handler reads back from
                            // myconfig.
                            using (BinaryWriter bw = new BinaryWriter(wlFile.FileOpenWrite(pathwrite)))
                            {
                                int mVersionNum = (int)br.ReadUInt32();
                                bw.Write(mVersionNum);
                                int num = (int)br.ReadUInt32();
                                bw.Write(num);
                                for (int i = 0; i < num; i++)
                                {
                                    string wlName = br.ReadString();
                                    int curver = (int)br.ReadUInt32();
                                    string filepath = br.ReadString();
                                    bw.Write(wlName);
                                    bw.Write(curver);
                                    // An empty temp name together with a temp version equal to the
                                    // current version and state 0 (Normal) means Handler will not
                                    // schedule a download for the entry.
                                    bw.Write(string.Empty);
                                    bw.Write(curver);
                                    bw.Write(filepath);
                                    bw.Write(0);
                                    int cubenum = (int)br.ReadUInt32();
                                    for (int j = 0; j < cubenum; j++)
                                    {
                                        br.ReadString();
                                    }
                                }
                            }
                        }
                        catch (IOException e)
                        {
                            Debug.LogError(e.Message);
                        }
                    }
                }
                catch (IOException e)
                {
                    Debug.LogError(e.Message);
                }
            }
            // myconfig was written in plain form above; EncodeMyconfig re-reads it and rewrites it
            // encoded so that Handler's Decode can parse it.
            StartCoroutine(EncodeMyconfig());
        }
        // The version check against the server runs next and then hands off to Handler.
        StartCoroutine(ReadVersion(mInitFinish));
    }
    /// <summary>
    /// Runs after ReadVersion. It decides which config lists the objects, loads myconfig and the
    /// writable config, marks bundles whose recorded version differs from the config, and starts
    /// their downloads.
    /// </summary>
    private IEnumerator Handler(InitFinish mInitFinish)
    {
        // -2 marks a config that could not be read or parsed.
        int InstalledVersion = -2;
        int WritableVersion = -2;
        //读取自带Config文件
        string wpath1 = PATH_INSTALLED + CONFIGFILE_NAME;
        using (WWW w = new WWW(wpath1))
        {
            yield return w;
            if (w.error != null && w.error != string.Empty)
            {
                Debug.LogError(w.error);
            }
            else
            {
                try
                {
                    using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                    {
                        int version = (int)br.ReadUInt32();
                        InstalledVersion = version;
                    }
                }
                catch (IOException e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }
        string wpath2 = PATH_WRITABLE + CONFIGFILE_NAME;
        using (WWW w = new WWW(wpath2))
        {
            yield return w;
            if (w.error != null && w.error != string.Empty)
            {
                Debug.LogError(w.error);
            }
            else
            {
                try
                {
                    using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                    {
                        int version = (int)br.ReadUInt32();
                        WritableVersion = version;
                    }
                }
                catch (IOException e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }
        //传输较大列表
        if (WritableVersion == -2)
        {
            // With no readable writable config, the installed list is used.
            mBiggerPath = wpath1;
        }
        else if (InstalledVersion != WritableVersion)
        {
            // Higher version wins; for example installed 3 and writable 5 picks the writable
            // config, while installed 5 and writable 3 picks the installed one.
            if (InstalledVersion > WritableVersion)
            {
                mBiggerPath = wpath1;
            }
            else
            {
                mBiggerPath = wpath2;
            }
        }
        else
        {
            // Equal versions, including both at -2, fall back to the writable config.
            mBiggerPath = wpath2;
        }
        //将读取列表写入mObjectName
        using (WWW w = new WWW(mBiggerPath))
        {
            yield return w;
            if (w.error != null && w.error != string.Empty)
            {
                Debug.LogError(w.error);
            }
            try
            {
                // Object names must be unique across all bundles: Dictionary.Add throws
                // ArgumentException on a repeat, and the IOException catch does not take it.
                using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                {
                    int Version = (int)br.ReadUInt32();
                    int num = (int)br.ReadUInt32();
                    for (int i = 0; i < num; ++i)
                    {
                        string wlName = br.ReadString();
                        int version = (int)br.ReadUInt32();
                        string path = br.ReadString();
                        int cubenum = (int)br.ReadUInt32();
                        for (int j = 0; j < cubenum; j++)
                        {
                            string key = br.ReadString();
                            mObjectName.Add(key, wlName);
                        }
                    }
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
            }
        }
        //读取Myconfig文件
        string myconfigpath = PATH_WRITABLE + MYFILE_NAME;
        // myconfig entries become MyVersionFile records keyed by bundle name; a missing file
        // leaves mMyVersion empty, so every bundle is treated as new below.
        using (WWW w = new WWW(myconfigpath))
        {
            yield return w;
            if (w.error != null && w.error != string.Empty)
            {
                Debug.LogError(w.error);
            }
            else
            {
                try
                {
                    using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                    {
                        int curver = (int)br.ReadUInt32();
                        int num = (int)br.ReadUInt32();
                        for (int i = 0; i < num; ++i)
                        {
                            MyVersionFile mTfile = new MyVersionFile();
                            string name = br.ReadString();
                            mTfile.CurVersion = (int)br.ReadUInt32();
                            mTfile.Tempfilename = br.ReadString();
                            mTfile.TempfileVersion = (int)br.ReadUInt32();
                            mTfile.TempfilePath = br.ReadString();
                            mTfile.TempfileState = (int)br.ReadUInt32();
                            mMyVersion.Add(name, mTfile);
                        }
                    }
                }
                catch (IOException e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }
        //读取Config文件
        string configpath = PATH_WRITABLE + CONFIGFILE_NAME;
        // The writable config supplies each bundle's target version and remote path; the name
        // lists are read only to advance the stream.
        using (WWW w = new WWW(configpath))
        {
            yield return w;
            if (w.error != null && w.error != string.Empty)
            {
                Debug.LogError(w.error);
            }
            else
            {
                try
                {
                    using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                    {
                        int mVersionNum = (int)br.ReadUInt32();
                        int filenum = (int)br.ReadUInt32();
                        for (int i = 0; i < filenum; ++i)
                        {
                            VersionFile vf = new VersionFile();
                            string wlName = br.ReadString();
                            vf.Version = (int)br.ReadUInt32();
                            vf.MPath = br.ReadString();
                            int cubenum = (int)br.ReadUInt32();
                            for (int j = 0; j < cubenum; ++j)
                            {
                                string cubename = br.ReadString();
                            }
                            mVersionFile.Add(wlName, vf);
                        }
                    }
                }
                catch (IOException e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }
        //判断mVersionfile是否出现前差后无
        foreach (string key in mVersionFile.Keys)
        {
            // A bundle listed in the config but absent from myconfig gets a fresh record in
            // Downloading state with a unique temp name.
            if (!mMyVersion.ContainsKey(key))
            {
                MyVersionFile mvfile = new MyVersionFile();
                mvfile.CurVersion = mVersionFile[key].Version;
                int rannum = Random.Range(0, 10000);
                // The temp name is the bundle name plus ".wl", a yyyyMMdd date stamp and a random
                // number from 0 to 9999, so repeated attempts on the same bundle are unlikely to
                // collide.
                string tName = key + ".wl" + System.DateTime.Now.ToString("yyyyMMdd") + rannum.ToString();
                mvfile.Tempfilename = tName;
                mvfile.TempfileVersion = mVersionFile[key].Version;
                mvfile.TempfilePath = mVersionFile[key].MPath;
                mvfile.TempfileState = (int)VersionState.Downloading;
                mMyVersion.Add(key, mvfile);
            }
        }
        // The inner loop acts as a key lookup: for each bundle whose recorded CurVersion differs
        // from the config version, it points the temp fields at the new version and marks it
        // Downloading.
        foreach (string key in mVersionFile.Keys)
        {
            foreach (string mkey in mMyVersion.Keys)
            {
                if (key == mkey)
                {
                    if (mMyVersion[mkey].CurVersion != mVersionFile[key].Version)
                    {
                        mMyVersion[mkey].TempfileVersion = mVersionFile[key].Version;
                        mMyVersion[mkey].TempfilePath = mVersionFile[key].MPath;
                        int rannum = Random.Range(0, 10000);
                        string tName = mkey + ".wl" + System.DateTime.Now.ToString("yyyyMMdd") + rannum.ToString();
                        mMyVersion[mkey].Tempfilename = tName;
                        mMyVersion[mkey].TempfileState = (int)VersionState.Downloading;
                    }
                }
            }
        }
        Dictionary<string, MyVersionFile>.ValueCollection MyVersionValue = mMyVersion.Values;
        foreach (MyVersionFile mvf in MyVersionValue)
        {
            // An entry needs a download when its temp version is ahead of its current version or a
            // previous attempt left it in Downloading state.
            if (mvf.CurVersion != mvf.TempfileVersion || mvf.TempfileState == (int)VersionState.Downloading)
            {
                string findName = string.Empty;
                // The key is recovered by comparing references, because the loop runs over values
                // alone.
                foreach (KeyValuePair<string, MyVersionFile> kv in mMyVersion)
                {
                    if (kv.Value == mvf)
                    {
                        findName = kv.Key;
                        LoadWebAsset(mvf.Tempfilename, findName, mvf.TempfilePath, mvf, null);
                        break;
                    }
                }
            }
        }

        // The callback fires right after the downloads are requested; their results arrive later
        // through LoadDoneHandler.
        if (mInitFinish != null)
        {
            mInitFinish();
        }
    }
    /// <summary>
    /// Adds a FileDownload component for each call; mparam is the MyVersionFile record, which
    /// LoadDoneHandler casts back from its value argument.
    /// </summary>
    private void LoadWebAsset(string tname, string name, string webconfigpath, object mparam,object param)
    {
        string path = VersionManager.WEB_RESOURCES_PATH + "/" + tname;
        FileDownload myFileDownload = this.gameObject.AddComponent<FileDownload>();
        // Passes the bundle's path under the resources directory, the temp-name path, and the
        // remote address webconfigpath + name + ".wl", with LoadDoneHandler as the completion
        // callback.
        myFileDownload.Load(string.Empty,null, string.Empty, VersionManager.WEB_RESOURCES_PATH + "/" + name + ".wl", path, webconfigpath + name + ".wl", mparam, new FileDownload.LoadFinish(LoadDoneHandler), name,param, null,null,null);
    }
    /// <summary>
    /// Like LoadWebAsset, but it also forwards the object name, callback, stream path and type, so
    /// that a successful download goes on to load the object through LoadDoneHandler.
    /// </summary>
    private void LoadWebAssetThenLoad(string name, string streamPath, string tname, string findname, string webconfigpath, object mparam, OnGameObj func,object param,System.Type mType)
    {
        string path = VersionManager.WEB_RESOURCES_PATH + "/" + tname;
        this.gameObject.AddComponent<FileDownload>();
        this.gameObject.GetComponent<FileDownload>().Load(name, func, streamPath, VersionManager.WEB_RESOURCES_PATH + "/" + findname + ".wl", path, webconfigpath + findname + ".wl", mparam, new FileDownload.LoadFinish(LoadDoneHandler), findname,param,null,null, mType);
    }
    /// <summary>
    /// Builds its own temp name in the same pattern as Handler and downloads from WEB_ASSET_PATH,
    /// with LoadDoneHandlerByAssetName as the completion callback.
    /// </summary>
    private void LoadWebAssetThenLoadByAssetName(string AssetName, OnGameObjByAssetName func,System.Type mType)
    {
        int rannum=Random.Range(0, 10000);
        string tName = AssetName + ".wl" + System.DateTime.Now.ToString("yyyyMMdd") + rannum.ToString();
        string path = VersionManager.WEB_RESOURCES_PATH + "/" + tName;
        this.gameObject.AddComponent<FileDownload>();
        Debug.Log("mark2");
        this.gameObject.GetComponent<FileDownload>().Load(string.Empty, null, string.Empty, VersionManager.WEB_RESOURCES_PATH + "/" + AssetName + ".wl", path, VersionManager.WEB_ASSET_PATH + AssetName + ".wl", null, null, AssetName,null,func, new FileDownload.LoadFinish2(LoadDoneHandlerByAssetName), mType);
    }
    private void LoadDoneHandlerByAssetName(string AssetName, OnGameObjByAssetName func, bool isSucess,System.Type mType)
    { 
        if (isSucess == true && func != null)
        {  
        }
    }
    /// <summary>
    /// Completion callback for downloads started by Handler or LoadWebAssetThenLoad; value must be
    /// the MyVersionFile record for findname.
    /// </summary>
    private void LoadDoneHandler(string prefabname, OnGameObj func, string streamPath, bool isSucess,object value,string name,string findname,System.Type mType,object param)
    {
        MyVersionFile mTfile =(MyVersionFile) value;
        if (isSucess == true)
        {
            if (func != null)
            {
                StartCoroutine(LoadHandler(prefabname, findname, func, streamPath, mType,param,false,null));
            }
            // On success the entry is marked current, so the next Handler run will not fetch it
            // again.
            mTfile.CurVersion = mTfile.TempfileVersion;
            mTfile.TempfileState = (int)VersionState.Normal;
            mMyVersion[findname] = mTfile;
        }
        else
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // A failed download while online resets CurVersion to 0; for example, with a
                // config version of 4, the next Handler run sees 0 != 4 and schedules the download
                // again.
                mTfile.CurVersion = 0;
                mTfile.TempfileState = (int)VersionState.Normal;
                mMyVersion[findname] = mTfile;
            }
            else if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Offline failures leave the record unchanged, so its Downloading state brings a
                // retry on the next Handler run.
                Debug.Log("网络异常！！！");
            }
        }
        // Persists the updated state after each completed download, whatever its result.
        RegenerateMycfg();
    }
    /// <summary>
    /// Writes myconfig in the same plain layout Init creates; int and uint both take four bytes, so
    /// Handler reads every field with ReadUInt32.
    /// </summary>
    private void RegenerateMycfg()
    {
        try
        {
            string mypath = VersionManager.WEB_RESOURCES_PATH + "/" + MYFILE_NAME;
            using (BinaryWriter bw = new BinaryWriter(wlFile.FileOpenWrite(mypath)))
            {
                bw.Write(mVersionNum);
                bw.Write(mMyVersion.Count);
                foreach (string key in mMyVersion.Keys)
                {
                    bw.Write(key);
                    bw.Write(mMyVersion[key].CurVersion);
                    bw.Write(mMyVersion[key].Tempfilename);
                    bw.Write((uint)mMyVersion[key].TempfileVersion);
                    bw.Write(mMyVersion[key].TempfilePath);
                    bw.Write((uint)mMyVersion[key].TempfileState);
                }
                bw.Flush();
            }
        }
        catch (IOException e)
        {
            Debug.LogError(e.Message);
        }
        // The file just written is in plain form; this call turns it into the encoded form Handler
        // expects.
        StartCoroutine(EncodeMyconfig());
    }
    /// <summary>
    /// Maps a relative name into the WWW-readable writable directory.
    /// </summary>
    private string GetFileWritePath(string relativePath)
    {
        return PATH_WRITABLE + relativePath;
    }
    //读取当前版本
    private IEnumerator ReadVersion(InitFinish mInitFinish)
    {
        // mVersionNum comes from the local writable config; if that read fails it keeps its
        // earlier value (0 before any successful read).
        string configpath = PATH_WRITABLE + CONFIGFILE_NAME;
        using (WWW w = new WWW(configpath))
        {
            yield return w;
            if (w.error != null && w.error != string.Empty)
            {
                Debug.LogError(w.error);
            }
            else
            {
                try
                {
                    using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, w.bytes))))
                    {
                        mVersionNum = (int)br.ReadUInt32();
                    }
                }
                catch (IOException e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }
        //获取当前时间
        float startTime = Time.realtimeSinceStartup;
        //检查是否连接超时
        StartCoroutine(_NewWWW(WEB_CONFIG_PATH));
        // Polls once per fixed update; after three seconds of real time the request is dropped and
        // WWW_TIMEOUT set.
        while (!wwwTimeOut.isDone)
        {
            if (Time.realtimeSinceStartup - startTime >= 3)
            {
                WWW_TIMEOUT = true;
                StopCoroutine("_NewWWW");
                wwwTimeOut.Dispose();
                break;
            }
            yield return new WaitForFixedUpdate();
        }
        // On a timeout or an error the local config stays as it is, and Handler still runs with
        // whatever is on disk.
        if (WWW_TIMEOUT || wwwTimeOut.error != null)
        {
            Debug.LogError("time out " + WEB_CONFIG_PATH);
        }
        else
        {
            try
            {
                using (BinaryReader br = new BinaryReader(new MemoryStream(Decode(ENCODE_NUM, wwwTimeOut.bytes))))
                {
                    int mWebVersion = (int)br.ReadUInt32();
                    Debug.Log("mWebVersion:" + mWebVersion + "----mWritableVersionNum:" + mVersionNum);
                    // Only a strictly newer remote config replaces the local one; for example,
                    // remote 5 against local 4 is written, while remote 4 against local 4 is
                    // ignored.
                    if (mWebVersion > mVersionNum)
                    {
                        Debug.Log("Change Config!!!");
                        try
                        {
                            string txtpath = VersionManager.WEB_RESOURCES_PATH + "/" + CONFIGFILE_NAME;
                            using (BinaryWriter bw = new BinaryWriter(wlFile.FileOpenWrite(txtpath)))
                            {
                                // The downloaded bytes are stored still encoded, matching what
                                // every reader Decodes.
                                bw.Write(wwwTimeOut.bytes);
                                bw.Flush();
                            }
                        }
                        catch (IOException e)
                        {
                            Debug.LogError(e.Message);
                        }
                    }
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
            }
            wwwTimeOut.Dispose();
        }
        // Handler starts only after this method has settled which config.wl is on disk.
        StartCoroutine(Handler(mInitFinish));
    }
    /// <summary>
    /// Resolves the bundle name and hands off to LoadHandler; streamPath is only a starting value,
    /// since LoadHandler picks the real source directory when it reads the file.
    /// </summary>
    private void LoadAsset(string name, OnGameObj func,bool isContinueLoad, System.Type mType,object param,bool isAll,OnGameObjByAssetName func1)
    {
        string streamPath = mBiggerPath;
        string findName;
        if (!isAll)
        {
            // Single loads need Init to have filled mObjectName; a name not found there throws
            // KeyNotFoundException.
            findName = mObjectName[name];
        }
        else
        {
            // For whole-bundle loads the name given is already the bundle name.
            findName = name;
        }
        StartCoroutine(LoadHandler(name, findName, func, streamPath, mType,param,isAll,func1));
    }
    //按AssetBundle名加载所有Prefab
    public void GetGameObjByAssetName(string AssetName, OnGameObjByAssetName func,System.Type mType)
    {
        // Loads every object of the named bundle except those in mAssetName, reporting progress
        // through func.
        LoadAsset(AssetName, null, false, mType, null, true, func);
    }
    //按Prefab名字加载某个Prefab
    public void GetGameObjBySingleName(string name, OnGameObj func, System.Type mType,object param)
    {
        // Loads one object by name, searching the cache first; func gets param back unchanged.
        LoadAsset(name, func, true, mType, param, false,null);
    }
    /// <summary>
    /// Serves a request from the object cache, then from a loaded bundle, and otherwise queues it.
    /// Only the first request for a bundle reads the file, and it then serves every caller queued
    /// for that bundle.
    /// </summary>
    private IEnumerator LoadHandler(string name, string findName, OnGameObj func, string streamPath, System.Type mType,object param,bool isAll,OnGameObjByAssetName func2)
    {        
        //如果存在继续加载
        if (!isAll&&mExistPrefabs.ContainsKey(name))
        {
            // A cache hit refreshes the use time, which keeps the object from being evicted next.
            mExistPrefabs[name].Borntime = Time.realtimeSinceStartup;
            func(mExistPrefabs[name].Obj,param);
        }
        else
        {
            //查看AssetBundle是否已加载，如果已加载根据条件加载所需Prefab
            if (mAssetBundle.ContainsKey(findName))
            {
                AssetBundle bundle = mAssetBundle[findName];
                if (!isAll)
                {
                    Object obj = bundle.Load(name, mType);
                    ExistPrefabInfo epi = new ExistPrefabInfo();
                    epi.Borntime = Time.realtimeSinceStartup;
                    epi.Obj = obj;
                    // At the limit, one entry chosen by RemoveExistPrefabs leaves before the new
                    // object is added, so the cache holds at most EXIST_PREFABS_MAXCOUNT objects.
                    if (mExistPrefabs.Count >= EXIST_PREFABS_MAXCOUNT)
                    {
                        RemoveExistPrefabs(1);
                    }
                    mExistPrefabs.Add(name, epi);
                    func(obj,param);
                }
                else
                {
                    // The bundle's objects are found by reverse lookup in mObjectName, skipping
                    // the names in mAssetName.
                    List<string> mPrefabs = new List<string>();
                    foreach (string key in mObjectName.Keys)
                    {
                        if (mObjectName[key] == findName)
                        {
                            bool tag=false;
                            for (int i = 0; i < mAssetName.Length; i++)
                            {
                                if (key == mAssetName[i])
                                {
                                    tag = true;
                                }
                            }
                            if (!tag)
                            {
                                mPrefabs.Add(key);
                            }
                        }
                    }
                    for (int num = 0; num < mPrefabs.Count; num++)
                    {
                        Object o = bundle.Load(mPrefabs[num], mType);                        
                        // Progress is reported as (object, total, 1-based index); for 3 objects
                        // that is (o,3,1), (o,3,2), (o,3,3).
                        func2(o,mPrefabs.Count,num+1);
                    }
                }

            }
            else
            {
                // True when another coroutine has already started loading this bundle file.
                bool isSameAssetMark = false;
                for (int i = 0; i < mExistAssetName.Count; i++)
                {
                    if (findName == mExistAssetName[i])
                    {
                        isSameAssetMark = true;
                    }
                }
                if (isSameAssetMark == false)
                {
                    mExistAssetName.Add(findName);
                }
                if (!isAll)
                {
                    // The first request of this kind for a bundle creates its queue; it goes on to
                    // load the file unless a load of the same bundle is already running, in which
                    // case that load will serve the queue.
                    if (mLoad.ContainsKey(findName) == false)
                    {
                        List<LoadInfo> mlif = new List<LoadInfo>();
                        LoadInfo lif = new LoadInfo();
                        lif.CubeName = name;
                        lif.Func = func;
                        lif.Param = param;
                        lif.FindName = findName;
                        mlif.Add(lif);
                        mLoad.Add(findName, mlif);
                        if (isSameAssetMark == true)
                        {
                            yield break;
                        }
                    }
                    else
                    {
                        // Later requests are only appended; the coroutine that owns the load
                        // serves them.
                        LoadInfo lif = new LoadInfo();
                        lif.CubeName = name;
                        lif.Func = func;
                        lif.Param = param;
                        mLoad[findName].Add(lif);
                        yield break;
                    }
                }
                else
                {
                    // Whole-bundle requests queue the same way, in mLoadAllAsset.
                    if (mLoadAllAsset.ContainsKey(findName) == false)
                    {
                        List<LoadAllInfo> mlif = new List<LoadAllInfo>();
                        LoadAllInfo lif = new LoadAllInfo();
                        lif.Func = func2;
                        mlif.Add(lif);
                        mLoadAllAsset.Add(findName, mlif);
                        if (isSameAssetMark == true)
                        {
                            yield break;
                        }
                    }
                    else
                    {
                        LoadAllInfo lif = new LoadAllInfo();
                        lif.Func = func2;
                        mLoadAllAsset[findName].Add(lif);
                        yield break;
                    }
                }
                bool findflag = false;
                // Probes the writable copy first; if it cannot be read, the installed copy under
                // PATH_INSTALLED is used.
                string mPath = PATH_WRITABLE+findName + ".wl";
                using (WWW w = new WWW(mPath))
                {
                    yield return w;
                    if (w.error != null && w.error != string.Empty)
                    {
                        findflag = false;
                    }
                    else
                    {
                        findflag = true;
                    }
                }
                if (findflag == false)
                {
                    streamPath = PATH_INSTALLED;
                }
                else
                {
                    streamPath = PATH_WRITABLE;
                }
                string path = streamPath + findName + ".wl";
                using (WWW w = new WWW(path))
                {
                    yield return w;
                    // A failed read gives every queued caller a null result and clears the
                    // in-progress mark, so a later request can try the load again.
                    if (w.error != null && w.error != string.Empty)
                    {
                        Debug.LogError(w.error);
                        if (mLoad.ContainsKey(findName))
                        {
                            List<LoadInfo> failed = mLoad[findName];
                            mLoad.Remove(findName);
                            for (int i = 0; i < failed.Count; i++)
                            {
                                failed[i].Func(null, failed[i].Param);
                            }
                        }
                        if (mLoadAllAsset.ContainsKey(findName))
                        {
                            List<LoadAllInfo> failedAll = mLoadAllAsset[findName];
                            mLoadAllAsset.Remove(findName);
                            for (int i = 0; i < failedAll.Count; i++)
                            {
                                failedAll[i].Func(null, 0, 0);
                            }
                        }
                        mExistAssetName.Remove(findName);
                        yield break;
                    }
                    // Bundle files are stored encoded and are decoded before
                    // AssetBundle.CreateFromMemory.
                    byte[] by = Decode(ENCODE_NUM, w.bytes);
                    AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(by);
                    yield return acr;
                    AssetBundle bundle = acr.assetBundle;
                    // Setting MBundle marks this bundle's whole-bundle requests as ready for the
                    // completion check below.
                    if (mLoadAllAsset.ContainsKey(findName))
                    {
                        mLoadAllAsset[findName][0].MBundle = bundle;
                    }
                    AssetBundleRequest abr = bundle.LoadAsync(name, bundle.GetType());
                    yield return abr;
                    // Only the first finished load caches the bundle, which avoids a duplicate-key
                    // exception.
                    if (!mAssetBundle.ContainsKey(findName))
                    {
                        mAssetBundle.Add(findName, bundle);
                    }
                    // Serves every queued single request from the new bundle, caching each object
                    // that is not yet cached, and then drops the queue.
                    if (mLoad.ContainsKey(findName))
                    {
                        for (int i = 0; i < mLoad[findName].Count; i++)
                        {

                            Object o = bundle.Load(mLoad[findName][i].CubeName, mType);
                            if (!mExistPrefabs.ContainsKey(mLoad[findName][i].CubeName))
                            {
                                ExistPrefabInfo epi = new ExistPrefabInfo();
                                epi.Borntime = Time.realtimeSinceStartup;
                                epi.Obj = o;
                                if (mExistPrefabs.Count >= EXIST_PREFABS_MAXCOUNT)
                                {
                                    RemoveExistPrefabs(1);
                                }
                                mExistPrefabs.Add(mLoad[findName][i].CubeName, epi);
                            }
                            mLoad[findName][i].Func(o, mLoad[findName][i].Param);
                        }
                        mLoad.Remove(findName);
                    }
                    // If any pending whole-bundle request still has no bundle, the serving is left
                    // to the load that finishes last.
                    foreach (string key in mLoadAllAsset.Keys)
                    {
                        if (mLoadAllAsset[key][0].MBundle == null)
                        {
                            yield break;
                        }
                    }
                    // Whole-bundle queues are served only when every one of them is ready and this
                    // coroutine was started by a whole-bundle request.
                    if (mLoadAllAsset.Count > 0 && isAll)
                    {
                        // Keys are copied into mKey first because entries are removed from
                        // mLoadAllAsset while the loop runs.
                        List<string> mKey = new List<string>();
                        foreach (string key in mLoadAllAsset.Keys)
                        {
                            mKey.Add(key);
                        }
                        for (int l = mKey.Count - 1; l >= 0; l--)
                        {
                            List<string> mPrefabs = new List<string>();
                            foreach (string key in mObjectName.Keys)
                            {
                                if (mObjectName[key] == mKey[l])
                                {
                                    bool tag = false;
                                    for (int i = 0; i < mAssetName.Length; i++)
                                    {
                                        if (key == mAssetName[i])
                                        {
                                            tag = true;
                                        }
                                    }
                                    if (!tag)
                                    {
                                        mPrefabs.Add(key);
                                    }
                                }
                            }
                            for (int num = 0; num < mLoadAllAsset[mKey[l]].Count; num++)
                            {
                                // Each queued caller gets the full object sequence, with its index
                                // counting from 1 again.
                                int curnum = 0;
                                for (int m = 0; m < mPrefabs.Count; m++)
                                {
                                    curnum += 1;
                                    Object o = mLoadAllAsset[mKey[l]][0].MBundle.Load(mPrefabs[m], mType);
                                    mLoadAllAsset[mKey[l]][num].Func(o, mPrefabs.Count, curnum);
                                }
                            }
                            mLoadAllAsset.Remove(mKey[l]);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unload(false) frees the bundles but keeps objects already loaded, so entries in
    /// mExistPrefabs stay usable; clearing mExistAssetName lets the next request reload the file.
    /// </summary>
    public void ClearBundles()
    {
        foreach (AssetBundle bundle in mAssetBundle.Values)
        {
            bundle.Unload(false);
        }
        mAssetBundle.Clear();
        mExistAssetName.Clear();
    }
    /// <summary>
    /// Evicts sum entries from the object cache; a sum larger than the cache size only logs an
    /// error.
    /// </summary>
    private void RemoveExistPrefabs(int sum)
    {
        mExistArray.Clear();
        if(sum>mExistPrefabs.Count)
        {
            Debug.LogError("Your number is more than the largest number!!!");
            return;
        }
        List<float> MyTime = new List<float>();
        foreach (string key in mExistPrefabs.Keys)
        {
            MyTime.Add(mExistPrefabs[key].Borntime);
            mExistArray.Add(mExistPrefabs[key]);
        }
        // The order comes from ExistPrefabInfo's own comparison; the first sum entries in that
        // order are the ones evicted.
        mExistArray.Sort();
        List<string> mkey = new List<string>();
        // Sorted entries are matched back to keys by Borntime; keys sharing a Borntime are all
        // collected, but only the first sum of them are removed.
        for (int i = 0; i < sum; i++)
        {
            foreach (string key in mExistPrefabs.Keys)
            {
                if (mExistPrefabs[key].Borntime == mExistArray[i].Borntime)
                {
                    mkey.Add(key);
                }
            }
        }
        for (int i = 0; i < sum; i++)
        {
            mExistPrefabs.Remove(mkey[i]);
        }
    }
    /// <summary>
    /// Splits the data into num segments and puts one random byte before each; for 10 bytes and num
    /// 2 that gives [r, in0..in4, r, in5..in9], 12 bytes in total.
    /// </summary>
    public byte[] Encode(int num, byte[] indata)
    {
        // Empty or null input returns null.
        if (indata == null || indata.Length <= 0)
        {
            Debug.LogError("no data found for encoding");
            return null;
        }
        int inLength = indata.Length;
        // With num at most 1 or above the input length, the output is the data with a single
        // random byte in front.
        if (num <= 1 || num > inLength)
        {
            byte[] buffer = new byte[inLength + 1];
            buffer[0] = (byte)Random.Range(0, 255);
            System.Array.Copy(indata, 0, buffer, 1, inLength);
            return buffer;
        }
        int numInArr = inLength / num;
        byte[] outData = new byte[inLength + num];
        int i = 0;
        for (; i < num - 1; ++i)
        {
            // Segment i starts at i*(numInArr+1): its random byte first, then numInArr data bytes.
            outData[i * (numInArr + 1)] = (byte)Random.Range(0, 255);
            System.Array.Copy(indata, i * numInArr, outData, i * (numInArr + 1) + 1, numInArr);
        }
        outData[i * (numInArr + 1)] = (byte)Random.Range(0, 255);
        // The last segment takes the remainder; for 11 bytes and num 2, numInArr is 5, so the
        // second segment carries 6 bytes and the output is 13 bytes.
        System.Array.Copy(indata, i * numInArr, outData, i * (numInArr + 1) + 1, inLength - i * numInArr);

        return outData;
    }
    /// <summary>
    /// Inverse of Encode with the same num: it drops the random byte in front of each segment and
    /// rejoins the data.
    /// </summary>
    public byte[] Decode(int num, byte[] indata)
    {
        // Input shorter than 2 bytes returns null, since Encode never emits less.
        if (indata == null || indata.Length < 2)
        {
            Debug.LogError("no data found for encoding or less data");
            return null;
        }
        int indataLength = indata.Length;
        // Matches Encode's single-prefix case: for 1 input byte with num 2, Encode yields 2 bytes,
        // and 2 >= 2 routes them here.
        if (num <= 1 || num >= indataLength)
        {
            byte[] tempbuffer = new byte[indataLength - 1];
            System.Array.Copy(indata, 1, tempbuffer, 0, indataLength - 1);
            return tempbuffer;//跳过空白字节
        }
        // The original length is the total minus one byte per segment; for 13 bytes and num 2 that
        // gives 11, in segments of 5 and 6.
        int realLength = indataLength - num;
        int numInArr = realLength / num;
        byte[] tempbuffer2 = new byte[realLength];
        int i = 0;
        for (; i < num - 1; ++i)
        {
            System.Array.Copy(indata, i * (numInArr + 1) + 1, tempbuffer2, i * numInArr, numInArr);
        }
        System.Array.Copy(indata, i * (numInArr + 1) + 1, tempbuffer2, i * numInArr, realLength - i * numInArr);
        return tempbuffer2;//跳过空白字节
    }
    /// <summary>
    /// Applies Encode to whatever myconfig holds on disk, so the file must be in plain form when
    /// this runs; both callers write the plain layout just before starting it.
    /// </summary>
    private IEnumerator EncodeMyconfig()
    {
        Dictionary<string, byte[]> mEncodeFile = new Dictionary<string, byte[]>();
        string path = PATH_WRITABLE+MYFILE_NAME;
        using (WWW w = new WWW(path))
        {
            yield return w;
            if (w.error != null && w.error != string.Empty)
            {
                Debug.LogError(w.error);
            }
            try
            {
                using (BinaryReader br = new BinaryReader(new MemoryStream(w.bytes)))
                {
                    // The bytes are read without Decode, because at this point the file is still
                    // plain.
                    byte[] mybyte = Encode(ENCODE_NUM, br.ReadBytes((int)br.BaseStream.Length));
                    mEncodeFile.Add(VersionManager.WEB_RESOURCES_PATH + "/" + MYFILE_NAME, mybyte);
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
            }
        }
        foreach (string filepath in mEncodeFile.Keys)
        {
            try
            {
                // The encoded bytes replace the file at its plain filesystem path.
                using (BinaryWriter bw = new BinaryWriter(wlFile.FileOpenWrite(filepath)))
                {
                    bw.Write(mEncodeFile[filepath]);
                    bw.Flush();
                }
            }
            catch (IOException e)
            {
                Debug.LogError(e.Message);
            }
        }
    }
    public bool CheckAsset(string name)
    {
        bool mFlag = false;
        string path=Application.persistentDataPath+"/webresources/";
        // True if the bundle file exists in the writable directory or under
        // streamingAssets/editor.
        mFlag = (wlFile.FileExists(path + name + ".wl") || wlFile.FileExists(Application.streamingAssetsPath +"/editor/"+name+ ".wl"));
        return mFlag;
    }
    /// <summary>
    /// Removes the whole writable directory with its configs and downloaded bundles; the next Init
    /// recreates it and seeds it from the installed copies.
    /// </summary>
    public void DeleteWritableFile()
    {
        if (!wlFile.FileExists(VersionManager.WEB_RESOURCES_PATH))
        {
            Debug.Log(VersionManager.WEB_RESOURCES_PATH + "Not Exists!");
            return;
        }
        
        wlFile.DirectoryDelete(VersionManager.WEB_RESOURCES_PATH);
    }
}
