/*
 * Pulses an object's depth by up to 10% of the shared missile curve. Example: base Z 1 and curve 1
 * give 1.1.
 */
using UnityEngine;

public class MissileAnimation : MonoBehaviour
{
	private float mTime;
	private Vector3 mLocalScale;
	
	void Start () 
	{
	    mLocalScale = gameObject.transform.localScale;
	}
	
	void OnSpawned()
	{
	    mTime = 0.0f;
	    // Re-captures the base depth, so the scale at spawn time becomes the new baseline.
	    mLocalScale = transform.localScale;
	}
	
	void Update ()
	{
		float scale = mLocalScale.z * (1.0f + 0.1f * GameManager.Instance.mMissileCurve.Evaluate(mTime));
		mTime += Time.deltaTime;
		gameObject.transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, scale);
	}	
}
