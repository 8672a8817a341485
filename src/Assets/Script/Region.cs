/*
 * Places a path-based level region in the world, joined end to end with the previous region, and
 * shows its obstacles and scenery as a distance window moves along the path. It works in one of
 * two modes. When Init receives a RegionData, objects are created from that data as the window
 * reaches them and are tracked in mObjs and mSceneObjs. Otherwise InitCalculate collects the
 * obstacles already placed in the hierarchy into a sorted array, and ShowObstacle switches them on
 * and off. Both modes keep a forward-moving cursor, mStartIdx, and both return how far the window
 * has run past the end of this region's path.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class Region : MonoBehaviour
{
    Transform mTransform;
    public wlPathPoint mPathPoint;
    /// <summary>
    /// Rotation-only matrix kept in step with mTransform.rotation. It turns path-local vectors into
    /// world directions, so it must be rebuilt whenever the rotation changes.
    /// </summary>
    Matrix4x4 mMat;

    /// <summary>
    /// Prebuilt obstacles, used only when there is no RegionData. Removed entries are set to null
    /// rather than taken out, so the array length and the indices held by mStartIdx stay the same.
    /// </summary>
    public wlPathMark[] mObstacles;
    /// <summary>
    /// Objects created from RegionData. ShowObstacle drops destroyed (null) entries as it goes.
    /// </summary>
    public BetterList<wlPathMark> mObjs;
    public BetterList<wlPathMark> mSceneObjs;


    /// <summary>
    /// Parallel to mToLinkObj: entry j holds the internal ids that the moving object at
    /// mToLinkObj[j] still waits to be linked to.
    /// </summary>
    public BetterList<int[]> mToLinkLinklist;
    public BetterList<wlPathMovObj> mToLinkObj;
    public GameObject mWlPool;
    RegionData mRegionData;

    Vector3 mEuler = new Vector3(0, 180, 0);

    public GameObject mObstacle;
    GameObject mScene;

    /// <summary>
    /// Cursor of the next candidate, in RegionData.mObjs or in mObstacles depending on the mode. It
    /// only moves forward, so each data object is created at most once.
    /// </summary>
    int mStartIdx;
    int mEndIdx;

    /// <summary>
    /// Same forward cursor as mStartIdx, but for RegionData.mSceneObjs.
    /// </summary>
    int mSceneStartIdx;
    int mSceneEndIdx;

    public GameObject mStartPoint;
    public GameObject mStartCamera;
    public float mStartPercent;	

    bool mIsBossRegion;

    public List<GameObject> mObstacleLayer = new List<GameObject>();

    /// <summary>
    /// Undoes ToTransparent on every tracked object that has a MatTrans in its children. Only
    /// applies in RegionData mode.
    /// </summary>
    public void RecoverTransparent()
    {
        if (mRegionData != null)
        {
            for (int i = mObjs.size - 1; i >= 0; i--)
            {


                if (mObjs[i] == null)
                {
                    continue;
                }

                MatTrans mt = mObjs[i].GetComponentInChildren<MatTrans>();
                if (mt)
                {
                    mt.ToOrigin();
                }
            }
        }
    }

    /// <summary>
    /// Stops tracking the first entry whose GameObject is o, and returns whether one was found. The
    /// object itself is not destroyed or hidden.
    /// </summary>
    public bool RemoveObstacle(GameObject o)
    {
        if (mRegionData != null)
        {
            for (int i = 0; i < mObjs.size; i++)
            {
                if (mObjs[i] != null && mObjs[i].gameObject == o)
                {
                    mObjs.RemoveAt(i);
                    return true;
                }
            }
        }
        else
        {
            for (int i = 0; i < mObstacles.Length; i++)
            {
                if (mObstacles[i] != null && mObstacles[i].gameObject == o)
                {
                    // The slot is nulled rather than removed, because the legacy scan in
                    // ShowObstacle skips nulls and depends on stable indices.
                    mObstacles[i] = null;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Hands every created object back to the map pool and then empties the list. Whether this runs
    /// depends on the global USE_REGION_DATA flag, not on this region's mode.
    /// </summary>
    public void ClearObstacle()
    {
        if (RegionManager.Instance.USE_REGION_DATA)
        {
            for (int i = 0; i < mObjs.size; i++)
            {
                RegionManager.Instance.MapObjPool.Despawn(mObjs[i].gameObject);
            }
            mObjs.Clear();
        }
    }

    public bool isBossRegion
    {
        get { return mIsBossRegion; }
        set { mIsBossRegion = value; }
    }
    /// <summary>
    /// Only empties the tracking lists. The objects they referred to stay in the scene.
    /// </summary>
    public void Clear()
    {
        mObjs.Clear();
        mSceneObjs.Clear();
    }

    public void AddObstacle(GameObject o)
    {
        o.transform.parent = mScene.transform;
    }
    /// <summary>
    /// Prepares the region for use. The lists are created only if missing, so calling Init again
    /// reuses them. A non-null rd switches on data mode and looks up the container children by
    /// name.
    /// </summary>
    public void Init(RegionData rd)
    {
        if (mToLinkObj == null)
            mToLinkObj = new BetterList<wlPathMovObj>();
        if (mToLinkLinklist == null)
            mToLinkLinklist = new BetterList<int[]>();

        if (mObjs == null)
            mObjs = new BetterList<wlPathMark>();

        if (mSceneObjs == null)
            mSceneObjs = new BetterList<wlPathMark>();
        if (rd != null)
        {
            mObjs.Clear();
            mRegionData = rd;
            mObstacle = null;
            mScene = null;
            // Looks at direct children only. A child whose name contains "obstacle" becomes the
            // obstacle container, and a later match overwrites an earlier one.
            foreach (Transform obj in transform)
            {
                if (obj.name.Contains("obstacle"))
                {
                    mObstacle = obj.gameObject;
                }

                if (obj.name.Contains("scene"))
                {
                    mScene = obj.gameObject;
                }
                else if (obj.name.Contains("wlpool"))
                {
                    mWlPool = obj.gameObject;
                }

                wlPathPoint pp = obj.gameObject.GetComponent<wlPathPoint>();
                if (pp != null)
                {
                    mPathPoint = pp;
                }
            }
        }

        mStartIdx = 0;
        mEndIdx = 0;

        mSceneStartIdx = 0;
        mSceneEndIdx = 0;

        mTransform = transform;
        mMat = new Matrix4x4();

        // Turns the region about the vertical axis by the path's TOP connect angle, then rebuilds
        // mMat so GetPosition uses the same rotation.
        mTransform.rotation = Quaternion.AngleAxis(mPathPoint.GetConnectAngle(wlPathPoint.EN_PATHDIR.TOP), Vector3.up);
        mMat.SetTRS(Vector3.zero, mTransform.rotation, Vector3.one);
    }

    /// <summary>
    /// Prepares a hand-built region for legacy mode. It resets the region's position, picks the
    /// first path point flagged as the region path, rebuilds path marks, and fills mObstacles with
    /// every obstacle hidden.
    /// </summary>
    public void InitCalculate()
    {
        transform.position = Vector3.zero;
        mObjs = new BetterList<wlPathMark>();
        mSceneObjs = new BetterList<wlPathMark>();
        mObstacleLayer = new List<GameObject>();

        mStartPercent = 0;

        wlPathPoint[] wps = GetComponentsInChildren<wlPathPoint>(true);

        for (int i = 0; i < wps.Length; i++)
        {
            if (wps[i].isRegionPath)
            {
                mPathPoint = wps[i];
                break;
            }
        }
        // Children whose names contain "Plane" or "water" are skipped. For any other non-obstacle
        // child, each grandchild gets a fresh wlPathMark.
        foreach (Transform t in transform)
        {
            if (t.name.Contains("obstacle"))
            {
                mObstacleLayer.Add(t.gameObject);
            }
            else if (t.name.Contains("Plane") || t.name.Contains("water"))
            {
                continue;
            }
            else
            {
                foreach (Transform _t in t)
                {
                    wlPathMark mp = _t.gameObject.GetComponent<wlPathMark>();
                    if (mp != null && mp.GetType() != typeof(wlPathMovObj))
                    {
                        // DestroyImmediate removes the component at once, so the GetComponent and
                        // AddComponent calls that follow in the same frame no longer see it. A
                        // wlPathMovObj is kept.
                        DestroyImmediate(mp);
                    }
                    _t.gameObject.AddComponent<wlPathMark>();
                }
            }
        }

        List<Powerup> powerups = new List<Powerup>();

        int markCount = 0;
        for (int i = 0; i < mObstacleLayer.Count; i++)
        {
            Powerup[] cups;
            cups = mObstacleLayer[i].GetComponentsInChildren<Powerup>(true);
            for (int j = 0; j < cups.Length; j++)
            {
                powerups.Add(cups[j]);
            }

            // Counts the direct children of every obstacle layer. This is exactly the number of
            // objects the next loop visits, so the array fits it exactly.
            markCount += mObstacleLayer[i].transform.childCount;
        }

        mObstacles = new wlPathMark[markCount];
        int mIdx = 0;
        for (int i = 0; i < mObstacleLayer.Count; i++)
        {

            foreach (Transform t in mObstacleLayer[i].transform)
            {
                wlPathMark mp = t.gameObject.GetComponent<wlPathMark>();
                if (mp != null && mp.GetType() != typeof(wlPathMovObj))
                {
                    DestroyImmediate(mp);
                }

                mObstacles[mIdx] = t.gameObject.GetComponent<wlPathMark>();

                // Untagged obstacles are given the "ob" tag. Objects that already have a tag keep
                // it.
                if (t.gameObject.tag == "Untagged")
                {
                    t.gameObject.tag = "ob";
                }

                if (mObstacles[mIdx] == null)
                {
                    mObstacles[mIdx] = t.gameObject.AddComponent<wlPathMark>();
                }

                mIdx++;
            }
        }


        if (mPathPoint == null)
        {
            Debug.LogError(gameObject.name + " not has pathpoint");
        }
        else
        {
            mPathPoint.SetCPValues(true);
        }


        // Every obstacle starts hidden. ShowObstacle later turns on only those inside the current
        // window.
        for (int i = 0; i < mObstacles.Length; i++)
        {
            mObstacles[i].gameObject.SetActive(false);
        }
        // Sorted with wlPathMark's own comparison. The legacy scan in ShowObstacle stops at the
        // first mark at or past end, so its result depends on this order.
        Array.Sort(mObstacles);

        mStartPoint = wlUtil.Find(gameObject, "StartPoint");
        // The StartPoint marker is only a reference: it is hidden, and its path percent becomes
        // the start percent.
        if (mStartPoint)
        {
            mStartPoint.SetActive(false);
            mStartPercent = mStartPoint.GetComponent<wlPathMark>().fPercent;
        }

        mStartCamera = wlUtil.Find(gameObject, "StartCamera");
        if (mStartCamera)
        {
            mStartCamera.SetActive(false);
        }
    }

    /// <summary>
    /// Obstacles are kept hidden in boss regions, or whenever the global obstacle display is
    /// switched off.
    /// </summary>
    public bool NeedHideObstacle()
    {

        return isBossRegion || !RegionManager.Instance.mIsShowObstacle;
    }

    /// <summary>
    /// Creates the scene objects whose path distance lies within [start, end] and places them
    /// relative to this region. It returns the overshoot described below, or 0 when a static scene
    /// is in use or there is no RegionData.
    /// </summary>
    public float ShowScene(float start, float end)
    {
        if (RegionManager.Instance.USE_STATIC_SCENE)
        {
            return 0;
        }

        if (mRegionData == null)
        {
            return 0;
        }

        if (mSceneStartIdx < mRegionData.mSceneObjs.Count)
        {
            for (int i = mSceneStartIdx; i < mRegionData.mSceneObjs.Count; i++)
            {
                RegionObj info = mRegionData.mSceneObjs[i];
                if (info.pathDistance >= start && info.pathDistance <= end)
                {
                    GameObject go = info.CreateSceneObj();
                    if (go != null)
                    {
                        go.transform.parent = mScene.transform;

                        go.transform.position = mTransform.position + mTransform.rotation * info.position;
                        go.transform.rotation = mTransform.rotation * info.rotation;
                        mSceneObjs.Add(go.GetComponent<wlPathMark>());
                    }

                    // Moves the cursor past each object created here. Entries below start leave
                    // the cursor where it is, and they are skipped again on later calls.
                    mSceneStartIdx = i + 1;
                }
                else if (mRegionData.mSceneObjs[i].pathDistance > end)
                {
                    mSceneStartIdx = i;
                    break;
                }
            }
        }
        // Overshoot into the next region. For example, with a path length of 100 and end = 130
        // this returns 30, and 0 whenever end is within the path.
        if (end > mPathPoint.GetLength())
        {
            return end - mPathPoint.GetLength();
        }
        return 0;
    }

    /// <summary>
    /// Tracks an object created elsewhere, but only in data mode. In legacy mode the call does
    /// nothing.
    /// </summary>
    public void AddObstacle(wlPathMark o)
    {
        if (mRegionData != null)
        {
            mObjs.Add(o);
        }
    }
    /// <summary>
    /// Updates obstacles for the window [start, end]. First, objects just ahead of the player are
    /// made transparent; then newly reached obstacles are shown or created. The return value is the
    /// distance by which end passes this region's path length.
    /// </summary>
    public float ShowObstacle(float start, float end, bool playerOn)
    {
        float pd = Player.Instance.GetDistance();
        float s = 0;
        float toLength = RegionManager.Instance.GetTransparentDistance();

        bool isLowQ = GameManager.Instance.IsLowQuality;

        if (mRegionData != null)
        {
            // Walks backward so that RemoveAt on a destroyed entry does not skip the entry after
            // it.
            for (int i = mObjs.size - 1; i >= 0; i--)
            {


                if (mObjs[i] == null)
                {
                    mObjs.RemoveAt(i);
                    continue;
                }

                // s is how far the object, including its transparency offset, lies ahead of the
                // player. For example, with toLength = 30, objects between 10 and 30 units ahead
                // turn transparent, but only when quality is not low and the player is on this
                // region.
                s = mObjs[i].fPathDistance + mObjs[i].fTransOffset - pd;

                if (!isLowQ && playerOn && s < toLength && s > toLength - 20)
                {
                    MatTrans mt = mObjs[i].GetComponentInChildren<MatTrans>();
                    if (mt)
                    {
                        mt.ToTransparent();

                    }
                }
            }

            if (mStartIdx < mRegionData.mObjs.Count)
            {

                // The pending link lists are cleared on every call, so links are only resolved
                // between objects created in the same call.
                mToLinkObj.Clear();
                mToLinkLinklist.Clear();
                for (int i = mStartIdx; i < mRegionData.mObjs.Count; i++)
                {
                    RegionObj info = mRegionData.mObjs[i];
                    if (info.pathDistance >= start)
                    {
                        // While some created object still waits for links, objects beyond end are
                        // also created. This lets link targets come into existence together with
                        // the object that needs them.
                        if (info.pathDistance <= end || mToLinkObj.size > 0)
                        {
                            if (info.CanUse() && !NeedHideObstacle())
                            {
                                GameObject go = info.Create();
                                if (go != null)
                                {
                                    go.transform.parent = mObstacle.transform;
                                    go.transform.position = mTransform.position + mTransform.rotation * info.position;
                                    go.transform.rotation = mTransform.rotation * info.rotation;
                                    if (info.canMove)
                                    {
                                        wlPathMovObj mmove = go.GetComponent<wlPathMovObj>();
                                        mmove.SetRegion(this);
                                        // An object that has links is registered as pending, with
                                        // an empty slot for each id. Objects without links are
                                        // then checked against the pending entries.
                                        if (info.links.Length > 0)
                                        {
                                            mToLinkLinklist.Add(info.links);
                                            mToLinkObj.Add(mmove);
                                            mmove.mTriggerLink = new wlPathMovObj[info.links.Length];
                                        }
                                        else
                                        {
                                            mmove.mTriggerLink = null;
                                            bool bequire = false;
                                            // Checks pending entries from newest to oldest. Each
                                            // slot whose id equals this object's internalid
                                            // receives this object.
                                            for (int j = mToLinkObj.size - 1; j >= 0; j--)
                                            {
                                                bool bfull = true;
                                                for (int k = 0; k < mToLinkLinklist[j].Length; k++)
                                                {
                                                    if (mToLinkLinklist[j][k] == info.internalid)
                                                    {
                                                        mToLinkObj[j].mTriggerLink[k] = mmove;
                                                        bequire = true;
                                                    }

                                                    if (mToLinkObj[j].mTriggerLink[k] == null)
                                                    {
                                                        bfull = false;
                                                    }
                                                }

                                                // An entry with every slot filled is no longer
                                                // pending and is dropped from both parallel lists at
                                                // the same index.
                                                if (bfull)
                                                {
                                                    mToLinkObj.RemoveAt(j);
                                                    mToLinkLinklist.RemoveAt(j);
                                                }

                                                // After the first entry that took this object, the
                                                // search stops, so older entries are not checked for
                                                // the same id.
                                                if (bequire)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // Places the jump's target at the jump's own position plus the
                                    // data offset, turned by the region's rotation.
                                    if (info.classType == RegionObj.ClassType.LANDJUMP)
                                    {
                                        LandJump j = go.GetComponentInChildren<LandJump>();
                                        j.mTarget.transform.position = j.transform.position + mTransform.rotation * info.offset;
                                    }
                                    mObjs.Add(go.GetComponent<wlPathMark>());
                                }
                            }
                            // The cursor moves past this entry even when it was not created,
                            // whether because it could not be used, obstacles are hidden, or
                            // Create returned null.
                            mStartIdx = i + 1;
                            continue;
                        }
                    }

                    // The first entry past end, when nothing is pending, becomes the cursor for
                    // the next call. Entries below start are passed over without moving the
                    // cursor.
                    if (mRegionData.mObjs[i].pathDistance > end)
                    {
                        mStartIdx = i;
                        break;
                    }
                }
            }

            if (end > mPathPoint.GetLength())
            {
                return end - mPathPoint.GetLength();
            }
            return 0;
        }

        // Legacy mode uses the same transparency rule as above, applied to the prebuilt obstacles.
        for (int i = mObstacles.Length - 1; i >= 0; i--)
        {
            if (mObstacles[i] == null)
            {
                continue;
            }

            s = mObstacles[i].fPathDistance + mObstacles[i].fTransOffset - pd;

            if (!isLowQ && playerOn && s < toLength && s > toLength - 20)
            {
                MatTrans mt = mObstacles[i].GetComponentInChildren<MatTrans>();
                if (mt)
                {
                    mt.ToTransparent();

                }
            }
        }

        bool bfirst = true;
        for (int i = mStartIdx; i < mObstacles.Length; i++)
        {
            if (mObstacles[i] == null)
            {
                continue;
            }
            // Marks the window has already passed are switched off.
            if (mObstacles[i].fPathDistance < start)
            {
                mObstacles[i].gameObject.SetActive(false);
            }
            else if (mObstacles[i].fPathDistance < end)
            {
                // The cursor jumps to the first mark in the window. Marks before it are not
                // scanned again on later calls.
                if (bfirst)
                {
                    bfirst = false;
                    mStartIdx = i;
                }

                Powerup[] powerups;
                powerups = mObstacles[i].gameObject.GetComponentsInChildren<Powerup>(true);
                // An obstacle whose first Powerup reports it cannot be used is left as it is.
                if (powerups.Length > 0 && !powerups[0].CanUse())
                {
                    continue;
                }

                if (!NeedHideObstacle())
                    mObstacles[i].gameObject.SetActive(true);
            }
            else
            {
                // Stops at the first mark at or past end and returns 0 directly, skipping the
                // overshoot calculation below.
                mEndIdx = i;
                return 0;
            }
        }

        if (end > mPathPoint.GetLength())
        {
            return end - mPathPoint.GetLength();
        }
        return 0;
    }


    void Awake()
    {
    }

    public void CheckPowerUpUsable()
    {
    }
    /// <summary>
    /// In data mode, the stored start position is local to the region and is turned and offset into
    /// world space. Otherwise the StartPoint object is used. When neither exists, the start of the
    /// path is used.
    /// </summary>
    public Vector3 GetStartPoint()
    {
        if (mRegionData != null)
        {
            if (!mRegionData.mHasStartPoint)
            {
                return GetPosition(0f);
            }
            return mTransform.position + mTransform.rotation * mRegionData.mStartRolePosition;
        }

        if (mStartPoint)
        {
            return mStartPoint.transform.position;
        }
        return GetPosition(0f);
    }

    public Quaternion GetStartGameRotation()
    {
        return GetRotation(GetStartPercent());
    }
    public Quaternion GetStartRotation()
    {
        if (mRegionData != null)
        {
            if (!mRegionData.mHasStartPoint)
            {
                return GetRotation(0f);
            }
            return mTransform.rotation * mRegionData.mStartRoleRotation;
        }

        if (mStartPoint)
        {
            return mStartPoint.transform.rotation;
        }
        return GetRotation(0f);
    }

    public bool HasStartCamera()
    {
        if (mRegionData != null)
        {
            return mRegionData.mHasStartCamera;
        }
        return mStartCamera != null;
    }

    public Vector3 GetStartCameraPosition()
    {
        if (mRegionData != null)
        {
            return mTransform.position + mTransform.rotation * mRegionData.mStartCameraPosition;
        }

        // Looked up lazily, because InitCalculate may not have run for this region.
        if (mStartCamera == null)
        {
            mStartCamera = wlUtil.Find(gameObject, "StartCamera");
        }

        if (mStartCamera == null)
        {
            return GetStartPosition(0f);
        }
        return mStartCamera.transform.position;
    }

    public Quaternion GetStartCameraRotation()
    {
        if (mRegionData != null)
        {
            return mTransform.rotation * mRegionData.mStartCameraRotation;
        }
        if (mStartCamera == null)
        {
            mStartCamera = wlUtil.Find(gameObject, "StartCamera");
        }

        if (mStartCamera == null)
        {
            return GetStartRotation();
        }
        return mStartCamera.transform.rotation;
    }

    /// <summary>
    /// Gives every wlPathMovObj under the region, including inactive ones, a reference back to this
    /// region.
    /// </summary>
    void Start()
    {
        wlPathMovObj[] movs;
        movs = GetComponentsInChildren<wlPathMovObj>(true);
        for (int i = 0; i < movs.Length; i++)
        {
            movs[i].SetRegion(this);
        }
    }

    public bool HasStartPoint()
    {
        if (mRegionData != null)
        {
            return mRegionData.mHasStartPoint;
        }
        return mStartPoint != null;
    }

    /// <summary>
    /// In legacy mode the cached percent is read again from the StartPoint's mark on every call, so
    /// it follows any change to that mark.
    /// </summary>
    public float GetStartPercent()
    {
        if (mRegionData != null)
        {
            if (!mRegionData.mHasStartPoint)
            {
                return 0;
            }
            return mRegionData.mStartPercent;
        }

        if (mStartPoint != null && mStartPoint.GetComponent<wlPathMark>() != null)
        {
            mStartPercent = mStartPoint.GetComponent<wlPathMark>().fPercent;
        }

        return mStartPercent;
    }
    public void RegisteRotate(Transform t)
    {
    }
    public void UnRegisteRotate(Transform t)
    {
    }
    void Update()
    {}

    /// <summary>
    /// Data mode hides the single obstacle container, while legacy mode hides each obstacle layer.
    /// ShowObstacle() below reverses this the same way.
    /// </summary>
    public void HideObstacle()
    {
        if (mRegionData != null)
        {
            mObstacle.SetActive(false);
        }
        else
        {
            for (int i = 0; i < mObstacleLayer.Count; i++)
            {
                mObstacleLayer[i].SetActive(false);
            }
        }
    }
    public void ShowObstacle()
    {
        if (mRegionData != null)
        {
            mObstacle.SetActive(true);
        }
        else
        {
            for (int i = 0; i < mObstacleLayer.Count; i++)
            {
                mObstacleLayer[i].SetActive(true);
            }
        }
    }

    public wlPathPoint GetPathPoint()
    {
        return mPathPoint;
    }
    /// <summary>
    /// Turns the path point's local position by mMat and adds the region's world position.
    /// </summary>
    public Vector3 GetPosition(float percent)
    {
        return GetPosition() + mMat.MultiplyVector(mPathPoint.GetPosition(percent));
    }
    public void GetPositionRotation(float percent, ref Vector3 postion, ref Quaternion rotation)
    {
        mPathPoint.GetPositionRotation(percent, ref postion, ref rotation);
        postion = mTransform.position + mMat.MultiplyVector(postion);
        rotation = mTransform.rotation * rotation;
    }
    public Quaternion GetRotation(float percent)
    {
        return mTransform.rotation * mPathPoint.GetRotation(percent);
    }

    public Vector3 GetUpDir(float percent)
    {
        return mPathPoint.GetUpDir(percent);
    }

    public Vector3 GetStartPosition(float percent)
    {
        return mPathPoint.GetUpDir(percent);
    }
    public Vector3 GetEndPosition()
    {
        return GetPosition() + mMat.MultiplyVector(mPathPoint.GetEndPosition());
    }
    public Vector3 GetPosition()
    {
        return mTransform.position;
    }
    /// <summary>
    /// Joins this region to the end of region. Its rotation is reset, its path start is moved onto
    /// the previous end v, and then the region is swung about v so the joint stays fixed.
    /// </summary>
    public void ConnectTo(Region region)
    {
        Vector3 v = region.GetEndPosition();
        // With the rotation still at identity, position plus the local start offset lands exactly
        // on v. For example, v = (10,0,50) and start offset (0,0,2) give a position of (10,0,48).
        mTransform.position = v - mPathPoint.GetStartPosition();

        mTransform.rotation = Quaternion.Euler(0, 0, 0);

        // RotateAround turns the region about v, changing both position and rotation. The yaw
        // comes from the previous region's rotation combined with the connection rotation between
        // the two paths.
        mTransform.RotateAround(v, Vector3.up, (region.transform.rotation * mPathPoint.GetConnectRotation(region.GetPathPoint())).eulerAngles.y);

        // mMat is rebuilt after the rotation changes, otherwise GetPosition and GetEndPosition
        // would use the old orientation.
        mMat.SetTRS(Vector3.zero, mTransform.rotation, Vector3.one);

        // Static batching runs only after the final placement, because batched scene geometry
        // should not be moved afterwards.
        if (RegionManager.Instance.USE_STATIC_SCENE)
        {
            StaticBatchingUtility.Combine(mScene);
        }

    }
}
