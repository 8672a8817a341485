/*
 * Drives a minigame in which the player drops down a cliff past streams of pooled obstacle groups.
 * A three-state machine (Start, Play, End) is shared by the framework overrides. ForwardObject
 * maps progress onto region paths, UpdateAirHeight sets the height, UpdateLogic recycles obstacle
 * groups and detects the landing, and UpdateCamera moves the camera, which is parented to the
 * player. Start is a slow-motion leap; ForwardObject switches to Play, which builds the obstacles
 * and restores normal time. End arcs the player onto region 2 with iTween, then hands control back
 * and calls GameManager.DestroyMiniGame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Falling : MiniGame
{
    private enum GameState
    {
        Start,
        Play,
        End,
    }

    /// <summary>
    /// Advances only Start → Play (in ForwardObject) → End (in UpdateLogic).
    /// </summary>
    private GameState mState;

    /// <summary>
    /// Scratch list reused by DestroyCube and cleared after each use.
    /// </summary>
    private List<Transform> mAllTran;

    private CameraController mCamera;
    /// <summary>
    /// Cliff depth from region 1's path point, read on entering Play; the total fall is divided by
    /// it to give mPercent.
    /// </summary>
    private float mCliffHeight;
    private Player mPlayer;
    private bool mIsPause;

    /// <summary>
    /// Leap length in seconds: it is the iTween time in CreateXiaoJi, then UpdateAirHeight counts
    /// it down.
    /// </summary>
    private float mGameStartTime;
    /// <summary>
    /// Seconds the camera takes to ease into its overhead view; afterwards it is set to 11 to mark
    /// that view as settled.
    /// </summary>
    private float mReadyTime;
    private float mFallSpeed;
    /// <summary>
    /// Smoothed sideways offset, kept between GetStrafePosition calls.
    /// </summary>
    private Vector3 mGravityPos;
    private int mStartLane;
    /// <summary>
    /// Where the top of the next obstacle group goes; it moves down by each group's length.
    /// </summary>
    private Vector3 mNextCubePos;
    /// <summary>
    /// Fall distance after which the top group is recycled.
    /// </summary>
    private float mLastCubeLength;

    /// <summary>
    /// Reset whenever a group is recycled, whereas mFallTotalDistance tracks the whole fall.
    /// </summary>
    private float mFallDistance;
    private float mFallTotalDistance;

    private RegionManager mRegionManager;
    private int mFallCubeNum;
    private float mJumpForwardSpeed;

    private List<GameObject> mFallCubeList;
    private float mCliffPathLength;
    private float mNextPathLength;
    /// <summary>
    /// Progress fraction: the share of the cliff fallen during Play, and the share of region 2
    /// covered during End.
    /// </summary>
    private float mPercent;

    private float mEndDistance;
    private float mEndTime;
    private float mEndSpeed;

    /// <summary>
    /// Makes the first End call of ForwardObject jump just past the cliff path, once.
    /// </summary>
    private bool mAreadyChangeMap;

    private GameObject mXiaoJi;
    private GameObject mFengXian;

    // Pathpoint和跑酷方块的初始距离
    private float mFirstCubeDistance = 30;
    // Pathpoint两线之间的距离
    private Vector3 mWidth = new Vector3(3, 0, 0);

    // 距离悬崖mStopAddDistance，就不再增加跑酷方块了
    private float mStopAddDistance = 60;

    public override bool IsTakePlayerControl()
    {
        return true;
    }


    /// <summary>
    /// Tilt steering applies only while falling.
    /// </summary>
    public override bool IsTakeStrafePositionControl()
    {
        if (mState == GameState.Play)
        {
            return true;
        }
        return false;
    }

    public override bool IsTakeCameraControl()
    {
        return true;
    }

    /// <summary>
    /// Position is taken over only in End, while iTween carries the player.
    /// </summary>
    public override bool IsTakePositionControl()
    {
        if (mState == GameState.End)
        {
            return true;
        }
        return false;
    }

    public override bool IsTakeContactYControl()
    {
        return true;
    }

    public override bool IsTakeCollideControl()
    {
        return true;
    }
    public override Vector3 CalculatePlayerPosition()
    {
        return Vector3.one;
    }
    //影响高度控制
    public override bool IsTakeAirHeightControl()
    {
        return true;
    }

    public override void Init()
    {
        // Camera ease takes 3 s, the fall speed is 10 units per second, and the landing takes 2 s.
        mReadyTime = 3;
        mFallSpeed = 10;
        mFallDistance = 0;
        mFallTotalDistance = 0;
        mPercent = 0;
        mEndTime = 2;
        mAreadyChangeMap = false;

        mState = GameState.Start;

        mPlayer = Player.Instance;
        mCamera = mPlayer.mCamera;

        UIManager.Instance.mGameMainScript.HideBuyItems();
        UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive(false);

        // Any boss setup in progress is cancelled; CanBattleBoss also returns false for this game.
        if(mPlayer.mIsInCreateBoss)
        {
            RegionManager.Instance.mNeedToBattle = false;
            RegionManager.Instance.EndBattleRegion();
        }

        Player.Instance.UnEquipAll();

        mPlayer.mAnimation.Play("slide");

        mGameStartTime = 1f;

        // The camera follows the player through parenting; End restores its parent to mArale.
        mCamera.transform.parent = mPlayer.mTransform;
        mStartLane = mPlayer.GetCurLane();

        mFallCubeList = new List<GameObject>();

        mAllTran = new List<Transform>();

        mRegionManager = RegionManager.Instance;
        mFallCubeNum = mRegionManager.mFallCubeData.Count;

        // Speed that covers the gap between region 1's path length and the player's current
        // distance within mGameStartTime (1 s).
        mJumpForwardSpeed = (mRegionManager.GetRegion(1).GetPathPoint().GetLength() - mPlayer.GetDistance()) / mGameStartTime;

        CreateXiaoJi();

        // Slow motion for the leap. ForwardObject restores a time scale of 1 on entering Play, and
        // Destroy undoes the slower slide animation.
        Time.timeScale = 0.4f;
        mPlayer.mAnimation["slide"].speed = 0.7f;

        GameManager.Instance.mMatEffect.StopAutoCurve();
        GameManager.Instance.mMatEffect.mEffectCurve.Start(new Vector4(0, 0, 0, 0), 1);

        mPlayer.mIsInFallGame = true;
    }

    public override bool CanBattleBoss()
    {
        return false;
    }

    public override void Destroy()
    {
        // Groups still alive have their children returned to the pool. The helper objects may
        // already have been destroyed at the End transition, and the null checks below then skip
        // them.
        for (int i = 0; i < mFallCubeList.Count; ++i)
        {
            if (mFallCubeList[i] != null)
            {
                DestroyCube(mFallCubeList[i]);
            }
        }

        mFallCubeList = null;

        mAllTran = null;


        if (mXiaoJi != null)
        {
            Object.Destroy(mXiaoJi);
        }
        if (mFengXian != null)
        {
            Object.Destroy(mFengXian);
        }

        mPlayer.mAnimation["slide"].speed = 1;
        Object.Destroy(this);
    }

    private void CreateXiaoJi()
    {
        // The helper object is moved along the xiaoji_fall2 path in the player's local space over
        // mGameStartTime, then _CreateXiaoji sets its resting pose.
        mXiaoJi = (GameObject)Object.Instantiate(GameManager.Instance.mXiaoJi);
        mXiaoJi.transform.parent = mPlayer.transform;
        mXiaoJi.transform.localPosition = new Vector3(5f, 10f, 10f);

        Vector3[] path = iTweenPath.GetPath("xiaoji_fall2");

        iTween.MoveTo(mXiaoJi, iTween.Hash("path", path, "easeType", iTween.EaseType.linear, "time", mGameStartTime, "orienttopath", true,
            "isLocal", true, "movetopath", false, "looktime", 0.2f, "OnComplete", "_CreateXiaoji", "onCompleteTarget", this.gameObject));
    }

    /// <summary>
    /// iTween completion callback, found by name on this GameObject.
    /// </summary>
    private void _CreateXiaoji()
    {
        mXiaoJi.transform.localRotation = Quaternion.Euler(33f, 0f, 0f);
        mXiaoJi.transform.localPosition = new Vector3(0f, 1.2f, -0.2f);
    }


    public override Vector3 GetStrafePosition(Vector3 position, ref Quaternion rotation)
    {
        // Tilt is clamped to ±0.2, then biased toward the centre for an outer starting lane: lane
        // -1 gives 0..0.4, lane 1 gives -0.4..0, and lane 0 stays at -0.2..0.2.
        float accelerationX = Input.acceleration.x;

        if (accelerationX > 0.2f)
        {
            accelerationX = 0.2f;
        }
        else if (accelerationX < -0.2f)
        {
            accelerationX = -0.2f;
        }

        if (mStartLane == -1)
        {
            accelerationX += 0.2f;
        }
        else if (mStartLane == 1)
        {
            accelerationX -= 0.2f;
        }

        // The target offset is the rotated mWidth × tilt × 5; for example, tilt 0.1 gives 3 × 0.1
        // × 5 = 1.5 units. The lerp closes 5 × fixedDeltaTime of the remaining gap per call, which
        // is 0.1 at a 0.02 step.
        mGravityPos = Vector3.Lerp(mGravityPos, rotation * mWidth * accelerationX * 5, Time.fixedDeltaTime * 5);

        return position + mGravityPos;
    }

    public override void UpdateAirHeight(ref float height)
    {
        if (mPlayer.isPause || mIsPause)
        {
            return;
        }

        switch (mState)
        {
            case GameState.Start:
                // mGameStartTime counts down from 1. The player rises 15 units per second while it
                // is above 0.5, sinks at the same rate down to 0, and the height is then left
                // alone until Play.
                mGameStartTime -= Time.fixedDeltaTime;
                if (mGameStartTime > 0.5f)
                {
                    height = mPlayer.mTransform.position.y + Time.fixedDeltaTime * 15;
                }
                else if (mGameStartTime >= 0)
                {
                    height = mPlayer.mTransform.position.y - Time.fixedDeltaTime * 15;
                }
                break;

            case GameState.Play:
                // Constant descent: the same step feeds both distances, and mPercent = total /
                // cliff height, so 50 of 200 gives 0.25.
                height = mPlayer.mTransform.position.y - Time.fixedDeltaTime * mFallSpeed;
                mFallDistance += Time.fixedDeltaTime * mFallSpeed;
                mFallTotalDistance += Time.fixedDeltaTime * mFallSpeed;
                mPercent = mFallTotalDistance / mCliffHeight;
                break;

            default:
                break;
        }
    }

    private void DestroyCube(GameObject Cube)
    {
        // Children are first copied to mAllTran, so enumeration of the transform finishes before
        // any child goes back to the pool; the emptied parent is then destroyed.
        foreach (Transform childTransform in Cube.transform)
        {
            mAllTran.Add(childTransform);
        }

        for (int i = 0; i < mAllTran.Count; ++i)
        {
            mRegionManager.MapObjPool.Despawn(mAllTran[i].gameObject);
        }

        mAllTran.Clear();
        Object.Destroy(Cube);
    }

    public void CreateFallCube()
    {
        // Builds six groups, stacked downward from mNextCubePos. Each is an empty parent named
        // after its length, with children spawned from the pool at template offsets.
        for (int i = 0; i < 6; i++)
        {
            int num = Random.Range(0, mFallCubeNum);
            GameObject mCube = new GameObject();
            List<FallCubeObj> mCubeObjs = mRegionManager.mFallCubeData[num].mCubeObjs;
            float length = mRegionManager.mFallCubeData[num].mCubeLength;
            mCube.transform.localScale = mRegionManager.mFallCubeData[num].mScale;
            mCube.transform.position = mNextCubePos;
            mCube.transform.rotation = mPlayer.mTransform.rotation;
            for (int j = 0; j < mCubeObjs.Count; ++j)
            {
                GameObject go = mRegionManager.MapObjPool.Spawn(mCubeObjs[j].mName);
                go.transform.parent = mCube.transform;
                go.transform.localPosition = mCubeObjs[j].mPosition;
                go.transform.localRotation = mCubeObjs[j].mRotation;
                go.transform.localScale = mCubeObjs[j].mScale;
            }
            mNextCubePos -= new Vector3(0, length, 0);
            mCube.name = length.ToString();
            mFallCubeList.Add(mCube);
        }

        // The top group is recycled after falling its length plus the 30-unit gap above it; a
        // length of 20 means 50 units, or 5 s at speed 10.
        mLastCubeLength = float.Parse(mFallCubeList[0].name) + mFirstCubeDistance;

        mFengXian = (GameObject)Object.Instantiate(GameManager.Instance.mFengXianFall);
        mFengXian.transform.parent = mPlayer.GetBossField().transform;
        // Hazard placed under the boss field, offset by the player's lane along the rotated lane
        // width.
        mFengXian.transform.localPosition = new Vector3(-2.5f, 100f, 36.4f) - mPlayer.GetCurLane() * (mPlayer.mTransform.rotation * mWidth);
        mFengXian.transform.localRotation = Quaternion.Euler(90, 0, 0);
    }

    public void AddFallCube()
    {
        // No new groups are added within mStopAddDistance (60) of the cliff bottom; the early
        // return leaves mLastCubeLength at its previous value.
        if (mCliffHeight - mFallTotalDistance <= mStopAddDistance)
        {
            return;
        }

        int num = Random.Range(0, mFallCubeNum);

        GameObject mCube = new GameObject();
        List<FallCubeObj> mCubeObjs = mRegionManager.mFallCubeData[num].mCubeObjs;
        float length = mRegionManager.mFallCubeData[num].mCubeLength;
        mCube.transform.localScale = mRegionManager.mFallCubeData[num].mScale;
        mCube.transform.position = mNextCubePos;
        mCube.transform.rotation = mPlayer.mTransform.rotation;
        for (int i = 0; i < mCubeObjs.Count; ++i)
        {
            GameObject go = mRegionManager.MapObjPool.Spawn(mCubeObjs[i].mName);
            go.transform.parent = mCube.transform;
            go.transform.localPosition = mCubeObjs[i].mPosition;
            go.transform.localRotation = mCubeObjs[i].mRotation;
            go.transform.localScale = mCubeObjs[i].mScale;
        }
        mNextCubePos -= new Vector3(0, length, 0);
        mCube.name = length.ToString();
        mFallCubeList.Add(mCube);

        // Later recycles use only the new top group's length, because the gap above it has already
        // been fallen.
        mLastCubeLength = float.Parse(mFallCubeList[0].name);
    }

    public override void UpdateLogic()
    {
        if (mPlayer.isPause || mIsPause)
        {
            return;
        }

        switch (mState)
        {
            case GameState.Start:
                break;

            case GameState.Play:
                // mFallDistance restarts at 0 on each recycle, so any overshoot past the threshold
                // is dropped.
                if (mFallCubeList != null && mFallDistance >= mLastCubeLength)
                {
                    DestroyCube(mFallCubeList[0]);
                    mFallCubeList.RemoveAt(0);
                    mFallDistance = 0;
                    AddFallCube();
                }

                // Landing trigger: the remaining cliff height is within mEndDistance.
                if (mCliffHeight - mFallTotalDistance <= mEndDistance)
                {
                    Object.Destroy(mXiaoJi);
                    Object.Destroy(mFengXian);

                    mState = GameState.End;

                    mPlayer.mAnimation.Play("slide");
                    Vector3 curPos = mPlayer.mTransform.position;
                    Vector3 nextPos = mRegionManager.GetRegion(2).GetPosition(0.05f);
                    // Arc for the landing: the midpoint between the current position and a point
                    // 5% along region 2, lifted 5 units above the current height.
                    Vector3 mid = curPos + ((nextPos - curPos) * 0.5f);
                    mid.y = curPos.y + 5;
                    Vector3[] path = new Vector3[3];
                    path[0] = curPos;
                    path[1] = mid;
                    path[2] = nextPos;

                    // The player's own movement is suspended and its path distance pinned to the
                    // cliff end while iTween moves it.
                    mPlayer.mNotNeedMove = true;
                    mPlayer.mDistanceOnPath = mCliffPathLength;
                    mPercent = 0;
                    // mPercent climbs by 0.05 / 2 = 0.025 per second, so it reaches the same 5% of
                    // region 2 that the iTween arc targets when mEndTime runs out.
                    mEndSpeed = 0.05f / mEndTime;

                    mNextPathLength = mRegionManager.GetRegion(2).GetPathPoint().GetLength();
                    iTween.MoveTo(mPlayer.gameObject, iTween.Hash("path", path, "time", mEndTime, "easeType", iTween.EaseType.easeInQuad));
                }
                break;

            case GameState.End:
                if (mEndTime > 0)
                {
                    mPercent += mEndSpeed * Time.deltaTime;
                    mEndTime -= Time.deltaTime;
                }
                else
                {
                    // Landing is done: movement, air height at the landed y, UI, camera parent and
                    // material curve are restored, then the minigame ends.
                    mPlayer.mNotNeedMove = false;
                    mPlayer.SetAirHeight(mPlayer.mTransform.position.y);
                    UIManager.Instance.mGameMainScript.ShowBuyItems();
                    UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive(true);
                    mCamera.transform.parent = mPlayer.mArale;
                    GameManager.Instance.mMatEffect.StartAutoCurve();

                    mPlayer.mIsInFallGame = false;
                    GameManager.Instance.DestroyMiniGame();
                }
                break;

            default:
                break;
        }
    }

    public override void UpdateCamera()
    {
        if (mPlayer.isPause || mIsPause)
        {
            return;
        }

        switch (mState)
        {
            case GameState.Start:
                break;

            case GameState.Play:
                // An mReadyTime above 10 means the overhead view has settled, so nothing more runs
                // here.
                if (mReadyTime < 10)
                {
                    if (mReadyTime > 0)
                    {
                        mReadyTime -= Time.deltaTime;
                        // Eases toward a view from 7.5 units above, looking straight down, closing
                        // 2 × deltaTime of the gap per frame.
                        mCamera.mTransform.localPosition = Vector3.Lerp(mCamera.mTransform.localPosition, new Vector3(0, 7.5f, 1), Time.deltaTime * 2);
                        mCamera.mTransform.localRotation = Quaternion.Lerp(mCamera.mTransform.localRotation, Quaternion.Euler(90, 0, 0), Time.deltaTime * 2);
                    }
                    else
                    {
                        mCamera.mTransform.localPosition = new Vector3(0, 7.5f, 1);
                        mCamera.mTransform.localRotation = Quaternion.Euler(90, 0, 0);
                        // Sentinel above 10, so the snap runs once.
                        mReadyTime = 11;
                    }
                }
                break;

            case GameState.End:
                // In the first second of the landing (mEndTime from 2 to 1), the camera swings out
                // to the side while tracking the player; after that it eases behind and above.
                if (mEndTime > 1)
                {
                    mCamera.mTransform.localPosition = Vector3.Lerp(mCamera.mTransform.localPosition, new Vector3(10, 0, 0), Time.deltaTime * 2);
                    mCamera.mTransform.rotation = Quaternion.Lerp(mCamera.mTransform.rotation, Quaternion.LookRotation(mPlayer.mTransform.position - mCamera.transform.position), Time.deltaTime * 10);
                }
                else
                {
                    mCamera.mTransform.localPosition = Vector3.Lerp(mCamera.mTransform.localPosition, new Vector3(0, 4, -8), Time.deltaTime * 2);
                    mCamera.mTransform.rotation = Quaternion.LookRotation(mPlayer.mTransform.position - mCamera.transform.position);
                }
                break;

            default:
                break;
        }
    }

    public override void UpdateCollide(GameObject obj)
    {
        // Hitting an obstacle shakes the player, returns the hit object to the pool and costs 1
        // health.
        iTween.ShakeRotation(mPlayer.gameObject, iTween.Hash("amount", new Vector3(10, 10, 10), "time", 0.2f));
        mRegionManager.MapObjPool.Despawn(obj.gameObject);
        mPlayer.SubHealth(1, "fall_cube");
    }

    public override float ForwardObject(float distance, ref Vector3 position, ref Quaternion rotation, ref Vector3 updir)
    {
        switch (mState)
        {
            case GameState.Start:
                // Until the player's distance reads below 10, the player moves forward by
                // mJumpForwardSpeed per fixed step. On that call Play begins: the cliff size is
                // read, groups are built 30 units below with a sideways offset of -2 × lane × lane
                // width, and position switches to mPercent of the cliff path.
                if (mPlayer.GetDistance() < 10)
                {
                    Time.timeScale = 1;
                    mCliffHeight = mRegionManager.GetRegion(1).GetPathPoint().fHeight;
                    mCliffPathLength = mRegionManager.GetRegion(1).GetPathPoint().GetLength();
                    mNextCubePos = mPlayer.transform.position + mPlayer.mTransform.rotation * new Vector3(-2 * mPlayer.GetCurLane() * mPlayer.GetLaneWidth(), -mFirstCubeDistance, 0);
                    CreateFallCube();
                    mState = GameState.Play;
                    mPlayer.mAnimation.CrossFade("rush", 0.1f);
                    return RegionManager.Instance.ForwardObject(mPercent * mCliffPathLength, ref position, ref rotation, ref updir);
                }
                else
                {
                    return RegionManager.Instance.ForwardObject(mPlayer.GetDistance() + Time.fixedDeltaTime * mJumpForwardSpeed, ref position, ref rotation, ref updir);
                }

            case GameState.Play:
                // Progress along the cliff path follows the fallen fraction.
                return RegionManager.Instance.ForwardObject(mPercent * mCliffPathLength, ref position, ref rotation, ref updir);

            case GameState.End:
                // The first End call places the player 1 unit past the cliff path; later calls
                // follow mPercent along region 2.
                if (!mAreadyChangeMap)
                {
                    mAreadyChangeMap = true;
                    return RegionManager.Instance.ForwardObject(mCliffPathLength + 1f, ref position, ref rotation, ref updir);
                }
                return RegionManager.Instance.ForwardObject(mPercent * mNextPathLength, ref position, ref rotation, ref updir);

            default:
                return RegionManager.Instance.ForwardObject(mPercent * mNextPathLength, ref position, ref rotation, ref updir);
        }
    }
}
