/*
 * Drives a ranking screen. Init wires up a header bar for the player's own rank, a rules popup
 * that scales in and out, and a main-menu toggle that requests rank data when switched on. Server
 * replies land in DownCurRankInfo or DownSomeRankInfo, which rebuild mRankDatas and tell the table
 * view to reset and lay out that many cells. The table view then calls ShowRankScroll once per
 * cell to fill it with sprite names and text. The player's own row is held in mMyRankData and
 * mirrored into User.Instance, so the header can fall back to the last known rank and ladder when
 * a request fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataRankScene : MonoBehaviour
{
    private wlNumber mPlayerRk;
    private UILabel mPlayerNm;
    private wlNumber mPlayerHsc;
    private UISprite mPlayerRoleIcon;
    private UISprite mPlayerRankIcon;
    private UILabel mPlayerLadderName1;
    private UILabel mPlayerLadderName2;
    /// <summary>
    /// Five ladder names indexed by ladder number minus one, so ladder 1 reads index 0 and ladder 5
    /// reads index 4. As a static initializer it calls Localization.Get once, when the class is
    /// first used, and does not follow later language changes.
    /// </summary>
    private static string[] mLadderName = new string[] { Localization.Get("lbl_ngui_htz"), Localization.Get("lbl_ngui_byz"), Localization.Get("lbl_ngui_hjz"), Localization.Get("lbl_ngui_bjz"), Localization.Get("lbl_ngui_zsz") };
    /// <summary>
    /// Text colours for the ladder names, kept in step with mLadderName so one index selects both
    /// name and colour.
    /// </summary>
    private static Color[] mLadderNmColor = new Color[] { new Color(0.12941176470588235f, 0.7098039215686275f, 0.9254901960784314f), new Color(0.08235294117647059f, 0.8745098039215686f, 0.9254901960784314f), new Color(0.996078431372549f, 0.8549019607843137f, 0.08235294117647059f), new Color(0.996078431372549f, 0.7294117647058823f, 0.08627450980392157f), new Color(0.996078431372549f, 0.4980392156862745f, 0.00784313725490196f) };
    /// <summary>
    /// Ladder number, starting at 1, taken from the server reply or from mCurLaddStrIndex + 1.
    /// Values below 1 fall back to ladder 1 sprites and names.
    /// </summary>
    private int mMyLadder;
    private List<RankData> mRankDatas;
    private RankData mMyRankData;
    public UIToggle mFriendBtn { get; set; }
    private GameObject mAdminTitBar;
    private UILabel mLaddLabel;
    private UILabel mEnterLabel;
    private GameObject mNextBtn;
    /// <summary>
    /// Zero-based index of the ladder being browsed; ShiftNextLadd cycles it through 0..4.
    /// </summary>
    private int mCurLaddStrIndex;
    private GameObject mBlockBtn;
    private GameObject mUnblockBtn;
    private GameObject mParentScroll;
    private GameObject mScrollView;
    private GameObject mFirstRank;
    private GameObject mHeadBar;
    private GameObject mNoRankLabel;
    /// <summary>
    /// Has to run before any rank reply arrives, because the reply handlers write to the labels,
    /// sprites, list and header found here.
    /// </summary>
    public void Init()
    {
        Texture btex = Resources.Load("ui/ruleIcon") as Texture;
        wlUtil.Find(gameObject, "rule_Panel/Panel/huangjin1/Texture").GetComponent<UITexture>().mainTexture = btex;
        wlUtil.Find(gameObject, "rule_Panel/Panel/baiyin1/Texture").GetComponent<UITexture>().mainTexture = btex;
        mParentScroll = wlUtil.Find(gameObject, "friendlogin");
        mRankDatas = new List<RankData>();
        mFriendBtn = wlUtil.Find(UIManager.Instance.mMainMenuBtn, "friend_down_but").GetComponent<UIToggle>();
        mHeadBar = wlUtil.Find(gameObject, "friend_tit/tit_script");
        // The header stays hidden until RefreshMyRankInfo has filled it for the first time.
        mHeadBar.SetActive(false);
        mPlayerRk = wlNumber.CreateFromUISprite(wlUtil.Find(mHeadBar, "lb046").GetComponent<UISprite>());
        mNoRankLabel = wlUtil.Find(mHeadBar, "no_rank");
        mNoRankLabel.GetComponent<UILabel>().text = Localization.Get("lbl_ngui_wpm");
        mPlayerNm = wlUtil.Find(mHeadBar, "lb047").GetComponent<UILabel>();
        mPlayerHsc = wlNumber.CreateFromUISprite(wlUtil.Find(mHeadBar, "lb049").GetComponent<UISprite>());
        mPlayerRankIcon = wlUtil.Find(mHeadBar, "rank_icon").GetComponent<UISprite>();
        mPlayerRoleIcon = wlUtil.Find(mHeadBar, "role_icon").GetComponent<UISprite>();
        mPlayerLadderName1 = wlUtil.Find(mHeadBar, "Label01").GetComponent<UILabel>();
        mPlayerLadderName2 = wlUtil.Find(mHeadBar, "Label01/Label02").GetComponent<UILabel>();
        // Shows the first ladder's name and colour until a reply gives the real ladder.
        mPlayerLadderName1.text = mLadderName[0];
        mPlayerLadderName1.color = mLadderNmColor[0];
        mPlayerLadderName2.text = mLadderName[0];
        //tip_bar
        mRulePanel = wlUtil.Find(gameObject, "rule_Panel");
        mRulePanel.SetActive(false);
        mRulesBox = wlUtil.Find(mRulePanel, "bg2");
        wlUtil.Find(mRulePanel, "bg2/Panel/headwords1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_mtwyc");
        wlUtil.Find(mRulePanel, "bg2/Panel/headwords1/headwords2").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_mtwyc");
        wlUtil.Find(mRulePanel, "bg2/Panel/zuanshi1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_zsz");
        wlUtil.Find(mRulePanel, "bg2/Panel/baijin1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_bjz");
        wlUtil.Find(mRulePanel, "bg2/Panel/huangjin1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_hjz");
        wlUtil.Find(mRulePanel, "bg2/Panel/baiyin1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_byz");
        wlUtil.Find(mRulePanel, "bg2/Panel/huangtong1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_htz");
        wlUtil.Find(mRulePanel, "bg2/Panel/zuanshi1/zuanshi2").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_zsz");
        wlUtil.Find(mRulePanel, "bg2/Panel/baijin1/baijin2").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_bjz");
        wlUtil.Find(mRulePanel, "bg2/Panel/huangjin2").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_hjz");
        wlUtil.Find(mRulePanel, "bg2/Panel/baiyin2").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_byz");
        wlUtil.Find(mRulePanel, "bg2/Panel/huangtong2").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_htz");
        wlUtil.Find(mRulePanel, "bg2/Panel/icon1/otherText").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_paiminginfo10");
        wlUtil.Find(mRulePanel, "bg2/Panel/icon2/otherText").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_paiminginfo100");
        wlUtil.Find(mRulePanel, "bg2/Panel/icon3/otherText").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_paiminginfo500");
        wlUtil.Find(mRulePanel, "bg2/Panel/icon4/otherText").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_paiminginfo10000");
        // The box is made active but scaled to zero, so ShowRules can tween it from zero to full
        // size while the parent panel's visibility controls whether it is seen.
        mRulesBox.SetActive(true);
        mRulesBox.transform.localScale = Vector3.zero;
        UIEventListener.Get(wlUtil.Find(gameObject, "tip_bar/btn")).onClick = ShowRules;
        wlUtil.Find(gameObject, "tip_bar/rule").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gz");
        wlUtil.Find(gameObject, "tip_bar").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_xyxdts");
        UIEventListener.Get(wlUtil.Find(mRulePanel, "bg2/btn")).onClick = CloseRules;
        wlUtil.Find(mRulePanel, "bg2/btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gb");
        //end
        EventDelegate.Add(mFriendBtn.onChange, delegate()
                          {
                              if (mFriendBtn.value)
                              {
                                  DCEvent.onEvent("点排名");
                                  AudioController.Play("button");
                                  UIManager.Instance.ShowLoading();
                                  //发起加载排名信息
                                  Net.Instance.Send(20020, DownCurRankInfo);
                              }
                          });
    }

    #region 排名天梯切换
    /// <summary>
    /// Moves to the next ladder, wrapping from 4 back to 0 (index 4 becomes 0; index 1 becomes 2),
    /// and requests that ladder's list with the zero-based index as LaddNo. DownSomeRankInfo turns
    /// the index back into a ladder number by adding 1.
    /// </summary>
    private void ShiftNextLadd(GameObject btn)
    {
        if (mCurLaddStrIndex >= 4)
            mCurLaddStrIndex = 0;
        else
            mCurLaddStrIndex++;
        mLaddLabel.text = mLadderName[mCurLaddStrIndex];
        UIManager.Instance.ShowLoading();
        ActionParam param = new ActionParam();
        param["LaddNo"] = mCurLaddStrIndex;
        Net.Instance.Send(20031, DownSomeRankInfo, param);
    }
    #endregion

    #region 添加新管理
    /// <summary>
    /// The ToInt call serves only as a format check: if it throws, an error is shown and nothing is
    /// sent. The raw label text is sent, not the parsed value.
    /// </summary>
    private void Block(GameObject btn)
    {
        try
        {
            wlUtil.ToInt(mEnterLabel.text);
        }
        catch
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_gscw"));
            return;
        }
        ActionParam param = new ActionParam();
        param["PromoteId"] = mEnterLabel.text;
        Net.Instance.Send(20032, AfterBlock,
                          param);
    }
    /// <summary>
    /// A null reply means the request itself failed. Otherwise a result of 0 shows the success
    /// message and any other value shows the failure message.
    /// </summary>
    private void AfterBlock(ActionResult actionResult)
    {
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnyc"));
            return;
        }
        int result = actionResult.Get<Int32>("result");
        if (result == 0)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_pbcg"));
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_pbsb"));
        }
    }
    #endregion

    #region 取消管理
    /// <summary>
    /// Uses the same format check and payload as Block, but sends command 20033 and replies to
    /// AfterUnblock.
    /// </summary>
    private void Unblock(GameObject btn)
    {
        try
        {
            wlUtil.ToInt(mEnterLabel.text);
        }
        catch
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_gscw"));
            return;
        }
        ActionParam param = new ActionParam();
        param["PromoteId"] = mEnterLabel.text;
        Net.Instance.Send(20033, AfterUnblock,
                          param);
    }
    /// <summary>
    /// Treats the reply the same way as AfterBlock: null is a network error, 0 is success, anything
    /// else is failure, each with its own message.
    /// </summary>
    private void AfterUnblock(ActionResult actionResult)
    {
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnyc"));
            return;
        }
        int result = actionResult.Get<Int32>("result");
        if (result == 0)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_jccg"));
        }
        else
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_jcsb"));
        }
    }
    #endregion

    #region 操作说明

    private GameObject mRulePanel;
    private GameObject mRulesBox;
    public WGTableViewTest mWGTableViewTest;
    /// <summary>
    /// The panel is activated before the tween starts so the growing box can be seen. easeOutBack
    /// makes it overshoot slightly before settling at full size.
    /// </summary>
    private void ShowRules(GameObject btn)
    {
        mRulePanel.SetActive(true);
        iTween.ScaleTo(mRulesBox, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
    }
    private void CloseRules(GameObject btn)
    {
        // iTween calls "AfterCloseRules" by name on this.gameObject once the shrink ends, so that
        // method must keep its name and stay on this object, or the panel never hides.
        iTween.ScaleTo(mRulesBox, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "AfterCloseRules", "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Hides the panel only after the shrink has finished. It then scrolls the rules text back to
    /// the top, so the next opening starts there.
    /// </summary>
    private void AfterCloseRules()
    {
        mRulePanel.SetActive(false);
        //复位操作说明滚动条
        GameObject rulePanel = wlUtil.Find(mRulesBox, "Panel");
        rulePanel.transform.localPosition = new Vector3(0, 1, 0);
        // Position and clipOffset are set as a pair so the panel's scroll position and its clip
        // region stay in step.
        rulePanel.GetComponent<UIPanel>().clipOffset = new Vector2(0, -1);
    }

    #endregion

    #region 排名部分
    /// <summary>
    /// On a null reply it shows a network error and rebuilds the header from cached User values,
    /// leaving the list unchanged. Otherwise it reads RankSum rows from keys with an index suffix
    /// (Rank0, RoleId0, UserName0, Score0, Rank1 and so on) and then reads the player's own row
    /// from the my* keys.
    /// </summary>
    public void DownCurRankInfo(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_qjcwnlj"));
            RefreshMyRankInfo(false);
            return;
        }
        mMyLadder = actionResult.Get<Int32>("MyLadder");
        int rankSum = actionResult.Get<Int32>("RankSum");

        // The list is cleared first so it holds only this reply's rows. A RankSum of 0 leaves it
        // empty.
        mRankDatas.Clear();
        for (int i = 0; i < rankSum; i++)
        {
            RankData rankData;
            // Every row gets the player's ladder, clamped so a MyLadder of 0 or less is stored as
            // 1.
            rankData.ladder = mMyLadder <= 0 ? 1 : mMyLadder;
            rankData.rank = actionResult.Get<Int32>("Rank" + i);
            rankData.roleId = actionResult.Get<Int32>("RoleId" + i);
            rankData.userName = actionResult.Get<String>("UserName" + i);
            rankData.score = actionResult.Get<Int64>("Score" + i);
            mRankDatas.Add(rankData);
        }
        mMyRankData.rank = actionResult.Get<Int32>("myRank");
        mMyRankData.roleId = actionResult.Get<Int32>("myRoleId");
        mMyRankData.userName = actionResult.Get<String>("myUserName");
        mMyRankData.score = actionResult.Get<Int64>("myScore");
        mMyRankData.ladder = mMyLadder;
        // A myRank of 0 or less means the player has no rank in this reply, so the header falls
        // back to cached values instead of the reply's own row.
        if (mMyRankData.rank > 0)
            RefreshMyRankInfo(true);
        else
            RefreshMyRankInfo(false);
        // The table view may still be unset if GetWGTableViewTestObject has not run. In that case
        // the list is rebuilt but no cells are refreshed.
        if (mWGTableViewTest != null)
        {
            mWGTableViewTest.myScrollView.AllReset();
            mWGTableViewTest.AfterStart(mRankDatas.Count);
        }
    }

    /// <summary>
    /// Used for browsing another ladder. Unlike DownCurRankInfo it leaves mMyRankData and the
    /// header alone, and on a null reply it keeps the previous list.
    /// </summary>
    public void DownSomeRankInfo(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_qjcwnlj"));
            return;
        }
        // Always 1..5 here, because mCurLaddStrIndex stays within 0..4.
        mMyLadder = mCurLaddStrIndex + 1;
        int rankSum = actionResult.Get<Int32>("RankSum");

        mRankDatas.Clear();
        for (int i = 0; i < rankSum; i++)
        {
            RankData rankData;
            rankData.ladder = mMyLadder <= 0 ? 1 : mMyLadder;
            rankData.rank = actionResult.Get<Int32>("Rank" + i);
            rankData.roleId = actionResult.Get<Int32>("RoleId" + i);
            rankData.userName = actionResult.Get<String>("UserName" + i);
            rankData.score = actionResult.Get<Int64>("Score" + i);
            mRankDatas.Add(rankData);
        }
        if (mWGTableViewTest != null)
        {
            mWGTableViewTest.myScrollView.AllReset();
            mWGTableViewTest.AfterStart(mRankDatas.Count);
        }
    }

    /// <summary>
    /// With flag true it shows mMyRankData and saves its rank and ladder to User. With flag false
    /// it uses the cached values; for example, a lastNetRank of 0 hides the number and shows the
    /// "no rank" label.
    /// </summary>
    private void RefreshMyRankInfo(bool flag)
    {
        if (!flag)
        {
            if (User.Instance.lastNetRank > 0)
            {
                mPlayerRk.num = User.Instance.lastNetRank;
                mPlayerRk.gameObject.SetActive(true);
                mNoRankLabel.SetActive(false);
            }
            else
            {
                mPlayerRk.gameObject.SetActive(false);
                mNoRankLabel.SetActive(true);
            }
        }
        else
        {
            mPlayerRk.gameObject.SetActive(true);
            mNoRankLabel.SetActive(false);
            mPlayerRk.num = mMyRankData.rank;
            User.Instance.lastNetRank = mMyRankData.rank;
        }
        mPlayerNm.text = flag ? mMyRankData.userName : User.Instance.username;
        // The score is stored as a long but cast to int for the numeric display.
        mPlayerHsc.num = flag ? (int)mMyRankData.score : User.Instance.GetVisualMaxScore();
        if (flag)
        {
            // For example, ladder 3 gives sprite "PaiWei3" and takes name and colour from index 2.
            if (mMyLadder >= 1)
            {
                User.Instance.lastNetLadder = mMyLadder;
                mPlayerRankIcon.spriteName = "PaiWei" + mMyLadder;
                mPlayerLadderName1.text = mLadderName[mMyLadder - 1];
                mPlayerLadderName1.color = mLadderNmColor[mMyLadder - 1];
                mPlayerLadderName2.text = mLadderName[mMyLadder - 1];
            }
            else
                mPlayerRankIcon.spriteName = "PaiWei1";
        }
        else
        {
            // Without a cached ladder the icon becomes "PaiWei6", and the name labels keep
            // whatever they showed before.
            if (User.Instance.lastNetLadder >= 1)
            {
                int lastLadder = User.Instance.lastNetLadder;
                mPlayerRankIcon.spriteName = "PaiWei" + lastLadder;
                mPlayerLadderName1.text = mLadderName[lastLadder - 1];
                mPlayerLadderName1.color = mLadderNmColor[lastLadder - 1];
                mPlayerLadderName2.text = mLadderName[lastLadder - 1];
            }
            else
                mPlayerRankIcon.spriteName = "PaiWei6";
        }
        // Each sprite is reset to its native size before scaling, because ladder and role sprites
        // can differ in size and the fixed scale would otherwise compound the old dimensions.
        wlUtil.SetOriginSize(mPlayerRankIcon);
        mPlayerRankIcon.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        // The role icon comes from the characters table, keyed by roleId as a string. Without
        // fresh data a fixed default sprite is used.
        mPlayerRoleIcon.spriteName = flag ? DataManager.Instance.characters.Get(mMyRankData.roleId.ToString()).icon : "alaleiicon1";
        wlUtil.SetOriginSize(mPlayerRoleIcon);
        mPlayerRoleIcon.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        // The header is shown only once every field above has been set.
        mHeadBar.SetActive(true);
    }
    #endregion
    private List<GameObject> mNewRankList;
    /// <summary>
    /// Stores the table view that the reply handlers reset and resize.
    /// </summary>
    private void GetWGTableViewTestObject(WGTableViewTest obj)
    {
        mWGTableViewTest = obj;
    }
    private Vector3 mFirstPos;
    private Vector3 mFirstScale;
    /// <summary>
    /// paras[0] is a row index into mRankDatas and paras[1] is the cell to fill. It builds seven
    /// strings in the order the cell's Init reads them: banner, medal sprite, rank text, ladder
    /// sprite, role icon, name and score.
    /// </summary>
    private void ShowRankScroll(ArrayList paras)
    {
        int index = (int)paras[0];
        //根据id找出sprite所需要的名字
        string[] strs = new string[7];
        // The row whose rank equals the player's own gets banner 5. Ranks 1 to 3 get banners 1 to
        // 3, and every other rank gets banner 4.
        if (mRankDatas[index].rank == mMyRankData.rank)
            strs[0] = "rankbanner5";
        else
        {
            if (mRankDatas[index].rank >= 1 && mRankDatas[index].rank <= 3)
                strs[0] = string.Format("rankbanner{0}", mRankDatas[index].rank);
            else
                strs[0] = "rankbanner4";
        }

        // Only the top three get a medal: rank 1 uses PaiWei8, rank 2 PaiWei9 and rank 3 PaiWei10.
        // Other rows get an empty sprite name.
        if (mRankDatas[index].rank >= 1 && mRankDatas[index].rank <= 3)
            strs[1] = string.Format("PaiWei{0}", mRankDatas[index].rank + 7);
        else
            strs[1] = string.Empty;
        strs[2] = mRankDatas[index].rank.ToString();
        // The ladder sprite comes from mMyLadder rather than the row's ladder field, so every row
        // in one list shows the same ladder icon.
        if (mMyLadder >= 1)
            strs[3] = "PaiWei" + mMyLadder;
        else
            strs[3] = "PaiWei1";
        strs[4] = DataManager.Instance.characters.Get(mRankDatas[index].roleId.ToString()).icon;
        strs[5] = mRankDatas[index].userName;
        strs[6] = mRankDatas[index].score.ToString();
        WGTestCell temp = (WGTestCell)paras[1];
        temp.Init(strs);
    }
    /// <summary>
    /// One ranking row. It is a struct, so mRankDatas holds copies, and changing a stored row means
    /// writing a new value back into the list.
    /// </summary>
    public struct RankData
    {
        public int ladder;
        public int rank;
        public int roleId;
        public string userName;
        public long score;
    };
}
