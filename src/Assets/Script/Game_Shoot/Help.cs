/*
 * Holds help entries as title and description pairs read from a string table, and looks them up by
 * title.
 */
using UnityEngine;
using System.Collections.Generic;

public class Help  : wlDataObject 
{
	#region 自定义对像
	[System.Serializable]
	public class HelpInfo
	{
		public string title;
		public string desc;
		public HelpInfo()
		{
		}
		
		public override string ToString()
		{
			return string.Format("[HelpInfo] {0}  {1}  ", 
			                     title,desc);
		}
	}
	#endregion
	
	#region 变量属性
	public List<HelpInfo> mList;
	#endregion

	#region 构造
	public Help() 
	{
		mList = new List<HelpInfo>();
	}
	#endregion

	#region 实现基类 wlDataObject
	public override string ToString()
	{
		string str = string.Empty;
		for (int i = 0; i < mList.Count; ++i)
		{
			str += mList[i].ToString()+ "\n";
		}
		return str;
	}
	
	public HelpInfo Get(string title)
	{
		// Returns the first entry with that title, or null.
		return mList.Find(c => c.title == title);
	}
  
	public override void InitFromStringTable(string[][] t)
	{
		// Reading starts at row 0, unlike the other tables, so a header row would be stored as an
		// entry. Each row needs two columns.
		for (int i = 0; i < t.Length ;++i)
		{
			int j = 0;	
			HelpInfo help = new HelpInfo();
			help.title = t[i][j++];
			help.desc = t[i][j++];
			mList.Add(help);
		}
	}
	#endregion

} // end class
