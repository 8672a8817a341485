/*
 * Keeps this object a set distance ahead of the player on the track every physics step, and runs
 * two delayed hazard markers. WarnLane arms a timer; when it runs out, 50 warning objects are laid
 * along the chosen lane every 2 units from the player and blink every 0.5 s until WarnClear
 * removes them. WarnShadow arms another timer for a red shadow in a lane, which blinks every 0.25
 * s until ShadowClear destroys it. Nothing updates while the player is paused or inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossField : MonoBehaviour 
{
	//警报
	public GameObject mWarning;
	private List<GameObject> mWarningLands;

	private Player mPlayer = null;
	private Transform mTransform = null;
	
	private float mDelayTime = 0.0f;
	private int mWarnLane;
	/// <summary>
	/// How far ahead of the player's track distance the field sits.
	/// </summary>
	public float mOffset = 30.0f;
	
	private Vector3 mPosition = new Vector3();
	public Quaternion mRotation = new Quaternion();
	private Vector3 mDir = new Vector3();
	
	private float mBlinkTime = 0.0f;
	private static int WARN_NUM = 50;

	//影子
	private float mShadowDelayTime = 0.0f;
	private float mShadowLane;

	private float mShadowBlinkTime = 0.0f;
	private GameObject mRedShadow;

	void Start () 
	{
		mWarningLands = new List < GameObject > ();

		mPlayer = Player.Instance;
		mTransform = transform;


	}
	
	void FixedUpdate () 
	{

		if(!Player.Instance.isPause)
		{

		if(!mPlayer.IsActive())
			return;
		
		//设置位置
		RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance()+mOffset,ref mPosition,ref mRotation,ref mDir);
		mTransform.position = mPosition;
		mTransform.rotation = mRotation;
		
		//警告阶段
		if(mDelayTime > 0)
		{
			mDelayTime -= Time.deltaTime;
			// The spawn happens once, because the timer drops below zero on one step and then
			// fails the positive check above.
			if(mDelayTime < 0)
			{
				for(int i = 0; i < WARN_NUM; i++)
				{
					// mPosition and mRotation are overwritten here, and the next step recomputes
					// the field's own pose.
					RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance()+i * 2,ref mPosition,ref mRotation,ref mDir);
					GameObject go = null;
					// Placed 0.5 units below the track so the markers sit under the lane.
					go = Instantiate(mWarning,mPlayer.GetLanePosition(mWarnLane,mPosition-new Vector3(0,0.5f,0),mRotation),mRotation) as GameObject;
					mWarningLands.Add(go);
				}
			}
		}
		
		//闪烁
		if(mWarningLands.Count > 0 )
		{
			mBlinkTime-=Time.deltaTime;
			if(mBlinkTime <= 0)
			{
				mBlinkTime = 0.5f;
				for(int i = 0; i < mWarningLands.Count; i++)
					mWarningLands[i].GetComponentInChildren<MeshRenderer>().enabled = !mWarningLands[i].GetComponentInChildren<MeshRenderer>().enabled;
			}
		}

		if(mShadowDelayTime > 0)
		{
			mShadowDelayTime -= Time.fixedDeltaTime;
			if(mShadowDelayTime < 0)
			{
				// Offset 1.4 units sideways per lane, 0.4 down and 30 back in the field's frame,
				// and parented so it moves with the field.
				mRedShadow = Instantiate(GameManager.Instance.mRedShadow,mTransform.position + mTransform.rotation * new Vector3(1.4f*mShadowLane,-0.4f,-30f),Quaternion.identity) as GameObject;
				mRedShadow.transform.parent = transform;
			}
		}
		if(mRedShadow != null)
		{
			mShadowBlinkTime -= Time.fixedDeltaTime;
			if(mShadowBlinkTime <= 0)
			{
				mShadowBlinkTime = 0.25f;
				mRedShadow.SetActive(!mRedShadow.activeSelf);
			}
		}
		}
	}
	
	public void WarnLane(int lane , float delay)
	{
		mDelayTime = delay;
		mWarnLane = lane;
		mBlinkTime = 0.5f;
	}
	
	/// <summary>
	/// 清楚当前lane连续的警告
	/// </summary>
	public void WarnClear()
	{
		// Zeroing the timer also cancels a warning that is pending but not yet spawned.
		mDelayTime = 0.0f;
		for(int i = 0; i < mWarningLands.Count; i++)
		{
			Destroy(mWarningLands[i]);
		}
		mWarningLands.Clear();
	}

	public void WarnShadow(int lane , float delay)
	{
		mShadowDelayTime = delay;
		mShadowLane = lane;
		mShadowBlinkTime = 0.25f;
	}
	
	public void ShadowClear(float delay = 0f)
	{
		// Zeroing the timer cancels a pending shadow, and any existing one is destroyed after the
		// delay.
		mShadowDelayTime = 0f;
		if(mRedShadow != null)
			Destroy(mRedShadow,delay);
	}

}
