/*
 * Pulses an object's height by up to 10% of the shared car curve around the scale captured at
 * start or spawn. That scale is restored on despawn.
 */
using UnityEngine;

public class ObjectAnimation : MonoBehaviour
{
	private float scale;
	private Vector3 mLocalScale;
	private float mTime;
	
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
		transform.localScale = mLocalScale;
	}
	
	void Update () 
	{
		scale = mLocalScale.y * (1.0f + 0.1f * GameManager.Instance.mCarCurve.Evaluate(mTime));
		// On NaN it logs the time, restarts the curve and skips the frame.
		if (float.IsNaN(scale))
		{
			Debug.Log("ill time " + mTime);
			mTime = 0.0f;
			return;
		}
		transform.localScale = new Vector3(transform.localScale.x, scale, transform.localScale.z);
		mTime += Time.deltaTime;
	}
}
