/*
 * Flattens a path mark to a tenth of its height, then each frame measures how far ahead of the
 * player it lies and, once that gap drops under mDistance, springs it to full size with an elastic
 * iTween scale. The exact flattened scale acts as the "not yet popped" flag.
 */
using UnityEngine;

public class MarkPopUp : MonoBehaviour 
{
	
	wlPathMark mPathmark;
	
	GameObject mRegion;
	public float mDistance = 20f;
	
	void Start () 
	{		
		// With a boss present the mark stays unflattened and mPathmark stays null, so Update does
		// nothing.
		if (Player.Instance.mBoss != null)
		{
			return;
		}
		mPathmark = GetComponent<wlPathMark>();
		if (null == mPathmark)
		{
			return;
		}
		gameObject.transform.localScale =  new Vector3(1, 0.1f, 1);
		mRegion = null;
	}
	
	void OnSpawned()
	{
		mPathmark = GetComponent<wlPathMark>();
		if (null == mPathmark)
		{
			return;
		}
		
		gameObject.transform.localScale =  new Vector3(1, 0.1f, 1);
		mRegion = null;
	}
	
	void Update () 
	{
		if (null == mPathmark)
		{
			return;
		}
		
		if (gameObject.transform.localScale != new Vector3(1, 0.1f, 1))
		{
			return;
		}
		
		if (mRegion == null)
		{
			GameObject t = gameObject;
			int i = 0;
			// Climbs at most 11 parents looking for a Region; if none is found, the last ancestor
			// reached is kept.
			while (t.GetComponent<Region>() == null && t.transform.parent != null && i <= 10)
			{
				t = t.transform.parent.gameObject;
				++i;
			}
			mRegion = t;
		}
		
		
		if (mRegion == RegionManager.Instance.GetRegion(2).gameObject)
		{
			// For a mark in region 2: region 1 length 300, player at 290 and mark at 15 give 25,
			// so no pop; with the player at 296 the gap is 19 and it pops.
			if (RegionManager.Instance.GetRegion(1).GetPathPoint().GetLength() - Player.Instance.GetDistance() + mPathmark.fPathDistance < mDistance)
			{
				iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.8f,
				"easeType", iTween.EaseType.easeOutElastic));
			}
		}
		else if (mRegion == RegionManager.Instance.GetRegion(1).gameObject)
		{
			if ((mPathmark.fPathDistance - Player.Instance.GetDistance()) < mDistance)
			{
				iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.8f,
				"easeType", iTween.EaseType.easeOutElastic));
			}
		}
	}
}
