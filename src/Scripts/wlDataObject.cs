using UnityEngine;

/// <summary>
/// 数据表的基类: 编辑器里由表格文本(第一行为表头)生成, 存在data.wl里
/// </summary>
public class wlDataObject : ScriptableObject
{
	public virtual void InitFromStringTable(string[][] t)
	{
	}
}
