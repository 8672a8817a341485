/*
 * Holds the boss table as a list of Boss rows read from a string table. InitFromStringTable skips
 * row 0 and reads seven columns per row, splitting the entry sounds on commas. Get returns the
 * first row whose id matches, or null.
 */
using System.Collections.Generic;

#region Boss表 ---------------------------------------------------------
/// <summary>
/// Boss表（编号4001起，与Player.mBosses、UIManager.BOSS_AVATARS的下标对应）
/// </summary>
public class DataBoss : wlDataObject
{
    public List<Boss> mList;

    public DataBoss()
    {
        mList = new List<Boss>();
    }

    public Boss Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    public override void InitFromStringTable(string[][] t)
    {
        // Rows are appended, so a second call adds them again after the first batch.
        for (int i = 1; i < t.Length; i++)
        {
            Boss pDataChar = new Boss();
            int j = 0;
            pDataChar.id = t[i][j++];
            pDataChar.name = t[i][j++];
            pDataChar.name1 = t[i][j++];
            pDataChar.name2 = t[i][j++];
            pDataChar.dialog = t[i][j++];
            // An empty cell still gives a one-element array holding an empty string.
            pDataChar.soundEnter = t[i][j++].Split(',');
            pDataChar.soundDead = t[i][j++];
            mList.Add(pDataChar);
        }
    }

    [System.Serializable]
    public class Boss
    {
        public string id;
        public string name;
        public string name1;
        public string name2;
        public string dialog;
        public string[] soundEnter;     //出场音效，随机取一个
        public string soundDead;

        public Boss()
        {

        }
    };
};
#endregion ------------------------------------------------------------
