/*
 * Drives the campaign panel. It takes the campaign sent by the server and asks for that campaign's
 * leaderboard with request 20016. It stores both results here and on Active.Instance, then builds
 * the detail and rank lists by cloning template widgets. Init must run first, because it finds
 * every widget and allocates the item lists. mFlag1 allows only one campaign fetch at a time and
 * goes back to true once the rank arrives, fails or the wait runs out; mFlag2 decides whether a
 * rank is stored here or handed to UIManager.UpdateRankCort. The show methods pop the panel open,
 * and the close button shrinks it before OnHide restores the scroll state and the detail tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActiveScene : MonoBehaviour
{

    /// <summary>
    /// Callback that runs once after the next leaderboard result and is cleared after each call.
    /// </summary>
    public delegate void ShowRank();

    #region active

    /// <summary>
    /// Current campaign and its leaderboard; both are set to null when the server reports no
    /// campaign or the request fails.
    /// </summary>
    public NetworkManager.CampaignInfo mActiveInfo { get; set; }
    public NetworkManager.LeaderBoard mActiveRank { get; set; }

    public string mActiveId { get; set; }
    public DateTime mBase { get; set; }

    ShowRank mShowRank = null;

    /// <summary>
    /// Set to true after the rank list is built and to false after the detail list is built;
    /// showYesActive keeps the existing rows only when it is true.
    /// </summary>
    bool mActiveSceneFlag = false;

    int mStartAppFlag;
    /// <summary>
    /// Returns 0 on the first call after Init and 1 on every later call, because the post-increment
    /// returns the old 0 and leaves the flag at 1.
    /// </summary>
    public int checkStartAppFlag()
    {
        if (mStartAppFlag == 0)
            return mStartAppFlag++;
        return 1;
    }



    /// <summary>
    /// Must run before any other member, since it allocates the item lists and looks up every
    /// widget by path. The panel starts at zero scale, so it stays hidden until a show method sets
    /// it to full scale.
    /// </summary>
    public void Init()
    {
        mFlag1 = true;
        mFlag2 = true;
        mHaveRank = false;
        mActiveId = "0";
        mActiveInfo = null;
        mActiveRank = null;
        mStartAppFlag = 0;
        mBase = DateTime.Now;


        mActiveSceneFlag = false;

        mToDelete = new List<ActiveDetailItem>();
        mRankList = new List<GameObject>();

        mBg = wlUtil.Find(gameObject, "background").GetComponent<UISprite>();
        UIManager.Instance.SetBackground(mBg);

        mSubBg = wlUtil.Find(UIManager.Instance.mActiveScene, "sub_bg");
        mSubBg.SetActive(true);
        mSubBg.transform.localScale = Vector3.zero;
        // Saved so that OnHide can put the panel back where it started.
        mSubBgPos = mSubBg.transform.localPosition;

        mCloseBtn = wlUtil.Find(mSubBg, "close_but").GetComponent<UISprite>();
        wlUtil.Find(mSubBg, "close_but/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gb");

        mDetlBtn = wlUtil.Find(mSubBg, "leftbtnon").GetComponent<UISprite>();
        mDetlTitle = wlUtil.Find(mDetlBtn.gameObject, "lb002").GetComponent<UISprite>();
        mDetlTitle.spriteName = "activedesc";

        mRankBtn = wlUtil.Find(mSubBg, "rightbtnoff").GetComponent<UISprite>();
        mRankTitle = wlUtil.Find(mRankBtn.gameObject, "lb002").GetComponent<UISprite>();
        mRankTitle.spriteName = "activerank1";

        mDetail = wlUtil.Find(mSubBg, "active_detail");

        mOverRank = wlUtil.Find(mSubBg, "GameObject");
        mRank = wlUtil.Find(mOverRank, "active_rank");
        mDownBg = wlUtil.Find(mOverRank, "down_bg");

        mDetlTitle1 = wlUtil.Find(mDetail, "question0/Label004_1").GetComponent<UILabel>();
        mDetlTitle2 = wlUtil.Find(mDetail, "question0/Label004_2").GetComponent<UILabel>();

        mRankNum = wlNumber.CreateFromUISprite(wlUtil.Find(mDownBg, "Label1").GetComponent<UISprite>());

        mRankName2 = wlUtil.Find(mDownBg, "Label2_2").GetComponent<UILabel>();

        mRankScore = wlNumber.CreateFromUISprite(wlUtil.Find(mDownBg, "Label4").GetComponent<UISprite>());


        // question1 is the template cloned for each detail row and question0 the template for each
        // rank row; their size, position and scale are cached here for the layout in
        // createActiveDetail and createActiveRank.
        mOriginItem = wlUtil.Find(mDetail, "question1");
        wlUtil.Find(mDetail, "question1/Label005").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_hdms");

        mRankItem0 = wlUtil.Find(mRank, "question0");

        mRankSize0 = wlUtil.Find(mRankItem0, "rank0").GetComponent<UIWidget>().localSize;

        mRankPos0 = mRankItem0.transform.localPosition;

        mOriginSize = Vector2.zero;
        mOriginSize.Set(wlUtil.Find(mOriginItem, "Label006").GetComponent<UILabel>().width, 0);
        mOriginPos = mOriginItem.transform.localPosition;
        mOriginScale = mOriginItem.transform.localScale;
        mOriginBoxSize = mOriginItem.GetComponent<BoxCollider>().size;

        UIEventListener.Get(mCloseBtn.gameObject).onClick = CloseActiveScene;
        UIEventListener.Get(mDetlBtn.gameObject).onClick = ChangeToDetl;
        UIEventListener.Get(mRankBtn.gameObject).onClick = ChangeToRank;
    }


    /// <summary>
    /// Reads only the first campaign, whose keys end in 0, even when campaignSum is larger. A null
    /// result or a sum of zero is treated as no campaign.
    /// </summary>
    public void GraspActiveInfo(ActionResult actionResult)
    {
        if (actionResult == null)
        {
            GraspActiveInfo(false, null);
            return;
        }
        int campaignSum = actionResult.Get<int>("campaignSum");
        NetworkManager.CampaignInfo campaignInfo0 = new NetworkManager.CampaignInfo();
        if (campaignSum > 0)
        {
            campaignInfo0.id = actionResult.Get<int>("id0").ToString();
            campaignInfo0.name = actionResult.Get<string>("name0");
            campaignInfo0.desc = actionResult.Get<string>("content0");
            campaignInfo0.reward = actionResult.Get<string>("reward0");
            campaignInfo0.type = actionResult.Get<int>("eventType0");
            campaignInfo0.param1 = actionResult.Get<int>("param10");
            campaignInfo0.param2 = actionResult.Get<int>("param20");
            campaignInfo0.date_start = actionResult.Get<string>("dateStart0");
            campaignInfo0.date_end = actionResult.Get<string>("dateEnd0");
            GraspActiveInfo(true, campaignInfo0);
        }
        else
        {
            GraspActiveInfo(false, null);
        }
    }



    /// <summary>
    /// Accepts a campaign only while mFlag1 is true and then sets it to false, so a second result
    /// that arrives before the rank comes back is ignored. When mFlag2 is false the rank request is
    /// left to _waitTrans. A failure clears the campaign and the rank both here and on
    /// Active.Instance.
    /// </summary>
    public void GraspActiveInfo(bool result, NetworkManager.CampaignInfo info)
    {
        if (result)
        {
            if (mFlag1 == true)
            {
                mFlag1 = false;
                if (mFlag2 == true)
                {
                    mActiveInfo = info;
                    mActiveId = info.id;
                    Active.Instance.mActiveInfo = info;
                    Active.Instance.mDBSynFlag = false;
                    ActionParam para = new ActionParam();
                    para["CampaignId"] = info.id;
                    Net.Instance.Send(20016, GraspActiveRank, para, true);
                }
                else
                {
                    StartCoroutine(_waitTrans(info));
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            mActiveInfo = null;
            mActiveRank = null;
            Active.Instance.mActiveInfo = null;
            Active.Instance.mActiveRank = null;
            Active.Instance.mDBSynFlag = false;
        }

    }

    /// <summary>
    /// Checks mFlag2 every 0.01 s, at most 50 times, and sends the rank request as soon as it turns
    /// true.
    /// </summary>
    IEnumerator _waitTrans(NetworkManager.CampaignInfo info)
    {
        int time = 50;
        while (time > 0)
        {
            yield return new WaitForSeconds(0.01f);
            if (mFlag2 == true)
            {
                mActiveInfo = info;
                mActiveId = info.id;
                Active.Instance.mActiveInfo = info;
                Active.Instance.mDBSynFlag = false;
                ActionParam para = new ActionParam();
                para["CampaignId"] = info.id;
                Net.Instance.Send(20016, GraspActiveRank, para, true);
                break;
            }
            time--;
        }
        // After a break time is still positive, so this branch runs only when all 50 checks passed
        // without success; it releases mFlag1 so a later campaign result is accepted again.
        if (time <= 0)
        {
            mFlag1 = true;
            Debug.Log("mFlag1 = true;");
        }

    }

    /// <summary>
    /// Builds the leaderboard from LeaderSum rows of UserName{i} and Value{i}. With LeaderSum 2 it
    /// reads UserName0, Value0, UserName1 and Value1. With zero rows, names and scores stay null,
    /// and the loop in createActiveRank then adds no rows.
    /// </summary>
    public void GraspActiveRank(ActionResult actionResult)
    {
        if (actionResult == null)
        {
            GraspActiveRank(false, null);
            return;
        }
        int num = actionResult.Get<int>("LeaderSum");
        NetworkManager.LeaderBoard leaderBoard1 = new NetworkManager.LeaderBoard();

        leaderBoard1.myRank = actionResult.Get<int>("myRank");
        leaderBoard1.myScore = actionResult.Get<int>("myScore").ToString();
        if (num > 0)
        {
            leaderBoard1.names = new string[num];
            leaderBoard1.scores = new string[num];
            for (int i = 0; i < num; ++i)
            {
                leaderBoard1.names[i] = actionResult.Get<string>("UserName" + i);
                leaderBoard1.scores[i] = actionResult.Get<int>("Value" + i).ToString();
            }
        }
        GraspActiveRank(true, leaderBoard1);

    }


    /// <summary>
    /// With mFlag2 true the rank is stored, the main menu's campaign button is shown and mFlag1 is
    /// released. Otherwise the rank goes to UIManager.UpdateRankCort and mFlag1 stays false. A
    /// failure clears the stored info and rank and releases mFlag1. In every case a waiting
    /// ShowRank callback runs once.
    /// </summary>
    public void GraspActiveRank(bool result, NetworkManager.LeaderBoard lb)
    {
        if (result == true)
        {
            if (mFlag2 == true)
            {
                mActiveRank = lb;
                Active.Instance.mActiveRank = lb;
                Active.Instance.mDBSynFlag = true;

                mFlag1 = true;
                UIManager.Instance.mMainMenuScript.mCampaignBtn.SetActive(true);
            }
            else
                UIManager.Instance.UpdateRankCort(lb);
        }
        else
        {
            mActiveInfo = null;
            mActiveRank = null;

            Active.Instance.mActiveRank = null;
            Active.Instance.mDBSynFlag = false;


            mFlag1 = true;
            Debug.Log("mFlag1 = true;");
        }

        if (mShowRank != null)
        {
            mShowRank();
            mShowRank = null;
        }
    }


    public bool mFlag1 { get; set; }
    public bool mFlag2 { get; set; }



    #endregion

    #region Active

    /// <summary>
    /// 活动中的入口
    /// </summary>

    public bool mHaveRank { get; set; }

    public bool mShowBefore { get; set; }

    public GameObject mSubBg { get; set; }

    public GameObject mDetail { get; set; }

    public GameObject mRank { get; set; }

    public GameObject mOriginItem { get; set; }

    public List<ActiveDetailItem> mToDelete { get; set; }

    public GameObject mRankItem0 { get; set; }

    public List<GameObject> mRankList { get; set; }

    public Vector3 mSubBgPos { get; set; }


    public Vector2 mRankSize0 { get; set; }
    public Vector3 mRankPos0 { get; set; }
    public Vector2 mOriginSize { get; set; }
    public Vector3 mOriginPos { get; set; }



    /// <summary>
    /// Clones the detail template three times, for the description, the date range and the reward,
    /// and places each row below the last. Each row's y is the previous row's y minus the previous
    /// row's mFrontSize.y. With the first row at y 100 and 40 high, the dates sit at 60; if that
    /// row is 30 high, the reward sits at 30.
    /// </summary>
    private void createActiveDetail(NetworkManager.CampaignInfo info)
    {
        mDetlTitle1.gameObject.SetActive(true);
        mDetlTitle2.gameObject.SetActive(true);

        mDetlTitle1.text = info.name;
        mDetlTitle2.text = info.name;

        wlUtil.Find(mDetail, "question0").GetComponent<BoxCollider>().isTrigger = true;

        // 标题

        mOriginItem.SetActive(true);
        // mOriginItem was just made active so that the clones start active; the template is hidden
        // again after the last clone.
        GameObject go = Instantiate(mOriginItem) as GameObject;
        ActiveDetailItem question = go.AddComponent<ActiveDetailItem>();
        question.Init(go, info.desc);

        go.transform.parent = mDetail.transform;
        go.transform.localPosition = mOriginPos;
        go.transform.localScale = mOriginScale;
        var size0 = question.mFrontSize;
        Vector3 itemPos01 = go.transform.localPosition;
        // Every row goes into mToDelete, so that createDouble and showYesActive can update or
        // remove it later.
        mToDelete.Add(question);
        // 活动时间

        GameObject go1 = Instantiate(mOriginItem) as GameObject;
        question = go1.AddComponent<ActiveDetailItem>();
        question.Init(go1, string.Format("{0}\n至{1}", info.date_start, info.date_end));
        go1.transform.parent = mDetail.transform;
        Vector3 itemPos2 = itemPos01;
        var size1 = question.mFrontSize;
        itemPos2.Set(itemPos2.x, itemPos2.y - size0.y, 0);
        go1.transform.localPosition = itemPos2;
        go1.transform.localScale = mOriginScale;
        mToDelete.Add(question);

        // 活动详细


        GameObject go2 = Instantiate(mOriginItem) as GameObject;
        question = go2.AddComponent<ActiveDetailItem>();
        question.Init(go2, info.reward);
        go2.transform.parent = mDetail.transform;
        Vector3 itemPos3 = itemPos2;
        itemPos3.Set(itemPos3.x, itemPos3.y - size1.y, 0);
        go2.transform.localPosition = itemPos3;
        go2.transform.localScale = mOriginScale;

        mToDelete.Add(question);

        mOriginItem.SetActive(false);

        // Scroll position and clip offset are saved so that OnHide can scroll the panel back.
        mDetailInfPos = mDetail.transform.localPosition;
        mDetailInfOff = mDetail.GetComponent<UIPanel>().clipOffset;


        mActiveSceneFlag = false;
    }

    /// <summary>
    /// Fills the player's own rank, name and score in the bottom bar. It then clones the rank
    /// template once per leaderboard entry, numbering the rows from 1 and moving each row down by
    /// the template's height. lb must not be null, since its fields are read directly.
    /// </summary>
    private void createActiveRank(NetworkManager.LeaderBoard lb)
    {

        mRankItem0.SetActive(true);
        mRankNum.gameObject.SetActive(true);
        mRankName2.gameObject.SetActive(true);
        mRankScore.gameObject.SetActive(true);
        wlUtil.Find(mDownBg, "Label3").SetActive(true);

        // 下面的我的信息
        mRankNum.num = lb.myRank;
        mRankName2.text = User.Instance.username;
        mRankScore.num = wlUtil.ToInt(lb.myScore);


        Vector3 pos = mRankPos0;
        for (int i = 0; lb.names != null && i < lb.names.Length; ++i)
        {
            GameObject go = Instantiate(mRankItem0) as GameObject;
            ActiveRankItem ari = go.AddComponent<ActiveRankItem>();
            ari.mRankNum = i + 1;
            ari.Init(go, lb.names[i], lb.scores[i]);

            go.transform.parent = mRank.transform;
            go.transform.localPosition = pos;
            go.transform.localScale = mRankItem0.transform.localScale;

            pos.Set(pos.x, pos.y - mRankSize0.y, 0);
            mRankList.Add(go);

        }
        // Up to 8 rows show without scrolling; the scroll view is turned on only when the list
        // holds more than 8 rows.
        if (mRankList.Count <= 8)
        {
            mRank.GetComponent<UIScrollView>().enabled = false;
        }
        else
        {
            mRank.GetComponent<UIScrollView>().enabled = true;
        }
        mRankItem0.SetActive(false);

        mRankInfPos = mRank.transform.localPosition;
        mRankInfOff = mRank.GetComponent<UIPanel>().clipOffset;

        mActiveSceneFlag = true;
        mHaveRank = true;
    }


    /// <summary>
    /// Stores the callback and, when a campaign is known, asks for its leaderboard; the callback
    /// then runs from GraspActiveRank once the answer arrives. With no campaign the callback runs
    /// at once. A null argument keeps any callback that is already waiting.
    /// </summary>
    public void UpdateActiveRank(ShowRank lShowRank)
    {
        if (lShowRank != null)
            mShowRank = lShowRank;
        if (mActiveInfo != null)
        {
            string mActiveId = mActiveInfo.id;
            ActionParam para = new ActionParam();
            para["CampaignId"] = mActiveId;
            Net.Instance.Send(20016, UpdateActiveRank, para, true);
        }
        else
        {
            if (mShowRank != null)
                mShowRank();
            mShowRank = null;
        }
    }

    /// <summary>
    /// Parses the reply the same way as GraspActiveRank(ActionResult) and forwards it to
    /// GraspActiveRank, so the stored ShowRank callback fires there.
    /// </summary>
    private void UpdateActiveRank(ActionResult actionResult)
    {
        if (actionResult == null)
        {
            GraspActiveRank(false, null);
            return;
        }
        int num = actionResult.Get<int>("LeaderSum");
        NetworkManager.LeaderBoard leaderBoard1 = new NetworkManager.LeaderBoard();
        leaderBoard1.myRank = actionResult.Get<int>("myRank");
        leaderBoard1.myScore = actionResult.Get<int>("myScore").ToString();
        if (num > 0)
        {
            leaderBoard1.names = new string[num];
            leaderBoard1.scores = new string[num];
            for (int i = 0; i < num; ++i)
            {
                leaderBoard1.names[i] = actionResult.Get<string>("UserName" + i);
                leaderBoard1.scores[i] = actionResult.Get<int>("Value" + i).ToString();
            }
        }
        GraspActiveRank(true, leaderBoard1);

    }

    private void UpdateActiveRank(bool result, NetworkManager.LeaderBoard lb)
    {
        if (result == true)
        {
            if (mFlag2 == true)
            {
                mActiveRank = lb;
                Active.Instance.mActiveRank = lb;
                Active.Instance.mDBSynFlag = true;
                mFlag1 = true;
                Debug.Log("mFlag1 = true;");
            }
            else
                UIManager.Instance.UpdateRankCort(lb);
        }
    }

    /// <summary>
    /// Refreshes both lists from mActiveInfo and mActiveRank, which must both be set. When exactly
    /// three detail rows exist, their text is replaced in place; any other count builds the detail
    /// rows again. The rank rows are always built again.
    /// </summary>
    public void createDouble()
    {
        if (mToDelete.Count == 3)
        {
            mToDelete[0].UpdateItems(mActiveInfo.desc);
            mToDelete[1].UpdateItems(string.Format("          {0}至{1}", mActiveInfo.date_start, mActiveInfo.date_end));
            mToDelete[2].UpdateItems(mActiveInfo.reward);
        }
        else
        {
            for (int i = 0; i < mToDelete.Count; ++i)
            {
                Destroy(mToDelete[i]);
            }
            mToDelete.Clear();
            createActiveDetail(mActiveInfo);
        }
        for (int i = 0; i < mRankList.Count; ++i)
        {
            Destroy(mRankList[i]);
        }
        mRankList.Clear();

        createActiveRank(mActiveRank);
    }



    /// <summary>
    /// Uses the same mFlag1 and mFlag2 checks as GraspActiveInfo(bool, ...), except that a failure
    /// clears only the copies on Active.Instance and keeps this scene's mActiveInfo and
    /// mActiveRank.
    /// </summary>
    public void UpdateActiveInfo(bool result, NetworkManager.CampaignInfo info)
    {
        if (result)
        {
            if (mFlag1 == true)
            {
                mFlag1 = false;
                if (mFlag2 == true)
                {
                    mActiveInfo = info;
                    mActiveId = info.id;
                    Active.Instance.mActiveInfo = info;
                    Active.Instance.mDBSynFlag = false;
                    ActionParam para = new ActionParam();
                    para["CampaignId"] = info.id;
                    Net.Instance.Send(20016, GraspActiveRank, para, true);
                }
                else
                {
                    StartCoroutine(_waitUpTrans(info));
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            Active.Instance.mActiveInfo = null;
            Active.Instance.mActiveRank = null;
            Active.Instance.mDBSynFlag = false;
        }

    }


    /// <summary>
    /// Waits the same way as _waitTrans: up to 50 checks of mFlag2, 0.01 s apart. If none succeeds,
    /// mFlag1 is released.
    /// </summary>
    private IEnumerator _waitUpTrans(NetworkManager.CampaignInfo info)
    {
        int time = 50;
        while (time > 0)
        {
            yield return new WaitForSeconds(0.01f);
            if (mFlag2 == true)
            {
                mActiveInfo = info;
                mActiveId = info.id;
                Active.Instance.mActiveInfo = info;
                Active.Instance.mDBSynFlag = false;
                ActionParam para = new ActionParam();
                para["CampaignId"] = info.id;
                Net.Instance.Send(20016, GraspActiveRank, para, true);
                break;
            }
            time--;
        }
        if (time <= 0)
        {
            mFlag1 = true;
        }
    }



    /// <summary>
    /// Opens the panel with both the detail area and the rank area hidden. sub_bg grows from zero
    /// to full scale over 0.3 s with an overshoot ease.
    /// </summary>
    public void showNoActive()
    {
        Debug.Log("showNoActive");
        UIManager.Instance.mActiveScene.SetActive(true);
        mDetail.SetActive(false);
        mOverRank.SetActive(false);
        mHaveRank = false;
        mShowBefore = false;

        iTween.ScaleTo(mSubBg, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
    }

    /// <summary>
    /// When mShowBefore is set, shows the lists built earlier again and saves the current scroll
    /// state for OnHide; otherwise it falls back to the empty view.
    /// </summary>
    public void showMoreActive()
    {
        Debug.Log("showMoreActive");
        if (mShowBefore == true)
        {
            UIManager.Instance.mActiveScene.SetActive(true);
            for (int i = 0; i < mToDelete.Count; ++i)
            {
                mToDelete[i].mGb.SetActive(true);
            }
            for (int i = 0; i < mRankList.Count; ++i)
            {
                mRankList[i].SetActive(true);
            }

            mDetailInfPos = mDetail.transform.localPosition;
            mDetailInfOff = mDetail.GetComponent<UIPanel>().clipOffset;


            mRankInfPos = mRank.transform.localPosition;
            mRankInfOff = mRank.GetComponent<UIPanel>().clipOffset;

            iTween.ScaleTo(mSubBg, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
        }
        else
        {
            showNoActive();
        }
    }

    /// <summary>
    /// Sets the panel to full scale without animation. If the rank list was the last one built, the
    /// existing rows are made active again. Otherwise both lists are destroyed and cleared, the
    /// rank area is hidden and mShowBefore is reset to false.
    /// </summary>
    public void showYesActive()
    {
        Debug.Log("showYesActive");

        UIManager.Instance.mActiveScene.SetActive(true);
        mShowBefore = true;

        mDetailInfPos = mDetail.transform.localPosition;
        mDetailInfOff = mDetail.GetComponent<UIPanel>().clipOffset;


        mRankInfPos = mRank.transform.localPosition;
        mRankInfOff = mRank.GetComponent<UIPanel>().clipOffset;

        if (mActiveSceneFlag == true)
        {
            for (int i = 0; i < mToDelete.Count; ++i)
            {
                mToDelete[i].mGb.SetActive(true);
            }
            for (int i = 0; i < mRankList.Count; ++i)
            {
                mRankList[i].SetActive(true);
            }
            mSubBg.transform.localScale = Vector3.one;

        }
        else
        {
            for (int i = 0; i < mToDelete.Count; ++i)
            {
                Destroy(mToDelete[i]);
            }
            mToDelete.Clear();
            for (int i = 0; i < mRankList.Count; ++i)
            {
                Destroy(mRankList[i]);
            }
            mRankList.Clear();
            mDetail.SetActive(true);
            mOverRank.SetActive(false);
            mHaveRank = false;
            mShowBefore = false;

            mSubBg.transform.localScale = Vector3.one;
        }

    }


    IEnumerator Refresh()
    {
        yield return new WaitForSeconds(2);
        mDetail.GetComponent<UIPanel>().Refresh();
    }

    /// <summary>
    /// Shrinks sub_bg to zero over 0.2 s. iTween then calls OnHide by name on this object, so that
    /// method name must match the string.
    /// </summary>
    void CloseActiveScene(GameObject btn)
    {
        iTween.ScaleTo(mSubBg, iTween.Hash("scale", Vector3.zero, "easetype",
            iTween.EaseType.easeInBack, "time", 0.2f, "oncomplete", "OnHide", "oncompletetarget",
            gameObject));
    }

    /// <summary>
    /// Runs after the close animation. It restores the scroll positions and clip offsets saved for
    /// both panels, hides the scene and switches back to the detail tab. It also sets the main
    /// menu's two slide flags back to true and sets mFlag2 to true, so later rank results are
    /// stored here.
    /// </summary>
    void OnHide()
    {
        mDetail.transform.localPosition = mDetailInfPos;
        mDetail.GetComponent<UIPanel>().clipOffset = mDetailInfOff;

        UIManager.Instance.mActiveScene.SetActive(false);

        mRank.transform.localPosition = mRankInfPos;
        mRank.GetComponent<UIPanel>().clipOffset = mRankInfOff;
        mSubBg.transform.localPosition = mSubBgPos;
        ChangeToDetl(null);
        UIManager.Instance.mMainMenuScript.mIsSlide1 = true;
        UIManager.Instance.mMainMenuScript.mIsSlide2 = true;
        mFlag2 = true;
    }



    /// <summary>
    /// The button argument is not read, so OnHide can call this with null; the button sound still
    /// plays.
    /// </summary>
    void ChangeToDetl(GameObject btn)
    {
        AudioController.Play("button");
        mDetlBtn.spriteName = "shopsheet_bg1";
        // Swaps the two depths without a temporary variable so that the selected tab draws on top.
        // Example: detail 3 and rank 5 give rank 8, then detail 8 − 3 = 5, then rank 8 − 5 = 3.
        if (mDetlBtn.depth < mRankBtn.depth)
        {
            mRankBtn.depth = mRankBtn.depth + mDetlBtn.depth;
            mDetlBtn.depth = mRankBtn.depth - mDetlBtn.depth;
            mRankBtn.depth = mRankBtn.depth - mDetlBtn.depth;
        }

        mDetlTitle.spriteName = "activedesc";
        mRankBtn.spriteName = "shopsheet_bg";
        mRankTitle.spriteName = "activerank1";
        mDownBg.SetActive(false);
        mOverRank.SetActive(false);
        // The detail area shows only when a rank has been built; createActiveRank sets mHaveRank,
        // and showNoActive and the rebuild branch of showYesActive clear it.
        if (mHaveRank == true)
        {
            mDetail.SetActive(true);
        }
        else
        {
            mDetail.SetActive(false);
        }
    }

    /// <summary>
    /// Works like ChangeToDetl in reverse: the rank tab gets the higher depth, and the rank area
    /// shows only when mHaveRank is true.
    /// </summary>
    void ChangeToRank(GameObject btn)
    {
        AudioController.Play("button");
        mRankBtn.spriteName = "shopsheet_bg1";
        if (mRankBtn.depth < mDetlBtn.depth)
        {
            mRankBtn.depth = mRankBtn.depth + mDetlBtn.depth;
            mDetlBtn.depth = mRankBtn.depth - mDetlBtn.depth;
            mRankBtn.depth = mRankBtn.depth - mDetlBtn.depth;
        }
        mRankTitle.spriteName = "activerank";
        mDetlTitle.spriteName = "activedesc1";
        mDetlBtn.spriteName = "shopsheet_bg";
        mDetail.SetActive(false);
        if (mHaveRank)
        {
            mDownBg.SetActive(true);
            mOverRank.SetActive(true);
        }
        else
        {
            mOverRank.SetActive(false);
        }
    }






    #region 活动中的按钮
    UISprite mBg;
    UISprite mCloseBtn;

    UISprite mDetlBtn;
    UISprite mDetlTitle;

    UISprite mRankBtn;
    UISprite mRankTitle;

    UnityEngine.GameObject mDownBg;

    UILabel mDetlName;
    UILabel mDetlText;

    UILabel mDetlTitle1;
    UILabel mDetlTitle2;



    wlNumber mRankNum;
    UILabel mRankName2;
    wlNumber mRankScore;

    GameObject mOverRank;

    #endregion

    #region single time
    Vector3 mOriginScale;

    Vector3 mOriginBoxSize;

    /// <summary>
    /// Scroll positions and clip offsets saved when the lists are built or shown, and written back
    /// in OnHide.
    /// </summary>
    Vector3 mDetailInfPos;
    Vector3 mRankInfPos;
    Vector2 mDetailInfOff;
    Vector2 mRankInfOff;
    #endregion

    #endregion
}
