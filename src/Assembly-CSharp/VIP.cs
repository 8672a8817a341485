/*
 * Holds VIP entries read from a string table, one vipItem per row.
 */
using System.Collections.Generic;

public class VIP : wlDataObject
{
	[System.Serializable]
	public class vipItem
	{
		public int id;

		public int type;

		public string para1;

		public string para2;

		public string desc;
	}

	public List<vipItem> mVipItems;

	public VIP()
	{
		mVipItems = new List<vipItem>();
	}

	public override void InitFromStringTable(string[][] t)
	{
		// Row 0 is skipped. Columns are id, desc, para1, para2 and type in that order, so each row
		// needs at least five.
		for (int i = 1; i < t.Length; i++)
		{
			vipItem item = new vipItem();
			item.id = wlUtil.ToInt(t[i][0]);
			item.desc = t[i][1];
			item.para1 = t[i][2];
			item.para2 = t[i][3];
			item.type = wlUtil.ToInt(t[i][4]);
			mVipItems.Add(item);
		}
	}
}
