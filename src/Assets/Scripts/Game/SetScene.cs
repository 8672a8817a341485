/*
 * Drives the main-menu settings panel: the music and sound-effect volume bars, a push-notification
 * switch, gift-code redemption, an about popup, and the continue button that returns to play. It
 * also drives a set of admin screens that query, add, modify and delete campaign and gift-code
 * records on the server. Init must run before any handler, because it finds every widget by its
 * hierarchy path and wires the click and toggle callbacks. Server work follows one pattern: a
 * handler fills an ActionParam, shows the loading indicator and calls Net.Instance.Send with an
 * action number and a callback. Each callback hides the loading indicator, treats a null result as
 * a network failure and branches on the integer "result" field, where 0 means success. The admin
 * screen reuses the same four buttons in its query, add and modify states, rebinding their labels
 * and handlers each time, and mCurAdminOp picks the campaign or gift-code branch at every step.
 */
using UnityEngine;

public class SetScene : MonoBehaviour
{
    /// <summary>
    /// Number of bars in each volume meter and the top volume step. Steps run from 0 to this value
    /// and become a 0..1 volume by dividing by 6.
    /// </summary>
    const int VOL_COUNT = 6;
    UISprite[] mMusicBar;//UI音乐音量图
    UISprite[] mSoundBar;//UI声音音量图
    UILabel mInputLabel;//输入的礼品兑换码
    UISprite mBtnClose;
    UISprite mBtnOpen;
    /// <summary>
    /// Set by controlSound, and true exactly when the sound-effect step is 0.
    /// </summary>
    public bool isSoundNull;//是否静音

    //当管理员操作为修改时，需要依次显示info信息
    public enum AdminOption
    {
        CAMPAIGN,
        GIFTCODE,
        NONE,
    };

    //礼品兑换奖励信息
    public struct Gift
    {
        public int RewardType;//奖励类型
        public int RewardPara;//奖励参数
        public int RewardNum;//奖励大小
    };

    /// <summary>
    /// ReductionScene reaches mBtnGift, mBtnHelp, mBtnSet and mPauseTitle through
    /// UIManager.Instance.mSetSceneScript, which needs them to be public.
    /// </summary>
    public GameObject mPauseTitle { get; set; }
    public GameObject mContinueBtn { get; set; }
    public GameObject mBtnGift { get; set; }
    public GameObject mBtnHelp { get; set; }
    public GameObject mBtnSet { get; set; }

    //显示礼品兑换界面flag
    private UIToggle mSetBtn;
    private UIToggle mGiftToggle;
    private UIToggle mHelpToggle;
    private UIToggle mOtherToggle;

    //兑换礼品部分
    private GameObject mAboutBtn;
    private GameObject mAdministratorBtn;
    private GameObject mAdminCampBtn;
    private GameObject mAdminScene;
    private GameObject mAdminSceneSub;
    private GameObject mCampDetl;
    private GameObject mGiftDetl;
    private GameObject mInputBox;
    private GameObject mAdminCloseBtn;
    private GameObject mAdminEnterBtn;
    private GameObject mAdminDeleteBtn;
    private GameObject mAdminAddBtn;
    private UILabel[] mCampDetls;
    private UILabel[] mGiftDetls;
    /// <summary>
    /// True while campaign details returned by a query are on screen. Update lays out the detail
    /// rows every frame only while it is set, and every send or close clears it.
    /// </summary>
    private bool mIsAdminModifing;
    /// <summary>
    /// Selects the campaign or gift-code branch in every admin query, add, modify and delete. It
    /// stays NONE until OpenAdminScene sets it.
    /// </summary>
    private AdminOption mCurAdminOp;
    /// <summary>
    /// Campaign id from the last successful query, sent as param0 by ModifyAdminInfo, so a campaign
    /// must be queried before it is modified.
    /// </summary>
    private string mCampaignId;
    private string mGiftCode;
    /// <summary>
    /// Last code submitted by cashPrizes; it is kept after the input label is cleared.
    /// </summary>
    public string CDkey { get; set; }

    //删除玩家数据
    private GameObject mDelConsumBtn;
    private GameObject mNotDelConsumBtn;
    private UIInput mCycleInput;
    /// <summary>
    /// Chosen by DeleteConsumerData or NotDeleteConsumerData and sent as IsDelete by
    /// ModifyDeleteData. It is false until one of them runs.
    /// </summary>
    private bool mIsDeleteConsumer;

    public GameObject mSetbg { get; set; }//背景图
    private GameObject AboutScene;//关于界面
    private GameObject AboutSceneSub;//关于界面
    public GameObject AboutBar { get; set; }//关于界面按钮
    private GameObject CloseAboutSceneBtn;//关闭关于界面按钮

