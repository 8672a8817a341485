/*
 * Walks up its parents each frame until it finds the screen of type T, then hands itself over once
 * and hides the template row. AfterStart clones that template below itself for each row and lets
 * the screen fill each clone by SendMessage; AllReset destroys the clones before a rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 列表视图：找到所在界面（父节点上的 T 脚本）后把自己交给它（Get...Object），
/// AfterStart(count) 克隆模板行 "cell" count 次，每行交给界面的 Show...Scroll(ArrayList{ index, cell }) 填写。
/// </summary>
public abstract class TableView<T> : MonoBehaviour where T : MonoBehaviour
{
	public float		mCellHeight = 100f;		// 行距

	private T				mScene;
	private GameObject		mCell;
	private List<GameObject> mCells = new List<GameObject>();

	// 界面接收本视图的方法名
	protected abstract string GetObjectName { get; }
	// 界面填写一行的方法名
	protected abstract string ShowScrollName { get; }

	public TableView<T> myScrollView
	{
		get { return this; }
	}

	protected void Update()
	{
		if(mScene != null)
		{
			return;
		}
		// The loop stops at the first ancestor carrying T; if none is found, the search runs again
		// next frame.
		for(Transform t = transform.parent; t != null && mScene == null; t = t.parent)
		{
			mScene = t.GetComponent<T>();
		}
		if(mScene != null)
		{
			mCell = wlUtil.Find(gameObject, "cell");
			mCell.SetActive(false);
			mScene.gameObject.SendMessage(GetObjectName, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	// 清空所有行
	public void AllReset()
	{
		for(int i = 0; i < mCells.Count; ++i)
		{
			Destroy(mCells[i]);
		}
		mCells.Clear();
	}

	/// <summary>
	/// Needs the scene found first, since mCell and mScene stay null until then; new rows are added
	/// after any existing ones.
	/// </summary>
	public void AfterStart(int count)
	{
		for(int i = 0; i < count; ++i)
		{
			GameObject go = Instantiate(mCell) as GameObject;
			go.transform.parent = mCell.transform.parent;
			go.transform.localScale = Vector3.one;
			// With mCellHeight 100, row 2 lands 200 units below the template.
			go.transform.localPosition = mCell.transform.localPosition + new Vector3(0, -mCellHeight * i, 0);
			go.SetActive(true);
			mCells.Add(go);

			TableViewCell cell = go.GetComponent<TableViewCell>();
			cell.mIndex = i;
			ArrayList paras = new ArrayList();
			paras.Add(i);
			paras.Add(cell);
			mScene.gameObject.SendMessage(ShowScrollName, paras, SendMessageOptions.DontRequireReceiver);
		}
	}
}
