/*
 * Turns each row after the header row of a string table into a Chest, which parses the row with
 * its own InitFromTable, and appends it to mList.
 */
using System.Collections.Generic;

#region 宝箱表 ---------------------------------------------------------
/// <summary>
/// 宝箱表：每日宝箱、免费宝箱、钻石抽奖共用
/// </summary>
public class DataChestBase : wlDataObject
{
    public List<Chest> mList;

    public DataChestBase()
    {
        mList = new List<Chest>();
    }

    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            // Rows with an empty first cell are skipped, not treated as the end of the table.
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
