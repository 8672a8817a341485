/*
 * Ropeway start trigger that drops the player's equipment and finds the player and camera paths
 * under this object. It puts the player into ropeway mode on those paths and hides the local
 * sling. A 0.01-second tween then calls CreateSling, which passes the pooled sling prototype and
 * the fall lane to the player.
 */
using UnityEngine;

public class LandRopeway : LandObjScript
{
    public float mDistance = 0f;
	public GameObject mSling1;
	public GameObject mSling2;			
	public wlPathPoint mRolePath;
	public wlPathPoint mCameraPath;
	public int mFallLane;
	public float mRopewaySpeed = 1.0f;
	public string mAnimationName = "rush";
	
	public override void _Trigger()
	{
		mPlayer.UnEquipInSuoDao();
		mSling1 = wlUtil.Find(gameObject, "suodao2");

		mRolePath = wlUtil.Find(gameObject, "PlayerPath").GetComponent<wlPathPoint>();
		mCameraPath = wlUtil.Find(gameObject, "CameraPath").GetComponent<wlPathPoint>();
        
		mSling2 = RegionManager.Instance.MapObjPool.GetProto ("suodao2");

		Player.Instance.ResumeNormalState();
		Player.Instance.mRopewaySpeed = mRopewaySpeed;
		Player.Instance.mRopeway.Init(mRolePath, mCameraPath);
		Player.Instance.mAnimation.Play(mAnimationName);
        // mDistance is added to the player's distance along the path.
        Player.Instance.mDistanceOnPath += mDistance;

        Player.Instance.mCamera.SetState(CameraController.CameraState.Ropeway);

        Player.Instance.PlaySuodaoSound();
		mSling1.SetActive(false);
		// The very short tween defers CreateSling through iTween's completion callback on this
		// object.
		iTween.ValueTo (gameObject, iTween.Hash(
			"from", 0,"to", 1,
			"time", 0.01f,
			"onupdate", "OnUpdate",
			"oncomplete", "CreateSling",
			"oncompletetarget", gameObject
			));
	}

	void CreateSling()
    {
        Player.Instance.CreateSling(mSling2, mFallLane);
    }
}
