/*
 * Loads game data tables, each class taking a string[][] table in InitFromStringTable, skipping
 * row 0 as a header and reading cells by column position into a public list of nested records.
 * Most lookups run List.Find on a string id and return the first match or null. Some classes
 * change their data after loading: the two UpdateSomeDealPrice methods overwrite table prices with
 * values from User.Instance, and DataMapInfo builds a per-map cache from
 * DataManager.Instance.dungeons the first time it is asked. The two map sequence tables merge rows
 * that share an id into one group, sort each group by score, and let Get pick an entry by
 * comparing a score against those thresholds. The file ends with two serializable data holders
 * that contain no logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using ProtoBuf;

#region 经验表 ---------------------------------------------------------
/// <summary>
/// 经验表（level为1的经验表示升到2级所需要的经验）
/// </summary>
public class DataExps : wlDataObject
{
	/// <summary>
	/// One Exp per data row, in table order. Get searches this list, so when two rows share a level
	/// the first one wins.
	/// </summary>
	public List<Exp> mList;

    public DataExps()
    {
        mList = new List<Exp>();
    }

    public static int MAX_LEVEL = 7;

	public override string ToString()
	{
		string str = string.Empty;
		for (int i = 0; i < mList.Count; i++)
		{
			str += mList[i].ToString() + "\n";
		}
		return str;
	}
	
	/// <summary>
	/// List.Find returns the first Exp whose level equals the argument, or null when no row has
	/// that level, so callers must handle null for levels beyond the table.
	/// </summary>
	public Exp Get(int level)
    {
        return mList.Find(c => (c.level == level));
	}

	/// <summary>
	/// Each data row must have at least three cells, read as level, exp and multi from columns 0 to
	/// 2 through wlUtil.ToInt. Rows are appended and the list is never cleared, so a second call
	/// adds every row again.
	/// </summary>
	public override void InitFromStringTable(string[][] t)
	{
		for (int i = 1; i < t.Length; i++)
		{
            Exp pDataChar = new Exp();
			pDataChar.level = wlUtil.ToInt(t[i][0]);
			pDataChar.exp = wlUtil.ToInt(t[i][1]);
			pDataChar.multi = wlUtil.ToInt(t[i][2]);

			mList.Add(pDataChar);
		}
	}

    [System.Serializable]
	public class Exp
	{
		public int level;
		public int exp;
        public int multi;

        public Exp()
		{

		}

		public override string ToString()
		{
            return string.Format("[Item] {0}  {1}  {2}   ", level, exp, multi);
		}
	};
};
#endregion ------------------------------------------------------------


#region 道具表 ---------------------------------------------------------
/// <summary>
/// items表
/// </summary>
public class DataItems : wlDataObject
{
    public List<Item> mList;

    public DataItems()
    {
        mList = new List<Item>();
    }

    /// <summary>
    /// Sets both the length of every Item's up_type, up_num and par arrays and the number of column
    /// triples InitFromStringTable reads, so the table layout and this value must change together.
    /// </summary>
    public static int MAX_LEVEL = 11;

    public override string ToString()
    {
        string str = string.Empty;
        for (int i = 0; i < mList.Count; i++)
        {
            str += mList[i].ToString() + "\n";
        }
        return str;
    }

    /// <summary>
    /// Looks up the item and the player's current level for it, then uses that level as an index
    /// into par. At MAX_LEVEL it reads the slot before, because par has only MAX_LEVEL slots: level
    /// 3 reads par[3], and level 11 reads par[10]. The item must be in the table, since Get returns
    /// null for an unknown id.
    /// </summary>
    public float GetDuration(int id)
    {
        Item item = Get(id.ToString());
        int curLevel = User.Instance.GetItemLevel(id);
        if (curLevel >= MAX_LEVEL)
            return item.par[curLevel - 1];
        else
            return item.par[curLevel];
    }
    /// <summary>
    /// Ids are stored as strings and compared by value, so the int overload below only matches
    /// table ids written exactly as int.ToString writes them: 42 matches "42" but not "042".
    /// </summary>
    public Item Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }
    public Item Get(int id)
    {
        return Get(id.ToString());
    }
    /// <summary>
    /// Returns the first item whose pic_txt equals the argument, or null when none does.
    /// </summary>
    public Item GetByPicTxt(string PicTxt)
    {
        return mList.Find(c => (c.pic_txt == PicTxt));
    }

    /// <summary>
    /// Reads 11 fixed cells (id through max_level), then MAX_LEVEL triples of up_type, up_num and
    /// par, so each row needs 11 + 3 × 11 = 44 cells. The running index j keeps the triples in
    /// order: level 0 uses columns 11, 12 and 13, and level 10 uses columns 41, 42 and 43.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            Item pDataChar = new Item();
            int j = 0;
            pDataChar.id = t[i][j++];
            pDataChar.name = t[i][j++];
            pDataChar.nameimg = t[i][j++];
            pDataChar.icon = t[i][j++];
            pDataChar.desc = t[i][j++];
            pDataChar.type = wlUtil.ToInt(t[i][j++]);
            pDataChar.des_txt = t[i][j++];
            pDataChar.pic_txt = t[i][j++];
            pDataChar.skill_id = wlUtil.ToInt(t[i][j++]);
            pDataChar.effect = wlUtil.ToInt(t[i][j++]);
            pDataChar.max_level = wlUtil.ToInt(t[i][j++]);

            for (int k = 0; k < MAX_LEVEL; k++)
            {
                pDataChar.up_type[k] = wlUtil.ToInt(t[i][j++]);
                pDataChar.up_num[k] = wlUtil.ToInt(t[i][j++]);
                pDataChar.par[k] = wlUtil.ToFloat(t[i][j++]);
            }

            mList.Add(pDataChar);
        }

         // Logs the whole table through the ToString override above, one line per item.
         Debug.LogWarning(this);
    }

    /// <summary>
    /// 更新完成道具升级任务之后的道具价格
    /// </summary>
    public void UpdateSomeDealPrice()
    {
        // Only the seven listed ids are touched. For each of their MAX_LEVEL levels it asks User
        // for a stored price under a key built from the id and the level index, for example
        // "ShopTool3002Level0" for level 0 of item 3002.
        for (int i = 0; i < mList.Count; ++i)
        {
            //商店 木盒子3002 钢盒子3003 木板3005 竹蜻蜓3018 弹簧3001 倒立手套3004 缓速发3007
            if (mList[i].id == "3002"
                || mList[i].id == "3003"
                || mList[i].id == "3005"
                || mList[i].id == "3018"
                || mList[i].id == "3001"
                || mList[i].id == "3004"
            || mList[i].id=="3007")
            {
                for (int j = 0; j < DataItems.MAX_LEVEL; ++j)
                {
                    int dealPrice = -1;
                    //如果是购物道具则执行一下操作
                    dealPrice = User.Instance.GetDealPrice("ShopTool" + mList[i].id + "Level" + j.ToString());
                    // A result of -1 or below leaves the table value in up_num. Any other result,
                    // including 0, replaces the upgrade number for that level.
                    if (dealPrice > -1)
                    {
                        mList[i].up_num[j] = dealPrice;
                    }
                }
            }
        }
    }

    [System.Serializable]
    public class Item
    {
        public string       id;
        public string       name;
        public string       nameimg;
        public string       icon;
        public string       desc;
        public int          type;
        public string       des_txt;
        public string       pic_txt;
        public int          skill_id;
        public int          effect;
        public int          max_level;
        public int[]        up_type;
        public int[]    	up_num;
        public float[]      par;

        /// <summary>
        /// Sizes the per-level arrays from MAX_LEVEL here so InitFromStringTable can fill them by
        /// index without growing them.
        /// </summary>
        public Item()
        {
            up_type = new int[MAX_LEVEL];
            up_num = new int[MAX_LEVEL];
            par = new float[MAX_LEVEL];
        }

        public override string ToString()
        {
            return string.Format("[Item] {0}  {1}  {2}  {3}  {4} ", id, name, nameimg, type, skill_id);
        }
    };
};
#endregion ------------------------------------------------------------

#region 叶子表 ---------------------------------------------------------
/// <summary>
/// Stores, for each leaf id, MAX_CHECK integer check values read from the cells after the id.
/// </summary>
public class DataLeaf : wlDataObject
{
    public List<Leaf> mList;
    public DataLeaf()
    {
        mList = new List<Leaf>();
    }

    public static int MAX_CHECK = 9;   //检测项数 0可选 1叶子类型 2转速 3高度 4选择次数 5获得视频 6 目标距离 7当前距离 8 两者乘积

    public override string ToString()
    {
        string str = string.Empty;
        for (int i = 0; i < mList.Count; i++)
        {
            str += mList[i].ToString() + "\n";
        }
        return str;
    }

    /// <summary>
    /// Returns the first Leaf with the given id, or null.
    /// </summary>
    public Leaf Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    /// <summary>
    /// Column 0 is the id, and columns 1 to 9 fill check[0] to check[8], so each row needs at least
    /// ten cells. No row is filtered out, so a blank id still produces an entry.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            Leaf pDataChar = new Leaf();
            int j = 0;
            pDataChar.id = t[i][j++];
            for (int k = 0; k < MAX_CHECK; k++)
            {
                pDataChar.check[k] = wlUtil.ToInt(t[i][j++]);
            }

            mList.Add(pDataChar);
        }
    }

    [System.Serializable]
    public class Leaf
    {
        public string id;
        public int[] check;

        public Leaf()
        {
            check = new int[DataLeaf.MAX_CHECK];
        }
    }
	

};
#endregion ------------------------------------------------------------

#region  地图场景切换表 ---------------------------------------------------------
/// <summary>
/// Rows sharing an id are merged into one MapGroup whose SubGroups are sorted by score. Get then
/// returns the SubGroup with the highest threshold that the given score has reached.
/// </summary>
public class DataMapGroup : wlDataObject
{
    public List<MapGroup> mList;

    public DataMapGroup()
    {
        mList = new List<MapGroup>();
    }

    public override string ToString()
    {
        return string.Empty;
    }

    /// <summary>
    /// Finds the group with string.CompareTo, a culture-sensitive comparison, then walks the
    /// ascending subSequence and keeps the last entry whose score is at most the argument. With
    /// thresholds 0, 100 and 300, a score of 150 gives the 100 entry and 300 gives the 300 entry.
    /// An unknown id logs an error and returns null.
    /// </summary>
    public SubGroup Get(string id, int score)
    {
        MapGroup mapSquence = null;
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i].id.CompareTo(id) == 0)
            {
                mapSquence = mList[i];
                break;
            }
        }

        if (mapSquence == null)
        {
            Debug.LogError("Get sub Group error " + id + " score " + score);
            return null;
        }

        // Starting from the lowest entry means a score below every threshold still gets the first
        // SubGroup. Each group holds at least one entry, because a group is only created while a
        // row is being added to it.
        SubGroup ret = mapSquence.subSequence[0];
        for (int i = 0; i < mapSquence.subSequence.Count; i++)
        {
            if (mapSquence.subSequence[i].score > score)
            {
                break;
            }
            ret = mapSquence.subSequence[i];
        }

        return ret;
    }

    //如果编号重复添加到同一编号下
    public override void InitFromStringTable(string[][] t)
    {
        // Splitting on commas turns a cell like "a,b" into two dungeon ids. An empty cell gives a
        // one-element array holding an empty string.
        char[] delimiterChars = { ',' };

        for (int i = 1; i < t.Length; i++)
        {
            int j = 0;
            string id = t[i][j++];

            // A blank id ends the whole method at once, so no row after the first blank one is
            // read.
            if (id == string.Empty)
            {
                return;
            }

            // This linear search makes a repeated id add to the existing group instead of creating
            // a second one, so rows with the same id need not be next to each other.
            MapGroup mapSquence = null;
            for (int k = 0; k < mList.Count; k++)
            {
                if (mList[k].id.CompareTo(id) == 0)
                {
                    mapSquence = mList[k];
                    break;
                }
            }

            //完全不同
            if (mapSquence == null)
            {
                mapSquence = new MapGroup();
                mapSquence.id = id;
                mList.Add(mapSquence);
            }

            SubGroup info = new SubGroup();
            info.score = wlUtil.ToInt(t[i][j++]);
            string dungeons = t[i][j++];
            info.dungeonId = dungeons.Split(delimiterChars);
            mapSquence.subSequence.Add(info);
        }

        // Get depends on each subSequence being in ascending score order, which comes from
        // SubGroup.CompareTo. List.Sort is not stable, so entries with equal scores may end up in
        // either order.
        for (int i = 0; i < mList.Count; i++)
        {
            mList[i].subSequence.Sort();
        }
    }

    [System.Serializable]
    public class SubGroup : IComparable
    {
        public int score;
        public string[] dungeonId;

        /// <summary>
        /// A null argument returns 1, so nulls sort before every SubGroup. An object of any other
        /// type compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            SubGroup dataObj = obj as SubGroup;
            if (dataObj != null)
            {
                return score.CompareTo(dataObj.score);
            }

            return 0;
        }
    };

    [System.Serializable]
    public class MapGroup
    {
        public string id;
        public List<SubGroup> subSequence;

        public MapGroup()
        {
            subSequence = new List<SubGroup>();
        }

        public override string ToString()
        {
            return string.Format("[SubGroup] {0}     ", id);
        }
    };
};
#endregion ------------------------------------------------------------

#region 地图传送表 ---------------------------------------------------------
public class DataMapInfo : wlDataObject
{
    public List<MapInfo> mList;
    /// <summary>
    /// Maps a map id to the values of dungeons whose type equals that id read as a number.
    /// GetBossRegion fills it one map at a time, and nothing here clears it.
    /// </summary>
    private Dictionary<string, List<string>> mMapBossRegion;

    public DataMapInfo()
    {
        mList = new List<MapInfo>();
        mMapBossRegion = new Dictionary<string, List<string>>();
    }

    public override string ToString()
    {
        string str = string.Empty;
        for (int i = 0; i < mList.Count; i++)
        {
            str += mList[i].ToString() + "\n";
        }
        return str;
    }

    /// <summary>
    /// The first call for a map id scans DataManager.Instance.dungeons and caches the matching
    /// values; later calls reuse the cache, so the dungeon table must already be loaded at that
    /// first call. Random.Range with int arguments excludes the upper bound, so every cached value
    /// is equally likely.
    /// </summary>
    public string GetBossRegion(string mapid)
    {
        if (mMapBossRegion.ContainsKey(mapid))
        {
            List<string> list = mMapBossRegion[mapid];
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
        else
        {
            List<DataDungeons.DataDungeon> dungeons = DataManager.Instance.dungeons.mList;
            List<string> list = new List<string>();
            // The list is registered before it is filled. The same object is then filled in place,
            // so the cache sees every value added below.
            mMapBossRegion.Add(mapid, list);

            int type = wlUtil.ToInt(mapid);
            for (int i = 0; i < dungeons.Count; ++i)
            {
                if (dungeons[i].type == type)
                {
                    list.Add(dungeons[i].value);
                }
            }

            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }

    public MapInfo Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    /// <summary>
    /// Columns 0 to 4 are id, name, start, boss and gameOver. A blank id returns at once, so no row
    /// after the first blank one is loaded.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            MapInfo pDataChar = new MapInfo();
            int j = 0;
            pDataChar.id = t[i][j++];

            if (pDataChar.id == string.Empty)
            {
                return;
            }

            pDataChar.name = t[i][j++];
            pDataChar.start = t[i][j++];
            pDataChar.boss = wlUtil.ToInt(t[i][j++]);
            pDataChar.gameOver = t[i][j++];
            mList.Add(pDataChar);
        }
    }

    [System.Serializable]
    public class MapInfo
    {
        public string id;           //地图
        public string name;			//名字
        public string start;
        public int boss;
        public string gameOver;
        public MapInfo()
        {

        }

        public override string ToString()
        {
            return string.Format("[MapInfo] {0}  {1}  {2}  {3} ", id, name, start, boss);
        }
    };
};
#endregion ------------------------------------------------------------

#region 地图切换表 ---------------------------------------------------------
/// <summary>
/// Groups rows by id the same way DataMapGroup does, but Get returns the next threshold above the
/// given score instead of the last one reached.
/// </summary>
public class DataMapStartSequence : wlDataObject
{
    public List<MapSequence> mList;

    public DataMapStartSequence()
    {
        mList = new List<MapSequence>();
    }

    public override string ToString()
    {
        return string.Empty;
    }

    /// <summary>
    /// After finding the group, returns the first SubSequence whose score is strictly greater than
    /// the argument. With thresholds 100 and 300, a score of 50 gives the 100 entry, 150 gives the
    /// 300 entry, and 300 or more gives null. An unknown id is logged and also returns null.
    /// </summary>
    public SubSequence Get(string id, int score)
    {
        MapSequence mapSquence = null;
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i].id.CompareTo(id) == 0)
            {
                mapSquence = mList[i];
                break;
            }
        }

        if (mapSquence == null)
        {
            Debug.Log("map id null " + id);
            return null;
        }

        for (int i = 0; i < mapSquence.subSequence.Count; i++)
        {
            if (mapSquence.subSequence[i].score > score)
            {
                return mapSquence.subSequence[i];
            }
        }

        return null;
    }

    //如果编号重复添加到同一编号下
    public override void InitFromStringTable(string[][] t)
    {
        char[] delimiterChars = { ',' };

        for (int i = 1; i < t.Length; i++)
        {
            int j = 0;
            string id = t[i][j++];

            // A blank id ends loading, so no row after it is read.
            if (id == string.Empty)
            {
                return;
            }

            MapSequence mapSquence = null;
            for (int k = 0; k < mList.Count; k++)
            {
                if (mList[k].id.CompareTo(id) == 0)
                {
                    mapSquence = mList[k];
                    break;
                }
            }

            //完全不同
            if (mapSquence == null)
            {
                mapSquence = new MapSequence();
                mapSquence.id = id;
                mList.Add(mapSquence);
            }

            SubSequence info = new SubSequence();
            info.score = wlUtil.ToInt(t[i][j++]);
            string dungeons = t[i][j++];
            info.dungeonId = dungeons.Split(delimiterChars);
            mapSquence.subSequence.Add(info);
        }

        // The first-greater search in Get is only correct on lists sorted in ascending score
        // order, which this sort provides through SubSequence.CompareTo.
        for (int i = 0; i < mList.Count; i++)
        {
            mList[i].subSequence.Sort();
        }
    }

    [System.Serializable]
    public class SubSequence : IComparable
    {
        public int score;
        public string[] dungeonId;

        /// <summary>
        /// Orders by score in ascending order. A null argument returns 1, and any non-SubSequence
        /// object compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            SubSequence dataObj = obj as SubSequence;
            if (dataObj != null)
            {
                return score.CompareTo(dataObj.score);
            }

            return 0;
        }

    };

    [System.Serializable]
    public class MapSequence
    {
        public string id;
        public List<SubSequence> subSequence;

        public MapSequence()
        {
            subSequence = new List<SubSequence>();
        }

        public override string ToString()
        {
            return string.Format("[MapSequence] {0}    ", id);
        }
    };
};
#endregion ------------------------------------------------------------

#region 飞弹矩阵表 ---------------------------------------------------------
/// <summary>
/// Each data row becomes one 4×4 grid of integers, kept in table order.
/// </summary>
public class DataMissleMatrix : wlDataObject
{
    public List<MissleMatrix> mMissleMatrixList;

    public DataMissleMatrix()
    {
        mMissleMatrixList = new List<MissleMatrix>();
    }

    /// <summary>
    /// Column 0 is skipped, and columns 1 to 16 fill missles[0] to missles[15], so every row needs
    /// at least 17 cells.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            MissleMatrix tmpMissleMatrix = new MissleMatrix();

            for (int j = 0; j < 16; j++)
            {
                tmpMissleMatrix.missles[j] = wlUtil.ToInt(t[i][j + 1]);
            }

            mMissleMatrixList.Add(tmpMissleMatrix);
        }
    }

    [System.Serializable]
    public class MissleMatrix
    {
        public int[] missles;

        public MissleMatrix()
        {
            missles = new int[16];

            for (int i = 0; i < 16; i++)
            {
                missles[i] = 0;
            }
        }

        /// <summary>
        /// The grid is stored in row-major order: row 2, column 3 reads index 2 × 4 + 3 = 11. Row
        /// and column are each expected to be in 0..3, and the method does not check them.
        /// </summary>
        public int GetMissle(int row, int column)
        {
            return missles[row * 4 + column];
        }
    }
};
#endregion ------------------------------------------------------------

#region 角色名称 ---------------------------------------------------------
public class DataName : wlDataObject
{
    //名字类型
    public List<string> mType;

    //名字实际内容
    public List<string> mName;

    public DataName()
    {
        mType = new List<string>();
        mName = new List<string>();
    }

    void Start () {
	
	}
		
	void Update () {
	
	}

	/// <summary>
	/// Columns 0 and 1 are read separately: a non-empty column 0 goes to mType and a non-empty
	/// column 1 goes to mName. The two lists can therefore have different lengths, and the same
	/// index in each need not come from the same row. Each added entry is logged.
	/// </summary>
	public override void InitFromStringTable (string[][] t)
	{
        for (int i = 1; i < t.Length; i++)
		{
			if(string.Compare(t[i][0],string.Empty) != 0)
			{
				string name = t[i][0];
				mType.Add(name);
				Debug.Log(mType[mType.Count-1]);
			}

			if(string.Compare(t[i][1],string.Empty) != 0)
			{
				string name = t[i][1];
				mName.Add(name);
				Debug.Log(mName[mName.Count-1]);
			}
		}
	}
}
#endregion ------------------------------------------------------------

#region 普通任务 --------------------------------------------------------
/// <summary>
/// 普通任务
/// </summary>
public class DataNormalTasks : wlDataObject
{
    public List<Task> mList;

    public DataNormalTasks()
    {
        mList = new List<Task>();
    }

    public override string ToString()
    {
        string str = string.Empty;
        for (int i = 0; i < mList.Count; i++)
        {
            str += mList[i].ToString() + "\n";
        }
        return str;
    }

    public Task Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    /// <summary>
    /// Skips rows whose first cell is empty and hands every other row to Task.InitFromTable, so
    /// Task defines the column layout. Unlike DataTrophy, the id is not checked again after
    /// parsing.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            if (t[i][0] == string.Empty)
            {
                continue;
            }

            Task data = new Task();
            data.InitFromTable(t[i]);
            mList.Add(data);
        }
    }
};
#endregion ------------------------------------------------------------

#region 推送信息 ---------------------------------------------------------
public class DataNotification :wlDataObject
{
	public List<string> mContents;
	public List<string> mClickTitles;

	public DataNotification()
	{
		mContents = new List<string>();
		mClickTitles = new List<string>();
	}

	/// <summary>
	/// Row position decides the target list: data rows 1 to 4 add their column 1 to mContents, and
	/// every later row adds its column 2 to mClickTitles. mContents therefore holds at most four
	/// entries, and moving rows in the table changes which list they feed.
	/// </summary>
	public override void InitFromStringTable (string[][] t)
	{
		for(int i = 1; i < t.Length; i++)
		{
			//推送通知语句
			if(i <= 4)
			{
				// Builds a new string from the same characters as the cell.
				string content = new string(t[i][1].ToCharArray());
				mContents.Add(content);
			}
			//推送跳转标题
			else
			{
				string clickTitle = new string(t[i][2].ToCharArray());
				mClickTitles.Add(clickTitle);
			}
		}

		Debug.Log(mContents + " " + mClickTitles);
	}
}
#endregion ------------------------------------------------------------

#region 珍惜段位 ---------------------------------------------------------
/// <summary>
/// 珍惜段位：珍惜段位是根据玩家登陆天数来给玩家划分等级，然后玩家可根据天数进入的关卡
/// 给予玩家额外奖励，玩家还有成就跟踪查看（即目标达成），有奖励！
/// </summary>
public class DataPrecious : wlDataObject
{
    public List<EnterCond> mEnterConds;
    public List<Target> mTargets;
    public DataPrecious()
    {
        mEnterConds = new List<EnterCond>();
        mTargets = new List<Target>();
    }
    /// <summary>
    /// Column 7 sends each row to one of two lists. A value of 0 makes an EnterCond from columns 0
    /// to 2; any other value makes a Target from columns 3 to 6. The cells of the other kind are
    /// ignored.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            if (wlUtil.ToInt(t[i][7]) == 0)    //判定是进入满足条件
            {
                EnterCond data = new EnterCond();
                data.times = wlUtil.ToInt(t[i][0]);
                data.costType = wlUtil.ToInt(t[i][1]);
                data.costNum = wlUtil.ToInt(t[i][2]);
                mEnterConds.Add(data);
            }
            else
            {
                Target data = new Target();
                data.target_id = wlUtil.ToInt(t[i][3]);
                data.distance = wlUtil.ToInt(t[i][4]);
                data.reward_type = wlUtil.ToInt(t[i][5]);
                data.reward_num = wlUtil.ToInt(t[i][6]);

                mTargets.Add(data);
            }
        }
    }
    [System.Serializable]
    public class EnterCond
    {
        public int times;
        public int costType;
        public int costNum;
        public EnterCond()
        {

        }
    };
    [System.Serializable]
    public class Target
    {
        public int target_id;
        public int distance;
        public int reward_type;
        public int reward_num;
        public Target()
        {

        }
    };
};
#endregion -----------------------------------------------------------

#region 商店购物 ---------------------------------------------------------
public class DataPurchase : wlDataObject
{
    public List<DataShopItem> mList;

    public DataPurchase()
    {
        mList = new List<DataShopItem>();
    }

    public override string ToString()
    {
        string str = string.Empty;
        for (int i = 0; i < mList.Count; i++)
        {
            str += mList[i].ToString() + "\n";
        }
        return str;
    }

    /// <summary>
    /// Builds a new list on every call with the rows whose type equals the enum's integer value, in
    /// table order. It returns an empty list when none match.
    /// </summary>
    public List<DataShopItem> GetTypeItems(CommonType.ShopType type)
    {
        List<DataShopItem> retList = new List<DataShopItem>();

        for (int i = 0; i < mList.Count; ++i)
        {
            if (mList[i].type == (int)type)
            {
                retList.Add(mList[i]);
            }
        }

        return retList;
    }

    /// <summary>
    /// Matches on sub_id. Rows of type 5 never set sub_id and so keep the default 0.
    /// </summary>
    public DataShopItem GetByItemId(int itemid)
    {
        return mList.Find(c => (c.sub_id == itemid));
    }

    public DataShopItem Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    /// <summary>
    /// Columns 0 to 5 are fixed. Column 6 is read differently depending on type, and columns 7 and
    /// 8 are remark and pay_type.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        //ID	名称/VIP等级	类型	内容	价格类型	价格	附加内容	描述  支付类型
        for (int i = 1; i < t.Length; i++)
        {
            int pcnt = 0;
            DataShopItem pDataChar = new DataShopItem();
            pDataChar.id = t[i][pcnt++];
            pDataChar.name = t[i][pcnt++];
            pDataChar.type = wlUtil.ToInt(t[i][pcnt++]);
            pDataChar.num = wlUtil.ToInt(t[i][pcnt++]);
            pDataChar.price_type = wlUtil.ToInt(t[i][pcnt++]);
            pDataChar.price_num = wlUtil.ToInt(t[i][pcnt++]);

            // For type 5, the name is split on the literal "Purchasename1", and the first piece
            // left is parsed and reduced by 3 to give vip_level: "Purchasename15" leaves "5",
            // which gives 2. Column 6 is then a comma-separated list stored in arr_id.
            if (pDataChar.type == 5)
            {
                string[] separatingStrings = { "Purchasename1" };                
                pDataChar.vip_level = wlUtil.ToInt(pDataChar.name.Split(separatingStrings, System.StringSplitOptions.RemoveEmptyEntries)[0]) - 3;
                pDataChar.arr_id = t[i][pcnt].Split(',');
            }
            else
            {
                pDataChar.sub_id = wlUtil.ToInt(t[i][pcnt]);
            }
            // Moves past column 6 in both branches, so remark and pay_type come from the same
            // columns for every row.
            pcnt++;

            pDataChar.remark = t[i][pcnt++];
            pDataChar.pay_type = wlUtil.ToInt(t[i][pcnt++]);
            mList.Add(pDataChar);
        }
    }

    /// <summary>
    /// 更新购买商店道具的价格（由于购买道具改变了换算单位，然后乘以100之后超过了int32的最大值）
    /// </summary>
    public void UpdateSomeDealPrice()
    {
        // Only rows whose type and price type match one of the branches below, and whose id is
        // listed there, get a lookup, and only price_num changes. The method edits rows already in
        // mList, so it only has an effect after InitFromStringTable has run.
        for (int i = 0; i < mList.Count; ++i)
        {
            // Reset for each row, so a row whose id matches no case keeps -1 and its table price.
            int dealPrice = -1;
            //如果是购物金币1的则执行一下操作
            if (mList[i].type == (int)(CommonType.ShopType.Coin) && mList[i].price_type == (int)(CommonType.MoneyType.Gem))
            {
                switch (mList[i].id)
                {
                    case "7":
                        {
                            dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopCoinIDEqual7);
                            break;
                        }
                    case "8":
                        {
                            dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopCoinIDEqual8);
                            break;
                        }                    
                    case "9":
                        {
                            dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopCoinIDEqual9);
                            break;
                        }                    
                }
            }
            else if (mList[i].type == (int)(CommonType.ShopType.VIP) && mList[i].price_type == (int)(CommonType.MoneyType.Gem))
            {
                switch (mList[i].id)
                {
                    case "34":
                        {
                            dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopVIPIDEqual34);
                            break;
                        }
                    case "35":
                        {
                            dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopVIPIDEqual35);
                            break;
                        }                   
                }
            }
            else if (mList[i].type == (int)(CommonType.ShopType.Item))
            {
                if (mList[i].price_type == (int)(CommonType.MoneyType.Gem) || mList[i].price_type == (int)(CommonType.MoneyType.Coin))
                {
                    switch (mList[i].id)
                    {
                        case "12":
                            {
                                dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopToolIDEqual12);
                                break;
                            }
                        case "13":
                            {
                                dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopToolIDEqual13);
                                break;
                            }                        
                        case "14":
                            {
                                dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopToolIDEqual14);
                                break;
                            }                        
                        case "15":
                            {
                                dealPrice = User.Instance.GetDealPrice(CommonType.AllDealPriceKeys.ShopToolIDEqual15);
                                break;
                            }                        
                    }
                }
            }

            // A result of -1 or below leaves the loaded price. Any other value, including 0,
            // replaces it.
            if (dealPrice > -1)
            {
                mList[i].price_num = dealPrice;
            }
        }        
    }
    [System.Serializable]
    public class DataShopItem
    {
        public string id;
        public int vip_level;
        public string name;
        public int type;
        public int num;
        public int price_type;
        public int price_num;
        public int sub_id;
        public string[] arr_id;
        public string remark;
        public int pay_type;

        public DataShopItem()
        {

        }

        public override string ToString()
        {
            return string.Format("[DataCharacter] {0}  {1}  {2}  {3}  {4} ", id, name, type, num, price_type);
        }
    };
};
#endregion ------------------------------------------------------------

#region 签到 ---------------------------------------------------------
//和之前签到不太一样,签到分为 普通签到奖励 和 VIP签到奖励;
public class DataQianDao : wlDataObject
{
    public List<QianDao> mQianDaos;
    public List<VIPInQianDao> mVIPInQianDao;

    public DataQianDao()
    {
        mQianDaos = new List<QianDao>();
        mVIPInQianDao = new List<VIPInQianDao>();
    }

    /// <summary>
    /// Column 3 decides the record type. "1" makes a QianDao with days, reward type and reward
    /// number from columns 0 to 2; any other value makes a VIPInQianDao.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            if (t[i][3].CompareTo("1") == 0)
            {
                QianDao pDataChar = new QianDao();
                pDataChar.days = wlUtil.ToInt(t[i][0]);
                pDataChar.rewardType = wlUtil.ToInt(t[i][1]);
                pDataChar.rewardNum = wlUtil.ToInt(t[i][2]);
                mQianDaos.Add(pDataChar);
            }
            else
            {
                VIPInQianDao pDataChar = new VIPInQianDao();
                pDataChar.serialId = wlUtil.ToInt(t[i][0]);
                pDataChar.rewardType = wlUtil.ToInt(t[i][1]);
                // When column 3 is "3", column 2 is a comma list parsed into ints, so "10,20,30"
                // becomes {10, 20, 30}. Any other value gives a one-element array, so rewardNum
                // always holds an array after loading.
                if (t[i][3].CompareTo("3") == 0)
                {
                    string[] rn = t[i][2].Split(',');
                    pDataChar.rewardNum = new int[rn.Length];
                    for (int j = 0; j < rn.Length; j++)
                    {
                        pDataChar.rewardNum[j] = wlUtil.ToInt(rn[j]);
                    }
                }
                else
                {
                    pDataChar.rewardNum = new int[1];
                    pDataChar.rewardNum[0] = wlUtil.ToInt(t[i][2]);
                }
                mVIPInQianDao.Add(pDataChar);
            }
        }
    }

    [System.Serializable]
    public class QianDao
    {
        public int days;
        public int rewardType;
        public int rewardNum;

        public QianDao()
        {

        }

    };

    [System.Serializable]
    public class VIPInQianDao
    {
        public int serialId;
        public int rewardType;
        public int[] rewardNum;
        public VIPInQianDao()
        {

        }
    }
};
#endregion ------------------------------------------------------------

#region 玩家排名 ---------------------------------------------------------
public class DataRank : wlDataObject
{
    public List<Rank> mList;

    public DataRank()
    {
        mList = new List<Rank>();
    }

    /// <summary>
    /// Columns 0 to 2 are id, name and score. The score is parsed before the id is checked, and the
    /// first row with a blank id stops loading.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            Rank rankData = new Rank();
            rankData.id =  t[i][0];
            rankData.name = t[i][1];
            rankData.score = wlUtil.ToInt(t[i][2]);            
            
            if (rankData.id == string.Empty)
            {
                break;
            }

            mList.Add(rankData);
        }
    }

    [System.Serializable]
    public class Rank : IComparable
    {
        public string id;
        public string name;
        public int score;

        /// <summary>
        /// Negating the score comparison makes Sort put the highest score first. For scores 50 and
        /// 80, 50.CompareTo(80) is -1, which becomes 1, so 50 is placed after 80. A null argument
        /// still returns 1, so nulls sort before every Rank.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            Rank dataObj = obj as Rank;
            if (dataObj != null)
            {
                return -score.CompareTo(dataObj.score);
            }

            return 0;
        }
    };
};
#endregion -----------------------------------------------------------

#region 技能使用 ---------------------------------------------------------
public class DataSkills : wlDataObject
{
    public List<Skill> mList;

    public DataSkills()
    {
        mList = new List<Skill>();
    }

    public override string ToString()
    {
        string str = string.Empty;

        for (int i = 0; i < mList.Count; i++)
        {
            str += mList[i].ToString() + "\n";
        }
        return str;
    }

    /// <summary>
    /// Returns the first Skill with the given id, or null.
    /// </summary>
    public Skill Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    /// <summary>
    /// Columns 0 to 4 are id, desc, updesc, code and remark. Every data row is added, including
    /// rows with a blank id.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            int p = 0;
            Skill pDataChar = new Skill();
            pDataChar.id = t[i][p++];
            pDataChar.desc = t[i][p++];
            pDataChar.updesc = t[i][p++];
            pDataChar.code = wlUtil.ToInt(t[i][p++]);
            pDataChar.remark = t[i][p++];
            mList.Add(pDataChar);
        }
    }

    [System.Serializable]
    public class Skill
    {
        public string id;
        public string desc;
        public string updesc;
        public int code;
        public string remark;
        
        public Skill()
        {

        }

        public override string ToString()
        {
            return string.Format("[Skill] {0}  {1}  {2}  {3}  ", id, desc, code, remark);
        }
    }
}
#endregion ----------------------------------------------------------------

#region 成就 ---------------------------------------------------------
/// <summary>
/// 成就
/// </summary>
public class DataTrophy : wlDataObject
{
    public List<Task> mList;

    public DataTrophy()
    {
        mList = new List<Task>();
    }

    public override string ToString()
    {
        string str = string.Empty;
        for (int i = 0; i < mList.Count; i++)
        {
            str += mList[i].ToString() + "\n";
        }
        return str;
    }
    /// <summary>
    /// Returns the first Task with the given id, or null.
    /// </summary>
    public Task Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    /// <summary>
    /// Applies two filters. A row with a blank first cell is skipped before parsing, and a Task
    /// whose id is empty after InitFromTable is dropped as well. The column layout beyond that is
    /// defined by Task.InitFromTable.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
		for (int i = 1; i < t.Length; i++)
        {
			if(t[i][0] == string.Empty)
			{
				continue;
			}
			
            Task data = new Task();
			
			data.InitFromTable(t[i]);
			
			if(data.id == string.Empty)
			{
				continue;
			}
			
			mList.Add(data);
        }
    }

}
#endregion ----------------------------------------------------------

#region 文字收集 ---------------------------------------------------------
/// <summary>
/// words.csv
/// </summary>
public class DataWords : wlDataObject
{
    public List<string> mWords;

    public DataWords()
    {
        mWords = new List<string>();
    }


    /// <summary>
    /// Copies column 0 of every data row into mWords in table order. Blank cells are kept as empty
    /// strings.
    /// </summary>
    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            string fromKey = new String(t[i][0].ToCharArray());
            mWords.Add(fromKey);
        }
    }

}
#endregion ------------------------------------------------------------


/// <summary>
/// 从方块下面落下地面的物体生成管理类
/// </summary>
[System.Serializable]
public class FallCubeData
{
    /// <summary>
    /// Plain data marked Serializable so Unity's serializer can store it: a list of placed objects
    /// plus one cube length and scale that apply to the whole set.
    /// </summary>
    public List<FallCubeObj> mCubeObjs;
    public float mCubeLength;
    public Vector3 mScale;
}

[System.Serializable]
public class FallCubeObj
{
    /// <summary>
    /// Each object stores its name and its position, rotation and scale as Unity value types. No
    /// behaviour is attached here.
    /// </summary>
    public string mName;

    public Vector3 mPosition;

    public Quaternion mRotation;

    public Vector3 mScale;
}
