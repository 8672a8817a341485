/*
 * A projectile that starts on the path at a given percent and destroys itself once it has covered
 * a set distance from where it was fired.
 */
using UnityEngine;

public class Blast : wlPathMovObj
{

    /*------------------------------------------------------------------------------
    Initialize && Update
    ------------------------------------------------------------------------------*/
    float mInitDistance;
    float mMaxDistance;

    public void FireFrom(float percent, float distance, Region region)
    {
        fPercent = percent;
        SetRegion(region);
        mInitDistance = mDistance;
        mMaxDistance = distance;
        SetTrigger(true);
        // Detached from its parent, so it no longer moves with it.
        transform.parent = null;
        mNeedVisible = false;
    }

    public void Update()
    {
        // Distance is measured from the inherited mDistance at firing time, in either direction.
        if (Mathf.Abs(mInitDistance - mDistance) >= mMaxDistance)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
