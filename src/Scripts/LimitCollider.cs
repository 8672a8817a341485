/*
 * Rides 1 unit up and 1.25 ahead of the player. With skill trigger 4 active, an obstacle contact
 * that ends in a different lane than it began refreshes the power banner.
 */
using UnityEngine;

public class LimitCollider : MonoBehaviour
{
    Transform mTransform;
    Player mPlayer;
    Vector3 offset = new Vector3(0, 1f, 1.25f);
    int mCurLane;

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

    void OnCollisionEnter(Collision collision)
    {
        // Lane at contact start, compared on exit.
        mCurLane = mPlayer.GetCurLane();
    }

    void OnCollisionExit(Collision collision)
    {
        if (mPlayer.mRoleSkillTrigger != 4)
        {
            return;
        }
        int curLane = mPlayer.GetCurLane();
        // Requires more than 0.2 s since the last hard collision and a lane change during contact.
        if (Time.realtimeSinceStartup - mPlayer.mCollideSysTime > 0.2f && curLane != mCurLane)
        {
            mPlayer.UpdatePowerBanner();
        }
    }
}
