/*
 * A path-moving projectile fired along region 1. It despawns after covering a set distance, and
 * each valid obstacle it touches is kicked away through Player.KickFly. Firing also raises a
 * DestroyItem task event and plays a gun sound.
 */
using UnityEngine;

public class DragonMissile : wlPathMovObj
{
	public GameObject mEffect;
	private float mInitDistance;
	private float mMaxDistance;
	private int mCollectionLayer;
	static Vector3 mScale = new Vector3(0.1f, 0.1f, 0.1f);
	
	void OnSpawned()
	{
		mTriggered = false;
		gameObject.SetActive(true);
		mCollectionLayer = LayerMask.NameToLayer("collection");
	}
	
	public void FireFrom(float percent, float distance)
	{
		fPercent = percent;
		SetRegion(RegionManager.Instance.GetRegion(1));
		// Starting path distance; Update compares the current distance against it to measure
		// travel.
		mInitDistance = mDistance;
		mMaxDistance = distance;
		SetTrigger(true);
		mNeedVisible = false;
		transform.parent = RegionManager.Instance.GetRegion(1).mWlPool.transform;
		AudioController.Play("gun", Player.Instance.mAudioTransform);
	}
	
	public void Update()
	{
		fExtroSpeed = Player.Instance.GetRunSpeed() - 23;
		// Example: fired at 50 with range 30, it is returned to the pool once mDistance reaches
		// 80.
		if (Mathf.Abs(mInitDistance - mDistance) >= mMaxDistance)
		{
			wlPool.Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (!collider.enabled)
		{ 
			return;
		}
        if (collider.tag.CompareTo("earth") == 0)
		{
            return; 		
		}
        // Collection-layer objects are ignored unless tagged "miniobj", which is how KickAble
        // objects become hittable.
        if (collider.gameObject.layer == mCollectionLayer 
		&& collider.tag.CompareTo("miniobj") != 0)
		{
            return;
		}
		
        GameObject o = collider.transform.parent.gameObject;
		// An object tagged "ob" or "miniobj" is kicked itself; otherwise its parent must carry
		// "ob", or the hit is logged and dropped.
		if (collider.tag.CompareTo("ob") == 0 
		|| collider.tag.CompareTo("miniobj") == 0)
		{
        	o = collider.gameObject;
		}
		else if (o.tag.CompareTo("ob") != 0)
		{
			Debug.LogError("illegle obj");
			return;
		}
		TaskManager.Instance.FireEvent(CommonType.TaskSubType.DestroyItem, 1);
        Player.Instance.KickFly(o);
	}
}
