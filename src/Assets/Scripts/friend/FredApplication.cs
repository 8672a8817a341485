/*
 * Keeps the list of pending friend applications read from a server ActionResult and lets the
 * player accept or refuse each one. Process rebuilds mFredAppItems from indexed keys and, once
 * GetFredAppTbVTestObject has stored the table view, resets that view and gives it the new row
 * count. ShowFredAppScroll fills one cell with a row's name and score and wires the accept and
 * refuse handlers. Each handler reads the row index from its cell and sends the pid through
 * FriendManager with a callback. It shows the loading screen, and the callback hides it and
 * reports the outcome.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class FredApplication : MonoBehaviour
{
    /// <summary>
    /// One application: display name, score and the pid used as the key in accept and refuse
    /// requests.
    /// </summary>
    public struct FredAppItem
    {
        public string name;
        public int score;
        public string pid;
    }

    /// <summary>
    /// Row indexes here match the data indexes passed to ShowFredAppScroll and returned by each
    /// cell's GetIndex.
    /// </summary>
    private List<FredAppItem> mFredAppItems;
    /// <summary>
    /// Row of the button pressed most recently, written by both button handlers before their
    /// requests.
    /// </summary>
    private int mFredAppItemIndex;
    private FredAppTableViewTest mFATableViewTest;

    public void Process(ActionResult actionResult)
    {
        // Created lazily so that repeated Process calls reuse one list.
        if (mFredAppItems == null)
        {
            mFredAppItems = new List<FredAppItem>();
        }

        // A null result leaves the previous list and the table view as they were.
        if (actionResult != null)
        {
            mFredAppItems.Clear();
            // ApplicasSum gives the count, and entries use suffixes 0 to sum-1. For example, sum 2
            // reads AppFriendName0 and AppFriendName1. A count of zero or less leaves the list
            // empty.
            int sum = actionResult.Get<int>("ApplicasSum");
            for (int i = 0; i < sum; ++i)
            {
                FredAppItem item = new FredAppItem();
                item.name = actionResult.Get<string>("AppFriendName" + i.ToString());
                item.score = actionResult.Get<int>("AppFredScore" + i.ToString());
                item.pid = actionResult.Get<string>("AppFriendId" + i.ToString());

                mFredAppItems.Add(item);
            }

            if (mFATableViewTest != null)
            {
                // The view is reset before AfterStart so that old rows are cleared before it is
                // laid out again with the new count.
                mFATableViewTest.myScrollView.AllReset();
                mFATableViewTest.AfterStart(mFredAppItems.Count);
            }
        }
    }

    private void GetFredAppTbVTestObject(FredAppTableViewTest obj)
    {
        mFATableViewTest = obj;
    }

    private void ShowFredAppScroll(ArrayList paras)
    {
        // paras[0] must be an int row index inside mFredAppItems and paras[1] a FredAppTestCell,
        // or the casts or indexing throw.
        int dataIndex = (int)paras[0];
        string[] item = new string[2] { mFredAppItems[dataIndex].name, mFredAppItems[dataIndex].score.ToString() };
        FredAppTestCell cell = (FredAppTestCell)paras[1];
        cell.Init(item, OnAgreeAdd, OnRefuseAdd);
    }

    void OnAgreeAdd(GameObject btn)
    {
        // The button sits two levels below the object carrying FredAppTestCell, and that cell
        // supplies the row index.
        mFredAppItemIndex = btn.transform.parent.parent.gameObject.GetComponent<FredAppTestCell>().GetIndex();
        DCEvent.onEvent("同意申请" + mFredAppItems[mFredAppItemIndex].pid);
        FriendManager.Instance.AgreeAddFriend(mFredAppItems[mFredAppItemIndex].pid, AfterAgreeAdd);
        UIManager.Instance.ShowLoading();
    }

    void AfterAgreeAdd(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        // A null result means no response arrived, so a network-failure dialog is shown.
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
            DCEvent.onEvent("同意申请失败");
        }
        else
        {
            DCEvent.onEvent("同意申请成功");
            int result = actionResult.Get<int>("result");
            // Codes 0, 1 and 2 each show a different localized message. Any other code only logs
            // an error.
            switch (result)
            {
                case 0:
                    UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.RECIEVE, Localization.Get("lbl_ngui_kyykws"));
                    break;
                case 1:
                    UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.RECIEVE, Localization.Get("lbl_ngui_wyjzbx"));
                    break;
                case 2:
                    UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.RECIEVE, Localization.Get("lbl_ngui_dfhyym"));
                    break;
                default:
                    Debug.LogError("服务器未知错误！");
                    break;
            }
        }
    }

    void OnRefuseAdd(GameObject btn)
    {
        // Same lookup as OnAgreeAdd: the cell is two parents above the button.
        mFredAppItemIndex = btn.transform.parent.parent.gameObject.GetComponent<FredAppTestCell>().GetIndex();
        DCEvent.onEvent("拒绝申请" + mFredAppItems[mFredAppItemIndex].pid);
        FriendManager.Instance.RefuseAddFriend(mFredAppItems[mFredAppItemIndex].pid, AfterRefuseAdd);
        UIManager.Instance.ShowLoading();
    }

    void AfterRefuseAdd(ActionResult actionResult)
    {
        UIManager.Instance.HideLoading();
        if (actionResult == null)
        {
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wnhxcwt"));
            DCEvent.onEvent("拒绝申请失败");
        }
        else
        {
            DCEvent.onEvent("拒绝申请成功");
            int result = actionResult.Get<int>("result");
            // Only code 0 is accepted, and it is accepted silently. Unlike acceptance, no dialog
            // is shown on success.
            switch (result)
            {
                case 0:
                    break;
                default:
                    Debug.LogError("服务器未知错误！");
                    break;
            }
        }
    }
}
