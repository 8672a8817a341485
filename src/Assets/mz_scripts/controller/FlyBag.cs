/*
 * Flying equipment that starts the player's flight and lays pooled pickups in the air along the
 * path, two batches at a time. Every fifth pickup is HP and the rest are coins. Each frame, Update
 * checks whether the player has flown one batch length. When that happens it despawns the passed
 * batch, promotes the next one and builds a fresh batch further ahead. Update also reports fly
 * time, with pauses left out, to the player and the task system. _Init must run before Update,
 * because it creates both lists and sets the distances, and UnEquip despawns whatever is left.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyBag : Equipment {
	public GameObject mObj;

    /// <summary>
    /// Pickups per batch, recomputed in _Init from the region path length.
    /// </summary>
    private int mCoinNum = 100;
	private List<GameObject> mCoins;
	private int mLastLane;
	private int count;
    private float mStartTime;
	public float step = 7f;
	public float mHeight = 25.45f;
	/// <summary>
	/// GetRandomLane forces a lane change once more than this many pickups in a row share a lane.
	/// </summary>
	readonly static int MAX_SAME_COUNT = 8;
    private float mPauseTime;
    private float mNextStartDistance;
    private List<GameObject> mCurCoins;
    private List<GameObject> mNxtCoins;
    private float mStartTotalDistance;

    private GameObject mStarTailEffect;
    private bool mLoop;
    /// <summary>
    /// -1 means not paused; any other value is the real time at which the current pause began.
    /// </summary>
    private float mStartPauseTime = -1f;

    private void Update()
    {
        if (Player.Instance.isPause)
        {
            // The start is recorded only on the first paused frame, so the whole pause span is
            // measured once.
            if (mStartPauseTime == -1f)
            {
                mStartPauseTime = Time.realtimeSinceStartup;
            }

            return;
        }
        else
        {
            if (mStartPauseTime != -1f)
            {
                // Paused real time is collected here so it can be taken out of the reported fly
                // time.
                mPauseTime += Time.realtimeSinceStartup - mStartPauseTime;
                mStartPauseTime = -1f;
            }
        }
        
        // Batches rotate each time the player covers one batch length past the threshold. For
        // example, step 7 with 100 pickups rotates every 700 units.
        if (mPlayer.GetTotalDistance() - mStartTotalDistance >= step * mCoinNum)
        {
            ClearCoinObj(mCurCoins);
            mCurCoins = mNxtCoins;
            mNxtCoins = new List<GameObject>();
            // The new batch begins one batch length ahead of the player's current path distance.
            mNextStartDistance = mPlayer.GetDistance() + step * mCoinNum;
            CreateCoins(mNxtCoins);
            // The threshold moves by exactly one batch, not to the current distance, so rotations
            // stay on a fixed spacing.
            mStartTotalDistance += step * mCoinNum;
        }
        
        // Real time is used, so Time.timeScale does not affect fly time. mStartTime already
        // includes fly time recorded before this equip.
        Player.Instance.SetFlyTime(Time.realtimeSinceStartup - mStartTime - mPauseTime);
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.FlyWithXiaoJi, Player.Instance.GetFlyTime());
    }

    private void ClearCoinObj(List<GameObject> coins)
    {
        for (int i = 0; i < coins.Count; i++)
        {
            // Null entries are skipped rather than despawned.
            if (coins[i] == null) continue;
            RegionManager.Instance.MapObjPool.Despawn(coins[i]);
        }
        coins.Clear();
    }
    /// <summary>
    /// Takes a collected pickup out of whichever batch holds it, so rotation and UnEquip do not
    /// despawn it again.
    /// </summary>
    public void RemoveCoin(GameObject o)
    {
        if(!mCurCoins.Remove(o))
        {
            mNxtCoins.Remove(o);
        }
    }
    /// <summary>
    /// Fills objs with mCoinNum pickups spaced step apart from mNextStartDistance.
    /// mNextStartDistance advances as pickups are placed, so the next call continues where this one
    /// ended.
    /// </summary>
    private void CreateCoins(List<GameObject> objs)
    {
        objs.Clear();
        Vector3 pos = new Vector3();
        Quaternion qua = new Quaternion();
        Vector3 direction = new Vector3();
        wlPoolMgr pool = RegionManager.Instance.MapObjPool;
        for (int i = 0; i < mCoinNum; i++)
        {
            RegionManager.Instance.GetPositionRotation(mNextStartDistance, ref pos, ref qua, ref direction);
            mNextStartDistance += step;
            pos = mPlayer.GetLanePosition(GetRandomLane(), pos, qua);
            pos.y = mHeight;
            GameObject o = null;
            // Indices 0, 5, 10 and so on spawn HP, which gives 20 HP in a batch of 100.
            if (i % 5 == 0)
            {
                o = pool.Spawn("HP");
            }
            else
            {
                o = pool.Spawn("coin");
            }
            wlPathMovObj pathObj = o.GetComponent<wlPathMovObj>();
            if (pathObj != null)
            {
                // Zero speed keeps pooled path movers still while they hang in the air.
                pathObj.fSpeed = 0;
            }

            o.transform.position = pos;
            o.transform.rotation = qua;
            objs.Add(o);
        }
    }

    public override void _Init()
	{
		if (mPlayer.mCurRoleId == 1005)
		{
			UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
		}
        // Role 1008 gets its mount offset given directly at a tiny scale. Other roles use the
        // listed offset times a scale of 1.
        float scale = 1;
        if (Player.Instance.mCurRoleId == 1008)
        {
            scale = 0.002f;
            transform.localPosition = new Vector3(-0.0002669669f, 0.004453214f, -0.002924764f);
        }
        else
            transform.localPosition = new Vector3(-0.133494f * scale, 3.509831f * scale, -1.46202f * scale);
        mEquipId = 3007;
        // The start time is backdated by any fly time already recorded, so the reported time
        // continues from it.
        mStartTime = Time.realtimeSinceStartup - Player.Instance.GetFlyTime();
        mPauseTime = 0;
        UIManager.Instance.mGameMainScript.HideBuyItems();
        ReEquip();

		// A running dragon fire timer is cut to 0.01 so it ends almost at once.
		if (mPlayer.mDragonFireTime != 0f)
		{
			mPlayer.mDragonFireTime = 0.01f;
		}

        mPlayer.FlyStart();

		count = 0;
		// Integer Random.Range excludes the upper bound, so the starting lane is -1, 0 or 1.
		mLastLane = Random.Range(-1,2);
        // For example, a path length of 1400 with step 7 gives 1400 * 0.5 / 7 = 100 pickups per
        // batch.
        mCoinNum = (int)(RegionManager.Instance.GetRegion(1).GetPathPoint().GetLength() * 0.5f / step);
        mCurCoins = new List<GameObject>();
        mNxtCoins = new List<GameObject>();
        mNextStartDistance = (50f) + mPlayer.GetDistance();
        mHeight = mPlayer.transform.position.y + 24.2f;
        // The same 50-unit offset as the first pickup means the first rotation comes when the
        // player reaches the end of the first batch, after 750 units.
        mStartTotalDistance = mPlayer.GetTotalDistance() + 50f;
        CreateCoins(mCurCoins);
        // Two batches are built so the next stretch is already in place when the first one ends.
        CreateCoins(mNxtCoins);
        mSound = new PoolableReference<AudioObject>(AudioController.Play("fly", Player.Instance.mAudioTransform));
    }

	public override void ReEquip()
	{
        if (mCharDuration > 0f)
        {
            // The character bonus is added once and then cleared, so a later ReEquip gets only the
            // item duration.
            mRestTime = mCharDuration + User.Instance.GetItemDuration(3007);
            mCharDuration = 0f;
        }
        else
        {
            mRestTime = User.Instance.GetItemDuration(3007);
        }
	}

	private int GetRandomLane()
	{
		// The lane changes on a 10% chance per pickup, or is forced after more than MAX_SAME_COUNT
		// repeats. From the middle it goes left or right evenly; from a side it always returns to
		// the middle.
		if (Random.value > 0.9 || count > MAX_SAME_COUNT)
		{
			if (mLastLane == 0)
			{
				if (Random.value < 0.5)
				{
					mLastLane = -1;
				}
				else
				{
					mLastLane = 1;
				}
			}
			else
			{
				mLastLane = 0;
			}
			count = 0;
		}
		count++;
		return mLastLane;
	}

    public override bool CanExistWithOther()
    {
        return false;
    }

	public override void UnEquip()
	{
		base.UnEquip ();
        UIManager.Instance.mGameMainScript.ShowBuyItems();
        
        mPlayer.FlyEnd();
        Debug.Log("clear fly bag");
        ClearCoinObj(mCurCoins);
        ClearCoinObj(mNxtCoins);
	}
}
