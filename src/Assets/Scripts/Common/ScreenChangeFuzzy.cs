/*
 * Gives a one-time screen blur when a collider on the "collider" layer, other than
 * "collider_fronttest", enters it: it sets the player's fuzzy time and destroys its parent.
 * OnSpawned resets it for reuse and records the local position that OnDespawned restores.
 */
using UnityEngine;

public class ScreenChangeFuzzy: MonoBehaviour {
	
	private bool mTriggered;
	
	public float mScreenFuzzyTime = 5.0f;
	
	private Vector3 mPosition;
	
	private Player mPlayer;
	
	// Use this for initialization
	void Start ()
	{
		if(!RegionManager.Instance.USE_REGION_DATA)
		{
			OnSpawned();
		}
	}
	
	void OnSpawned(){
		mPosition = transform.localPosition;
		
		mTriggered = false;
		
		iTween.Stop(gameObject);
		
		wlUtil.EnableCollider(gameObject);
		
		transform.parent.transform.localScale = Vector3.one;
		
		mPlayer = Player.Instance;
	}
	
	void OnDespawned(){
		transform.localPosition = mPosition;
	}
	
	void OnTriggerEnter(Collider c) {		
		if(mTriggered)
		{
			return;
		}
		
		if(c.gameObject.name == "collider_fronttest")
		{
			return;
		}
		
		if(c.gameObject.layer != LayerMask.NameToLayer("collider"))
		{
			return;
		}
		mTriggered = true;
		
		mPlayer.mScreenFuzzyTime = mScreenFuzzyTime;
		
		Destroy(transform.parent.gameObject);
    }
}
