/*
 * Moves the player along a ropeway path after Init has stored the path and its length. Each call
 * adds speed times the fixed step to the distance and turns it into a fraction t of the path,
 * placed in region 1's space.
 */
using UnityEngine;

public class Ropeway {
	private float mTotalDistance;
	private float mDistance;
	private wlPathPoint mPathPoint;
	public wlPathPoint mCameraPathPoint;
	
	public Transform mRegionTransform;
	
	private static Ropeway mInstance = null;
	
	public float mPercent;
	
	public void Init(wlPathPoint PathPoint, wlPathPoint CameraPathPoint){
		mPathPoint = PathPoint;
		mCameraPathPoint = CameraPathPoint;
		mTotalDistance = mPathPoint.GetLength();
		
		mDistance = 0;
		
		mRegionTransform = RegionManager.Instance.GetRegion(1).gameObject.transform;
		
		mNowDirect = 0;
	}
	
	public float mTotalDirect;
	public float mNowDirect;
	
	public void MoveOnRopeway(float speed){
		float instance = speed * Time.fixedDeltaTime;
		mDistance += instance;
		
		float t = mDistance / mTotalDistance;
		mPercent = t;
		// Past the end, t is clamped and the ride is ended on every call, while mPercent keeps the
		// unclamped value.
		if(t > 1) {
			t = 1;
			Player.Instance.mRopewaySpeed = 0;
			Player.Instance.mCamera.SetState(CameraController.CameraState.Running);
			Player.Instance.DestroySling();
			Player.Instance.StopSuodaoSound();
		}
		
		mTotalDirect = Input.acceleration.x * 1f;
		mNowDirect = Mathf.Lerp(mNowDirect,mTotalDirect,Time.fixedDeltaTime*8);
		// Smoothed device tilt swings the hanging offset: mNowDirect 1 turns straight down by 45°,
		// giving (2.26, -2.26, 0) at length 3.2.
		Quaternion q = Quaternion.FromToRotation(new Vector3(0,-1,0),new Vector3(mNowDirect,-1,0));
		Vector3 newPos = q*Vector3.down*3.2f;
		Player.Instance.transform.position = mRegionTransform.position 
			+ mRegionTransform.rotation * mPathPoint.GetPosition(t) + mRegionTransform.rotation * mPathPoint.GetRotation(t)  * newPos; 
	}
}
