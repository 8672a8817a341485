/*
 * Shows the friend list from a server ActionResult and handles the give-energy and delete buttons
 * on each row. Process rebuilds mFredItems and, once GetFredListTbVTestObject has stored the table
 * view, resets that view with the new count. ShowFredListScroll fills one cell and wires the row's
 * handlers. Each handler sends the row's pid through FriendManager, shows loading, and lets its
 * callback hide it. Update lets the player drag a row sideways with the mouse, then snaps it open,
 * closed or back to where it started.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class FriendList : MonoBehaviour
{
    /// <summary>
    /// energy is 1 when this friend's EnergyGetTime string equals the server time string, and 0
    /// otherwise.
    /// </summary>
    public struct FriendItem
    {
        public string name;
        public int score;
        public string pid;
        public int energy;
    }

    private List<FriendItem> mFredItems;
    private int mFredItemIndex;
    private FredListTableViewTest mFLTableViewTest;
    private Camera mCamRoleStage;
    private int mLayer;
    /// <summary>
    /// The row being dragged, or null when no drag is in progress.
    /// </summary>
    private GameObject mCurFredItem;
    private GameObject mLastFredBtn;
    /// <summary>
    /// mFirstPosX is the mouse x at press, mLastPosX the mouse x on the previous frame, and
    /// mOriginPosX the row's local x at press.
    /// </summary>
    private float mFirstPosX;
    private float mLastPosX;
    private float mOriginPosX;

    public void Process(ActionResult actionResult)
    {
        if (mFredItems == null)
        {
            mFredItems = new List<FriendItem>();
        }
        
        // The list is cleared and rebuilt on every call. FriendSum gives the count, and keys use
        // suffixes 0 to sum-1.
        mFredItems.Clear();
        string nowTime = actionResult.Get<string>("ServerTime");
        int sum = actionResult.Get<int>("FriendSum");
        // The friend count is also stored on User.mCurFriendOnline.
        User.Instance.mCurFriendOnline = sum;
        for (int i = 0; i < sum; ++i)
        {
            FriendItem item = new FriendItem();
            item.name = actionResult.Get<string>("FriendName" + i.ToString());
            item.score = actionResult.Get<int>("FredMaxScore" + i.ToString());
            if (String.Compare(actionResult.Get<string>("EnergyGetTime" + i.ToString()), nowTime) != 0)
            {
                item.energy = 0;
            }
            else
            {
                item.energy = 1;
            }
            item.pid = actionResult.Get<string>("FriendId" + i.ToString());

            mFredItems.Add(item);
        }

        if (mFLTableViewTest != null)
        {
            mFLTableViewTest.myScrollView.AllReset();
            mFLTableViewTest.AfterStart(mFredItems.Count);
        }
    }

    void GiveEnergy(GameObject btn)
    {
        // The give-energy button is a direct child of its cell, one parent up.
        mFredItemIndex = btn.transform.parent.gameObject.GetComponent<FredListTestCell>().GetIndex();
        DCEvent.onEvent("赠送体力" + mFredItems[mFredItemIndex].pid);

        // The pressed button is kept so that the callback can swap it for its gray sibling.
        mLastFredBtn = btn;
        FriendManager.Instance.GiveEnergyToFred(mFredItems[mFredItemIndex].pid, AfterGiveEnergy);
        UIManager.Instance.ShowLoading();
    }

    void AfterGiveEnergy(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
            DCEvent.onEvent("赠送体力失败");
        }
        else
        {
            // Any non-null response shows the Grayphysical sibling and hides the pressed button.
            // The response content is not read.
            wlUtil.Find(mLastFredBtn.transform.parent.gameObject, "Grayphysical").SetActive(true);
            mLastFredBtn.SetActive(false);
            DCEvent.onEvent("赠送体力成功");
        }
    }

    void DeleteFriend(GameObject btn)
    {
        mFredItemIndex = btn.transform.parent.gameObject.GetComponent<FredListTestCell>().GetIndex();
        DCEvent.onEvent("删除好友" + mFredItems[mFredItemIndex].pid);
        FriendManager.Instance.DeleteFriend(mFredItems[mFredItemIndex].pid, AfterDelFriend);
        UIManager.Instance.ShowLoading();
    }

    void AfterDelFriend(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
            DCEvent.onEvent("删除好友失败");
        }
        else
        {
            // The list is left unchanged here. Rows change only on the next Process call.
            DCEvent.onEvent("删除好友成功");
        }
    }

    private void GetFredListTbVTestObject(FredListTableViewTest obj)
    {
        mFLTableViewTest = obj;
    }

    private void ShowFredListScroll(ArrayList paras)
    {
        int dataIndex = (int)paras[0];
        string[] item = new string[3] { mFredItems[dataIndex].name, mFredItems[dataIndex].score.ToString(), mFredItems[dataIndex].energy.ToString() };
        FredListTestCell cell = (FredListTestCell)paras[1];
        // The last argument is true when there are 7 or more friends.
        cell.Init(item, GiveEnergy, DeleteFriend, (mFredItems.Count >= 7));
    }

    void Update()
    {
        // The UI camera and the "ui" layer mask are looked up lazily on the first frame.
        if (mCamRoleStage == null)
        {
            mCamRoleStage = wlUtil.Find(UIManager.Instance.UIRoot, "Camera").GetComponent<Camera>();
            mLayer = 1 << LayerMask.NameToLayer("ui");
            mCurFredItem = null;
        }
        
        // On mouse press, a ray is cast up to 9999 units against the ui layer. A drag begins only
        // if the hit object carries FredListTestCell.
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePos = Input.mousePosition;
            Ray ray = mCamRoleStage.ScreenPointToRay(mousePos);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, 9999, mLayer))
            {
                GameObject fredItem = hitInfo.collider.transform.gameObject;
                if (fredItem != null)
                {
                    FredListTestCell cell = fredItem.GetComponent<FredListTestCell>();
                    if (cell != null)
                    {
                        mCurFredItem = fredItem;
                        mFirstPosX = Input.mousePosition.x;
                        mLastPosX = mFirstPosX;
                        mOriginPosX = mCurFredItem.transform.localPosition.x;
                    }
                }
            }
            
        }

        if (mCurFredItem != null)
        {
            // While the button is held, the row follows the mouse's x movement since the previous
            // frame.
            if (Input.GetMouseButton(0))
            {
                Vector3 itemPos = mCurFredItem.transform.localPosition;
                itemPos.x += (Input.mousePosition.x - mLastPosX);
                mCurFredItem.transform.localPosition = itemPos;
                mLastPosX = Input.mousePosition.x;
            }

            if (Input.GetMouseButtonUp(0))
            {
                // On release, a net move of more than 1 pixel right snaps the row to 0 and more
                // than 1 pixel left snaps it to -143. A smaller move restores the starting x. For
                // example, a press at x 300 and a release at 250 gives -50, so the row snaps to
                // -143.
                float deltaPosX = Input.mousePosition.x - mFirstPosX;
                if (deltaPosX > 1f)
                {
                    Vector3 itemPos = mCurFredItem.transform.localPosition;
                    itemPos.x = 0;
                    mCurFredItem.transform.localPosition = itemPos;
                }
                else if (deltaPosX < -1f)
                {
                    Vector3 itemPos = mCurFredItem.transform.localPosition;
                    itemPos.x = -143;
                    mCurFredItem.transform.localPosition = itemPos;
                }
                else
                {
                    Vector3 itemPos = mCurFredItem.transform.localPosition;
                    itemPos.x = mOriginPosX;
                    mCurFredItem.transform.localPosition = itemPos;
                }
                // Clearing the row ends the drag until the next press on a cell.
                mCurFredItem = null;
            }
        }
    }
}
