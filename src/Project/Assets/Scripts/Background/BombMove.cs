/*
 * A path-moving bomb that does nothing until mBegin is set. It then sets its extra speed from the
 * player's run speed and returns itself to the map pool after covering mMaxDistance. FireFrom
 * places it on region 1 at the given percent.
 */
using UnityEngine;

public class BombMove : wlPathMovObj
{

    /*------------------------------------------------------------------------------
    Initialize && Update
    ------------------------------------------------------------------------------*/
    float mInitDistance;
    float mMaxDistance;
    int mLayer;

    public bool mBegin;

    void OnSpawned()
    {
        // Pool reuse resets the start flag and the trigger, and reactivates the object.
        mBegin = false;
        mTriggered = false;
        gameObject.SetActive(true);
    }

    public void FireFrom(float percent, float distance)
    {
        fPercent = percent;
        SetRegion(RegionManager.Instance.GetRegion(1));
        mInitDistance = mDistance;
        mMaxDistance = distance;
        SetTrigger(true);
        
        mNeedVisible = false;
    }

    public void Update()
    {
        if (!mBegin)
        {
            return;
        }

        // The extra speed is the player's run speed minus 23; a run speed of 30 gives 7, and it
        // goes negative when the run speed is below 23.
        fExtroSpeed = (Player.Instance.GetRunSpeed() - 23f);
        if (Mathf.Abs(mInitDistance - mDistance) >= mMaxDistance)
        {
            iTween.Stop(gameObject);
            RegionManager.Instance.MapObjPool.Despawn(gameObject);
        }
    }
}