    /// <summary>
    /// Three slots, one per reward returned by a gift exchange. Gift is a struct, so
    /// GiftExchangeCallBack writes the fields of each array element in place.
    /// </summary>
    public Gift[] mExchangeGifts { get; set; }//礼品兑换信息
    /// <summary>
    /// Both steps start at the top value, VOL_COUNT.
    /// </summary>
    int mMusicNum = VOL_COUNT;//音量数值
    int mSoundNum = VOL_COUNT;//声音音量数值
    /// <summary>
    /// Flipped by PushNotification, which redraws the two switch sprites from it.
    /// </summary>
    bool isPushNotification = true;//是否开启推送功能，true：开启，false：关闭

    /// <summary>
    /// Setup is done in Init instead of here.
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// While campaign details are shown, stacks the nine detail rows so each sits below the
    /// previous one, leaving room for that row's label height. It runs every frame, so rows move as
    /// label text grows. Example: row 0 at y = 0 with a label 30 high gives offsetY 72.5, so row 1
    /// goes to 0 - 72.5 - 20 = -92.5.
    /// </summary>
    void Update()
    {
        if (mIsAdminModifing)
        {
            float offsetY = 42.5f + mCampDetls[0].localSize.y;
            float curDetlY = mCampDetls[0].transform.parent.localPosition.y;
            for (int i = 1; i < 9; i++)
            {
                // x is fixed at 4; only y follows the previous row.
                mCampDetls[i].transform.parent.localPosition = new Vector3(4, (curDetlY - offsetY - 20f), 0);
                offsetY = 42.5f + mCampDetls[i].localSize.y;
                curDetlY = mCampDetls[i].transform.parent.localPosition.y;
            }
        }
    }

    /// <summary>
    /// Must be called before the panel is used. It builds the volume bar arrays, finds every widget
    /// by its path under the UI root or this object, fills localized labels and binds all handlers.
    /// </summary>
    public void Init()
    {

        //开始 兑换礼品部分代码
        mIsAdminModifing = false;
        mCurAdminOp = AdminOption.NONE;
        // Zeroed structs; each successful exchange overwrites all three slots.
        mExchangeGifts= new Gift[3];
        {
            //音乐按钮
            mMusicBar = new UISprite[VOL_COUNT];
            mSoundBar = new UISprite[VOL_COUNT];
            GameObject menuother = wlUtil.Find(UIManager.Instance.UIRoot, "mainmenu/menus/menuother");
            // Bar i comes from the objects named with suffixes _0 to _5, so index order matches
            // the fill order used by controlVol and controlSound.
            for (int i = 0; i < VOL_COUNT; i++)
            {
                mMusicBar[i] = wlUtil.Find(menuother, "othersetting/musicbg_bar_" + i + "/Sprite").GetComponent<UISprite>();
                mSoundBar[i] = wlUtil.Find(menuother, "othersetting/soundbg_bar_" + i + "/Sprite").GetComponent<UISprite>();
            }

            // The admin entry is hidden by default.
            wlUtil.Find(gameObject, "othersetting/admin").SetActive(false);
            mPauseTitle = wlUtil.Find(menuother, "othersetting/set_title_down");
            mContinueBtn = wlUtil.Find(menuother, "othersetting/set_title_down/btn");
            mBtnGift = wlUtil.Find(menuother, "other_title/but_othergift");
            mBtnHelp = wlUtil.Find(menuother, "other_title/but_otherhelp");
            mGiftToggle = wlUtil.Find(menuother, "other_title/but_othergift").GetComponent<UIToggle>();
            mHelpToggle = wlUtil.Find(menuother, "other_title/but_otherhelp").GetComponent<UIToggle>();
            mOtherToggle = wlUtil.Find(menuother, "other_title/but_othersetting").GetComponent<UIToggle>();
            mBtnSet = wlUtil.Find(menuother, "other_title/but_othersetting");
            mBtnClose = wlUtil.Find(menuother, "othersetting/btn_close_bg").GetComponent<UISprite>();
            mBtnOpen = wlUtil.Find(menuother, "othersetting/btn_open_bg").GetComponent<UISprite>();
            mInputLabel = wlUtil.Find(menuother, "othergift/background/enter_script/lb060").GetComponent<UILabel>();
            mSetbg = wlUtil.Find(gameObject, "othersetting/background");
            mAboutBtn = wlUtil.Find(gameObject, "othersetting/about/aboutbtn");
            wlUtil.Find(gameObject, "othersetting/about/aboutbtn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gy");
            wlUtil.Find(gameObject, "othersetting/about/aboutbtn/Label/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gy");
            //关于界面
            AboutScene = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/about_scene");
            UIManager.Instance.SetBackground(wlUtil.Find(UIManager.Instance.UIRoot, "otherui/about_scene/background1").GetComponent<UISprite>());
            AboutSceneSub = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/about_scene/bg_root");
            AboutBar = wlUtil.Find(gameObject, "othersetting/about");
            CloseAboutSceneBtn = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/about_scene/close_item");

            mSetBtn = wlUtil.Find(UIManager.Instance.mMainMenuBtn, "other_down_but").GetComponent<UIToggle>();


            // Each of the four toggles logs an analytics event and plays the click sound only when
            // it turns on. onChange also fires when a toggle turns off, and the value check
            // filters that out.
            EventDelegate.Add(mSetBtn.onChange, () =>
            {
                if (mSetBtn.value)
                {
                    DCEvent.onEvent("点设置");
                    AudioController.Play("button");
                }
            });
            EventDelegate.Add(mGiftToggle.onChange, () =>
            {
                if (mGiftToggle.value)
                {
                    DCEvent.onEvent("点礼品");
                    AudioController.Play("button");
                }
            });
            EventDelegate.Add(mHelpToggle.onChange, () =>
            {
                if (mHelpToggle.value)
                {
                    DCEvent.onEvent("点帮助");
                    AudioController.Play("button");
                }
            });
            EventDelegate.Add(mOtherToggle.onChange, () =>
            {
                if (mOtherToggle.value)
                {
                    DCEvent.onEvent("点其他");
                    AudioController.Play("button");
                }
            });

            wlUtil.Find(gameObject, "othergift/lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qsrdhm");
            wlUtil.Find(gameObject, "othergift/background/enter/lb061").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dh");
            // UIEventListener.onClick is assigned, not added to, so each widget keeps a single
            // handler and a later assignment replaces an earlier one.
            UIEventListener.Get(mContinueBtn).onClick = ContinueGame;//继续游戏
            UIEventListener.Get(wlUtil.Find(gameObject, "othersetting/box1/vol+")).onClick = volAdd;//加音量
            UIEventListener.Get(wlUtil.Find(gameObject, "othersetting/box1/vol-")).onClick = volMinus;//减音量
            UIEventListener.Get(wlUtil.Find(gameObject, "othersetting/box2/sound+")).onClick = soundAdd;//加声音
            UIEventListener.Get(wlUtil.Find(gameObject, "othersetting/box2/sound-")).onClick = soundMinus;//减声音
            UIEventListener.Get(wlUtil.Find(gameObject, "othergift/background/enter")).onClick = cashPrizes;//兑换礼品
            UIEventListener.Get(wlUtil.Find(gameObject, "othersetting/btn_close_bg")).onClick = PushNotification;//推送通知
            UIEventListener.Get(wlUtil.Find(gameObject, "othersetting/btn_open_bg")).onClick = PushNotification;//推送通知
            // These two lines bind the sprite objects found from menuother, and the two lines
            // above bind the ones found under this object. Because of =, a repeated binding on the
            // same object still calls PushNotification once per click.
            UIEventListener.Get(((mBtnOpen).gameObject)).onClick = PushNotification;//推送通知
            UIEventListener.Get(((mBtnClose).gameObject)).onClick = PushNotification;//推送通知
            UIEventListener.Get(mAboutBtn).onClick = AboutUs;//关于
            UIEventListener.Get(CloseAboutSceneBtn).onClick = CloseAboutUs;//关闭关于界面
        }
    }

