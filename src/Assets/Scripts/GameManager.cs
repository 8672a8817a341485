/*
 * Runs startup as a persistent singleton and holds shared references, and it works the same way
 * every launch. Awake sizes the loading screen and builds the audio manifest. Start begins version
 * and asset loading, and its callback requests every clip. Five load flags, each set from outside
 * or by callbacks, gate a one-shot setup of user, region, camera, prices and UI. A progress star
 * lerps toward targets from OnProgress and UpdatePercent, then an iTween run to 1.0 tears down the
 * loading UI, sometimes after a first-run comic. It also hosts at most one mini game, chains the
 * stone-collection animation through iTween callbacks and draws weighted chests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Character prefabs gathered during loading; LoadAsset copies this list into
    /// Player.Instance.mChars as an array, so later additions do not reach the player.
    /// </summary>
    public List<GameObject> mCharList = new List<GameObject>();

    //audio
    Dictionary<string, List<AudioInfo>> mAudioInfo = new Dictionary<string, List<AudioInfo>>();
    List<AudioInfo> mListAudioMusic = new List<AudioInfo>();
    List<AudioInfo> mListAudioSfx = new List<AudioInfo>();

    /// <summary>
    /// Order of this array sets the order SetChars gives to Player.Instance.mChars; CheckWebAsset
    /// replaces it with a nine-name list during Awake, and the field is static so the replacement
    /// persists for any later reader.
    /// </summary>
    public static string[] mStartChars = {"alalei_classic", "alalei_dragon", "alalei_flyer", "alalei_ninja","wukong","alalei_primitive","alalei_9"};

    /// <summary>
    /// Sub-item clip names, matched against the loaded clip's name in AddAudio, that make an sfx
    /// item loop; note they are names such as cleaner1 and zhuanpan, not item names such as cleaner
    /// or zhuan_pan.
    /// </summary>
    public static string[] mLoopAudioSfx = {"fly","xys20070524","suodao","beHit","jipuche","cleaner1","zhuanpan"};

    /// <summary>
    /// Backing field for Instance; stays null until the first Instance read.
    /// </summary>
    static GameManager mInstance = null;

    #region Resource
    public UnityEngine.Object mLeafMissile { get; set; }
    public UnityEngine.Object mBoomEffect { get; set; }
    public UnityEngine.Object mFuzzyEffect { get; set; }
    public UnityEngine.Object mRedShadow { get; set; }
    public UnityEngine.Object mSignalTower { get; set; }
    public UnityEngine.Object mRobotBeatEffect { get; set; }
    public UnityEngine.Object mDragonFire { get; set; }
    public UnityEngine.Object mDragonBoom { get; set; }
    public UnityEngine.Object mMagnet { get; set; }
    public UnityEngine.Object mAnode { get; set; }
    public UnityEngine.Object mCathode { get; set; }
    public UIAtlas mTipsUiAtlas { get; set; }
    public UnityEngine.Object mAnodeMark { get; set; }
    public UnityEngine.Object mCathodeMark { get; set; }
    public UnityEngine.Object mXiaoJi { get; set; }
    public UnityEngine.Object mFengXianFall { get; set; } //风险boss死亡的特效
    public UnityEngine.Object mCrabSaliva { get; set; }
    public UnityEngine.Object mCrabSkull { get; set; }
    public UnityEngine.Object mGreenBubble { get; set; }
    public UnityEngine.Object mClickBubbleEffect { get; set; }
    public UnityEngine.Object mCollectElectrodeEffect { get; set; }
    public UnityEngine.Object mJiantou1 { get; set; }
    public UnityEngine.Object mJiantou2 { get; set; }
    public UnityEngine.Object mAddScoreParticle { get; set; }

    public MiniGame MiniGame { get; set; }
    public GameObject mSling { get; set; }
    public GameObject mEngineOil { get; set; }
    #endregion

    /// <summary>
    /// Set once in Awake to (0, 0.25, 1, 0.47); nothing in this class reads it.
    /// </summary>
    public Rect mRect { get; set; }

    /// <summary>
    /// Looks up a pooled prototype by name, finds its child named "Cube" and returns whatever its
    /// Powerup component reports as equipment; a missing child or component throws here.
    /// </summary>
    public GameObject GetMachine(string name)
    {
        GameObject obj = RegionManager.Instance.MapObjPool.GetProto(name);
        return wlUtil.Find(obj, "Cube").GetComponent<Powerup>().GetEquip();
    }

    public bool IsLowQuality
    {
        get;
        set;
    }

    /// <summary>
    /// Lazy singleton: reuses any GameManager in the scene, otherwise attaches one to an object
    /// named "GameManager", creating that object if needed. DontDestroyOnLoad keeps it across scene
    /// loads, so the first caller decides which object survives.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = GameObject.FindObjectOfType<GameManager>();
                if (mInstance == null)
                {
                    GameObject obj = GameObject.Find("GameManager");
                    if (obj == null)
                        obj = new GameObject("GameManager");
                    mInstance = obj.AddComponent<GameManager>();
                }
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }

    public void DestroyObj(MonoBehaviour o)
    {
        // Lets callers without their own MonoBehaviour context ask Unity to destroy a component;
        // Destroy takes effect at the end of the frame, not immediately.
        Destroy(o);
    }

    /// <summary>
    /// True from a successful StartMiniGame assignment until DestroyMiniGame clears the reference.
    /// </summary>
    public bool IsInMiniGame()
    {
        return MiniGame != null;
    }

    public void QuitGame(bool result)
    {
        // Only a true result quits; false is a no-op, so this can be passed a confirm-dialog
        // answer directly.
        if (result)
        {
            Debug.Log("quit!!!!");
            Application.Quit();
        }
    }

    /// <summary>
    /// Pairs with ReleaseResource: fills the shared effect references from Resources, hands three
    /// powerup equips to the player and points the tips label and picture at the tips atlas. The
    /// atlas line throws if that resource is missing or is not a GameObject with a UIAtlas, and it
    /// runs before the player and UI assignments.
    /// </summary>
    public void LoadResource()
    {
        mBoomEffect = Resources.Load("other/FX Comic Explosion 2 Large KABOOM");
        mFuzzyEffect = Resources.Load("other/poison_gas");
        mRedShadow = Resources.Load("other/bossShellShadow");
        mLeafMissile = Resources.Load("other/LeafMissile");
        mSignalTower = Resources.Load("other/xinhaota");
        mRobotBeatEffect = Resources.Load("other/robot_beat_effect");
        mMagnet = Resources.Load("other/xitieshi");
        mAnode = Resources.Load("other/zhengji");
        mCathode = Resources.Load("other/fuji");
        mDragonFire = Resources.Load("other/FireLgFront");
        mCathodeMark = Resources.Load("other/biaoshi2");
        mAnodeMark = Resources.Load("other/biaoshi1");
        mXiaoJi = Resources.Load("other/xiaoji");
        mFengXianFall = Resources.Load("other/fengxian_down");
        // These fields are deliberately set to null on load as well, so callers must tolerate null
        // for them.
        mCrabSaliva = null;
        mCrabSkull = null;
        mGreenBubble = null;
        mClickBubbleEffect = Resources.Load("other/sparknew2d");
        mTipsUiAtlas = (Resources.Load("other/TipsAtlas") as GameObject).GetComponent<UIAtlas>();
        mCollectElectrodeEffect = Resources.Load("other/CFX3_LightBall_B");
        mJiantou1 = null;
        mJiantou2 = null;

        // Each equip comes from the region pool through GetMachine, so RegionManager's pool must
        // already hold these prototypes when this runs.
        Player.Instance.mShield = GetMachine("powerup_shield");
        Player.Instance.mMultplier = GetMachine("powerup_multigold");
        Player.Instance.mCleaner = GetMachine("powerup_magnet");

        UIManager.Instance.mGameMainScript.mTipsLabel.atlas = mTipsUiAtlas;
        UIManager.Instance.mGameMainScript.mTipsPic.atlas = mTipsUiAtlas;
    }

    /// <summary>
    /// Drops every reference LoadResource set, including the player's equips and the UI atlases, so
    /// the assets are no longer held by this object; calling LoadResource again restores them.
    /// </summary>
    public void ReleaseResource()
    {
        mBoomEffect = null;
        mFuzzyEffect = null;
        mRedShadow = null;
        mLeafMissile = null;
        mSignalTower = null;
        mRobotBeatEffect = null;
        mMagnet = null;
        mAnode = null;
        mCathode = null;
        mDragonFire = null;
        mTipsUiAtlas = null;
        mCathodeMark = null;
        mAnodeMark = null;
        mXiaoJi = null;
        mFengXianFall = null;
        mCrabSaliva = null;
        mCrabSkull = null;
        mGreenBubble = null;
        mClickBubbleEffect = null;
        mCollectElectrodeEffect = null;
        mJiantou1 = null;
        mJiantou2 = null;

        Player.Instance.mShield = null;
        Player.Instance.mMultplier = null;
        Player.Instance.mCleaner = null;

        UIManager.Instance.mGameMainScript.mTipsLabel.atlas = null;
        UIManager.Instance.mGameMainScript.mTipsPic.atlas = null;
    }

    /// <summary>
    /// Adds a component by type name and keeps it only when it derives from MiniGame; only one can
    /// run, so a second call returns before creating anything.
    /// </summary>
    public void StartMiniGame(string gameName)
    {
        Debug.Log(MiniGame + "-----");
        if (MiniGame != null)
            return;

        Debug.Log(MiniGame + "++++++");
        try
        {
            // If the named type is not a MiniGame the as-cast yields null and Init throws, which
            // the catch logs. If Init itself throws, MiniGame stays set, so later starts return
            // early until DestroyMiniGame runs.
            MiniGame = gameObject.AddComponent(gameName) as MiniGame;
            MiniGame.Init();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public void DestroyMiniGame()
    {
        if (MiniGame == null)
            return;

        // Calls the mini game's own Destroy method before clearing the reference; clearing
        // afterwards is what allows StartMiniGame to run again.
        MiniGame.Destroy();
        MiniGame = null;
    }

    /// <summary>
    /// Time of the last user-data sync request; OnApplicationPause compares against it so requests
    /// go out at most once per minute of pausing.
    /// </summary>
    private DateTime mLastSynUserDataTm;

    /// <summary>
    /// Runs before Start: records the sync timestamp, adds MatEffect, keeps the screen awake,
    /// decides quality, fixes the character list and audio manifest, then scales the loading screen
    /// to the current resolution.
    /// </summary>
    private void Awake()
    {
        mLastSynUserDataTm = System.DateTime.Now;
        mRect = new Rect(0.0f, 0.25f, 1.0f, 0.47f);
        mMatEffect = gameObject.AddComponent<MatEffect>();
        mLogoMark = false;
        wlUtil.IS_DEBUG = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // SystemInfo.systemMemorySize is in megabytes, so devices reporting under 600 MB take the
        // low-quality path with a shorter fog range below.
        IsLowQuality = SystemInfo.systemMemorySize < 600;

        // Must run before anything reads mStartChars or mCharsNum; it sets the character list and
        // the count SetChars counts down from.
        CheckWebAsset();
        // Called once here; a second call would throw because Dictionary.Add rejects the existing
        // "music" and "sfx" keys.
        InitAudioInfo();

        if (IsLowQuality)
        {
            RenderSettings.fogStartDistance = 60;
            RenderSettings.fogEndDistance = 100;
        }

        mAddScoreParticle = Resources.Load("other/ingameaddscore");

        GameObject obj = GameObject.Find("uiloading/Camera/loading_bg/star_outline/star");
        GameObject objRing = GameObject.Find("uiloading/Camera/loading_bg/star_outline/rstar");

        // Spins the ring one full z turn per second forever; the tween is removed when
        // DestroyLoadingUI destroys the uiloading root.
        iTween.RotateBy(objRing, iTween.Hash("z", 1, "looptype", iTween.LoopType.loop, "time", 1f, "easetype", iTween.EaseType.linear));

        // Loading art is laid out for a 720-wide reference, so the star is scaled by the width
        // ratio; a 1080-wide screen gives 1.5.
        float saleRate = UIManager.Instance.ScreenWidth/720f;

        obj.transform.localScale = new Vector3(saleRate, saleRate, saleRate);

        GameObject objBg = GameObject.Find("uiloading/Camera/loading_bg");
        UITexture tt = objBg.GetComponent<UITexture>();
        float rateX = UIManager.Instance.ScreenWidth/720f;
        float rateY = UIManager.Instance.ScreenHeight/1280f;

        // Scales the 720x1280 background by the larger ratio so it covers the screen and overflows
        // on one axis. Example: 1080x2340 gives rateX 1.5 and rateY 1.83, so the else branch
        // yields about 1316x2340 and the extra width overflows.
        if(rateX > rateY)
        {
            tt.width = (int)(rateX*720f);
            tt.height = (int)(rateX*1280f);
            // The ring's world position is scaled by the same factor so it stays aligned with the
            // enlarged background.
            objRing.transform.position = new Vector3(objRing.transform.position.x*rateX,objRing.transform.position.y*rateX,objRing.transform.position.z);
        }
        else
        {
            tt.width = (int)(rateY*720);
            tt.height = (int)(rateY*1280);
            objRing.transform.position = new Vector3(objRing.transform.position.x*rateY,objRing.transform.position.y*rateY,objRing.transform.position.z);
        }

        // FixedUpdate drives the progress bar through this sprite's fillAmount and does nothing
        // while it is null.
        mStar = obj.GetComponent<UISprite>();
        obj = null;

        // One slot per LOADING_TYPE value below NUM (DATA, UI, MAP), indexed by OnProgress.
        mLoadedPercent = new float[3];
    }

    /// <summary>
    /// Shows the logo full screen for 0.3 s, fades it over 0.3 s, then destroys the UITexture
    /// component (not its GameObject), releases the texture reference and sets mLogoMark.
    /// </summary>
    private IEnumerator WaitShowLogo()
    {

        mLoadingImg = Resources.Load("ui/logo1") as Texture;
        
        mStartLogo = GameObject.Find("uiloading/startlogo").GetComponent<UITexture>();
        mStartLogo.mainTexture = mLoadingImg;
        mStartLogo.SetDimensions(UIManager.Instance.ScreenWidth, UIManager.Instance.ScreenHeight);
        yield return new WaitForSeconds(0.3f);
        TweenAlpha.Begin(mStartLogo.gameObject, 0.3f, 0f);
        yield return new WaitForSeconds(0.3f);
        Destroy(mStartLogo);
        mLoadingImg = null;
        mStartLogo = null;
        mLogoMark = true;
    }

    /// <summary>
    /// Start runs after every Awake, so the audio manifest and character list already exist when
    /// VersionManager.Init eventually calls LoadAsset.
    /// </summary>
    private void Start()
    {

        PayManager.Instance.Init();

        DCAgent.getInstance().initWithAppIdAndChannelId("YOUR_DATAEYE_APP_ID", "TEST");

        mTestTime = Time.realtimeSinceStartup;
        // LoadAsset is passed as the completion callback; the asset and audio load flags only
        // change once this coroutine reaches it.
        StartCoroutine(VersionManager.Instance.Init(LoadAsset));

        QTEManager.Instance.Init();

        // Arguments are recycleAllByDefault false, useSafeMode false and default logging.
        DOTween.Init(false, false, DG.Tweening.LogBehaviour.Default);

        // Runs synchronously after the version coroutine starts, so pools are filled even before
        // assets finish loading.
        LoadPrefab();
    }

    /// <summary>
    /// Completion callback from VersionManager: marks assets loaded, publishes mCharList to the
    /// player, then requests one AudioClip per manifest entry, looked up by sub-item name. Each
    /// request carries {category, item name} so AddAudio can register it.
    /// </summary>
    void LoadAsset()
    {

        // Setting AssetLoaded runs UpdateLoadState at once; the gate still waits for the audio,
        // data, UI and map flags.
        AssetLoaded = true;

        Player.Instance.mChars = mCharList.ToArray();

        mTestTime2 = Time.realtimeSinceStartup;

        foreach (string key in mAudioInfo.Keys)
        {
            for (int j = 0; j < mAudioInfo[key].Count; j++)
            {
                string[] param = new string[] { key, mAudioInfo[key][j].AudioItemName };
                VersionManager.Instance.GetGameObjBySingleName(
                    mAudioInfo[key][j].AudioSubItemName,
                    AddAudio,
                    typeof(AudioClip),
                    param);
            }
        }

    }
    /// <summary>
    /// Runs when this object is destroyed, which, given DontDestroyOnLoad, normally means at
    /// application exit; it notifies DCAgent and forces a real save of the user.
    /// </summary>
    void OnDestroy()
    {
        DCAgent.onKillProcessOrExit();
        User.Instance.RealSave();
    }

    /// <summary>
    /// Registers a loaded clip under the AudioController category named by param[0] with item name
    /// param[1]. Music loops each sub-item at volume 0.6; sfx loop only when the clip's own name is
    /// in mLoopAudioSfx. Example: a clip named "zhuanpan" for item "zhuan_pan" loops, while "coin1"
    /// plays once.
    /// </summary>
    void AddAudio(UnityEngine.Object o, object param)
    {
        string[] s = (string[])param;
        if (s[0] == "music")
        {
            AudioItem item = AudioController.AddToCategory(AudioController.GetCategory(s[0]), (AudioClip)o, s[1]);
            item.Loop = AudioItem.LoopMode.LoopSubitem;
            item.Volume = 0.6f;
        }
        else
        {
            bool isLoop = false;
            for (int i = 0; i < mLoopAudioSfx.Length; i++)
            {
                if (o.name == mLoopAudioSfx[i])
                {
                    AudioItem item = AudioController.AddToCategory(AudioController.GetCategory(s[0]), (AudioClip)o, s[1]);
                    item.Loop = AudioItem.LoopMode.LoopSubitem;
                    isLoop = true;
                    break;
                }
            }

            if (!isLoop)
                AudioController.AddToCategory(AudioController.GetCategory(s[0]), (AudioClip)o, s[1]);
        }

        // Flips on the first clip that arrives, whether music or sfx, so the load gate does not
        // wait for the remaining clips.
        if (!AudioLoaded)
            AudioLoaded = true;
    }

    /// <summary>
    /// Remaining character prefabs SetChars still expects; CheckWebAsset sets it to the length of
    /// mStartChars.
    /// </summary>
    int mCharsNum = 0;
    /// <summary>
    /// Collects character prefabs as they arrive. When the count reaches zero it rebuilds the list
    /// in mStartChars order by name match. Example: arrivals "wukong", "alalei_classic" become
    /// classic first. A prefab whose name is not listed is left out of the result.
    /// </summary>
    void SetChars(UnityEngine.Object o, object param)
    {

        mCharList.Add((GameObject)o);
        mCharsNum -= 1;
        if (mCharsNum == 0)
        {
            List<GameObject> t = new List<GameObject>();
            for (int i = 0; i < mCharList.Count; i++)
            {
                for (int j = 0; j < mCharList.Count; j++)
                {
                    if (mStartChars[i] == mCharList[j].name)
                    {
                        t.Add(mCharList[j]);
                    }
                }
            }


            // Sets AssetLoaded itself, so whichever of this method and LoadAsset runs also opens
            // the asset part of the load gate.
            Player.Instance.mChars = t.ToArray();
            AssetLoaded = true;
        }
    }

    /// <summary>
    /// isAudit is set true right away, so this always swaps in the nine-name list and sets
    /// mCharsNum to 9.
    /// </summary>
    void CheckWebAsset()
    {
        bool isAudit = false;
        {
            isAudit = true;
            if (isAudit)
            {
                mStartChars = new string[9];

                mStartChars[0] = "alalei_classic";
                mStartChars[1] = "alalei_penguin";
                mStartChars[2] = "alalei_dragon";
                mStartChars[3] = "alalei_flyer";
                mStartChars[4] = "alalei_ninja";
                mStartChars[5] = "alalei_pig";
                mStartChars[6] = "wukong";
                mStartChars[7] = "alalei_primitive";
                mStartChars[8] = "alalei_9";
            }
        }
        mCharsNum = mStartChars.Length;
    }

    /// <summary>
    /// Set true inside InitAudioInfo just before it is tested, so the full sfx list is what gets
    /// built.
    /// </summary>
    public bool webMusicConfigflag = false;
    /// <summary>
    /// Builds the manifest LoadAsset walks: "music" maps to two entries and "sfx" to the effect
    /// list. AudioItemName is the name code plays by; AudioSubItemName is the clip name requested
    /// from VersionManager. Several items share one clip, e.g. levelup and clock both load "clock".
    /// </summary>
    void InitAudioInfo()
    {
        // music
        {
            AudioInfo item_1 = new AudioInfo();
            item_1.AudioItemName = "menumusic";
            item_1.AudioSubItemName = "menu";
            mListAudioMusic.Add(item_1);

            AudioInfo item_2 = new AudioInfo();
            item_2.AudioItemName = "bgmusic";
            item_2.AudioSubItemName = "all";
            mListAudioMusic.Add(item_2);

            mAudioInfo.Add("music", mListAudioMusic);
        }

        // sfx
        webMusicConfigflag = true; // 屏蔽还是接收音效
        if (webMusicConfigflag)
        {
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "cleaner"; //吸铁石
                item.AudioSubItemName = "cleaner1";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "supermanbomb"; //超人acc技能
                item.AudioSubItemName = "supermanbomb";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "bossgun"; //boss普通攻击
                item.AudioSubItemName = "bossgun";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "levelup"; //升级闹钟
                item.AudioSubItemName = "clock";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "shield_disappear"; //护盾消失
                item.AudioSubItemName = "crash2";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "button"; ///按钮按键声音
                item.AudioSubItemName = "button";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "fly"; /// 气球吹起来的声音
                item.AudioSubItemName = "fly";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "rock-roll"; ///碰到石头声音
                item.AudioSubItemName = "rock-roll";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "roll"; ///core出现声音
                item.AudioSubItemName = "gameUILeave";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "crash"; ///撞击声音
                item.AudioSubItemName = "crash1";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "clock"; ///飞行中闹钟声音
                item.AudioSubItemName = "clock";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "coin"; ///金币声音
                item.AudioSubItemName = "coin1";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "jump"; ///起跳声音
                item.AudioSubItemName = "jump1";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "gun"; ///技能开始
                item.AudioSubItemName = "SUD_SKILL_025";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "unlock"; ///解锁声音
                item.AudioSubItemName = "unlock";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "kickfly"; ///吹到空中
                item.AudioSubItemName = "people";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "start_yell"; ///开始喊叫
                item.AudioSubItemName = "4633";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "start_game"; ///游戏开始
                item.AudioSubItemName = "4676";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "taskfinish"; ///任务完成声音
                item.AudioSubItemName = "taskfinish";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "changescene"; ///场景转换
                item.AudioSubItemName = "changesence_new";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "land"; ///落地
                item.AudioSubItemName = "jump2";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "doubleup";
                item.AudioSubItemName = "boudleup";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "openchest"; ///打开宝箱
                item.AudioSubItemName = "ping";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "flyalalei"; //飞行器
                item.AudioSubItemName = "flyalalei";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "dragonalalei"; //龙骑
                item.AudioSubItemName = "dragonalalei";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "qiealalei"; //地之奇
                item.AudioSubItemName = "qiealalei";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "nijaalalei"; //忍者
                item.AudioSubItemName = "nijaalalei";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "classicalalei"; //经典型
                item.AudioSubItemName = "classicalalei";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "classicalalei2"; //经典型
                item.AudioSubItemName = "classicalalei2";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "pigalalei"; //猪人
                item.AudioSubItemName = "pigalalei";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "primitivealalei"; //原始人
                item.AudioSubItemName = "primitivealalei";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "wukong"; //孙悟空
                item.AudioSubItemName = "wukong_sound";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "kemada2"; //可玛达
                item.AudioSubItemName = "kemada2";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "maxilite2"; //马克西里特
                item.AudioSubItemName = "maxilite2";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "kemada1"; //可玛达1
                item.AudioSubItemName = "kemada1";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "superman2"; //超人2
                item.AudioSubItemName = "superman2";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "maxilitedead"; //马克西里死亡
                item.AudioSubItemName = "maxilitedead";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "superman1"; ///超人1
                item.AudioSubItemName = "superman2";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "maxilite1"; ///克里特1
                item.AudioSubItemName = "maxilite1";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "kemandadead"; //可玛达死亡
                item.AudioSubItemName = "kemandadead";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "supermandead"; //超人死亡
                item.AudioSubItemName = "supermandead";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "bomb"; //炸弹
                item.AudioSubItemName = "boombomb";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "hp"; //加血
                item.AudioSubItemName = "HP_new";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "collide"; //碰撞
                item.AudioSubItemName = "alalei_pengzhuang";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "countdown"; //结算倒计时
                item.AudioSubItemName = "count_down";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_nikejia"; //摧毁耐克甲
                item.AudioSubItemName = "carnival";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_police"; //摧毁路障
                item.AudioSubItemName = "XS03";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "task_victory"; //任务成功
                item.AudioSubItemName = "flower";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "task_defeat"; //任务失败
                item.AudioSubItemName = "fight_lose";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "change_big"; //秒结形式变大
                item.AudioSubItemName = "xys20070524";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_weight_daocaodui_pack"; //摧毁击中物
                item.AudioSubItemName = "SUD_Attack05";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "jump_board"; //碰撞跳板
                item.AudioSubItemName = "touch_swap_fail";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_mark_dangluban"; //摧毁飞行标记
                item.AudioSubItemName = "nuli_zhemo";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_failrock"; //摧毁危险标志
                item.AudioSubItemName = "mcx20070511";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_roadcone"; //摧毁锥桶
                item.AudioSubItemName = "maplevel_unlock2";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_gongjiaoche"; //摧毁公交车
                item.AudioSubItemName = "mcx20070418";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_policecar"; //摧毁警车
                item.AudioSubItemName = "qip_fight";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "destroy_drums"; //摧毁路障
                item.AudioSubItemName = "create_flower2";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "clock_ring"; //闹钟响
                item.AudioSubItemName = "xys20070508";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "touch_shit"; //碰撞狗屎
                item.AudioSubItemName = "ltt20070510";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "touch_bomb"; //碰撞炸弹
                item.AudioSubItemName = "mcx200705114";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "superman_rush"; //boss冲刺
                item.AudioSubItemName = "mcx20070509";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "robot_beat"; //驯兽师杀手
                item.AudioSubItemName = "mcx20070512";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "hurrah"; //生成长枪
                item.AudioSubItemName = "hurrah";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "suodao"; //使刀
                item.AudioSubItemName = "suodao";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "flybirld_boom"; //飞翔鸟爆炸
                item.AudioSubItemName = "flybirld_boom";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "capsule"; //瓶子出现
                item.AudioSubItemName = "maplevel_unlock3";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "flappybird_perfect"; //飞向鸟完美时出现
                item.AudioSubItemName = "create_direction";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "flappybird_jump"; //飞向鸟跳跃
                item.AudioSubItemName = "flappybird_btn";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "penta_star"; //五角星出现
                item.AudioSubItemName = "xingxing";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "badged"; //给予奖章
                item.AudioSubItemName = "huizhang";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "shit_rotate"; //狗屎转动
                item.AudioSubItemName = "beHit";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "alalei_catch"; //被缩小网住
                item.AudioSubItemName = "behit_kid_l_02";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "super_dead"; //超人死亡（任务）
                item.AudioSubItemName = "death_ghost_01";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "shit_onfloor"; //玩具摔打到地面
                item.AudioSubItemName = "Hr_death_hitCam";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "level_chose"; //选关声音
                item.AudioSubItemName = "star2";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "chongji_bo"; //boss冲击
                item.AudioSubItemName = "chongjiquantao";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "jipu_che"; ///撒冰
                item.AudioSubItemName = "jipuche";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "boss_liangxiang"; //boss亮相
                item.AudioSubItemName = "bossliangxiang";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "renwu_jiasu"; //任务加速
                item.AudioSubItemName = "renwujiasu";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "zhuan_pan"; //转盘
                item.AudioSubItemName = "zhuanpan";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "jijia_bianshen"; //机甲变身
                item.AudioSubItemName = "jijiabianshen";
                mListAudioSfx.Add(item);
            }

            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "alalei_hei"; //遇敌变谎话精
                item.AudioSubItemName = "alalei_hei";
                mListAudioSfx.Add(item);
            }
            {
                AudioInfo item = new AudioInfo();
                item.AudioItemName = "alalei_ha"; //解决变火箭
                item.AudioSubItemName = "alalei_ha";
                mListAudioSfx.Add(item);
            }

            // Registered only after every sfx entry is added; the list is shared by reference, so
            // entries added later would still be seen by LoadAsset.
            mAudioInfo.Add("sfx", mListAudioSfx);
        }
        else
        {
            // Fallback manifest with only the button sound, used when webMusicConfigflag is false
            // at the test above.
            AudioInfo item = new AudioInfo();
            item.AudioItemName = "button"; ///按钮按键声音
            item.AudioSubItemName = "button";
            mListAudioSfx.Add(item);

            mAudioInfo.Add("sfx", mListAudioSfx);
        }

    }

    /// <summary>
    /// Pre-warms object pools for map chunks and common particles, but only when region data is in
    /// use; otherwise it returns before touching any pool.
    /// </summary>
    void LoadPrefab()
    {
        if (!RegionManager.Instance.USE_REGION_DATA)
            return;

        // Nine copies of the empty placeholder and three of the region prototype go into the "map"
        // pool; mEmptyObj must be assigned in the inspector before Start.
        wlPool.Add("map", mEmptyObj, 9);
        wlPool.Add("map", RegionManager.Instance.REGION_PROTO, 3);


        // The two count arguments are passed as 3 and 3 (1 and 1 for landing) with the flag false;
        // their meaning lies in wlPool.
        wlPool.AddParticle(Player.Instance.mEffectGoldBig, 3, 3, false);
        wlPool.AddParticle(Player.Instance.mEffectGold, 3, 3, false);
        wlPool.AddParticle(Player.Instance.mEffectLand, 1, 1, false);

        wlPool.Add("map", Player.Instance.mAddHpEffects, 5);
    }

    /// <summary>
    /// This and the next four flags share one pattern: the setter stores the value, then
    /// UpdateLoadState checks all five. Whichever flag becomes true last triggers initialisation,
    /// in any order.
    /// </summary>
    public bool dataLoaded
    {
        get
        {
            return mLoadData;
        }
        set
        {
            mLoadData = value;
            UpdateLoadState();
        }
    }

    public bool AssetLoaded
    {
        get
        {
            return mLoadAsset;
        }
        set
        {
            mLoadAsset = value;
            UpdateLoadState();
        }
    }

    public bool AudioLoaded
    {
        get
        {
            return mLoadAudio;
        }
        set
        {
            mLoadAudio = value;
            UpdateLoadState();
        }
    }

    public bool uiLoaded
    {
        get
        {
            return mLoadUI;
        }
        set
        {
            mLoadUI = value;
            UpdateLoadState();
        }
    }

    public bool mapLoaded
    {
        get
        {
            return mLoadMap;
        }
        set
        {
            mLoadMap = value;
            UpdateLoadState();
        }
    }

    /// <summary>
    /// Advances the loading bar each physics step until DestroyLoadingUI clears mStar.
    /// Time.deltaTime here equals the fixed step, so at 0.02 s mPercent moves 4% of the gap per
    /// step: 0 toward 0.9 gives 0.036, then about 0.071.
    /// </summary>
    private void FixedUpdate()
    {
        if (mStar == null)
            return;

        // Lerping stops once mToPercent reaches 1.0, e.g. after UpdatePercent(1); from then on the
        // bar only moves through the OnUpdateProgress tween.
        if (mToPercent < 1.0f)
            mPercent = Mathf.Lerp(mPercent, mToPercent, Time.deltaTime * 2.0f);

        // Meets UIInited halfway: when the UI finished before mDownload was true, UIInited only
        // set mDownload2, and the final tween starts here once mDownload turns true. Both flags
        // are cleared so it starts once.
        if (mDownload2 && mDownload)
        {
            mDownload = false;
            mDownload2 = false;
            // Tweens the bar from its current value to 1.0 over 0.7 s; iTween calls
            // OnUpdateProgress by name on each update and OnLoadEnd at the end.
            iTween.ValueTo(gameObject, iTween.Hash("from", mPercent, "to", 1.0f, "time", 0.7f, "onupdate", "OnUpdateProgress", "onupdatetarget", gameObject, "oncomplete", "OnLoadEnd", "oncompletetarget", gameObject));
        }

        mStar.fillAmount = mPercent;
    }

    /// <summary>
    /// Stores the stage's fraction, but the bar target is fixed at 0.9 whatever t is; the last
    /// tenth is left for UpdatePercent and the final tween.
    /// </summary>
    public void OnProgress(LOADING_TYPE type, float t)
    {
	
        // type must be DATA, UI or MAP; NUM, cast to 3, is outside the three-slot array and
        // throws.
        mLoadedPercent[(int)type] = t;

        mToPercent = 0.9f;
    }

    /// <summary>
    /// Gate for one-shot setup: returns unless assets, audio, data, UI and map are all loaded.
    /// Setting any flag again after that reruns the whole chain, unless mDownload is true.
    /// </summary>
    void UpdateLoadState()
    {
        if (!mLoadAsset)
            return;

        if (!mLoadAudio)
            return;

        if (!mLoadData)
            return;

        if (!mLoadUI)
            return;

        if (!mLoadMap)
            return;
        Debug.Log("mDownload: " + mDownload);
        if (!mDownload)
        {
            // Order matters: the user is initialised before regions, the camera's role show and
            // the price updates, and AsyncInitScenes comes last.
            User.Instance.Init();
            RegionManager.Instance.Init();
            // Finds the CameraController by type at call time; if none exists in the scene this
            // line throws and the remaining setup is skipped.
            UnityEngine.Object.FindObjectOfType<CameraController>().RoleShow();

            DataManager.Instance.purchase.UpdateSomeDealPrice();
            DataManager.Instance.items.UpdateSomeDealPrice();

            UIManager.Instance.AsyncInitScenes();
        }
    }
    //把加载进度条调整为0.9~1;
    public void UpdatePercent(float dp)
    {
        // Moves the target a fraction dp of the remaining distance to full. Example: mPercent 0.9
        // and dp 0.5 give 0.95; dp 1 gives 1.0, which also stops the lerp in FixedUpdate.
        mToPercent = mPercent + (1f - mPercent) * dp;
    }

    /// <summary>
    /// Called when the UI is ready: frees cached bundles, hides the main menu and shows the
    /// registration view, then either starts the final bar tween or leaves it for FixedUpdate via
    /// mDownload2.
    /// </summary>
    public void UIInited()
    {
        VersionManager.Instance.ClearBundles();

        UIManager.Instance.mMainMenu.SetActive(false);
        UIManager.Instance.mRegAccountScript.show();

            if (mDownload)
	        {
		        iTween.ValueTo(gameObject, iTween.Hash("from", mPercent, "to", 1.0f, "time", 0.7f, "onupdate", "OnUpdateProgress", "onupdatetarget", gameObject, "oncomplete", "OnLoadEnd", "oncompletetarget", gameObject));
	        }
            else
            {
                mDownload2 = true;
            }
    }

    /// <summary>
    /// Target of the tween's oncomplete; it must exist by this name or iTween's completion message
    /// finds no receiver.
    /// </summary>
    void OnLoadEnd()
    { }

    //progress param is 0-1
    void OnUpdateProgress(float v)
    {
        mPercent = v;

        if (v >= 1.0f)
        {

            if (mDownload)
            {
                UIManager.Instance.mMainMenuScript.mIsSlide1 = false;

                // Shows registration when the user load did not succeed, on top of the view
                // UIInited already showed.
                if (!User.Instance.mIsLoadSuccess)
                {
                    UIManager.Instance.mRegisterAccount.SetActive(true);
                }

            }

            StartCoroutine(DestroyLoadingUI());
        }

    }

    /// <summary>
    /// Comic button handler: setting tempTime to comicWaitTime ends the current panel's wait loop
    /// on its next check, since the loop adds a frame's time and then tests &lt;=.
    /// </summary>
    void _next_comic(GameObject btn)
    {
        tempTime = comicWaitTime;
    }

    /// <summary>
    /// Seconds each comic step waits; set to 2 when the comic plays, and the tap handler compares
    /// against it.
    /// </summary>
    float comicWaitTime = 0f;
    float tempTime = 0f;
    bool tbool = false;

    /// <summary>
    /// Shows the first-run comic when uiloading/Camera/comic_bg exists and the user has not seen
    /// it, otherwise hides that node. Then it fades the whole uiloading tree over 0.5 s and
    /// destroys it. GameObject.Find skips inactive objects, so comic_bg must be active to count as
    /// present.
    /// </summary>
    IEnumerator DestroyLoadingUI()
    {
        GameObject obj = GameObject.Find("uiloading");
        bool mMark = false;
        if (GameObject.Find("uiloading/Camera/comic_bg") != null)
            mMark = true;

        if (User.Instance.isPlayerComic == 0 && mMark)
        {
            comicWaitTime = 2f;
            UIManager.Instance.SetBackground(GameObject.Find("uiloading/Camera/comic_bg").GetComponent<UISprite>());

            GameObject comic_button = GameObject.Find("uiloading/Camera/comic_bg/comic_button");
            UIEventListener.Get(comic_button).onClick = _next_comic;

            GameObject loading_bg = GameObject.Find("uiloading/Camera/loading_bg");

            //第一幅图片
            GameObject comic1 = GameObject.Find("uiloading/Camera/comic_bg/comic1");
            // Five parts of the first panel, found by the names man1_0 to man1_4; a missing one is
            // null and throws when used below.
            GameObject[] comic_obj1 = new GameObject[5];

            for (int i = 0; i < comic_obj1.Length; i++)
                comic_obj1[i] = GameObject.Find("uiloading/Camera/comic_bg/comic1/man1_" + i);

            // Part 3 starts hidden and is revealed in the loop by its scale-in effect.
            comic_obj1[3].SetActive(false);

            // Local positions the parts of panel one move to, indexed like comic_obj1; entries 0
            // and 3 are not used as targets.
            Vector3[] comic1_startPos = {
                                       new Vector3(0f,469.6f,0f),
                                       new Vector3(242.1f,-91.87f,0f),
                                       new Vector3(-101f,178.25f,0f),
                                       new Vector3(-90.12f,-48.4f,0f),
                                       new Vector3(-101f,-314.6f,0f)
                                   };
            //第二幅图片
            GameObject comic2 = GameObject.Find("uiloading/Camera/comic_bg/comic2");
            GameObject[] comic_obj2 = new GameObject[3];

            for (int i = 0; i < comic_obj2.Length; i++)
                comic_obj2[i] = GameObject.Find("uiloading/Camera/comic_bg/comic2/man2_" + i);

            Vector3[] comic2_startPos = {
                                       new Vector3(0f,439.8f,0f),
                                       new Vector3(0f,75.1f,0f),
                                       new Vector3(0f,-284.1f,0f),
                                   };

            //开始动画
            TweenAlpha.Begin(loading_bg, 0.5f, 0.0f);
            comic1.SetActive(true);
            comic2.SetActive(false);

            yield return new WaitForSeconds(1f);


            // Reveals parts one per step: part 0 fades in, part 3 drops from triple scale and
            // shakes the panel, the rest slide into place. Each step then waits comicWaitTime (2
            // s) unless the button is tapped.
            for (int i = 0; i < comic_obj1.Length; i++)
            {
                if (i == 3)
                {
                    //箭飞来
                    Debug.Log(i);
                    // Hides part 4 while part 3 lands; step 4 reactivates it and slides it in.
                    comic_obj1[4].SetActive(false);
                    comic_obj1[i].transform.localScale = new Vector3(3f, 3f, 3f);
                    comic_obj1[i].SetActive(true);
                    // Scales part 3 from 3x down to 1.05 in 0.2 s, then iTween calls _shake_Screen
                    // by name with comic1 as argument, so the whole panel shakes.
                    iTween.ScaleTo(comic_obj1[i],
                                   iTween.Hash("Scale", new Vector3(1.05f, 1.05f, 1f),
                                               "islocal", true,
                                               "time", 0.2f,
                                               "easeType", iTween.EaseType.easeInQuint,
                                               "oncomplete", "_shake_Screen",
                                               "oncompletetarget", gameObject,
                                               "oncompleteparams", comic1));
                }
                else if (i == 0)
                {
                    TweenAlpha.Begin(comic_obj1[i], 0.5f, 1.0f);
                }
                else
                {
                    comic_obj1[i].SetActive(true);
                    iTween.MoveTo(comic_obj1[i],
                                  iTween.Hash("position", comic1_startPos[i],
                                              "islocal", true,
                                              "time", 0.3,
                                              "easeType", iTween.EaseType.easeOutBack));
                }

                // Frame-counted wait rather than WaitForSeconds so the button can cut it short;
                // yield return 1 just waits one frame.
                tempTime = 0f;
                while (tempTime <= comicWaitTime)
                {
                    tempTime += Time.deltaTime;
                    yield return 1;
                }
            }
            yield return new WaitForSeconds(0.5f);
            TweenAlpha.Begin(comic1, 0.5f, 0.0f);
            // Panel two's middle part is hidden before the panel shows so it can appear by scaling
            // in at step 1.
            comic_obj2[1].SetActive(false);
            yield return new WaitForSeconds(1f);
            comic1.SetActive(false);
            comic2.SetActive(true);

            for (int i = 0; i < comic_obj2.Length; i++)
            {
                // Panel two: part 1 scales in from 3x and shakes itself, part 2 slides in and
                // shakes the whole panel, part 0 only slides.
                if (i == 1)
                {
                    //箭飞来
                    Debug.Log(i);
                    comic_obj2[i].transform.localScale = new Vector3(3f, 3f, 3f);
                    comic_obj2[i].SetActive(true);
                    iTween.ScaleTo(comic_obj2[i],
                                   iTween.Hash("Scale", new Vector3(1f, 1f, 1f),
                                               "islocal", true,
                                               "time", 0.2f,
                                               "easeType", iTween.EaseType.easeInQuint,
                                               "oncomplete", "_shake_Screen",
                                               "oncompletetarget", gameObject,
                                               "oncompleteparams", comic_obj2[i]));
                }
                else if (i == 2)
                {
                    iTween.MoveTo(comic_obj2[i],
                                  iTween.Hash("position", comic2_startPos[i],
                                              "islocal", true,
                                              "time", 0.3f,
                                              "easeType", iTween.EaseType.easeOutBack,
                                              "oncomplete", "_shake_Screen",
                                              "oncompletetarget", gameObject,
                                              "oncompleteparams", comic2));
                }
                else
                {
                    iTween.MoveTo(comic_obj2[i],
                              iTween.Hash("position", comic2_startPos[i],
                                          "islocal", true,
                                          "time", 0.3f,
                                          "easeType", iTween.EaseType.easeOutBack));
                }

                tempTime = 0f;
                while (tempTime <= comicWaitTime)
                {
                    tempTime += Time.deltaTime;
                    yield return 1;
                }
            }
            // Marks the comic as seen and saves, so the next launch takes the hide-only branch.
            User.Instance.isPlayerComic = 1;
            User.Instance.Save();
            
        }
        else if (mMark)
            GameObject.Find("uiloading/Camera/comic_bg").SetActive(false);

        yield return new WaitForSeconds(0.5f);

        // Fades the whole loading tree over 0.5 s and waits the same time before destroying it.
        TweenAlpha.Begin(obj, 0.5f, 0.0f);
        yield return new WaitForSeconds(0.5f);
        // Destroys the star sprite component and nulls mStar, which turns FixedUpdate into a no-op
        // from then on.
        Destroy(mStar);
        mStar = null;
        Destroy(obj);
        obj = null;

    }

    /// <summary>
    /// iTween oncomplete target: shakes the given object's rotation by up to 20 degrees per axis
    /// over 0.3 s.
    /// </summary>
    void _shake_Screen(GameObject screen)
    {
        iTween.ShakeRotation(screen, iTween.Hash("amount", new Vector3(20f, 20f, 20f), "Time", 0.3f, "easeType", iTween.EaseType.easeInQuart));
    }

    /// <summary>
    /// Starts the stone-collection chain: updateStoneBar then addStone, FadeOff, func,
    /// refreshTarget2 and HideND. The steps are linked through iTween and tween callbacks that call
    /// methods by name on this object, so renaming any of them breaks the chain.
    /// </summary>
    public void updateStoneBar(int type)
    {
        // Stays true until the chain clears it in HideND or in refreshTarget2's no-more-targets
        // branch.
        mFindPre.mIsRefresh = true;

        mFindPre.mRight.SetActive(true);
        // Pops the marker in from 5x scale over 0.5 s, then iTween calls addStone with the same
        // type code.
        iTween.ScaleFrom(mFindPre.mRight, iTween.Hash("scale", new Vector3(5f, 5f, 5f), "easetype", iTween.EaseType.easeInBack, "time", 0.5f, "oncomplete", "addStone", "oncompletetarget", gameObject, "oncompleteparams", type));
    }

    /// <summary>
    /// Clones the shining stone under the in-game distance bar at the same world position and
    /// scale, then flies the clone to the matching counter. Type codes 3015, 3016 and 3017 map to
    /// the red, blue and green counters and fire a collect event for that code.
    /// </summary>
    void addStone(int type)
    {

        mStone = Instantiate(mShineStone) as GameObject;
        mStone.transform.parent = mFindPre.mDistanceInGame.transform;
        mStone.transform.position = mShineStone.transform.position;
        mStone.transform.localScale = mShineStone.transform.localScale;
        
        // Other type codes keep this default target, fire no task event and still run the rest of
        // the chain.
        Vector3 pos = Vector3.one;

        if (type == 3015)
        {
            pos = mRedStone.transform.position;
            TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect,3015,1);
        }
        else if (type == 3016)
        {
            pos = mBlueStone.transform.position;
            TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect,3016,1);
        }
        else if (type == 3017)
        {
            pos = mGreenStone.transform.position;
            TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect,3017,1);
        }
        

        // The template is hidden while the clone flies; HideND reactivates it with the next
        // reward's colour.
        mShineStone.SetActive(false);

        // Linear 0.3 s flight, then iTween calls FadeOff by name with the type.
        iTween.MoveTo(mStone,iTween.Hash("position",pos,"easetype",iTween.EaseType.linear,"time",0.3f,"oncomplete","FadeOff","oncompletetarget",gameObject,"oncompleteparams",type));
    }

    /// <summary>
    /// Shows how many of that stone were gained: the current item count minus the baseline in
    /// mRedNum, mBlueNum or mGreenNum. Example: 12 owned with a baseline of 10 shows "2". It then
    /// animates and fades the clone.
    /// </summary>
    void FadeOff(int type)
    {
        if (type == 3015)
            mFindPre.mJewelNums[0].text = (User.Instance.GetItemNum(type) - mRedNum).ToString();
        else if (type == 3016)
            mFindPre.mJewelNums[1].text = (User.Instance.GetItemNum(type) - mBlueNum).ToString();
        else if (type == 3017)
            mFindPre.mJewelNums[2].text = (User.Instance.GetItemNum(type) - mGreenNum).ToString();
	

        UIManager.Instance.AnimDigit(mStone);
       // After the 0.3 s fade, func destroys the clone and moves on to the next target.
       TweenAlpha.Begin(mStone,0.3f,0).AddOnFinished(func);
    }

    public void func()
    {
        Destroy(mStone);
        refreshTarget2();
    }

    int dianMark = 0;

    /// <summary>
    /// Advances to the next treasure target while one remains, otherwise hides the distance UI.
    /// target_id is used directly as the index of the next entry in mTargets.
    /// </summary>
    void refreshTarget2()
    {
        if (mFindPre.mDT.target_id < DataManager.Instance.precious.mTargets.Count)
        {
            // exceptionFlag is set here and cleared only in HideND, so reaching this step twice
            // before the pop-in tween completes throws instead of skipping a target.
            if (exceptionFlag)
                throw new System.Exception("find precious exception!");

            exceptionFlag = true;

            mFindPre.mDT = DataManager.Instance.precious.mTargets[mFindPre.mDT.target_id];

            // Computed before mCurTarget is overwritten, since it needs the old distance: new 500
            // and old 300 give 1/200 = 0.005. Equal distances give a zero divisor.
            mFindPre.mMPerPixel = 1f/ (mFindPre.mDT.distance - UIManager.Instance.mFindPreciousScript.mCurTarget.distance);

            UIManager.Instance.mFindPreciousScript.mCurTarget = mFindPre.mDT;
            mFindPre.mNewDistance.num = mFindPre.mDT.distance;
            mFindPre.mNewTargetDistance.SetActive(true);

            // Pops the new-distance label in from 5x over 0.5 s, then iTween calls HideND by name.
            iTween.ScaleFrom(mFindPre.mNewTargetDistance,iTween.Hash("scale",new Vector3(5f,5f,5f),"easetype",iTween.EaseType.easeInBack,"time",0.5f,"oncomplete","HideND","oncompletetarget",gameObject));
        }
        else
        {
            mFindPre.mRight.SetActive(false);
            mFindPre.mDistanceInGame.SetActive(false);
            mFindPre.mCurDistanceBar.SetActive(false);
            mFindPre.mIsRefresh = false;
        }

    }

    /// <summary>
    /// Ends the chain: clears the re-entry flag, resets the progress bar to zero width, shows the
    /// new target distance and recolours the shining stone for the next reward. Any reward type
    /// other than 3015 or 3016 shows green.
    /// </summary>
    void HideND()
    {
        exceptionFlag = false;
        mFindPre.mRight.SetActive(false);
        mFindPre.mTargetDistance.num = mFindPre.mDT.distance;
        UIManager.Instance.mFindPreciousScript.mProcessBar.localScale = new Vector3(0f, 1f, 1f);
        User.Instance.mIsFindPrecious = true;
        mFindPre.mNewTargetDistance.SetActive(false);
        if (mFindPre.mDT.reward_type == 3015)
            mShineStone.GetComponent<UISprite>().spriteName = "red";
        else if (mFindPre.mDT.reward_type == 3016)
            mShineStone.GetComponent<UISprite>().spriteName = "blue";
        else
            mShineStone.GetComponent<UISprite>().spriteName = "green";
        mShineStone.SetActive(true);
        mFindPre.mIsRefresh = false;
    }

    /// <summary>
    /// Draws one chest from the pool for the type and applies its reward. Chests whose remark is
    /// positive stop being eligible once the user's record for that id reaches the remark: remark 3
    /// allows records 0 to 2. Unknown types leave the pool empty.
    /// </summary>
    public Chest OpenChest(CommonType.ChestType type)
    {
        List<Chest> allChest = new List<Chest>();
        switch (type)
        {
            case CommonType.ChestType.Cash:
                allChest.AddRange(DataManager.Instance.chestMoney.mList);
                break;
            case CommonType.ChestType.Daily:
                allChest.AddRange(DataManager.Instance.chestDaily.mList);
                break;
            case CommonType.ChestType.Free:
                allChest.AddRange(DataManager.Instance.chestFree.mList);
                break;
            default:
                break;
        }

        List<Chest> needChest = new List<Chest>();

        for (int i = 0; i < allChest.Count; i++)
        {
            if (allChest[i].remark <= 0
                || allChest[i].remark > User.Instance.GetChestRecord(wlUtil.ToInt(allChest[i].id)))
                needChest.Add(allChest[i]);
        }

        // Sums the weights from the end backwards; the order makes no difference to the total.
        int count = needChest.Count;
        float total = 0.0f;
        for (; count >= 1; count--)
        {
            total += needChest[count - 1].weight;
        }

        // Normalises so the weights add up to 1: weights 1 and 3 become 0.25 and 0.75.
        float[] normalWeight = new float[needChest.Count];
        count = 0;
        for (; count < needChest.Count; count++)
        {
            normalWeight[count] = needChest[count].weight / total;
        }

        // Cumulative pick against a value in [0,1]: with 0.25 and 0.75, a target of 0.4 passes the
        // first sum and stops at the second chest.
        float target = UnityEngine.Random.value;
        float sum = 0.0f;
        count = 0;
        for (; count < needChest.Count; count++)
        {
            sum += normalWeight[count];
            if (target < sum)
            {
                needChest[count].Reward();
                return needChest[count];
            }
        }

        // Reached when no chest is eligible or no cumulative sum exceeds the target; callers get
        // null and no reward is applied.
        Debug.LogError("not get chest");
        return null;
    }

    public void Notif(string para)
    {
        Debug.Log(para);
    }

	/// <summary>
	/// On pause only: if more than a minute has passed since the last sync and both the stored Pid
	/// and Password prefs are non-empty, sends request 20039 with no payload. The timestamp updates
	/// first, so repeated pauses within the minute send nothing.
	/// </summary>
	void OnApplicationPause (bool pauseStatus) 
	{

        if (pauseStatus)
        {
            if ((System.DateTime.Now - mLastSynUserDataTm).TotalMinutes > 1 && PlayerPrefs.GetString("Pid").CompareTo(string.Empty) != 0 && PlayerPrefs.GetString("Password").CompareTo(string.Empty) != 0)
            {
                mLastSynUserDataTm = System.DateTime.Now;
                Net.Instance.Send(20039, null, null,true);
            }
        }
	}

    /// <summary>
    /// Indexes mLoadedPercent; NUM equals the count of real stages and sizes that array, so a new
    /// stage goes before NUM.
    /// </summary>
    public enum LOADING_TYPE
    {
        DATA,
        UI,
        MAP,
        NUM
    }

    #region TD

    bool mLoadAudio;

    bool mLoadAsset;

    bool mLoadData;

    bool mLoadUI;

    bool mLoadMap;

    /// <summary>
    /// Public and set outside this class; it decides whether UpdateLoadState runs setup, and
    /// whether UIInited starts the final tween now or defers it through mDownload2.
    /// </summary>
    public bool mDownload;

    /// <summary>
    /// Set by UIInited when the UI was ready before mDownload; FixedUpdate clears it when it starts
    /// the deferred tween.
    /// </summary>
    bool mDownload2;

    /// <summary>
    /// Baselines subtracted from current item counts in FadeOff to show stones gained.
    /// </summary>
    public int mRedNum;

    public int mBlueNum;

    public int mGreenNum;

    public AnimationCurve mCarCurve;

    public AnimationCurve mMissileCurve;

    public AnimationCurve mHeartsCurve;

    public FindPrecious mFindPre;

    public GameObject mSpeedShoe;

    public GameObject mRedStone;

    public GameObject mBlueStone;

    public GameObject mGreenStone;

    /// <summary>
    /// Template for the flying stone clone; its sprite name is set to red, blue or green in HideND.
    /// </summary>
    public GameObject mShineStone;

    /// <summary>
    /// The clone currently in flight; func destroys it at the end of its fade.
    /// </summary>
    public GameObject mStone;

    public GameObject mLeaf;

    public GameObject mLeafMissileEffect;

    public GameObject mLeafEffect;

    /// <summary>
    /// Guards refreshTarget2 against re-entry until HideND clears it.
    /// </summary>
    bool exceptionFlag;

    public bool mUseGravitySensor;

    public bool mManualReleaseSkill;

    public GameObject mMiniGameBoss;

    public GameObject mEmptyObj;

    /// <summary>
    /// Loading star whose fillAmount shows progress; null once DestroyLoadingUI has run.
    /// </summary>
    UISprite mStar;

    Texture mLoadingImg;

    UITexture mStartLogo;

    bool mLogoMark;

    UISprite mSuperman;

    /// <summary>
    /// Per-stage fractions from OnProgress; stored but not used to compute the bar.
    /// </summary>
    float[] mLoadedPercent;

    /// <summary>
    /// Target the bar lerps toward in FixedUpdate, raised to 0.9 by OnProgress and toward 1 by
    /// UpdatePercent.
    /// </summary>
    public float mToPercent;

    /// <summary>
    /// Value currently drawn on the star; both the lerp and the final tween write it.
    /// </summary>
    float mPercent;

    public Sprite[] mLetters;

    public Camera mMainCam;

    public MatEffect mMatEffect;

    /// <summary>
    /// realtimeSinceStartup recorded at Start and when LoadAsset runs; their difference is the
    /// asset load time.
    /// </summary>
    public float mTestTime, mTestTime2;

    #endregion
}
