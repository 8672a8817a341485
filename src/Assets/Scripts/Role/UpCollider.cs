/*
 * Keeps a collider 2 up and 1 behind the player and turned with the player. On contact it records
 * whether the player is sliding.
 */
using UnityEngine;

public class UpCollider : MonoBehaviour 
{

    private Vector3 offset = new Vector3(0, 2, -1);

    private Transform mTransform;
    private Player mPlayer;
	void Start () 
    {
        mPlayer = FindObjectOfType<Player>();
        mTransform = transform;
	}

    void FixedUpdate()
    {
        mTransform.position = mPlayer.transform.position + mPlayer.transform.rotation * offset;
        mTransform.rotation = mPlayer.transform.rotation;
    }

    void OnCollisionEnter(Collision collision)
    {
        mPlayer.mIsSlideInAcross = mPlayer.mInSlide;
    }

    void OnCollisionExit(Collision collision)
    {
        if (mPlayer.mRoleSkillTrigger != 2)
            return;
        // Calls UpdatePowerBanner only when skill trigger 2 is active, more than 0.2 seconds have
        // passed since mCollideSysTime, and the contact began while sliding.
        if (Time.realtimeSinceStartup - mPlayer.mCollideSysTime > 0.2f && mPlayer.mIsSlideInAcross)
        {
            mPlayer.UpdatePowerBanner();
        }
    }
}
