/*
 * Runs a paid distance-target mode: pays an entry cost, tracks the distance run against a target
 * and grants a jewel item when the target is reached. Init must run first, because it finds every
 * UI object by path under UIRoot, hides them and wires the confirm button to startFind.
 * startFindPrecious resets progress to target 0 and charges coin (costType 1) or cash (costType 2)
 * from mDE. If the player cannot pay, it opens a charge flow whose callback buyFind finishes the
 * start. Each paid start increments User.findPreciousTimes and calls InitStart, which picks the
 * entry condition for the next start and resets the HUD. processFind receives the current
 * distance, grows the progress bar and grants the reward once per start.
 */
using UnityEngine;
using System;

public class FindPrecious : MonoBehaviour
{
    /// <summary>
    /// Entry condition for the next start: costType and costNum. It is set only by InitStart, which
    /// must have run before startFindPrecious reads it.
    /// </summary>
    public DataPrecious.EnterCond mDE { get; set; }

    /// <summary>
    /// Set to mTargets[0] in both Init and startFindPrecious. mCurTarget is the target that
    /// processFind checks.
    /// </summary>
    public DataPrecious.Target mDT { get; set; }
    public DataPrecious.Target mCurTarget { get; set; }

    /// <summary>
    /// Set to the target distance when the reward is granted and reset to 0 on each start.
    /// </summary>
    public int mLastTargetDistance { get; set; }

    /// <summary>
    /// Distance at which the progress bar last grew, so each growth step adds only the new
    /// distance.
    /// </summary>
    public int mLastDistance { get; set; }

    /// <summary>
    /// Progress-bar scale per unit of distance, equal to 1 divided by the target distance. For
    /// example, a distance of 500 gives 0.002, so running 500 units fills the bar to scale 1.
    /// </summary>
    public float mMPerPixel { get; set; }

    /// <summary>
    /// The start button on the main menu. Its icon and number show the price of the next entry.
    /// </summary>
    public GameObject mStartFindBtn { get; set; }

    public UISprite mCostType { get; set; }

    public wlNumber mCostNum { get; set; }

    public GameObject mBarInGame { get; set; }

    /// <summary>
    /// Index 0 is red, 1 is blue and 2 is green, in both this array and mJewelNums.
    /// </summary>
    public UISprite[] mJewelTypes { get; set; }

    public UILabel[] mJewelNums { get; set; }

    public GameObject mDistanceInGame { get; set; }

    public GameObject mCurDistanceBar { get; set; }

    public wlNumber mCurDistance { get; set; }

    public wlNumber mTargetDistance { get; set; }

    public Transform mProcessBar { get; set; }

    public GameObject mRight { get; set; }

    /// <summary>
    /// A clone of target_num layered above the check mark. Init hides it.
    /// </summary>
    public GameObject mNewTargetDistance { get; set; }

    public wlNumber mNewDistance { get; set; }

    public bool mIsRefresh { get; set; }

    public GameObject mFindTarget { get; set; }

    /// <summary>
    /// Title label of the buy_props panel, shown when the player cannot afford the entry cost.
    /// </summary>
    public UILabel mTipsForFind { get; set; }

    public GameObject mConfirmBtn { get; set; }

