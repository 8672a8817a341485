/*
 * On trigger entry, spawns the par prefab as a child at this object. It fires once until the next
 * exit and at most once per 0.3 seconds of real time.
 */
using UnityEngine;

public class triggerParticle : MonoBehaviour
{
	public GameObject par;

	private Transform mTransform;

	private bool triggered;

	private CameraController mCamera;

	private float mLastTrigger;

	private void Start()
	{
		mTransform = transform;
		triggered = false;
		mLastTrigger = 0f;
		mCamera = Player.Instance.mCamera;
	}

	private void OnTriggerEnter()
	{
		if (!triggered && !(Time.realtimeSinceStartup - mLastTrigger < 0.3f))
		{
			mLastTrigger = Time.realtimeSinceStartup;
			triggered = true;
			GameObject gameObject = Object.Instantiate(par, mTransform.position, mTransform.rotation) as GameObject;
			// Parenting the particle to this transform makes it follow the trigger object.
			gameObject.transform.parent = mTransform;
		}
	}

	private void OnTriggerExit()
	{
		triggered = false;
	}
}
