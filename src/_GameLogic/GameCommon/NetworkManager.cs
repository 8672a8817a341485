/*
 * Handles the game's traffic with its server along two paths. HTTP posts are built with PostStream
 * and sent through WWW coroutines; they cover qiandao, VIP info, CD keys, gifts and registration,
 * and most report their outcome through a delegate passed in. Socket actions go through Net. While
 * logged out, SendAfterLogin queues each action and starts a login that can fall back to automatic
 * registration; ContinueProcess then either replays or fails the queue. Server addresses come from
 * key=value lines in network.txt under streaming assets, read when the class is first initialized.
 * The nested classes parse server replies and turn reward records into strings and back.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

public class NetworkManager : MonoBehaviour
{
    public delegate void OnLogin(bool result, ActionResult actionResult);                                   // 第一个登录回调
    public delegate void OnRegister(bool result);                                                           // 注册回调

    public delegate void OnLeaderboard(bool result, LeaderBoard lb);
    public delegate void OnCampaignInfo(bool result, CampaignInfo info);


    /// <summary>
    /// Static initializers run in textual order. NETWORK_SETTING must come first so it is loaded
    /// before GetSetting reads it for URL_BASE and URL_SOCKET, and the URLs below are built from
    /// URL_BASE. Moving these lines would make GetSetting iterate a null array and throw.
    /// </summary>
    private static readonly string[] NETWORK_SETTING = LoadNetworkSetting();  // 服务器地址设置 (network.txt)
    private static readonly string URL_BASE    = GetSetting("URL_BASE");  // 排行榜的服务器地址
    private static readonly string URL_SOCKET = GetSetting("URL_SOCKET");       // socket的地址
    /// <summary>
    /// If network.txt has no URL_BASE line, GetSetting returns an empty string and every URL below
    /// becomes a bare file name.
    /// </summary>
    public  static readonly string URL_CAMPAIGNINFO = URL_BASE + "campaign_info.php";
    public static readonly string URL_LEADERBOARD = URL_BASE + "leaderboard.php";
    public static readonly string URL_SCORE       = URL_BASE + "score.php";
    public static readonly string URL_QIANDAO     = URL_BASE + "qiandao.php";
    public static readonly string URL_VIPQIANDAO  = URL_BASE + "vipqiandao.php";
    public static readonly string URL_CDKEY       = URL_BASE + "promote_code.php";
    public static readonly string URL_REGISTER    = URL_BASE + "register.php";
    public static readonly string URL_USERINFO    = URL_BASE + "user_info.php";
    public static readonly string URL_UPDATEUSERINFO = URL_BASE + "update_vip_info.php";
    public static readonly string URL_GIFT        = URL_BASE + "gift.php";
    public static readonly string URL_CAMPAIGNGIFT = URL_BASE + "campaigngift.php";
    public static readonly string URL_UPDATE_INFO  = URL_BASE + "update.php";
    public static readonly string URL_UPDATE_PATH = URL_BASE + "update/";

    /// <summary>
    /// Callback of the login in progress. Login sets it, and each caller resets it to null right
    /// after invoking it.
    /// </summary>
    private OnLogin mLoginCallback = null;
    /// <summary>
    /// Time.realtimeSinceStartup at the last moment _ToLogin re-decided mAutoRegist.
    /// ContinueProcess sets it back to 0 when it gives up on the queue.
    /// </summary>
    private float mLastRegistTime = 0;
    private bool mLogined = false;                                  // 已经登录
    private bool mIsLogining = false;                               // 正在登录
    private int mLoginFailedTimes = 0;                              // 登录失败次数
    private bool mAutoRegist = true;                                // 是否自动注册
    /// <summary>
    /// How many failed logins ContinueProcess retries before failing the queue. With 1 and the
    /// counter at zero, the first failure triggers a retry and the second fails every queued
    /// action.
    /// </summary>
    private int RECONNECT_TIMES = 1;
    /// <summary>
    /// Three parallel lists: index i in each holds one queued action's id, callback and parameters.
    /// SendAfterLogin adds to them together, and ContinueProcess clears them together.
    /// </summary>
    private BetterList<int> mCachedActionId = new BetterList<int>();
    private BetterList<System.Action<ActionResult>> mCachedCallback = new BetterList<System.Action<ActionResult>>();
    private BetterList<ActionParam> mCachedActionParam = new BetterList<ActionParam>();

    private static NetworkManager mInstance = null;
    /// <summary>
    /// Lazy lookup: it reuses any NetworkManager found in the scene, otherwise it adds one to the
    /// GameManager object, creating that object if absent. The object is marked to survive scene
    /// loads. The check uses Unity's null test, so a destroyed instance is found or created again.
    /// </summary>
    public static NetworkManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<NetworkManager>();
                if (mInstance == null)
                {
                    GameObject go = GameObject.Find("GameManager");
                    if (go == null)
                    {
                        go = new GameObject("GameManager");
                    }
                    mInstance = go.AddComponent<NetworkManager>();
                }
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }

    // 读取 network.txt，等待读取完成
    private static string[] LoadNetworkSetting()
    {
        string path = Application.streamingAssetsPath;
        if (!path.Contains("://"))
        {
            path = "file://" + path;
        }
        WWW www = new WWW(path + "/android/network.txt");
        while (!www.isDone) { }
        // Splits on '\n' only, so lines from a file with Windows line endings keep a trailing
        // '\r'. GetSetting's Trim strips it from the values.
        return www.text.Split('\n');
    }

    // network.txt 中 "key=value" 一行的值
    private static string GetSetting(string key)
    {
        // The first line that starts with the key followed by '=' wins, and the trimmed rest of
        // that line is the value. Example: key URL_BASE with the line "URL_BASE=abc/ " returns
        // "abc/". A missing key yields an empty string.
        foreach (string line in NETWORK_SETTING)
        {
            if (line.StartsWith(key + "="))
            {
                return line.Substring(key.Length + 1).Trim();
            }
        }
        return string.Empty;
    }

    public string GetUrlBase()
    {
        return URL_BASE;
    }

    //----------注册----------

    public delegate void OnUserInfo(bool result, UserInfo info);
    public class UserInfo
    {
        public string id;
        public int vip_level;
        public string cur_date;
        public string qian_days;
        public string buy_vip_date;
        public string get_diamond_time;
        public string last_qian_date;

        /// <summary>
        /// Fields are read in the order the reply carries them, which differs from the declaration
        /// order (cur_date comes last). Reordering these calls would shift every value.
        /// </summary>
        public static UserInfo FromPostStream(PostStream stream)
        {
            UserInfo r = new UserInfo();
            stream.ReadString(ref r.id);
            r.vip_level = r.id.ToInt();
            stream.ReadString(ref r.qian_days);
            stream.ReadString(ref r.buy_vip_date);
            stream.ReadString(ref r.get_diamond_time);
            stream.ReadString(ref r.last_qian_date);
            stream.ReadString(ref r.cur_date);
            return r;
        }
    }
    /// <summary>
    /// Posts vip_level with the user's credentials. The loading overlay is hidden before the
    /// callback runs. The callback gets true for any reply without a transport error, whatever the
    /// body says.
    /// </summary>
    IEnumerator _PostVipInfo(string vip_level, OnRegister func)
    {
        PostStream stream = new PostStream();
        stream.BeginWrite(true);
        stream.Write("vip_level", vip_level);
        stream.Write("id", User.Instance.userid);
        stream.Write("pwd", User.Instance.userpwd);
        stream.EndWrite();
        WWW www = new WWW(URL_UPDATEUSERINFO, stream.BYTES, stream.Headers);
        UIManager.Instance.ShowLoading();
        yield return www;
        UIManager.Instance.HideLoading();
        if (www.error != null)
        {
            Debug.LogError(www.error);
            func(false);
        }
        else
        {
            Debug.Log(www.text);
            func(true);
        }
    }

    public delegate void OnQianDao(bool result);
    public void PostQianDays(int days, int days_state, OnQianDao func)
    {
        // The coroutine runs on this component, so the request stops if this object is destroyed
        // or its GameObject is deactivated.
        StartCoroutine(_PostQianDays(days, days_state, func));
    }
    /// <summary>
    /// Same pattern as _PostVipInfo: success only means WWW reported no error, and the reply body
    /// is never read.
    /// </summary>
    IEnumerator _PostQianDays(int days, int days_state, OnQianDao func)
    {
        PostStream stream = new PostStream();
        stream.BeginWrite(true);
        stream.Write("id", User.Instance.userid);
        stream.Write("pwd", User.Instance.userpwd);
        stream.Write("days", days.ToString());
        stream.Write("days_state", days_state.ToString());
        stream.EndWrite();
        WWW www = new WWW(URL_QIANDAO, stream.BYTES, stream.Headers);
        UIManager.Instance.ShowLoading();
        yield return www;
        UIManager.Instance.HideLoading();
        if (www.error != null)
        {
            Debug.LogError(www.error);
            func(false);
        }
        else
        {
            func(true);
        }
    }

    public delegate void OnVipQianDao(bool result);
    public void PostVipQianDays(int vip_days, int vip_days_state, OnVipQianDao func)
    {
        StartCoroutine(_PostVipQianDays(vip_days, vip_days_state, func));
    }
    /// <summary>
    /// Same flow as _PostQianDays, with the vip_ field names and URL_VIPQIANDAO.
    /// </summary>
    IEnumerator _PostVipQianDays(int vip_days, int vip_days_state, OnVipQianDao func)
    {
        PostStream stream = new PostStream();
        stream.BeginWrite(true);
        stream.Write("id", User.Instance.userid);
        stream.Write("pwd", User.Instance.userpwd);
        stream.Write("vip_days", vip_days.ToString());
        stream.Write("vip_days_state", vip_days_state.ToString());
        stream.EndWrite();
        WWW www = new WWW(URL_VIPQIANDAO, stream.BYTES, stream.Headers);
        UIManager.Instance.ShowLoading();
        yield return www;
        UIManager.Instance.HideLoading();
        if (www.error != null)
        {
            Debug.LogError(www.error);
            func(false);
        }
        else
        {
            func(true);
        }
    }

    public delegate void OnCDkeyInfo(bool result, CDkeyInfo[] lb);
    public class CDkeyInfo
    {
        public int reward_type;
        public int reward_param;
        public int reward_num;
        /// <summary>
        /// Applies the reward by type. Cash and Gold also refresh the main menu coin display. Item
        /// adds reward_num to the stored count of item reward_param. Any other type does nothing.
        /// </summary>
        public void Reward()
        {
            switch ((CommonType.RewardType)reward_type)
            {
                case CommonType.RewardType.Cash:
                    User.Instance.AddCash(reward_num);
                    UIManager.Instance.mMainMenuScript.UpdateCoinCash();
                    break;
                case CommonType.RewardType.Gold:
                    User.Instance.AddCoin(reward_num);
                    UIManager.Instance.mMainMenuScript.UpdateCoinCash();
                    break;
                case CommonType.RewardType.Item:
                    User.Instance.SetItemNum(reward_param, User.Instance.GetItemNum(reward_param) + reward_num);
                    break;
                case CommonType.RewardType.Exp:
                    User.Instance.AddExp(reward_num);
                    break;

                default:
                    {
                        break;
                    }
            }
        }

        public override string ToString()
        {
            wlStringStream stream = new wlStringStream();
            stream.Push(reward_type);
            stream.Push(reward_param);
            stream.Push(reward_num);
            return stream.ToString();
        }

        /// <summary>
        /// Pops fields in the same order ToString pushes them, so the two round-trip. Changing one
        /// order requires changing the other.
        /// </summary>
        public static CDkeyInfo FromString(string v)
        {
            CDkeyInfo info = new CDkeyInfo();
            wlStringStream stream = new wlStringStream(v);
            stream.Pop(ref info.reward_type);
            stream.Pop(ref info.reward_param);
            stream.Pop(ref info.reward_num);
            return info;
        }

        /// <summary>
        /// Each number arrives as a string and is converted with ToInt. The one buffer v is reused
        /// for all three reads.
        /// </summary>
        public static CDkeyInfo FromPostStream(PostStream stream)
        {
            CDkeyInfo info = new CDkeyInfo();
            string v = string.Empty;
            stream.ReadString(ref v);
            info.reward_type = v.ToInt();
            stream.ReadString(ref v);
            info.reward_param = v.ToInt();
            stream.ReadString(ref v);
            info.reward_num = v.ToInt();
            return info;
        }
    }
    public void PostCDkey(string cdkey, OnCDkeyInfo func)
    {
        Debug.Log(cdkey);
        StartCoroutine(this._PostCDkey(cdkey, func));
    }
    /// <summary>
    /// The reply holds an int count followed by count records of three strings each. An empty body,
    /// a failed EndRead or zero records gives func(false, null). A transport error is only logged,
    /// and the callback is not invoked on that path.
    /// </summary>
    IEnumerator _PostCDkey(string cdkey, OnCDkeyInfo func)
    {
        PostStream stream = new PostStream();
        stream.BeginWrite(true);
        stream.Write("id", User.Instance.userid);
        stream.Write("name", User.Instance.username);
        stream.Write("pwd", User.Instance.userpwd);
        stream.Write("CDkey", cdkey);
        stream.EndWrite();
        WWW www = new WWW(URL_CDKEY, stream.BYTES, stream.Headers);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            if (www.text == string.Empty)
            {
                func(false, null);
            }
            else
            {
                stream = new PostStream();
                stream.BeginRead(www, true);
                int count = 0;
                stream.ReadInt(ref count);
                CDkeyInfo[] info = new CDkeyInfo[count];
                for (int i = 0; i != count; ++i)
                {
                    info[i] = CDkeyInfo.FromPostStream(stream);
                }

                // The parsed array is handed out only when EndRead returns true and it holds at
                // least one record; otherwise the caller gets false and null.
                bool ok = stream.EndRead();
                if (ok && info.Length > 0)
                {
                    func(true, info);
                }
                else
                {
                    func(false, null);
                }
            }
        }
    }

    public delegate void OnGiftInfo(bool result, GiftInfo[] lb);
    public class GiftInfo
    {
        public string title;
        public string content;
        public int reward_type;
        public int reward_param;
        public int reward_num;
        public void Reward()
        {
            switch ((CommonType.RewardType)reward_type)
            {
                case CommonType.RewardType.Cash:
                    User.Instance.AddCash(reward_num);
                    UIManager.Instance.mMainMenuScript.UpdateCoinCash();
                    break;
                case CommonType.RewardType.Gold:
                    User.Instance.AddCoin(reward_num);
                    UIManager.Instance.mMainMenuScript.UpdateCoinCash();
                    break;
                case CommonType.RewardType.Item:
                    User.Instance.SetItemNum(reward_param, User.Instance.GetItemNum(reward_param) + reward_num);
                    break;
                case CommonType.RewardType.Exp:
                    User.Instance.AddExp(reward_num);
                    break;

                default:
                    {
                        break;
                    }
            }
        }

        public override string ToString()
        {
            wlStringStream stream = new wlStringStream();
            stream.Push(title);
            stream.Push(content);
            stream.Push(reward_type);
            stream.Push(reward_param);
            stream.Push(reward_num);
            return stream.ToString();
        }

        public static GiftInfo FromString(string v)
        {
            GiftInfo info = new GiftInfo();
            wlStringStream stream = new wlStringStream(v);
            stream.Pop(ref info.title);
            stream.Pop(ref info.content);
            stream.Pop(ref info.reward_type);
            stream.Pop(ref info.reward_param);
            stream.Pop(ref info.reward_num);
            return info;
        }

        /// <summary>
        /// Reads title and content as strings, then three numeric strings: the same layout as
        /// CDkeyInfo with two text fields in front.
        /// </summary>
        public static GiftInfo FromPostStream(PostStream stream)
        {
            GiftInfo info = new GiftInfo();
            stream.ReadString(ref info.title);
            stream.ReadString(ref info.content);
            string v = string.Empty;
            stream.ReadString(ref v);
            info.reward_type = v.ToInt();
            stream.ReadString(ref v);
            info.reward_param = v.ToInt();
            stream.ReadString(ref v);
            info.reward_num = v.ToInt();
            return info;
        }
    }
    public void Gift(OnGiftInfo func)
    {
        StartCoroutine(this._Gift(func));
    }
    /// <summary>
    /// Same request and reply handling as _PostCDkey without the key field. Each GiftInfo record
    /// carries five strings.
    /// </summary>
    IEnumerator _Gift(OnGiftInfo func)
    {
        PostStream stream = new PostStream();
        stream.BeginWrite(true);
        stream.Write("id", User.Instance.userid);
        stream.Write("name", User.Instance.username);
        stream.Write("pwd", User.Instance.userpwd);
        stream.EndWrite();
        WWW www = new WWW(URL_GIFT, stream.BYTES, stream.Headers);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            if (www.text == string.Empty)
            {
                func(false, null);
            }
            else
            {
                stream = new PostStream();
                stream.BeginRead(www, true);
                int count = 0;
                stream.ReadInt(ref count);
                GiftInfo[] info = new GiftInfo[count];
                for (int i = 0; i != count; ++i)
                {
                    info[i] = GiftInfo.FromPostStream(stream);
                }

                bool ok = stream.EndRead();
                if (ok && info.Length > 0)
                {
                    func(true, info);
                }
                else
                {
                    func(false, null);
                }
            }
        }
    }
    public void CamGift()
    {
        StartCoroutine(this._CamGift());
    }
    /// <summary>
    /// Takes no callback: the reply text is only logged, and errors are only logged too.
    /// </summary>
    IEnumerator _CamGift()
    {
        PostStream stream = new PostStream();
        stream.BeginWrite(true);
        stream.Write("id", User.Instance.userid);
        stream.Write("name", User.Instance.username);
        stream.Write("pwd", User.Instance.userpwd);
        stream.EndWrite();
        WWW www = new WWW(URL_CAMPAIGNGIFT, stream.BYTES, stream.Headers);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            Debug.Log(www.text);
        }
    }

    public void Register(OnRegister func)
    {
        StartCoroutine(this._Register(func));
    }
    /// <summary>
    /// Registration reports true only when there is no transport error, the reply's first int is 1
    /// and EndRead returns true. Unlike the other posts, it also sends mSubId.
    /// </summary>
    IEnumerator _Register(OnRegister func)
    {
        PostStream stream = new PostStream();
        stream.BeginWrite(true);
        stream.Write("id", User.Instance.userid);
        stream.Write("name", User.Instance.username);
        stream.Write("pwd", User.Instance.userpwd);
        stream.Write("subId", User.Instance.mSubId.ToString());
        stream.EndWrite();
        WWW www = new WWW(URL_REGISTER, stream.BYTES, stream.Headers);
        yield return www;
        if (www.error != null)
        {
            func(false);
        }
        else
        {
            stream = new PostStream();
            stream.BeginRead(www, true);
            int result = 0;
            stream.ReadInt(ref result);
            bool ok = stream.EndRead();
            if (ok && result == 1)
            {
                func(true);
            }
            else
            {
                func(false);
            }
        }
    }

    // 开启登录程序，尝试登录
    public void Login(OnLogin func)
    {
        // Points the socket writer at URL_SOCKET and routes Net errors to NetError before anything
        // is sent, so a failure on the very first action already reaches this class.
        NetWriter.SetUrl(URL_SOCKET);
        Net.Instance.NetErrorCallback = NetError;

        // Credentials saved by an earlier registration. A non-empty Pid turns automatic
        // registration off; an empty one leaves mAutoRegist as it was.
        GameSetting.Instance.Pid = PlayerPrefs.GetString("Pid");
        GameSetting.Instance.Password = PlayerPrefs.GetString("Password");

        Debug.Log("pid:" + GameSetting.Instance.Pid);
        if (GameSetting.Instance.Pid != string.Empty)
        {
            mAutoRegist = false;
        }

        mLoginCallback = func;
        // The reply to action 10000 goes to LoginCallback. The stored func is invoked later by
        // LoginCallback, RegistCallback, CreateRoleCallback or NetError.
        Net.Instance.SendNotNeedLogin(10000, LoginCallback);
    }

    // 网络错误。NetError调用后，会闭断socket
    public void NetError(Net.eNetError nType, int actionId, string strMsg)
    {
        Debug.LogError(strMsg + " " + actionId);
        mLogined = false;
        mIsLogining = false;
        // When action 10000 fails for an account with stored credentials, mAutoRegist is turned
        // back on so the code below registers and stores new credentials.
        if (actionId == 10000 && GameSetting.Instance.Pid != string.Empty)
        {
            mAutoRegist = true;
        }

        // Without a pending login callback, the error only resets the login flags.
        if (mLoginCallback != null)
        {
            if (mAutoRegist)
            {
                Debug.Log("to regist");
                Regist();
            }
            else
            {
                mLoginCallback(false, null);
                mLoginCallback = null;
            }
        }
    }

    // 尝试注册
    private void Regist()
    {
        // 不再尝试自动注册
        mAutoRegist = false;
        // The reply goes to RegistCallback, which saves the new Pid and Password and sends action
        // 10000 again. Clearing mAutoRegist beforehand keeps a second failure from registering
        // once more.
        Net.Instance.SendNotNeedLogin(10002, RegistCallback);
    }

    // 是否已经登录
    public bool IsLogined()
    {
        return mLogined;
    }

    public void UnLogin()
    {
        mLogined = false;
    }

    // 登录后继续操作
    public void ContinueProcess(bool result, ActionResult actionResult)
    {
        // Used as the callback of logins started by _ToLogin. On success it runs the account UI's
        // post-login step and then replays every queued action through Net in queue order. On
        // failure it retries through _ToLogin until mLoginFailedTimes exceeds RECONNECT_TIMES, or
        // gives up at once when offline.
        if (mLogined && result)
        {
            //登录成功
            UIManager.Instance.mRegAccountScript.AfterLoginInGame(actionResult);
        }
        else
        {
            // 登录失败次数超过上限或无网络时，回调全部返回null
            mLoginFailedTimes++;
            if (mLoginFailedTimes > RECONNECT_TIMES || Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Giving up calls each queued callback with null so that no caller waits forever,
                // then empties all three lists.
                for (int i = 0; i < mCachedActionId.size; i++)
                {
                    if (mCachedCallback[i] != null)
                    {
                        mCachedCallback[i](null);
                    }
                }
                mCachedActionId.Clear();
                mCachedCallback.Clear();
                mCachedActionParam.Clear();
                // Resetting this makes the next _ToLogin re-decide mAutoRegist immediately, since
                // the elapsed time then counts from zero.
                mLastRegistTime = 0;
                return;
            }
            else if (mLoginFailedTimes <= RECONNECT_TIMES)
            {
                Debug.Log("to login " + mLoginFailedTimes);
                mIsLogining = true;
                StartCoroutine(_ToLogin());
                return;
            }
        }
        // Reached only after a successful login: the failure counter restarts and the queue is
        // flushed. The indexes line up because the three lists are always filled and cleared
        // together.
        mLoginFailedTimes = 0;
        for (int i = 0; i < mCachedActionId.size; i++)
        {
            Net.Instance.SendNotNeedLogin(mCachedActionId[i], mCachedCallback[i], mCachedActionParam[i]);
        }
        mCachedActionId.Clear();
        mCachedCallback.Clear();
        mCachedActionParam.Clear();
    }

    IEnumerator QueueCallback(System.Action<ActionResult> callback)
    {
        // Delays the null callback by 0.1 seconds, so callers of SendAfterLogin receive their
        // failure after the call has returned rather than inside it.
        yield return new WaitForSeconds(0.1f);
        callback(null);
    }

    // 成功发送返回true并登陆后将此消息发回服务器，失败返回false
    public bool SendAfterLogin(int actionId, System.Action<ActionResult> callback, ActionParam actionParam = null)
    {
        // Offline: nothing is sent or queued, the callback still gets null shortly afterwards via
        // QueueCallback, and false is returned.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (callback != null)
            {
                StartCoroutine(QueueCallback(callback));
            }
            return false;
        }

        if (mLogined)
        {
            Net.Instance.SendNotNeedLogin(actionId, callback, actionParam);
        }
        else
        {
            // Logged out: the action joins the queue, and mIsLogining ensures only one login is
            // started for any number of queued actions. Returning true here means the action was
            // queued, not delivered.
            mCachedActionId.Add(actionId);
            mCachedCallback.Add(callback);
            mCachedActionParam.Add(actionParam);
            if (!mIsLogining)
            {
                mIsLogining = true;
                StartCoroutine(_ToLogin());
            }
        }

        return true;
    }

    IEnumerator _ToLogin()
    {
        Debug.Log("to log in");
        // Waits one fixed update before deciding anything.
        yield return new WaitForFixedUpdate();

        // Re-decides auto registration during the first 120 seconds since startup, or once 120
        // seconds have passed since the last decision. Otherwise mAutoRegist keeps its value; for
        // example, at 300 s with the last decision at 250 s, it is left alone.
        if (Time.realtimeSinceStartup < 120 || Time.realtimeSinceStartup - mLastRegistTime > 120)
        {
            if (GameSetting.Instance.Pid != string.Empty)
            {
                mAutoRegist = false;
            }
            else
            {
                mAutoRegist = true;
            }
            mLastRegistTime = Time.realtimeSinceStartup;
        }

        // Every run ends here, with ContinueProcess receiving the outcome.
        Login(ContinueProcess);
    }

    // 登录到服务器
    private void LoginCallback(ActionResult actionResult)
    {
        // A null result means the login failed. It registers if that is still allowed; otherwise
        // it ends the attempt and reports failure.
        if (actionResult == null)
        {
            if (mAutoRegist)
            {
                Debug.Log("login fail to regist");
                Regist();
            }
            else
            {
                mIsLogining = false;
                mLogined = false;
                mLoginCallback(false, null);
                mLoginCallback = null;
                Debug.Log("login fail");
            }
            return;
        }
        // A GuideID of 10001 in the reply makes it send action 10001 with a role name, sex and
        // head id. The success report then comes from CreateRoleCallback instead of from here.
        if (actionResult != null && actionResult.Get<int>("GuideID") == 10001)
        {
            //登录成功
            mLogined = true;
            ActionParam param = new ActionParam();
            string name = User.Instance.GetUserName();
            // A stored user name of "0" is replaced by a name generated by the account UI.
            if (name == "0")
            {
                name = UIManager.Instance.mRegAccountScript.createName();
            }
            param["roleName"] = name;
            param["Sex"] = "1";
            param["HeadID"] = "role1";
            Net.Instance.SendNotNeedLogin(10001, CreateRoleCallback, param);
        }
        else
        {
            //登录成功
            mIsLogining = false;
            mLogined = true;
            mLoginCallback(true, actionResult);
            mLoginCallback = null;
        }
    }

    // 注册回调
    private void RegistCallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            // Storing the new credentials in PlayerPrefs lets the next Login find a non-empty Pid
            // and turn automatic registration off.
            GameSetting.Instance.Pid = actionResult.Get<string>("passportID");
            GameSetting.Instance.Password = actionResult.Get<string>("password");
            PlayerPrefs.SetString("Pid", GameSetting.Instance.Pid);
            PlayerPrefs.SetString("Password", GameSetting.Instance.Password);
            Net.Instance.SendNotNeedLogin(10000, LoginCallback);
        }
        else
        {
            mIsLogining = false;
            mLogined = false;
            mLoginCallback(false, null);
            mLoginCallback = null;
        }
    }

    // 创建角色回调
    private void CreateRoleCallback(ActionResult actionResult)
    {
        // The login callback gets true with whatever the role reply contains.
        mLoginCallback(true, actionResult);
        mLoginCallback = null;
    }

    // 发送本地角色信息到服务器
    public void ChangePlayerName(string name)
    {
        ActionParam param = new ActionParam();
        param["roleName"] = name;
        // Sent with Net.Send and no callback, so the reply is not handled here.
        Net.Instance.Send(20000, null, param);
    }

    public void ReSendLastCheckOrder()
    {
        // Acts only while a paid VIP level is recorded. AfterBuyVIPWithMoney clears VIPLevelPayed
        // only when the server's result is 0, so later calls resend the request until that
        // happens.
        if (User.Instance.VIPLevelPayed > 0)
        {
            ActionParam actionParam = new ActionParam();
            actionParam["VIPlevel"] = User.Instance.VIPLevelPayed;
            actionParam["orderNum"] = "yes";
            Net.Instance.Send(20013, AfterBuyVIPWithMoney, actionParam);
        }
    }

    private void AfterBuyVIPWithMoney(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            int result = actionResult.Get<int>("result");
            if (result == 0)
            {
                User.Instance.VIPLevelPayed = 0;
            }
        }
    }

    public class LeaderBoard
    {
        public int myRank;
        public string myScore;
        public string[] names;
        public string[] scores;

        /// <summary>
        /// Reply layout: own rank as an int, own score as a string, then an int count and count
        /// name and score string pairs. The pairs go into two parallel arrays of that length.
        /// </summary>
        public static LeaderBoard FromPostStream(PostStream stream)
        {
            LeaderBoard lb = new LeaderBoard();
            stream.ReadInt(ref lb.myRank);
            stream.ReadString(ref lb.myScore);
            int count = 0;
            stream.ReadInt(ref count);
            lb.names = new string[count];
            lb.scores = new string[count];
            for (int i = 0; i < count; i++)
            {
                stream.ReadString(ref lb.names[i]);
                stream.ReadString(ref lb.scores[i]);
            }
            return lb;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", myRank, myScore);
        }
    }

    public class CampaignInfo
    {
        public string id;
        public string name;
        public string desc;
        public string reward;
        public int type;
        public int param1;
        public int param2;
        public string date_start;
        public string date_end;
        public override string ToString()
        {
            wlStringStream stream = new wlStringStream();
            stream.Push(id);
            stream.Push(name);
            stream.Push(desc);
            stream.Push(reward);
            stream.Push(type);
            stream.Push(param1);
            stream.Push(param2);
            stream.Push(date_start);
            stream.Push(date_end);
            return stream.ToString();
        }

        /// <summary>
        /// Pops fields in the order ToString pushes them, so a CampaignInfo survives a round trip
        /// through a string.
        /// </summary>
        public static CampaignInfo FromString(string v)
        {
            CampaignInfo info = new CampaignInfo();
            wlStringStream stream = new wlStringStream(v);
            stream.Pop(ref info.id);
            stream.Pop(ref info.name);
            stream.Pop(ref info.desc);
            stream.Pop(ref info.reward);
            stream.Pop(ref info.type);
            stream.Pop(ref info.param1);
            stream.Pop(ref info.param2);
            stream.Pop(ref info.date_start);
            stream.Pop(ref info.date_end);
            return info;
        }

        /// <summary>
        /// Text fields are read as they are. The three int fields arrive as strings between reward
        /// and the dates and go through ToInt.
        /// </summary>
        public static CampaignInfo FromPostStream(PostStream stream)
        {
            CampaignInfo info = new CampaignInfo();
            stream.ReadString(ref info.id);
            stream.ReadString(ref info.name);
            stream.ReadString(ref info.desc);
            stream.ReadString(ref info.reward);
            string v = string.Empty;
            stream.ReadString(ref v);
            info.type = v.ToInt();
            stream.ReadString(ref v);
            info.param1 = v.ToInt();
            stream.ReadString(ref v);
            info.param2 = v.ToInt();
            stream.ReadString(ref info.date_start);
            stream.ReadString(ref info.date_end);
            return info;
        }
    }
}
