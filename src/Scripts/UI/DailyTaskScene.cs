/*
 * Shows three daily tasks taken from User.GetCurrentAllDailyTask. Init collects each row's widgets
 * into parallel arrays indexed 0 to 2. RefreshContent styles each row by its task's state and
 * hooks ReceiveReward only on rows that are ready to claim. A claim finds the row by its button,
 * queues the reward, marks the task Rewarded and checks whether all three are done. When all three
 * are done, a coroutine waits until mIsHaveFreeDraw reaches 2 and then shows a free-draw message.
 * CloseScene shrinks the panel, and OnHide hides it and restores its scale.
 */
using UnityEngine;
using System.Collections;

public class DailyTaskScene : MonoBehaviour
{
    private GameObject mTaskBarParent;
    private GameObject[] mTaskBar;

    private UILabel[] mDesc;
    private UILabel[] mSubDesc;
    private UISprite[] mRewardPic;
    private UISprite[] mTaskPic;
    private UILabel[] mRewardNum;
    public UISprite[] mRewardBtn { get; set; }
    private UILabel[] mRewardBtnLabel;
    private GameObject[] mRewardedLabel;

    /// <summary>
    /// 0 means nothing pending and 1 is set when all tasks are rewarded. The coroutine waits for 2,
    /// which this class never sets.
    /// </summary>
    public int mIsHaveFreeDraw { get; set; }

    /// <summary>
    /// Row count; every array is sized to it, and the task array returned by User must hold at
    /// least this many entries or the indexing throws.
    /// </summary>
    private static int DAILY_TASK_NUM = 3;

    public GameObject mCloseBtn { get; set; }

    public void Init()
    {
        mIsHaveFreeDraw = 0;

        mTaskBarParent = wlUtil.Find(UIManager.Instance.mDailyTaskScene, "task");

        wlUtil.Find(UIManager.Instance.mDailyTaskScene, "caution").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_wcsymr");

        mTaskBar = new GameObject[DAILY_TASK_NUM];

        mDesc = new UILabel[DAILY_TASK_NUM];
        mSubDesc = new UILabel[DAILY_TASK_NUM];
        mRewardPic = new UISprite[DAILY_TASK_NUM];
        mTaskPic = new UISprite[DAILY_TASK_NUM];
        mRewardNum = new UILabel[DAILY_TASK_NUM];
        mRewardBtn = new UISprite[DAILY_TASK_NUM];
        mRewardBtnLabel = new UILabel[DAILY_TASK_NUM];
        mRewardedLabel = new GameObject[DAILY_TASK_NUM];

        // Child names are 1-based while the arrays are 0-based: i = 2 finds "question2_finish" and
        // fills slot 1.
        for (int i = 1; i <= DAILY_TASK_NUM; ++i)
        {
            mTaskBar[i - 1] = wlUtil.Find(mTaskBarParent, "question" + i.ToString() + "_finish");

            mDesc[i - 1] = wlUtil.Find(mTaskBar[i - 1], "lb164").GetComponent<UILabel>();
            mSubDesc[i - 1] = wlUtil.Find(mTaskBar[i - 1], "right_pic").GetComponent<UILabel>();
            mRewardPic[i - 1] = wlUtil.Find(mTaskBar[i - 1], "question1_cash_pic").GetComponent<UISprite>();
            mTaskPic[i - 1] = wlUtil.Find(mTaskBar[i - 1], "question1_pic").GetComponent<UISprite>();
            mRewardNum[i - 1] = wlUtil.Find(mTaskBar[i - 1], "Sprite").GetComponent<UILabel>();
            mRewardBtn[i - 1] = wlUtil.Find(mTaskBar[i - 1], "question1_but").GetComponent<UISprite>();
            wlUtil.Find(mTaskBar[i -1], "already_receive").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_ylq");
            mRewardBtnLabel[i - 1] = wlUtil.Find(mRewardBtn[i - 1].gameObject, "advance").GetComponent<UILabel>();
            mRewardBtnLabel[i - 1].text = Localization.Get("lbl_ngui_lq");
            // This is the same "already_receive" object whose label text was set above.
            mRewardedLabel[i - 1] = wlUtil.Find(mTaskBar[i - 1], "already_receive");
        }

        mCloseBtn = wlUtil.Find(gameObject, "set_title_down/btn");
        wlUtil.Find(gameObject, "set_title_down/btn/lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gb");
        UIEventListener.Get(mCloseBtn).onClick = CloseScene;
    }

