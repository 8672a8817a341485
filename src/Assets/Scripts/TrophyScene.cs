/*
 * Builds one row per trophy when Init runs and fills the rows each time the bottom toggle is
 * switched on. Init clones the row template for every trophy from User.Instance.GetTrophys. It
 * keeps the rows and their buttons in arrays of that fixed length and hooks each button to
 * ReceiveReward. RefreshContent rewrites icons, texts and button states from the current trophy
 * list. ReceiveReward maps the clicked button back to a trophy by its index in mBtns, so
 * GetTrophys must keep the same order as at Init.
 */
using UnityEngine;

/// <summary>
/// 成就界面（mainmenu/menus/menutrophy）：每个成就一行（克隆 Scroll View/item），完成后点按钮领取奖励
/// </summary>
public class TrophyScene : MonoBehaviour
{
    public UIToggle mTrophyBtn { get; set; }   // 底部成就按钮
    public GameObject[] mBtns { get; set; }    // 每个成就的领取按钮
    private GameObject[] mItems;

    public void Init()
    {
        mTrophyBtn = wlUtil.Find(UIManager.Instance.mMainMenuBtn, "trophy_down_but").GetComponent<UIToggle>();

        TaskManager.PlayerTask[] trophys = User.Instance.GetTrophys();
        GameObject orin = wlUtil.Find(gameObject, "Scroll View/item");
        // Sized once: trophies added after Init get no row, and RefreshContent stops at the
        // shorter of the two lengths.
        mItems = new GameObject[trophys.Length];
        mBtns = new GameObject[trophys.Length];
        for (int i = 0; i < trophys.Length; ++i)
        {
            mItems[i] = Instantiate(orin) as GameObject;
            mItems[i].transform.parent = orin.transform.parent;
            mItems[i].transform.localScale = Vector3.one;
            // Rows sit 133 units apart, going down from the template.
            mItems[i].transform.localPosition = orin.transform.localPosition + new Vector3(0, -133 * i, 0);
            wlUtil.Find(mItems[i], "already_receive").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_ylq");
            wlUtil.Find(mItems[i], "btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_lq");
            mBtns[i] = wlUtil.Find(mItems[i], "btn");
            UIEventListener.Get(mBtns[i]).onClick = ReceiveReward;
        }
        orin.SetActive(false);

        // onChange also fires when the toggle turns off; only turning it on plays the sound and
        // refreshes.
        EventDelegate.Add(mTrophyBtn.onChange, delegate()
        {
            if (mTrophyBtn.value)
            {
                AudioController.Play("button");
                RefreshContent();
            }
        });
    }

    public void RefreshContent()
    {
        TaskManager.PlayerTask[] trophys = User.Instance.GetTrophys();
        for (int i = 0; i < mItems.Length && i < trophys.Length; ++i)
        {
            wlUtil.Find(mItems[i], "icon").GetComponent<UISprite>().spriteName = trophys[i].GetIcon();
            wlUtil.Find(mItems[i], "name").GetComponent<UILabel>().text = trophys[i].GetName();
            wlUtil.Find(mItems[i], "desc").GetComponent<UILabel>().text = trophys[i].GetDesc();
            wlUtil.Find(mItems[i], "progress").GetComponent<UILabel>().text = trophys[i].GetProgress();
            wlUtil.Find(mItems[i], "reward_pic").GetComponent<UISprite>().spriteName = trophys[i].GetRewardIcon();
            wlUtil.Find(mItems[i], "reward_num").GetComponent<UILabel>().text = trophys[i].GetPrice().ToString();

            bool rewarded = trophys[i].state == CommonType.TaskState.Rewarded;
            mBtns[i].SetActive(!rewarded);
            // A Finished trophy gets the active button sprite and any other unrewarded state gets
            // the second one. Rewarded trophies hide the button and show the received label.
            mBtns[i].GetComponent<UISprite>().spriteName = trophys[i].state == CommonType.TaskState.Finished ? "purchaseactivebtn1" : "trophy_btn2";
            wlUtil.Find(mItems[i], "already_receive").SetActive(rewarded);
        }
    }

    /// <summary>
    /// 已完成未领取的成就个数（成就按钮上的红点）
    /// </summary>
    public int RetCurTrophyFinished()
    {
        int num = 0;
        TaskManager.PlayerTask[] trophys = User.Instance.GetTrophys();
        for (int i = 0; i < trophys.Length; ++i)
        {
            if (trophys[i].state == CommonType.TaskState.Finished)
            {
                ++num;
            }
        }
        return num;
    }

    void ReceiveReward(GameObject btn)
    {
        TaskManager.PlayerTask trophy = User.Instance.GetTrophys()[System.Array.IndexOf(mBtns, btn)];
        // Clicks on the buttons of unfinished trophies do nothing, not even play a sound.
        if (trophy.state != CommonType.TaskState.Finished)
        {
            return;
        }
        AudioController.Play("button");
        trophy.Reward();

        // The trophy grants its own reward through Reward. The popup entry is therefore queued
        // with AddShowList rather than AddReward, which would grant the reward again.
        UIManager.MExchange me = new UIManager.MExchange();
        me.mHead = CommonType.TitleType.RECIEVE;
        me.mNeck = string.Empty;
        me.mBody = trophy.GetRewardIcon();
        me.mLeftFt = trophy.GetName();
        me.mRigtFt = trophy.GetPrice().ToString();
        UIManager.Instance.mTaskOpCheSceneScript.AddShowList(me);
        UIManager.Instance.ShowPopBox(null);

        // The refresh hides the button of the trophy just rewarded once Reward has moved it to
        // Rewarded.
        RefreshContent();
    }
}
