/*
 * Trails 1.7 units below the player in the player's own frame. When skill trigger 3 is active and
 * it leaves a jumpable obstacle, it refreshes the power banner.
 */
using UnityEngine;

public class DownCollider : MonoBehaviour
{
    Transform mTransform;
    Player mPlayer;
    float mTime = 0;
    Vector3 offset = new Vector3(0, -1.7f, 0);
    void Start()
    {
        mPlayer = GameObject.FindObjectOfType(typeof(Player)) as Player;
        mTransform = transform;
    }

    void FixedUpdate()
    {
        mTransform.position = mPlayer.transform.position + mPlayer.transform.rotation * offset;
        mTransform.rotation = mPlayer.transform.rotation;
    }

    void OnCollisionExit(Collision collision)
    {
        if (mPlayer.mRoleSkillTrigger != 3)
        {
            return;
        }
        if (collision.transform.parent.gameObject.layer != LayerMask.NameToLayer("obstacleCanJump"))
        {
            return;
        }
        // Debounces exits within 0.1 s of real time. mTime is updated even when the banner check
        // below fails.
        if (Time.realtimeSinceStartup - mTime < 0.1f)
        {
            return;
        }
        mTime = Time.realtimeSinceStartup;
		// mCollideSysTime is stamped by FrontCollider and HitCollider, so leaving an obstacle
		// right after a hard collision does not count.
		if (Time.realtimeSinceStartup - mPlayer.mCollideSysTime > 0.2f)
		{
			mPlayer.UpdatePowerBanner();
		}
    }
}