    /// <summary>
    /// Finished rows get the active button sprite, a brown outline and the ReceiveReward handler.
    /// UnFinished rows get the other sprite, a black outline and no handler. Any other state hides
    /// the button and shows the received label.
    /// </summary>
    public void RefreshContent()
    {
        TaskManager.PlayerTask[] dailyTask = User.Instance.GetCurrentAllDailyTask();
        for (int i = 0; i < DAILY_TASK_NUM; ++i)
        {
            mDesc[i].text = dailyTask[i].GetDesc();
            mSubDesc[i].text = "（" + Localization.Get("lbl_ngui_wc") + dailyTask[i].GetPercentage() + "）";

            mRewardPic[i].spriteName = dailyTask[i].GetRewardIcon();
            mTaskPic[i].spriteName = dailyTask[i].GetIcon();
            wlUtil.SetOriginSize(mTaskPic[i], 100f);
            // The coin reward icon is forced to 55x55 instead of keeping the sprite's own size.
            if (mRewardPic[i].spriteName == "coinicon")
            {
                mRewardPic[i].SetDimensions(55, 55);
            }
            mRewardNum[i].text = dailyTask[i].GetPrice().ToString();
            if (dailyTask[i].state == CommonType.TaskState.Finished)
            {
                mRewardBtn[i].spriteName = "purchaseactivebtn1";
                mRewardBtn[i].gameObject.GetComponent<UIButton>().normalSprite = "purchaseactivebtn1";
                mRewardBtnLabel[i].effectColor = new Color(0.5921569f, 0.24705882f, 0.023529412f);
                mRewardedLabel[i].SetActive(false);
                mRewardBtn[i].gameObject.SetActive(true);
                // The handler is reassigned on every refresh, so a row that drops out of Finished
                // stops responding to clicks.
                UIEventListener.Get(mRewardBtn[i].gameObject).onClick = ReceiveReward;
            }
            else if (dailyTask[i].state == CommonType.TaskState.UnFinished)
            {
                mRewardBtn[i].spriteName = "trophy_btn2";
                mRewardBtn[i].gameObject.GetComponent<UIButton>().normalSprite = "trophy_btn2";
                mRewardBtnLabel[i].effectColor = new Color(0f, 0f, 0f);
                mRewardedLabel[i].SetActive(false);
                mRewardBtn[i].gameObject.SetActive(true);
                UIEventListener.Get(mRewardBtn[i].gameObject).onClick = null;
            }
            else
            {
                mRewardBtn[i].gameObject.SetActive(false);
                mRewardedLabel[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns true if any task is Finished but not yet Rewarded; ReceiveReward uses it to drive
    /// the exclamation mark on the main menu.
    /// </summary>
    public bool IsTaskFinished()
    {
        TaskManager.PlayerTask[] dailyTask = User.Instance.GetCurrentAllDailyTask();
        for (int i = 0; i < DAILY_TASK_NUM;++i )
        {
            if (dailyTask[i].state == CommonType.TaskState.Finished)
            {
                return true;
            }
        }
        return false;
    }

    void Update()
    {
        System.Int64 toMidnightenSecond = System.DateTime.Today.AddDays(1).Ticks / 10000000 - System.DateTime.Now.Ticks / 10000000;
    }

    void CloseScene(GameObject obj)
    {
        AudioController.Play("button");
        // OnHide is called by name once the 0.2 s shrink ends.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f),
                                               "easetype", iTween.EaseType.easeInBack,
                                               "time", 0.2f, "oncomplete",
                                               "OnHide", "oncompletetarget", gameObject));
    }

    void OnHide()
    {
        gameObject.SetActive(false);
        UIManager.Instance.mTaskScene.SetActive(false);
        UIManager.Instance.mMainMenuScript.mIsSlide1 = true;
        // Scale goes back to one so that the next time the panel is shown it isn't stuck at zero.
        gameObject.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The clicked row is found by comparing sprites; if none matches, only the indicator refresh
    /// at the end runs.
    /// </summary>
    void ReceiveReward(GameObject btn)
    {
        TaskManager.PlayerTask[] dailyTask = User.Instance.GetCurrentAllDailyTask();
        UISprite currentBtn = btn.GetComponent<UISprite>();

        for (int i = 0; i < DAILY_TASK_NUM; ++i)
        {
            if (mRewardBtn[i].Equals(currentBtn))
            {
                UIManager.Instance.mTaskOpCheSceneScript.AddReward(CommonType.TitleType.RECIEVE, string.Empty, dailyTask[i].GetRewardType(), dailyTask[i].GetReward(), dailyTask[i].GetPrice());
                UIManager.Instance.ShowPopBox(null);
                // The state must change before CheckIsAllCompleted runs, or the last claim would
                // not count toward the full set.
                dailyTask[i].state = CommonType.TaskState.Rewarded;
                DCEvent.onEvent("领取每日任务");
                mRewardBtn[i].gameObject.SetActive(false);
                mRewardedLabel[i].SetActive(true);
                CheckIsAllCompleted(dailyTask);
                break;
            }
        }
        UIManager.Instance._IsShowTanHao(UIManager.Instance.mMainMenuScript.mTanhao[1], UIManager.Instance.mDailyTaskSceneScript.IsTaskFinished());
    }

    /// <summary>
    /// i reaches 3 only if no task breaks the loop. For example, Rewarded, Rewarded, Finished
    /// breaks at i = 2 and returns false.
    /// </summary>
    private bool CheckIsAllCompleted(TaskManager.PlayerTask[] task)
    {
        int i = 0;
        for (; i < DAILY_TASK_NUM; ++i)
        {
            if (task[i].state != CommonType.TaskState.Rewarded)
            {
                break;
            }
        }
        if (i >= DAILY_TASK_NUM)
        {
            User.Instance.freeDrawGiftTimes++;
            mIsHaveFreeDraw = 1;
            StartCoroutine(_ShowFreeDraw());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks every 0.3 s and ends only once the message has been shown.
    /// </summary>
    private IEnumerator _ShowFreeDraw()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            if (mIsHaveFreeDraw == 2)
            {
                UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.RECIEVE, Localization.Get("lbl_ngui_mfcjjh"), null);
                break;
            }
        }
    }
}
