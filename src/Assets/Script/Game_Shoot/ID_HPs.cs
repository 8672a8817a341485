/*
 * Stores upgrade data per level, with two entries per level. Each entry has a type, an upgrade
 * count and an HP value, and the getters look them up by 1-based position.
 */
using UnityEngine;
using System.Collections.Generic;
public class ID_HPs : wlDataObject 
{
	#region 自定义对像
	[System.Serializable]
	public class ID_HP
	{
		public string level;
		public int[] type;
		public int[] up_num;
		public int[] HP;
		
		public ID_HP()
		{
			type = new int[MAX_LEVEL];
			up_num = new int[MAX_LEVEL];
			HP = new int[MAX_LEVEL];
		}
		
		public override string ToString()
		{
			return string.Format("[ID_HP] {0}  {1}  {2} {3}",level,type[0],up_num[0],HP);
		}
	}
	
	#endregion
	
	#region 变量属性
	public List<ID_HP> mList;
	#endregion

	#region 构造
	public ID_HPs() 
	{
		mList = new List<ID_HP>();
	}
	#endregion

	#region 公开方法
	public static int MAX_LEVEL = 2; //每关卡支持2种道具
	public override string ToString()
	{
		string str = string.Empty;
		for (int i = 0; i < mList.Count; ++i)
		{
			str += mList[i].ToString()+ "\n";
		}
		return str;
	}
	
	/// <summary>
	/// Both arguments are 1-based positions. Level picks the row in load order, not by the level
	/// string, and HpType picks the entry, so GetMaxHP(1, 2) reads mList[0].HP[1]. Zero or
	/// too-large values throw.
	/// </summary>
	public int GetMaxHP(int level,int HpType)
	{
		return  mList[level - 1].HP[HpType - 1];
	}
	
	public int GetLevelUpType(int level,int type)
	{
		return mList[level - 1].type[type - 1];
	}
	
	public int GetLevelUpNum(int level,int upNumType)
	{
		return mList[level - 1].up_num[upNumType - 1];
	}
	
	public ID_HP Get(string level)
	{
		return mList.Find(c => c.level == level);
	}
	#endregion

	#region 实现基类 wlDataObject
	public override void InitFromStringTable(string[][] t)
	{
		for (int i = 1; i < t.Length ;++i)
		{
			ID_HP data = new ID_HP();
			int j = 0;
			data.level = t[i][j++];
			// Columns interleave per entry as type, up_num, HP, then the next entry, giving 7
			// columns per row after the header row.
			for(int k = 0; k < MAX_LEVEL ;k++)
			{
				data.type[k] = wlUtil.ToInt(t[i][j++]);
				data.up_num[k] = wlUtil.ToInt(t[i][j++]);
				data.HP[k] = wlUtil.ToInt(t[i][j++]);
			}
			mList.Add(data);
		}
	}
	#endregion

} // end class