    public void Init()
    {
        mIsRefresh = false;
        mDT = DataManager.Instance.precious.mTargets[0];
        mCurTarget = mDT;

        // Cleared so that processFind grants nothing until a start has been paid for.
        User.Instance.mIsFindPrecious = false;
        mStartFindBtn = wlUtil.Find(UIManager.Instance.UIRoot, "mainmenu/menus/menurole/find_btn");
        mStartFindBtn.SetActive(true);
        mCostType = wlUtil.Find(mStartFindBtn, "Sprite").GetComponent<UISprite>();
        mCostNum = wlNumber.CreateFromUISprite(wlUtil.Find(mStartFindBtn, "num").GetComponent<UISprite>());

        mBarInGame = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/ingame_main/jewelry");
        // GameManager receives the three stone objects from the jewel bar before that bar is
        // hidden.
        GameManager.Instance.mBlueStone = wlUtil.Find(mBarInGame, "blue");
        GameManager.Instance.mGreenStone = wlUtil.Find(mBarInGame, "green");
        GameManager.Instance.mRedStone = wlUtil.Find(mBarInGame, "red");
        mBarInGame.SetActive(false);
        mJewelTypes = new UISprite[3];
        mJewelNums = new UILabel[3];
        mJewelTypes[0] = wlUtil.Find(mBarInGame, "red").GetComponent<UISprite>();
        mJewelTypes[1] = wlUtil.Find(mBarInGame, "blue").GetComponent<UISprite>();
        mJewelTypes[2] = wlUtil.Find(mBarInGame, "green").GetComponent<UISprite>();
        mJewelNums[0] = wlUtil.Find(mBarInGame, "red_num").GetComponent<UILabel>();
        mJewelNums[1] = wlUtil.Find(mBarInGame, "blue_num").GetComponent<UILabel>();
        mJewelNums[2] = wlUtil.Find(mBarInGame, "green_num").GetComponent<UILabel>();

        mFindTarget = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/ingame_main/target_box");
        // The target distance is written once through a temporary wlNumber, which is not kept.
        wlNumber.CreateFromUISprite(wlUtil.Find(mFindTarget, "target_num_0").GetComponent<UISprite>()).num = mDT.distance;
        // Item 3016 maps to the blue sprite, 3017 to green, and any other reward type to red.
        wlUtil.Find(mFindTarget, "reward_pic").GetComponent<UISprite>().spriteName = mDT.reward_type == 3016 ? "blue" : mDT.reward_type == 3017 ? "green" : "red";
        wlUtil.Find(mFindTarget, "reward_num").GetComponent<UILabel>().text = mDT.reward_num.ToString();
        mFindTarget.SetActive(false);
        mConfirmBtn = wlUtil.Find(mFindTarget, "enter");
        wlUtil.Find(mFindTarget, "enter/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qd");
        wlUtil.Find(mFindTarget, "target_lb0").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_kbdd");
        wlUtil.Find(mFindTarget, "target_lb1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_m");
        wlUtil.Find(mFindTarget, "reward_lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jl");

        mDistanceInGame = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/ingame_main/targetdistance_bar");
        mRight = wlUtil.Find(mDistanceInGame, "gou");
        mRight.SetActive(false);
        GameManager.Instance.mShineStone = wlUtil.Find(mDistanceInGame, "target_lb/baoshi_pic");
        mCurDistanceBar = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/ingame_main/curdistance_bar");
        mDistanceInGame.SetActive(false);
        mCurDistanceBar.SetActive(false);
        mProcessBar = wlUtil.Find(mDistanceInGame, "red_bar").transform;
        // The clone is drawn one depth above the check mark. Its world position and scale are
        // copied from the original after reparenting, so it sits exactly over the original.
        mNewTargetDistance = UnityEngine.Object.Instantiate(wlUtil.Find(mDistanceInGame, "target_num")) as GameObject;
        mNewTargetDistance.GetComponent<UIWidget>().depth = mRight.GetComponent<UIWidget>().depth + 1;
        mNewTargetDistance.transform.parent = mDistanceInGame.transform;
        mNewTargetDistance.transform.position = wlUtil.Find(mDistanceInGame, "target_num").transform.position;
        mNewTargetDistance.transform.localScale = wlUtil.Find(mDistanceInGame, "target_num").transform.localScale;
        mNewDistance = wlNumber.CreateFromUISprite(mNewTargetDistance.GetComponent<UISprite>());
        mNewTargetDistance.SetActive(false);
        mTargetDistance = wlNumber.CreateFromUISprite(wlUtil.Find(mDistanceInGame, "target_num").GetComponent<UISprite>());
        mCurDistance = wlNumber.CreateFromUISprite(wlUtil.Find(mCurDistanceBar, "curdistance_num").GetComponent<UISprite>());

        mTipsForFind = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/buy_props/sub_bg/title").GetComponent<UILabel>();
        mTipsForFind.gameObject.SetActive(false);

        // Pressing the confirm button on the target box starts the run through startFind.
        UIEventListener.Get(mConfirmBtn).onClick = startFind;
    }

