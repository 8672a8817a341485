/*
 * Reads challenge rows of four integer columns (type, cost, reward and score) and keeps the rows
 * in the file's order.
 */
using System.Collections.Generic;

#region 挑战表 ---------------------------------------------------------
/// <summary>
/// 好友积分挑战，按目标分数从低到高排列
/// </summary>
public class DataChallenge : wlDataObject
{
    public List<ChallengeItem> mChallengeItems;

    public DataChallenge()
    {
        mChallengeItems = new List<ChallengeItem>();
    }

    public override void InitFromStringTable(string[][] t)
    {
        // Row 0 is skipped. Rows are appended to any existing entries, and no sorting is done
        // here.
        for (int i = 1; i < t.Length; i++)
        {
            ChallengeItem data = new ChallengeItem();
            int j = 0;
            data.type = wlUtil.ToInt(t[i][j++]);
            data.cost = wlUtil.ToInt(t[i][j++]);
            data.reward = wlUtil.ToInt(t[i][j++]);
            data.score = wlUtil.ToInt(t[i][j++]);
            mChallengeItems.Add(data);
        }
    }

    [System.Serializable]
    public class ChallengeItem
    {
        public int type;    //1金币 2钻石
        public int cost;
        public int reward;
        public int score;

        public ChallengeItem()
        {

        }
    };
};
#endregion ------------------------------------------------------------
