/*
 * Base for list rows: subclasses call the Set helpers with a child path relative to the row, and
 * TableView stores the row's position in mIndex when it clones the row.
 */
using UnityEngine;

/// <summary>
/// 列表视图的一行：记住自己的序号，按节点名填写文字、图片和按钮
/// </summary>
public class TableViewCell : MonoBehaviour
{
	public int		mIndex;

	public int GetIndex()
	{
		return mIndex;
	}

	protected void SetText(string path, string text)
	{
		wlUtil.Find(gameObject, path).GetComponent<UILabel>().text = text;
	}

	protected void SetSprite(string path, string spriteName)
	{
		wlUtil.Find(gameObject, path).GetComponent<UISprite>().spriteName = spriteName;
	}

	protected void SetClick(string path, UIEventListener.VoidDelegate func)
	{
		UIEventListener.Get(wlUtil.Find(gameObject, path)).onClick = func;
	}
}