    /// <summary>
    /// Confirm handler. It finishes the tutorial step if needed, fires task events, loads jewel
    /// counts, shows the distance HUD and resumes the player.
    /// </summary>
    void startFind(GameObject btn)
    {
        //检查是不是教学第一次，显示跑酷商店
        if (User.Instance.GetTutorial() == 0)
        {
            //教学转换到第16步
            User.Instance.SetTeachStep(16); 
            UIManager.Instance.mMainMenuScript.mTeachStep = 16;
            
            // The activeSelf check ensures the restart button is shifted 135 units right only
            // once, when the shop button first appears.
            if (UIManager.Instance.mGameResultScript.mBtnGoShop.activeSelf == false)
            {
                UIManager.Instance.mGameResultScript.mBtnGoShop.SetActive(true);
                UIManager.Instance.mGameResultScript.mBtnRestart.transform.localPosition += new Vector3(135, 0, 0);
            }
        }
        StageManager.Instance.SetTaskOver(false);
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.FindPrecious, 1F);
        User.Instance.Save();
        Debug.Log("CommonType.TaskSubType.FindPrecious");

        // Copies the owned counts of items 3015, 3016 and 3017 into GameManager's red, blue and
        // green counters.
        GameManager.Instance.mRedNum = User.Instance.GetItemNum(3015);
        GameManager.Instance.mBlueNum = User.Instance.GetItemNum(3016);
        GameManager.Instance.mGreenNum = User.Instance.GetItemNum(3017);

        // The HUD starts with the target distance and a current distance of 0.
        mTargetDistance.num = mDT.distance;
        mCurDistance.num = 0;

        mDistanceInGame.SetActive(true);
        mCurDistanceBar.SetActive(false);
        // iTween.MoveFrom slides each bar in from x = 3 to its current position over 0.3 s, with
        // an overshoot ease.
        iTween.MoveFrom(mDistanceInGame, iTween.Hash("x", 3f, "easetype", iTween.EaseType.easeOutBack, "time", .3f));
        iTween.MoveFrom(mCurDistanceBar, iTween.Hash("x", 3f, "easetype", iTween.EaseType.easeOutBack, "time", .3f));
        mFindTarget.SetActive(false);

        //*****************显示加速条********************
        UIManager.Instance.mGameMainScript.mInitSpeedPanel.ShowPanel(); 
        // The player resumes only after the HUD and the speed panel are shown.
        Player.Instance.Resume();

