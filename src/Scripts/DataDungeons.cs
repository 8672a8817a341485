/*
 * Loads the tile table into a list of DataDungeon entries and finds an entry by id. Each row after
 * the header is read column by column.
 */
using System.Collections.Generic;

#region 地块表 ---------------------------------------------------------
/// <summary>
/// 地块表：编号对应地图里的地块名，type为地图编号时是该地图的Boss地块（0为普通地块）
/// </summary>
public class DataDungeons : wlDataObject
{
    public List<DataDungeon> mList;

    public DataDungeons()
    {
        mList = new List<DataDungeon>();
    }

    public DataDungeon Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            DataDungeon pDataChar = new DataDungeon();
            // j steps through the columns, so the layout must be id, type, value, weight, and a
            // row with fewer cells throws.
            int j = 0;
            pDataChar.id = t[i][j++];
            // An empty id ends the whole load, so rows after the first blank one are never read.
            if (pDataChar.id == string.Empty)
            {
                return;
            }
            pDataChar.type = wlUtil.ToInt(t[i][j++]);
            pDataChar.value = t[i][j++];
            pDataChar.weight = wlUtil.ToFloat(t[i][j++]);
            mList.Add(pDataChar);
        }
    }

    [System.Serializable]
    public class DataDungeon
    {
        public string id;
        public int type;
        public string value;    //地块名
        public float weight;    //随机权重

        public DataDungeon()
        {

        }
    };
};
#endregion ------------------------------------------------------------
