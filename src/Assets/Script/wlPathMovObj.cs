/*
 * Moves a pooled object along the chain of loaded regions' paths. SetRegion records its starting
 * length and its offset from the path. FixedUpdate waits until the player comes within
 * fStartDistance, then moves it by fExtroSpeed minus fSpeed each physics step, kept inside the
 * loaded regions, and places it with the recorded offset. Triggers spread through mTriggerLink,
 * and despawning detaches the object from its region.
 */
using UnityEngine;

/// <summary>
/// 沿区域路径移动的对像: 玩家走到离它fStartDistance以内(或者SetTrigger)后, 以fSpeed迎着玩家(沿路径往回)移动, 另以fExtroSpeed往前,
/// 保持和路径的相对位置(车道, 高度); 触发时一起触发mTriggerLink里的对像
/// </summary>
public class wlPathMovObj : wlPathMark
{
    public float fSpeed;
    public float fStartDistance = 50f;
    public wlPathMovObj[] mTriggerLink = new wlPathMovObj[0];

    protected float fExtroSpeed;
    // 从所在区域路径起点算起的长度
    protected float mDistance;
    protected bool mTriggered;
    // 是否要等玩家走近才触发
    protected bool mNeedVisible = true;

    private Region mRegion;
    private Vector3 mOffset;
    private Quaternion mRotOffset = Quaternion.identity;

    // 放到区域r里fPercent处, 记下和路径的相对位置
    public void SetRegion(Region r)
    {
        mRegion = r;
        mTriggered = false;
        mNeedVisible = true;
        fExtroSpeed = 0;
        mDistance = fPercent * r.GetPathPoint().GetLength();
        fPathDistance = mDistance;

        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        r.GetPositionRotation(fPercent, ref pos, ref rot);
        Quaternion inv = Quaternion.Inverse(rot);
        // Offsets are kept in the path point's frame, so the same lane and height follow the
        // path's turns.
        mOffset = inv * (transform.position - pos);
        mRotOffset = inv * transform.rotation;
    }

    public void SetTrigger(bool b)
    {
        // Returning when the state is unchanged also ends trigger loops: if A links B and B links
        // A, B's call back to A stops here.
        if (mTriggered == b)
        {
            return;
        }
        mTriggered = b;
        if (mTriggerLink == null)
        {
            return;
        }
        for (int i = 0; i < mTriggerLink.Length; i++)
        {
            if (mTriggerLink[i] != null)
            {
                mTriggerLink[i].SetTrigger(b);
            }
        }
    }

    void OnDespawned()
    {
        // 回到内存池, 不再跟着原来的区域走
        mRegion = null;
    }

    void FixedUpdate()
    {
        if (mRegion == null)
        {
            return;
        }
        RegionManager rm = RegionManager.Instance;
        int idx = -1;
        // There is no break, so the last slot holding mRegion wins; a region that is no longer
        // loaded leaves idx at -1 and freezes the object.
        for (int i = 0; i < RegionManager.MAX_REGIONS; i++)
        {
            if (rm.GetRegion(i) == mRegion)
            {
                idx = i;
            }
        }
        if (idx == -1)
        {
            return;
        }

        if (!mTriggered)
        {
            // 玩家在区域1, 算出到玩家的路径长度
            float start = 0;
            // start turns fPathDistance into a length from slot 1's start: slot 3 after lengths 40
            // and 60 gives 100, and slot 0 with length 50 gives -50.
            for (int i = 1; i < idx; i++)
            {
                start += rm.GetRegion(i).GetPathPoint().GetLength();
            }
            for (int i = idx; i < 1; i++)
            {
                start -= rm.GetRegion(i).GetPathPoint().GetLength();
            }
            if (mNeedVisible && start + fPathDistance - Player.Instance.GetDistance() <= fStartDistance)
            {
                SetTrigger(true);
            }
            return;
        }

        // With fExtroSpeed 0, fSpeed 10 and a 0.02 s step, mDistance drops by 0.2 each step.
        float d = mDistance + (fExtroSpeed - fSpeed) * Time.fixedDeltaTime;
        // 不能走出现有的区域
        float ahead = 0;
        float behind = 0;
        for (int i = 0; i < RegionManager.MAX_REGIONS; i++)
        {
            if (rm.GetRegion(i) == null)
            {
                continue;
            }
            if (i < idx)
            {
                behind += rm.GetRegion(i).GetPathPoint().GetLength();
            }
            else
            {
                ahead += rm.GetRegion(i).GetPathPoint().GetLength();
            }
        }
        // A step that would leave the loaded paths is dropped, so the object stops at the edge.
        if (d > ahead || -d > behind)
        {
            return;
        }
        mDistance = d;

        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        Vector3 up = Vector3.up;
        rm.GetPositionRotation(mRegion, mDistance, ref pos, ref rot, ref up, ref fPercent, ref fPathDistance);
        transform.position = pos + rot * mOffset;
        transform.rotation = rot * mRotOffset;
    }
}
