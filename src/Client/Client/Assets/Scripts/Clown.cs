/*
 * Keeps this object at zero scale until the player comes within mDistance of the parent
 * wlPathMark, then grows it with an elastic tween. Start and OnSpawned fetch the mark and hide the
 * object. Update finds the owning Region once and measures distance differently for regions 2 and
 * 1.
 */
using UnityEngine;

public class Clown : MonoBehaviour
{
    wlPathMark mPathmark;
    GameObject mRegion = null;
	public float mDistance = 20.0f;
	// Use this for initialization
	void Start ()
	{
		// With a boss present, mPathmark stays null, so Update does nothing unless OnSpawned sets
		// it.
		if(Player.Instance.mBoss != null)
			return;
		mPathmark = transform.parent.GetComponent<wlPathMark>();
		if(mPathmark == null)
			return;
		gameObject.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		mRegion = null;
	}

    void OnSpawned()
    {
		mPathmark = transform.parent.GetComponent<wlPathMark>();
		if(mPathmark == null)
			return;
		gameObject.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		mRegion = null;
    }
	
	
	// Update is called once per frame
	void Update () 
	{
		if(mPathmark == null)
			return;
		// A non-zero scale means the tween has begun, which stops it from being restarted.
		if(gameObject.transform.localScale != new Vector3(0.0f,0.0f,0.0f))
			return;
		if(mRegion == null)
		{
			GameObject go = gameObject;
			// Climbs at most eleven parents; if no Region is found, the last object reached is
			// kept.
			for(int i = 0;go.GetComponent<Region>() == null && go.transform.parent != null && i <= 10;++ i)
				go = go.transform.parent.gameObject;
				
			mRegion = go;
		}
		// 只在当前region才刷出来
		if(mRegion == RegionManager.Instance.GetRegion(2).gameObject)
		{
			if((RegionManager.Instance.GetRegion(1).GetPathPoint().GetLength() - Player.Instance.GetDistance() + mPathmark.fPathDistance) < mDistance)
				iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.one,"time",1.0f,"easeType",iTween.EaseType.easeOutElastic));
		} else if(mRegion == RegionManager.Instance.GetRegion(1).gameObject)
		{
			if(mPathmark.fPathDistance - Player.Instance.GetDistance() < mDistance )
				iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.one,"time",1.0f,"easeType",iTween.EaseType.easeOutElastic));
		}
	}	
}
