/*
 * Runs a tap-to-flap mini game along the player's current track through the overridden MiniGame
 * hooks. A shared step counter, mFFlag, is advanced by UpdateLogic, UpdateCamera, UpdateAirHeight
 * and several coroutines, and it runs an intro: an explosion, a camera snap, a lift with the first
 * coin and missile wave, then a fall. Free play begins at step 10. In play, a tap sets an upward
 * velocity that gravity then pulls down, UpdateAirHeight integrates the height, and the run ends
 * if the height leaves the floor-to-ceiling band or a missile is hit. New coin rows and missiles
 * spawn ahead as the player travels, passed missiles add score, and staying alive past 30 seconds
 * of unpaused time plays a finish effect and earns the win bonus in Destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlappyBird : MiniGame {
    enum GameState {
        Start,
        Play,
        End,
    }
    
    /// <summary>
    /// Bonus added in Destroy only when mWinFlag was set by outlasting mHoldOnTime.
    /// </summary>
    private const int mGameWinScore = 1000;
    /// <summary>
    /// Seconds of unpaused play after the first tap needed to win; UpdateLogic compares it against
    /// TimeSpan.Seconds, so the win triggers once that component reaches 31.
    /// </summary>
    private const int mHoldOnTime = 30;
    /// <summary>
    /// Scale from world offset to UI coordinates used by ObjToCam.
    /// </summary>
    private float mCamRatio = 0.15f;

    private Quaternion mRotationRot;
    private Vector3 mPosition;
    private Vector3 mDir;
    private Vector3 mEuler;
    private Transform mPlayerTrans;

    private float mHeight;
    /// <summary>
    /// Vertical speed in height units per second; a tap sets it to 7 and mRealAcc changes it each
    /// frame in UpdateAirHeight.
    /// </summary>
    private float mVelocity;
    /// <summary>
    /// Points for the next passed missile; it rises by 10 per pass and stops at 100, so passes
    /// score 10, 20, … 100, 100, ….
    /// </summary>
    private int mScorePerMissle;
    
    /// <summary>
    /// Gravity chosen by the _waitFall coroutine (-10 during the intro drop, 0 while the tutorial
    /// hand shows, -30 in play); UpdateInput copies it into mRealAcc every frame.
    /// </summary>
    private float mGravityAcc;
    private const float mUpAccelera = 60f;
    private const float mUpAccDec = 2f;

    /// <summary>
    /// Upper and lower limits for mRelativeHeight once play has started; leaving this band ends the
    /// run.
    /// </summary>
    private const float mCeilHeight = 25f;
    private const float mFloorHeight = 14f;

    /// <summary>
    /// Player distance at the last spawn wave; UpdateLogic spawns again when the player has moved
    /// mDisFront past it.
    /// </summary>
    private float mLastDistance;
    private GameObject mPrevRandCoin;
    #region
    /// <summary>
    /// Spacing in track distance between consecutive coins, and the unit for missile depth offsets.
    /// </summary>
    private float DELTA ;
    /// <summary>
    /// Coins per row; it also sets the sine step of π/(2·(GENGOLDNUM-1)), which is π/12 for 7
    /// coins.
    /// </summary>
    private int GENGOLDNUM;
    private const int mMaxMissleNum = 4;
    private const float mDeltaDistnce = 0.9f;
    private int mInitNum;
    /// <summary>
    /// Distance the player must travel before the next wave: 6 for the first wave in play, then 7.
    /// </summary>
    private float mDisFront;
    /// <summary>
    /// Midline of the constant coin band; the sine row of coins oscillates around it.
    /// </summary>
    private float mMidDotDisY;
    /// <summary>
    /// World positions of every coin spawned, kept so missiles are not placed too close to any of
    /// them.
    /// </summary>
    private List<Vector3> mRandCoinPos;
    /// <summary>
    /// Step (±1) by which the coin band's half-height shrinks or grows each time a row crosses the
    /// midline.
    /// </summary>
    private float mIncrement;
    /// <summary>
    /// Amount added to mInitNum per coin, which moves the row along the sine curve.
    /// </summary>
    private int mIncrementInt;
    /// <summary>
    /// Current coin band (x = bottom, y = top); GenGoldOnPath narrows or widens it within
    /// mGameSceneRangeOfYConst.
    /// </summary>
    private Vector2 mGameSceneRangeOfY;
    /// <summary>
    /// Fixed band set in Init; it limits how far mGameSceneRangeOfY can widen and sets the range
    /// for missile heights.
    /// </summary>
    private Vector2 mGameSceneRangeOfYConst;
    private const double PI = 3.1415926;
    private Vector3 mNewMissilePos;
    private const float mInitDis = 3.3f;
    #endregion
    private const float mScreenWidth = 2.5f;
    private const float mScreenHeight = 12f;
    /// <summary>
    /// Camera offset in the track frame at the player's distance, used by UpdateCamera in both
    /// states.
    /// </summary>
    private Vector3 mPositionRun = new Vector3(10f, 22f, 2.5f);
    private Vector3 mPositionStart = new Vector3(0f, 2f, -5f);

    private Vector3[][] mMisslesPos;

    private float mRealAcc;

    private List<GameObject> mMissiles;
    private List<GameObject> mPassedMissles;

    /// <summary>
    /// Distance travelled since each missile spawned, indexed like mMissiles; GenMissileOnPath
    /// appends to both lists together and UpdateLogic removes from both at the same index.
    /// </summary>
    private List<float> mMiss2RoleDis;
    private Vector3 mPlayerPos;
    private List<Vector2> mCenterPosList;
    private float mDeltaDistance;
    private int[] mScrenCntSum;
    private int[] mScrenMisSum;
    private float mCurSpeed;
    private float mLastRoleDis;
    private int mLevel;
    private int mDeltaTimes;
    private DateTime mInitTime;
    private DateTime mLastPauseTime;
    private TimeSpan mTotalPauseSpan;
    private int mTotalMissles;
    private bool mWinFlag;
    /// <summary>
    /// Step counter shared by the update hooks and coroutines: 0–6 are intro steps, 7 waits for the
    /// first tap, and 10 means free play.
    /// </summary>
    private int mFFlag;
    private bool mIsPause;
    private bool mIsOver;
    private GameObject mPerfect;
    private float mSumTimeRota;
    private Vector3 mPosRota;
    private GameObject mNightSky;
    private GameObject mNightSky2;
    private float mNightSkySpeed;
    private GameObject mPerfectCopy;
    private int mClock;
    private Camera mCam;
    private GameState mState;
    private bool mGasFlag;
    private GameObject mAraleCollider;
    private UnityEngine.Object mEffectCollideBoom;
    private UnityEngine.Object mEffectNightSky;
    private UnityEngine.Object mEffectCoolShow;
    private UnityEngine.Object mEffectMiniMissile;
    private UnityEngine.Object mEffectMissileFlame;
    private UnityEngine.Object mEffectStartBoom;
    private UnityEngine.Object mEffectPerfect;
    private UnityEngine.Object[] mEffect2DFinish;
    private List<DataMissleMatrix.MissleMatrix> mMissleMatrixList;
    
    /// <summary>
    /// Height driven during play; UpdateAirHeight writes it into the host's height each frame.
    /// </summary>
    private float mRelativeHeight;

    public override bool CanBattleBoss() {
        return false;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init() {
        // Init and Destroy log the score so the mini game's effect on it can be compared.
        Debug.Log("score " + Player.Instance.GetCurScore());

        // Remembers whether the power banner was visible so Destroy can restore it after hiding it
        // here.
        mGasFlag = UIManager.Instance.mGameMainScript.mPowerBannerCao.activeSelf;
        UIManager.Instance.mGameMainScript.mPowerBannerCao.SetActive(false);
        #region
        mDisFront = 6f;

        // Integer Random.Range excludes its maximum, so Range(0, 1) always returns 0 and
        // mIncrement starts at -1.
        mIncrement = UnityEngine.Random.Range(0, 1) == 0 ? -1 : 1;
        mIncrementInt = 1;
        mGameSceneRangeOfY = new Vector2();
        mGameSceneRangeOfYConst = new Vector2();

        mRandCoinPos = new List<Vector3>();

        mPrevRandCoin = null;

        mNewMissilePos = Vector3.zero;
        DELTA = 1f;
        GENGOLDNUM = 7;
        #endregion
        mLastDistance = Player.Instance.GetDistance();
        mLastRoleDis = mLastDistance;
        RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), ref mPosition, ref mRotationRot, ref mDir);
        // The band floor is the world y of a point mFloorHeight (14) units along the track's up
        // direction; for a level track at y = 0 the band is 14 to 23 and mMidDotDisY is 18.5.
        mGameSceneRangeOfY.x = (mPosition + mRotationRot * new Vector3(0f, mFloorHeight, 0f)).y;
        mGameSceneRangeOfY.y = mGameSceneRangeOfY.x + 9f;

        // Copies the starting band so the changing band can be checked against its original
        // limits.
        mGameSceneRangeOfYConst.x = mGameSceneRangeOfY.x;
        mGameSceneRangeOfYConst.y = mGameSceneRangeOfY.y;

        mMidDotDisY = (mGameSceneRangeOfYConst.x + mGameSceneRangeOfYConst.y) / 2f;

        Player.Instance.UnEquipAll();

        mState = GameState.Start;
        mMissiles = new List<GameObject>();
        mPassedMissles = new List<GameObject>();
        mMiss2RoleDis = new List<float>();
        mMisslesPos = new Vector3[mMaxMissleNum][];
        for (int i = 0; i < mMaxMissleNum; i++) {
            mMisslesPos[i] = new Vector3[mMaxMissleNum];
            for (int j = 0; j < mMaxMissleNum; j++) {
                mMisslesPos[i][j] = Vector3.zero;
            }
        }
        mLevel = 0;
        mDeltaTimes = 0;
        mRealAcc = 0f;
        mVelocity = 0f;
        mDeltaDistance = 0f;
        mTotalMissles = 0;
        mWinFlag = false;
        mIsPause = false;
        mIsOver = false;
        mCurSpeed = 0f;
        mFFlag = 0;
        mSumTimeRota = 0f;
        mScorePerMissle = 0;
        mEuler = new Vector3();
        mScrenCntSum = new int[mMaxMissleNum];
        mScrenMisSum = new int[mMaxMissleNum];
        mPerfect = null;
        mNightSky = null;
        mNightSky2 = null;
        mNightSkySpeed = 0.01f;
        mPosRota = new Vector3(0f, 0f, 0f);
        mCenterPosList = new List<Vector2>();

        mPlayerTrans = Player.Instance.transform;
        mMissleMatrixList = new List<DataMissleMatrix.MissleMatrix>();
        // Copies the shared matrix list so this instance's list is separate from DataManager's
        // list object.
        mMissleMatrixList.AddRange(DataManager.Instance.mMatrixes.mMissleMatrixList);

        // Captures the player's world position at the moment the mini game starts.
        mPlayerPos = mPlayerTrans.position;

        wlUtil.Find(Player.Instance.gameObject, "shadow").SetActive(false);

        RegionManager.Instance.StartMiniRegion();

        UIManager.Instance.mGameMainScript.HideBuyItems();
        mCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("ui")) as Camera;

        mAraleCollider = GameObject.Find("arale/collider_front");
        // Destroy sets this collider scale back to (1, 2, 1) when the mini game ends.
        mAraleCollider.transform.localScale = Vector3.one;

        mEffectCollideBoom = Resources.Load("minigame/FX Comic Explosion 1 Large BOOM");
        mEffectNightSky = Resources.Load("minigame/NightSky");
        mEffectCoolShow = Resources.Load("minigame/CoolShow");
        mEffectMiniMissile = Resources.Load("minigame/mini_missile");
        mEffectMissileFlame = Resources.Load("minigame/CFX_DoubleFlameA_static");
        mEffectStartBoom = Resources.Load("minigame/SOmobileFX_explosion+text_2");
        mEffectPerfect = Resources.Load("minigame/perfect");
        
        // Loads Finish2D1..Finish2D4 into indexes 0..3.
        mEffect2DFinish = new UnityEngine.Object[4];
        for (int i = 1; i <= 4; i++) {
            mEffect2DFinish[i - 1] = Resources.Load("minigame/Finish2D" + i);
        }
    }

    public override float GetSpeed() {
        return mCurSpeed;
    }

    public override bool IsTakePlayerControl() {
        return true;
    }
    public override bool IsTakeCameraControl() {
        return true;
    }
    public override bool IsTakeCollideControl() {
        return true;
    }
    public override bool IsTakeAirHeightControl() {
        return true;
    }

    /// <summary>
    /// Game-over sequence: shakes the camera, shows an explosion fixed 5 units in front of it for
    /// one second, then asks GameManager to tear the mini game down after that second.
    /// </summary>
    private IEnumerator _waitShake() {
        Camera.main.GetComponent<CameraController>().Shake(1f);
        GameObject clone = UnityEngine.Object.Instantiate(mEffectCollideBoom, Vector3.zero, Quaternion.identity) as GameObject;
        clone.transform.parent = Camera.main.transform;
        clone.transform.Rotate(new Vector3(0, 1, 0), -90);
        clone.transform.localPosition = new Vector3(0, 0, 5f);
        UnityEngine.Object.Destroy(clone, 1f);

        yield return new WaitForSeconds(1f);
        GameManager.Instance.DestroyMiniGame();
    }

    /// <summary>
    /// Missile hits count only in free play (step 10); the collider's parent is treated as the
    /// pooled missile root, which is removed from mMissiles and despawned before the run ends.
    /// </summary>
    public override void UpdateCollide(GameObject obj) {
        if (mState == GameState.Play) {
            if (mFFlag == 10) {
                AudioController.Play("flybirld_boom" ,Player.Instance.mAudioTransform);
                GameObject temp = obj.transform.parent.gameObject;
                mMissiles.Remove(temp);
                RegionManager.Instance.MapObjPool.Despawn(temp);
                mIsOver = true;
                this.Pause();
                this.StartCoroutine(_waitShake());
            }
        }
    }

    /// <summary>
    /// Drives the player's height each frame and, before that, scrolls the background and runs
    /// intro steps 4 and 5. While paused the height is left alone, except after game over, when it
    /// is pinned 4 above the contact point.
    /// </summary>
    public override void UpdateAirHeight(ref float height) {
        if (mIsPause ) {
            if (mIsOver) {
                height = 4f + Player.Instance.GetContactY();
            }
            return;
        }

        // Two night-sky sprites on the camera scroll left by mNightSkySpeed per frame, not per
        // second. When one passes x = -7, the other is spawned at 17.43 if it is missing. At x =
        // -20 the sprite is destroyed, and Unity's null check then lets it be spawned again. From
        // x = 0 at 0.01 per frame, the second copy appears after about 700 frames.
        if (mNightSky != null) {
            float posNSX = mNightSky.transform.localPosition.x;
            if (posNSX < -7f && mNightSky2 == null) {
                mNightSky2 = UnityEngine.Object.Instantiate(mEffectNightSky) as GameObject;
                mNightSky2.transform.parent = Camera.main.transform;
                mNightSky2.transform.localPosition = new Vector3(17.43f, 0f, 15f);
                mNightSky2.transform.localRotation = Quaternion.AngleAxis(0, new Vector3(0, 1, 0));
                mNightSky2.transform.localScale = new Vector3(3f, 3f, 3f);
                mNightSky2.GetComponent<SpriteRenderer>().sortingOrder = -1;
            }
            if (posNSX < -20f) {
                UnityEngine.Object.Destroy(mNightSky);
            }
            else {
                mNightSky.transform.localPosition = new Vector3(posNSX - mNightSkySpeed, 0f, 15f);
            }
        }
        if (mNightSky2 != null) {
            float posNSX = mNightSky2.transform.localPosition.x;
            if (posNSX < -7f && mNightSky == null) {
                mNightSky = UnityEngine.Object.Instantiate(mEffectNightSky) as GameObject;
                mNightSky.transform.parent = Camera.main.transform;
                mNightSky.transform.localPosition = new Vector3(17.43f, 0f, 15f);
                mNightSky.transform.localRotation = Quaternion.AngleAxis(0, new Vector3(0, 1, 0));
                mNightSky.transform.localScale = new Vector3(3f, 3f, 3f);
                mNightSky.GetComponent<SpriteRenderer>().sortingOrder = -1;
            }
            if (posNSX < -20f) {
                UnityEngine.Object.Destroy(mNightSky2);
            }
            else {
                mNightSky2.transform.localPosition = new Vector3(posNSX - mNightSkySpeed, 0f, 15f);
            }
        }

        if (mState == GameState.Play) {
            if (mFFlag == 10) {

                // The band is checked before integrating, so a frame can carry the height slightly
                // past a limit, and the run ends on the next call.
                if (mRelativeHeight <= mCeilHeight && mRelativeHeight >= mFloorHeight) {
                    mRelativeHeight += Time.deltaTime * mVelocity;
                    height = mRelativeHeight;
                }
                else {
                    if (mRelativeHeight > mCeilHeight) {
                        mIsOver = true;
                        this.Pause();
                        this.StartCoroutine(_waitShake());
                        return;
                    }
                    mIsOver = true;
                    this.Pause();
                    this.StartCoroutine(_waitShake());
                    return;
                }
                // Velocity is updated after the position, so each frame moves with the velocity
                // from the previous frame.
                mVelocity += Time.deltaTime * mRealAcc;
            }
            else {
                // Before the first tap (steps 6 to 9) the height still integrates, which gives the
                // one-second gravity drop from _waitFall; with zero gravity and velocity
                // afterward, the player hovers.
                mRelativeHeight += Time.deltaTime * mVelocity;
                height = mRelativeHeight;
                mVelocity += Time.deltaTime * mRealAcc;
            }
        }
        else if (mState == GameState.Start) {
            // Step 4 (set by UpdateLogic after the lift) shows the flappy background, places the
            // player near the ceiling at 24.5 above the contact point, and plays a short effect
            // below the player.
            if (mFFlag == 4) {
                wlUtil.Find(Camera.main.gameObject, "flappy_background").SetActive(true);
                mRelativeHeight = 24.5f + Player.Instance.GetContactY();
                height = mRelativeHeight;
                GameObject eft = UnityEngine.Object.Instantiate(mEffectCoolShow, Vector3.zero, Quaternion.identity) as GameObject;
                eft.transform.parent = mPlayerTrans.parent;
                eft.transform.localScale = new Vector3(1f, 1f, 1f);
                eft.transform.Rotate(new Vector3(1f, 0, 0), 180);
                eft.transform.position = new Vector3(mPlayerTrans.position.x, mPlayerTrans.position.y - 21.7f, mPlayerTrans.position.z);
                UnityEngine.Object.Destroy(eft, 3f);
                mFFlag++;
            }
            else if (mFFlag == 5) {
                mNightSky = UnityEngine.Object.Instantiate(mEffectNightSky) as GameObject;
                mNightSky.transform.parent = Camera.main.transform;
                mNightSky.transform.localPosition = new Vector3(0f, 0f, 15f);
                mNightSky.transform.localRotation = Quaternion.AngleAxis(0, new Vector3(0, 1, 0));
                mNightSky.transform.localScale = new Vector3(3f, 3f, 3f);
                mNightSky.GetComponent<SpriteRenderer>().sortingOrder = -1;

                Player.Instance.mAnimation.CrossFade("rush", 0.1f);

                this.StartCoroutine(_waitFall());
                mFFlag++;
            }
        }
    }

    /// <summary>
    /// Switches to Play and drops the player under gravity -10 for one second. It then stops the
    /// fall and shows the tap hint at step 7. Every 0.3 s it zeroes velocity and restarts the
    /// pulse, until UpdateInput sets step 10. After that it sets play gravity and forward speed 3.
    /// </summary>
    private IEnumerator _waitFall() {
        mState = GameState.Play;
        mGravityAcc = -10;
        yield return new WaitForSeconds(1f);
        mGravityAcc = 0;
        mVelocity = 0;

        UIManager.Instance.mIntroduce.SetActive(true);
        GameObject hand = UIManager.Instance.mIntroHand.gameObject;
        UIManager.Instance.mIntroBox.gameObject.SetActive(false);
        Vector3 pos = hand.transform.position;
        hand.transform.position = new Vector3(pos.x - 0.7f, pos.y + 0.5f, pos.z);

        mFFlag++;
        while (mFFlag != 10) {
            mVelocity = 0;
            iTween.ScaleTo(hand, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.3f, "looptype", "pingPong"));
            yield return new WaitForSeconds(0.3f);            
        }
        UIManager.Instance.mIntroBox.gameObject.SetActive(true);
        UIManager.Instance.mIntroduce.SetActive(false);
        hand.transform.position = pos;

        // This runs up to 0.3 s after the first tap, so that tap's mRealAcc copy can still be 0
        // until the next UpdateInput picks up -30.
        mGravityAcc = -30f;
        
        mCurSpeed = 3f;
    }

    /// <summary>
    /// Leaves pause first so Continue restores speed and pause time, awards the bonus only on a
    /// win, returns every live missile to the pool, and restores the UI, shadow and collider
    /// changed in Init.
    /// </summary>
    public override void Destroy() {
        if (mIsPause) {
            Continue();
        }
        Player.Instance.AddScore(mWinFlag ? mGameWinScore : 0);
        // Removes from the front until the list is empty, so each pooled missile is despawned
        // exactly once.
        while(mMissiles.Count > 0) {
            RegionManager.Instance.MapObjPool.Despawn(mMissiles[0]);
            mMissiles.RemoveAt(0);
        }
        mMiss2RoleDis.Clear();
        if (mNightSky != null) {
            UnityEngine.Object.Destroy(mNightSky);
        }
        if (mNightSky2 != null) {
            UnityEngine.Object.Destroy(mNightSky2);
        }
        mEffectCollideBoom = null;
        mEffectCoolShow = null;
        mEffectMiniMissile = null;
        mEffectMissileFlame = null;
        mEffectNightSky = null;
        mEffectPerfect = null;
        mEffectStartBoom = null;
        for (int i = 0; i < 4; i++) {
            mEffect2DFinish[i] = null;
        }

        // Unity defers destroying a component until the end of the frame, so the restore calls
        // below still run on this instance.
        UnityEngine.Object.Destroy(this);

        UIManager.Instance.mGameMainScript.mPowerBannerCao.SetActive(mGasFlag);
        wlUtil.Find(Player.Instance.gameObject, "shadow").SetActive(true);

        Debug.Log("score " + Player.Instance.GetCurScore());
        UIManager.Instance.mGameMainScript.ShowBuyItems();
        wlUtil.Find(Camera.main.gameObject, "flappy_background").SetActive(false);
        mAraleCollider.transform.localScale = new Vector3(1, 2, 1);
    }

    public override void Revive() {
    }
    public override void Dead() {
    }

    /// <summary>
    /// Maps a world object to UI coordinates: its offset from a point 18 up and 65 back in the
    /// track frame, scaled by 0.15 and shifted to the screen centre. An object 20 units right of
    /// that point lands 3 UI units right of centre.
    /// </summary>
    private Vector3 ObjToCam(GameObject gob) {
        Vector3 pos = gob.transform.position;
        RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), ref mPosition, ref mRotationRot, ref mDir);
        Vector3 tmp2PosE = mPosition + mRotationRot * new Vector3(0, 18f, -65f);
        return (pos - tmp2PosE) * mCamRatio + UIManager.Instance.mGameMainScript.SCREEN_CENTER_POINT;
    }

    /// <summary>
    /// Scores every live missile whose horizontal distance to the player is under about 0.32
    /// (squared x/z distance &lt; 0.1) and that has not scored before. It returns how many scored
    /// in this call.
    /// </summary>
    private int GetPassedMissleNum() {
        int passedMisNum = 0;
        int cntPass = mPassedMissles.Count;
        int tmp = 0;
        // Drops destroyed entries first so the lookups below compare only live objects.
        while(tmp < mPassedMissles.Count) {
            if(mPassedMissles[tmp] == null) {
                mPassedMissles.RemoveAt(tmp);
            }
            else {
                tmp++;
            }
        }
        cntPass = mPassedMissles.Count;
        // cntPass is fixed before this loop, so missiles added during it are not searched; this is
        // harmless because each mMissiles entry is visited once.
        for (int i = 0; i < mMissiles.Count; i++) {
            double dis = System.Math.Pow(mMissiles[i].transform.position.x - mPlayerTrans.position.x , 2) + System.Math.Pow(mMissiles[i].transform.position.z - mPlayerTrans.position.z, 2);
            if (dis < 0.1f) {
                int j = 0;
                for (; j < cntPass; j++) {
                    if(mPassedMissles[j] == mMissiles[i]) {
                        break;
                    }
                }
                // Both branches handle the same case, a missile not yet in the passed list (j
                // reached the end or the list was empty), and score it.
                if(cntPass > 0 && j >= cntPass) {
                    mPassedMissles.Add(mMissiles[i]);
                    passedMisNum++;

                    if (mScorePerMissle < 100) {
                        mScorePerMissle += 10;
                    }
                    Player.Instance.AddScore(mScorePerMissle);
                    UIManager.Instance.mGameMainScript.ShowAddScoreEffect(mScorePerMissle, ObjToCam(mMissiles[i]), false);
                }
                else if(cntPass == 0){
                    mPassedMissles.Add(mMissiles[i]);
                    passedMisNum++;

                    if (mScorePerMissle < 100) {
                        mScorePerMissle += 10;
                    }
                    Player.Instance.AddScore(mScorePerMissle);
                    UIManager.Instance.mGameMainScript.ShowAddScoreEffect(mScorePerMissle, ObjToCam(mMissiles[i]), false);
                }
            }
        }

        return passedMisNum;
    }

    /// <summary>
    /// The pause start time feeds mTotalPauseSpan in Continue, so paused time does not count toward
    /// the 30-second win.
    /// </summary>
    public override void Pause() {
        mIsPause = true;
        mLastPauseTime = System.DateTime.Now;

        mCurSpeed = 0f;
    }

    public override void Continue() {
        mIsPause = false;

        mCurSpeed = 3f;

        mTotalPauseSpan += System.DateTime.Now - mLastPauseTime;
    }

    /// <summary>
    /// 更新输入
    /// </summary>
    public override void UpdateInput() {
        // A tap counts only from step 7 (tutorial hint shown) onward. The first tap starts the
        // survival timer and enters step 10. Each tap sets upward velocity 7 and resets
        // mLastRoleDis, while mRealAcc follows mGravityAcc every frame.
        switch (mState) {
            case GameState.Start:
                break;
            case GameState.Play:
                if(Input.GetMouseButtonDown(0) && mFFlag >= 7) {
                    AudioController.Play("flappybird_jump", Player.Instance.mAudioTransform);
                    if (mFFlag != 10) {
                        mInitTime = System.DateTime.Now;
                    }
                    mFFlag = 10;
                    mVelocity = 7f;
                    mRealAcc = mGravityAcc;
                    mLastRoleDis = Player.Instance.GetDistance();
                }
                else {
                    mRealAcc = mGravityAcc;
                }
                break;
        }
    }

    /// <summary>
    /// Intro step 1 to 2: brings the hidden player model back after the opening explosion has
    /// played for a second.
    /// </summary>
    private IEnumerator _waitEnterMiniGameScene() {
        yield return new WaitForSeconds(1f);
        Player.Instance.mRole.SetActive(true);
        mFFlag++;
    }

    /// <summary>
    /// 更新逻辑
    /// </summary>
    public override void UpdateLogic() {
        if (mIsPause) {
            return;
        }
        switch (mState) {
            case GameState.Start:
                // At step 0 the start explosion plays and the model is hidden; UpdateCamera also
                // moves 0 to 1, and _waitEnterMiniGameScene moves 1 to 2 a second later.
                if (mFFlag < 1) {   
                    AudioController.Play("flybirld_boom", Player.Instance.mAudioTransform);
                    GameObject eft = UnityEngine.Object.Instantiate(mEffectStartBoom, Vector3.zero, Quaternion.identity) as GameObject;
                    eft.transform.position = new Vector3(mPlayerTrans.position.x, mPlayerTrans.position.y + 2.6f, mPlayerTrans.position.z);
                    UnityEngine.Object.Destroy(eft, 1f);

                    Player.Instance.mRole.SetActive(false);
                    this.StartCoroutine(_waitEnterMiniGameScene());
                }
                else if (mFFlag == 3) {
                    mPlayerTrans.position = new Vector3(mPlayerTrans.position.x, mPlayerTrans.position.y + 50f, mPlayerTrans.position.z);
                    GenGoldOnPath(6f);
                    GenMissileOnPath(6f);
                    mFFlag++;
                }
                break;
            case GameState.Play:
                if(mFFlag == 10) {
                    // A new wave spawns each time the player has travelled mDisFront since the
                    // last one: 6 for the first wave in play, then 7, to match the 7 coins at
                    // spacing 1.
                    if(Player.Instance.GetDistance() - mLastDistance >= mDisFront) {
                        mDisFront = 7f;
                        GenGoldOnPath(0f);
                        GenMissileOnPath(6f);
                        mLastDistance = Player.Instance.GetDistance();
                    }
                    
            // Survival time counts from the first tap minus the accumulated paused time; only the
            // seconds component is tested, so 31.4 s gives 31 and triggers the win.
            TimeSpan span = System.DateTime.Now - mInitTime;
                    span -= mTotalPauseSpan;
                    if (span.Seconds > mHoldOnTime && !mIsOver) {
                        mWinFlag = true;
                        mIsOver = true;
                        this.Pause();
                        this.StartCoroutine(_ShowOver());
                        return;
                    }

                    mDeltaDistance += GetSpeed() * Time.deltaTime;
                        if (mMissiles.Count > 0) {
                            GetPassedMissleNum();
                        }
                    // A negative delta is taken as the distance counter restarting; the new
                    // distance then becomes the delta, and mLastRoleDis ends equal to the current
                    // distance either way.
                    float dis = Player.Instance.GetDistance() - mLastRoleDis;
                    if (dis < 0) {
                        dis = Player.Instance.GetDistance();
                        mLastRoleDis = 0f;
                    }
                    mLastRoleDis += dis;
                    for (int i = 0; i < mMiss2RoleDis.Count; i++) {
                        mMiss2RoleDis[i] += dis;
                    }
                    // Walks backwards so RemoveAt does not skip entries; a missile is despawned
                    // once it has travelled more than 15 since it spawned.
                    for (int i = mMissiles.Count - 1; i >= 0 ; i--) {
                        if (mMiss2RoleDis[i] > 15) {
                            RegionManager.Instance.MapObjPool.Despawn(mMissiles[i]);
                            mMissiles.RemoveAt(i);
                            mMiss2RoleDis.RemoveAt(i);
                        }
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Win sequence: a spinning "perfect" sprite, then a copy that scales down from 10x while
    /// fading in, four finish particle bursts around it, a fade-out with a sound, and finally mini
    /// game teardown.
    /// </summary>
    private IEnumerator _ShowOver() {
        mPerfect = UnityEngine.Object.Instantiate(mEffectPerfect) as GameObject;
        mPerfect.transform.parent = Camera.main.transform;
        mPerfect.transform.localRotation = Quaternion.AngleAxis(0, new Vector3(0, 1, 0));
        mPerfect.transform.localPosition = new Vector3(0, 0, 5);
        mPerfect.transform.localScale = new Vector3(.5f, .5f, .5f);
        iTween.RotateBy(mPerfect, iTween.Hash("z", 2, "time", 1f));

        yield return new WaitForSeconds(1.1f);

        mPerfectCopy = UnityEngine.Object.Instantiate(mEffectPerfect) as GameObject;
        GameObject copy = mPerfectCopy;
        copy.transform.parent = Camera.main.transform;
        copy.transform.localRotation = Quaternion.AngleAxis(0, new Vector3(0, 1, 0));
        copy.transform.localPosition = new Vector3(0, 0, 5);
        copy.transform.localScale = new Vector3(.5f, .5f, .5f);
        iTween.ScaleFrom(copy, iTween.Hash("scale", new Vector3(10, 10, 10), "time", 0.23f, "easetype", iTween.EaseType.easeInOutQuad));
        // The fade runs through FadeUpdate on this component's GameObject, which changes the alpha
        // of mPerfectCopy.
        iTween.ValueTo(copy, iTween.Hash("from", 0.5f, "to", 1f, "onupdate", "FadeUpdate", "onupdatetarget", gameObject, "time", 0.3f));
        
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < 4; i++) {
            // Indexes run 0, 1, 2, 2, so the third finish effect is used for both the top-right
            // and the bottom-left bursts.
            GameObject clone = UnityEngine.Object.Instantiate(mEffect2DFinish[i > 1 ? 2 : i], copy.transform.position, Quaternion.identity) as GameObject;
            wlUtil.Find(clone.gameObject, "Particle System").layer = LayerMask.NameToLayer("Default");
            clone.transform.parent = copy.transform;
            if (i < 1) {
                clone.transform.localPosition = Vector3.zero;
            }
            else if (i == 1) {
                clone.transform.localPosition = new Vector3(mScreenWidth, -4f, 0f);
            }
            else if (i == 2) {
                clone.transform.localPosition = new Vector3(mScreenWidth, 4f, 0f);
            }
            else {
                clone.transform.localPosition = new Vector3(-mScreenWidth, -4f, 0f);
            }
            UnityEngine.Object.Destroy(clone, 1f);
        }

        yield return new WaitForSeconds(0.5f);
        UnityEngine.Object.Destroy(mPerfect);
        iTween.ScaleTo(copy, iTween.Hash("scale", new Vector3(.8f, .8f, .8f), "time", 0.5f));
        iTween.ValueTo(copy, iTween.Hash("from", 1f, "to", 0f, "onupdate", "FadeUpdate", "onupdatetarget", gameObject, "time", 0.3f));
        AudioController.Play("flappybird_perfect", Player.Instance.mAudioTransform);
        yield return new WaitForSeconds(0.5f);
        UnityEngine.Object.Destroy(mPerfectCopy);
        GameManager.Instance.DestroyMiniGame();
    }

    /// <summary>
    /// iTween callback named in _ShowOver; it writes the tweened value into the copy sprite's
    /// alpha.
    /// </summary>
    void FadeUpdate(float value) {
        Color color = mPerfectCopy.GetComponent<SpriteRenderer>().color;
        color.a = value;
        mPerfectCopy.GetComponent<SpriteRenderer>().color = color;
    }

    /// <summary>
    /// In Start, moves step 0 to 1 and at step 2 snaps the camera beside the track (yaw -90°, pitch
    /// +15°) before advancing to 3. In Play, it follows each frame, easing the position by
    /// 4·deltaTime.
    /// </summary>
    public override void UpdateCamera() {
        if (mIsPause) {
            return;
        }
        switch (mState) {
            case GameState.Start:
                if (mFFlag < 1) {
                    mFFlag++;
                }
                else if (mFFlag == 2) {
                    RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), ref mPosition, ref mRotationRot, ref mDir);
                    Vector3 tmpPos = mPosition + mRotationRot * mPositionRun;
                    Camera.main.transform.position = tmpPos;
                    mEuler = mRotationRot.eulerAngles;
                    mEuler.y -= 90f;
                    mEuler.x += 15f;
                    // Quaternion.Lerp clamps t to 1, so 90 here (and 2 below) snaps straight to
                    // the target rotation.
                    Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, Quaternion.Euler(mEuler), 90f);

                    mFFlag++;
                }
                break;
            case GameState.Play:
                RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), ref mPosition, ref mRotationRot, ref mDir);
                Vector3 tmpPos2 = mPosition + mRotationRot * mPositionRun;
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, tmpPos2, Time.deltaTime * 4);
                mEuler = mRotationRot.eulerAngles;
                mEuler.y -= 90f;
                mEuler.x += 15f;
                Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, Quaternion.Euler(mEuler), 2f);
                break;
        }
    }

    /// <summary>
	/// 物体顺着python移动
	/// </summary>
	public override float ForwardObject(float distance, ref Vector3 position, ref Quaternion rotation, ref Vector3 updir) {
        // Moving objects follow the regular track logic, as in the main game.
        return RegionManager.Instance.ForwardObject(distance, ref position, ref rotation, ref updir);
    }

    /// <summary>
    /// No new regions are generated while the mini game runs; RegionManager.StartMiniRegion was
    /// started in Init instead.
    /// </summary>
    public override Region GenNewRegion() {
        return null;
    }

    /// <summary>
	/// 获取新区间预设名字
	/// </summary>
    public override string GetNewRegionName() {
        return string.Empty;
    }

    /// <summary>
    /// Places a row of GENGOLDNUM pickups spaced DELTA apart. Their heights follow a sine curve
    /// across the current band, and each is offset in y from the track point at the player's
    /// distance. The first coin ever starts at a random phase (mInitNum in -6..5) at distance dis.
    /// Later calls continue the curve at dis + 7..13, after the previous row.
    /// </summary>
    private void GenGoldOnPath(float dis) {
        float resY = 0f;
        int genNum = GENGOLDNUM;
        RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), ref mPosition, ref mRotationRot, ref mDir);
        Vector3 pPosition = Vector3.zero;
        pPosition = mPosition;
        for (int i = 0; i < GENGOLDNUM; i++) {            
            if (mPrevRandCoin == null) {
                RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance() + dis, ref mPosition, ref mRotationRot, ref mDir);
                mInitNum = UnityEngine.Random.Range(1 - GENGOLDNUM, GENGOLDNUM - 1);
                // Height = sin(k·π/12)·halfBand + mid. With k = 3 and the 9-unit band,
                // sin(π/4)·4.5 ≈ 3.18 above the midline.
                resY = (float)System.Math.Sin(mInitNum * (PI / 2 / (GENGOLDNUM - 1))) * (mGameSceneRangeOfY.y - mGameSceneRangeOfY.x) / 2f + mMidDotDisY;
                genNum = 0;
            }
            else {
                RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance() + dis + (genNum + i) * DELTA, ref mPosition, ref mRotationRot, ref mDir);
                resY = (float)System.Math.Sin((mInitNum += mIncrementInt) * (PI / 2 / (GENGOLDNUM - 1))) * (mGameSceneRangeOfY.y - mGameSceneRangeOfY.x) / 2f + mMidDotDisY;
            }
            // Integer Range(1, 9) yields 1..8 and only 5 passes % 5 == 0, so about one pickup in
            // eight is HP instead of a coin.
            GameObject Go = RegionManager.Instance.MapObjPool.Spawn(UnityEngine.Random.Range(1, 9) % 5 == 0 ? "HP" : "coin", Vector3.zero, Quaternion.identity, new Vector3(0.8f, 0.8f, 0.8f));
            wlPathMovObj o = Go.GetComponent<wlPathMovObj>();
            if (o != null) {
                o.fSpeed = 0f;
            }
            RegionManager.Instance.AddObstacle(new Vector3(0f, resY - pPosition.y, dis + (genNum + i) * DELTA), Go, true);

            mPrevRandCoin = Go;
            mRandCoinPos.Add(Go.transform.position);
            
            // When |k| is 0, 12, 24 … the coin sits on the midline; there the band half-height
            // changes by mIncrement on each side.
            int newTmp = System.Math.Abs(mInitNum);
            if (newTmp % (GENGOLDNUM - 1) == 0 && newTmp / (GENGOLDNUM - 1) % 2 == 0) {
                mGameSceneRangeOfY.y -= mIncrement;
                mGameSceneRangeOfY.x += mIncrement;
                // If the change would collapse the band past the midline or push it outside the
                // constant band, the direction is flipped and the change is undone. On the first
                // crossing, mIncrement = -1 widens beyond the constant band, so it flips to +1 and
                // the band stays at its original size.
                if (mGameSceneRangeOfY.y <= mMidDotDisY || mGameSceneRangeOfY.x >= mMidDotDisY ||
                    mGameSceneRangeOfY.y > mGameSceneRangeOfYConst.y || mGameSceneRangeOfY.x < mGameSceneRangeOfYConst.x) {
                    mIncrement *= -1;
                    mIncrementInt = UnityEngine.Random.Range(1, 2);
                    mGameSceneRangeOfY.y -= mIncrement;
                    mGameSceneRangeOfY.x += mIncrement;
                }
            }
        }
    }

    /// <summary>
    /// Tries 10 times to place a missile within 6 track units ahead of dis, at a random height in
    /// the constant band extended by 2 on each side. Each try redraws the height up to 100 times
    /// until the point is more than √6 ≈ 2.45 from every live missile and every recorded coin.
    /// </summary>
    private void GenMissileOnPath(float dis) {
        float resY = 0f;
        float resZ = 0f;
        RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), ref mPosition, ref mRotationRot, ref mDir);
        Vector3 pPosition = Vector3.zero;
        pPosition = mPosition;
        for(int i = 0; i< 10; i++) {
            resZ = UnityEngine.Random.Range(0f, (float)(GENGOLDNUM - 1));
            RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance() + dis + DELTA * resZ, ref mPosition, ref mRotationRot, ref mDir);

            int j = 100;
            while(j-- > 0) {
                resY = UnityEngine.Random.Range(mGameSceneRangeOfYConst.x - 2, mGameSceneRangeOfYConst.y + 2);
                mNewMissilePos.Set(mPosition.x, resY, mPosition.z);
                int k = 0;
                for (; k < mMissiles.Count ; k++) {
                    if(DistanceOfTwoPos(mNewMissilePos, mMissiles[k].transform.position) <= 6) {
                        break;
                    }
                }
                int m = 0;
                for (; m < mRandCoinPos.Count; m++) {
                    if (DistanceOfTwoPos(mNewMissilePos, mRandCoinPos[m]) <= 6) {
                        break;
                    }
                }
                if(k == mMissiles.Count && m == mRandCoinPos.Count) {
                    break;
                }
            }
            
            // The post-decrement leaves j ≥ 0 when the loop breaks on a free spot; if all 100
            // draws fail, the final check moves j from 0 to -1 and no missile is spawned.
            if (j >= 0) {
                mTotalMissles++;
                GameObject Go = RegionManager.Instance.MapObjPool.Spawn("mini_missile");
                float scale = UnityEngine.Random.Range(5f, 10f);
                Go.transform.localScale = new Vector3(scale, scale, scale);
                RegionManager.Instance.AddObstacle(new Vector3(0f, resY - pPosition.y, dis + DELTA * resZ), Go, false);
                
                mMissiles.Add(Go);
                mMiss2RoleDis.Add(0f);
            }
        }
    }

    /// <summary>
    /// Returns the squared distance, so callers compare it with squared thresholds, for example 6
    /// instead of about 2.45.
    /// </summary>
    public double DistanceOfTwoPos(Vector3 pos1, Vector3 pos2) {
        return (System.Math.Pow(System.Math.Abs(pos1.x - pos2.x), 2) + System.Math.Pow(System.Math.Abs(pos1.y - pos2.y), 2) + System.Math.Pow(System.Math.Abs(pos1.z - pos2.z), 2));
    }
}
