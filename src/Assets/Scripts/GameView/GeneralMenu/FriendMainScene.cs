/*
 * Drives a friends panel with three tabs: a friend list, an add-by-ID form and a
 * recommended-players list. Init finds the child widgets and hooks the main-menu friend button and
 * the three tab toggles, so that each shows its own window and starts a FriendManager or Net
 * request. The results come back through OnShowFriend, OnAddFriend and AfterFindNear, which hide
 * the loading overlay and show a network error when the result is null. Recommended rows are
 * cloned from a hidden template and tracked in two index-aligned lists, one of rows and one of
 * IDs; Update adds pull-to-refresh and DestroyNear prunes both lists after a row's removal
 * animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class FriendMainScene : MonoBehaviour
{
    public UIToggle mFriendBtn { get; set; }
    public GameObject mFriendWindow { get; set; }
    public GameObject mAddWindow { get; set; }
    public UIToggle addToggle { get; set; }
    public UIToggle listToggle { get; set; }
    private GameObject mRecomdWindow;
    private GameObject mNearScrolView;
    /// <summary>
    /// Hidden template row under the scroll view; AfterFindNear clones it once per recommended
    /// player.
    /// </summary>
    private GameObject mOrinNearItem;
    /// <summary>
    /// Digit display for the player's own ID, filled from the PromoteId field in OnShowFriend.
    /// </summary>
    private wlNumber mMyId;
    /// <summary>
    /// Three labels under name_all that SetMyName always sets to the same text.
    /// </summary>
    private UILabel[] mMyName;
    /// <summary>
    /// Parallel to mNearFredIdList: index i of one matches index i of the other, so every add or
    /// remove must touch both lists.
    /// </summary>
    private List<GameObject> mNearItemLists;
    private DateTime mLastCheckTime;
    private UILabel mWriteInBox;
    private List<string> mNearFredIdList;
    private GameObject mGo;
    /// <summary>
    /// True while the recommended tab is on; Update ignores input and refresh logic when it is
    /// false.
    /// </summary>
    private bool mAtNearScreen;
    private GameObject mRefreshStar;
    /// <summary>
    /// Allows one automatic fetch in Update when the recommended list is empty; AfterFindNear sets
    /// it again only if playerSum is above zero, so an empty reply stops further automatic fetches.
    /// </summary>
    private bool mCountFalg;
    private UIInput mInputBox;

    /// <summary>
    /// Must be called before any toggle is used, because the handlers and Update rely on the
    /// widgets and lists created here.
    /// </summary>
    public void Init()
    {
        mAtNearScreen = false;
        mCountFalg = true;
        mLastCheckTime = DateTime.Now;
        mFriendWindow = wlUtil.Find(gameObject, "otherfriend");
        mAddWindow = wlUtil.Find(gameObject, "otheradd");
        mRecomdWindow = wlUtil.Find(gameObject, "otherrecommended");
        mInputBox = wlUtil.Find(mAddWindow, "background/addfriend_box/enter_script").GetComponent<UIInput>();
        // Matches the 8-character minimum that AppAddFriend checks, so a valid ID must be exactly
        // 8 characters long.
        mInputBox.characterLimit = 8;
        mWriteInBox = wlUtil.Find(mAddWindow, "background/addfriend_box/enter_script/lb060").GetComponent<UILabel>();
        mWriteInBox.text = Localization.Get("lbl_ngui_qsrid");
        mMyId = wlNumber.CreateFromUISprite(wlUtil.Find(mAddWindow, "background/addfriend_box/addFriendBar/IdNUm").GetComponent<UISprite>());
        mMyId.isShowZero = true;
        mMyId.mMaxSize = 8;
        mMyName = new UILabel[3];
        mMyName[0] = wlUtil.Find(mAddWindow, "background/addfriend_box/addFriendBar/name_all/name").GetComponent<UILabel>();
        mMyName[1] = wlUtil.Find(mAddWindow, "background/addfriend_box/addFriendBar/name_all/name_1").GetComponent<UILabel>();
        mMyName[2] = wlUtil.Find(mAddWindow, "background/addfriend_box/addFriendBar/name_all/name_2").GetComponent<UILabel>();
        mNearItemLists = new List<GameObject>();
        mNearFredIdList = new List<string>();
        mNearScrolView = wlUtil.Find(mRecomdWindow, "background/Scroll View");
        mRefreshStar = wlUtil.Find(mRecomdWindow, "background/star");
        mOrinNearItem = wlUtil.Find(mRecomdWindow, "background/Scroll View/box1");
        // The template stays inactive so that it never shows as a row itself.
        mOrinNearItem.SetActive(false);
        mFriendBtn = wlUtil.Find(UIManager.Instance.mMainMenuBtn, "GF_down_but").GetComponent<UIToggle>();
        listToggle = wlUtil.Find(gameObject, "other_title/but_friend").GetComponent<UIToggle>();
        addToggle = wlUtil.Find(gameObject, "other_title/but_add").GetComponent<UIToggle>();
        UIToggle nearToggle = wlUtil.Find(gameObject, "other_title/but_recommended").GetComponent<UIToggle>();
        EventDelegate.Add(mFriendBtn.onChange, delegate()
        {
            if (mFriendBtn.value)
            {
                SetMyName(User.Instance.GetUserName());
                DCEvent.onEvent("点好友");
                AudioController.Play("button");

                if ((DateTime.Now - mLastCheckTime).Seconds >= 0)
                {
                    mLastCheckTime = DateTime.Now;
                    UIManager.Instance.ShowLoading();
                    FriendManager.Instance.ShowFriend(OnShowFriend);
                }

                // Opening the friend button always lands on the list tab and switches the other
                // two tabs off.
                if(!listToggle.value)
                   listToggle.value = true;
                
                if (addToggle.value)
                {
                    // optionCanBeNone is raised only for this assignment so that the grouped
                    // toggle can be switched off, then it is restored.
                    addToggle.optionCanBeNone = true;
                    addToggle.value = false;
                    addToggle.optionCanBeNone = false;
                }
                if (nearToggle.value)
                {
                    nearToggle.optionCanBeNone = true;
                    nearToggle.value = false;
                    nearToggle.optionCanBeNone = false;
                }

                // The windows are set directly as well as through the toggle handlers, so the
                // visible window matches the friend tab even when a toggle value did not change.
                mFriendWindow.SetActive(true);                
                mAddWindow.SetActive(false);
                mRecomdWindow.SetActive(false);                
            }
        });

        EventDelegate.Add(listToggle.onChange, delegate()
        {
            if (listToggle.value)
            {
                AudioController.Play("button");
                mFriendWindow.SetActive(true);
                Net.Instance.Send(20002, null, null, true);
            }
            else
                mFriendWindow.SetActive(false);
        });

        EventDelegate.Add(addToggle.onChange, delegate()
        {
            if (addToggle.value)
            {
                AudioController.Play("button");
                mAddWindow.SetActive(true);
                Net.Instance.Send(20002, null, null, true);
            }
            else
                mAddWindow.SetActive(false);
        });

        EventDelegate.Add(nearToggle.onChange, delegate()
        {
            if (nearToggle.value)
            {
                mAtNearScreen = true;
                UIManager.Instance.ShowLoading();
                // AfterFindNear rebuilds the rows and hides the loading overlay that was shown
                // just above.
                FriendManager.Instance.FindNearPlayer(AfterFindNear);
                AudioController.Play("button");
                mRecomdWindow.SetActive(true);               
            }
            else
            {
                mAtNearScreen = false;
                mRecomdWindow.SetActive(false);
            }
        });

        UIEventListener.Get(wlUtil.Find(mAddWindow, "background/addfriend_box/btn")).onClick = AppAddFriend;
        wlUtil.Find(mAddWindow,"background/addfriend_box/btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_tjhy");
    }

    void Update()
    {
        // Pull-to-refresh: the scroll view's local y drops below -1 only when it is dragged down
        // past its top.
        if (mAtNearScreen && mNearItemLists.Count > 0)
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (mNearScrolView.transform.localPosition.y < -1.0f)
                {
                    // Snaps the view back to the top before new data arrives, so one release
                    // starts only one refresh.
                    mNearScrolView.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
                    UIManager.Instance.ShowLoading();
                    FriendManager.Instance.FindNearPlayer(AfterFindNear);
                    DCEvent.onEvent("刷新推荐好友");
                }

                // On every release the spinner star is hidden and its tween is paused, but the
                // component is kept so it can be reused.
                if (mRefreshStar.GetComponent<iTween>() != null)
                {                    
                    mRefreshStar.SetActive(false);
                    mRefreshStar.GetComponent<iTween>().enabled = false;                    
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (mNearScrolView.transform.localPosition.y < -1.0f)
                {
                    if (mRefreshStar.GetComponent<iTween>() == null)
                    {
                        mRefreshStar.SetActive(true);
                        // A 1000-second, looping 360° rotation that is created only on the first
                        // pull; later pulls just turn the same component back on.
                        iTween.RotateBy(mRefreshStar, iTween.Hash("z", 360, "time", 1000f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
                        mRefreshStar.GetComponent<iTween>().enabled = true;
                    }
                    else
                    {
                        mRefreshStar.SetActive(true);
                        mRefreshStar.GetComponent<iTween>().enabled = true;
                    }
                }
            }
        }
        else if (mAtNearScreen && mNearItemLists.Count <= 0 && mCountFalg)
        {
            mCountFalg = false;
            FriendManager.Instance.FindNearPlayer(AfterFindNear);
        }             
    }

    private void AppAddFriend(GameObject btn)
    {
        // Reads the displayed label, not mInputBox.value, so the check sees whatever text the
        // input last pushed into the label.
        string fredId = mWriteInBox.text;
        if (fredId.Length < 8)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_hymbzq"));
        }
        else
        {
            DCEvent.onEvent("申请添加好友" + fredId);
            UIManager.Instance.ShowLoading();
            FriendManager.Instance.AddFriend(fredId, OnAddFriend);
        }
        // The input is cleared and the placeholder restored on both paths, valid or not.
        mInputBox.value = string.Empty;
        mWriteInBox.text = Localization.Get("lbl_ngui_qsrid");
    }

    /// <summary>
    /// Shared callback for ID-based and row-based requests; null means no reply, otherwise the
    /// integer result code picks the message, and any code above 3 is only logged.
    /// </summary>
    private void OnAddFriend(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        if (null == actionResult)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
            DCEvent.onEvent("申请好友失败");
        }
        else
        {
            DCEvent.onEvent("申请好友成功");
            int resultStatus = actionResult.Get<int>("result");
            switch (resultStatus)
            {
                case 0:
                    UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_tyjsdsq"));
                    break;
                case 1:
                    UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_nsrdhymbzq"));
                    break;                   
                case 2:
                    UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_nmyjspy"));
                    break;                    
                case 3:
                    UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_qhylbzw"));
                    break;                    
                default:
                    Debug.LogError("服务器未知错误");
                    break;
            }
        }
    }

    private void OnShowFriend(ActionResult actionResult)
    {
        // Clears the FriendManager flag before anything else, including the null path.
        FriendManager.Instance.mFlag = false;
        UIManager.Instance.HideLoading();
        if (null == actionResult)
        {
            // -1 marks the online-friend count as unknown after a failed request.
            User.Instance.mCurFriendOnline = -1;
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
            return;
        }
        mMyId.text = actionResult.Get<string>("PromoteId");
    }

    private void AfterFindNear(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        if (null == actionResult)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
            return;
        }

        // Each refresh destroys the old clones and clears both lists, so rows never pile up across
        // fetches.
        for (int _i = 0; _i < mNearItemLists.Count; ++_i)
        {
            Destroy(mNearItemLists[_i]);
        }
        mNearItemLists.Clear();
        mNearFredIdList.Clear();

        // The template is activated briefly so that the clones are created active, and it is
        // hidden again at the end.
        mOrinNearItem.SetActive(true);
        int _playerSum = actionResult.Get<int>("playerSum");
        if (_playerSum > 0)
            mCountFalg = true;
        for (int _i = 0; _i < _playerSum; ++_i)
        {
            GameObject _nearItem = (GameObject)Instantiate(mOrinNearItem);
            _nearItem.transform.parent = mOrinNearItem.transform.parent;
            _nearItem.transform.localScale = Vector3.one;
            // Each row is placed 133 units below the one before it; with the template at y=0,
            // three players land at 0, -133 and -266.
            _nearItem.transform.localPosition = new Vector3(0, (_i > 0)?-133:0, 0) + ((_i > 0) ? mNearItemLists[_i - 1].transform.localPosition : mOrinNearItem.transform.localPosition);
            // The reply uses indexed keys such as name0, maxScore0 and promoteId0 for player 0.
            string _nameStr = actionResult.Get<string>("name" + _i);
            wlUtil.Find(_nearItem, "name_all/name").GetComponent<UILabel>().text = _nameStr;
            wlUtil.Find(_nearItem, "name_all/name_1").GetComponent<UILabel>().text = _nameStr;
            wlUtil.Find(_nearItem, "name_all/name_2").GetComponent<UILabel>().text = _nameStr;
            wlNumber.CreateFromUISprite(wlUtil.Find(_nearItem, "score").GetComponent<UISprite>()).num = actionResult.Get<int>("maxScore" + _i);
            UIEventListener.Get(wlUtil.Find(_nearItem, "btn_delete")).onClick = AppFriend;
            wlUtil.Find(_nearItem, "btn_delete/Sprite").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sq");
            mNearItemLists.Add(_nearItem);
            mNearFredIdList.Add(actionResult.Get<string>("promoteId" + _i));
        }
        mOrinNearItem.SetActive(false);
    }

    private void AppFriend(GameObject btn)
    {
        // The tapped button's parent is the row object, whose index in mNearItemLists also gives
        // the player ID.
        mGo = btn.transform.parent.gameObject;
        int _tmpIndex = mNearItemLists.IndexOf(mGo);

        DCEvent.onEvent("申请推荐好友" + mNearFredIdList[_tmpIndex]);
        FriendManager.Instance.AddFriend(mNearFredIdList[_tmpIndex], OnAddFriend);
        UIManager.Instance.ShowLoading();
        Vector3 _tmpPrePos = mGo.transform.localPosition;
        // Shrinks the row to zero height over 1 s, then iTween calls DestroyNear on this object
        // with the row; the lists still hold the row until then.
        iTween.ScaleTo(mGo, iTween.Hash("y", 0f, "time", 1.0f, "oncomplete", "DestroyNear", "oncompletetarget", gameObject, "oncompleteparams", mGo));
        // Each later row slides into its predecessor's old slot: with rows at 0, -133 and -266,
        // tapping index 0 moves them to 0 and -133.
        for (int i = _tmpIndex + 1; i < mNearItemLists.Count; ++i)
        {
            Vector3 _tmpVec = mNearItemLists[i].transform.localPosition;
            iTween.MoveTo(mNearItemLists[i], iTween.Hash("position", _tmpPrePos, "time", 0.8f,"islocal", true));
            _tmpPrePos = _tmpVec;
        }
        // The count still includes the row being removed; at seven or fewer rows, the scroll view
        // and clip offset are reset to a fixed top position.
        if (mNearItemLists.Count <= 7)
        {
            mNearScrolView.transform.localPosition = new Vector3(-4.0f, 6, 0);
            mNearScrolView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -6);
        }
    }

    /// <summary>
    /// Removes the row from both parallel lists at the same index and then destroys it; a row that
    /// a refresh has already removed is just destroyed.
    /// </summary>
    private void DestroyNear(GameObject go)
    {
        int index = mNearItemLists.IndexOf(go);
        if (index >= 0)
        {
            mNearItemLists.RemoveAt(index);
            mNearFredIdList.RemoveAt(index);
        }
        Destroy(go);
    }

    /// <summary>
    /// Hides the administration scene and main menu, then opens the player-asset scene in its check
    /// view with no argument.
    /// </summary>
    private void CheckPlayerInfo(GameObject btn)
    {
        UIManager.Instance.mAdministrationScene.SetActive(false);
        UIManager _tmpUIManager = UIManager.Instance;
        _tmpUIManager.mMainMenu.SetActive(false);
        _tmpUIManager.mPlayerAssetScene.SetActive(true);
        _tmpUIManager.mPlayerAssetSceneScript.ShowCheckScene(null);
    }

    public void SetMyName(string name)
    {
        // Null, empty or whitespace-only names are ignored and the previous name stays on screen.
        if (name != null && name.Trim().CompareTo(string.Empty) != 0)
        {
            mMyName[0].text = name;
            mMyName[1].text = name;
            mMyName[2].text = name;
        }
    }
}