        TaskManager.Instance.FireEvent(CommonType.TaskSubType.OneGameStart, 1F);
    }

    void test(bool result)
    {
        if (result)
        {
            Debug.Log("去商场购买");
        }
        else
        {
            Debug.Log("不去购买");
        }
    }

    public void startFindPrecious()
    {
        UIManager.Instance.mMainMenuScript.SetControllerRect(new Rect(0, 0, 0, 0));
        UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive(false);
        // An x scale of 0 empties the progress bar, which processFind then widens.
        mProcessBar.localScale = new Vector3(0F, 1F, 1F);

        mDT = DataManager.Instance.precious.mTargets[0];
        mCurTarget = mDT;
        mLastDistance = 0;
        mLastTargetDistance = 0;
        // mDT.distance should be nonzero for the scale-per-distance value to be finite.
        mMPerPixel = 1.0F / mDT.distance;

        // Affordability uses >=, so an exact balance is enough. Both paying branches deduct the
        // cost, count the entry, price the next entry through InitStart, show the jewel bar and
        // set mIsFindPrecious so that processFind can grant the reward.
        if (mDE.costType == 1 && User.Instance.GetCoin() >= mDE.costNum)
        {
            User.Instance.SubCoin(mDE.costNum);
            // Pre-increment: if the count was 0, InitStart receives 1 and loads mEnterConds[1] as
            // the price of the following entry.
            int tmpTimes = ++User.Instance.findPreciousTimes;
            InitStart(tmpTimes);
            DCEvent.onEvent("当天第" + User.Instance.findPreciousTimes.ToString() + "次进入寻宝");
            DCItem.buy("寻宝" + User.Instance.findPreciousTimes.ToString() + "次", "门票", 1, 1, "金币", "寻宝");
            mBarInGame.SetActive(true);
            User.Instance.mIsFindPrecious = true;
            UIManager.Instance.mMainMenuScript.shiftSparkFind(mStartFindBtn.transform.position);
        }
        else if (mDE.costType == 2 && User.Instance.GetCash() >= mDE.costNum)
        {
            User.Instance.SubCash(mDE.costNum);
            int tmpTimes = ++User.Instance.findPreciousTimes;
            InitStart(tmpTimes);
            DCEvent.onEvent("当天第" + User.Instance.findPreciousTimes.ToString() + "次进入寻宝");
            DCItem.buy("寻宝" + User.Instance.findPreciousTimes.ToString() + "次", "门票", 1, 1, "钻石", "寻宝");
            mBarInGame.SetActive(true);
            User.Instance.mIsFindPrecious = true;
            UIManager.Instance.mMainMenuScript.shiftSparkFind(mStartFindBtn.transform.position);
        }
        else
        {
            // If the player cannot pay, a key string is set on the tip label for costType 1 or 2,
            // then the charge flow opens.
            if (mDE.costType == 1)
            {
                mTipsForFind.text = "title3";
                mTipsForFind.gameObject.SetActive(true);
            }
            else if (mDE.costType == 2)
            {
                mTipsForFind.text = "title4";
                mTipsForFind.gameObject.SetActive(true);
            }

            confirmBuy(mDE.costType);
        }
    }

    void confirmBuy(int type)
    {
        // Type 1 charges a coin pack and type 2 a diamond pack. Both report to buyFind and pass 5
        // through. Any other type opens nothing.
        if (type == 1)
        {
            UIManager.Instance.ChargeMoney(CommonType.PayType.COIN38000, buyFind, 5);
        }
        else if (type == 2)
        {
            UIManager.Instance.ChargeMoney(CommonType.PayType.DIAMOND60, buyFind, 5);
        }

        DCItem.buy("寻宝" + User.Instance.findPreciousTimes.ToString() + "次", "门票", 1, 1, "RMB", "寻宝");
    }

    /// <summary>
    /// Callback from ChargeMoney. On success it credits the pack and completes the same start steps
    /// as a direct payment. On failure it only hides the tip label.
    /// </summary>
    void buyFind(bool result, CommonType.PayType iap_id, object param1, object param2)
    {
        UIManager.Instance.HideLoading();
        if (result)
        {
            if (mDE.costType == 1)
            {
                // The pack amount is credited minus the entry cost, so the purchase also pays for
                // the entry. For example, a pack of 100 with a cost of 20 adds 80.
                User.Instance.AddCoin(DataManager.Instance.pay.Get(((int)iap_id).ToString()).num - mDE.costNum);
            }
            else if (mDE.costType == 2)
            {
                User.Instance.AddCash(DataManager.Instance.pay.Get(((int)iap_id).ToString()).num - mDE.costNum);
            }
            else
            {
                Debug.LogError("cost type for finding precious is not found");
                mTipsForFind.gameObject.SetActive(false);
            }

            // Counts the entry and prices the next one, exactly as the direct-payment branches do.
            int tmpTimes = ++User.Instance.findPreciousTimes;
            InitStart(tmpTimes);
            DCEvent.onEvent("当天第" + User.Instance.findPreciousTimes.ToString() + "次进入寻宝");

            mBarInGame.SetActive(true);
            User.Instance.mIsFindPrecious = true;
            UIManager.Instance.mMainMenuScript.shiftSparkFind(mStartFindBtn.transform.position);
        }
        else
        {
            mTipsForFind.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化时候判断是第几次，根据第几次来指定门票价格
    /// </summary>
    /// <param name="times">判断购买寻宝门票是第几次购买</param>
    public void InitStart(int times)
    {
        // Counts 0 to 4 index mEnterConds directly, and 5 or more use index 4, so the table needs
        // at least five entries.
        if (times < 5)
        {
            mDE = DataManager.Instance.precious.mEnterConds[times];
        }
        else
        {
            mDE = DataManager.Instance.precious.mEnterConds[4];
        }

        // costType 1 shows the coin icon at 0.5 scale, and every other type shows the cash icon at
        // 0.6. SetOriginSize runs first so that the scale applies to the sprite's native size.
        if (mDE.costType == 1)
        {
            mCostType.spriteName = "coinicon";
            wlUtil.SetOriginSize(mCostType);
            mCostType.gameObject.transform.localScale = Vector3.one * 0.5f;
        }
        else
        {
            mCostType.spriteName = "cashicon";
            wlUtil.SetOriginSize(mCostType);
            mCostType.gameObject.transform.localScale = Vector3.one * 0.6f;
        }
        mJewelNums[0].text = "0";
        mJewelNums[1].text = "0";
        mJewelNums[2].text = "0";

        // The target stone is reset to green and shown. The check mark is hidden and its scale is
        // restored to 1.
        GameManager.Instance.mShineStone.GetComponent<UISprite>().spriteName = "green";
        GameManager.Instance.mShineStone.SetActive(true);
        mRight.SetActive(false);
        mRight.transform.localScale = Vector3.one;

        // Removes a baoshi_pic clone left under the distance bar from a previous run, if one
        // exists.
        GameObject tmpStone = wlUtil.Find(mDistanceInGame, "baoshi_pic(Clone)");
        if (tmpStone != null)
        {
            UnityEngine.Object.Destroy(tmpStone);
        }

        // The start button now shows the price of the next entry.
        mCostNum.num = mDE.costNum;
    }

    /// <summary>
    /// param1 is the current distance. For example, with a target of 500 (0.002 per unit),
    /// mLastDistance 100 and param1 150, the bar grows by 50 × 0.002 = 0.1.
    /// </summary>
    public void processFind(int param1)
    {
        mCurDistance.num = param1;
        if (param1 - mLastDistance >= 1)
        {
            // The bar only grows while its scale is at most 1, and mLastDistance moves only when
            // it grows.
            if (mProcessBar.localScale.x <= 1.0F)
            {
                mProcessBar.localScale = new Vector3((param1 - mLastDistance) * mMPerPixel + mProcessBar.localScale.x, 1F, 1F);
                mLastDistance = param1;
            }
        }
        // The reward is granted once per paid start, because clearing mIsFindPrecious stops any
        // later call from granting it again. reward_num is added to the current count of
        // reward_type, then the stone bar is refreshed.
        if (User.Instance.mIsFindPrecious && param1 >= mCurTarget.distance)
        {
            User.Instance.mIsFindPrecious = false;
            mLastDistance = param1;
            mLastTargetDistance = mCurTarget.distance;
            User.Instance.SetItemNum(mCurTarget.reward_type, mCurTarget.reward_num + User.Instance.GetItemNum(mCurTarget.reward_type));
            GameManager.Instance.updateStoneBar(mCurTarget.reward_type);
        }
    }
}
