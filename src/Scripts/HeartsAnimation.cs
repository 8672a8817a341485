/*
 * Pulses an object's width and depth by up to 30% of the shared hearts curve, measured from the
 * scale captured at start or spawn. The despawn hook puts that scale back.
 */
using UnityEngine;

public class HeartsAnimation : MonoBehaviour 
{
	private float scaleX;
	private float scaleZ;
	
	Vector3 mLocalScale;
	float mTime;
	
	// Use this for initialization
	void Start () 
	{
		mTime = 0.0f;
	    mLocalScale = transform.localScale;
	}
	
	void OnSpawned()
	{
	    mTime = 0.0f;
	    mLocalScale = transform.localScale;
	}
	
	void OnDespawned()
	{
		// Restoring here means the next OnSpawned captures the unpulsed size.
		transform.localScale = mLocalScale;
	}
	
	// Update is called once per frame
	void Update () 
	{
		scaleX = mLocalScale.x * (1.0f + 0.30f * GameManager.Instance.mHeartsCurve.Evaluate(mTime));
		// Both axes derive from the base X: base 2 and curve value 0.5 give 2 × 1.15 = 2.3.
		scaleZ = mLocalScale.x * (1.0f + 0.30f * GameManager.Instance.mHeartsCurve.Evaluate(mTime));
		
		// A NaN curve value restarts the curve and leaves the scale untouched for that frame.
		if (float.IsNaN(scaleX) || float.IsNaN(scaleZ))
		{
			mTime = 0.0f;
			return;
		}
		
		transform.localScale = new Vector3(scaleX, transform.localScale.y, scaleZ);
		mTime += Time.deltaTime;
	}
}
