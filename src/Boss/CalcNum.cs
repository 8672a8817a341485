/*
 * Keeps a working list of GameObjects and, for each object name, the largest number of same-named
 * objects the list has held at once. Change removes and adds objects, recounts names, and raises
 * the stored maxima. GetMaxCount reads one and throws for a name never seen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 算术
/// </summary>
public class CalcNum{
	private List<GameObject> mList;
	private Dictionary<string, int> mMaxCount;
	private Dictionary<string, int> mBuffDict;
	private int oldNum;
	
	public CalcNum(){
		mList = new List<GameObject> ();
		mMaxCount = new Dictionary<string, int>();
		mBuffDict = new Dictionary<string, int>();
	}

	public int GetMaxCount(string key){
		return mMaxCount [key];
	}

	public void Change(List<GameObject> toAdd, List<GameObject> toDelete){
		// Removes every occurrence of each object to delete, scanning backward so RemoveAt does
		// not skip entries.
		for(int i = 0; i < toDelete.Count;i ++){
			for(int j = mList.Count - 1 ; j >=0 ; j --){
				if(mList[j] == toDelete[i]){
					mList.RemoveAt(j);
				}
			}
		}

		mList.AddRange (toAdd);

		// Counts are rebuilt from scratch on each call; only the maxima persist. Example: adding
		// two objects named A and then deleting one keeps A's maximum at 2.
		mBuffDict.Clear ();
		foreach(GameObject go in mList){
			if(mBuffDict.ContainsKey(go.name)){
				mBuffDict[go.name] += 1;
			}else{
				mBuffDict.Add(go.name, 1);
			}
		}
		
		foreach(string key in mBuffDict.Keys){
			if(mMaxCount.ContainsKey(key)){
				if(mBuffDict[key] > mMaxCount[key]){
					mMaxCount[key] = mBuffDict[key];
				}
			}else{
				mMaxCount.Add(key , mBuffDict[key]);
			}
		}	
	}

	public void PrintDictionary()
	{
		foreach (KeyValuePair<string, int> item in mMaxCount)
			Debug.Log("mMaxCount-----" + item.Key + "     " + item.Value);
	}
}
