/*
 * Holds the payment table. Each row becomes a pay record with five item ids, a description, amount
 * fields and an ios string, looked up by pay_type.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pay : wlDataObject 
{
	#region 自定义对像
	[System.Serializable]
	public class pay
	{
		public string pay_type;
		public string[] prop_id;
		public string desc;
		public int num_type;
		public int num;
		public int RMB;
		public string ios;
		
		public pay()
		{
			prop_id = new string[MAX_ID];
		}
	}
	
	#endregion
	
	#region 变量属性
	public List<pay> mList;
	#endregion

	#region 构造
	public Pay() 
	{
		mList = new List<pay>();
	}
	#endregion

	#region 公开方法
    public static int MAX_ID = 5; //最大商品数
	
	public override string ToString()
	{
		string str = string.Empty;
		for (int i = 0; i < mList.Count; ++i)
		{
			str += mList[i].ToString()+ "\n";
		}
		return str;
	}
	
	public pay Get(string id)
	{
		// Returns the first record with that pay_type, or null.
		return mList.Find(c => c.pay_type == id);
	}
	#endregion

	#region 实现基类 wlDataObject
	public override void InitFromStringTable(string[][] t)
	{
		// Row 0 is a header. Each row needs 11 columns: pay_type, five prop_id cells, desc,
		// num_type, num, RMB and ios.
		for (int i = 1; i < t.Length; ++i)
		{
			pay p = new pay();
			int j = 0;
			p.pay_type = t[i][j++];
			for (int k = 0; k < MAX_ID; ++k)
			{
				p.prop_id[k] = t[i][j++];
			}
			p.desc = t[i][j++];
			p.num_type = wlUtil.ToInt(t[i][j++]); 
			p.num = wlUtil.ToInt(t[i][j++]);
			p.RMB = wlUtil.ToInt(t[i][j++]);
			p.ios = t[i][j++];
			mList.Add(p);
		}
	}
	#endregion

} // end class
