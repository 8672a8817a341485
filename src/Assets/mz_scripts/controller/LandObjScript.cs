/*
 * Base for level trigger objects. The first qualifying collider to enter calls the subclass's
 * _Trigger. Later entries are ignored until something exits or the pool respawns the object.
 */
using UnityEngine;

public class LandObjScript : MonoBehaviour 
{
	public enum EN_TRIGGERTYPE
	{
		ONLY_LAND = 1,
		ONLY_AIR = 2,
		LAND_AND_AIR = 4,
	}

	protected Player mPlayer;
        
	public EN_TRIGGERTYPE mTriggerType;
	private int mLayer;
	private bool mTriggered;

	void Start () 
	{        
		mTriggered = false;
		mPlayer = Player.Instance;
		mLayer = LayerMask.NameToLayer("scanner");
	}

	void OnSpawned()
	{
		mTriggered = false;
	}

	public void OnTriggerEnter(Collider c)
	{
		if (mTriggered) return;
		// Colliders named collider_fronttest and those on the scanner layer never fire the
		// trigger.
		if (c.gameObject.name == "collider_fronttest") return;
		if (c.gameObject.layer == mLayer) return;
        
		mTriggered = true;
		_Trigger();
	}

	public virtual void _Trigger(){}

	public void OnTriggerExit()
	{
		mTriggered = false;
	}
}
