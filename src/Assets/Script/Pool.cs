/*
 * Makes a fixed number of copies of a template object under the template's parent and hands out
 * inactive copies. A copy counts as free whenever it is inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pool
{
	int mMaxNum;
	 List<GameObject> mList; 
	 
	public Pool ()
	{	
	}
	
	public void Init(GameObject o,int maxNum)
	{
		mMaxNum = maxNum;
		mList = new List<GameObject>();
		for (int i = 0; i < mMaxNum; i++)
		{
			GameObject go = (GameObject)UnityEngine.Object.Instantiate (o, o.transform.position, o.transform.rotation);
			go.transform.parent = o.transform.parent;
			go.transform.localScale = Vector3.one;
			mList.Add(go);
		}
	
	}
	
	/// <summary>
	/// Returns null when every copy is active. The caller has to activate the returned object
	/// itself, otherwise Get keeps handing back the same copy.
	/// </summary>
	public  GameObject Get()
	{
		for(int i =0;i<mMaxNum;i++)
		{
			if(mList[i].activeSelf==false)
				return mList[i];
		}
		return null;
	}
	public void Hide(GameObject o)
	{
		for(int i =0;i<mMaxNum;i++)
		{
			if(mList[i]==o)
			{
				o.SetActive(false);
				break;
			}
		}
	}
	public void HideAll()
	{
		for(int i =0;i<mList.Count;i++)
		{
			if(mList[i].activeSelf)
			{
				if(mList[i].GetComponent<iTween>()!=null)
				{
					iTween.Stop(mList[i]);	
				}
				mList[i].SetActive(false);
		    }
		}
	}
}
