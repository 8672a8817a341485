/*
 * Keeps a rock hidden until the player is within fStartDistance on the ground plane. Then it shows
 * the rock, tweens it down onto the standable surface found by a downward linecast, shakes its
 * scale and plays a sound and a short landing effect. OnSpawned resets this state for each spawn,
 * or runs from Start when region data is off. Visibility callbacks switch the component on and
 * off, so FixedUpdate only checks distance while the rock is on screen.
 */
using UnityEngine;
using System.Collections;

public class RockFall: MonoBehaviour {
	
	public GameObject mLandEffect;
	public float fStartDistance = 50.0f;
	public float fTime = 0.4f;
	public Vector3 mEffectPos = Vector3.zero;
	
	private Transform mTransform;
	
	private bool mTriggered;
	
	private Player mPlayer;
	
	private MeshRenderer mRender;
	
	// Use this for initialization
	void Start ()
	{
		mPlayer = Player.Instance;
		
		mTransform = transform;
		
		if (!RegionManager.Instance.USE_REGION_DATA)
		{
			OnSpawned();
		}	
	}
	
	void OnSpawned(){
		// A hide coroutine left from the previous spawn would switch off the effect of the new
		// one.
		StopCoroutine("HideEffect");
		
		mRender = GetComponentInChildren<MeshRenderer>();
		mRender.enabled = false;
		mTriggered = false;
		if (mLandEffect != null)
		{
			mLandEffect.SetActive(false);
		}
		
	}
	
	void FixedUpdate ()
	{
		if(mTriggered)
		{
			return;
		}
		
		Vector3 pos1 = mTransform.position;
		Vector3 pos2 = mPlayer.transform.position;
		// Zeroing both heights compares horizontal distance only, e.g. rock at (3, 20, 4) and
		// player at (0, 0, 0) are 5 apart.
		pos1.y = 0;
		pos2.y = 0;
		
		if(Vector3.Distance(pos1, pos2) < fStartDistance)
		{
			mTriggered = true;
			mRender.enabled = true;
			
			RaycastHit hitInfo;
			
			// mTriggered is already set, so if nothing lies within 100 units below, the rock stays
			// visible in the air and is never tested again.
			if(Physics.Linecast(mTransform.position, mTransform.position + new Vector3(0, -100, 0), out hitInfo, Player.Instance.GetCanStandLayer()))
			{				
				// The target lifts the hit point by half the scaled collider height so the rock
				// rests on the ground, e.g. scale y 2 and box size y 1 give 1 unit.
				iTween.MoveTo(gameObject, 
					iTween.Hash("position", hitInfo.point + new Vector3(0, mTransform.localScale.y * mRender.gameObject.GetComponent<BoxCollider>().size.y * 0.5f, 0), "time", fTime, "easetype",         
	  	        iTween.EaseType.easeInOutQuint, "oncomplete", "Landed", "oncompletetarget", gameObject));           				
				
				iTween.ShakeScale(gameObject,
					iTween.Hash("amount", mTransform.localScale * 0.5f, "time", 0.2f, "delay", fTime - 0.5f));
				
				if(mLandEffect == null)
				{
					return;
				}
				
				StartCoroutine(_Landed());
			}
		}
	}
	
	void Landed()
	{		
	}
	
	IEnumerator _Landed()
	{		
		AudioController.Play("destroy_failrock", Player.Instance.mAudioTransform);
		// The effect appears at 60% of the fall time (0.24 s with the default 0.4) and is hidden
		// 0.5 s later.
		yield return new WaitForSeconds(fTime * 0.6f);		
		mLandEffect.SetActive(true);
		yield return new WaitForSeconds(0.5f);	
		mLandEffect.SetActive(false);
	}
	
	IEnumerator HideEffect()
	{
		yield return new WaitForSeconds(0.5f);	
		mLandEffect.SetActive(false);
	}
	
	void OnBecameVisible(){
		enabled = true;
	}
	
	void OnBecameInvisible(){
		enabled = false;
	}
}
