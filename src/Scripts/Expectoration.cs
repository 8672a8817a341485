/*
 * While movement is on and not yet ended, turns the object each frame to face along its own travel
 * direction. The result is rolled -90 degrees about Z.
 */
using UnityEngine;

public class Expectoration : MonoBehaviour {
	Vector3 mPriPos;
	
	private bool mIsMove = false;
	private bool mIsMoveEnd = false;

	void Start () 
	{
		mPriPos = gameObject.transform.position;
		// Without region data this runs the same reset that spawning otherwise triggers.
		if (!RegionManager.Instance.USE_REGION_DATA)
		{
			OnSpawned();
		}
	}
	
	void OnSpawned()
	{
	    mIsMove = false;
	    mIsMoveEnd = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!mIsMove)
		{
			return;
		}
		if (!mIsMoveEnd)
		{
			// Direction is the current position minus the previous frame's position. The ends of
			// the move are controlled externally through SetIsMove and SetIsMoveEnd.
			gameObject.transform.rotation = Quaternion.LookRotation((gameObject.transform.position - mPriPos)) * Quaternion.Euler(0, 0, -90);
			mPriPos = gameObject.transform.position;
		}
	}
	
	#region Interface
	
	public void SetIsMove(bool isMove)
	{
		mIsMove = isMove;
	}
	
	public void SetIsMoveEnd(bool isMoveEnd)
	{
		mIsMoveEnd = isMoveEnd;
	}
	
	#endregion
}
