using System.Collections.Generic;

#region 宝箱表 ---------------------------------------------------------
/// <summary>
/// 钻石抽奖（转盘8格）
/// </summary>
public class DataChestMoney : wlDataObject
{
    public List<Chest> mList;

    public DataChestMoney()
    {
        mList = new List<Chest>();
    }

    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            if (t[i][0] == string.Empty)
            {
                continue;
            }

            Chest data = new Chest();
            data.InitFromTable(t[i]);
            mList.Add(data);
        }
    }
};
#endregion ------------------------------------------------------------
