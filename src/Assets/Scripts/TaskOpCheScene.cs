/*
 * Collects reward entries in a queue and shows them as rows of a popup. Init must run first: it
 * creates the lists, finds the title, the row template and the button, and hides the popup.
 * AddReward grants the reward to User, saves, refreshes the coin display and queues one entry;
 * AddShowList queues without granting. Each ShowListElm call destroys the old rows, draws every
 * queued entry and empties the queue. The next call then finds the queue empty and closes the
 * popup, moves mIsHaveFreeDraw from 1 to 2 and, if mRechargeId was set, clears it and calls
 * ShowCurInfo.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 领取奖励弹框（otherui/exchang_suc）：签到、每日任务、成就、抽奖、邮件、兑换码、充值礼包、教学共用。
/// AddReward 发放奖励并排队显示，AddShowList 只排队显示；
/// ShowListElm 把排队的奖励一次显示出来，队列已空时关闭弹框（UIManager.ShowPopBox 把它挂到确定按钮上）。
/// </summary>
public class TaskOpCheScene : MonoBehaviour
{
    public bool flag;           // 弹框正在显示
    public GameObject mButtn;   // 确定按钮
    public int mRechargeId;     // 充值礼包的特殊奖励编号（6 试用角色，7 双倍收益，8 隐藏角色），-1 为无

    private GameObject mSubBg;
    private UILabel mTitle;
    private GameObject mItem;
    private List<GameObject> mItems;
    private List<UIManager.MExchange> mShowList;

    public void Init()
    {
        flag = false;
        mRechargeId = -1;
        mShowList = new List<UIManager.MExchange>();
        mItems = new List<GameObject>();

        mSubBg = wlUtil.Find(gameObject, "sub_bg");
        mTitle = wlUtil.Find(mSubBg, "title").GetComponent<UILabel>();
        mItem = wlUtil.Find(mSubBg, "box/item");
        // The template row stays hidden; ShowListElm clones it once for each entry.
        mItem.SetActive(false);
        mButtn = wlUtil.Find(mSubBg, "btn-down");
        wlUtil.Find(mButtn, "Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qd");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 发放一项奖励并排队显示。type：1 金币，2 钻石，3 道具（param 为道具或角色碎片编号），4 经验，
    /// 6 试用角色 param 共 num 秒，7 双倍收益，8 隐藏角色；num 为数量
    /// </summary>
    public void AddReward(CommonType.TitleType title, string desc, int type, int param, int num)
    {
        UIManager.MExchange me = new UIManager.MExchange();
        me.mHead = title;
        me.mNeck = desc;
        me.mBody = string.Empty;
        me.mLeftFt = string.Empty;
        // By default the right footer shows the amount; cases 6, 7 and 8 replace it.
        me.mRigtFt = num.ToString();

        switch (type)
        {
            case (int)CommonType.RewardType.Gold:
                User.Instance.AddCoin(num);
                // param is switched to 3010 so the icon and name below come from the item table;
                // Cash uses 3011 the same way.
                param = 3010;
                break;
            case (int)CommonType.RewardType.Cash:
                User.Instance.AddCash(num);
                param = 3011;
                break;
            case (int)CommonType.RewardType.Item:
                User.Instance.SetItemNum(param, User.Instance.GetItemNum(param) + num);
                break;
            case (int)CommonType.RewardType.Exp:
                User.Instance.AddExp(num);
                break;
            case 6:
                User.Instance.AddTrialTime(param.ToString(), num.ToString());
                // Integer division: num 259200 shows "3天", and anything under 86400 shows "0天".
                me.mRigtFt = (num / 86400) + "天";
                break;
            case 7:
                User.Instance.IsDoubleEarn = 1;
                Player.Instance.isDoubleEarn = true;
                me.mRigtFt = string.Empty;
                break;
            case 8:
                // 隐藏角色：飞行解锁的角色
                foreach (DataCharacters.DataCharacter c in DataManager.Instance.characters.mList)
                {
                    // Every hidden character with unlock_type 4 that is still at level 0 is set to
                    // level 1. param keeps the id of the last one found, or the caller's value if
                    // none is found.
                    if (c.unlock_type == 4 && User.Instance.GetRoleLevel(wlUtil.ToInt(c.id)) == 0)
                    {
                        User.Instance.SetRoleLevel(wlUtil.ToInt(c.id), 1);
                        param = wlUtil.ToInt(c.id);
                    }
                }
                me.mRigtFt = string.Empty;
                break;
        }

        // 图标和名字：角色或道具
        if (param / 1000 == 1 && DataManager.Instance.characters.Get(param.ToString()) != null)
        {
            me.mBody = DataManager.Instance.characters.Get(param.ToString()).icon;
            me.mLeftFt = DataManager.Instance.characters.Get(param.ToString()).name;
        }
        else if (DataManager.Instance.items.Get(param) != null)
        {
            me.mBody = DataManager.Instance.items.Get(param).icon;
            me.mLeftFt = DataManager.Instance.items.Get(param).name;
        }

        // The game is saved after every single reward, before the entry is queued.
        User.Instance.Save();
        UIManager.Instance.mMainMenuScript.UpdateCoinCash();
        AddShowList(me);
    }

    public void AddShowList(UIManager.MExchange me)
    {
        mShowList.Add(me);
    }

    public void ShowListElm(GameObject btn)
    {
        // btn is null when this is called from code, and then no click sound plays.
        if (btn != null)
        {
            AudioController.Play("button");
        }

        for (int i = 0; i < mItems.Count; ++i)
        {
            Destroy(mItems[i]);
        }
        mItems.Clear();

        if (mShowList.Count == 0)
        {
            // 都看过了，关闭
            flag = false;
            if (gameObject.activeSelf)
            {
                UIManager.Instance.AnimDisappear(mSubBg, gameObject);
            }
            if (UIManager.Instance.mDailyTaskSceneScript.mIsHaveFreeDraw == 1)
            {
                // 每日任务全部领取：弹框关闭后 DailyTaskScene 提示获得免费抽奖
                UIManager.Instance.mDailyTaskSceneScript.mIsHaveFreeDraw = 2;
            }
            // mRechargeId is reset only here. A recharge reward must therefore set it before the
            // closing ShowListElm call for ShowCurInfo to run.
            if (mRechargeId >= 0)
            {
                mRechargeId = -1;
                UIManager.Instance.mMainMenuScript.ShowCurInfo();
            }
            return;
        }

        // All rows share the title of the first queued entry.
        mTitle.text = CommonType.TITLES[(int)mShowList[0].mHead];
        for (int i = 0; i < mShowList.Count; ++i)
        {
            GameObject item = Instantiate(mItem) as GameObject;
            item.transform.parent = mItem.transform.parent;
            item.transform.localScale = Vector3.one;
            // Rows are placed 120 units apart, going down from the template.
            item.transform.localPosition = mItem.transform.localPosition + new Vector3(0, -120 * i, 0);
            item.SetActive(true);
            wlUtil.Find(item, "desc").GetComponent<UILabel>().text = mShowList[i].mNeck;
            wlUtil.Find(item, "icon").GetComponent<UISprite>().spriteName = mShowList[i].mBody;
            wlUtil.Find(item, "name").GetComponent<UILabel>().text = mShowList[i].mLeftFt;
            wlUtil.Find(item, "num").GetComponent<UILabel>().text = mShowList[i].mRigtFt;
            mItems.Add(item);
        }
        // Because the queue is emptied here, the next press of the button closes the popup.
        mShowList.Clear();

        gameObject.SetActive(true);
        UIManager.Instance.AnimPopUp(mSubBg, 0.4f);
    }
}