    /// <summary>
    /// Shows the about popup and scales its content up from zero; CloseAboutUs reverses this.
    /// </summary>
    void AboutUs(GameObject btn)
    {
        AudioController.Play("button");
        AboutScene.SetActive(true);
        // ScaleFrom animates from zero back to the current scale, which is why OnHide resets the
        // scale to one.
        iTween.ScaleFrom(AboutSceneSub, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));

    }

    /// <summary>
    /// Swaps the administration menu for the delete-data screen.
    /// </summary>
    void DelConsumer(GameObject btn)
    {
        UIManager.Instance.mAdministrationScene.SetActive(false);
        UIManager.Instance.mDeleteDataScene.SetActive(true);
    }

    //开始 兑换礼品部分代码
    void OpenAdministration(GameObject btn)
    {
        UIManager.Instance.mAdministrationScene.SetActive(true);
    }
    /// <summary>
    /// Entry to the admin record screen. The campaign button selects CAMPAIGN and any other button
    /// selects GIFTCODE. The screen is then reset to its query state before it is shown and
    /// animated in.
    /// </summary>
    void OpenAdminScene(GameObject btn)
    {
        UIManager.Instance.mAdministrationScene.SetActive(false);
        AudioController.Play("button");
        if (btn == mAdminCampBtn)
        {
            mCurAdminOp = SetScene.AdminOption.CAMPAIGN;
        }
        else
        {
            mCurAdminOp = SetScene.AdminOption.GIFTCODE;
        }
        BeforeOpenAdminScene();
        mAdminScene.SetActive(true);

        iTween.ScaleFrom(mAdminSceneSub, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
    }
    /// <summary>
    /// Query state: only the id/code input box is visible, and the four shared buttons become
    /// Cancel, Query, Delete and Add. Later states rebind these same buttons, so reopening the
    /// screen must go through here to restore the query handlers.
    /// </summary>
    void BeforeOpenAdminScene()
    {
        mGiftDetl.SetActive(false);
        mCampDetl.SetActive(false);
        mInputBox.SetActive(true);

        mAdminCloseBtn.SetActive(true);
        mAdminEnterBtn.SetActive(true);
        mAdminDeleteBtn.SetActive(true);
        mAdminAddBtn.SetActive(true);

        wlUtil.Find(mAdminCloseBtn, "Label").GetComponent<UILabel>().text = ("取消");
        UIEventListener.Get(mAdminCloseBtn).onClick = CloseAdminScene;
        wlUtil.Find(mAdminEnterBtn, "Label").GetComponent<UILabel>().text = ("查询");
        UIEventListener.Get(mAdminEnterBtn).onClick = CheckEventInfo;
        wlUtil.Find(mAdminDeleteBtn, "Label").GetComponent<UILabel>().text = ("删除");
        UIEventListener.Get(mAdminDeleteBtn).onClick = DeleteEventInfo;
        wlUtil.Find(mAdminAddBtn, "Label").GetComponent<UILabel>().text = ("添加");
        UIEventListener.Get(mAdminAddBtn).onClick = AddAdminInfo;

    }
    /// <summary>
    /// Modify state, entered after a successful query. It shows the detail panel for the current
    /// mode, hides the input and leaves two buttons: Delete becomes Cancel and closes the screen,
    /// and Enter becomes Modify.
    /// </summary>
    void BeforeModifyAdmin()
    {
        if (mCurAdminOp == AdminOption.CAMPAIGN)
        {
            mCampDetl.SetActive(true);
            mGiftDetl.SetActive(false);
        }
        else
        {
            mCampDetl.SetActive(false);
            mGiftDetl.SetActive(true);
        }

        mInputBox.SetActive(false);
        mAdminCloseBtn.SetActive(false);
        mAdminEnterBtn.SetActive(true);
        mAdminDeleteBtn.SetActive(true);
        mAdminAddBtn.SetActive(false);

        wlUtil.Find(mAdminDeleteBtn, "Label").GetComponent<UILabel>().text = "取消";
        UIEventListener.Get(mAdminDeleteBtn).onClick = CloseAdminScene;
        wlUtil.Find(mAdminEnterBtn, "Label").GetComponent<UILabel>().text = "修改";
        UIEventListener.Get(mAdminEnterBtn).onClick = ModifyAdminInfo;

    }
    /// <summary>
    /// Deletes the record named in the input box. A campaign id is parsed with wlUtil.ToInt and
    /// sent as a number; a gift code is sent as the raw text.
    /// </summary>
    void DeleteEventInfo(GameObject btn)
    {
        string mCurIndex = wlUtil.Find(mInputBox, "input_here").GetComponent<UILabel>().text;

        ActionParam actParam = new ActionParam();
        UIManager.Instance.ShowLoading();
        if (mCurAdminOp == AdminOption.CAMPAIGN)
        {
            actParam["CampaignId"] = wlUtil.ToInt(mCurIndex);
            Net.Instance.Send(20025, AfterDeleteAdmin, actParam);
        }
        else
        {
            actParam["GiftCode"] = mCurIndex;
            Net.Instance.Send(20029, AfterDeleteAdmin, actParam);
        }

    }
    /// <summary>
    /// Switches the already open screen to the add state and replays the scale-in animation.
    /// </summary>
    void AddAdminInfo(GameObject btn)
    {
        BeforeAddAdminInfo();

        mAdminScene.SetActive(true);

        iTween.ScaleFrom(mAdminSceneSub, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
    }
    /// <summary>
    /// Same layout as the modify state, except Enter becomes Confirm and calls ConfirmAddAdminInfo.
    /// The detail labels keep whatever text they last held, and that text is what gets sent.
    /// </summary>
    void BeforeAddAdminInfo()
    {
        if (mCurAdminOp == AdminOption.CAMPAIGN)
        {
            mCampDetl.SetActive(true);
            mGiftDetl.SetActive(false);
        }
        else
        {
            mCampDetl.SetActive(false);
            mGiftDetl.SetActive(true);
        }

        mInputBox.SetActive(false);
        mAdminCloseBtn.SetActive(false);
        mAdminEnterBtn.SetActive(true);
        mAdminDeleteBtn.SetActive(true);
        mAdminAddBtn.SetActive(false);

        wlUtil.Find(mAdminDeleteBtn, "Label").GetComponent<UILabel>().text = "取消";
        UIEventListener.Get(mAdminDeleteBtn).onClick = CloseAdminScene;
        wlUtil.Find(mAdminEnterBtn, "Label").GetComponent<UILabel>().text = "确定";
        UIEventListener.Get(mAdminEnterBtn).onClick = ConfirmAddAdminInfo;

    }
    /// <summary>
    /// Sends the detail labels as param0 onward: 9 fields for a campaign, 14 for a gift code.
    /// </summary>
    void ConfirmAddAdminInfo(GameObject btn)
    {
        mIsAdminModifing = false;
        ActionParam actParam = new ActionParam();
        UIManager.Instance.ShowLoading();
        if (mCurAdminOp == AdminOption.CAMPAIGN)
        {
            for (int i = 0; i < 9; i++)
            {
                actParam["param" + i] = mCampDetls[i].text;
            }
            Net.Instance.Send(20026, AfterConfirmAddInfo, actParam);
        }
        else
        {
            for (int i = 0; i < 14; i++)
            {
                actParam["param" + i] = mGiftDetls[i].text;
            }
            Net.Instance.Send(20030, AfterConfirmAddInfo, actParam);
        }
    }

    /// <summary>
    /// Shared by both add actions; any nonzero result shows the same error text.
    /// </summary>
    void AfterConfirmAddInfo(ActionResult result)
    {
        UIManager.Instance.HideLoading();
        if (result == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_mwl"), null);
            return;
        }
        int mCurOpResult = result.Get<int>("result");
        if (mCurOpResult == 0)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_tjcg"), null);
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_gscw"), null);
        }
    }

    /// <summary>
    /// Queries one record. The reply callback fills the detail labels and moves to the modify state
    /// only on success.
    /// </summary>
    void CheckEventInfo(GameObject btn)
    {
        string mCurIndex = wlUtil.Find(mInputBox, "input_here").GetComponent<UILabel>().text;

        ActionParam actParam = new ActionParam();
        UIManager.Instance.ShowLoading();
        if (mCurAdminOp == AdminOption.CAMPAIGN)
        {
            actParam["CampaignId"] = wlUtil.ToInt(mCurIndex);
            Net.Instance.Send(20023, AfterCheckCampaignById, actParam);
        }
        else
        {
            actParam["GiftCode"] = mCurIndex;
            Net.Instance.Send(20027, AfterCheckGiftByCode, actParam);
        }

    }

    /// <summary>
    /// For a campaign, param0 is the stored id and param1..param9 carry labels 0..8 (param i =
    /// label i-1). For a gift code, param0..param12 carry labels 0..12, where label 0 holds the
    /// code from the query.
    /// </summary>
    void ModifyAdminInfo(GameObject btn)
    {
        mIsAdminModifing = false;
        ActionParam actParam = new ActionParam();
        UIManager.Instance.ShowLoading();
        if (mCurAdminOp == AdminOption.CAMPAIGN)
        {
            actParam["param0"] = mCampaignId;
            for (int i = 1; i < 10; i++)
            {
                actParam["param" + i] = mCampDetls[i - 1].text;
            }
            Net.Instance.Send(20024, AfterModifyAdmin, actParam);
        }
        else
        {
            for (int i = 0; i < 13; i++)
            {
                actParam["param" + i] = mGiftDetls[i].text;
            }
            Net.Instance.Send(20028, AfterModifyAdmin, actParam);
        }
    }
    /// <summary>
    /// Same pattern as AfterConfirmAddInfo, with a different success text.
    /// </summary>
    void AfterModifyAdmin(ActionResult result)
    {
        UIManager.Instance.HideLoading();
        if (result == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_mwl"), null);
            return;
        }
        int mCurOpResult = result.Get<int>("result");
        if (mCurOpResult == 0)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_xgcg"), null);
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_gscw"), null);
        }
    }
    /// <summary>
    /// On failure, both modes reuse the error text that AfterCheckCampaignById shows for an unknown
    /// id.
    /// </summary>
    void AfterDeleteAdmin(ActionResult result)
    {
        UIManager.Instance.HideLoading();
        if (result == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_mwl"), null);
            return;
        }
        int mCurOpResult = result.Get<int>("result");
        if (mCurOpResult == 0)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_sccg"), null);
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_jsidcw"), null);
        }
    }
    /// <summary>
    /// On success, copies the nine campaign fields into the detail labels in the order
    /// ModifyAdminInfo sends them back, stores the id and enables the per-frame layout in Update.
    /// It then switches to the modify state.
    /// </summary>
    void AfterCheckCampaignById(ActionResult result)
    {
        UIManager.Instance.HideLoading();
        if (result == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_mwl"), null);
            return;
        }
        int mCurOpResult = result.Get<int>("result");
        if (mCurOpResult == 0)
        {
            // Kept as a string because it is sent back unchanged as param0.
            mCampaignId = result.Get<int>("Id").ToString();
            mCampDetls[0].text = result.Get<string>("Name");
            mCampDetls[1].text = result.Get<string>("Content");
            mCampDetls[2].text = result.Get<string>("Reward");
            mCampDetls[3].text = result.Get<int>("EventType").ToString();
            mCampDetls[4].text = result.Get<int>("Param1").ToString();
            mCampDetls[5].text = result.Get<int>("Param2").ToString();
            mCampDetls[6].text = result.Get<string>("DateStart");
            mCampDetls[7].text = result.Get<string>("DateEnd");
            mCampDetls[8].text = result.Get<int>("State").ToString();
            mIsAdminModifing = true;

            BeforeModifyAdmin();
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_jsidcw"), null);
        }
    }

    /// <summary>
    /// Label layout: 0 is the code and 1 the state. Labels 2-4, 5-7 and 8-10 hold the type,
    /// parameter and amount of rewards 1 to 3. Label 11 is the start date and 12 the end date.
    /// </summary>
    void AfterCheckGiftByCode(ActionResult result)
    {
        UIManager.Instance.HideLoading();
        if (result == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_mwl"), null);
            return;
        }
        int mCurOpResult = result.Get<int>("result");
        if (mCurOpResult == 0)
        {
            mGiftCode = result.Get<string>("GiftCode");
            mGiftDetls[0].text = mGiftCode;
            mGiftDetls[1].text = result.Get<int>("State").ToString();
            for (int i = 0; i < 3; i++)
            {
                // For i = 1 the reward fields land in labels 5, 6 and 7; the server field names
                // count from 1.
                mGiftDetls[i * 3 + 2].text = result.Get<int>("rewardType" + (i + 1)).ToString();
                mGiftDetls[i * 3 + 3].text = result.Get<int>("rewardPara" + (i + 1)).ToString();
                mGiftDetls[i * 3 + 4].text = result.Get<int>("rewardNum" + (i + 1)).ToString();
            }
            mGiftDetls[11].text = result.Get<string>("DateStart");
            mGiftDetls[12].text = result.Get<string>("DateEnd");
            BeforeModifyAdmin();
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_cwid"), null);
        }
    }

    /// <summary>
    /// Scales the admin content down to zero, then iTween calls OnHideAdmin by name on this object,
    /// so renaming that method silently breaks the close.
    /// </summary>
    void CloseAdminScene(GameObject btn)
    {
        AudioController.Play("button");
        mIsAdminModifing = false;
        iTween.ScaleTo(mAdminSceneSub, iTween.Hash(
            "scale", new Vector3(0, 0, 0),
            "easetype", iTween.EaseType.easeInBack,
            "time", 0.2f,
            "oncomplete", "OnHideAdmin",
            "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Deactivates the screen and restores the content scale to one. Without the reset, the next
    /// ScaleFrom in OpenAdminScene or AddAdminInfo would animate to zero instead of full size.
    /// </summary>
    void OnHideAdmin()
    {
        mAdminScene.SetActive(false);
        mAdminSceneSub.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Closes the administration menu without animation.
    /// </summary>
    void CloseAdministration(GameObject btn)
    {
        AudioController.Play("button");
        UIManager.Instance.mAdministrationScene.SetActive(false);
    }

    //结束 兑换礼品部分代码

    void CloseAboutUs(GameObject btn)
    {
        // Mirrors CloseAdminScene: OnHide is called by name when the shrink finishes.
        AudioController.Play("button");
        iTween.ScaleTo(AboutSceneSub, iTween.Hash(
            "scale", new Vector3(0, 0, 0),
            "easetype", iTween.EaseType.easeInBack,
            "time", 0.2f,
            "oncomplete", "OnHide",
            "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Resets the scale so the next ScaleFrom in AboutUs has a full size to grow to.
    /// </summary>
    void OnHide()
    {
        AboutScene.SetActive(false);
        AboutSceneSub.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Hides this panel and returns to play. It calls test() on the countdown scene script,
    /// restores the menu button and menus, resumes music and re-enables the boss camera. Finally it
    /// puts the settings panel back into its menu layout.
    /// </summary>
    void ContinueGame(GameObject btn)
    {
        AudioController.Play("button");
        gameObject.SetActive(false);
        UIManager.Instance.mCountDownSceneScript.test();
        UIManager.Instance.mMainMenu.SetActive(false);
        UIManager.Instance.mMainMenuBtn.SetActive(true);
        UIManager.Instance.mMainMenus.SetActive(true);
        AboutBar.SetActive(true);

        AudioController.UnpauseMusic(0.5f);
        // The boss camera turns back on whenever a boss exists, except inside a stage whose task
        // type is 33, where it is left as it is.
        if (Player.Instance.mBoss != null)
        {
            if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
            {
                if (StageManager.Instance.GetTaskType() != 33)
                    Player.Instance.mBoss.mCamera.SetActive(true);
            }
            else
            {
                Player.Instance.mBoss.mCamera.SetActive(true);
            }
        }

        ReductionScene();

    }

    /// <summary>
    /// Undoes the pause layout: the gift and help tabs are shown again, the settings tab returns to
    /// (-240, -8) and the pause title is hidden. The menu background, role view and panel
    /// background come back while the settings scene is hidden.
    /// </summary>
    void ReductionScene()
    {
        Debug.Log("*&*&*&*&*&*&*&*&*&*&*&*&*&");
        UIManager.Instance.mSetSceneScript.mBtnGift.SetActive(true);
        UIManager.Instance.mSetSceneScript.mBtnHelp.SetActive(true);
        UIManager.Instance.mSetSceneScript.mBtnSet.transform.localPosition = new Vector3(-240, -8, 0);
        UIManager.Instance.mSetSceneScript.mPauseTitle.SetActive(false);
        UIManager.Instance.mBackgroundImage.gameObject.SetActive(true);
        UIManager.Instance.mMenurole.SetActive(true);
        UIManager.Instance.mSetScene.SetActive(false);
        mSetbg.SetActive(true);
    }

    /// <summary>
    /// Flips the flag and swaps sprites on both halves. When on, open shows open1 and close shows
    /// close2; when off, they show open2 and close1. Both the displayed sprite and
    /// UIButton.normalSprite change, so the button's normal state matches, and then
    /// wlUtil.SetOriginSize is applied to each.
    /// </summary>
    void PushNotification(GameObject btn)
    {
        AudioController.Play("button");
        isPushNotification = !isPushNotification;
        Debug.Log(isPushNotification);
        if (isPushNotification == true)
        {
            mBtnClose.spriteName = "close2";
            mBtnOpen.spriteName = "open1";
            mBtnOpen.GetComponent<UIButton>().normalSprite = "open1";
            mBtnClose.GetComponent<UIButton>().normalSprite = "close2";

        }
        // This check comes after the first block, but the two conditions exclude each other, so
        // exactly one block runs.
        if (isPushNotification == false)
        {
            mBtnClose.spriteName = "close1";
            mBtnOpen.spriteName = "open2";
            mBtnOpen.GetComponent<UIButton>().normalSprite = "open2";
            mBtnClose.GetComponent<UIButton>().normalSprite = "close1";
        }
        wlUtil.SetOriginSize(mBtnClose);
        wlUtil.SetOriginSize(mBtnOpen);
    }

    //加音量
    void volAdd(GameObject btn)
    {
        // Raises the music step by one, clamped to VOL_COUNT, and controlVol then redraws the bars
        // and sets the volume. volMinus, soundAdd and soundMinus work the same way, with a floor
        // of 0 or on the sound step.
        DCEvent.onEvent("点音量");
        AudioController.Play("button");
        mMusicNum = mMusicNum + 1;
        if (mMusicNum > VOL_COUNT)
            mMusicNum = VOL_COUNT;
        controlVol(mMusicNum);
    }
    //减音量
    void volMinus(GameObject btn)
    {
        DCEvent.onEvent("点音量");
        AudioController.Play("button");
        // Clamped at 0, which silences music.
        mMusicNum = mMusicNum - 1;
        if (mMusicNum < 0)
            mMusicNum = 0;
        controlVol(mMusicNum);
    }
    //加声音
    void soundAdd(GameObject btn)
    {
        DCEvent.onEvent("点音量");
        AudioController.Play("button");
        mSoundNum = mSoundNum + 1;
        if (mSoundNum > VOL_COUNT)
            mSoundNum = VOL_COUNT;
        controlSound(mSoundNum);
    }
    //减声音
    void soundMinus(GameObject btn)
    {
        DCEvent.onEvent("点音量");
        AudioController.Play("button");
        mSoundNum = mSoundNum - 1;
        if (mSoundNum < 0)
            mSoundNum = 0;
        controlSound(mSoundNum);
    }

    //兑换礼品部分
    void cashPrizes(GameObject btn)
    {
        // Sends the typed code as ExchangeCode. The input label is cleared right away and the code
        // stays in CDkey.
        AudioController.Play("button");
        // 兑换礼品与服务器通讯
        ActionParam actParam = new ActionParam();
        CDkey = mInputLabel.text;

        mInputLabel.text = string.Empty;
        actParam["ExchangeCode"] = CDkey;
        Net.Instance.Send(20021, GiftExchangeCallBack, actParam);
        UIManager.Instance.ShowLoading();
    }

    /// <summary>
    /// Result 0 is success: up to three rewards are read from RewardType1..3, RewardPara1..3 and
    /// RewardNum1..3. Only rewards with an amount above 0 are queued to the reward popup. Results 1
    /// to 3 show the invalid-code message, and any other value is treated like a network failure.
    /// </summary>
    public void GiftExchangeCallBack(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();

        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wngz"), null); // "网络有问题，请稍后再试!"
            return;
        }
        int back = actionResult.Get<int>("result");
        if (back == 0)
        {
            //切换到领取奖励界面
            for (int idx = 1; idx <= 3; ++idx)
            {
                mExchangeGifts[idx - 1].RewardType = actionResult.Get<int>("RewardType" + idx);
                mExchangeGifts[idx - 1].RewardPara = actionResult.Get<int>("RewardPara" + idx);
                mExchangeGifts[idx - 1].RewardNum = actionResult.Get<int>("RewardNum" + idx);
                if (mExchangeGifts[idx - 1].RewardNum > 0)
                {
                    UIManager.Instance.mTaskOpCheSceneScript.AddReward(CommonType.TitleType.EXCHANGE_SUC, "恭喜你获得", mExchangeGifts[idx - 1].RewardType, mExchangeGifts[idx - 1].RewardPara, mExchangeGifts[idx - 1].RewardNum);
                }
            }

            // The popup opens only when its flag is false. Setting the flag first keeps a second
            // exchange from opening it again while it is flagged.
            if (UIManager.Instance.mTaskOpCheSceneScript.flag == false)
            {
                UIManager.Instance.mTaskOpCheSceneScript.flag = true;
                UIManager.Instance.ShowPopBox(null);
            }
        }
        else if (back >= 1 && back <= 3)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.EXCHANGE_FAIL, Localization.Get("lbl_ngui_wxdhm"), null); // "您输入的兑换码为无效兑换码，请重新输入!"
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wngz"), null); // "网络有问题，请稍后再试!"
            Debug.Log("礼品兑换出现未知错误！");
        }
    }

    /// <summary>
    /// Same outcome as GiftExchangeCallBack for rewards delivered as a CDkeyInfo array, except that
    /// every entry is queued whatever its amount. Failure always shows the invalid-code message.
    /// </summary>
    public void OnCDkeyInfo(bool result, NetworkManager.CDkeyInfo[] lb)
    {
        if (result)
        {
            //切换到领取奖励界面
            for (int idx = 0; idx < lb.Length; ++idx)
            {
                UIManager.Instance.mTaskOpCheSceneScript.AddReward(CommonType.TitleType.EXCHANGE_SUC, "恭喜你获得", lb[idx].reward_type, lb[idx].reward_param, lb[idx].reward_num);
            }

            if (UIManager.Instance.mTaskOpCheSceneScript.flag == false)
            {
                UIManager.Instance.mTaskOpCheSceneScript.flag = true;
                UIManager.Instance.ShowPopBox(null);
            }
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.EXCHANGE_FAIL, Localization.Get("lbl_ngui_wxdhm"), null);
            return;
        }

    }

    //控制音量大小的函数
    public void controlVol(int num)
    {
        // Lights bars 0..num-1 and hides the rest, so num must be within 0..VOL_COUNT. Example:
        // num 4 shows four bars and sets music volume to 4 / 6 ≈ 0.67.
        for (int i = 0; i < num; i++)
        {
            mMusicBar[i].gameObject.SetActive(true);
        }
        for (int i = num; i < VOL_COUNT; i++)
        {
            mMusicBar[i].gameObject.SetActive(false);
        }
        // The previous volume is read before it changes. When music was at 0 or below and is now
        // raised, music restarts: bgmusic while the player is active, menumusic otherwise.
        float volTemp = AudioController.GetCategoryVolume("music");
        AudioController.SetCategoryVolume("music", num / 6f);
        if (num > 0 && volTemp <= 0)
        {
            if (Player.Instance.IsActive())
            {
                AudioController.PlayMusic("bgmusic", Player.Instance.mAudioTransform);
            }
            else
            {
                AudioController.PlayMusic("menumusic", Player.Instance.mAudioTransform);
            }
        }
    }
    //控制音效大小的函数
    public void controlSound(int num)
    {
        // Same bar logic for sound effects. The sfx category gets num / 6, and isSoundNull follows
        // num == 0.
        for (int i = 0; i < num; i++)
        {
            mSoundBar[i].gameObject.SetActive(true);
        }
        for (int i = num; i < VOL_COUNT; i++)
        {
            mSoundBar[i].gameObject.SetActive(false);
        }
        AudioController.SetCategoryVolume("sfx", num / 6f);
        if (num == 0)
            isSoundNull = true;
        else
            isSoundNull = false;
    }

    /// <summary>
    /// Hides the delete-data screen.
    /// </summary>
    void CloseDeleteData(GameObject btn)
    {
        UIManager.Instance.mDeleteDataScene.SetActive(false);
    }

    /// <summary>
    /// Sends the cleanup cycle and the delete choice. The cycle must parse to at least 1; otherwise
    /// a message is shown and nothing is sent. IsDelete goes as the text of the bool, True or
    /// False.
    /// </summary>
    void ModifyDeleteData(GameObject btn)
    {
        //删除玩家数据
        int cycle = wlUtil.ToInt(mCycleInput.value);
        if (cycle > 0)
        {
            ActionParam actParam = new ActionParam();
            actParam["IsDelete"] = mIsDeleteConsumer.ToString();
            actParam["Cycle"] = cycle;
            UIManager.Instance.ShowLoading();

            Net.Instance.Send(20044, SetCycleCallback, actParam);
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "周期最少为一天!", null);
        }
    }

    /// <summary>
    /// Same callback pattern with fixed texts; only result 0 counts as success.
    /// </summary>
    void SetCycleCallback(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, "网络有问题!", null);
            return;
        }
        int mCurOpResult = actionResult.Get<int>("result");
        if (mCurOpResult == 0)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "修改成功!", null);
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "修改失败!", null);
        }
    }


    /// <summary>
    /// Selection pair for the delete choice. The pressed button shrinks to half scale to mark it
    /// and the other returns to full size, so exactly one looks selected after either is pressed.
    /// </summary>
    void DeleteConsumerData(GameObject btn)
    {
        btn.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        mNotDelConsumBtn.transform.localScale = Vector3.one;
        mIsDeleteConsumer = true;
    }
    void NotDeleteConsumerData(GameObject btn)
    {
        btn.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        mDelConsumBtn.transform.localScale = Vector3.one;
        mIsDeleteConsumer = false;
    }
}
