/*
 * Owns the game's NGUI interface: it obtains a UI root, either assigned in the inspector or
 * instantiated from the "1280_720.wl" bundle, then walks that root by path in _InitScenes to find
 * every screen, attaches one controller script per screen, initialises them in a fixed order and
 * reports progress to GameManager. _InitScenes reads mUIRoot straight away, so AsyncInitScenes
 * only works once Start or dataWait has set it. After that, other code reaches the shared helpers
 * through the Instance singleton: popups, fade masks, loading indicators, tutorial hints and
 * purchase prompts. Most of these pair an opening call with a closing callback driven by iTween,
 * NGUI tweens or coroutines, and they share state such as mShieldButton, mIsMouseDown, mPauseMask
 * and the pending purchase fields.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIManager : MonoBehaviour
{
	#region var
	private GameObject mMianZe;//免责声明界面

	//是否显示售价提示
	private bool PayMark=false;
	#endregion

	//是否显示打折信息（互斥）
	private GameObject mSaleMark;
	/// <summary>
	/// mSaleMark and mSongMark are created together in MsgBox when mIsShowSaleMark is set, and
	/// destroyed together in _AnimDisappear. When mSaleMark is not null, the discount layout of the
	/// purchase box is on screen and its labels still have to be restored.
	/// </summary>
	private GameObject mSongMark;

	#region 广告界面
	/// <summary>
	/// Built in Awake from NetworkManager's base URL plus "res/url.txt". _Download fetches this
	/// text to learn the ad image and link addresses.
	/// </summary>
	private static string ADVERTISEMENT_PATH;
	public GameObject mAdScene
	{
		get;
		set;
	}
	
	public GameObject mAdSceneRoot
	{
		get;
		set;
	}
	
	public UITexture mAdTex
	{
		get;
		set;
	}
	
	public GameObject mAdDownBtn
	{
		get;
		set;
	}
	
	public GameObject mAdCloseBtn
	{
		get;
		set;
	}

	/// <summary>
	/// Set by other code before MsgBox to switch the purchase box to its discount layout.
	/// _AnimDisappear clears it again when that box closes.
	/// </summary>
	public bool mIsShowSaleMark
	{
		get;
		set;
	}
	#endregion
    public GameObject mUIRoot;
    public Texture2D[] BOSS_AVATARS;
    /// <summary>
    /// Read-only view of mUIRoot. It stays null until Start or dataWait has instantiated the bundle
    /// prefab, unless the field was assigned in the inspector.
    /// </summary>
    public GameObject UIRoot
    {
        get
        {
            return mUIRoot;
        }
    }

    #region 其他
    public GameObject mOtherUI
    {
        get;
        set;
    }
	public UITexture mBackgroundImage
	{
		get;
		set;
	}

    /// <summary>
    /// ScreenWidth and ScreenHeight are the device resolution rescaled so the height is about 1280
    /// units. Awake computes them, and SetBackground and the menu background use them to size
    /// full-screen images.
    /// </summary>
    public int ScreenWidth
    {
        get;
        set;
    }

    public int ScreenHeight
    {
        get;
        set;
    }
    #endregion

    #region 游戏中主界面
    public GameObject mMenurole
    {
        get;
        set;
    }
    #endregion
	
	#region 领主界面
    public GameObject mMainMenu
    {
        get;
        set;
    }
	#endregion

	#region 游戏主界面（游戏内）
    public GameObject mGameMain
    {
        get;
        set;
    }
    #endregion

	#region 继续游戏界面
    /// <summary>
    /// Found and given a controller in _InitScenes. ShowContinue and ShowGameResult toggle it
    /// directly, not through its script.
    /// </summary>
    private GameObject mContinueBox;
    private UISprite mContinueBoxBg;
    public UILabel mContinueCost
    {
        get;
        set;
    }
    #endregion

	#region 游戏结果界面（游戏内）
    private GameObject mGameResult;
    private UISprite mGameResultBg;
    #endregion

	#region 商店界面
    private UILabel mMessage1;
    private UILabel mMessage2;
    private UILabel mMessage1b;
    private UILabel mMessage2b;
    private GameObject mIcon;
    public GameObject mShopScene
    {
        get;
        set;
    }
    #endregion

	#region 游戏关卡场景
    public GameObject mGameStageScene
    {
        get;
        set;
    }
    #endregion
	
	#region 好友界面
    public GameObject mFriendMainScene
    {
        get;
        set;
    }
	#endregion

	#region 任务界面
    public GameObject mTaskScene
    {
        get;
        set;
    }

    public UISprite mTaskSceneBg
    {
        get;
        set;
    }

    #region 每日任务界面
    public GameObject mDailyTaskScene
    {
        get;
        set;
    }
    #endregion

    #region 主线任务
    private GameObject mNormalTaskScene;
    #endregion

    #region 开宝箱
    public GameObject mOpenChestScene
    {
        get;
        set;
    }
    #endregion

	#region 任务开宝箱
    public GameObject mTaskOpCheScene
    {
        get;
        set;
    }

    private UISprite mTaskOpCheSceneBg;
    #endregion

	#region 购买失败界面
    public GameObject mOpenFailScene
    {
        get;
        set;
    }

    private UISprite mOpenFailSceneBg;
    #endregion

	#region 数据排行界面
    public GameObject mDataRankScene
    {
        get;
        set;
    }
    #endregion

	#region 奖杯排行界面
    public GameObject mTrophyScene
    {
        get;
        set;
    }
    #endregion

    #endregion

	#region 菜单界面
    public GameObject mMainMenuBtn
    {
        get;
        set;
    }
    #endregion

	#region 菜单界面集合
    public GameObject mMainMenus
    {
        get;
        set;
    }
    #endregion

    #region 跳转背景
    public UIPanel mChangeSceneMask
    {
        get;
        set;
    }

    private UISprite mChangeSceneMaskBg;
    #endregion

	#region 暂停界面
    public GameObject mPauseScene
    {
        get;
        set;
    }

    private UISprite mPauseSceneBg;
    #endregion

	#region 活动界面
    public GameObject mActiveScene
    {
        get;
        set;
    }
    #endregion

	#region 设置界面
    public GameObject mSetScene
    {
        get;
        set;
    }
    #endregion

	#region 注册账号界面
    public GameObject mRegisterAccount
    {
        get;
        set;
    }
    #endregion

	#region 接受充值界面
    public GameObject mChargeGift
    {
        get;
        set;
    }
    #endregion

    #region BOSS名字提示
    public UILabel mBossShowName
    {
        get;
        set;
    }
    #endregion


	#region 签到界面
    public GameObject mQianDaoScene
    {
        get;
        set;
    }
    #endregion

    #region 内购界面
    public GameObject mBuyProps
    {
        get;
        set;
    }
    public UISprite mBuyPropsBg
    {
        get;
        set;
    }
    public GameObject mBuyPromptBox
    {
        get;
        set;
    }
    #endregion

	#region 好友挑战界面
    public GameObject mChallengeScene
    {
        get;
        set;
    }

    public UISprite mChallengeSceneBg
    {
        get;
        set;
    }
    #endregion
	
	#region 邮件界面
    public GameObject mMailScene
    {
        get;
        set;
    }
	#endregion

	#region 体力数字界面
    public GameObject mAddEnergy
    {
        get;
        set;
    }	
	#endregion

	#region 查找珍宝
    public GameObject mFindPrecious
    {
        get;
        set;
    }	
	#endregion

	#region 帮助界面
    public GameObject mHelpInfo
    {
        get;
        set;
    }	
	#endregion

	#region 按钮屏蔽
    public GameObject mShieldButton
    {
        get;
        set;
    }	
	#endregion
    
    #region 领主财富界面
    public GameObject mPlayerAssetScene
    {
        get;
        set;
    }
    #endregion

    #region 更改内购界面
    public GameObject mChangeShopPriceScene
    {
        get;
        set;
    }
    #endregion

    #region 点击泡泡
    public GameObject mClickBubble
    {
        get;
        set;
    }

    public UITexture mClickBubbleBg
    {
        get;
        set;
    }

    /// <summary>
    /// Holds exactly six sprites, found as proc_bar/red_bar0 to red_bar5 under the click-bubble
    /// screen.
    /// </summary>
    public UISprite[] mBubbleProcBar
    {
        get;
        set;
    }

    public AnimationCurve mBubble
    {
        get;
        set;
    }
    #endregion

    #region 加载界面
    private GameObject mLoadingFace;
    private GameObject mLoadingStar;
    private GameObject mProcFeedbcScene;
    #endregion

    #region 倒计时界面
    public GameObject mCountDownScene
    {
        get;
        set;
    }
    #endregion

    #region 脚本
    public MainScene mMainMenuScript
    {
        get;
        set;
    }
    public SetScene mSetSceneScript
    {
        get;
        set;
    }
    public GameResult mGameResultScript
    {
        get;
        set;
    }
    public ContinueBox mContinueBoxScript
    {
        get;
        set;
    }
    public ShopScene mShopSceneScript
    {
        get;
        set;
    }
    public DailyTaskScene mDailyTaskSceneScript
    {
        get;
        set;
    }
    public NormalTaskScene mNormalTaskSceneScript
    {
        get;
        set;
    }
    public GameScene mGameMainScript
    {
        get;
        set;
    }
    public GameStageScene mGameStageScript
    {
        get;
        set;
    }
    public OpenChestScene mOpenChestSceneScript
    {
        get;
        set;
    }
    public TaskOpCheScene mTaskOpCheSceneScript
    {
        get;
        set;
    }
    public OpenFailScene mOpenFailSceneScript
    {
        get;
        set;
    }
    public DataRankScene mRankSceneScript
    {
        get;
        set;
    }
    public TrophyScene mTrophySceneScript
    {
        get;
        set;
    }
    public PauseScene mPauseSceneScript
    {
        get;
        set;
    }
    public ActiveScene mActiveSceneScript
    {
        get;
        set;
    }
    public RegisterAccount mRegAccountScript
    {
        get;
        set;
    }
    public FriendMainScene mFredMainSceneScript
    {
        get;
        set;
    }
    public FriendList mFriendList
    {
        get;
        set;
    }
    public FredApplication mFredApplication
    {
        get;
        set;
    }
    public ChargeGiftScene mChargeGiftScript
    {
        get;
        set;
    }
    public QianDaoScene mQianDaoScript
    {
        get;
        set;
    }
    public ChallengeScene mChallengeScript
    {
        get;
        set;
    }
    public MailScene mMailSceneScript
    {
        get;
        set;
    }
    public AddEnergy mAddEnergyScript
    {
        get;
        set;
    }
    public FindPrecious mFindPreciousScript
    {
        get;
        set;
    }
    public HelpScene mHelpSceneScript
    {
        get;
        set;
    }
    public CountDownScene mCountDownSceneScript
    {
        get;
        set;
    }
    public ProcFeedbackScene mProcFeedbcSceneScript
    {
        get;
        set;
    }
    public PlayerAssetScene mPlayerAssetSceneScript
    {
        get;
        set;
    }
    public ChangeShopPriceScene mChangeShopPriceScript
    {
        get;
        set;
    }
    #endregion

    #region 引导
    public UISprite mIntroBox
    {
        get;
        set;
    }
    public UISprite mIntroHand
    {
        get;
        set;
    }
    /// <summary>
    /// The hand's position saved at the moment a hint is shown. StopHandClick and
    /// StopHandClickInBossQTE put the hand back there, so each show call overwrites it with
    /// wherever the hand was at that moment.
    /// </summary>
    public Vector3 mIntroHandPos
    {
        get;
        set;
    }

    public GameObject mBossClickTimeBar
    {
        get;
        set;
    }
    public UISprite mBossClickTime
    {
        get;
        set;
    }
    public wlNumber mBossClickTimeNum
    {
        get;
        set;
    }

    public UILabel mIntroTxt
    {
        get;
        set;
    }
    #endregion

    #region UI属性
    public UILabel mMsgTitle
    {
        get;
        set;
    }

    public UILabel mGold
    {
        get;
        set;
    }

    public UILabel mCoin
    {
        get;
        set;
    }
    #endregion

    /// <summary>
    /// Picks one of four mirrorings of the tutorial speech box in SetTeachBox. RightDown is the
    /// unrotated layout.
    /// </summary>
    public enum EN_ORIENTATION
    {
        LeftTop,
        RightTop,
        LeftDown,
        RightDown
    }

    #region 单例模式
    /// <summary>
    /// Cached by the Instance getter. The getter first searches the scene for an existing
    /// UIManager, then attaches a new one to the object named "GameManager", creating that object
    /// if it is missing, and marks the result's object DontDestroyOnLoad so scene loads keep it.
    /// </summary>
    private static UIManager mInstance;
    public static UIManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(UIManager)) as UIManager;
                
                if (mInstance == null)
                {
                    GameObject gm = GameObject.Find("GameManager");
                    if (gm == null)
                    {
                        gm = new GameObject("GameManager");
                    }

                    mInstance = gm.AddComponent(typeof(UIManager)) as UIManager;
                }

                DontDestroyOnLoad(mInstance.gameObject);
            }

            return mInstance;
        }
    }

    /// <summary>
    /// Runs before Start, so ADVERTISEMENT_PATH and the screen size are ready before _InitScenes
    /// and _Download read them. It depends on NetworkManager.Instance already being usable.
    /// </summary>
    void Awake()
    {
        string path=NetworkManager.Instance.GetUrlBase();
        ADVERTISEMENT_PATH=path + "res/url.txt";
		// Scaling both axes by 1280 divided by the height keeps the aspect ratio. For a 1920 by
		// 1080 display, scaleMul is about 1.185, so ScreenWidth is 2275 and ScreenHeight is about
		// 1280.
		float scaleMul = 1280.0f / Screen.currentResolution.height;
		ScreenWidth = (int)(scaleMul * Screen.currentResolution.width);
		ScreenHeight = (int)(scaleMul * Screen.currentResolution.height);
    }
    #endregion

    #region 引导提示
    /// <summary>
    /// Points the tutorial hand at a 3D object: the object's world position goes through the main
    /// camera into screen space, then back out through the camera that renders the "ui" layer, so
    /// the hand lands over the object on the UI plane.
    /// </summary>
    public void ShowHandClick(GameObject o)
    {

        mIntroduce.SetActive(true);
        mIntroBox.gameObject.SetActive(false);
        
        // The position is saved before the hand is moved, so StopHandClick can return it to its
        // usual place.
        mIntroHandPos = mIntroHand.transform.position;

        Vector3 p = Camera.main.WorldToScreenPoint(o.transform.position);
        Camera uiCamera=NGUITools.FindCameraForLayer(LayerMask.NameToLayer("ui"));
        Vector3 pos = uiCamera.ScreenToWorldPoint(p);
        // A fixed offset in UI world units nudges the hand right and down so its fingertip, not
        // its centre, sits on the target.
        pos += new Vector3(0.045f, -0.075f, 0.0f);
        mIntroHand.transform.position = pos;
        // The pulse runs until StopHandClick stops the "ScaleTo" tween and resets the scale to
        // one.
        iTween.ScaleTo(mIntroHand.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time",0.3f, "loopType","pingPong"));
    }
    
    /// <summary>
    /// Boss quick-time variant of the hand hint. It enlarges and dims the hand, shows the countdown
    /// bar, and runs a ValueTo from 1 to 0 over time seconds that feeds _ShowHandClickInBossQTE
    /// every update. StopHandClickInBossQTE undoes each of these changes.
    /// </summary>
    public void ShowHandClickInBossQTE(Vector3 handpos, Vector3 barpos, float time)
    {
        mIntroduce.SetActive(true);
        mIntroBox.gameObject.SetActive(false);
        mBossClickTimeBar.SetActive(true);
        
        mIntroHandPos = mIntroHand.transform.position;
        
        mIntroHand.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
        mIntroHand.alpha = 0.8f;
        mBossClickTimeNum.text = time.ToString();
        
        iTween.ScaleTo(mIntroHand.gameObject, iTween.Hash("x", 1.6f, "y", 1.6f, "time",0.1f, "loopType","pingPong"));
        // ValueTo here only produces a linearly falling number. The named update method on this
        // object turns it into the bar's fill and the countdown digit.
        iTween.ValueTo(mBossClickTimeBar, iTween.Hash("from", 1.0f, "to", 0.0f, "time", time, "easeType", iTween.EaseType.linear, "OnupdateTarget",this.gameObject, "OnUpdate","_ShowHandClickInBossQTE"));
        // handpos and barpos are local positions, applied after the tweens start. This differs
        // from ShowHandClick, which works in world space.
        mIntroHand.transform.localPosition = handpos;
        mBossClickTimeBar.transform.localPosition = barpos;
    }
    
    /// <summary>
    /// fillamount drops from 1 to 0. The digit is ceil(5 × fill): 1.0 shows 5, 0.81 shows 5, 0.5
    /// shows 3 and 0 shows 0.
    /// </summary>
    void _ShowHandClickInBossQTE(float fillamount)
    {
        mBossClickTime.fillAmount = fillamount;
        mBossClickTimeNum.text = Mathf.CeilToInt(5.0f * fillamount).ToString();
    }
    
    /// <summary>
    /// Undoes ShowHandClickInBossQTE: the intro box becomes visible again, the bar is hidden, the
    /// hand's position, scale and alpha are reset, and both tweens are stopped by type so they no
    /// longer change the hand or the bar.
    /// </summary>
    public void StopHandClickInBossQTE()
    {
        mIntroBox.gameObject.SetActive(true);
        mBossClickTimeBar.SetActive(false);
        mIntroduce.SetActive(false);
        
        mIntroHand.transform.position = mIntroHandPos;
        mIntroHand.transform.localScale = Vector3.one;
        mIntroHand.alpha = 1.0f;
        iTween.Stop(mIntroHand.gameObject, "ScaleTo");
        iTween.Stop(mBossClickTimeBar, "ValueTo");
    }

    /// <summary>
    /// While mPauseMask is true, _ShowMask holds the fully opaque mask after onAllWhite and does
    /// not start fading out until ResumeMask clears it.
    /// </summary>
    public void PauseMask()
    {
        mPauseMask = true;
    }

    public void ResumeMask()
    {
        mPauseMask = false;
    }

    /// <summary>
    /// Counterpart of ShowHandClick: it hides the tutorial layer, shows the intro box again and
    /// puts the hand back at the saved position and scale.
    /// </summary>
    public void StopHandClick()
    {
        mIntroduce.SetActive(false);
        mIntroBox.gameObject.SetActive(true);
        mIntroHand.transform.position = mIntroHandPos;
        mIntroHand.transform.localScale = Vector3.one;
        iTween.Stop(mIntroHand.gameObject, "ScaleTo");
    }

    /// <summary>
    /// Lays out the tutorial speech box. It sizes the box and its label, centres the label
    /// vertically between the sprite's borders, mirrors the box for the chosen corner and places
    /// the box and hand at the given local positions. x is used only as the label's horizontal
    /// offset inside the box.
    /// </summary>
    public void SetTeachBox(int x, int BoxWidth, int BoxHeight, int LabelWidth, int LabelHeight, Vector3 BoxPos, Vector3 HandPos, EN_ORIENTATION Orientation, string text)
    {
        mIntroBox.SetDimensions(BoxWidth,BoxHeight);
        mIntroTxt.SetDimensions(LabelWidth,LabelHeight);
        mIntroTxt.text = text;
        
        // The label's centre is put midway between the bottom border (border.y) and top border
        // (border.w), measured from the box centre. For height 200, border.y 20 and border.w 60:
        // (200 − 60 − 20) / 2 + 20 − 100 = −20.
        float boxHeight = (mIntroBox.height - mIntroBox.border.w - mIntroBox.border.y) / 2.0f + mIntroBox.border.y - mIntroBox.height/2;
        Vector3 labelPos = new Vector3((float)x, boxHeight, 0);
        mIntroTxt.transform.localPosition = labelPos;
        // Each case rotates the label by the inverse of the box rotation. The box art flips to
        // point toward another corner while the combined rotation of the text stays the identity,
        // so it remains readable.
        switch(Orientation)
        {
            case EN_ORIENTATION.LeftDown:
                mIntroBox.transform.localRotation = UnityEngine.Quaternion.Euler(0.0f, 180.0f, 0.0f);
                mIntroTxt.transform.localRotation = UnityEngine.Quaternion.Euler(0.0f, -180.0f, 0.0f);
                break;
            case EN_ORIENTATION.LeftTop:
                mIntroBox.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 180.0f);
                mIntroTxt.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, -180.0f);
                break;
            case EN_ORIENTATION.RightDown:
                mIntroBox.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                mIntroTxt.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 0);
                break;
            case EN_ORIENTATION.RightTop:
                mIntroBox.transform.localRotation = UnityEngine.Quaternion.Euler(180.0f, 0, 0);
                mIntroTxt.transform.localRotation = UnityEngine.Quaternion.Euler(-180.0f, 0, 0);
                break;
        }
        mIntroBox.transform.localPosition = BoxPos;
        mIntroHand.transform.localPosition = HandPos;
    }
    
    /// <summary>
    /// In-game tutorial step: it pauses the player, shows the speech box, asks MainScene to add its
    /// teaching effect, and then waits in _InGameIntro for any click to resume play.
    /// </summary>
    public void InGameIntro(int x, int BoxWidth, int BoxHeight, int LabelWidth, int LabelHeight, Vector3 BoxPos, Vector3 HandPos, EN_ORIENTATION Orientation, string text)
    {
        Player.Instance.Pause();
        SetTeachBox(x, BoxWidth, BoxHeight, LabelWidth, LabelHeight, BoxPos, HandPos, Orientation, text);
        mMainMenuScript.AddTeachEffect();
        // The coroutine, not this method, resumes the player, so play stays paused until the first
        // press after this call.
        StartCoroutine(_InGameIntro());
    }
    
    /// <summary>
    /// Polls every frame. The first left-button press anywhere ends the hint; there is no hit test
    /// against the box or hand.
    /// </summary>
    IEnumerator _InGameIntro()
    {
        while (true)
        {
            // A press strips any iTween left on the box so it cannot keep animating while hidden.
            // It also hides the shield button if it is up, then hides the tutorial layer and
            // resumes the player.
            if (Input.GetMouseButtonDown(0))
            {
                if (mIntroBox.GetComponent<iTween>() != null)
                {
                    Destroy(mIntroBox.GetComponent<iTween>());
                }
				if(Instance.mShieldButton.activeSelf){
					Instance.mShieldButton.SetActive(false);
				}
                mIntroduce.SetActive(false);
                Player.Instance.Resume();
                break;
            }
            
            yield return null;
        }
    }
    
    /// <summary>
    /// Closes the current main-menu tutorial step. It logs an analytics event for the step,
    /// persists reward checkpoints for certain steps, moves MainScene.mTeachStep forward (or holds
    /// or skips it), and asks MainScene to show the next hint.
    /// </summary>
    public void IntroduceDisappear()
    {
        if (mIntroBox.GetComponent<iTween>() != null)
        {
            Destroy(mIntroBox.GetComponent<iTween>());
        }
        mIntroduce.SetActive(false);

		int step = Instance.mMainMenuScript.mTeachStep;
        RecordEvent(step);
		// Finishing step 2 immediately opens the stage-choice result with arguments 1 and 1.
		if (step == 2)
		{
			Instance.mGameStageScript.ShowChooseStageResult (1, 1);
		}
        #region 教学步奖励
        // For these steps the saved User teach step is moved ahead of the in-memory one and saved.
        // For example, step 9 stores 12 while mTeachStep only advances to 10, so a restart resumes
        // from the stored value.
        if (step == 9)
        {
            User.Instance.SetTeachStep(12);
            User.Instance.Save();
        }
        else if (step == 13)
        {
            User.Instance.SetTeachStep(15);
            User.Instance.Save();
        }
        else if(step == 17)
        {
            User.Instance.SetTeachStep(20);
            User.Instance.Save();
        }
        else if (step == 21)
        {
            User.Instance.SetTeachStep(23);
            User.Instance.Save();
        }
        else if (step == 23)
        {
            User.Instance.SetTeachStep(25);
            User.Instance.Save();
        }
        #endregion
        // Steps 7 and 15 never advance here, and step 8 does not advance while the stage screen is
        // open; other code is left to move them on.
        if (step != 7 && step != 15)
        {
			if(step != 8 || !Instance.mGameStageScene.activeSelf)
			{
				// At step 22, with no network and no login, the count jumps straight to 25 and
				// skips the steps in between. Otherwise it advances by one, so for example 5
				// becomes 6.
				if(step == 22 && !NetworkManager.Instance.IsLogined() && Application.internetReachability == NetworkReachability.NotReachable)
				{
					Instance.mMainMenuScript.mTeachStep = 25;
				}
				else
				{
					Instance.mMainMenuScript.mTeachStep++;
				}
				// After step 1 no next hint is requested here, even though the counter has already
				// advanced to 2.
				if (step != 1)
				{
					mMainMenuScript.ShowTeach();
				}
			}
        }
    }

    /// <summary>
    /// Maps a tutorial step to a DCEvent analytics event. Steps with no case, such as 3 to 6 or 25
    /// and above, send nothing. Steps 12 and 20 send the same event text.
    /// </summary>
    public void RecordEvent(int step)
    {
        switch (step)
        {
            case 1:
                DCEvent.onEvent("教学：主界面点击开始");
                break;
            case 2:
                DCEvent.onEvent("教学：选择关卡");
                break;
            case 7:
                DCEvent.onEvent("教学：关卡界面点击开始");
                break;
            // Step 8 has two meanings, chosen by whether the stage screen is open.
            // IntroduceDisappear uses the same check to decide whether to advance.
            case 8:
				if(Instance.mGameStageScene.activeSelf)
				{
					DCEvent.onEvent("教学：返回主界面");
				}
				else
				{
                	DCEvent.onEvent("教学：点击成就领取初次奔跑奖励");
				}
                break;
            case 9:
                DCEvent.onEvent("教学：领取初次奔跑奖励");
                break;
            case 10:
                DCEvent.onEvent("教学：确认初次奔跑奖励");
                break;
            case 11:
                DCEvent.onEvent("教学：初次奔跑领完返回主界面");
                break;
            case 12:
                DCEvent.onEvent("教学：点击角色升级按钮");
                break;
            case 13:
                DCEvent.onEvent("教学：进行角色升级");
                break;
            case 14:
                DCEvent.onEvent("教学：角色升级完返回主界面");
                break;
            case 15:
                DCEvent.onEvent("教学：点击寻宝");
                break;
            case 16:
                DCEvent.onEvent("教学：点击成就领取寻宝奖励");
                break;
            case 17:
                DCEvent.onEvent("教学：领取寻宝奖励");
                break;
            case 18:
                DCEvent.onEvent("教学：确认寻宝奖励");
                break;
            case 19:
                DCEvent.onEvent("教学：寻宝奖励领完返回主界面");
                break;
            case 20:
                DCEvent.onEvent("教学：点击角色升级按钮");
                break;
            case 21:
                DCEvent.onEvent("教学：进行技能升级");
                break;
            case 22:
                DCEvent.onEvent("教学：技能升级完返回主界面");
                break;
            case 23:
                DCEvent.onEvent("教学：点击排名");
                break;
            case 24:
                DCEvent.onEvent("教学：教学完成");
                break;
        }
    }
    
    /// <summary>
    /// Closes a task-tutorial hint. The task step advances only if a task tutorial is already under
    /// way (mTaskStep not 0) or one of the task, role level-up or friend screens is open. The next
    /// hint is requested in every case.
    /// </summary>
    public void TaskIntroDisappear()
    {
        if (mIntroBox.GetComponent<iTween>() != null)
        {
            Destroy(mIntroBox.GetComponent<iTween>());
        }
        
        if (Instance.mMainMenuScript.mTaskStep != 0 
            || Instance.mTaskScene.activeSelf 
            || Instance.mMainMenuScript.mRoleLevelUp.activeSelf 
            || Instance.mFriendMainScene.activeSelf)
        {
            Instance.mMainMenuScript.mTaskStep++;
            // When the in-memory task step reaches 2, the persisted task-teach step is set to 4
            // and saved.
            if (Instance.mMainMenuScript.mTaskStep == 2)
            {
                User.Instance.SetTaskTeachStep(4);
                User.Instance.Save();
            }
        }
        
        mIntroduce.SetActive(false);
        mMainMenuScript.ShowTaskTeach();
    }
    #endregion

    #region 金币砖石冲击效果
    /// <summary>
    /// Impact effect for changing coin or diamond counters: the object jumps to 1.5 times its scale
    /// and shrinks back to 1 over 0.3 seconds.
    /// </summary>
    public void AnimDigit(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        TweenScale.Begin(obj,0.3f,Vector3.one);
    }

    /// <summary>
    /// Fades a sprite from fully transparent to opaque over 0.5 seconds. Any alpha it had before is
    /// discarded.
    /// </summary>
    public void AnimFadeIn(UISprite sp)
    {
        sp.alpha = 0;
        TweenAlpha.Begin(sp.gameObject, 0.5f, 1.0f);
    }
    #endregion

    #region 加载UI场景
    /// <summary>
    /// mIsShowSaleMark starts false, so the first MsgBox uses the plain layout unless another
    /// script sets it.
    /// </summary>
    void Start()
	{
        mIsShowSaleMark = false;
		
		// An inspector-assigned root skips the bundle load entirely. Either way,
		// GameManager.uiLoaded becomes true only once mUIRoot exists.
		if (mUIRoot == null)
        {
            // The load is asynchronous. mUIRoot and uiLoaded are set inside the callback, so Start
            // returns before the UI exists.
            wlLoader.Instance.Load("1280_720.wl", (bundle) =>
                {
                float t = Time.realtimeSinceStartup;
                GameObject go = (GameObject)bundle.Load("1280_720", typeof(GameObject));
                mUIRoot = Instantiate(go) as GameObject;
                GameManager.Instance.uiLoaded = true;
            }
            );
        }
        else
        {
            GameManager.Instance.uiLoaded = true;
        }
	}
	
	void CheckExistUI()
	{
	}
	
    /// <summary>
    /// Alternative loader: it waits one second, then loads the same bundle and prefab as Start, and
    /// also forwards load progress through OnProgress to GameManager's UI loading bar.
    /// </summary>
    public IEnumerator dataWait()
    {
        yield return new WaitForSeconds(1);
        wlLoader.Instance.Load("1280_720.wl", (bundle) =>
        {
            GameObject go = (GameObject)bundle.Load("1280_720", typeof(GameObject));
            mUIRoot = Instantiate(go) as GameObject;
            GameManager.Instance.uiLoaded = true;
        }, OnProgress
        );

    }
    #endregion

    /// <summary>
    /// Pops a panel open from zero scale with an elastic ease over time seconds. The shield button
    /// is raised for the same duration so input cannot reach other controls mid-animation.
    /// </summary>
    public void AnimPopUp(GameObject o, float time)
	{
		if(o.GetComponent<iTween>() != null)
		{
			// DestroyImmediate removes any running tween on the panel before the new ScaleTo is
			// added, so the old and new scale tweens never run together.
			DestroyImmediate(o.GetComponent<iTween>());
		}
		o.transform.localScale = Vector3.zero;

		Instance.mShieldButton.SetActive (true);

		iTween.ScaleTo(o, iTween.Hash("Scale", Vector3.one, "isLocal",true, "time", time, "easeType",iTween.EaseType.easeOutElastic));
		// This ValueTo on the manager's own object only acts as a timer. Its OnComplete,
		// _AnimPopUp, lowers the shield once the pop-up time has passed.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "OnUpdate","OnUpdate","time", time, "OnComplete", "_AnimPopUp"));
	}
	
	void _AnimPopUp()
	{
		Instance.mShieldButton.SetActive (false);
	}
	
	#region 好友提醒
	/// <summary>
	/// Shrinks o to nothing with a back-ease over 0.3 seconds while the shield blocks input. When
	/// it finishes, _AnimDisappear hides dis (often a parent backdrop, as in BuyConfirm) and lowers
	/// the shield.
	/// </summary>
	public void AnimDisappear(GameObject o, GameObject dis)
	{
		if(o.GetComponent<iTween>() != null)
		{
			Destroy(o.GetComponent<iTween>());
		}

		Instance.mShieldButton.SetActive (true);

		// oncompleteparams passes dis through iTween to the callback, which is how _AnimDisappear
		// learns which object to hide.
		iTween.ScaleTo(o, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeInBack, "time", 0.3f, "oncomplete", "_AnimDisappear", "oncompletetarget", gameObject, "oncompleteparams", dis));
	}

	void _AnimDisappear(GameObject o){
		Instance.mShieldButton.SetActive (false);
		o.SetActive(false);
		//是否是出现打折信息
		if(mSaleMark!=null){
			//恢复
			Destroy (mSaleMark);
			// Nulling each field after Destroy keeps the mSaleMark check meaningful for the next
			// close.
			mSaleMark=null;
			Destroy (mSongMark);
			mSongMark=null;

			// Puts the purchase box back to its plain layout, the reverse of the discount setup in
			// MsgBox: plain message and title shown, the four detail labels and the icon hidden,
			// and the sale flag cleared.
			wlUtil.Find (mBuyPromptBox,"message").SetActive (true);
			mMsgTitle.gameObject.SetActive (true);

			mMessage1.gameObject.SetActive (false);
			mMessage1b.gameObject.SetActive (false);
			mMessage2.gameObject.SetActive (false);
			mMessage2b.gameObject.SetActive (false);

			mIcon.SetActive (false);
			mIsShowSaleMark=false;
		}

	}
	#endregion
    #region 点击监听

	/// <summary>
	/// Callback type shared by the click waits and the fade-mask helpers.
	/// </summary>
	public delegate void MaskCallBack();

	//点击判断
	public void ExecuteButtonByRay(GameObject o, MaskCallBack callback)
    {
        // Waits in a coroutine for the next fresh press on the UI object o, then fires the
        // object's OnClick and the callback. A null o accepts any press.
        StartCoroutine(_ExecuteButtonByRay(o, callback));
    }
    
    /// <summary>
    /// Only a press that hits o ends the wait. Presses elsewhere are ignored and the loop keeps
    /// polling each frame, so the wait can outlive the screen that started it.
    /// </summary>
    IEnumerator _ExecuteButtonByRay(GameObject o, MaskCallBack callback)
    {
        while (true)
        {
            // mIsMouseDown is shared with _ExecuteGameObjectByRay. The press that ends one wait
            // leaves it true, so a wait started right after needs a release before it accepts a
            // new press.
            if (Input.GetMouseButtonUp(0))
            {
                mIsMouseDown = false;
            }
            
            if (Input.GetMouseButtonDown(0) && !mIsMouseDown)
            {
                mIsMouseDown = true;

                Vector3 pos = Input.mousePosition;
                Camera cam=NGUITools.FindCameraForLayer(LayerMask.NameToLayer("ui"));
                Ray ray = cam.ScreenPointToRay(pos);
                // The ray uses the camera for the "ui" layer and its culling mask, reaching 100
                // units. Every collider along it is checked, so o is found even when another
                // widget lies in front.
                if (o != null)
                {
                    int mask = cam.cullingMask;
                    float dist = 100.0f;
                    RaycastHit[] hits = Physics.RaycastAll(ray, dist, mask);
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (hits[i].collider.gameObject == o)
                        {
                            // SendMessage reproduces NGUI's click on the hit object, so o's own
                            // handler runs before the callback.
                            hits[i].collider.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
                            if (callback != null)
                            {
                                callback();
                            }
                            yield break;
                        }
                    }
                }
                else
                {
                    // With no target object, the first fresh press anywhere counts as the click.
                    if (callback != null)
                    {
                        callback();
                    }
                    yield break;
                }
            }
            yield return null;
        }
    }
	
	//点击判断
	public void ExecuteGameObjectByRay(GameObject o, MaskCallBack callback)
    {
        // Same wait as ExecuteButtonByRay, but for objects in the 3D world: the ray comes from
        // Camera.main, and only the callback runs, with no OnClick message.
        StartCoroutine(_ExecuteGameObjectByRay(o, callback));
    }
    
    IEnumerator _ExecuteGameObjectByRay(GameObject o, MaskCallBack callback)
    {
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                mIsMouseDown = false;
            }
            
            if (Input.GetMouseButtonDown(0) && !mIsMouseDown)
            {
                mIsMouseDown = true;

                if (o != null)
                {
                    Vector3 pos = Input.mousePosition;
                    // The ray is built only when o is given, so a null o needs no camera.
                    Camera cam = Camera.main;
                    Ray ray = cam.ScreenPointToRay(pos);
                    int mask = cam.cullingMask;
                    float dist = 100.0f;
                    RaycastHit[] hits = Physics.RaycastAll(ray, dist, mask);
                    for (int i = 0; i < hits.Length; i++)
                    {
                        if (hits[i].collider.gameObject == o)
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                            yield break;
                        }
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    yield break;
                }
            }
            yield return null;
        }
    }
    #endregion
	
	#region UI界面的显示
    /// <summary>
    /// Shows the loading overlay and turns off main-menu sliding. HideLoading reverses both after a
    /// short delay.
    /// </summary>
    public void ShowLoading()
    {
        mMainMenuScript.mIsSlide1 = false;
		mLoadingFace.SetActive(true);
		
		// A 360-degree turn over 1000 seconds, looped, gives a slow steady spin. Enabling the
		// component afterwards makes sure the new tween runs.
		iTween.RotateBy(mLoadingStar, iTween.Hash("z", 360, "time", 1000.0f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
        mLoadingStar.GetComponent<iTween>().enabled = true;
	}
	
	/// <summary>
	/// The overlay stays up an extra 0.5 seconds after this call before it hides and sliding is
	/// allowed again.
	/// </summary>
	public void HideLoading()
	{
		StartCoroutine(_waitLoad());
	}
    
    IEnumerator _waitLoad()
    {
        yield return new WaitForSeconds(0.5f);
		mLoadingFace.SetActive(false);
        mMainMenuScript.mIsSlide1 = true;
    }
    #endregion

    #region 游戏界面的初始化流程

    /// <summary>
    /// Finds every screen under mUIRoot, sizes backgrounds, adds the controller scripts and calls
    /// their Init methods. It yields a physics step between batches so the work spreads over frames
    /// while GameManager's progress bar advances through 22 reports.
    /// </summary>
    IEnumerator _InitScenes()
    {
        #region 获取使用语言方式

        // The language is fixed before any Localization.Get call below, so every label is filled
        // from this language's table.
        Localization.language = "Chinese";

        float t = Time.realtimeSinceStartup;
        float last = 0;

        // otherui is turned on before its children are looked up and before the screens inside it
        // are set up.
        wlUtil.Find(mUIRoot, "otherui").SetActive(true);

        #endregion

        // Clears any payment-success flag before any purchase can run.
        mChargeFlag = false;
        #region 游戏中暂停界面
        mCountDownScene = wlUtil.Find(mUIRoot, "otherui/countdown");
        #endregion
        #region 主菜单
        mOtherUI = wlUtil.Find(mUIRoot, "otherui");
        mAdScene=wlUtil.Find(mOtherUI,"ad_scene");
		Debug.Log(mAdScene);
        mAdSceneRoot=wlUtil.Find(mOtherUI,"ad_scene/bg_root");
        mAdTex = wlUtil.Find(mAdScene, "bg_root/background/Texture").GetComponent<UITexture>();
        mAdDownBtn=wlUtil.Find(mOtherUI,"ad_scene/background/download");
        mAdCloseBtn=wlUtil.Find(mOtherUI,"ad_scene/background/close_item");
        UIEventListener.Get(mAdDownBtn).onClick = DownAdScene;
        UIEventListener.Get(mAdCloseBtn).onClick = CloseAdScene;
		// The disclaimer label is shown, and the about screen's labels are filled from
		// localization keys.
		mMianZe = wlUtil.Find (mUIRoot, "otherui/about_scene/bg_root/background/mianze");

		mMianZe.SetActive(true);

		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/close_item/Label").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_gb");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label1").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_zwmc");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label1/Label").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_bpball");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label2").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_bbh");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label3").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_yylx");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label3/Label").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_3Dpk");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label4").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_gsmc");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label4/Label").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_cdgswl");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label5").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_kfdh");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/mianze").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_mzsm");
		wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/mianze/Label").GetComponent<UILabel> ().text=Localization.Get ("lbl_ngui_mzsmlb");

		// The about screen's contact label is filled from the constant here. The ad download then
		// starts early in the background; _Download itself waits until mMainMenuScript, assigned
		// later in this method, exists.
		Instance.SetPhoneNumber (wlUtil.Find (mUIRoot,"otherui/about_scene/bg_root/background/Label5/Label").GetComponent<UILabel>());
		//提前下载广告图片
		StartCoroutine (_Download ());
        mMainMenu = wlUtil.Find(mUIRoot, "mainmenu");
        mGameMain = wlUtil.Find(mUIRoot, "ingame_main");
        #endregion
        #region 继续游戏界面
        mContinueBox = wlUtil.Find(mUIRoot, "continue_box");
        mContinueBoxBg = wlUtil.Find(mContinueBox, "background").GetComponent<UISprite>();
        // SetBackground stretches each full-screen backdrop to the scaled screen size plus a small
        // margin.
        SetBackground(mContinueBoxBg);

        mContinueCost = wlUtil.Find(mContinueBox, "bg_01/lb184").GetComponent<UILabel>();
        #endregion

        #region 游戏结果界面
        mGameResult = wlUtil.Find(mUIRoot, "game_result");
        mGameResultBg = wlUtil.Find(mGameResult, "background").GetComponent<UISprite>();
        SetBackground(mGameResultBg);
        #endregion

        #region 商店界面
        mShopScene = wlUtil.Find(mUIRoot, "menushop");
        #endregion

        #region 任务界面
        mTaskScene = wlUtil.Find(mUIRoot, "menutask");

        mTaskSceneBg = wlUtil.Find(mTaskScene, "background").GetComponent<UISprite>();
        SetBackground(mTaskSceneBg);

        mDailyTaskScene = wlUtil.Find(mUIRoot, "menutask/dailytask");
        mNormalTaskScene = wlUtil.Find(mUIRoot, "menutask/normaltask");

        //开宝箱
        mOpenChestScene = wlUtil.Find(mUIRoot, "otherui/Roulette");

        mTaskOpCheScene = wlUtil.Find(mUIRoot, "otherui/exchang_suc");
        mTaskOpCheSceneBg = wlUtil.Find(mTaskOpCheScene, "background").GetComponent<UISprite>();
        SetBackground(mTaskOpCheSceneBg);
        #endregion
        #region 加载进度
        // idx / allnum is float division. The first report is 1/22, about 0.045, and the
        // twenty-second report reaches exactly 1.
        int idx = 1;
        float allnum = 22;

        GameManager.Instance.UpdatePercent(idx++ / allnum);

        // Yielding for a fixed update lets a frame pass, so the progress bar can redraw between
        // heavy batches.
        yield return new WaitForFixedUpdate();
        #endregion

        #region 购买失败界面
        mOpenFailScene = wlUtil.Find(mUIRoot, "otherui/exchange_fail");

        mOpenFailSceneBg = wlUtil.Find(mOpenFailScene, "background").GetComponent<UISprite>();
        SetBackground(mOpenFailSceneBg);
        #endregion

        #region 排名界面
        mDataRankScene = wlUtil.Find(mUIRoot, "mainmenu/menus/menufriend");
        #endregion

        #region 奖杯排名界面
        mTrophyScene = wlUtil.Find(mUIRoot, "mainmenu/menus/menutrophy");
        #endregion

        #region 菜单界面
        mMainMenuBtn = wlUtil.Find(mUIRoot, "mainmenu/menu_btn");
        #endregion

        #region 菜单界面集合
        mMainMenus = wlUtil.Find(mUIRoot, "mainmenu/menus");
        #endregion

        #region 关卡选择界面
        mGameStageScene = wlUtil.Find(mUIRoot, "otherui/game_stage");
        #endregion

        #region 暂停界面
        mPauseScene = wlUtil.Find(mUIRoot, "ingame_pause");

        mPauseSceneBg = wlUtil.Find(mPauseScene, "background").GetComponent<UISprite>();
        SetBackground(mPauseSceneBg);
        #endregion

        #region 设置界面
        mSetScene = wlUtil.Find(mUIRoot, "mainmenu/menus/menuother");
        #endregion

        #region 点击泡泡
        mClickBubble = wlUtil.Find(mUIRoot, "otherui/click_bubble");
        wlUtil.Find(mUIRoot, "otherui/click_bubble/Label1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sjcsqp");
        mClickBubbleBg = wlUtil.Find(mClickBubble, "background").GetComponent<UITexture>();

        // The six bar children are named red_bar0 to red_bar5, so the count here must match the
        // prefab.
        mBubbleProcBar = new UISprite[6];
        for (int i = 0; i < 6; i++)
        {
            mBubbleProcBar[i] = wlUtil.Find(mClickBubble, "proc_bar/red_bar" + i).GetComponent<UISprite>();
        }
        #endregion

        #region 跳转背景
        mChangeSceneMask = wlUtil.Find(mUIRoot, "otherui/change_scene").GetComponent<UIPanel>();
        mChangeSceneMaskBg = wlUtil.Find(mUIRoot, "otherui/change_scene/bg").GetComponent<UISprite>();
        SetBackground(mChangeSceneMaskBg);
        // The scene-change mask starts hidden. _ShowMask, ShowLoadingMask and HideLoadingMask turn
        // it on and off.
        mChangeSceneMask.gameObject.SetActive(false);
        #endregion

        #region 活动界面
        mActiveScene = wlUtil.Find(UIRoot, "otherui/active_scene");
        #endregion

        #region 加载界面
        mLoadingFace = wlUtil.Find(UIRoot, "otherui/loading_scene");

        wlUtil.Find(UIRoot, "otherui/loading_scene/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_ljz");

        SetBackground(mLoadingFace.GetComponent<UISprite>());
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);
        
        yield return new WaitForFixedUpdate();

        #region 屏蔽界面
        mShieldButton = wlUtil.Find(mUIRoot, "otherui/shield_button");
        #endregion

        #region 加载界面脚本
        // The spinning star is a child of the loading screen, so mLoadingFace must be found first.
        mLoadingStar = wlUtil.Find(mLoadingFace, "star");
        #endregion

        #region 注册账号界面
        mRegisterAccount = wlUtil.Find(UIRoot, "otherui/set_name");
        #endregion

        #region 接受充值界面
        mChargeGift = wlUtil.Find(UIRoot, "otherui/recharge_gift");
        #endregion

        #region vip标识
        // The VIP badge starts hidden and is shown by code that reads mVipFlag.
        mVipFlag = wlUtil.Find(mMainMenus, "menurole/background/box/Vip_pic");
		mVipFlag.SetActive (false);
        #endregion

        #region BOSS名字提示
        mBossShowName = wlUtil.Find(mUIRoot, "otherui/boss_show_name").GetComponent<UILabel>();
        #endregion

        #region 签到界面
        mQianDaoScene = wlUtil.Find(mUIRoot, "otherui/qiandao");
        #endregion

        #region 好友界面
        mFriendMainScene = wlUtil.Find(mUIRoot, "mainmenu/menus/menugoodfriend");
        #endregion

        #region 好友挑战
        mChallengeScene = wlUtil.Find(mUIRoot, "otherui/challenge_scene");
        mChallengeSceneBg = wlUtil.Find(mChallengeScene, "background").GetComponent<UISprite>();
        SetBackground(mChallengeSceneBg);
        #endregion

        #region 邮件界面
        mMailScene = wlUtil.Find(mUIRoot, "otherui/mail_scene");
        #endregion

        #region 体力数字界面
        mAddEnergy = wlUtil.Find(mUIRoot, "mainmenu/money_bar/cur_physicalpower");
        #endregion

        #region 查找珍宝
        mFindPrecious = wlUtil.Find(mUIRoot, "mainmenu/menus/menurole/find_btn");
        #endregion

        #region 帮助界面
        mHelpInfo = wlUtil.Find(mUIRoot, "mainmenu/menus/menuother/otherhelp");
        #endregion

        #region 领主财富界面
        mMenurole=wlUtil.Find (mUIRoot,"mainmenu/menus/menurole");

        #endregion
        #region 教学界面
        // mIntroduce must be set before the intro box, label, hand and boss timer are looked up
        // under it.
        mIntroduce = wlUtil.Find(mUIRoot, "otherui/introduce");
        #endregion

        #region 菜单的背景
		mBackgroundImage=wlUtil.Find(mUIRoot,"mainmenu/menus/bg_image_main").GetComponent<UITexture>();
		mBackgroundImage.mainTexture=Resources.Load("ui/mainmenubg2") as Texture;
		// The main-menu background texture comes from Resources and is sized to the scaled screen,
		// without the margin that SetBackground adds.
		mBackgroundImage.SetDimensions (ScreenWidth, ScreenHeight);
        #endregion

        #region 引导动态
        mIntroBox = wlUtil.Find(mIntroduce, "box").GetComponent<UISprite>();
        mIntroTxt = wlUtil.Find(mIntroBox.gameObject, "Label").GetComponent<UILabel>();
        mIntroHand = wlUtil.Find(mIntroduce, "hand").GetComponent<UISprite>();

        mBossClickTimeBar = wlUtil.Find(mIntroduce, "boss_click_time");
        mBossClickTime = wlUtil.Find(mBossClickTimeBar, "hp").GetComponent<UISprite>();
        // The countdown digit is a wlNumber built on the timer's sprite. Its text is written by
        // ShowHandClickInBossQTE and _ShowHandClickInBossQTE.
        mBossClickTimeNum = wlNumber.CreateFromUISprite(wlUtil.Find(mBossClickTimeBar, "Sprite").GetComponent<UISprite>());
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);
        
        yield return new WaitForFixedUpdate();
        #region 金币、砖石条
        mGold = wlUtil.Find(Instance.UIRoot, "money_bar/cash_btn/lb047").GetComponent<UILabel>();

        mCoin = wlUtil.Find(Instance.UIRoot, "money_bar/coin_btn/lb048").GetComponent<UILabel>();
        // The friend-score bar's starting local position is stored on the Player so it can be
        // placed back later.
        Player.Instance.mSuccessBar = wlUtil.Find(UIRoot, "otherui/friend_score");
        Player.Instance.mChallengerPos = Player.Instance.mSuccessBar.transform.localPosition;
        #endregion

        #region 内购界面
        mBuyProps = wlUtil.Find(UIRoot, "buy_props");
        mBuyPropsBg = wlUtil.Find(mBuyProps, "background").GetComponent<UISprite>();  
        
        SetBackground(mBuyPropsBg);
        mBuyPromptBox = wlUtil.Find(mBuyProps, "sub_bg");

        wlUtil.Find(mBuyPromptBox, "btn_down_confirm/confirm").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_qr");
        wlUtil.Find(mBuyPromptBox, "btn_down_cancel/cancel").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_fq");
        wlUtil.Find(mBuyPromptBox, "box/message1").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_gm100");
        wlUtil.Find(mBuyPromptBox, "box/message2").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_60zs");
        wlUtil.Find(mBuyPromptBox, "box/message1b").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_gm100");
        wlUtil.Find(mBuyPromptBox, "box/message2b").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_60zs");

        // The purchase box's confirm and cancel buttons go to BuyConfirm and BuyCancel, which
        // report the choice to whatever callback MsgBox stored.
        UIEventListener.Get(wlUtil.Find(mBuyPromptBox, "btn_down_confirm")).onClick = BuyConfirm;
        UIEventListener.Get(wlUtil.Find(mBuyPromptBox, "btn_down_cancel")).onClick = BuyCancel;
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 添加界面脚本
        // All controller scripts are added before any Init runs. If one Init reaches another
        // screen's script through UIManager, the reference is already set.
        mChargeGiftScript = mChargeGift.AddComponent<ChargeGiftScene>();
        mSetSceneScript = mSetScene.AddComponent<SetScene>();
        mMainMenuScript = mMainMenu.AddComponent<MainScene>();
        mGameMainScript = mGameMain.AddComponent<GameScene>();
        mGameResultScript = mGameResult.AddComponent<GameResult>();
        mContinueBoxScript = mContinueBox.AddComponent<ContinueBox>();
        mShopSceneScript = mShopScene.AddComponent<ShopScene>();
        mDailyTaskSceneScript = mDailyTaskScene.AddComponent<DailyTaskScene>();
        mNormalTaskSceneScript = mNormalTaskScene.AddComponent<NormalTaskScene>();
        mOpenChestSceneScript = mOpenChestScene.AddComponent<OpenChestScene>();
        mTaskOpCheSceneScript = mTaskOpCheScene.AddComponent<TaskOpCheScene>();
        mOpenFailSceneScript = mOpenFailScene.AddComponent<OpenFailScene>();
        mRankSceneScript = mDataRankScene.AddComponent<DataRankScene>();
        mTrophySceneScript = mTrophyScene.AddComponent<TrophyScene>();
        mPauseSceneScript = mPauseScene.AddComponent<PauseScene>();
        mActiveSceneScript = mActiveScene.AddComponent<ActiveScene>();
        mRegAccountScript = mRegisterAccount.AddComponent<RegisterAccount>();
        mFredMainSceneScript = mFriendMainScene.AddComponent<FriendMainScene>();
        // Three components sit on the same friend screen object.
        mFriendList = mFriendMainScene.AddComponent<FriendList>();
        mFredApplication = mFriendMainScene.AddComponent<FredApplication>();
        mQianDaoScript = mQianDaoScene.AddComponent<QianDaoScene>();
        mChallengeScript = mChallengeScene.AddComponent<ChallengeScene>();
        mMailSceneScript = mMailScene.AddComponent<MailScene>();
        mAddEnergyScript = mAddEnergy.AddComponent<AddEnergy>();
        mFindPreciousScript = mFindPrecious.AddComponent<FindPrecious>();
		// GameManager gets its own reference to the treasure-search script.
		GameManager.Instance.mFindPre=mFindPreciousScript;
        mHelpSceneScript = mHelpInfo.AddComponent<HelpScene>();
        mCountDownSceneScript = mCountDownScene.AddComponent<CountDownScene>();
        mGameStageScript = mGameStageScene.AddComponent<GameStageScene>();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 主菜单初始化
        // Countdown, charge-gift, settings and main-menu scripts are initialised first, ahead of
        // the other screens.
        mCountDownSceneScript.Init();
        mChargeGiftScript.Init();
        mSetSceneScript.Init();
        mMainMenuScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 游戏主界面
        mGameMainScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 游戏结果界面
        mGameResultScript.Init();
        #endregion

        #region 继续游戏界面
        mContinueBoxScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 商店界面
        mShopSceneScript.Init();
        #endregion

        #region 每日任务界面
        mDailyTaskSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 主线任务界面
        mNormalTaskSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 开宝箱界面
        mOpenChestSceneScript.Init();
        #endregion

        #region 任务开宝箱
        mTaskOpCheSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 购买失败界面
        mOpenFailSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 排名界面
        mRankSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 奖杯排名界面
        mTrophySceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 暂停界面
        mPauseSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 活动界面
        mActiveSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 账号设置界面
        mRegAccountScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 好友界面
        mFredMainSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 签到界面
        mQianDaoScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 好友挑战
        mChallengeScript.Init();
        #endregion

        #region 体力数字界面
        mAddEnergyScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 查找珍宝
        mFindPreciousScript.Init();
        #endregion

        #region 帮助界面
        mHelpSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 关卡选择界面
        mGameStageScript.Init();
        #endregion

        #region 邮件界面
        mMailSceneScript.Init();
        #endregion
        GameManager.Instance.UpdatePercent(idx++ / allnum);

        yield return new WaitForFixedUpdate();

        #region 内购界面
        // The purchase box's title, detail labels and icon are looked up last. MsgBox and
        // _AnimDisappear use them, so a purchase prompt should not open before this point.
        mMsgTitle = wlUtil.Find(mBuyPromptBox, "title").GetComponent<UILabel>();
        mMsgTitle.gameObject.SetActive(true);
        mMessage1 = wlUtil.Find(mBuyPromptBox, "message1").GetComponent<UILabel>();
        mMessage2 = wlUtil.Find(mBuyPromptBox, "message2").GetComponent<UILabel>();
        mMessage1b = wlUtil.Find(mBuyPromptBox, "message1b").GetComponent<UILabel>();
        mMessage2b = wlUtil.Find(mBuyPromptBox, "message2b").GetComponent<UILabel>();
        mIcon=wlUtil.Find(mBuyPromptBox, "icon");
        #endregion

        // Tells GameManager the UI is ready. This is the last step, after every screen has been
        // initialised.
        GameManager.Instance.UIInited();
    }
    #endregion

	#region 下载广告图片
	/// <summary>
	/// Downs the ad.
	/// </summary>
	/// <returns>The ad.</returns>
	IEnumerator _Download(){
		// Downloads the ad configuration text, which holds '&'-separated fields. The first field
		// is the ad image address, fetched next into mAdTex; the second is the link DownAdScene
		// opens. Errors at either stage are logged and the rest is skipped.
		using(WWW w=new WWW(ADVERTISEMENT_PATH)){
			yield return w;
			// This coroutine starts inside _InitScenes before MainScene is attached, so it waits
			// frame by frame until the script exists before storing anything on it.
			while (mMainMenuScript == null){
				yield return null;
			}
			
			if (w.error != null){
				Debug.LogError(w.error);
			}  
			else{
				// Splitting on '&' with no other checks means the text needs at least one field
				// for the image fetch and two for DownAdScene.
				mMainMenuScript.AdUrl=w.text.Split(new char[1]{'&'});
				//下载广告
				using(WWW ww=new WWW(mMainMenuScript.AdUrl[0])){
					yield return ww;
					
					if (ww.error != null){
						Debug.LogError(ww.error);
					}  
					else{
						// Setting isAdPicDownload only after the texture is applied lets MainScene
						// tell whether an ad image is ready.
						Instance.mAdTex.GetComponent<UITexture>().mainTexture=ww.texture;
						mMainMenuScript.isAdPicDownload=true;
						Debug.Log("isAdPicDownload:"+mMainMenuScript.isAdPicDownload);
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Starts the whole screen setup; mUIRoot must already be set.
	/// </summary>
	public void AsyncInitScenes()
    {
        StartCoroutine(_InitScenes());
    }

    /// <summary>
    /// 关闭广告界面
    /// </summary>
    /// <param name="btn">Button.</param>
    void CloseAdScene(GameObject btn){
        // Shrinks the ad panel over 0.2 seconds, then OnHideAd hides the screen.
        AudioController.Play ("button");
        iTween.ScaleTo(mAdSceneRoot, iTween.Hash("scale", new Vector3(0,0,0), "easetype", iTween.EaseType.easeInBack, "time", 0.2f, "oncomplete", "OnHideAd", "oncompletetarget", this.gameObject));
    }
    
    /// <summary>
    /// Restoring the scale to one after hiding means the next time the ad screen opens it shows at
    /// full size instead of collapsed.
    /// </summary>
    void OnHideAd()
    {
        mAdScene.SetActive(false);
        mAdSceneRoot.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 下载游戏
    /// </summary>
    /// <param name="btn">Button.</param>
    void DownAdScene(GameObject btn){
		Debug.Log ("下载游戏！");
		// Writes the "downed" key, then opens the second '&' field from the ad configuration in
		// the system browser.
		PlayerPrefs.SetString("downed", string.Empty);
		Application.OpenURL(mMainMenuScript.AdUrl[1]);
	}
    
    #region 内购界面展示
    //消息提示
    /// <summary>
    /// 消息框内购确认调用函数
    /// </summary>
    public delegate void MsgBoxCallback(bool result);

    public delegate void MsgBoxCallback2(CommonType.PayType iap_id, ChargeCallBack func, object param1, object param2);

    /// <summary>
    /// mMsgBoxCallback holds the MsgBox caller's callback until BuyConfirm or BuyCancel invokes it
    /// with true or false. A new MsgBox replaces any callback that was never answered.
    /// </summary>
    private MsgBoxCallback mMsgBoxCallback;
    private MsgBoxCallback2 mMsgBoxCallback2;

    /// <summary>
    /// Opens the shared purchase or notice box with a title from CommonType.TITLES, a message and a
    /// yes/no callback. Depending on mIsShowSaleMark it shows either the plain message or the
    /// discount layout.
    /// </summary>
    public void MsgBox(CommonType.TitleType title, string message, MsgBoxCallback callback)
    {
		UILabel mL=wlUtil.Find (mBuyPromptBox,"message").GetComponent<UILabel> ();
		mL.text = message;
		// Messages longer than 10 characters are left-aligned; shorter ones are centred.
		if(message.Length>10){
			mL.alignment=NGUIText.Alignment.Left;
		}else{
			mL.alignment=NGUIText.Alignment.Center;
		}
		// The title enum's integer value is used as an index into CommonType.TITLES.
		mMsgTitle.text = CommonType.TITLES[(int)title];

		if(mIsShowSaleMark){

			//打折时才能设置标志
			Debug.Log (Resources.Load("ui/sale1"));
			// The two sale markers are loaded from Resources, parented beside the message label at
			// fixed local positions and scaled up. _AnimDisappear destroys them when the box
			// closes.
			mSaleMark=Instantiate (Resources.Load("ui/sale1"))as GameObject;
			mSaleMark.transform.parent=mL.transform.parent;
			mSaleMark.transform.localPosition=new Vector3(-205.3947f,201.6751f,0.0f);
			mSaleMark.transform.localScale=new Vector3(100,100,100);
			
			Debug.Log (Resources.Load("ui/sale2"));
			mSongMark=Instantiate (Resources.Load("ui/sale2"))as GameObject;
			mSongMark.transform.parent=mL.transform.parent;
			mSongMark.transform.localPosition=new Vector3(-209.9265f,-15.76005f,0.0f);
			mSongMark.transform.localScale=new Vector3(100,100,100);

			// In the discount layout the plain message and title are hidden and the four detail
			// labels and the icon are shown. _AnimDisappear reverses this.
			mL.gameObject.SetActive(false);
			mMsgTitle.gameObject.SetActive(false);
			mMessage1.gameObject.SetActive(true);
			mMessage1b.gameObject.SetActive(true);
			mMessage2.gameObject.SetActive(true);
			mMessage2b.gameObject.SetActive(true);
			
			mIcon.SetActive(true);
		}else{
			mMsgTitle.gameObject.SetActive(true);
		}

        mMsgBoxCallback = callback;
        
        mBuyProps.SetActive(true);
        // The backdrop is shown right away while only the inner box animates, and main-menu
        // sliding is turned off until a button closes the box.
        AnimPopUp(mBuyPromptBox, 0.4f);

        Instance.mMainMenuScript.mIsSlide1 = false;
        
    }
    
    /// <summary>
    /// The stored callback is invoked with true before the close animation starts. Anything it
    /// starts, such as _ChargeMoney, has already run up to its first yield by then.
    /// </summary>
    void BuyConfirm(GameObject btn)
    {
        AudioController.Play("button");
        if (mMsgBoxCallback != null)
        {
            mMsgBoxCallback(true);
        }
        // The box shrinks away, and when it finishes, the whole purchase screen is hidden.
        AnimDisappear(mBuyPromptBox, mBuyProps);
        Instance.mMainMenuScript.mIsSlide1 = true;
    }
    
    /// <summary>
    /// Same as BuyConfirm but reports false to the stored callback.
    /// </summary>
    void BuyCancel(GameObject btn)
    {
        AudioController.Play("button");
        if (mMsgBoxCallback != null)
        {
            mMsgBoxCallback(false);
        }
        AnimDisappear(mBuyPromptBox, mBuyProps);
        Instance.mMainMenuScript.mIsSlide1 = true;
    }
    #endregion
    
    /// <summary>
    /// Forwards bundle-loading progress from dataWait to GameManager as UI loading.
    /// </summary>
    void OnProgress(float t)
    {
        GameManager.Instance.OnProgress(GameManager.LOADING_TYPE.UI, t);

    }

    public delegate void AfterClose();

    /// <summary>
    /// Opens the task reward popup. If func is given, the popup's button is rewired so that closing
    /// it also runs func once. Otherwise the button just calls ShowListElm.
    /// </summary>
    public void ShowPopBox(AfterClose func = null)
    {
        Instance.mMainMenuScript.mIsSlide1 = false;
        GameObject btn = mTaskOpCheSceneScript.mButtn.gameObject;
        if (func == null)
        {
            UIEventListener.Get(btn).onClick = mTaskOpCheSceneScript.ShowListElm;
        }
        else
        {
            mAfterCloseCallBack = func;
            UIEventListener.Get(btn).onClick = AfterCloseCallBack;
        }
        // ShowListElm(null) shows the first list entry straight away; later button presses go to
        // whichever handler was wired above.
        mTaskOpCheSceneScript.ShowListElm(null);
    }

    /// <summary>
    /// mAfterCloseCallBack is set by ShowPopBox and consumed once by AfterCloseCallBack.
    /// </summary>
    AfterClose mAfterCloseCallBack;

    public void AfterCloseCallBack(GameObject btn)
    {
        mTaskOpCheSceneScript.ShowListElm(null);
        // The field is cleared before the callback runs, so a callback that opens ShowPopBox again
        // with a new func keeps that new value.
        AfterClose cb = mAfterCloseCallBack;
        mAfterCloseCallBack = null;
        if (cb != null)
        {
            cb();
        }
    }

    #region 开始游戏
	/// <summary>
	/// 开始游戏
	/// </summary>
	public void StartGame()
    {
        // The main menu and result screens are hidden and the in-game screen shown before
        // GameScene starts the run.
        mMainMenu.SetActive(false);
        mGameMain.SetActive(true);
        mGameResult.SetActive(false);

		mGameMainScript.StartGame();
	}
    #endregion
    #region Charge
    /// <summary>
    /// Reports a purchase's result together with the product and the two caller-supplied values
    /// given to ChargeMoney.
    /// </summary>
    public delegate void ChargeCallBack(bool result, CommonType.PayType iap_id, object param1, object param2);

    /// <summary>
    /// The last request that ChargeMoney parked while the confirmation box is open. confirmBuy
    /// reads these fields because the box's callback only carries a bool.
    /// </summary>
    private CommonType.PayType mIap_id = CommonType.PayType.DIAMOND20;
    private ChargeCallBack mFunc = null;
    private object mParam1 = null;
    private object mParam2 = null;

    /// <summary>
    /// Starts a purchase. VIP3 and VIP4, or any product bought while the purchase screen is already
    /// open, go straight to payment. Other products first show a localized confirmation through
    /// MsgBox, and confirmBuy continues from there.
    /// </summary>
    public void ChargeMoney(CommonType.PayType iap_id, ChargeCallBack func, object param1 = null, object param2 = null)
    {
        if (iap_id == CommonType.PayType.VIP3 || iap_id == CommonType.PayType.VIP4)
        {
            StartCoroutine(_ChargeMoney(iap_id, func, param1, param2));

        }
        else
        {
            // Only the confirmation path stores the request in these fields, since that path is
            // the only one that needs them later.
            mIap_id = iap_id;
            mFunc = func;
            mParam1 = param1;
            mParam2 = param2;
            string str = string.Empty;
            switch (iap_id)
            {
                case CommonType.PayType.CLEANER:
                    str = "lbl_ngui_xcq5";
                    break;
                case CommonType.PayType.COIN38000:
                    str = "lbl_ngui_hqm38jb";
                    break;
                case CommonType.PayType.COIN80000:
                    str = "lbl_ngui_hqm8wjb";
                    break;
                case CommonType.PayType.DIAMOND100:
                    str = "lbl_ngui_hqm100zs";
                    break;
                case CommonType.PayType.DIAMOND120:
                    str = "lbl_ngui_hqm120zs";
                    break;
                case CommonType.PayType.DIAMOND20:
                    str = "lbl_ngui_hqm20zs";
                    break;
                case CommonType.PayType.DIAMOND250:
                    str = "lbl_ngui_hqm250zs";
                    break;
                case CommonType.PayType.DIAMOND60:
                    str = "lbl_ngui_hqm60zs";
                    break;
                case CommonType.PayType.DOUBLE:
                    str = "lbl_ngui_sbjb5";
                    break;
                case CommonType.PayType.ENERGY:
                    str = "lbl_ngui_nlmg";
                    break;
                case CommonType.PayType.ONE_UP_ALL:
                    str = "lbl_ngui_yjmjjs";
                    break;
                case CommonType.PayType.REBORN:
                    str = "lbl_ngui_hqmfh";
                    break;
                case CommonType.PayType.SHILED:
                    str = "lbl_ngui_hudun5";
                    break;
				case CommonType.PayType.UNLOCK_NEW_ROLE:
					str = "lbl_ngui_lockrole";
					break;
				case CommonType.PayType.VIP3:
					str = "lbl_ngui_hqmvip3";
					break;
				case CommonType.PayType.VIP4:
					str = "lbl_ngui_hqmvip4";
					break;
            }
            //是否是在内购界面内购VIP
            if (mBuyProps.activeSelf)
            {
                // When the purchase screen is already open, no second confirmation box is shown.
                StartCoroutine(_ChargeMoney(iap_id, func, param1, param2));
            }
            else
            {
                MsgBox(CommonType.TitleType.SYS_INFO, Localization.Get(str), confirmBuy);
            }
        }
    }

    /// <summary>
    /// 购买确认。
    /// </summary>
    /// <param name="result">If set to <c>true</c> result.</param>
    void confirmBuy(bool result)
    {
        // On confirm, payment runs with the parked request. On cancel, a paused run is resumed
        // and, unless the player's payMark is set, GameScene's buy-items display is shown again.
        if (result)
        {
            StartCoroutine(_ChargeMoney(mIap_id, mFunc, mParam1, mParam2));
        }
        else
        {
            if (Player.Instance.isPause)
            {
                Player.Instance.Resume();
            }
			if (!Player.Instance.payMark) {
				Instance.mGameMainScript.ShowBuyItems();
			} 
        }
    }

    /// <summary>
    /// 充值结束处理事件。
    /// </summary>
    void ChargeClose(){
		// Restores main-menu sliding to the value the fail screen saved and sets PayMark.
		mMainMenuScript.mIsSlide1 = mOpenFailSceneScript.getSaveIsSlide1();
		PayMark=true;
    }

    /// <summary>
    /// Runs one payment: it saves the two slide flags, shows the loading overlay and blocks
    /// second-level sliding, then polls PayManager every 0.1 seconds until it reports a callback.
    /// mChargeFlag decides success or failure.
    /// </summary>
    IEnumerator _ChargeMoney(CommonType.PayType iap_id, ChargeCallBack func, object param1, object param2)
    {
        // Both flags are saved first because ShowLoading and the line after it change them during
        // payment.
        bool slide1 = mMainMenuScript.mIsSlide1;
        bool slide2 = mMainMenuScript.mIsSlide2;

		ShowLoading();
        mMainMenuScript.mIsSlide2 = false;
        PayManager.Instance.Pay(iap_id);
        while (!PayManager.Instance.IsCallBack())
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.1f);
		
		// mIsSlide2 is set true and then straight away replaced by the saved value. The end result
		// is that both flags return to what they were before payment.
		mMainMenuScript.mIsSlide2 = true;
		mMainMenuScript.mIsSlide1 = slide1;
        mMainMenuScript.mIsSlide2 = slide2;

        // mChargeFlag is set by payment code outside this method. True means the purchase
        // succeeded.
        if (mChargeFlag)
        {
            // The analytics transaction id is the current local time followed by a random
            // fraction.
            string id = System.DateTime.Now.ToString() + UnityEngine.Random.Range(0.0f, 1.0f).ToString();
            // The price comes from the pay table, keyed by the product's integer id written as a
            // string. It is converted to int before it is added to the user's charge total.
            int price = (int)DataManager.Instance.pay.Get(((int)iap_id).ToString()).RMB;
            User.Instance.AddChargeMoney(price);
            DCVirtualCurrency.paymentSuccess(id, price, "RMB", "电信");
            func(true, iap_id, param1, param2);


            // The server is then told the price and product through message 20040.
            ActionParam para = new ActionParam();
            para["price"] = price;
            para["payType"] = (int)iap_id;
            Net.Instance.Send(20040, null, para, true);
        }
        else
        {
            // On failure the caller is told first, then a generic failure notice opens.
            func(false, iap_id, param1, param2);
            Msg("充值失败！");
        }
    }

    #endregion

    #region 继续游戏界面

    /// <summary>
    /// The continue cost shown is always 9, whatever the game state. time goes to ContinueBox.Show.
    /// </summary>
    public void ShowContinue(float time)
    {
        mContinueCost.text = "9";

        mContinueBox.SetActive(true);

        mContinueBoxScript.Show(time);
    }

    #endregion
    #region 游戏结果界面

    /// <summary>
    /// Flying gold is cleared and the continue and in-game screens are hidden before the result
    /// screen shows.
    /// </summary>
    public void ShowGameResult()
    {
        Player.Instance.ClearAllFlyGold();
        mContinueBox.SetActive(false);
        mGameMain.SetActive(false);
        mGameResult.SetActive(true);
        mGameResultScript.Show();
    }
    #endregion

    #region 主游戏界面

    
    public void UpdateTaskState(TaskManager.PlayerTask task)
    {
        mGameMainScript.ShowTaskProcess(task);
    }
    #endregion

    /// <summary>
    /// Time of the last accepted press, measured by Time.realtimeSinceStartup.
    /// </summary>
    float mLastBtnTime = 0;
    /// <summary>
    /// Accepts at most one press per second. For example, presses at 3.2, 3.9 and 4.3 seconds
    /// return true, false and true, and a refused press does not reset the timer.
    /// </summary>
    public bool CanPressBtn()
    {
        if (Time.realtimeSinceStartup - mLastBtnTime > 1.0f)
        {
            mLastBtnTime = Time.realtimeSinceStartup;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The alpha tween currently driving the scene-change mask, kept so it can be destroyed before
    /// a new fade starts.
    /// </summary>
    TweenAlpha mTAMask = null;

    /// <summary>
    /// Fades the full-screen mask in, runs onAllWhite while the screen is covered, then fades out
    /// and runs onAllClear. PauseMask can hold the covered state.
    /// </summary>
    public void ShowMask(MaskCallBack onAllWhite, MaskCallBack onAllClear = null)
    {
        StartCoroutine(_ShowMask(onAllWhite, onAllClear));
    }

    /// <summary>
    /// The start-of-run transition is handled by LoadingScene instead of this class's own mask.
    /// </summary>
    public void ShowStartRunMask(MaskCallBack onAllWhite, MaskCallBack onAllClear)
    {
        LoadingScene.Instance().Show(onAllWhite, onAllClear);
    }

    /// <summary>
    /// A full cycle takes at least two seconds: a 0.5-second fade-in inside a one-second wait, any
    /// pause, then a 0.5-second fade-out inside another one-second wait.
    /// </summary>
    IEnumerator _ShowMask(MaskCallBack onAllWhite, MaskCallBack onAllClear)
    {
        // A leftover tween from an earlier or overlapping fade is destroyed so two alpha tweens
        // never fight over the mask.
        if (mTAMask)
        {
            Destroy(mTAMask);
        }
        mChangeSceneMask.gameObject.SetActive(true);
        // The mask starts at 0.01 alpha, not zero, and fades back to 0.01 before it is hidden.
        mChangeSceneMask.alpha = 0.01f;
        mTAMask = TweenAlpha.Begin(this.mChangeSceneMask.gameObject, 0.5f, 1.0f);
        yield return new WaitForSeconds(1);

        // Work that must happen out of sight, such as swapping screens, belongs in onAllWhite.
        if (onAllWhite != null)
        {
            onAllWhite();
        }
        if (mTAMask)
        {
            Destroy(mTAMask);
        }

        // Polls once per physics step while PauseMask is in effect, keeping the screen covered.
        while(mPauseMask)
        {
            yield return new WaitForFixedUpdate();
        }
        mTAMask = TweenAlpha.Begin(this.mChangeSceneMask.gameObject, 0.5f, 0.01f);
        yield return new WaitForSeconds(1);

        if (onAllClear != null)
        {
            onAllClear();
        }
        if (mTAMask)
        {
            Destroy(mTAMask);
        }
        // The mask is hidden after onAllClear, so that callback still runs with the mask active.
        mChangeSceneMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns to the main menu behind the fade mask. The screen swap happens in OnMaskShow while
    /// the mask is fully opaque.
    /// </summary>
    public void ShowMainMenu()
    {
        ShowMask(OnMaskShow, null);
    }

    /// <summary>
    /// Swaps the in-game screen for the main menu and lets MainScene refresh itself.
    /// </summary>
    void OnMaskShow()
    {
        mMainMenu.SetActive(true);
        mGameMain.SetActive(false);

        mMainMenuScript.Show();
    }

    void OnMaskHide()
    {
        mChangeSceneMask.gameObject.SetActive(false);
    }

    // 购买失败提示
    public void MsgMaxNum()
    {
        // The four notices below all go through the fail screen, each with its own title type and
        // localized text and no callback.
        mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_ckzbx"), null);
    }

    public void MsgLackCash()
    {
        mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.LACK_DIAMOND, Localization.Get("lbl_ngui_qsxj"), null);
    }

    public void MsgLackCoin()
    {
        mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.LACK_GOLD, Localization.Get("lbl_ngui_qsjb"), null);
    }

    public void MsgLackGem()
    {
        mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_qxqxb"), null);
    }

    /// <summary>
    /// Shows any text as a system notice.
    /// </summary>
    public void Msg(string s)
    {
        mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, s, null);
    }

    #region 领取奖励
    /// <summary>
    /// On success, every gift in lb becomes a reward entry on the task reward popup. The popup is
    /// opened only if its flag was still false, and the user is saved. If result is false, nothing
    /// happens.
    /// </summary>
    public void CheckGift(bool result, NetworkManager.GiftInfo[] lb)
    {
        if (result)
        {
            // An empty array with result true adds nothing, but the popup can still open and the
            // user is still saved.
            for (int i = 0; i < lb.Length; ++i)
            {
                mTaskOpCheSceneScript.AddReward(CommonType.TitleType.RECIEVE, lb[i].content, lb[i].reward_type, lb[i].reward_param, lb[i].reward_num);
            }
            // The flag stays true after the first opening, so gifts added while the popup is up
            // join the existing list instead of opening it again.
            if (!mTaskOpCheSceneScript.flag)
            {
                mTaskOpCheSceneScript.flag = true;
                ShowPopBox();
            }
            User.Instance.Save();
        }
    }
    #endregion

    /// <summary>
    /// First half of _ShowMask as a separate coroutine: fade in, wait one second, run onAllWhite.
    /// The mask stays covering the screen until HideLoadingMask is started.
    /// </summary>
    public IEnumerator ShowLoadingMask(MaskCallBack onAllWhite)
    {
        mChangeSceneMask.gameObject.SetActive(true);
        mChangeSceneMask.alpha = 0.01f;
        TweenAlpha.Begin(this.mChangeSceneMask.gameObject, 0.5f, 1.0f);
        yield return new WaitForSeconds(1);

        if (onAllWhite != null)
        {
            onAllWhite();
        }
    }

    /// <summary>
    /// Second half: fades over one second, not the half second _ShowMask uses, then runs onAllClear
    /// and hides the mask. It does not touch mTAMask.
    /// </summary>
    public IEnumerator HideLoadingMask(MaskCallBack onAllClear)
    {
        TweenAlpha.Begin(this.mChangeSceneMask.gameObject, 1, 0.01f);
        yield return new WaitForSeconds(1.0f);

        if (onAllClear != null)
        {
            onAllClear();
        }
        mChangeSceneMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hands a leaderboard to the activity screen once it is ready, by polling in _waitTrans.
    /// </summary>
    public void UpdateRankCort(NetworkManager.LeaderBoard lb)
    {
        StartCoroutine(_waitTrans(lb));
    }
    /// <summary>
    /// Checks mFlag2 once a second for at most 50 seconds. When the flag is set, the board is
    /// copied to both the screen and Active and a database sync is flagged.
    /// </summary>
    IEnumerator _waitTrans(NetworkManager.LeaderBoard lb)
    {
        // i counts down only on a failed check, so the loop ends either by the break or after 50
        // checks.
        for (int i = 50; i > 0; )
        {
            yield return new WaitForSeconds(1);

            if (mActiveSceneScript.mFlag2)
            {
                mActiveSceneScript.mActiveRank=lb;
                Active.Instance.mActiveRank=lb;
                Active.Instance.mDBSynFlag=true;
                break;
            }
            i--;
        }

        // mFlag1 is set in both cases, whether the board was delivered or the wait ran out.
        mActiveSceneScript.mFlag1=true;
    }

    #region 场景背景图适配
    /// <summary>
    /// Sizes a full-screen backdrop 5 units larger than the scaled screen on each axis. For
    /// example, 2275 by 1280 becomes 2280 by 1285.
    /// </summary>
    public void SetBackground(UISprite bg)
    {
        bg.SetDimensions(ScreenWidth + 5, ScreenHeight + 5);
    }
    #endregion

    #region 更换外形内购界面滑动涂层
    /// <summary>
    /// Turns off the front and side colliders of the role-change screen for one second, so swipes
    /// on them are ignored during that time.
    /// </summary>
    public void ChangeRoleBox()
    {
        StartCoroutine(_ChangeBoxActive());
    }
    IEnumerator _ChangeBoxActive()
    {
        // GameObject.Find returns only active objects, so both colliders must be present and
        // active when this runs.
        BoxCollider front = GameObject.Find("collider_front").GetComponent<BoxCollider>();
        BoxCollider side = GameObject.Find("collider_side").GetComponent<BoxCollider>();
        front.enabled = false;
        side.enabled = false;
        yield return new WaitForSeconds(1.0f);
        front.enabled = true;
        side.enabled = true;
    }
    #endregion

    public void _IsShowTanHao(GameObject th, bool isShow)
    {
        th.SetActive(isShow);
    }

    #region 任务弹出提示
    /// <summary>
    /// Shows the first waiting task in the slide-in panel: it sets the icon and name, plays the
    /// task effect, slides the panel in, and slides it back after three seconds. PopLastShow then
    /// removes that task and shows the next, until the list is empty.
    /// </summary>
    public void ShowNext(System.Collections.Generic.List<TaskManager.PlayerTask> mTasksWait, UISprite mIcon, UILabel mTaskName, GameObject mFriendPanel, Vector3 mFromPos, Vector3 mToPos)
    {
        // An empty queue leaves the panel untouched, so PopLastShow's chain stops here.
        if (mTasksWait.Count == 0)
        {
            return;
        }

        TaskManager.PlayerTask pt = mTasksWait[0];

        Debug.Log(pt.GetIcon());
        mIcon.spriteName = pt.GetIcon();
        wlUtil.SetOriginSize(mIcon);
        
        // The trophy icon is placed at a different offset from every other task icon.
        if (mIcon.spriteName == "trophy_ingame")
        {
            mIcon.transform.localPosition = new Vector3(-55, 0, 0);
        }
        else
        {
            mIcon.transform.localPosition = new Vector3(-66.79152f, -15, 0);
        }
        mTaskName.text = pt.GetName();

        mFriendPanel.SetActive(true);
        mFriendPanel.transform.localPosition = mFromPos;

        // The task effect is taken from wlPool at a fixed world position and returned to the pool
        // after one second.
        GameObject go = wlPool.Instantiate(Instance.mEffectTask, new Vector3(12.5f, 3, 18.1f), Quaternion.identity);
        wlPool.Destroy(go, 1);

        // The first move takes 0.5 seconds. The second starts three seconds later and finishes at
        // about 3.5 seconds, then calls PopLastShow on this object.
        iTween.MoveTo(mFriendPanel, iTween.Hash("position", mToPos, "time", 0.5f, "islocal", true));

        iTween.MoveTo(mFriendPanel, iTween.Hash("position", mFromPos, "time", 0.5f, "delay", 3, "islocal", true, "oncomplete", "PopLastShow", "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Works on GameScene's own queue and panel fields, not on the arguments given to ShowNext, so
    /// the chain always continues from GameScene's list.
    /// </summary>
    private void PopLastShow()
    {
        mGameMainScript.mFriendPanel.SetActive(false);
        if (mGameMainScript.mTasksWait.Count == 0)
        {
            return;
        }

        // The task just shown is removed before the next one is shown, which moves the queue
        // forward by one each time.
        mGameMainScript.mTasksWait.Remove(mGameMainScript.mTasksWait[0]);

        ShowNext(mGameMainScript.mTasksWait, mGameMainScript.mIcon, mGameMainScript.mTaskName, mGameMainScript.mFriendPanel, mGameMainScript.mFromPos, mGameMainScript.mToPos);
    }
    #endregion
    /// <summary>
    /// Effect prefabs assigned in the inspector. mEffectTask is used by ShowNext.
    /// </summary>
    public GameObject mEffectChest;
    public GameObject mEffectTask;
    public GameObject mEffectLevelUp;
    public GameObject mEffectLevelUp_UI;
    public GameObject mEffectProps_Unclock;
    public GameObject mEffectAddMoney;
    public GameObject mEffectMainStar;
    public GameObject mEffectStartBOOM;
    public GameObject mEffectLightBullet;

    #region 行政界面
    public GameObject mAdministrationScene;
    public GameObject mDeleteDataScene;

    /// <summary>
    /// Button handler that hides the administration screen.
    /// </summary>
    private void CloseAdministrationScene(GameObject btn)
    {
        mAdministrationScene.SetActive(false);
    }

	#endregion
	/// <summary>
	/// The root of the tutorial layer, assigned in _InitScenes. The hint methods above show and
	/// hide it.
	/// </summary>
	public GameObject mIntroduce;
    public GameObject mChoseLevelSky;


    public GameObject mPerfect
    {
        get;
        set;
    }

    public GameObject mNightSky
    {
        get;
        set;
    }

    public struct MExchange
    {
        public CommonType.TitleType mHead;

        public string mNeck;

        public string mBody;

        public string mLeftFt;

        public string mRigtFt;
    }

    /// <summary>
    /// Payment result flag: cleared in _InitScenes, set by payment code, and read by _ChargeMoney
    /// after PayManager calls back.
    /// </summary>
    public bool mChargeFlag
    {
        get;
        set;
    }
    /// <summary>
    /// Shared by both ray-click coroutines so that one physical press is handled only once.
    /// </summary>
    public bool mIsMouseDown
    {
        get;
        set;
    }
    /// <summary>
    /// Set and cleared by PauseMask and ResumeMask, and checked by _ShowMask while the screen is
    /// covered.
    /// </summary>
    private bool mPauseMask = false;
    private static string PHONE_NUMBER="010-55501234";
	/// <summary>
	/// Writes the fixed contact number into the given label. _InitScenes uses it for the about
	/// screen.
	/// </summary>
	public void SetPhoneNumber(UILabel mLabel){
		mLabel.text=PHONE_NUMBER;
	}
	/// <summary>
	/// Lets other code check whether a fade is being held at full cover.
	/// </summary>
	public bool IsPauseMask()
	{
		return mPauseMask;
	}
    #region vipFlag

    /// <summary>
    /// The VIP badge on the role menu, hidden during _InitScenes.
    /// </summary>
    public GameObject mVipFlag
    {
        get;
        set;        
    }
    #endregion
}
