/*
 * Holds the level table. Each data row becomes a Level record with task, unlock-cost, map-list and
 * boss fields, and the records are kept in mList in row order. InitFromStringTable fills the list
 * from a parsed string table. Get then looks up a level by its level_id.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLevel : wlDataObject 
{
	#region 自定义对像
	[System.Serializable]
	public class Level
	{
		public string level_id;
		public string level_name;
		public int task_type;
		public string task_pic;
		public string lock_stage_pic;
		public string unlock_stage_pic;
		public int param;
		public int[] phase;
		public string task_desc;
		public int unlock_diamond;
		public int unlock_capsule;
		public int unlock_friend;
		public int situation;
		public string[] order_map_id1;
		public string[] order_map_id2;
		public string[] random_map_id1;
		public string[] random_map_id2;
		public int[] map_type;
		public int boss_type;
		public int boss_level;
		public int boss_hp;
		public int boss_up_score;
		public int world;
		public float y;
		
		public Level()
		{
			// Array lengths come from the static MAX_STAGE and MAX_CASE at the moment each Level
			// is built, so they must match the column counts that InitFromStringTable reads.
			phase = new int[MAX_STAGE];
			map_type = new int[MAX_CASE];
		}
	}
	
	#endregion
	
	#region 变量属性
	public List<Level> mList;
	#endregion

	#region 构造
	public GameLevel() 
	{
		mList = new List<Level>();
	}
	#endregion

	#region 公开方法
	public static int MAX_STAGE = 3; //最大地图阶段数
	public static int MAX_CASE = 2; //最大场景数
	
	public override string ToString()
	{
		string str = string.Empty;
		for (int i = 0; i < mList.Count; ++i)
		{
			str += mList[i].ToString()+ "\n";
		}
		return str;
	}
	
	public Level Get(string id)
	{
		// Returns the first level whose level_id matches, or null when none does.
		return mList.Find(c => c.level_id == id);
	}
	#endregion

	#region 实现基类 wlDataObject
	public override void InitFromStringTable(string[][] t)
	{
		// Row 0 is skipped as a header. Each row needs 27 columns: 7 scalars, 3 phase values, 5
		// more fields, 4 map lists, 2 map types and 6 boss and world fields.
		for (int i = 1; i < t.Length; ++i)
		{
			Level info = new Level();
			int j = 0;
			info.level_id = t[i][j++];
			// An empty id ends loading entirely, so every row after it is ignored rather than
			// skipped.
			if (info.level_id == string.Empty)
			{
				return;
			}
			info.level_name = t[i][j++];
			info.task_type = wlUtil.ToInt(t[i][j++]);
			info.task_pic = t[i][j++];
			info.lock_stage_pic = t[i][j++];
			info.unlock_stage_pic = t[i][j++];
			info.param = wlUtil.ToInt(t[i][j++]);
			for(int k = 0 ;k < MAX_STAGE ;k++)
			{
				info.phase[k] = wlUtil.ToInt(t[i][j++]);	
			}
			info.task_desc = t[i][j++];
			info.unlock_diamond = wlUtil.ToInt(t[i][j++]); 
			info.unlock_capsule = wlUtil.ToInt(t[i][j++]);
			info.unlock_friend = wlUtil.ToInt(t[i][j++]);
			info.situation = wlUtil.ToInt(t[i][j++]); 
			// Map lists are comma-separated. An empty cell yields a one-element array that holds
			// an empty string.
			info.order_map_id1 = t[i][j++].Split(',');
			info.order_map_id2 = t[i][j++].Split(',');
			info.random_map_id1 = t[i][j++].Split(',');
			info.random_map_id2 = t[i][j++].Split(',');
			for(int k = 0 ;k < MAX_CASE ;k++)
			{
				info.map_type[k] = wlUtil.ToInt(t[i][j++]);
			}
			info.boss_type = wlUtil.ToInt(t[i][j++]);
			info.boss_level = wlUtil.ToInt(t[i][j++]);
			info.boss_hp = wlUtil.ToInt(t[i][j++]);
			info.boss_up_score = wlUtil.ToInt(t[i][j++]);
			info.world = wlUtil.ToInt(t[i][j++]);
			info.y = wlUtil.ToFloat(t[i][j++]);
			mList.Add(info);
		}
	}
	#endregion

} // end class
