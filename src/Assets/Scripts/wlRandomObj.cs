/*
 * Picks one of mObjs at random, weighted by mOdds, and clones it at this object's position and
 * rotation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 随机对像: 按mOdds的权重从mObjs里选一个, 在自己的位置生成; 选到空项时不生成
/// </summary>
public class wlRandomObj : MonoBehaviour
{
	public List<GameObject> mObjs = new List<GameObject>();
	public List<float> mOdds = new List<float>();

	public GameObject Get()
	{
		float all = 0;
		for (int i = 0; i < mOdds.Count; i++)
		{
			all += mOdds[i];
		}
		float r = Random.value;
		float cur = 0;
		for (int i = 0; i < mObjs.Count && i < mOdds.Count; i++)
		{
			// The running share is compared with r: odds [1, 3] and r 0.5 give 0.25, then 1.0, so
			// index 1 is chosen.
			cur += mOdds[i] / all;
			if (cur > r)
			{
				if (mObjs[i] == null)
					return null;
				return Instantiate(mObjs[i], transform.position, transform.rotation) as GameObject;
			}
		}
		return null;
	}
}
