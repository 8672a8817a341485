/// <summary>
/// 宝箱（抽奖转盘的格子）：subid为3010金币、3011钻石，其余为道具或角色碎片的编号
/// </summary>
[System.Serializable]
public class Chest
{
    public string id;
    public string subid;
    public string name;
    public int num;
    public int remark;      //大于0时为限制次数（转盘中为角色碎片所需数量）
    public float weight;    //随机权重

    /// <summary>
    /// Reads six columns in order: id, subid, name, num, remark, weight; a shorter row throws.
    /// </summary>
    public void InitFromTable(string[] t)
    {
        int i = 0;
        id = t[i++];
        subid = t[i++];
        name = t[i++];
        num = wlUtil.ToInt(t[i++]);
        remark = wlUtil.ToInt(t[i++]);
        weight = wlUtil.ToFloat(t[i++]);
    }

    /// <summary>
    /// 把宝箱内容加给玩家，并记下领取次数
    /// </summary>
    public void Reward()
    {
        // subid 3011 adds cash and 3010 adds coins; any other number is treated as an item id.
        int itemid = wlUtil.ToInt(subid);
        if (itemid == 3011)
        {
            User.Instance.AddCash(num);
        }
        else if (itemid == 3010)
        {
            User.Instance.AddCoin(num);
        }
        else
        {
            User.Instance.SetItemNum(itemid, User.Instance.GetItemNum(itemid) + num);
        }
        // The count is kept per chest id and saved at once along with the new amounts.
        int chestid = wlUtil.ToInt(id);
        User.Instance.SetChestRecord(chestid, User.Instance.GetChestRecord(chestid) + 1);
        User.Instance.Save();
    }
}
