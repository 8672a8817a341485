/*
 * Pooled projectile that travels along the region path through its wlPathMovObj base. OnSpawned
 * resets its flags and collider, FireFrom places it at a path percent in region 1 and sets its
 * range, and Update removes it with a light effect once it has covered that range. Triggers from
 * earth and from most collection-layer objects are ignored. A container hit bursts the bullet
 * after a 0.2 s arming delay, and any other obstacle is knocked flying and fires task events.
 */
using UnityEngine;

public class Bullet : wlPathMovObj {
	/// <summary>
	/// Path distance at the moment of firing; the distance travelled is measured from here.
	/// </summary>
	private float mInitDistance;
	private float mMaxDistance;
	private int mLayer;
	public GameObject mRocketBoom;
	/// <summary>
	/// Arming delay: container hits are ignored until this reaches zero.
	/// </summary>
	private float mFireTime;
	/// <summary>
	/// Guards PlayLightEffect so the burst plays once per shot.
	/// </summary>
	private bool mBoomed;
	private int mCollectionLayer;
	private SphereCollider col;
	private static Vector3 mScale = new Vector3(0.1f , 0.1f , 0.1f);

	private void OnSpawned()
	{
		//初始化
		mFireTime = 0.2f;
		mTriggered = false;
		mBoomed = false;
		this.gameObject.SetActive(true);
		mLayer = LayerMask.NameToLayer("terrain");
		mCollectionLayer = LayerMask.NameToLayer("collection");
		col = gameObject.GetComponent<SphereCollider>();
		col.radius = 4.75f;
	}

	public void FireFrom(float percent , float distance)
	{
		fPercent = percent;
		SetRegion(RegionManager.Instance.GetRegion(1));
		// Captured after the percent and region are set, so it is the starting point of the shot.
		mInitDistance = mDistance;
		mMaxDistance = distance;
		SetTrigger(true);
		mNeedVisible = false;

		 transform.parent = RegionManager.Instance.GetRegion(1).mWlPool.transform;

		AudioController.Play("gun" , Player.Instance.mAudioTransform);
	}

	public void Update()
	{
		mFireTime -= Time.deltaTime;
		fExtroSpeed = Player.Instance.GetRunSpeed()-23f;//缓慢飞行

		if(Mathf.Abs(mInitDistance - mDistance) >= mMaxDistance - 10f)
		{
			col.radius = 4.75f;
		}

		// Example: a bullet fired with distance 40 is removed after 40 units of path travel in
		// either direction.
		if(Mathf.Abs(mInitDistance - mDistance) >= mMaxDistance)
		{
			PlayLightEffect();
			wlPool.Destroy(gameObject);
			mBoomed = true;
		}
	}

	private void PlayLightEffect()
	{
		if (mBoomed) {
			return;
		}
		
		mBoomed = true;
		
		GameObject g = wlPool.Instantiate(UIManager.Instance.mEffectLightBullet, Vector3.zero, Quaternion.identity);
		g.transform.position = this.gameObject.transform.position;
		
		wlPool.Destroy(g , 2f);
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if (!collider.enabled) {
			return;
		}

		//container
		if(collider.gameObject.name.CompareTo("container") == 0)
		{
				if (mBoomed) {
					return;
				}
				if(mFireTime <= 0)
				{
					PlayLightEffect();
					
					wlPool.Destroy(gameObject);
					mBoomed = true;
				}
				return;
		}

		if(collider.tag.CompareTo("earth") == 0)
		{
			return;
		}

		if (collider.gameObject.layer == mCollectionLayer && collider.tag.CompareTo ("miniobj") != 0) {
			return;
		}

		//投掷物击飞
		GameObject go = collider.transform.parent.gameObject;
		if(collider.tag.CompareTo("ob")==0 || collider.tag.CompareTo("miniobj")==0)
		{
			go = collider.gameObject;
		}
		else if(go.tag.CompareTo("ob") != 0)//只会对obj进行操作
		{
			Debug.LogError("illegle obj");
			return;
		}

		PlayLightEffect();
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.DestroyItem, 1);
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.DestroyBarrierByGun, 1);
		Player.Instance.KickFly(go);
	}
}
