/*
 * Runs the revive popup: Init finds the box's children under UIRoot and wires its button to
 * Continue, and Show lays out the box, pops it up and tweens a fill bar from full to empty over a
 * given time. On a click, Continue compares the user's cash with the price read from UIManager's
 * mContinueCost label. If the user can pay, it deducts the cash. If not, it pauses the player and
 * opens the charge flow, which answers through ChargeCallBack. Both the paid path and a successful
 * charge hide the box, fire the Revive task event, assign the pause button's handler and call
 * Player.Continue. Start must run before either path, because it caches mPlayer.
 */
using UnityEngine;

public class ContinueBox : MonoBehaviour
{

    private Player mPlayer;
    /// <summary>
    /// Local position of the progress bar background as captured in Init; Show puts it back here
    /// when the find-treasure info is visible, and otherwise moves only its x to -63.
    /// </summary>
    private Vector3 mCirclePos;
    private UISprite mCoinIcon;
    private UILabel mPrice;
    private GameObject mContinueBox;
    private GameObject mBox;
    private GameObject mFindInfoShow;
    private UISprite mProgressBarScript;

    public UISprite mReward { get; set; }
    /// <summary>
    /// Set in Show to the distance still left to the current find-treasure target.
    /// </summary>
    public wlNumber mDistance { get; set; }
    /// <summary>
    /// Init clears this, and nothing in this class sets it true.
    /// </summary>
    public bool mContinueFlag { get; set; }

    // Use this for initialization
    void Start()
    {
        mPlayer = Player.Instance;
    }

    /// <summary>
    /// Must run before Show or Continue, since it fills every field those methods use.
    /// </summary>
    public void Init()
    {
        mContinueFlag = false;

        mContinueBox = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/continue_box");
        mBox = wlUtil.Find(mContinueBox, "bg_01");
        UIEventListener.Get(wlUtil.Find(mBox, "btn")).onClick = Continue;
        wlUtil.Find(mBox, "btn/lb185").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jxyx");
        //寻宝奖励之类
        mFindInfoShow = wlUtil.Find(mBox, "GameObject");
        mReward = wlUtil.Find(mFindInfoShow, "reward_pic").GetComponent<UISprite>();
        mDistance = wlNumber.CreateFromUISprite(wlUtil.Find(mFindInfoShow, "distance_num").GetComponent<UISprite>());
        wlUtil.Find(mFindInfoShow, "lb1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jlnhd");
        wlUtil.Find(mFindInfoShow, "lb2").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_hc");
        wlUtil.Find(mFindInfoShow, "lb3").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_m");

        //续関文本说明
        wlUtil.Find(mBox, "take_lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_hf");

        mCoinIcon = wlUtil.Find(mBox, "coin-pic").GetComponent<UISprite>();
        mPrice = wlUtil.Find(mBox, "lb184").GetComponent<UILabel>();

        mProgressBarScript = wlUtil.Find(mBox, "progressbar-bg/progressbar").GetComponent<UISprite>();
        mCirclePos = wlUtil.Find(mBox, "progressbar-bg").transform.localPosition;
        // The bar starts full, and the tween in Show drains it toward 0.
        mProgressBarScript.fillAmount = 1f;
    }

    /// <summary>
    /// Result handler for the ChargeMoney call made in Continue; a successful charge revives the
    /// player without deducting cash.
    /// </summary>
    private void ChargeCallBack(bool result, CommonType.PayType iap_id, object param1, object param2)
    {
        UIManager.Instance.HideLoading();
        // Continue paused the player before opening the charge flow, so the player is resumed
        // whether or not the charge succeeded.
        if (mPlayer.isPause)
        {
            Player.Instance.Resume();
        }
        // On failure the box stays up and no revive happens, so the player can press the button
        // again.
        if (result == false)
        {
            return;
        }
        if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
        {
            int nLv = User.Instance.GetInGameStage();
            DCItem.buy("复活", "复活", 1, 1L, "RMB", "第" + nLv.ToString() + "关续关");
        }
        else
        {
            DCItem.buy("复活", "复活", 1, 1L, "RMB", "寻宝");
        }
        mContinueBox.SetActive(false);
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Revive, 1.0f);
        UIEventListener.Get(UIManager.Instance.mGameMainScript.mPause).onClick = UIManager.Instance.mGameMainScript.PressPause;
        mPlayer.Continue();
    }

    /// <summary>
    /// The price is parsed from the label text on every click. For example, cash 5 against a label
    /// reading "9" takes the charge branch.
    /// </summary>
    public void Continue(GameObject btn)
    {
        AudioController.Play("button");
        //钻石不足
        if (User.Instance.GetCash() < wlUtil.ToInt(UIManager.Instance.mContinueCost.text))
        {
            Player.Instance.Pause();
            UIManager.Instance.ChargeMoney(CommonType.PayType.REBORN, ChargeCallBack, null, null);

            return;
        }

        if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
        {
            int nLv = User.Instance.GetInGameStage();
            DCItem.buy("复活", "复活", 1, 9L, "钻石", "第" + nLv.ToString() + "关续关");
        }
        else
        {
            DCItem.buy("复活", "复活", 1, 9L, "钻石", "寻宝");
        }

        // Deducts the same label-derived price that passed the check above.
        User.Instance.SubCash(wlUtil.ToInt(UIManager.Instance.mContinueCost.text));
        mContinueBox.SetActive(false);

        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Revive, 1.0f);
        UIEventListener.Get(UIManager.Instance.mGameMainScript.mPause).onClick = UIManager.Instance.mGameMainScript.PressPause;
        mPlayer.Continue();
        iTween.Resume();
    }

    /// <summary>
    /// time is how many seconds the bar takes to empty. In find-treasure mode the distance shown is
    /// target distance minus distance covered, for example 500 - 320 = 180.
    /// </summary>
    public void Show(float time)
    {
        if (User.Instance.mIsFindPrecious)
        {
            mReward.spriteName = GameManager.Instance.mShineStone.GetComponent<UISprite>().spriteName;
            mDistance.num = UIManager.Instance.mFindPreciousScript.mCurTarget.distance - UIManager.Instance.mFindPreciousScript.mCurDistance.num;
            wlUtil.Find(mBox, "progressbar-bg").transform.localPosition = mCirclePos;
            mFindInfoShow.SetActive(true);
        }
        else
        {
            wlUtil.Find(mBox, "progressbar-bg").transform.localPosition = new Vector3(-63, mCirclePos.y, mCirclePos.z);
            mFindInfoShow.SetActive(false);
        }
        // The boss camera is hidden while the box is up; the countdown in CountDownScene turns it
        // back on afterwards.
        if (Player.Instance.mBoss != null && Player.Instance.mBoss.mCamera.activeSelf)
        {
            Player.Instance.mBoss.mCamera.SetActive(false);
        }
        UIManager.Instance.AnimPopUp(mBox, 0.4f);
        // iTween calls ProgressBarChange by its name string on every update, so renaming that
        // method stops the bar from moving without any compile error.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", time, "onupdate", "ProgressBarChange"));
    }

    private void ProgressBarChange(float fillAmount)
    {
        mProgressBarScript.fillAmount = fillAmount;
    }
}
