/*
 * Runs the main menu: the character stage, coin and cash labels, red-dot markers, tutorial
 * prompts, the role and skill upgrade panel, shop entry, feedback form, and the start of a stage
 * or treasure-hunt run. Init must run first. It finds every UI node, wires the button callbacks
 * and records the main camera's settings. Show then places the player, spawns the selected
 * character through ShowRole and resumes whichever tutorial step User has stored. Update handles
 * the back key, swipes that call Left or Right, and a mail poll every ten seconds. mIsSlide1 and
 * mIsSlide2 are shared gates: swipes change character only while both are true, and each panel
 * clears them while it is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainScene : MonoBehaviour {
    private GameObject moreGameBtn;
    /// <summary>
    /// Show returns before opening the ad panel unless this is true. Nothing in this class sets it,
    /// so its value has to come from outside.
    /// </summary>
    public bool isAdPicDownload;
    /// <summary>
    /// Show sets this false while either tutorial is running and true once the main tutorial is
    /// finished. It then decides whether the once-a-day ad check runs at all.
    /// </summary>
    public bool isDownload;
    /// <summary>
    /// Holds the last trial-time string read by TrialTime. That string is copied straight into
    /// mShowTrialTime.
    /// </summary>
    private string time;
    /// <summary>
    /// The table record for the character on stage, found by ShowCurInfo from the clone's name.
    /// TrialTime, ShowNormalInfo, ChangeAct and Back read it, so ShowCurInfo must have run before
    /// any of them.
    /// </summary>
    private DataCharacters.DataCharacter charData;
    private UISprite mTeachGuidebg;
    private Player mPlayer;
    /// <summary>
    /// Pending unlock cost and method, set by UnlockRole and spent by BuyRole, which resets both to
    /// 0. ChargeCallBack forces the type to 5 after a paid unlock. Type 4 never sets the number, so
    /// no cost is deducted for it.
    /// </summary>
    private int mUnlockNum;
    private int mUnlockType;
    private UILabel mCoin;
    private UILabel mGold;
    private UILabel mCoinInGame;
    private UILabel mGoldInGame;
    private wlNumber mMaxScore;
    private UILabel mRoleName;
    private UILabel mRoleDesc;
    private UILabel mRoleNext;
    private UILabel mRoleLevel;
    private GameObject mOneClickBtn;
    private UISprite mRoleBuyIcon;
    private UILabel mRoleBuyPrice;
    private UILabel mShowTrialTime;
    private UISprite[] mStar;
    private GameObject mLevelUp;
    private GameObject mUseRole;
    /// <summary>
    /// The label passed to UnlockRole, for example "开始" or "寻宝". BuyRole appends it to the
    /// analytics tag of the unlock purchase.
    /// </summary>
    private string mClickType;
    private GameObject mBtnLeft;
    private GameObject mBtnRight;
    private UITexture mRoleTexture;
    private wlController mController;
    /// <summary>
    /// True while a character swap animation is playing. ShowRole ignores every request until
    /// MoveEnd clears it, so rapid clicks cannot stack slide tweens on the same role.
    /// </summary>
    private bool mMoving;
    /// <summary>
    /// A copy of mSpark that shiftSparkStage or shiftSparkFind flies to a button. StageMaskAllWhite
    /// or FindMaskAllWhite destroys it once the mask has covered the screen.
    /// </summary>
    private GameObject mEnergyBar;
    private float mLastMoreGameClickTime;
    private GameObject mInfoBox;
    /// <summary>
    /// Resting positions recorded in Init. ShowRole slides these panels off and back to exactly
    /// these points, and the role toggle handler snaps them back if it interrupts a slide.
    /// </summary>
    private Vector3 mInfoPos;
    private Vector3 mRoleUpBtnPos;
    private Vector3 mFindBtnPos;
    private GameObject mShadow;
    /// <summary>
    /// Level-up effect instances. Each one is also queued for Destroy after 3 seconds, so entries
    /// can already be destroyed; HideUpEffects hides whatever is left and empties the list.
    /// </summary>
    private List<GameObject> mClones;
    private GameObject mStartBtn;
    private GameObject mPreciousBtn;
    private GameObject mSpark;
    /// <summary>
    /// Table id of the role that UnlockRole is working on. BuyRole uses it to deduct fragments, set
    /// the level to 1 and clear trial time.
    /// </summary>
    private int mRoleId;
    private UILabel mGemRed;
    private UILabel mGemBlue;
    private UILabel mGemGreen;
    private int mOldlevel;
    private int mOldExp;
    private GameObject mSkyBox;
    private GameObject mDailyBtn;
    private GameObject mBtnEfc;
    /// <summary>
    /// Level of the character on display, written by ShowCurInfo. The role toggle handler reads it
    /// to decide whether the upgrade button pulses.
    /// </summary>
    private int curLevel;
    /// <summary>
    /// Time of the last mail poll. Update compares against it to run a check every 10 seconds.
    /// </summary>
    private System.DateTime mLastCheckMailTm;

    public string[] AdUrl { get; set; }
    public Camera mCamPlayer { get; set; }
    public CameraController mCamera { get; set; }

    public GameObject mMainCam { get; set; }
    public RenderTexture oldCamTexture { get; set; }
    public int oldCamCullingMask { get; set; }
    public float oldCamDepth { get; set; }
    public GameObject mCampaignBtn { get; set; }
    /// <summary>
    /// Character prototypes taken from Player in Init. ShowRole clones mChars[idx], and RoleStage
    /// receives the same array.
    /// </summary>
    public GameObject[] mChars { get; set; }
    /// <summary>
    /// The clone currently on the stage. Its name, which is the table path plus "(Clone)", is how
    /// ShowCurInfo, UnlockRole and _WaitEnergyFill find its data.
    /// </summary>
    public GameObject mCurRole { get; set; }
    public int mTaskStep { get; set; }
    public int mTeachStep { get; set; }
    public GameObject mTeachGuide { get; set; }
    public GameObject mTeachBox { get; set; }
    public GameObject mRoleLevelBtn { get; set; }
    public GameObject mSkillLevelBtn { get; set; }
    public GameObject mRoleLevelBackBtn { get; set; }
    public wlNumber mRoleEnergy { get; set; }
    public RoleStage mRoleStage { get; set; }
    public int mCurIdx { get; set; }
    public Camera mRolecam { get; set; }
    public UILabel mRoleUpWords { get; set; }
    public UILabel mRoleUpWords_0 { get; set; }
    public GameObject mCustomServiceScene { get; set; }
    public GameObject mCustomServiceSubScene { get; set; }
    public UIInput mCustomServiceinput { get; set; }
    public GameObject mRoleLockBox { get; set; }
    public GameObject mChestScene { get; set; }
    public GameObject mActiveScene { get; set; }
    public GameObject mMenuBtn { get; set; }
    public GameObject mMenuShop { get; set; }
    public GameObject mFreeBtn { get; set; }
    public GameObject mMenurole { get; set; }
    public GameObject mCoinBtn { get; set; }
    public GameObject mCashBtn { get; set; }
    public GameObject mShopBG { get; set; }
    public GameObject mBtnSpace { get; set; }
    public GameObject mCameraRoleStage { get; set; }
    public UIToggle mToggle { get; set; }
    public UIToggle mCashToggle { get; set; }
    public UIToggle mCoinToggle { get; set; }
    public UIToggle mRoleDownToggle { get; set; }
    public GameObject mShopCoin { get; set; }
    public GameObject mShopCash { get; set; }
    public GameObject mShopItem { get; set; }
    public GameObject mShopVip { get; set; }
    public bool mIsSlide1 { get; set; }
    public bool mIsSlide2 { get; set; }
    /// <summary>
    /// One-shot flag. Update refreshes the max-score display and the cached level and exp once,
    /// then clears the flag.
    /// </summary>
    public bool mIsUpdate { get; set; }
    public GameObject mRoleLevelUp { get; set; }
    public GameObject mRoleBox { get; set; }
    public GameObject mSkillBox { get; set; }
    public GameObject mRoleUpBtn { get; set; }
    public UITexture mRoleLevelUpTexture { get; set; }
    public GameObject mRoleBeforeMax { get; set; }
    public GameObject mRoleInMax { get; set; }
    public GameObject mSkillBeforeMax { get; set; }
    public GameObject mSkillInMax { get; set; }
    public UILabel mRoleLevelScript { get; set; }
    public UILabel mSkillNowDesc { get; set; }
    public UILabel mSkillNextDesc { get; set; }
    public UILabel mSkillMaxDesc { get; set; }
    public UISprite mRoleUpIcon { get; set; }
    public UISprite mSkillUpIcon { get; set; }
    public UISprite mLockIcon { get; set; }
    public UILabel mRoleNameScript { get; set; }
    public UILabel mNowSkillNameScript { get; set; }
    public UILabel mNextSkillNameScript { get; set; }
    public UILabel mMaxSkillNameScript { get; set; }
    public UILabel mRoleNowHpScript { get; set; }
    public UILabel mRoleNextHpScript { get; set; }
    public wlNumber mRoleUpCashScript { get; set; }
    public wlNumber mRoleUpCoinScript { get; set; }
    public UILabel mSkillNowLevelScript { get; set; }
    public UILabel mSkillNextLevelScript { get; set; }
    public UILabel mSkillMaxLevelScript { get; set; }
    public UILabel mSkillNowLevelInMaxScript { get; set; }
    public wlNumber mSkillUpCashScript { get; set; }
    public wlNumber mSkillUpCoinScript { get; set; }
    public UILabel mLockNum { get; set; }
    public wlNumber mOtherLockNum { get; set; }
    public wlNumber mOtherLockMaxNum { get; set; }
    public GameObject mLock { get; set; }
    public GameObject cloneMainStar { get; set; }

    public GameObject mRedSpot { get; set; }
    public GameObject moneybar { get; set; }

    /// <summary>
    /// Six red-dot markers filled in Init. Slot 0 is friend2, 1 daily task, 2 sign-in, 3 messages
    /// (friend3), 4 trophies and 5 GF. Slots 4 and 5 have counts in mRewardNum[0] and [1].
    /// </summary>
    public GameObject[] mTanhao{ get; set; }
    public UILabel[] mRewardNum { get; set; }

    /// <summary>
    /// Counts down in Update and is clamped at 0. ChangeAct sets it to 1.5 seconds whenever a
    /// random action starts.
    /// </summary>
    public float mRandActTime { get; set; }


    // Use this for initialization
    void Start()
    {
        // Starting the mail clock here means the first red-dot check in Update happens about 10
        // seconds after start, not on the first frame.
        mLastCheckMailTm = System.DateTime.Now;
    }

    public void OnLogin(bool result)
    {
        Debug.Log("login " + result);
        if (result)
        {
        }
    }

    public void AnimCoinCash()
    {
        // The label text is parsed back to an int and compared with the stored value. Only when
        // they differ are the menu and pause labels rewritten and animated. For example, label
        // "120" with cash 150 updates both cash labels and leaves the coin labels alone if coins
        // match.
        if (wlUtil.ToInt(mGold.text) != User.Instance.GetCash())
        {
            mGold.text = User.Instance.GetCash().ToString();
            UIManager.Instance.AnimDigit(mGold.gameObject);
            mGoldInGame.text = User.Instance.GetCash().ToString();
            UIManager.Instance.AnimDigit(mGoldInGame.gameObject);
        }

        if (wlUtil.ToInt(mCoin.text) != User.Instance.GetCoin())
        {
            mCoin.text = User.Instance.GetCoin().ToString();
            UIManager.Instance.AnimDigit(mCoin.gameObject);
            mCoinInGame.text = User.Instance.GetCoin().ToString();
            UIManager.Instance.AnimDigit(mCoinInGame.gameObject);
        }
    }

    public void UpdateCoinCash()
    {
        // Unlike AnimCoinCash, this always rewrites all four labels but animates only on an
        // increase. A drop from 150 to 100 updates the text without the digit animation.
        int _cash = User.Instance.GetCash();
        if (_cash > wlUtil.ToInt(mGold.text))
        {
            UIManager.Instance.AnimDigit(mGold.gameObject);
            UIManager.Instance.AnimDigit(mGoldInGame.gameObject);
        }
        int _coin = User.Instance.GetCoin();
        if (_coin > wlUtil.ToInt(mCoin.text))
        {
            UIManager.Instance.AnimDigit(mCoin.gameObject);
            UIManager.Instance.AnimDigit(mCoinInGame.gameObject);
        }
        mGold.text = _cash.ToString();
        mCoin.text = _coin.ToString();
        mGoldInGame.text = mGold.text;
        mCoinInGame.text = mCoin.text;
    }

    void Update()
    {
        // While a run is active the menu takes no back key, swipe or mail poll. All of these
        // happen only on the menu screen.
        if (Player.Instance.IsActive()) return;
        //back
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does nothing before the tutorial is finished or while LoadingScene holds an
            // instanced UI.
            if (User.Instance.GetTutorial() != 1 || LoadingScene.Instance().mInstUI != null) return;

            // flag stays true only if no active child whose name contains "menu" exists apart from
            // "menurole". The same must hold for every active child of mOtherUI apart from
            // "mail_scene". Only then does Escape either close the level-up panel through Back or
            // hand over to PayManager's quit flow.
            bool flag = true;
            foreach (Transform child in UIManager.Instance.mMainMenus.transform)
            {
                if (!child.name.Contains("menu")) continue;
                if (child.gameObject.activeSelf && child.name != "menurole")
                {
                    flag = false;
                    break;
                }
            }

            if (flag)
            {
                foreach (Transform child in UIManager.Instance.mOtherUI.transform)
                {
                    if (child.gameObject.activeSelf && child.gameObject.name != "mail_scene")
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag)
                {
                    if (UIManager.Instance.mMainMenuScript.mRoleLevelUp.activeSelf)
                    {
                        Back(null);
                    }
                    else
                    {
                        PayManager.Instance.QuitGameByDX();
                    }
                }
            }
        }

        // Countdown used after ChangeAct. It stops at zero instead of going negative.
        mRandActTime -= Time.deltaTime;
        if (mRandActTime <= 0)
        {
            mRandActTime = 0;
        }

        // Runs once per raise of mIsUpdate. It copies the visual max score into the sprite number
        // and records the current level and exp.
        if (mIsUpdate)
        {
            mMaxScore.num = User.Instance.GetVisualMaxScore();
            int level = User.Instance.GetLevel();
            if (mOldlevel != level)
            {
                mOldlevel = level;
            }
            int exp = User.Instance.GetExp();
            if (mOldlevel != level || exp != mOldExp)
            {
                float fExp = User.Instance.GetExp() * 1.0f / DataManager.Instance.exps.Get(level).exp;
                mOldExp = exp;
            }
            mIsUpdate = false;
        }

        // Swipes are read only while the upgrade panel is closed and the role stage is visible.
        // This keeps gestures from changing the character under another panel.
        if (mRoleLevelUp != null && !mRoleLevelUp.activeSelf && mRoleStage.gameObject.activeSelf)
        {
            ProcessSwipe();
        }
        //每10s更新一次红点
        if ((System.DateTime.Now - mLastCheckMailTm).TotalSeconds >= 10)
        {
            // The timer is reset before the request is sent, so the next poll comes 10 seconds
            // later whether or not the server answers. The dot on mTanhao[3] is set from what the
            // mail scene reports now. AskForMails then refreshes the flags through
            // UpdateSystemMails.
            mLastCheckMailTm = System.DateTime.Now;
            //step1 检查系统邮件
            if (UIManager.Instance.mMailSceneScript.IsHaveMail())
            {
                //显示红点
                UIManager.Instance._IsShowTanHao(mTanhao[3], true);
            }
            else
            {
                UIManager.Instance._IsShowTanHao(mTanhao[3], false);
            }
            FriendManager.Instance.AskForMails(UpdateSystemMails);
        }
    }

    public void UpdateEnergyMails(ActionResult actionResult)
    {
        // Cleared first, so a null result, zero friends or no match all leave it false. Friend i
        // has energy to collect when its EnergyGiveTime string equals ServerTime exactly and its
        // EnergyGift is above 0. The first such friend sets the flag and ends the scan.
        UIManager.Instance.mMailSceneScript.mIsHaveEnergyMail = false; 
        if (actionResult != null)
        {

            string surverTime = actionResult.Get<string>("ServerTime");
            int friendSum = actionResult.Get<int>("FriendSum");
            for (int i = 0; i < friendSum; ++i)
            {
                //检查领取体力
                string timestr = actionResult.Get<string>("EnergyGiveTime" + i);
                int giftNum = actionResult.Get<int>("EnergyGift" + i);
                if (string.Compare(timestr, surverTime) == 0 && giftNum > 0)
                {
                    UIManager.Instance.mMailSceneScript.mIsHaveEnergyMail = true;
                    return;
                }
            }
        }
    }

    public void UpdateSystemMails(ActionResult actionResult)
    {
        // Detaches itself from FriendManager before reading the result. A missing result is
        // treated as offline and clears both mail flags.
        FriendManager.Instance.AskForMailsCallBack = null;
        if (actionResult != null)
        {
            //系统邮件检查
            int systemsum = actionResult.Get<int>("mailSum");
            // Any mailSum above zero marks system mail as present. Zero or a negative value clears
            // the flag.
            if (systemsum > 0)
            {
                UIManager.Instance.mMailSceneScript.mIsHaveSystemMail = true;
            }
            else
            {
                UIManager.Instance.mMailSceneScript.mIsHaveSystemMail = false;
            }
            //体力邮件
            UpdateEnergyMails(actionResult);
        } 
        else //无网状态
        {
            UIManager.Instance.mMailSceneScript.mIsHaveSystemMail = false;
            UIManager.Instance.mMailSceneScript.mIsHaveEnergyMail = false;
        }
        
    }

    public void OpenChest(GameObject btn)
    {
        DCEvent.onEvent("点抽奖");
        AudioController.Play("button");
        // Clearing both gates stops swipes from changing the character while the chest panel is
        // open.
        mIsSlide1 = false;
        mIsSlide2 = false;
        UIManager.Instance.mOpenChestSceneScript.initOpenChest();
        UIManager.Instance.mOpenChestScene.SetActive(true);
        DCEvent.onEvent("打开抽奖界面");
        iTween.ScaleFrom(mChestScene, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
    }

    public void OpenActive(GameObject btn)
    {
        DCEvent.onEvent("点活动");
        AudioController.Play("button");
        // The script is kept in tempAS because ShowRank reads it later, as the callback of
        // UpdateActiveRank. mFlag2 acts as a one-shot latch: a click goes ahead only when it is
        // true and clears it at once, so repeated clicks return early.
        tempAS = UIManager.Instance.mActiveSceneScript;
        if (tempAS.mFlag2)
        {
            tempAS.mFlag2 = false;
        }
        else
        {
            return;
        }
        mIsSlide1 = false;
        mIsSlide2 = false;
        UIManager.Instance.ShowLoading();
        UIManager.Instance.mActiveSceneScript.UpdateActiveRank(ShowRank);
    }

    void ShowRank()
    {
        UIManager.Instance.HideLoading();

        // mFlag1 chooses between the single-activity view and showMoreActive. With mFlag1 set, a
        // missing activity info or rank shows the no-activity view instead of building the doubled
        // list.
        if (tempAS.mFlag1)
        {
            if (tempAS.mActiveInfo == null || tempAS.mActiveRank == null)
            {
                tempAS.showNoActive();
            }
            else
            {
                tempAS.createDouble();
                tempAS.showYesActive();
            }
        }
        else
        {
            tempAS.showMoreActive();
        }
    }

    /// <summary>
    /// Set by OpenActive and read by ShowRank once the rank request completes.
    /// </summary>
    ActiveScene tempAS;

    public void OpenActive2(GameObject btn)
    {
        DCEvent.onEvent("点充值奖励");

        AudioController.Play("button");
        mIsSlide1 = false;
        mIsSlide2 = false;
        User.Instance.isAlreadyReward();
        User.Instance.isAccordRewardCondition();
        UIManager.Instance.mChargeGift.SetActive(true);
        // ScaleFrom starts the panel at zero scale and grows it to its normal size in 0.3 s with
        // an overshoot. The other panel openers in this class use the same pop-in.
        iTween.ScaleFrom(UIManager.Instance.mChargeGiftScript.mSubBg, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
        UIManager.Instance.mChargeGiftScript.mSubBg.SetActive(true);
    }

    private void OpenDailyTask(GameObject btn)
    {
        DCEvent.onEvent("点每日任务");
        AudioController.Play("button");
        UIManager.Instance.mDailyTaskScene.SetActive(true);
        UIManager.Instance.mTaskScene.SetActive(true);
        UIManager.Instance.mDailyTaskSceneScript.RefreshContent();
        UIManager.Instance.mMainMenuScript.mIsSlide1 = false;
        iTween.ScaleFrom(UIManager.Instance.mDailyTaskScene, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
    }

    private void OpenActive3(GameObject btn)
    {

        DCEvent.onEvent("点消息按钮");
        AudioController.Play("button");
        UIManager.Instance.mMailSceneScript.Show();
    }

    public void Init()
    {
        // Reset here so showGiftBag can prompt again for any unlocked-stage count in this session.
        mCopyStageIndex = 0;
        // Both arrays must exist before ShowCurInfo, ShowAchieveNum or the Update mail check run,
        // because each of them indexes them directly.
        mTanhao = new GameObject[6];
        mRewardNum = new UILabel[2];
        // The button effect is spawned here and later parented under the friend3 (messages)
        // button.
        mBtnEfc = Instantiate(Resources.Load("other/btnefc"), new Vector3(0.96f, -0.29f, 0), Quaternion.identity) as GameObject;
        mRandActTime = 0f;
        mTaskStep = User.Instance.GetTaskTeachStep();
        mTeachStep = User.Instance.GetTeachStep();
        cloneMainStar = wlPool.Instantiate(UIManager.Instance.mEffectMainStar, new Vector3(0.85f, -1.33f, 4.9f), Quaternion.identity);
        cloneMainStar.gameObject.SetActive(false);
        mSpark = wlUtil.Find(UIManager.Instance.mAddEnergy, "Sprite1");
        mIsSlide1 = true;
        mIsSlide2 = true;
        mIsUpdate = true;
        mCurIdx = 0;

        //创建选关天空盒
        mSkyBox = wlPool.Instantiate(UIManager.Instance.mChoseLevelSky, new Vector3(-0.09753f, 10.3f, -9.17f), new Quaternion(0, 180f, 0f, 1));
        mSkyBox.SetActive(false);
        // The camera's depth, culling mask and target texture are recorded once.
        // SetCamOldAttribute restores the depth and mask, and SetCamNewAttribute reuses the
        // texture.
        mCamPlayer = Camera.main.gameObject.GetComponent<Camera>();
        oldCamDepth = mCamPlayer.depth;
        oldCamCullingMask = mCamPlayer.cullingMask;
        oldCamTexture = mCamPlayer.targetTexture;

        mToggle = wlUtil.Find(UIManager.Instance.UIRoot, "shop_down_but").GetComponent<UIToggle>();

        mPlayer = Player.Instance;
        mController = MonoBehaviour.FindObjectOfType<wlController>();
        mTeachGuide = wlUtil.Find(UIManager.Instance.UIRoot, "teach_guide");
        mTeachGuidebg = wlUtil.Find(UIManager.Instance.UIRoot,"teach_guide/background").GetComponent<UISprite>();
        UIManager.Instance.SetBackground(mTeachGuidebg);
        UISprite _mteachguideBg = wlUtil.Find(mTeachGuide, "background").GetComponent<UISprite>();
        UIManager.Instance.SetBackground(_mteachguideBg);
        mTeachBox = wlUtil.Find(mTeachGuide, "box");
        wlUtil.Find(mTeachGuide, "box/bg/lb_1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sfjrjx");
        wlUtil.Find(mTeachGuide, "box/bg/lb_2").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_wcjxms");
        // The confirm and cancel buttons of the opening tutorial box are wired only for a fresh
        // player (tutorial 0, step 0). Show pops that box up under the same condition.
        if (User.Instance.GetTutorial() == 0 && User.Instance.GetTeachStep() == 0)
        {
            UIEventListener.Get(wlUtil.Find(mTeachBox, "btn_0")).onClick = TeachConfirm;
            wlUtil.Find(mTeachBox, "btn_0/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qd");
            UIEventListener.Get(wlUtil.Find(mTeachBox, "btn_1")).onClick = TeachCancel;
            wlUtil.Find(mTeachBox, "btn_1/lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_fq");
        }
        moneybar = wlUtil.Find(UIManager.Instance.UIRoot, "money_bar");
        mGold = UIManager.Instance.mGold;
        mCoin = UIManager.Instance.mCoin;
        GameObject pause = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/ingame_pause");
        mGoldInGame = wlUtil.Find(pause, "cash_btn/lb047").GetComponent<UILabel>();
        mCoinInGame = wlUtil.Find(pause, "coin_btn/lb048").GetComponent<UILabel>();
        UIEventListener.Get(wlUtil.Find(pause, "main_btn")).onClick = PressBackMainMenu;
        wlUtil.Find(pause, "main_btn/lb191").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jsyx");

        mCoinBtn = wlUtil.Find(moneybar, "coin_btn");
        mCashBtn = wlUtil.Find(moneybar, "cash_btn");
        mMenurole = wlUtil.Find(UIManager.Instance.UIRoot, "menurole");

        mCustomServiceScene = wlUtil.Find(UIManager.Instance.mOtherUI,"custmServc_scene");
        mCustomServiceSubScene = wlUtil.Find(mCustomServiceScene, "bg_root");
        UIManager.Instance.SetPhoneNumber(wlUtil.Find(mCustomServiceScene, "bg_root/background/box1/phoneNum").GetComponent<UILabel>());
        mCustomServiceinput = wlUtil.Find(mCustomServiceSubScene, "background/box2/inputBox/campDetail/input_here").GetComponent<UIInput>();
        mCustomServiceScene.SetActive(false);
        wlUtil.Find(mMenurole, "customService/text").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_kfdh");


        UIEventListener.Get(wlUtil.Find(mMenurole, "customService")).onClick = OpenCustomService;
        moreGameBtn = wlUtil.Find(mMenurole, "maregame");
        UIEventListener.Get(moreGameBtn).onClick = MoreGame;
        mStartBtn = wlUtil.Find(mMenurole, "background/enter");
        wlUtil.Find(mMenurole, "background/enter/lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_ks");
        wlUtil.Find(mMenurole, "background/enter/lb/lb_1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_ks");
        mPreciousBtn = wlUtil.Find(mMenurole, "find_btn");
        wlUtil.Find(mMenurole, "find_btn/lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_xb");
        wlUtil.Find(mMenurole, "find_btn/lb/lb_1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_xb");
        mFindBtnPos = mPreciousBtn.transform.position;
        mRoleUpWords = wlUtil.Find(mMenurole, "roleup_btn/lb").GetComponent<UILabel>();
        mRoleUpWords_0 = wlUtil.Find(mMenurole, "roleup_btn/lb/lb_1").GetComponent<UILabel>();
        mRoleUpBtn = wlUtil.Find(mMenurole, "roleup_btn");
        mRedSpot = wlUtil.Find(UIManager.Instance.UIRoot, "red_spot");
        mRoleUpBtnPos = mRoleUpBtn.transform.position;
        mCampaignBtn = wlUtil.Find(mMenurole, "friend1");
        mCampaignBtn.SetActive(true);
        UIEventListener.Get(mRoleUpBtn).onClick = RoleLevelUp;
        UIEventListener.Get(mStartBtn).onClick = StartRun;
        UIEventListener.Get(mPreciousBtn).onClick = findPrecious;

        // Marker slots are filled in a fixed order that later code indexes by number. For example,
        // the mail poll always uses slot 3 and ShowAchieveNum uses slot 4.
        mTanhao[0] = wlUtil.Find(mMenurole, "friend2/tanhao");
        User.Instance._CompareTanhaoDic();
        mTanhao[1] = wlUtil.Find(mMenurole, "dailytask/tanhao");
        UIManager.Instance._IsShowTanHao(mTanhao[1], UIManager.Instance.mDailyTaskSceneScript.IsTaskFinished());
        mTanhao[2] = wlUtil.Find(UIManager.Instance.mMainMenus, "menurole/Sign_label/tanhao");
        UIManager.Instance._IsShowTanHao(mTanhao[2], UIManager.Instance.mQianDaoScript.IsNotSigned());
        mTanhao[3] = wlUtil.Find(mMenurole, "friend3/tanhao");
        UIManager.Instance._IsShowTanHao(mTanhao[3], false);

        GameObject _uiRoot = UIManager.Instance.UIRoot;
            mTanhao[4] = wlUtil.Find(_uiRoot, "mainmenu/trophy_down_but/red_spot");
            mRewardNum[0] = wlUtil.Find(_uiRoot, "mainmenu/trophy_down_but/red_spot/num").GetComponent<UILabel>();
            mTanhao[5] = wlUtil.Find(_uiRoot, "mainmenu/GF_down_but/red_spot");
            mRewardNum[1] = wlUtil.Find(_uiRoot, "mainmenu/GF_down_but/red_spot/num").GetComponent<UILabel>();

        UIEventListener.Get(wlUtil.Find(mMenurole, "role_left")).onClick = Left;
        UIEventListener.Get(wlUtil.Find(mMenurole, "role_right")).onClick = Right;
        UIEventListener.Get(wlUtil.Find(mMenurole, "chase_btn")).onClick = OpenChest;
        UIEventListener.Get(mCampaignBtn).onClick = OpenActive;
        UIEventListener.Get(wlUtil.Find(mMenurole, "friend2")).onClick = OpenActive2;
        UIEventListener.Get(wlUtil.Find(mMenurole, "friend3")).onClick = OpenActive3;
        mBtnEfc.transform.parent = wlUtil.Find(mMenurole, "friend3").transform;
        mDailyBtn = wlUtil.Find(mMenurole, "dailytask");
        UIEventListener.Get(mDailyBtn).onClick = OpenDailyTask;

        // The five stage slot buttons map to ChangeRole0 to ChangeRole4, and btn_main plays a
        // random action on the centre character.
        UIEventListener.Get(wlUtil.Find(mMenurole, "btn_0")).onClick = ChangeRole0;
        UIEventListener.Get(wlUtil.Find(mMenurole, "btn_1")).onClick = ChangeRole1;
        UIEventListener.Get(wlUtil.Find(mMenurole, "btn_2")).onClick = ChangeRole2;
        UIEventListener.Get(wlUtil.Find(mMenurole, "btn_3")).onClick = ChangeRole3;
        UIEventListener.Get(wlUtil.Find(mMenurole, "btn_4")).onClick = ChangeRole4;
        UIEventListener.Get(wlUtil.Find(mMenurole, "btn_main")).onClick = ChangeAct;

        mCameraRoleStage = GameObject.Find("Camera_RoleStage");


        mChestScene = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/Roulette/sub_bg");
        mActiveScene = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/active_scene");

        mBtnLeft = wlUtil.Find(mMenurole, "role_left");
        mBtnRight = wlUtil.Find(mMenurole, "role_right");

        mRoleTexture = wlUtil.Find(mMenurole, "role_Texture").GetComponent<UITexture>();

        mMainCam = Camera.main.gameObject;
        // The role stage camera renders into a texture, and the menu's role_Texture shows that
        // texture. This is how the 3D character appears inside the UI.
        mRolecam = wlUtil.Find(Camera.main.gameObject, "Camera_RoleStage").GetComponent<Camera>();
        mRoleTexture.mainTexture = mRolecam.targetTexture;

        mMaxScore = wlNumber.CreateFromUISprite(wlUtil.Find(mMenurole, "max_scored/max_score").GetComponent<UISprite>());

        mInfoBox = wlUtil.Find(mMenurole, "background");
        mInfoPos = mInfoBox.transform.position;

        UIEventListener.Get(mCashBtn).onClick = ShopPress;
        UIEventListener.Get(mCoinBtn).onClick = ShopPress;
        mMenuShop = wlUtil.Find(UIManager.Instance.UIRoot, "menus/menushop");

        mClones = new List<GameObject>();
        mRoleLevelUp = wlUtil.Find(UIManager.Instance.UIRoot, "rolelevelup");
        mOneClickBtn = wlUtil.Find(mRoleLevelUp, "oneBtn");
        wlUtil.Find(mRoleLevelUp, "oneBtn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_yjmj");
        mOneClickBtn.SetActive(true);
        UIEventListener.Get(mOneClickBtn).onClick = OneClickUpAll;
        mGemRed = wlUtil.Find(mRoleLevelUp, "jewelry/red_num").GetComponent<UILabel>();
        mGemBlue = wlUtil.Find(mRoleLevelUp, "jewelry/blue_num").GetComponent<UILabel>();
        mGemGreen = wlUtil.Find(mRoleLevelUp, "jewelry/green_num").GetComponent<UILabel>();
        mRoleLevelUpTexture = wlUtil.Find(mRoleLevelUp, "role_Texture").GetComponent<UITexture>();
        mRoleBox = wlUtil.Find(mRoleLevelUp, "box_0");
        wlUtil.Find(mRoleLevelUp, "box_0/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dj");
        mSkillBox = wlUtil.Find(mRoleLevelUp, "box_1");
        mRoleNameScript = wlUtil.Find(mRoleBox, "rolename").GetComponent<UILabel>();

        mRoleBeforeMax = wlUtil.Find(mRoleBox, "before_max");
        mRoleInMax = wlUtil.Find(mRoleBox, "in_max");

        wlUtil.Find(mRoleBox, "in_max/cur_energy").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dqtl");
        mSkillBeforeMax = wlUtil.Find(mSkillBox, "before_max");
        wlUtil.Find(mRoleBox, "before_max/cur_energy").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dqtl");
        wlUtil.Find(mRoleBox, "before_max/nextLV").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_xydj");
        mSkillInMax = wlUtil.Find(mSkillBox, "in_max");
        wlUtil.Find(mSkillBox, "in_max/cur_lv").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dqdj");
        wlUtil.Find(mSkillBox, "in_max/ability").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_nl");
        mNowSkillNameScript = wlUtil.Find(mSkillBeforeMax, "timejiasu_0").GetComponent<UILabel>();
        mNextSkillNameScript = wlUtil.Find(mSkillBeforeMax, "timejiasu_1").GetComponent<UILabel>();
        mMaxSkillNameScript = wlUtil.Find(mSkillInMax, "timejiasu").GetComponent<UILabel>();
        mRoleUpIcon = wlUtil.Find(mRoleBeforeMax, "coin_pic").GetComponent<UISprite>();

        mRoleLevelScript = wlUtil.Find(mRoleBox, "lb_roleLV").GetComponent<UILabel>();

        mSkillNowDesc = wlUtil.Find(mSkillBeforeMax, "ability_desc0").GetComponent<UILabel>();
        mSkillNextDesc = wlUtil.Find(mSkillBeforeMax, "ability_desc1").GetComponent<UILabel>();
        mRoleNowHpScript = wlUtil.Find(mRoleBox, "cur_energy_num").GetComponent<UILabel>();
        mRoleNextHpScript = wlUtil.Find(mRoleBeforeMax, "nextLV_num").GetComponent<UILabel>();

        mRoleUpCashScript = wlNumber.CreateFromUISprite(wlUtil.Find(mRoleBeforeMax, "cash_money_num").GetComponent<UISprite>());
        mRoleUpCoinScript = wlNumber.CreateFromUISprite(wlUtil.Find(mRoleBeforeMax, "coin_money_num").GetComponent<UISprite>());

        mSkillMaxLevelScript = wlUtil.Find(mSkillBeforeMax, "fullLV_num").GetComponent<UILabel>();
        mSkillNextLevelScript = wlUtil.Find(mSkillBeforeMax, "next_lv_num").GetComponent<UILabel>();
        mSkillNowLevelScript = wlUtil.Find(mSkillBeforeMax, "cur_lv_num").GetComponent<UILabel>();

        mSkillUpCashScript = wlNumber.CreateFromUISprite(wlUtil.Find(mSkillBeforeMax, "cash_money_num").GetComponent<UISprite>());
        mSkillUpCoinScript = wlNumber.CreateFromUISprite(wlUtil.Find(mSkillBeforeMax, "coin_money_num").GetComponent<UISprite>());

        mSkillMaxDesc = wlUtil.Find(mSkillInMax, "ability_desc").GetComponent<UILabel>();
        mSkillNowLevelInMaxScript = wlUtil.Find(mSkillInMax, "cur_lv_num").GetComponent<UILabel>();

        wlUtil.Find(mSkillBeforeMax, "cur_lv").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dqdj");
        wlUtil.Find(mSkillBeforeMax, "fullLV").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_mj");
        wlUtil.Find(mSkillBeforeMax, "ability0").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_nl");
        wlUtil.Find(mSkillBeforeMax, "ability1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_nl");
        wlUtil.Find(mSkillBeforeMax, "next_lv").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_xgdj");
        mSkillUpIcon = wlUtil.Find(mSkillBeforeMax, "coin_pic").GetComponent<UISprite>();

        // The upgrade panel shows whatever the main camera renders into. RoleLevelUp disables the
        // role stage camera while this panel is up.
        mRoleLevelUpTexture.mainTexture = Camera.main.targetTexture;

        mRoleLevelBtn = wlUtil.Find(mRoleBeforeMax, "LVup_btn");
        wlUtil.Find(mRoleBeforeMax, "LVup_btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sj");
        wlUtil.Find(mRoleBeforeMax, "LVup_btn/Label/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sj");

        wlUtil.Find(mSkillBeforeMax, "LVup_btn/Label").transform.localScale = Vector3.one;
        mSkillLevelBtn = wlUtil.Find(mSkillBeforeMax, "LVup_btn");
        wlUtil.Find(mSkillBeforeMax, "LVup_btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sj");
        wlUtil.Find(mSkillBeforeMax, "LVup_btn/Label/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sj");
        mRoleLevelBackBtn = wlUtil.Find(mRoleLevelUp, "back_btn");

        UIEventListener.Get(mRoleLevelBackBtn).onClick = Back;
        UIEventListener.Get(mRoleLevelBtn).onClick = RoleLevel;
        UIEventListener.Get(mSkillLevelBtn).onClick = SkillLevel;

        mCashToggle = wlUtil.Find(mMenuShop, "btn_cash").GetComponent<UIToggle>();
        mCoinToggle = wlUtil.Find(mMenuShop, "btn_coin").GetComponent<UIToggle>();
        mShopCoin = wlUtil.Find(mMenuShop, "shop_coin");
        mShopCash = wlUtil.Find(mMenuShop, "shop_cash");
        mShopItem = wlUtil.Find(mMenuShop, "shop_item");
        mShopVip = wlUtil.Find(mMenuShop, "shop_VIP");
        mShopBG = wlUtil.Find(mMenuShop, "background");
        mBtnSpace = wlUtil.Find(mMenuShop, "btn_space");

        UIEventListener.Get(wlUtil.Find(mMenuShop, "continue")).onClick = Continue;
        wlUtil.Find(mMenuShop, "continue/lb333").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jxyx");

        // The cached level and exp are seeded from User, so Update's change check compares against
        // current values from the start.
        int level = User.Instance.GetLevel();
        mOldlevel = level;
        int exp = User.Instance.GetExp();
        float fExp = User.Instance.GetExp() * 1.0f / DataManager.Instance.exps.Get(level).exp;
        mOldExp = exp;

        GameObject _findbtn = wlUtil.Find(mMenurole, "find_btn");
        _findbtn.SetActive(false);
        mRoleName = wlUtil.Find(mMenurole, "background/box/rolename").GetComponent<UILabel>();
        mRoleDesc = wlUtil.Find(mMenurole, "background/box/lb034").GetComponent<UILabel>();
        mRoleEnergy = wlNumber.CreateFromUISprite(wlUtil.Find(UIManager.Instance.mAddEnergy, "rest_energy").GetComponent<UISprite>());
        mRoleLevel = wlUtil.Find(mMenurole, "background/box/levels").GetComponent<UILabel>();
        wlUtil.Find(mMenurole, "background/box/dengji").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dj");

        mRoleLockBox = wlUtil.Find(mInfoBox, "role_lock_box");
        mLockIcon = wlUtil.Find(mRoleLockBox, "lock_icon").GetComponent<UISprite>();
        mLockNum = wlUtil.Find(mRoleLockBox, "num").GetComponent<UILabel>();
        mLock = wlUtil.Find(mMenurole, "lock");
        mShowTrialTime = wlUtil.Find(mMenurole, "background/box/lb_showtrialtime").GetComponent<UILabel>();

        // RoleStage receives the same prototype array that ShowRole clones from, so stage slot
        // indexes and mChars indexes line up.
        mRoleStage = FindObjectOfType<RoleStage>();
        mChars = Player.Instance.mChars;
        mRoleStage.SetCharProtos(mChars);

        mRoleDownToggle = wlUtil.Find(UIManager.Instance.mMainMenuBtn, "role_down_but").GetComponent<UIToggle>();

        // When the role tab turns on, the handler enables the main camera and swipes, limits
        // culling to the "player" layer and pulses the upgrade button unless curLevel is above
        // MAX_LEVEL. When it turns off, the handler disables the camera and swipes and switches
        // culling to the "nothing" layer. It also stops the slide tweens and snaps the panels to
        // their saved positions, so a half-finished slide leaves nothing offset.
        EventDelegate.Add(mRoleDownToggle.onChange, () =>
        {
            if (mRoleDownToggle.value)
            {
                mMainCam.SetActive(true);
                mIsSlide1 = true;
                mIsSlide2 = true;
                mCamPlayer.cullingMask = 1 << LayerMask.NameToLayer("player");
                AudioController.Play("button");
                User.Instance._CompareTanhaoDic();
                if (curLevel <= DataCharacters.MAX_LEVEL)
                {
                    PlayLevelUpBtnEfc();
                }
                else
                {
                    mRoleUpBtn.transform.localScale = Vector3.one;
                }
            }
            else
            {
                mMainCam.SetActive(false);
                mIsSlide1 = false;
                mIsSlide2 = false;
                mCamPlayer.cullingMask = 1 << LayerMask.NameToLayer("nothing");
                iTween.Stop(mInfoBox);
                iTween.Stop(mRoleUpBtn);
                mInfoBox.transform.position = mInfoPos;
                mRoleUpBtn.transform.position = mRoleUpBtnPos;
                mPreciousBtn.transform.position = mFindBtnPos;
                HideUpEffects();
            }
        });

        mCamera = FindObjectOfType<CameraController>();

        mMoving = false;
    }
    public void MoreGame(GameObject btn)
    {
        // The 3-second throttle uses realtimeSinceStartup, which is not affected by timeScale. The
        // click calls the Android activity method "MoreGame" with an empty argument. The using
        // blocks dispose both JNI handles afterwards.
        if (Time.realtimeSinceStartup - mLastMoreGameClickTime < 3) return;

        AudioController.Play("button");
        mLastMoreGameClickTime = Time.realtimeSinceStartup;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("MoreGame",string.Empty);
            }
        }

    }
    private void OpenCustomService(GameObject btn)
    {
        // The input is reset to the prompt text on every open. Listeners are assigned with =, so
        // reopening replaces them rather than stacking them.
        mCustomServiceinput.value = Localization.Get("lbl_ngui_qzcsr");
        mCustomServiceScene.SetActive(true);
        iTween.ScaleFrom(mCustomServiceSubScene, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        mIsSlide1 = false;
        UIEventListener.Get(wlUtil.Find(mCustomServiceScene,"bg_root/close_item")).onClick = CloseCustomService;
        UIEventListener.Get(wlUtil.Find(mCustomServiceSubScene, "background/box2/sendBtn")).onClick = SendFeedback;
        wlUtil.Find(mCustomServiceSubScene, "background/box2/sendBtn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_fs");
        wlUtil.Find(mCustomServiceSubScene, "background/box1/title").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gfwykf");
        wlUtil.Find(mCustomServiceSubScene, "background/box2/title").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jyfk");
        wlUtil.Find(mCustomServiceSubScene, "background/box2/inputBox/campDetail/input_here").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qzcsr");
        wlUtil.Find(mCustomServiceScene, "bg_root/close_item/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gb");
    }

    private void SendFeedback(GameObject btn)
    {
        // Text of 15 or more characters is sent to the server as action 20034, with
        // AfterSendFeedback as the reply handler. Shorter text is sent only if
        // CheckCustmServcValue accepts it; anything else shows the too-short message.
        if(mCustomServiceinput.value.Length >= 15 || CheckCustmServcValue())
        {
            ActionParam _actionparam = new ActionParam();
            _actionparam["Content"] = mCustomServiceinput.value;
            UIManager.Instance.ShowLoading();
            Net.Instance.Send(20034, AfterSendFeedback, _actionparam,true);
        }else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_zsbnsy"));
        }

    }

    private bool CheckCustmServcValue()
    {
        // Accepts either exact phrase, or text exactly 8 characters long whose wlUtil.ToInt value
        // is non-zero. For example, "12345678" passes, while "00000000" converts to 0 and fails.
        if(mCustomServiceinput.value.CompareTo("恢复！") == 0|| mCustomServiceinput.value.CompareTo("recover!") == 0)
        {
            return true;
        }

        if(mCustomServiceinput.value.Length == 8)
        {
            if(wlUtil.ToInt(mCustomServiceinput.value) != 0)
            {
                return true;
            }
        }

        return false;
    }

    private void AfterSendFeedback(ActionResult actionresult)
    {
        UIManager.Instance.HideLoading();
        if (actionresult != null)
        {
            // A result of 0 counts as success and puts the placeholder back in the input. A
            // non-zero result or no response at all shows the same network-problem message.
            int result = actionresult.Get<int>("result");
            if (result == 0)
            {
                UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_fscg"));
                mCustomServiceinput.value = "请在此输入...";
            }
            else
            {
                UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
            }
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
        }
    }
    private void CloseCustomService(GameObject btn)
    {
        // The panel shrinks to zero in 0.3 s. iTween then calls AfterCloseCustomService by name on
        // this GameObject.
        iTween.ScaleTo(mCustomServiceSubScene, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "AfterCloseCustomService", "oncompletetarget", gameObject));
    }
    private void AfterCloseCustomService()
    {
        mCustomServiceScene.SetActive(false);
        // The sub-panel scale is restored to one, so the next ScaleFrom in OpenCustomService grows
        // it to full size. Swipe gate 1 reopens at the same time.
        mCustomServiceSubScene.transform.localScale = Vector3.one;
        mIsSlide1 = true;
    }
    public void ShowAchieveNum()
    {
    	// The count of finished but unclaimed trophies drives marker slot 4. Any count above zero
    	// shows the dot with that number.
    	int _im = UIManager.Instance.mTrophySceneScript.RetCurTrophyFinished();
        if (_im > 0)
        {
            mTanhao[4].SetActive(true);
            mRewardNum[0].text = _im.ToString();
        }
        else
        {
            mTanhao[4].SetActive(false);
        }
    }

    public void PlayLevelUpBtnEfc()
    {
        // The scale is reset before the ping-pong starts, so the pulse always runs between 1 and
        // 0.9 instead of drifting from a half-scaled state.
        mRoleUpBtn.transform.localScale = Vector3.one;
        iTween.ScaleTo(mRoleUpBtn, iTween.Hash("x", 0.9f, "y", 0.9f, "time", 0.8f, "easetype", iTween.EaseType.easeInOutQuad, "loopType", "pingPong"));
    }

    public void SetControllerRect(Rect rect){
        mController.SetRect(rect);
    }

    /*******************************
    一键满级()
    *[流程]
    *1.创建弹框
    *2.回调
    ********************************/
    private void OneClickUpAll(GameObject btn)
    {
        // Opens the payment flow for the one-step max level. The upgrade itself happens in
        // OneClickCallBack only when the payment succeeds.
        UIManager.Instance.ChargeMoney(CommonType.PayType.ONE_UP_ALL, OneClickCallBack);
    }

    private void OneClickCallBack(bool result, CommonType.PayType iap_id = CommonType.PayType.PAY_NULL, object param1 = null, object param2 = null)
    {
        UIManager.Instance.HideLoading();
        if (result)
        {
            // On success the current role goes straight to its table max_level. The effect is kept
            // in mClones so Back or a role change can hide it before its 3-second destroy. Save
            // persists the new level.
            int _maxlevel = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).max_level;

            User.Instance.SetRoleLevel(mPlayer.mCurRoleId, _maxlevel);

            GameObject _lvcloneEffect = Instantiate(UIManager.Instance.mEffectLevelUp, mPlayer.transform.position + new Vector3(-0.9588217f, -0.4532214f, 5.168774f), Quaternion.identity) as GameObject;
            mClones.Add(_lvcloneEffect);
            Destroy(_lvcloneEffect, 3f);
            UpdateRoleLevelUpScene();
            UIManager.Instance.AnimDigit(mRoleNowHpScript.gameObject);
            UIManager.Instance.AnimDigit(mRoleLevelScript.gameObject);
            User.Instance.Save();
        }
    }

    /*******************************
    任务教学提示()
    ********************************/
    public void ShowTaskTeach()
    {
        // A step machine keyed by mTaskStep. Each case places the hint box with SetTeachBox and
        // passes the one control the player should press to ExecuteButtonByRay, with
        // TaskIntroDisappear as the follow-up. This method does not advance the step itself.
        switch (mTaskStep)
        {
            case 0:
                {
                    //判断是否在主界面
                    if (UIManager.Instance.mMainMenuScript.mMenuShop.activeSelf)           //商城界面
                    {
                        UIManager.Instance.SetTeachBox(0, 276, 128, 193, 76, new Vector3(-110, -467, 0), new Vector3(-262, -631, 0), UIManager.EN_ORIENTATION.LeftDown, "每日任务已完成，点击返回主界面");
                        AddTeachEffect();
                        UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mMainMenuScript.mRoleDownToggle.gameObject, UIManager.Instance.TaskIntroDisappear);
                    }
                    else if (UIManager.Instance.mMainMenuScript.mRoleLevelUp.activeSelf)   //角色升级界面
                    {
                        //提示
                        UIManager.Instance.SetTeachBox(-20, 250, 128, 200, 76, new Vector3(-106, -461, 0), new Vector3(-195, -605, 0), UIManager.EN_ORIENTATION.LeftDown, "每日任务已完成，点击返回主界面");
                        AddTeachEffect();
                        UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mMainMenuScript.mRoleLevelBackBtn, UIManager.Instance.TaskIntroDisappear);
                    }
                    else if(UIManager.Instance.mFriendMainScene.activeSelf)            //好友界面
                    {
                        UIManager.Instance.SetTeachBox(0, 276, 128, 193, 76, new Vector3(-110, -467, 0), new Vector3(-262, -631, 0), UIManager.EN_ORIENTATION.LeftDown, "每日任务已完成，点击返回主界面");
                        AddTeachEffect();
                        UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mMainMenuScript.mRoleDownToggle.gameObject, UIManager.Instance.TaskIntroDisappear);  
                    }
                    else                                                                  //主界面
                    {

                        UIManager.Instance.SetTeachBox(-15, 319, 128, 262, 76, new Vector3(-82, 340, 0), new Vector3(-223, 170, 0), UIManager.EN_ORIENTATION.LeftDown, "完成任务领取大量资源");
                        AddTeachEffect();
                        UIManager.Instance.ExecuteButtonByRay(wlUtil.Find(mMenurole, "dailytask"), UIManager.Instance.TaskIntroDisappear);
                    }
                    break;
                }
            case 1:
                {
                    Vector3 _offset1Position = Vector3.zero;
                    Vector3 _offset2Position = Vector3.zero;
                    TaskManager.PlayerTask[] _curalldailytask = User.Instance.GetCurrentAllDailyTask();
                    int _inum = 0;
                    // The box is placed on the first of the three daily tasks that is Finished.
                    // For example, states [Unfinished, Finished, Finished] stop at 1, which gives
                    // offsets (61,189) and (277,45) and targets mRewardBtn[1].
                    for (; _inum < 3; ++_inum)
                    {
                        if (_curalldailytask[_inum].state == CommonType.TaskState.Finished)
                        {
                            if (_inum == 0)
                            {
                                _offset1Position = new Vector3(61, 382, 0);
                                _offset2Position = new Vector3(277, 236, 0);
                            }
                            else if (_inum == 1)
                            {
                                _offset1Position = new Vector3(61, 189, 0);
                                _offset2Position = new Vector3(277, 45, 0);
                            }
                            else
                            {
                                _offset1Position = new Vector3(61, -8, 0);
                                _offset2Position = new Vector3(277, -150, 0);
                            }
                            break;
                        }
                    }
                    UIManager.Instance.SetTeachBox(2, 280, 140, 200, 50, _offset1Position, _offset2Position, UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_wcmrrw"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mDailyTaskSceneScript.mRewardBtn[_inum].gameObject, UIManager.Instance.TaskIntroDisappear);
                    break;
                }
            case 2:
                {
                    UIManager.Instance.SetTeachBox(15, 200, 128, 130, 30, new Vector3(-157, -192, 0), new Vector3(40, -351, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_djqr"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mTaskOpCheSceneScript.mButtn.gameObject, UIManager.Instance.TaskIntroDisappear);
                    break;
                }
            case 3:
                {
                    UIManager.Instance.SetTeachBox(-7, 320, 150, 250, 100, new Vector3(177, -287, 0), new Vector3(41, -481, 0), UIManager.EN_ORIENTATION.LeftDown, Localization.Get("lbl_ngui_jcwcmr"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mDailyTaskSceneScript.mCloseBtn, UIManager.Instance.TaskIntroDisappear);
                    break;
                }
            case 4:
                {
                    // The last task step records task tutorial state 2 and saves. After that, Show
                    // no longer calls ShowTaskTeach.
                    User.Instance.SetTaskTutorial(2);
                    User.Instance.Save();
                    break;
                }
        }
    }

    /*******************************
    教学提示()
    ********************************/
    public void ShowTeach()
    {
        Debug.Log(mTeachStep);
        // A step machine keyed by mTeachStep, covering steps 0 to 25. Each step positions the
        // hint, restarts the pointing hand with AddTeachEffect and targets a button or stage
        // object. Steps 3 to 6 pass null as the target.
        switch (mTeachStep)
        {
            case 0:
                {
                    UIManager.Instance.mIntroTxt.text = Localization.Get("lbl_ngui_jdms");
                    break;
                }
            case 1:
                {
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mStartBtn, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 2:
                {
                    AddTeachEffect();
                    UIManager.Instance.SetTeachBox(8, 200, 130, 120, 30, new Vector3(87, -130, 0), new Vector3(245, -264, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_xzgk"));
                    UIManager.Instance.ExecuteGameObjectByRay(wlUtil.Find(StageManager.Instance.GetCurWorld(1), "stage1"), UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 3:
                {
                    AddTeachEffect();
                    UIManager.Instance.SetTeachBox(0, 244, 130, 173, 143, new Vector3(-242, 338, 0), new Vector3(-81, 194, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_mygkdxy"));
                    UIManager.Instance.ExecuteGameObjectByRay(null, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 4:
                {
                    AddTeachEffect();
                    UIManager.Instance.SetTeachBox(0, 344, 157, 268, 120, new Vector3(-132, 241, 0), new Vector3(65, 97, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_rwfsjd"));
                    UIManager.Instance.ExecuteGameObjectByRay(null, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 5:
                {
                    AddTeachEffect();
                    UIManager.Instance.SetTeachBox(8, 340, 130, 287, 50, new Vector3(-90, 303, 0), new Vector3(130, 137, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_myjdxysm"));
                    UIManager.Instance.ExecuteGameObjectByRay(null, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 6:
                {
                    AddTeachEffect();
                    UIManager.Instance.SetTeachBox(8, 300, 130, 222, 100, new Vector3(-160, 62, 0), new Vector3(58, -80, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_zygdcjdt"));
                    UIManager.Instance.ExecuteGameObjectByRay(null, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 7:
                {
                    AddTeachEffect();
                    UIManager.Instance.SetTeachBox(5, 303, 133, 260, 30, new Vector3(-177, -342, 0), new Vector3(48, -511, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_wmksxdltb"));
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mGameStageScript.mBegin, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 8:
                {
                    //关卡详情数据界面里面
                    if (UIManager.Instance.mGameStageScene.activeSelf == true)           
                    {
                        UIManager.Instance.SetTeachBox(-25, 211, 130, 159, 46, new Vector3(-104, -445, 0), new Vector3(-198, -598, 0), UIManager.EN_ORIENTATION.LeftDown, Localization.Get("lbl_ngui_fhzjm"));
                        AddTeachEffect();
                        UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mGameStageScript.mBack, UIManager.Instance.IntroduceDisappear);
                    }
                    else          //主界面
                    {
                        UIManager.Instance.SetTeachBox(8, 200, 130, 120, 30, new Vector3(-26, -464, 0), new Vector3(102, -630, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_lqjl"));
                        AddTeachEffect();
                        UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mTrophySceneScript.mTrophyBtn.gameObject, UIManager.Instance.IntroduceDisappear);
                    }
                    break;
                }
            case 9:
                {
                    UIManager.Instance.SetTeachBox(7, 350, 150, 260, 100, new Vector3(15, 345, 0), new Vector3(280, 239, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_wcxycj"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mTrophySceneScript.mBtns[0], UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 10:
                {
                    UIManager.Instance.SetTeachBox(7, 200, 130, 120, 100, new Vector3(-153, -187, 0), new Vector3(48, -351, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_djqr"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mTaskOpCheSceneScript.mButtn.gameObject, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 11:
                {
                    UIManager.Instance.SetTeachBox(-15, 220, 120, 160, 30, new Vector3(-180, -476, 0), new Vector3(-264, -626, 0), UIManager.EN_ORIENTATION.LeftDown, Localization.Get("lbl_ngui_fhjsjm"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mRoleDownToggle.gameObject, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 12:
                {
                    UIManager.Instance.SetTeachBox(2, 220, 120, 150, 60, new Vector3(-140, -283, 0), new Vector3(34, -452, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_sjjstz"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mRoleUpBtn, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 13:
                {
                    UIManager.Instance.SetTeachBox(0, 280, 150, 200, 90, new Vector3(-56, 208, 0), new Vector3(185, 45, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_yjbhzs"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mRoleLevelBtn, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 14:
                {
                    UIManager.Instance.SetTeachBox(-10, 170, 110, 110, 40, new Vector3(-136, -450, 0), new Vector3(-192, -610, 0), UIManager.EN_ORIENTATION.LeftDown, Localization.Get("lbl_ngui_djfh"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mRoleLevelBackBtn, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 15:
                {
                    UIManager.Instance.SetTeachBox(-15, 280, 130, 195, 70, new Vector3(-97, -276, 0), new Vector3(-218, -444, 0), UIManager.EN_ORIENTATION.LeftDown, Localization.Get("lbl_ngui_xbmsky"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mPreciousBtn, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 16:
                {
                    UIManager.Instance.SetTeachBox(-2, 200, 130, 100, 30, new Vector3(-26, -464, 0), new Vector3(102, -630, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_lqjl"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mTrophySceneScript.mTrophyBtn.gameObject, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 17:
                {
                    UIManager.Instance.SetTeachBox(0, 250, 120, 150, 50, new Vector3(27, 148, 0), new Vector3(276, 58, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_lqsjbs"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mTrophySceneScript.mBtns[1], UIManager.Instance.IntroduceDisappear); 
                    break;
                }
            case 18:
                {
                    UIManager.Instance.SetTeachBox(7, 200, 130, 120, 100, new Vector3(-153, -187, 0), new Vector3(48, -351, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_djqr"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mTaskOpCheSceneScript.mButtn.gameObject, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 19:
                {
                    //返回主界面
                    UIManager.Instance.SetTeachBox(-15, 220, 120, 170, 30, new Vector3(-180, -476, 0), new Vector3(-264, -626, 0), UIManager.EN_ORIENTATION.LeftDown, Localization.Get("lbl_ngui_fhjsjm"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mRoleDownToggle.gameObject, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 20:
                {
                    UIManager.Instance.SetTeachBox(0, 220, 120, 150, 60, new Vector3(-140, -283, 0), new Vector3(34, -452, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_sjjnjq"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mRoleUpBtn, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 21:
                {
                    UIManager.Instance.SetTeachBox(8, 200, 120, 120, 40, new Vector3(61, -324, 0), new Vector3(256, -461, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_djsj"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mSkillLevelBtn, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 22:
                {
                    UIManager.Instance.SetTeachBox(-8, 170, 110, 110, 40, new Vector3(-136, -450, 0), new Vector3(-192, -610, 0), UIManager.EN_ORIENTATION.LeftDown, Localization.Get("lbl_ngui_djfh"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mRoleLevelBackBtn, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 23:
                {
                    UIManager.Instance.SetTeachBox(13, 200, 130, 120, 30, new Vector3(86, -464, 0), new Vector3(221, -630, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_ckpm"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(UIManager.Instance.mRankSceneScript.mFriendBtn.gameObject, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 24:
                {
                    UIManager.Instance.SetTeachBox(0, 300, 130, 200, 75, new Vector3(-83, 489, 0), new Vector3(-264, -630, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_zlkkjfs"));
                    AddTeachEffect();
                    UIManager.Instance.ExecuteButtonByRay(mRoleDownToggle.gameObject, UIManager.Instance.IntroduceDisappear);
                    break;
                }
            case 25:
                {
                    // The final step grants the tutorial reward through AddChargeGift, then marks
                    // the tutorial finished, resets the step to 0 and saves. Show then runs the
                    // task tutorial or the ad check instead.
                    UIManager.Instance.mChargeGiftScript.AddChargeGift(CommonType.TitleType.RECIEVE, Localization.Get("lbl_ngui_wcjx"), 2, 0, 10);
                    User.Instance.SetTutorial(1);
                    User.Instance.SetTeachStep(0);
                    User.Instance.Save();
                    break;
                }
        }
    }

    public void TeachConfirm(GameObject btn)
    {
        AudioController.Play("button");
        UIManager.Instance.AnimDisappear(mTeachBox, mTeachGuide);
        AddTeachEffect();
        // The step is written both to User and to mTeachStep, so this skips step 0's text and
        // points straight at the start button, as step 1 does.
        User.Instance.SetTeachStep(1);
        User.Instance.Save();
        mTeachStep = 1;
        UIManager.Instance.ExecuteButtonByRay(mStartBtn, UIManager.Instance.IntroduceDisappear);
        DCEvent.onEvent("进入教学");
    }

    public void AddTeachEffect()
    {
        UIManager.Instance.mIntroHand.transform.localScale = Vector3.one;
        UIManager.Instance.mIntroduce.SetActive(true);
        // A hand that already has an iTween component gets it re-enabled rather than gaining a
        // second looping scale tween. The alpha is forced to 0 and faded to 1 over a second, so
        // the hand fades in on every call.
        if (UIManager.Instance.mIntroHand.GetComponent<iTween>() == null)
        {
            iTween.ScaleTo(UIManager.Instance.mIntroHand.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.3f, "loopType", "pingPong"));
        }
        else
        {
            UIManager.Instance.mIntroHand.GetComponent<iTween>().enabled = true;
        }
        UIManager.Instance.mIntroHand.alpha = 0;
        TweenAlpha.Begin(UIManager.Instance.mIntroHand.gameObject, 1f, 1);
        UIManager.Instance.AnimPopUp(UIManager.Instance.mIntroBox.gameObject, 0.4f);
    }

    public void TeachCancel(GameObject btn)
    {
        AudioController.Play("button");
        UIManager.Instance.AnimDisappear(mTeachBox, mTeachGuide);
        // Declining the tutorial marks the main tutorial and the boss tutorial as done and sets
        // the task tutorial to its finished value 2, so none of the three prompts appear again.
        User.Instance.SetTutorial(1);
        mPlayer.mTutorial = 1;
        User.Instance.SetBossTutorial(1);
        User.Instance.SetTaskTutorial(2);
        User.Instance.Save();
        DCEvent.onEvent("未进入教学");
    }

    public void Continue(GameObject btn)
    {
        AudioController.Play("button");
        mMenuShop.SetActive(false);
        UIManager.Instance.mGameMain.SetActive(true);
        Player.Instance.Resume();
        UIManager.Instance.mGameMainScript.UpdateAll();
        UIManager.Instance.mMainMenu.SetActive(false);
        UIManager.Instance.mMainMenuBtn.SetActive(true);
        mShopBG.SetActive(false);
        mBtnSpace.SetActive(false);
        // Returning from the shop during a run turns the boss camera back on. Inside a stage this
        // is skipped when the stage task type is 33.
        if (Player.Instance.mBoss != null)
        {
            if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
            {
                if (StageManager.Instance.GetTaskType() != 33)
                {
                    mPlayer.mBoss.mCamera.SetActive(true);
                }
            }
            else
            {
                mPlayer.mBoss.mCamera.SetActive(true);
            }
        }
    }

    public void PressBackMainMenu(GameObject btn)
    {
        // Ends a run and returns to the menu. The order is: camera to RoleShow, mini-game and
        // skill collider removed, music resumed, equipment and speed cleared, tweens stopped, then
        // the menu UI shown.
        mPlayer.mCamera.SetState(CameraController.CameraState.RoleShow);
        if (GameManager.Instance.IsInMiniGame())
        {
            GameManager.Instance.DestroyMiniGame();
        }
        if (mPlayer.mSkillCollider != null)
        {
            Destroy(mPlayer.mSkillCollider);
        }
        AudioController.UnpauseMusic(0.5f);
        if (UIManager.Instance.mGameMainScript.mBossAppear.activeSelf)
        {
            UIManager.Instance.mGameMainScript.DestroyBossAppearItween();
        }
        mPlayer.UnEquipAll();
        mPlayer.MAddSpeed = 0;
        UIManager.Instance.mGameMainScript.HideHpEffect();
        UIManager.Instance.mGameMainScript.BossAppearInit();
        wlUtil.WhenStopItween();
        wlUtil.StopItween();
        AudioController.Play("button");
        if (UIManager.Instance.mGameMainScript.mTips.gameObject.activeSelf)
        {
            UIManager.Instance.mGameMainScript.mTips.gameObject.SetActive(false);
        }
        if (UIManager.Instance.mGameMainScript.mRoleSkillEffect.activeSelf)
        {
            UIManager.Instance.mGameMainScript.mRoleSkillEffect.SetActive(false);
        }
        UIManager.Instance.mMainMenu.SetActive(false);
        UIManager.Instance.mPauseScene.SetActive(false);
        UIManager.Instance.mMainMenuBtn.SetActive(true);
        UIManager.Instance.mMainMenus.SetActive(true);

        // The camera and the player are put back under mArale, and timeScale is reset to 1, so a
        // slow-motion effect cannot carry over to the menu.
        if (mPlayer.mCamera.mTransform.parent != mPlayer.mArale)
        {
            mPlayer.mCamera.mTransform.parent = mPlayer.mArale;
        }
        if (mPlayer.transform.parent != mPlayer.mArale)
        {
            mPlayer.transform.parent = mPlayer.mArale;
        }
        if (mPlayer.mDragonFire != null)
        {
            Destroy(mPlayer.mDragonFire);
        }
        if (Time.timeScale != 1f)
        {
            Time.timeScale = 1f;
        }
        // Boss cleanup depends on the boss name. "superman" clears its warnings, while "robot"
        // clears shadows immediately and hides the electrode slot. Then the boss is destroyed, its
        // camera hidden and the reference cleared.
        if (mPlayer.mBoss != null)
        {
            if (mPlayer.mBoss.mBossName == "superman")
            {
                mPlayer.mBoss.GetBossField().GetComponent<BossField>().WarnClear();
            }
            else if (mPlayer.mBoss.mBossName == "robot")
            {
                mPlayer.mBoss.GetBossField().GetComponent<BossField>().ShadowClear(0.0f);
                if (UIManager.Instance.mGameMainScript.mRobotElectrodeSlot.activeSelf)
                {
                    UIManager.Instance.mGameMainScript.mRobotElectrodeSlot.SetActive(false);
                }
            }
            mPlayer.mBoss.Destroy();
            if (mPlayer.mBoss.mCamera.activeSelf)
            {
                mPlayer.mBoss.mCamera.SetActive(false);
            }
            UIManager.Instance.mGameMainScript.OnBackMain();
            UIManager.Instance.mGameMainScript.mBossSpace.SetActive(false);
            mPlayer.mBoss = null;
        }
        // A non-zero blur time means the screen blur is active. The effect, its timer and its flag
        // are all reset here.
        if (mPlayer.mScreenFuzzyTime != 0)
        {
            mPlayer.mCamera.mScreenEffect.enabled = false;
            mPlayer.mScreenFuzzyTime = 0;
            Destroy(mPlayer.mScreenFuzzyEffect);
            mPlayer.mAreadyFuzzy = false;
        }
        // The player is put into the Dead state before ShowGameResult, so the result screen treats
        // the exit like the end of the run.
        mPlayer.SetState(Player.RoleState.Dead);
        UIManager.Instance.ShowGameResult();
    }

    public void ShopPress(GameObject btn)
    {
        AudioController.Play("button");

        //如果在关卡详情界面，返回关卡主界面
        if (UIManager.Instance.mGameStageScene.activeSelf)
        {
            if (UIManager.Instance.mGameStageScript.mStageBox.activeSelf)
            {
                UIManager.Instance.mGameStageScript.mInChooseStage = false;
                UIManager.Instance.mGameStageScript.mStageBox.SetActive(false);
            }
            UIManager.Instance.mGameStageScript.Back(null);
            StartCoroutine(IEShopPress(btn));
        }
        else
        {
            _ShopPress(btn);
        }
    }

    //真正的商城点击处理函数
    private void _ShopPress(GameObject btn)
    {
        //如果在角色升级界面，退回主界面
        if (mRoleLevelUp.activeSelf == true)
        {
            // If the upgrade panel is open it is closed the same way Back closes it: main buttons
            // shown and the role stage camera turned back on.
            mRoleLevelUp.SetActive(false);
            UIManager.Instance.mMainMenuBtn.SetActive(true);
            UIManager.Instance.mMainMenuScript.mRolecam.enabled = true;
        }

        UIManager.Instance.mPauseScene.SetActive(false);
        UIManager.Instance.mMainMenus.SetActive(true);
        mMenurole.SetActive(false);
        mToggle.value = true;
        // During a run the shop shows its background and the continue area but hides the item and
        // VIP tabs. On the menu the continue area stays hidden.
        if (Player.Instance.IsActive())
        {
            mBtnSpace.SetActive(true);
            mShopBG.SetActive(true);
            mShopItem.SetActive(false);
            mShopVip.SetActive(false);
        }
        else
        {
            mBtnSpace.SetActive(false);
        }
        //根据不同的点击场景定位商城的二级界面
        mMenuShop.SetActive(true);
        // The name of the clicked button selects the tab. "cash_btn" opens the cash page, and any
        // other name, including coin_btn, opens the coin page.
        if (btn.name == "cash_btn")
        {
            mShopCash.SetActive(true);
            mShopCoin.SetActive(false);
            mCashToggle.value = true;
            mCoinToggle.value = false;
            DCEvent.onEvent("点钻石按钮去商城");
        }
        else
        {
            mShopCash.SetActive(false);
            mShopCoin.SetActive(true);
            mCoinToggle.value = true;
            mCashToggle.value = false;
            DCEvent.onEvent("点金币按钮去商城");
        }

        // optionCanBeNone is allowed only for this assignment, so the role tab can be switched off
        // and the rule returns afterwards. Switching it off fires the onChange handler from Init,
        // which turns off the main camera and swipes.
        mRoleDownToggle.optionCanBeNone = true;
        mRoleDownToggle.value = false;
        mRoleDownToggle.optionCanBeNone = false;
    }

    IEnumerator IEShopPress(GameObject btn)
    {
        // The one-second wait runs between backing out of the stage-detail screen and opening the
        // shop.
        yield return new WaitForSeconds(1f);
        _ShopPress(btn);
    }

    public void HideDailyTaskBtn()
    {
        mDailyBtn.SetActive(false);
    }

    public void Show()
    {
        // Show prepares the menu in a fixed order: input rect, leftover run effects hidden,
        // tutorial popup, money bar and star, camera in texture mode, menu music and the role
        // stage camera.
        SetControllerRect(GameManager.Instance.mRect);
        if (mPlayer.mEffectWuDi.activeSelf)
        {
            mPlayer.mEffectWuDi.SetActive(false);
        }
        if (mPlayer.mEffectFengxian.activeSelf)
        {
            mPlayer.mEffectFengxian.SetActive(false);
        }
        if (User.Instance.GetTutorial() == 0 && User.Instance.GetTeachStep() == 0)
        {
            UIManager.Instance.AnimPopUp(mTeachBox, 0.4f);
            mTeachGuide.SetActive(true);
            isDownload = false;
        }
        UIManager.Instance.mMainMenuScript.moneybar.SetActive(true);
        cloneMainStar.gameObject.SetActive(true);
        SetCamNewAttribute();
        AudioController.PlayMusic("menumusic", Player.Instance.mAudioTransform);
        mCameraRoleStage.SetActive(true);
        UpdateCoinCash();
        // The player is placed at the region's start point, turned 180° around Y so it faces the
        // other way.
        mPlayer.transform.position = RegionManager.Instance.GetStartPoint();
        mPlayer.transform.rotation = RegionManager.Instance.GetStartRotation() * Quaternion.AngleAxis(180, new Vector3(0, 1, 0));
        mPlayer.ShowMainMenu();
        mRoleStage.gameObject.SetActive(true);
        // mCurRole is cleared first so ShowRole takes its no-transition path. That skips the
        // slide-out, the index wrap and the same-index early return, and shows mCurIdx directly.
        mCurRole = null;
        ShowRole(mCurIdx);
        if (User.Instance.GetTutorial() == 0)
        {
            ShowTeach();
            isDownload = false;
        }
        else if (User.Instance.GetTaskTutorial() == 1)
        {
            ShowTaskTeach();
            isDownload = false;
        }
        if (User.Instance.GetTutorial() == 1)
        {
            isDownload = true;
        }

        // The ad panel opens at most once per calendar day. It needs isAdPicDownload, no "downed"
        // key, and no key named after today's short date string. That key is written before the
        // panel shows, and the date text depends on the device's culture.
        if(isDownload)
        {
            if(!isAdPicDownload)
            {
                return;
            }
            if(PlayerPrefs.HasKey("downed"))
           {
                return;
            }
            string _today = System.DateTime.Now.ToShortDateString().ToString();
            if(PlayerPrefs.HasKey(_today))
            {
                return;
            }
            PlayerPrefs.SetInt(_today, 0);
            UIManager.Instance.mAdScene.SetActive(true);
            iTween.ScaleFrom(UIManager.Instance.mAdSceneRoot, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
        }
    }

    //给关卡显示的入口2
    public void showMainScene()
    {
        mMenurole.SetActive(true);
        UIManager.Instance.mMainMenu.SetActive(true);
        Show();
    }

    void DestroyLastRole(GameObject lastrole)
    {
        Destroy(lastrole);
    }

    void MoveEnd()
    {
        // iTween calls this when the new role finishes sliding in. It removes the input shield,
        // clears mMoving and crossfades to the role's idle clip over 0.2 s.
        UIManager.Instance.mShieldButton.SetActive(false);
        mMoving = false;
        mCurRole.animation.CrossFade(mRoleStage.mStageRoles[mCurRole.name].Idle, 0.2f);
    }

    public void PlayRoleEffect()
    {
        GameObject lgj = null;
        // Only stage index 2 has an entrance effect: a fire prefab tilted to -30° and lowered
        // slightly over one second, then destroyed after two.
        switch (mCurIdx)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                lgj = (GameObject)Instantiate(Resources.Load("other/fireBreathBase"), new Vector3(-0.09f, 0.44f, 4.65f), Quaternion.identity);
                iTween.RotateTo(lgj, iTween.Hash("x", -30f, "islocal", false, "time", 1f));
                iTween.MoveBy(lgj, iTween.Hash("y", -0.05f, "islocal", false, "time", 1f));
                Destroy(lgj, 2f);
                break;
            case 3:
                break;
            case 4:
                break;
            default:
                break;
        }
    }

    public void PlayRoleSound()
    {
        AudioController.Stop(mRoleStage.mStageRoles[mCurRole.name].Sound);
    }

    public void ShowRole(int idx)
    {
        // While a swap is animating, every request is ignored.
        if (mMoving) return;
        AudioController.Play("button");
        bool changed = false;
        if (mCurRole != null)
        {
            // The index wraps only when a role is already shown. For example, with five
            // characters, -1 becomes 4 and 5 becomes 0. An unchanged index returns without
            // touching the stage.
            if (idx < 0) idx = mChars.Length - 1;
            if (idx >= mChars.Length) idx = 0;
            if (idx == mCurIdx)
            {
                Debug.Log("same");
                return;
            }

            // The outgoing role turns ±90° according to the direction and walks 3 units along its
            // local Z over one second. iTween then passes the role itself to DestroyLastRole.
            if (!mRoleStage.isReallyLeft)
            {
                mCurRole.animation.Play("run");
                iTween.Stop(mCurRole);
                iTween.RotateTo(mCurRole, iTween.Hash("rotation", new Vector3(0f, 90f, 0f), "islocal", true, "time", 0.2f));
                iTween.MoveBy(mCurRole, iTween.Hash("amount", new Vector3(0f, 0f, 3f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "DestroyLastRole", "oncompletetarget", gameObject, "oncompleteparams", mCurRole));
            }
            else if (mRoleStage.isReallyLeft)
            {
                mCurRole.animation.Play("run");
                iTween.Stop(mCurRole);
                iTween.RotateTo(mCurRole, iTween.Hash("rotation", new Vector3(0f, -90f, 0f), "islocal", true, "time", 0.2f));
                iTween.MoveBy(mCurRole, iTween.Hash("amount", new Vector3(0f, 0f, 3f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "DestroyLastRole", "oncompletetarget", gameObject, "oncompleteparams", mCurRole));
            }

            changed = true;

            AudioController.Stop(mRoleStage.mStageRoles[mCurRole.name].Sound);
        }

        // The new clone's name decides everything that follows: its sound, its role id given to
        // Player, and whether CharShader draws it locked or normally.
        mCurRole = (GameObject)Instantiate(mChars[idx]);
        AudioController.Play(mRoleStage.mStageRoles[mCurRole.name].Sound);
        wlUtil.SetLayer(mCurRole, LayerMask.NameToLayer("player"));
        mPlayer.SetCurRole(mCurRole, wlUtil.ToInt(mRoleStage.mStageRoles[mCurRole.name].Id));

        if (User.Instance.IsLockedRole(mRoleStage.mStageRoles[mCurRole.name].Id))
        {
            mCurRole.GetComponent<CharShader>().Lock();
        }
        else
        {
            mCurRole.GetComponent<CharShader>().Showing();
        }
        CreateShadow();

        // Without isReallyLeft the new role enters from local x -3 facing +90°. Going from index 0
        // to the last table entry flips this to +3 facing -90°. The isReallyLeft branch mirrors
        // both, with its flip for last-to-0. Each entering role turns to face forward after 0.8 s.
        if (changed)
        {
            if (!mRoleStage.isReallyLeft)
            {
                if (mCurIdx == 0 && idx == DataManager.Instance.characters.mList.Count - 1)
                {
                    mCurRole.animation.Play("run");
                    mCurRole.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
                    iTween.RotateTo(mCurRole, iTween.Hash("rotation", new Vector3(0f, 0f, 0f), "islocal", true, "delay", 0.8f, "time", 0.4f));
                    iTween.MoveFrom(mCurRole, iTween.Hash("position", new Vector3(3f, 0f, 0f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "MoveEnd", "oncompletetarget", gameObject));
                }
                else
                {
                    mCurRole.animation.Play("run");
                    mCurRole.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                    iTween.RotateTo(mCurRole, iTween.Hash("rotation", new Vector3(0f, 0f, 0f), "islocal", true, "delay", 0.8f, "time", 0.4f));
                    iTween.MoveFrom(mCurRole, iTween.Hash("position", new Vector3(-3f, 0f, 0f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "MoveEnd", "oncompletetarget", gameObject));
                }
            }
            else if (mRoleStage.isReallyLeft)
            {
                if (mCurIdx == DataManager.Instance.characters.mList.Count - 1 && idx == 0)
                {
                    mCurRole.animation.Play("run");
                    mCurRole.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                    iTween.RotateTo(mCurRole, iTween.Hash("rotation", new Vector3(0f, 0f, 0f), "islocal", true, "delay", 0.8f, "time", 0.4f));
                    iTween.MoveFrom(mCurRole, iTween.Hash("position", new Vector3(-3f, 0f, 0f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "MoveEnd", "oncompletetarget", gameObject));
                }
                else
                {
                    mCurRole.animation.Play("run");
                    mCurRole.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
                    iTween.RotateTo(mCurRole, iTween.Hash("rotation", new Vector3(0f, 0f, 0f), "islocal", true, "delay", 0.8f, "time", 0.4f));
                    iTween.MoveFrom(mCurRole, iTween.Hash("position", new Vector3(3f, 0f, 0f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "MoveEnd", "oncompletetarget", gameObject));
                }

            }
            // The info box slides right by 1 unit, and ShowCurInfo refreshes its text when that
            // move finishes. It slides back after a 0.8 s delay. Both buttons do the same to the
            // left. mShieldButton blocks taps until MoveEnd.
            iTween.Stop(mInfoBox);
            iTween.Stop(mRoleUpBtn);
            iTween.MoveTo(mInfoBox, iTween.Hash("position", mInfoPos + new Vector3(1f, 0f, 0f), "time", 0.7f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "ShowCurInfo", "oncompletetarget", gameObject));
            iTween.MoveTo(mInfoBox, iTween.Hash("position", mInfoPos, "time", 0.7f, "delay", 0.8f, "easetype", iTween.EaseType.easeOutQuad));
            //将角色升级按钮加上时间参数
            iTween.MoveTo(mRoleUpBtn, iTween.Hash("position", mRoleUpBtnPos + new Vector3(-1f, 0f, 0f), "time", 0.7f, "easetype", iTween.EaseType.easeOutQuad));
            iTween.MoveTo(mRoleUpBtn, iTween.Hash("position", mRoleUpBtnPos, "time", 0.7f, "delay", 0.8f, "easetype", iTween.EaseType.easeOutQuad));
            iTween.MoveTo(mPreciousBtn, iTween.Hash("position", mFindBtnPos + new Vector3(-1, 0, 0), "time", 0.7f, "easetype", iTween.EaseType.easeOutQuad));
            iTween.MoveTo(mPreciousBtn, iTween.Hash("position", mFindBtnPos, "time", 0.7f, "delay", 0.8f, "easetype", iTween.EaseType.easeOutQuad));
            HideUpEffects();
            mMoving = true;
            UIManager.Instance.mShieldButton.SetActive(true);
            mCurIdx = idx;
        }
        else
        {
            // The first display has no animation, so the text is filled at once.
            mCurIdx = idx;
            ShowCurInfo();
        }
        mRoleStage.Show(idx);
    }

    public void CreateShadow()
    {
        // The shadow is parented to the role. Its scale is 0.1 divided by the role's Y scale so
        // its world size stays the same; a role at Y scale 0.5 gives the shadow 0.2.
        // "wukong(Clone)" gets its own X offset.
        mShadow = Instantiate(mPlayer.mShadowProto) as GameObject;
        mShadow.layer = LayerMask.NameToLayer("player");
        mShadow.transform.parent = mCurRole.transform;
        if (mCurRole.name == "wukong(Clone)")
        {
            mShadow.transform.localPosition = new Vector3(0.0008f, 0f, 0f);
        }
        else
        {
            mShadow.transform.localPosition = new Vector3(0.15f, 0f, 0f);//更改角色时阴影也需要调整位置
        }
        float tempScale = 0.1f / mCurRole.transform.localScale.y;
        mShadow.transform.localScale = new Vector3(tempScale, tempScale, tempScale);
    }

    public void ShowCurInfo()
    {
        // Any running trial countdown is cancelled before this refresh decides whether to start a
        // new one.
        CancelInvoke("TrialTime");

        //算出charData的下标，用于提取参数
        int mark = 0;
        // The index is found by matching the clone name against each table path plus "(Clone)".
        // This index, not mCurIdx, picks charData.
        foreach (var item in DataManager.Instance.characters.mList)
        {
            if (mCurRole.name == item.path + "(Clone)") break;
            mark++;
        }
        charData = DataManager.Instance.characters.mList[mark];
        mRoleName.text = Localization.Get(charData.name_text);
        mRoleDesc.text = string.Format(Localization.Get(charData.desc), (User.Instance.GetRoleLevelParam(wlUtil.ToInt(charData.id))));
        mRoleEnergy.num = User.Instance.GetEnergy();
        int charId = wlUtil.ToInt(charData.id);
        int charLevel = User.Instance.GetRoleLevel(charId);
        curLevel = charLevel;
        User.Instance._CompareTanhaoDic();
        UIManager.Instance._IsShowTanHao(mTanhao[1], UIManager.Instance.mDailyTaskSceneScript.IsTaskFinished());
        //签到红点刷新
        UIManager.Instance._IsShowTanHao(mTanhao[2], UIManager.Instance.mQianDaoScript.IsNotSigned());
        //红点刷新
        ShowAchieveNum();
        // At or above MAX_LEVEL the upgrade button stays still. Below it the button pulses. A
        // level-0 role whose unlock_type is 0 is promoted to level 1 and saved.
        if (charLevel >= DataCharacters.MAX_LEVEL)
        {
            mRoleUpBtn.transform.localScale = Vector3.one;
        }
        else
        {
            PlayLevelUpBtnEfc();
            if (charLevel == 0 && charData.unlock_type == 0)//为兼容以前的存档
            {
                charLevel = 1;
                User.Instance.SetRoleLevel(charId, charLevel);
            }

            // A locked role that still has trial time starts a one-second TrialTime repeat at
            // once. Without trial time, ShowNormalInfo hides the label and clears the stored
            // entry.
            if (charLevel == 0)
            {
                if (User.Instance.GetTrialTime(charData.id) != string.Empty)
                {
                    InvokeRepeating("TrialTime", 0f, 1f);
                }
                else
                {
                    ShowNormalInfo();
                }
            }
        }
        if (charLevel == 0)
        {
            if (User.Instance.GetTrialTime(charData.id) != string.Empty)
            {
                mShowTrialTime.gameObject.SetActive(true);
                //显示试玩时间
                mRoleLevel.text = 0.ToString();
            }
            else
            {
                mRoleLevel.text = 0.ToString();
                //显示等级0
            }
        }
        else
        {
            mRoleLevel.text = charLevel.ToString();
            mShowTrialTime.gameObject.SetActive(false);
        }
        // The lock state uses Player's current role id, which ShowRole set through SetCurRole.
        // Level 0 means locked.
        if (User.Instance.GetRoleLevel(mPlayer.mCurRoleId) == 0)
        {
            NeedLock(true);
        }
        else
        {
            NeedLock(false);
        }
    }

    public void RoleLevelUp(GameObject btn)
    {
        AudioController.Play("button");
        int level = User.Instance.GetRoleLevel(mPlayer.mCurRoleId);
        // A locked role goes to UnlockRole with no confirmation dialog. Any other role opens the
        // upgrade panel, hides the main buttons and disables the role stage camera, because the
        // panel shows the main camera's texture.
        if(level == 0)
        {
            UnlockRole(false, "角色解锁");
        }
        else
        {
            mRedSpot.SetActive(false);
            UpdateRoleLevelUpScene();
            mRoleNameScript.text = Localization.Get(DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).name_text);
            mNowSkillNameScript.text = Localization.Get(DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).skill_text);
            mNextSkillNameScript.text = Localization.Get(mNowSkillNameScript.text);
            UIManager.Instance.mMainMenuBtn.SetActive(false);
            mMenurole.SetActive(false);
            mRoleLevelUp.SetActive(true);
            mRolecam.enabled = false;
            UIManager.Instance.AnimPopUp(mRoleBox, 0.4f);
            UIManager.Instance.AnimPopUp(mSkillBox, 0.4f);
            HideUpEffects();
        }
    }

    public void HideUpEffects()
    {
        // Entries may already be destroyed by their 3-second timer, and Unity compares destroyed
        // objects equal to null, hence the check before SetActive.
        for (int i = 0; i < mClones.Count; i++)
        {
            if (mClones[i] != null) mClones[i].SetActive(false);
        }
        if(mClones.Count != 0)
        {
            mClones.Clear();
        }
    }

    public void UpdateRoleLevelUpScene()
    {
        int level = User.Instance.GetRoleLevel(mPlayer.mCurRoleId);
        int maxLevel = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).max_level;
        int skill_level = User.Instance.GetSkillLevel(mPlayer.mCurRoleId);
        int skillLevelMax = DataCharacters.MAX_LEVEL;
        mGemRed.text = User.Instance.GetItemNum(3015).ToString();
        mGemBlue.text = User.Instance.GetItemNum(3016).ToString();
        mGemGreen.text = User.Instance.GetItemNum(3017).ToString();
        int hptype = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).hp_type;
        // The cost of the next level comes from id_hps by hp_type. Type 1 shows a coin icon at 0.6
        // scale with the coin number, and type 2 shows the cash icon. At max level the in-max
        // group replaces the before-max group and one-click is hidden.
        if (level < maxLevel)
        {
            mOneClickBtn.SetActive(true);
            if (DataManager.Instance.id_hps.GetLevelUpType(level + 1, hptype) == 1)
            {
                mRoleUpIcon.spriteName = "coinicon";
                mRoleUpIcon.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                wlUtil.SetOriginSize(mRoleUpIcon);
                mRoleUpCoinScript.text = DataManager.Instance.id_hps.GetLevelUpNum(level + 1, hptype).ToString();
                mRoleUpCoinScript.gameObject.SetActive(true);
                mRoleUpCashScript.gameObject.SetActive(false);
            }
            else if (DataManager.Instance.id_hps.GetLevelUpType(level + 1, hptype) == 2)
            {
                mRoleUpIcon.spriteName = "cashicon";
                mRoleUpIcon.transform.localScale = Vector3.one;
                wlUtil.SetOriginSize(mRoleUpIcon);
                mRoleUpCashScript.text = DataManager.Instance.id_hps.GetLevelUpNum(level + 1, hptype).ToString();
                mRoleUpCoinScript.gameObject.SetActive(false);
                mRoleUpCashScript.gameObject.SetActive(true);
            }
            mRoleNextHpScript.text = DataManager.Instance.id_hps.GetMaxHP(level + 1, hptype).ToString();
        }
        else if (level >= maxLevel)
        {
            mRoleInMax.SetActive(true);
            mRoleBeforeMax.SetActive(false);
            mOneClickBtn.SetActive(false);
            mMaxSkillNameScript.text = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).skill_text;
        }
        mRoleLevelScript.text = level.ToString();
        mRoleNowHpScript.text = DataManager.Instance.id_hps.GetMaxHP(level, hptype).ToString();

        // Skill costs are read at the current skill level. At skill level 2, up_type[2] and
        // up_num[2] give the gem colour and count for reaching level 3. Items 3015, 3016 and 3017
        // are the counts shown in the red, blue and green gem labels.
        if (skill_level < skillLevelMax)
        {
            switch ((CommonType.LevelUpType)DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).up_type[skill_level])
            {
                case CommonType.LevelUpType.GEMRED:           //红宝石            
                    {
                        mSkillUpIcon.spriteName = "red";
                        break;
                    }
                case CommonType.LevelUpType.GEMBLUE:          //蓝宝石
                    {
                        mSkillUpIcon.spriteName = "blue";
                        break;
                    }
                case CommonType.LevelUpType.GEMGREEN:         //绿宝石
                    {
                        mSkillUpIcon.spriteName = "green";
                        break;
                    }
            }
            wlUtil.SetOriginSize(mSkillUpIcon);
            mSkillUpCoinScript.num = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).up_num[skill_level];
            mSkillUpCashScript.gameObject.SetActive(false);
            
            mSkillMaxLevelScript.text = skillLevelMax.ToString();
            mSkillNowLevelScript.text = skill_level.ToString();
            mSkillNextLevelScript.text = (skill_level + 1).ToString();
            mSkillNowDesc.text = string.Format(Localization.Get(DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).remarks[0]), (User.Instance.GetRoleLevelParam(mPlayer.mCurRoleId)));
            mSkillNextDesc.text = string.Format(Localization.Get(DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).remarks[0]), (User.Instance.GetRoleNextLevelParam(mPlayer.mCurRoleId)));
        }
        else if (skill_level >= skillLevelMax)
        {
            mSkillNowLevelInMaxScript.text = skillLevelMax.ToString();
            mSkillMaxDesc.text = string.Format(DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).remarks[0], (User.Instance.GetRoleLevelParam(mPlayer.mCurRoleId)));
            // Only this method switches the skill box to its max view, and only Back switches it
            // back to the before-max view.
            mSkillBeforeMax.SetActive(false);
            mSkillInMax.SetActive(true);
        }
    }

    public void Back(GameObject btn)
    {
        AudioController.Play("button");
        mRedSpot.SetActive(true); 

        HideUpEffects();

        // Leftover TweenScale components on the cost numbers are removed and their scale reset, so
        // a digit animation cut short does not leave them enlarged.
        if (mRoleUpCoinScript.gameObject.GetComponent<TweenScale>() != null)
        {
            Destroy(mRoleUpCoinScript.gameObject.GetComponent<TweenScale>());
            mRoleUpCoinScript.transform.localScale = Vector3.one;
        }
        if (mSkillUpCoinScript.gameObject.GetComponent<TweenScale>() != null)
        {
            Destroy(mSkillUpCoinScript.gameObject.GetComponent<TweenScale>());
            mSkillUpCoinScript.transform.localScale = Vector3.one;
        }
        // The before-max groups are restored here because UpdateRoleLevelUpScene only ever
        // switches to the max view. Without this, a role viewed at max level would leave the next
        // role showing the max layout.
        if (mRoleBeforeMax.activeSelf == false)
        {
            mRoleBeforeMax.SetActive(true);
            mRoleInMax.SetActive(false);
        }
        if (mSkillBeforeMax.activeSelf == false)
        {
            mSkillBeforeMax.SetActive(true);
            mSkillInMax.SetActive(false);
        }
        // The pop-in tweens are stopped and removed and both boxes reset to full scale, so the
        // next AnimPopUp starts clean.
        if (mRoleBox.GetComponent<iTween>() != null)
        {
            iTween.Stop(mRoleBox);
            iTween.Stop(mSkillBox);
            Destroy(mRoleBox.GetComponent<iTween>());
            Destroy(mSkillBox.GetComponent<iTween>());
            mRoleBox.transform.localScale = Vector3.one;
            mSkillBox.transform.localScale = Vector3.one;
        }
        mIsSlide2 = true;
        mIsSlide1 = true;
        UIManager.Instance.mMainMenuBtn.SetActive(true);
        UIManager.Instance.mMainMenuScript.mMenurole.SetActive(true);
        UIManager.Instance.mMainMenuScript.mRoleLevelUp.SetActive(false);
        mRolecam.enabled = true;
        // Uses charData from the last ShowCurInfo. A role at MAX_LEVEL stops pulsing before
        // ShowCurInfo refreshes the main view.
        if (User.Instance.GetRoleLevel(wlUtil.ToInt(charData.id)) >= DataCharacters.MAX_LEVEL)
        {
            iTween.Stop(mRoleUpBtn);
            mRoleUpBtn.transform.localScale = Vector3.one;
        }
        ShowCurInfo();
    }

    public void RoleLevelUpCallBack(bool result, CommonType.PayType iap_id = CommonType.PayType.PAY_NULL, object param1 = null, object param2 = null)
    {
        UIManager.Instance.HideLoading();
        if (result)
        {
            // Called after a top-up made because the player could not afford the next level. The
            // top-up amount (the pay entry's num) minus the level price is added in one step. For
            // example, a num of 1000 and a price of 300 add 700, and the level is then raised.
            int curlevel = User.Instance.GetRoleLevel(mPlayer.mCurRoleId);
            ++curlevel;//升级为下一级
            int hptype = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).hp_type;
            int _iprice = DataManager.Instance.id_hps.GetLevelUpNum(curlevel, hptype);
            int _iprice_type = DataManager.Instance.id_hps.GetLevelUpType(curlevel, hptype);
            string roleName = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).name;
            int money = DataManager.Instance.pay.Get(((int)iap_id).ToString()).num;

            if (_iprice_type == 1)
            {
                DCItem.buy(roleName + "升到" + curlevel.ToString() + "级", "升级", 1, _iprice, "金币", "升级角色");
                User.Instance.AddCoin(money - _iprice);
            }
            else if (_iprice_type == 2)
            {
                DCItem.buy(roleName + "升到" + curlevel.ToString() + "级", "升级", 1, _iprice, "钻石", "升级角色");
                User.Instance.AddCash(money - _iprice);
            }

            UIManager.Instance.mMainMenuScript.UpdateCoinCash();

            User.Instance.SetRoleLevel(mPlayer.mCurRoleId, curlevel);

            GameObject cloneEffect = Instantiate(UIManager.Instance.mEffectLevelUp, mPlayer.transform.position + new Vector3(-0.9588217f, -0.4532214f, 5.168774f), Quaternion.identity) as GameObject;
            mClones.Add(cloneEffect);
            Destroy(cloneEffect, 3f);
            UpdateRoleLevelUpScene();
            UIManager.Instance.AnimDigit(mRoleNowHpScript.gameObject);
            UIManager.Instance.AnimDigit(mRoleLevelScript.gameObject);
            if (curlevel < DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).max_level)
            {
                UIManager.Instance.AnimDigit(mRoleNextHpScript.gameObject);
            }

            User.Instance.Save();
        }
    }
    public void RoleLevel(GameObject btn)
    {
        AudioController.Play("button");
        int level = User.Instance.GetRoleLevel(mPlayer.mCurRoleId);
        // At max level, one-click is hidden and nothing is charged.
        if (level >= DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).max_level)
        {
            mOneClickBtn.SetActive(false);
            return;
        }
        else mOneClickBtn.SetActive(true);

        ++level;//升级为下一级

        string roleName = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).name;

        int hptype = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).hp_type;

        int _iprice = DataManager.Instance.id_hps.GetLevelUpNum(level, hptype);

        int _iprice_type = DataManager.Instance.id_hps.GetLevelUpType(level, hptype);

        // With enough currency, the price is deducted and the level applied here. Without it, the
        // matching top-up opens and the method returns; RoleLevelUpCallBack finishes the upgrade
        // if payment succeeds.
        if (_iprice_type == 1)
        {
            if (User.Instance.GetCoin() >= _iprice)
            {
                DCItem.buy(roleName + "升到" + level.ToString() + "级", "升级", 1, _iprice, "金币", "升级角色");
                User.Instance.SubCoin(_iprice);
                UIManager.Instance.mMainMenuScript.UpdateCoinCash();
            }
            else
            {
                UIManager.Instance.ChargeMoney(CommonType.PayType.COIN38000, RoleLevelUpCallBack);
                return;
            }
        }
        else if (_iprice_type == 2)
        {
            if (User.Instance.GetCash() >= _iprice)
            {
                DCItem.buy(roleName + "升到" + level.ToString() + "级", "升级", 1, _iprice, "钻石", "升级角色");
                User.Instance.SubCash(_iprice);
                UIManager.Instance.mMainMenuScript.UpdateCoinCash();
            }
            else
            {
                    UIManager.Instance.ChargeMoney(CommonType.PayType.DIAMOND120, RoleLevelUpCallBack);
                return;
            }
        }

        User.Instance.SetRoleLevel(mPlayer.mCurRoleId, level);

        GameObject cloneEffect = Instantiate(UIManager.Instance.mEffectLevelUp, mPlayer.transform.position + new Vector3(-0.9588217f, -0.4532214f, 5.168774f), Quaternion.identity) as GameObject;
        mClones.Add(cloneEffect);
        Destroy(cloneEffect, 3f);
        UpdateRoleLevelUpScene();
        UIManager.Instance.AnimDigit(mRoleNowHpScript.gameObject);
        UIManager.Instance.AnimDigit(mRoleLevelScript.gameObject);
        if (level < DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).max_level)
        {
            UIManager.Instance.AnimDigit(mRoleNextHpScript.gameObject);
        }

        User.Instance.Save();
    }

    public void SkillLevel(GameObject btn)
    {
        AudioController.Play("button");
        int skill_level = User.Instance.GetSkillLevel(mPlayer.mCurRoleId);
        // Skills stop at DataCharacters.MAX_LEVEL. The gem type and count come from the role's
        // up_type and up_num at the current skill level.
        if (skill_level >= DataCharacters.MAX_LEVEL)
        {
            return;
        }
        int jewel = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).up_num[skill_level];
        int _iprice_type = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).up_type[skill_level];

        string name = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).skill_text;
        int itemId = 0;
        string itemname = string.Empty;

        switch ((CommonType.LevelUpType)_iprice_type)
        {
            case CommonType.LevelUpType.GEMRED:           //红宝石            
                {
                    itemId = 3015;
                    itemname = "红宝石";
                    break;
                }

            case CommonType.LevelUpType.GEMBLUE:           //蓝宝石            
                {
                    itemId = 3016;
                    itemname = "蓝宝石";
                    break;
                }
            case CommonType.LevelUpType.GEMGREEN:           //绿宝石            
                {
                    itemId = 3017;
                    itemname = "绿宝石";
                    break;
                }
        }
        // The gem count is reduced directly with SetItemNum. A shortfall shows the lack-of-gems
        // message and leaves the skill level unchanged.
        if (User.Instance.GetItemNum(itemId) >= jewel)
        {
            User.Instance.SetItemNum(itemId, User.Instance.GetItemNum(itemId) - jewel);
            DCItem.buy(name + "升到" + (skill_level + 1).ToString() + "级", "升级", 1, jewel, itemname, "升级角色");
        }
        else
        {
            UIManager.Instance.MsgLackGem();
            return;
        }
        ++skill_level;
        User.Instance.SetSkillLevel(mPlayer.mCurRoleId, skill_level);

        GameObject cloneEffect = Instantiate(UIManager.Instance.mEffectLevelUp, mPlayer.transform.position + new Vector3(-0.9588217f, -0.4532214f, 5.168774f), Quaternion.identity) as GameObject;
        mClones.Add(cloneEffect);
        Destroy(cloneEffect, 3f);

        UpdateRoleLevelUpScene();
        // Below max, the now and next numbers are animated. At max, UpdateRoleLevelUpScene has
        // switched to the max view, so its single level number is animated instead.
        if (skill_level < DataCharacters.MAX_LEVEL)
        {
            UIManager.Instance.AnimDigit(mSkillNextLevelScript.gameObject);
            UIManager.Instance.AnimDigit(mSkillNowLevelScript.gameObject);
        }
        else
        {
            UIManager.Instance.AnimDigit(mSkillNowLevelInMaxScript.gameObject);
        }
        User.Instance.Save();
    }

    public void buyEnergy()
    {
        // The analytics tag depends on whether the stage state is FIND_PRECIOUS. The energy
        // purchase itself starts 0.4 s later in _buyEnergy.
        DCEvent.onEvent(StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS ? "寻宝购买体力" : "关卡购买体力");
        StartCoroutine(_buyEnergy());
    }

    IEnumerator _buyEnergy()
    {
        yield return new WaitForSeconds(0.4f);
        UIManager.Instance.mAddEnergyScript.BuyEnergy(null);
    }

    public void SetSkyBox(bool isOpen)
    {
        mSkyBox.SetActive(isOpen);
    }

    //关卡专用
    public void StartRun(GameObject btn)
    {
        // CanPressBtn gates repeated taps. The role is taken from the table by mCurIdx, so mChars
        // and the character table must be in the same order.
        if (!UIManager.Instance.CanPressBtn()) return;

        Debug.Log("start!!!");
        AudioController.Play("button");
        mCamera.RestData();
        int mark = 0;
        DataCharacters.DataCharacter charData = DataManager.Instance.characters.mList[mCurIdx];
        int roleid = wlUtil.ToInt(charData.id);
        int level = User.Instance.GetRoleLevel(roleid);
        //不能体验的模式
        if (level == 0 && User.Instance.GetTrialTime(charData.id) == string.Empty)
        {
            DCEvent.onEvent("未解锁角色开始", charData.name);
            UnlockRole(true, "开始");
            return;
        }
        float movtm = 0.1f;
        mIsSlide1 = false;
        mIsSlide2 = false;
        // Six 0.1 s scale steps, each later one delayed by one more step, squash and recover the
        // button with shrinking strength. The last step ends at 0.6 s and calls afterBtnEfc.
        iTween.ScaleTo(mStartBtn, iTween.Hash("Scale", new Vector3(1.45f, 0.55f, 0.5f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine));
        iTween.ScaleTo(mStartBtn, iTween.Hash("Scale", new Vector3(1f, 1f, 1f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "delay", movtm));
        iTween.ScaleTo(mStartBtn, iTween.Hash("Scale", new Vector3(1.3f, 0.7f, 0.5f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "delay", 2 * movtm));
        iTween.ScaleTo(mStartBtn, iTween.Hash("Scale", new Vector3(1f, 1f, 1f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "delay", 3 * movtm));
        iTween.ScaleTo(mStartBtn, iTween.Hash("Scale", new Vector3(1.15f, 0.85f, 0.5f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "delay", 4 * movtm));
        iTween.ScaleTo(mStartBtn, iTween.Hash("Scale", new Vector3(1f, 1f, 1f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "oncomplete", "afterBtnEfc", "oncompletetarget", gameObject, "delay", 5 * movtm));
    }

    void afterBtnEfc()
    {
        // Both callbacks go to ShowMask: WaitStartRun to build the stage world and showGiftBag to
        // decide on the offer prompt.
        UIManager.Instance.ShowMask(WaitStartRun, showGiftBag);
    }

    //关卡专用，启动关卡
    void WaitStartRun()
    {
        // Switches from the menu to stage selection. The camera returns to screen rendering, the
        // menus hide, the world and stage scene are created, the role stage is removed, and fog
        // and the sky box are set.
        mPlayer.DestroyCurrentRole();
        SetCamOldAttribute();
        UIManager.Instance.mMainMenuBtn.SetActive(false);
        UIManager.Instance.mMainMenus.SetActive(false);

        StageManager.Instance.CreateWorld();

        UIManager.Instance.mGameStageScript.InitData();
        UIManager.Instance.mGameStageScene.SetActive(true);

        mRoleStage.gameObject.SetActive(false);
        cloneMainStar.gameObject.SetActive(false);
        mCameraRoleStage.SetActive(false);
        mRoleStage.TruncateRoleObject();
        RenderSettings.fogDensity = 0.08f;
        SetSkyBox(true);
        //显示新手关卡提示
        if (User.Instance.GetTutorial() == 0 && UIManager.Instance.mMainMenuScript.mTeachStep == 2)
        {
            UIManager.Instance.mMainMenuScript.ShowTeach();
        }     
    }

    void showGiftBag()
    {
        int number = User.Instance.GetUnlockGameStage();
        // The offer prompt needs a finished tutorial, an unlocked stage count that is a multiple
        // of GameResult.mConstStageNum, and a count different from the last prompted one. If that
        // constant were 5, reaching 10 prompts once, and later visits at 10 do not. A count of 0
        // never prompts because mCopyStageIndex starts at 0.
        if (User.Instance.GetTutorial() == 1 && (number % GameResult.mConstStageNum == 0) && number != mCopyStageIndex)
        {
            User.Instance.curStageNum = number;
            UIManager.Instance.mIsShowSaleMark = true;
            DCEvent.onEvent("促销", "弹出");
            UIManager.Instance.MsgBox(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_czdth"), confirmBuy);
            mCopyStageIndex = number;
        }
        else
        {
            User.Instance.curStageNum = number;
        }
    }

    void confirmBuy(bool result)
    {
        if (result)
        {
            DCEvent.onEvent("促销", "购买");
            UIManager.Instance.ChargeMoney(CommonType.PayType.DIAMOND100, CallBackForConfirmBuy);
        }
    }

    void CallBackForConfirmBuy(bool result, CommonType.PayType iap_id = CommonType.PayType.PAY_NULL, object param1 = null, object param2 = null)
    {
        UIManager.Instance.HideLoading();
        // A successful purchase adds 100 cash and refreshes the labels. Either outcome is reported
        // to analytics.
        if (result)
        {
            DCEvent.onEvent("促销", "购买成功");
            User.Instance.AddCash(100);
            UpdateCoinCash();
        }
        else
        {
            DCEvent.onEvent("促销", "购买失败");
        }
    }

    int mCopyStageIndex;//控制在同个关卡数缓存时只提示一次

    public void findPrecious(GameObject btn)
    {
        AudioController.Play("button");
        // The state is set before buyEnergy so its analytics tag picks the treasure-hunt variant.
        StageManager.Instance.SetState(StageManager.EN_STAGE_TYPE.FIND_PRECIOUS);
        if (User.Instance.GetEnergy() <= 0)
        {
            buyEnergy();
        }
        StartCoroutine(_WaitEnergyFill());
    }

    IEnumerator _WaitEnergyFill()
    {
        // Every path of the loop ends in yield break. The energy check therefore runs once,
        // synchronously inside StartCoroutine, and does nothing if mIsHaveEnergy is false at that
        // moment.
        while (true)
        {
            if (UIManager.Instance.mGameStageScript.mIsHaveEnergy)
            {
                //算出charData的下标，用于提取参数
                int mark = 0;
                foreach (var item in DataManager.Instance.characters.mList)
                {
                    if (mCurRole.name == item.path + "(Clone)") break;
                    mark++;
                }

                DataCharacters.DataCharacter charData = DataManager.Instance.characters.mList[mark];
                int roleid = wlUtil.ToInt(charData.id);
                int level = User.Instance.GetRoleLevel(roleid);
                //不能体验的模式
                if (level == 0 && User.Instance.GetTrialTime(charData.id) == string.Empty)
                {
                    DCEvent.onEvent("未解锁角色寻宝", charData.name);
                    UnlockRole(true, "寻宝");
                    yield break;
                }
                
                float movtm = 0.1f;
                iTween.ScaleTo(mPreciousBtn, iTween.Hash("Scale", new Vector3(1.45f, 0.55f, 0.5f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine));
                iTween.ScaleTo(mPreciousBtn, iTween.Hash("Scale", new Vector3(1f, 1f, 1f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "delay", movtm));
                iTween.ScaleTo(mPreciousBtn, iTween.Hash("Scale", new Vector3(1.3f, 0.7f, 0.5f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "delay", 2 * movtm));
                iTween.ScaleTo(mPreciousBtn, iTween.Hash("Scale", new Vector3(1f, 1f, 1f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "delay", 3 * movtm));
                iTween.ScaleTo(mPreciousBtn, iTween.Hash("Scale", new Vector3(1.15f, 0.85f, 0.5f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "delay", 4 * movtm));
                iTween.ScaleTo(mPreciousBtn, iTween.Hash("Scale", new Vector3(1f, 1f, 1f), "isLocal", true, "time", movtm, "easeType", iTween.EaseType.easeInOutSine, "oncomplete", "startFind", "oncompletetarget", gameObject, "delay", 5 * movtm));
                yield break;
            }
            yield break;            
        }
    }

    void startFind()
    {
        UIManager.Instance.mFindPreciousScript.startFindPrecious();
    }
    public void shiftSparkStage(GameObject btn)
    {
        Vector3 pos = btn.transform.position;
        UIManager.Instance.mShieldButton.SetActive(true);
        // Spends one energy, disables the tapped button's collider and flies a spark copy from the
        // energy bar to the button over 0.8 s. A money effect moves to one unit left of and above
        // the button and goes back to the pool after a second.
        User.Instance.DecreaseEnergy();

        btn.GetComponent<BoxCollider>().enabled = false;
        mEnergyBar = Instantiate(mSpark) as GameObject;
        mEnergyBar.transform.parent = btn.transform.parent;
        mEnergyBar.transform.position = mSpark.transform.position;
        mEnergyBar.transform.localScale = mSpark.transform.localScale;

        Vector3 ofPos = mSpark.transform.position;
        mEnergyBar.GetComponent<UISprite>().depth = 50;
        ofPos.z = 1.73f;
        ofPos.y = 1f;
        ofPos.x = -0.5f;
        GameObject instEfc = wlPool.Instantiate(UIManager.Instance.mEffectAddMoney, ofPos, Quaternion.identity);
        ofPos = pos;
        ofPos.x -= 1;
        ofPos.y += 1;
        iTween.MoveTo(mEnergyBar, iTween.Hash("position", pos, "easetype", iTween.EaseType.easeInOutQuad, "time", 0.8f, "oncomplete", "FadeOffStage", "oncompletetarget", gameObject));
        iTween.MoveTo(instEfc, iTween.Hash("x", ofPos.x, "y", ofPos.y, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.65f));
        wlPool.Destroy(instEfc, 1f);
    }

    public void shiftSparkFind(Vector3 p)
    {
        UIManager.Instance.mAddEnergyScript.mbg.SetActive(true);
        // Same flight as shiftSparkStage, aimed at point p. The spark is parented under the
        // add-energy panel, and swipes are closed until FindStageCreated reopens them.
        User.Instance.DecreaseEnergy();

        mPreciousBtn.GetComponent<BoxCollider>().enabled = false;
        mIsSlide1 = false;
        mIsSlide2 = false;
        mEnergyBar = Instantiate(mSpark) as GameObject;
        mEnergyBar.transform.parent = UIManager.Instance.mAddEnergy.transform;
        mEnergyBar.transform.localPosition = mSpark.transform.localPosition;
        mEnergyBar.transform.localScale = mSpark.transform.localScale;
        Vector3 ofPos = mSpark.transform.position;
        ofPos.z = 1.73f;
        ofPos.y = 1f;
        ofPos.x = -0.5f;

        GameObject instEfc = wlPool.Instantiate(UIManager.Instance.mEffectAddMoney, ofPos, Quaternion.identity);
        ofPos = p;
        ofPos.x -= 1;
        ofPos.y += 1;
        iTween.MoveTo(mEnergyBar, iTween.Hash("position", p, "easetype", iTween.EaseType.easeInOutQuad, "time", 0.8f, "oncomplete", "FadeOffFind", "oncompletetarget", gameObject));
        iTween.MoveTo(instEfc, iTween.Hash("x", ofPos.x, "y", ofPos.y, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.65f));
        wlPool.Destroy(instEfc, 1f);
    }

    void FadeOffStage()
    {
        UIManager.Instance.AnimDigit(mEnergyBar);
        // The spark fades out over 0.3 s and then starts the stage mask.
        TweenAlpha.Begin(mEnergyBar, 0.3f, 0).AddOnFinished(StageEnergyAnimEnd);
    }

    void FadeOffFind()
    {
        UIManager.Instance.AnimDigit(mEnergyBar);
        TweenAlpha.Begin(mEnergyBar, 0.3f, 0).AddOnFinished(FindEnergyAnimEnd);
    }

    public void StageEnergyAnimEnd()
    {
        UIManager.Instance.ShowStartRunMask(StageMaskAllWhite, null);
    }
    public void FindEnergyAnimEnd()
    {
        UIManager.Instance.ShowStartRunMask(FindMaskAllWhite, AfterFindEnergyAnimEnd);
    }

    void AfterFindEnergyAnimEnd()
    {
        Player.Instance.isPause = true;
    }

    public void StageMaskAllWhite()
    {
        // Runs once the mask is fully white. The spark is destroyed, the begin button's collider
        // comes back and the stage starts.
        mIsSlide1 = false;
        mIsSlide2 = false;
        Destroy(mEnergyBar);
        cloneMainStar.gameObject.SetActive(false);
        UIManager.Instance.mShieldButton.SetActive(false);
        UIManager.Instance.mGameStageScript.mBegin.GetComponent<BoxCollider>().enabled = true;
        UIManager.Instance.mGameStageScript.AfterStartStage();
    }

    public void FindMaskAllWhite()
    {
        UIManager.Instance.PauseMask();
        Destroy(mEnergyBar);
        // The mask is paused while stage 0 is built asynchronously. FindStageCreated runs when it
        // is ready.
        RegionManager.Instance.AsyncCreateStage(0, FindStageCreated);
    }

    public void FindStageCreated()
    {
        // The order after loading is: mask resumed, resources loaded, hunt button re-enabled,
        // swipes reopened, region run started, camera to screen mode, role stage cleared, trial
        // countdown cancelled, then UI and player started.
        UIManager.Instance.ResumeMask();
        GameManager.Instance.LoadResource();
        cloneMainStar.gameObject.SetActive(false);
        UIManager.Instance.mAddEnergyScript.mbg.SetActive(false);
        mPreciousBtn.GetComponent<BoxCollider>().enabled = true;
        mIsSlide1 = true;
        mIsSlide2 = true;
        RegionManager.Instance.StartRun();
        SetCamOldAttribute();
        mRoleStage.TruncateRoleObject();
        mCameraRoleStage.SetActive(false);
        CancelInvoke("TrialTime");
        UIManager.Instance.StartGame();
        mRoleStage.gameObject.SetActive(false);
        mPlayer.StartGame();
        mShadow.SetActive(false);
    }
    
    //解锁角色
    
    public void UnlockRole(bool isNeedMsg, string ClickType)
    {
        // The target role is found by clone name. Its id and the click label are kept for BuyRole,
        // which may run later from a dialog.
        int mark = 0;
        foreach (var item in DataManager.Instance.characters.mList)
        {
            if (mCurRole.name == item.path + "(Clone)") break;
            mark++;
        }
        DataCharacters.DataCharacter charData = DataManager.Instance.characters.mList[mark];
        int roleid = wlUtil.ToInt(charData.id);
        mRoleId = roleid;
        mClickType = ClickType;
        //钻石解锁
        if (charData.unlock_type == 2)
        {
            if (User.Instance.GetCash() >= charData.unlock_num)
            {
                mUnlockNum = charData.unlock_num;
                mUnlockType = charData.unlock_type;
                if (isNeedMsg)
                {
                    UIManager.Instance.MsgBox(CommonType.TitleType.NEED_UNLOCK, Localization.Get("lbl_ngui_xhzsjsjs"), BuyRole);
                }
                else BuyRole(true);
            }
            else
            {
                UIManager.Instance.ChargeMoney(CommonType.PayType.UNLOCK_NEW_ROLE, ChargeCallBack);
            }
        }
        else if (charData.unlock_type == 3)             //角色碎片
        {
            if (User.Instance.GetItemNum(roleid) >= charData.unlock_num)
            {
                mUnlockNum = charData.unlock_num;
                mUnlockType = charData.unlock_type;
                if (isNeedMsg)
                {
                    UIManager.Instance.MsgBox(CommonType.TitleType.NEED_UNLOCK, Localization.Get("lbl_ngui_xhspjsjs"), BuyRole);
                }
                else BuyRole(true);
            }
            else
            {
                UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.NEED_UNLOCK, Localization.Get("lbl_ngui_myzgsp"));
            }
        }
        else if (charData.unlock_type == 1)       //金币解锁
        {
            if (User.Instance.GetCoin() >= charData.unlock_num)
            {
                mUnlockNum = charData.unlock_num;
                mUnlockType = charData.unlock_type;
                if (isNeedMsg)
                {
                    UIManager.Instance.MsgBox(CommonType.TitleType.NEED_UNLOCK, Localization.Get("lbl_ngui_xhjbjsjs"), BuyRole);
                }
                else BuyRole(true);
            }
            else
            {
                UIManager.Instance.ChargeMoney(CommonType.PayType.UNLOCK_NEW_ROLE, ChargeCallBack);
            }
        }
        else if (charData.unlock_type == 4)   //飞行解锁
        {
            if (User.Instance.GetFlyNum() >= charData.unlock_num)
            {
                mUnlockType = charData.unlock_type;
                if (isNeedMsg)
                {
                    UIManager.Instance.MsgBox(CommonType.TitleType.NEED_UNLOCK, Localization.Get("lbl_ngui_jscsyg"), BuyRole);
                }
                else BuyRole(true);
            }
            else
            {
                UIManager.Instance.ChargeMoney(CommonType.PayType.UNLOCK_NEW_ROLE, ChargeCallBack);
            }
        }
    }
    
    public void BuyRole(bool v)
    {
            // A declined dialog (false) skips to the reset at the end. Type 5 means the unlock was
            // paid through ChargeCallBack: nothing is deducted and a fixed amount of 25 is logged.
            if (v)
            {
                string roleName = DataManager.Instance.characters.Get(mRoleId.ToString()).name;
                if (mUnlockType == 1)
                {
                    User.Instance.SubCoin(mUnlockNum);
                    DCItem.buy(roleName, "角色", 1, mUnlockNum, "金币", "主界面点" + mClickType + "解锁");
                }
                else if (mUnlockType == 2)
                {
                    User.Instance.SubCash(mUnlockNum);
                    DCItem.buy(roleName, "角色", 1, mUnlockNum, "钻石", "主界面点" + mClickType + "解锁");
                }
                else if (mUnlockType == 3)
                {
                    User.Instance.SetItemNum(mRoleId, User.Instance.GetItemNum(mRoleId) - mUnlockNum);
                    DCItem.buy(roleName, "角色", 1, mUnlockNum, "碎片", "主界面点" + mClickType + "解锁");
                }
                else if (mUnlockType == 5)
                {
                    DCItem.buy(roleName, "角色", 1, 25, "RMB", "主界面点" + mClickType + "解锁");
                }

                // The unlock fires a Collect task event, sets the role to level 1, redraws it
                // normally and refreshes the info. Any trial shown for the role is cleared,
                // because the trial label is visible only for locked roles.
                TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, mRoleId, 1);
                User.Instance.SetRoleLevel(mRoleId, 1);
                mCurRole.GetComponent<CharShader>().Showing();
                mRoleStage.UnLockCurRole();
                ShowCurInfo();
                GameObject cloneEffect = Instantiate(UIManager.Instance.mEffectLevelUp, new Vector3(-0.1f, -1.1f, 5.62f), Quaternion.identity) as GameObject;
                mClones.Add(cloneEffect);
                Destroy(cloneEffect, 3f);
                UpdateCoinCash();
                User.Instance.Save();
                UIManager.Instance.mMainMenuScript.mRoleLockBox.SetActive(false);
                UIManager.Instance.mMainMenuScript.mRoleUpWords.text = Localization.Get("lbl_ngui_jssj");
                UIManager.Instance.mMainMenuScript.mRoleUpWords_0.text = Localization.Get("lbl_ngui_jssj");
                if (mShowTrialTime.gameObject.activeSelf)
                {
                    User.Instance.removeTrialTime(mRoleId.ToString());   
                    mShowTrialTime.gameObject.SetActive(false);
                }
            }
            // The pending cost is cleared and both swipe gates reopened, whether or not the unlock
            // went ahead.
            mUnlockNum = 0;
            mUnlockType = 0;
            mIsSlide1 = true;
            mIsSlide2 = true;
    }

    void ChargeCallBack(bool result, CommonType.PayType iap_id = CommonType.PayType.PAY_NULL, object param1 = null, object param2 = null)
    {
        UIManager.Instance.HideLoading();
        if (result)
        {
            // A successful payment marks the unlock as type 5 so BuyRole logs it without charging
            // in-game currency.
            mUnlockType = 5;
            BuyRole(true);
        }
        mIsSlide1 = true;
        mIsSlide2 = true;
    }
    public void Left(GameObject btn)
    {
        // Direction and distance are set before ShowRole, which reads them for the slide. mCurIdx
        // - 1 wraps from 0 to the last role.
        mRoleStage.isReallyLeft = true;
        mRoleStage.differIdx = 1;
        ShowRole(mCurIdx - 1);
    }
    void NeedLock(bool isNeedLock)
    {
        if (isNeedLock)
        {
            int roleId = mPlayer.mCurRoleId;
            int type = DataManager.Instance.characters.Get(roleId.ToString()).unlock_type;
            int num = DataManager.Instance.characters.Get(roleId.ToString()).unlock_num;
            // Types 1 and 2 show the price. Type 3 shows owned and required fragments and type 4
            // shows flies and required flies, for example "3/10". The coin icon is resized to 60
            // and the acceleration icon to 70.
            if (type == 1 || type == 2)
            {
                mLockNum.text = num.ToString();
                mLockNum.gameObject.SetActive(true);
            }
            else if (type == 4 || type == 3)
            {
                if (type == 3) mLockNum.text = User.Instance.GetItemNum(roleId).ToString() + "/" + num.ToString();
                else if (type == 4) mLockNum.text = User.Instance.GetFlyNum().ToString() + "/" + num.ToString();
            }
            mLockIcon.spriteName = DataManager.Instance.characters.Get(roleId.ToString()).unlock_icon;
            wlUtil.SetOriginSize(mLockIcon);
            if (mLockIcon.spriteName == "coinicon")
            {
                mLockIcon.SetDimensions(60, 60);
            }
            if (mLockIcon.spriteName == "accelerationpop")
            {
                mLockIcon.SetDimensions(70, 70);
            }
            //角色解锁显示
            mRoleLockBox.SetActive(true);
            // The padlock shows only when the role has no trial time, so a role on trial looks
            // playable.
            if (User.Instance.GetTrialTime(roleId.ToString()) == string.Empty)
            {
                mLock.SetActive(true);
            }
            else
            {
                mLock.SetActive(false);
            }
            mRoleUpWords.text = Localization.Get("lbl_ngui_jsjs");
            mRoleUpWords_0.text = Localization.Get("lbl_ngui_jsjs");
        }
        else
        {
            //解锁角色隐藏
            mRoleLockBox.SetActive(false);
            mLock.SetActive(false);
            mRoleUpWords.text = Localization.Get("lbl_ngui_jssj");
            mRoleUpWords_0.text = Localization.Get("lbl_ngui_jssj");
        }
    }

    public void Right(GameObject btn)
    {
        mRoleStage.isReallyLeft = false;
        mRoleStage.differIdx = 1;
        ShowRole(mCurIdx + 1);
    }
    //在调整主界面为滑动控制后，添加此方法用来判断处理滑动操作
    //滑动左右操作时，不进行滑动操作，直接执行点击事件
    public void ProcessSwipe()
    {
        // Swipes are disabled while either tutorial is running, so the guided taps cannot be
        // skipped.
        if (User.Instance.GetTutorial() == 0 || User.Instance.GetTaskTutorial() == 1)
        {
            return;
        }

        wlController.SwipeDirection sd = mController.getSwipeDirection();

        if (mIsSlide1 && mIsSlide2)
        {
            switch (sd)
            {
                case wlController.SwipeDirection.Null:
                    break;
                case wlController.SwipeDirection.Jump:
                    break;
                case wlController.SwipeDirection.Slide:
                    break;
                // A right swipe shows the previous character and a left swipe the next. Both
                // change characters only while both gates are open.
                case wlController.SwipeDirection.Right:
                    Left(null);
                    break;
                case wlController.SwipeDirection.Left:
                    Right(null);
                    break;
                default:
                    break;
            }
        }
    }

    //显示试玩的角色界面刷新
    void TrialTime()
    {
        // Called once a second through InvokeRepeating. When the trial string is empty,
        // CancelInvoke with no argument stops every invoke on this behaviour before ShowNormalInfo
        // runs.
        if (User.Instance.GetTrialTime(charData.id) != string.Empty)
        {
            time = User.Instance.GetTrialTime(charData.id);
            mShowTrialTime.gameObject.SetActive(true);
            mShowTrialTime.text = time;
        }
        else
        {
            CancelInvoke();
            ShowNormalInfo();
        }
    }

    //角色无限时间刷新
    void ShowNormalInfo()
    {
        // Hides the countdown and removes the role's stored trial entry.
        mShowTrialTime.gameObject.SetActive(false);
        User.Instance.removeTrialTime(charData.id);
    }

    public void ChangeRole0(GameObject btn)
    {
        // Stage slots 0 and 1 lie to the left and slots 3 and 4 to the right, two and one places
        // away; slot 2 is the centre and does nothing. mShowRole turns a slot into a character
        // index.
        mRoleStage.differIdx = 2;
        mRoleStage.isReallyLeft = true;
        ShowRole(mRoleStage.mShowRole[0]);
    }
    public void ChangeRole1(GameObject btn)
    {
        mRoleStage.differIdx = 1;
        mRoleStage.isReallyLeft = true;
        ShowRole(mRoleStage.mShowRole[1]);
    }
    public void ChangeRole2(GameObject btn)
    {
        Debug.Log("stagerole:same");
    }
    public void ChangeRole3(GameObject btn)
    {
        mRoleStage.differIdx = 1;
        mRoleStage.isReallyLeft = false;
        ShowRole(mRoleStage.mShowRole[3]);
    }
    public void ChangeRole4(GameObject btn)
    {
        mRoleStage.differIdx = 2;
        mRoleStage.isReallyLeft = false;
        ShowRole(mRoleStage.mShowRole[4]);
    }
    public void ChangeAct(GameObject btn)
    {
        // A random action from charData.randact plays only when the player is not running.
        // Random.Range with ints excludes the upper bound, so every entry can be picked and none
        // beyond it.
        if (!mPlayer.mAnimation.IsPlaying("run"))
        {
            mRandActTime = 1.5f;
            string actName = string.Empty;
            int ranIdx = Random.Range(0, charData.randact.Length);
            actName = charData.randact[ranIdx];
            mCurRole.animation.Play(actName);
        }
    }

    public void SetCamOldAttribute()
    {
        // Level mode: the camera renders to the screen with the depth and mask recorded in Init
        // and a skybox clear.
        mCamPlayer.targetTexture = null;
        mCamPlayer.depth = oldCamDepth;
        mCamPlayer.cullingMask = oldCamCullingMask;
        mCamPlayer.clearFlags = CameraClearFlags.Skybox;
    }

    public void SetCamNewAttribute()
    {
        // Menu mode: the camera renders into the texture it had at Init with a solid clear and
        // depth 1. The menu UI and the upgrade panel display that texture.
        mCamPlayer.targetTexture = oldCamTexture;
        mCamPlayer.clearFlags = CameraClearFlags.SolidColor;
        mCamPlayer.depth = 1f;
        //禁止渲染关卡
        mCamPlayer.cullingMask = 1 << LayerMask.NameToLayer("player");
    }
}
