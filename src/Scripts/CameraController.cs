/*
 * Drives a Unity camera as a per-frame state machine. Public methods such as FollowStart, Follow,
 * PathLookTarget, MoveLook, Dead and StartController store a target, offsets or timers and set
 * mState; LateUpdate then moves and turns the transform for that state on every frame. Most states
 * follow the transform given to FollowStart or Follow, from behind, at a distance and height taken
 * from one of three CameraAttribute presets. Boss states instead place the camera at fixed local
 * offsets and pace themselves with countdown fields that callers set. A start-of-run intro flies
 * the camera in along a shrinking offset, and RestData resets its counters so each intro starts
 * fresh.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Divisor for the intro fly-in rates. For example, 27 / 0.3 = 90 units per second on x in
    /// StartRunWS; StartRunLT divides by twice this value.
    /// </summary>
    private static float BASE_NUM = 0.3f;
    /// <summary>
    /// Each value selects one branch of the switch in LateUpdate. Init and RoleShow leave the
    /// transform untouched, and values with no case (BeforeMachineArmour, MachineArmour handled,
    /// ShowBoss handled, etc.) simply skip straight to the shake step.
    /// </summary>
    public enum CameraState
    {
        Init,
        RoleScale,
        RoleShow,
        Running,
        EndRun,
        UnderControl,
        Ropeway,
        LookBoss,
        ShowBoss,
        CatchPlayer,
        StartRun,
        Wait,
        BeforeMachineArmour,
        MachineArmour,
        MachineArmourStep1,
        MachineArmourStep2,
        MoveLook,
        RotateLook,
        PathLookTarget,
        FixedLook,
        Robot,
        RobotDead,
        RobotTakeMagnet,
        Crab
    }
    /// <summary>
    /// Fetched from this GameObject in Start, so it is null until Start has run.
    /// </summary>
    public ScreenEffect mScreenEffect { get; set; }
    private CameraState mState;
    /// <summary>
    /// Length of the window in the PathLookTarget state during which isLook is held true and path
    /// progress stops for ordinary roles; RestData puts it back to 1.2.
    /// </summary>
    public float araleShowTime = 1.2f;
    /// <summary>
    /// Delay before that no-progress window opens. It counts down every PathLookTarget frame,
    /// including frames when the path itself is not advancing.
    /// </summary>
    public float araleWaitShowTime1 = 1.2f;
    private bool isLook;
    /// <summary>
    /// Ramps from 0 to just over 1 in the Running state and scales the look-at height, so the view
    /// tilts up from the target's pivot to the full lookAtHeight over about one second.
    /// </summary>
    public float mCameraTime;
    /// <summary>
    /// While positive, the height eases toward its goal instead of snapping to it. Running counts
    /// it down three times faster than StartRunLT does.
    /// </summary>
    public float mTime;
    public Transform mTransform;
    /// <summary>
    /// Records the parent the camera had at Start. Nothing in this class writes it back.
    /// </summary>
    private Transform mStartTransform;
    private Transform mTarget;
    private Vector3 mDeathDstPosition;
    private float mShakeImpulse;
    private Vector3 mRoleDiedPos;
    private Vector3 mPosition;
    private Vector3 mDir;
    private Quaternion mRotation;
    private Quaternion mRotationRot;
    private Vector3 mEuler;
    public Vector3 mArmourViewIniPos;
    public Vector3 mArmourViewIniPosStep2;
    public Vector3 mTargetPos;
    public Vector3 mLookPos;
    public bool IsFreeCamera;
    public float mCurrentDistance;
    public float mCurrentHeight;
    public float mCurrentLookatHeight;
    /// <summary>
    /// Three presets built in Init: 0 is the default follow view, 1 is slightly lower and 2 is a
    /// lower, far view at distance 15. SetCameraAttribute switches between them.
    /// </summary>
    public CameraAttribute[] mCameraAttributes;
    /// <summary>
    /// The active preset. The follow states ease mCurrentDistance and mCurrentHeight toward its
    /// values rather than jumping to them.
    /// </summary>
    public CameraAttribute mCameraAttribute;
    public float mCameraSpeedInBoss;
    private Transform mLookTransform;
    private EventDelegate.Callback mLookEnd;
    private float mTotalLookTime;
    public float mDistanceDamping = 5f;
    public float mHeightDamping = 2f;
    /// <summary>
    /// Camera offset from the region start point during RoleShow. It is rotated by the start
    /// rotation, so 2.36 behind and 0.88 above the start point along its facing.
    /// </summary>
    Vector3 mPositionShow = new Vector3(0.00f, 0.88f, -2.36f);
    public Vector3 mPositionRun = new Vector3(0.00f, 4.31f, -7.16f);
    public float mRunEuler = 7.9f ;
    private Vector3 mRotationRun = new Vector3(0f, 0f, 0f);
    private Vector3 mPositionRotate = new Vector3(0f, 5.8f, -11f);
    private Vector3 mPositionScale = new Vector3(5.84f, 15.42f, 40f);
    private Vector3 mPositionDeath = new Vector3(0f, 0.3f, -10f);
    private Vector3 mPositionFallDeath = new Vector3(0f, 15.3f, -10f);
    public Vector3 mArmorStep2Offset = new Vector3(15, -20, 15);
    public float mPositionDamping = 3.0f;
    public Vector3 mArmourViewPosOffset2 = new Vector3(0f, 0f, -10f);
    public Vector3 mArmourViewRotOffset2 = new Vector3(0f, 0f, 0f);
    public Vector3 mMachinePosOffset = new Vector3(0, 15, 0);
    public Vector3 mMachineRotOffset = new Vector3(10, -180, 0);
    public Vector3 mMachineArmourPosOffset = new Vector3(0, 15, 30);
    public Vector3 mMachineArmourRotOffset = new Vector3(10, -180, 0);
    public float crabTime { get; set; }
    public bool crabQTE { get; set; }
    public float crabQTETime = 1.9f;
    /// <summary>
    /// World-space offset added to the follow position during the StartRunWS intro. It begins far
    /// up and back and shrinks to zero, and RestData restores the start value.
    /// </summary>
    Vector3 testvec = new Vector3(54f, 54.2f ,81f);
    float waitTime = 2f;
    public float WaitTime
    {
        get { return waitTime; }
        set { waitTime = value; }
    }
    /// <summary>
    /// Phase gates for the intro fly-in. Each is cleared once its phase is done, so that phase's
    /// step stops running on later frames.
    /// </summary>
    bool mark1 = true;
    bool mark2 = true;
    bool mark3 = true;
    /// <summary>
    /// Per-frame step sizes for the StartRunWS intro. StartRunWS recomputes them each frame as the
    /// rate times deltaTime; the starting values here are rates per second.
    /// </summary>
    public float tx = 27f / BASE_NUM;
    public float ty = 54.2f / BASE_NUM;
    public float tz = 81f / BASE_NUM;

    bool effectTag = true;
    float effectTimeTag = 0.1f;
    float effectTotalTimeTag = 0.5f;
    float deltaTime = 0.005f;

    private Vector3 mReferencePosition = new Vector3( 382.6f , 2f , -607 );

    /// <summary>
    /// Time the StartRunLT intro keeps looking at the player's fist while mFistSurvive is set.
    /// RestData resets it to 2.2, not 2.
    /// </summary>
    float fistTime = 2f;

    /// <summary>
    /// Duration of the RobotDead shot. It is restored to 1.6 when that state hands back to Running,
    /// so it can be reused.
    /// </summary>
    float robotDeadTime = 1.6f;
    float robotTakeTime = 0.5f;
    /// <summary>
    /// Set from outside to start the Robot intro. Above 2.2 the camera snaps its look; between 0
    /// and 2.2 it eases its look at mCameraSpeedInBoss.
    /// </summary>
    public float robotTime { get; set; }

    /// <summary>
    /// When nonzero, plays a pull-back-and-return sequence in the Robot state. It counts down, is
    /// clamped to exactly 0 at the end, and 0 means hold.
    /// </summary>
    public float robotBeatTime { get; set; }
    
    /// <summary>
    /// Starting offset for the StartRunLT intro. It is smaller than the WS one and is also restored
    /// by RestData.
    /// </summary>
    Vector3 testvecLT = new Vector3(24.47f, 22.8f, 54.5f);
    public float txLT = 12.235f / BASE_NUM;
    public float tyLT = 22.8f / BASE_NUM;
    public float tzLT = 54.5f / BASE_NUM;

    void Start()
    {
        // Init must come first, because it fills mCameraAttributes and the current distance and
        // height that the follow states read.
        Init();
        mState = CameraState.Init;
        mTransform = transform;
        mStartTransform = mTransform.parent;
        mTransform.position = mPositionShow;
        // mPlayer is only set here, so any public method or state that uses mPlayer has to be
        // reached after Start.
        mPlayer = Player.Instance;
        mShakeImpulse = 0.0f;
        mIsNeedOpenCamera = false;
        mScreenEffect = GetComponent<ScreenEffect>();
    }

    private void Init()
    {
        // Indices 0 to 2 are the only valid ids for SetCameraAttribute.
        mCameraAttributes = new CameraAttribute[3];
        mCameraAttributes[0] = new CameraAttribute();
        mCameraAttributes[0].height = 4.0f;
        mCameraAttributes[0].distance = 8.0f;
        mCameraAttributes[0].lookAtHeight = 3.0f;
        mCameraAttributes[1] = new CameraAttribute();
        mCameraAttributes[1].height = 3.5f;
        mCameraAttributes[1].distance = 8.0f;
        mCameraAttributes[1].lookAtHeight = 2.5f;
        mCameraAttributes[2] = new CameraAttribute(); 
        mCameraAttributes[2].height = 3.0f;
        mCameraAttributes[2].distance = 15f;
        mCameraAttributes[2].lookAtHeight = 2.0f;
        mCameraAttribute = mCameraAttributes[0];
        mCurrentDistance = mCameraAttribute.distance;
        mCurrentHeight = mCameraAttribute.height;
        mCurrentLookatHeight = mCameraAttribute.lookAtHeight;
    }

    public CameraState GetState()
    {
        return mState;
    }

    public void SetCameraAttribute(int id)
    {
        // While the far preset 2 is active, a request for preset 1 is ignored; a request for 0
        // still replaces it. Ids outside 0 to 2 throw an index error on the next line.
        if (mCameraAttribute == mCameraAttributes[2] && id == 1)
        {
            return;
        }
        mCameraAttribute = mCameraAttributes[id];
		// Each preset also sets how fast height and distance converge. These values are multiplied
		// by Time.deltaTime as the Lerp weight in the follow states, so 10 at 60 fps gives about
		// 0.17 of the remaining gap per frame.
		if( id == 0 )
		{
	        mHeightDamping = 10f;
	        mDistanceDamping = 3.5f;
		}
		else if( id == 1)
		{
	        mHeightDamping = 8f;
	        mDistanceDamping = 10f;
		}
		else if( id == 2)
		{
	        mHeightDamping = 5f;
	        mDistanceDamping = 5f;
		}
    }

    /// <summary>
    /// Puts the camera in front of the region start point facing along the start rotation's yaw
    /// only, so pitch and roll from that rotation are dropped. LateUpdate does nothing in RoleShow,
    /// so the pose stays until the state changes.
    /// </summary>
    public void RoleShow()
    {
        mState = CameraState.RoleShow;
        mRotation = RegionManager.Instance.GetStartRotation();
        mTransform.position = RegionManager.Instance.GetStartPoint() + mRotation * mPositionShow;
        mTransform.localEulerAngles = new Vector3(0, mRotation.eulerAngles.y, 0);
    }

    public void SetState(CameraState s)
    {
        mState = s;
    }


    /// <summary>
    /// One frame of the map 1 intro, called from LateUpdate in StartRun. It shrinks testvec in
    /// phases and places the camera at the follow position plus that offset; at the end it switches
    /// mState to Running.
    /// </summary>
    private void StartRunWS()
    {
        mRotation = mPlayer.GetForwardRotation();
        RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance() + 8,
                                                    ref mPosition, ref mRotationRot, ref mDir);
        mRotation = mRotationRot;
        Vector3 targetPos = mTarget.position + mRotation * mPositionRun;
        mEuler = mRotation.eulerAngles;
        mEuler.x = 20.0f;
        // The run effect is shown only while the player is on the ground.
        if (mPlayer.IsInAir())
        {
            mPlayer.ControlRunEffect(false);
        }
        else
        {
            mPlayer.ControlRunEffect(true);
        }
        {
            effectTotalTimeTag -= Time.deltaTime;
            effectTimeTag -= Time.deltaTime;

            // While paused, every step and deltaTime are zero, so testvec and waitTime freeze.
            // Otherwise steps are rate times delta; at 60 fps, tx = 90 * 0.0167 ≈ 1.5, ty ≈ 3.0
            // and tz ≈ 4.5.
            if (mPlayer.isPause)
            {
                tx = 0f;
                ty = 0f;
                tz = 0f;
                deltaTime = 0f;
            }
            else
            {
                deltaTime = Time.deltaTime;
                tx = 27f / BASE_NUM * deltaTime;
                ty = 54.2f / BASE_NUM * deltaTime;
                tz = 81f / BASE_NUM * deltaTime;
            }

            // Phase 1 moves all three components down together. The weight is 0.3 times the ratio
            // of current run speed to mRunSpeed, so a slower run gives a slower fly-in.
            if (mark1)
            {
                testvec = wlUtil.Lerp(testvec, new Vector3(testvec.x - tx, testvec.y - ty, testvec.z - tz), 0.3f*(mPlayer.GetRunSpeed()/mPlayer.mRunSpeed));
            }
            // Phase 1 ends once the height offset reaches 2.6. Then a waitTime of 2 seconds counts
            // down while the offset is pinned at (28.2, 2.6, 8.7).
            if (testvec.y <= 2.6f)
            {
                waitTime -= deltaTime;
                if (waitTime >= 0)
                {
                    mark1 = false;
                    testvec = new Vector3(28.2f, 2.6f, 8.7f);
                }
                else
                {
                    // After the wait, phase 2 lowers y and z at two thirds of the rate while x
                    // barely moves (tx/100/1.5).
                    if (mark2)
                    {
                        testvec = wlUtil.Lerp(testvec, new Vector3(testvec.x - tx / 100 / 1.5f, testvec.y - ty / 1.5f, testvec.z - tz / 1.5f), 0.3f * (mPlayer.GetRunSpeed() / mPlayer.mRunSpeed));
                    }
                    // Once y reaches 0, phase 3 keeps y at 0 and lowers z. After z reaches 0, x is
                    // lowered at two thirds of its rate.
                    if (testvec.y <= 0)
                    {
                        mark2 = false;
                        if (mark3)
                        {
                            testvec = wlUtil.Lerp(testvec, new Vector3(testvec.x - tx / 100 / 1.5f, 0, testvec.z - tz / 1.5f), 0.3f * (mPlayer.GetRunSpeed() / mPlayer.mRunSpeed));
                        }
                        if (testvec.z <= 0)
                        {
                            mark3 = false;
                            testvec = wlUtil.Lerp(testvec, new Vector3(testvec.x - tx / 1.5f, 0, 0), 0.3f * (mPlayer.GetRunSpeed() / mPlayer.mRunSpeed));
                        }
                        // When x reaches 0 the offset is zeroed, the run effect is turned off and
                        // the follow view takes over as Running.
                        if (testvec.x <= 0)
                        {
                            mPlayer.ControlRunEffect(false);
                            testvec = new Vector3(0, 0, 0);
                            mState = CameraState.Running;
                        }
                    }
                }
            }

            mCurrentDistance = Mathf.Lerp(mCurrentDistance,
                                     mCameraAttribute.distance,
                                     Time.deltaTime * mDistanceDamping);

            Vector3 pos = mTarget.position;
            pos -= (mTarget.forward * mCurrentDistance);
            // During this intro the base height is fixed at 4 in world space rather than following
            // the target's height. testvec is added unrotated, so the offset is in world axes.
            pos = new Vector3(pos.x, 4f, pos.z);
            mTransform.position = pos + testvec;
            mTransform.LookAt(mTarget.position + mTarget.up * mCurrentLookatHeight);
        }
    }

    /// <summary>
    /// One frame of the map 2 intro. It has the same structure as StartRunWS, but steps are half as
    /// fast, there is no hold period, height follows the target, and the hand-off to Running is
    /// conditional.
    /// </summary>
    private void StartRunLT()
    {
        mRotation = mPlayer.GetForwardRotation();
        RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance() + 8, 
                                                    ref mPosition , ref mRotationRot , ref mDir );
        mRotation = mRotationRot;
        Vector3 targetPos = mTarget.position + mRotation * mPositionRun;
        mEuler = mRotation.eulerAngles;
        mEuler.x = 20.0f;
        if (mPlayer.IsInAir())
        {
			// In the air the slide animation is crossfaded in, unless a shockwave is active.
			if( !mPlayer.mInShockWave )
			{
            	mPlayer.mAnimation.CrossFade("slide", 0.1f);
			}
            mPlayer.ControlRunEffect(false);
        }
        else
        {
            mPlayer.ControlRunEffect(true);
        }
        {
            effectTotalTimeTag -= Time.deltaTime;
            effectTimeTag -= Time.deltaTime;

            if (mPlayer.isPause)
            {
                txLT = 0f;
                tyLT = 0f;
                tzLT = 0f;
                deltaTime = 0f;
            }
            else
            {
                deltaTime = Time.deltaTime;
                // The divisor is BASE_NUM * 2 = 0.6, so x moves at 12.235 / 0.6 ≈ 20.4 units per
                // second times delta.
                txLT = 12.235f / (BASE_NUM * 2) * deltaTime;
                tyLT = 22.8f / (BASE_NUM * 2) * deltaTime;
                tzLT = 54.5f / (BASE_NUM * 2) * deltaTime;
            }


            if (mark1)
            {
                testvecLT = wlUtil.Lerp(testvecLT, new Vector3(testvecLT.x - txLT, testvecLT.y - tyLT, testvecLT.z - tzLT), 0.3f * (mPlayer.GetRunSpeed() / mPlayer.mRunSpeed));
            }
            // Once y reaches 2.6, phase 1 stops at once and phase 2 continues lowering y and z,
            // with x moving only a hundredth of its step.
            if (testvecLT.y <= 2.6f)
            {
                mark1 = false;

                waitTime -= deltaTime;
                if (mark2)
                {
                    testvecLT = wlUtil.Lerp(testvecLT, new Vector3(testvecLT.x - txLT / 100, testvecLT.y - tyLT, testvecLT.z - tzLT), 0.3f * (mPlayer.GetRunSpeed() / mPlayer.mRunSpeed));
                }
                if (testvecLT.y <= 0)
                {
                    mark2 = false;
                    // After y reaches 0, y and z are zeroed and x shrinks at twice its step until
                    // it reaches 0.
                    if (mark3)
                    {
                        testvecLT = wlUtil.Lerp(testvecLT, new Vector3(testvecLT.x - 2 * txLT, 0, 0), 0.3f * (mPlayer.GetRunSpeed() / mPlayer.mRunSpeed));
                    }
                    if (testvecLT.x <= 0)
                    {
                        mark3 = false;
                        mPlayer.ControlRunEffect(false);
                        testvecLT = new Vector3(0, 0, 0);
                        // The switch to Running waits until fist-survive and shockwave are both
                        // off and the init speed panel time has run out. Until then the offset
                        // stays at zero and this branch runs again each frame.
                        if (!mPlayer.mFistSurvive && !mPlayer.mInShockWave && 
                            UIManager.Instance.mGameMainScript.mInitSpeedPanel.MTime <= 0)
                        {
                            mState = CameraState.Running;
                        }
                    }
                }
            }

            // While mTime is positive the height eases toward target height plus preset height.
            // After that it snaps, so the camera tracks jumps exactly.
            if (mTime > 0)
            {
                mCurrentHeight = Mathf.Lerp(mCurrentHeight,
                                    mTarget.position.y + mCameraAttribute.height,
                                    Time.deltaTime * mHeightDamping);
                mTime -= deltaTime;
            }
            else
            {
                mCurrentHeight = mTarget.position.y + mCameraAttribute.height;
            }

            mCurrentDistance = Mathf.Lerp(mCurrentDistance,
                                     mCameraAttribute.distance,
                                     Time.deltaTime * mDistanceDamping);

            Vector3 pos = mTarget.position;
            pos -= (mTarget.forward * mCurrentDistance);
            pos = new Vector3(pos.x , mCurrentHeight ,pos.z);
            mTransform.position = pos + testvecLT;
            // While the fist survives, the camera stares at the fist for fistTime seconds and then
            // turns back toward the usual look point at 3 × delta per frame, not by snapping.
            if (mPlayer.mFistSurvive)
            {
                fistTime -= deltaTime;
                if (fistTime >= 0)
                {
                    mTransform.LookAt(mPlayer.mFist.transform);
                }
                else
                {
                    mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mTarget.position + mTarget.up * mCurrentLookatHeight - mTransform.position), 3.0f * deltaTime);
                }
            }
            else
            {
                mTransform.LookAt(mTarget.position + mTarget.up * mCurrentLookatHeight);
            }
        }
    }
    
    /// <summary>
    /// Moves toward targetPos while turning to face lookPos; LateUpdate uses a fixed 16.6 × delta
    /// weight for both. The value passed as dt is stored in mLookDamp.
    /// </summary>
    public void MoveLook( Vector3 targetPos , Vector3 lookPos, float dt )
    {
        mTargetPos = targetPos;
        mLookPos = lookPos;
        mLookDamp = dt;
        mState = CameraState.MoveLook;
    }

    /// <summary>
    /// Jumps to targetPos at once. FixedLook then turns toward tran every frame, so tran must stay
    /// non-null while this state is active.
    /// </summary>
    public void FixedLook( Vector3 targetPos , Transform tran)
    {
        mLookTransform = tran;
        mTargetPos = targetPos;
        mTransform.position=mTargetPos;
        mState=CameraState.FixedLook;
    }

    /// <summary>
    /// Orbits the camera around lookPos until it reaches rotateTarget, keeping its distance to
    /// lookPos; see the RotateLook case in LateUpdate.
    /// </summary>
    public void RotateLook( Quaternion rotateTarget , Vector3 lookPos, float dt )
    {
        mRotateTarget = rotateTarget;
        mLookPos = lookPos;
        mLookDamp = dt;
        mState = CameraState.RotateLook;
    }

    /// <summary>
    /// Control points for iTween.PointOnPath. The point found at each percent is added as an offset
    /// to the look target's position.
    /// </summary>
    public Vector3[] mPath;
    public float mPathDuration;
    public float mElapsedTime;
    public float mLookDamp;

    public Quaternion mRotateTarget;
    public Vector3 mRotateAxis;

    private Quaternion mControllRotation;
    private Vector3 mControllPosition;

    /// <summary>
    /// Culling mask saved in ShowBoss and restored when mIsNeedOpenCamera is handled in StartRun,
    /// Running, Robot or Crab.
    /// </summary>
    private int mCullingMask;
    private Player mPlayer;
    /// <summary>
    /// Set by ShowBoss. The next frame in StartRun, Running, Robot or Crab restores the boss
    /// camera, UI, culling mask and skybox, then clears it.
    /// </summary>
    private bool mIsNeedOpenCamera;

    /// <summary>
    /// Starting offset for CatchPlayer. It decays to zero, so the camera settles into its fixed
    /// spot near the boss.
    /// </summary>
    public Vector3 mCatchLerpPos;

    private GameObject clone1 ;
    /// <summary>
    /// Follows the path around a fixed point. Clearing mLookTransform is what makes LateUpdate use
    /// mLookPos. func runs once, after both totalTime seconds have elapsed and the path has reached
    /// its end.
    /// </summary>
    public void PathLookTarget(Vector3[] path, Vector3 lookPos, float dt, EventDelegate.Callback func = null, float totalTime = 0)
    {
        mState = CameraState.PathLookTarget;
        mPath = path;
        mLookTransform = null;
        mLookPos = lookPos;
        mElapsedTime = 0.0f;
        mPathDuration = dt;
        mLookEnd = func;
        mTotalLookTime = totalTime;
    }

    /// <summary>
    /// Follows the path around a moving transform. LateUpdate uses a much faster weight in this
    /// case, so the camera stays close to the transform as it moves.
    /// </summary>
    public void PathLookTarget(Vector3[] path, Transform tran, float dt, EventDelegate.Callback func = null, float totalTime = 0)
    {
        mState = CameraState.PathLookTarget;
        mPath = path;
        mLookTransform = tran;
        mElapsedTime = 0.0f;
        mPathDuration = dt;
        mLookEnd = func;
        mTotalLookTime = totalTime;
    }

    /// <summary>
    /// Point watched in EndRun; set by Dead and FallDead.
    /// </summary>
    Vector3 mLookAtPos;
    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the follow states read the target's
    /// final position for that frame.
    /// </summary>
    void LateUpdate()
    {
        // In free camera mode a MouseLook component is added once and the player is paused. When
        // the mode is turned off, the component is removed and the player resumed. No state logic
        // runs while the mode is on.
        if (IsFreeCamera)
        {
            MouseLook mouseLook = this.GetComponent<MouseLook>();
            if (mouseLook == null)
            {
                Player.Instance.Pause();
                this.gameObject.AddComponent<MouseLook>();
            }
            return;
        }
        MouseLook mLook = this.GetComponent<MouseLook>();
        if (mLook != null)
        {
            Destroy(mLook);
            Player.Instance.Resume();
        }
        switch (mState)
        {
            case CameraState.Init:
                break;
            case CameraState.StartRun:
                {
                    // While a mini-game has taken camera control, this state leaves the transform
                    // alone.
                    if (GameManager.Instance.IsInMiniGame() &&
                        GameManager.Instance.MiniGame.IsTakeCameraControl())
                    {
                        break;
                    }
                    // Undoes ShowBoss. The boss camera stays off only during an in-stage remote
                    // gift task.
                    if (mIsNeedOpenCamera)
                    {
                        if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
                        {
                            if( StageManager.Instance.GetTaskType() != (int)Task.TaskType.TASK_GIFT_GET_REMOTE )
                            {
                                mPlayer.mBoss.mCamera.SetActive(true);
                            }
                        }
                        else
                        {
                            mPlayer.mBoss.mCamera.SetActive(true);
                        }

                        mIsNeedOpenCamera = false;
                        mPlayer.mBoss.mBackGroundEffects.SetActive(false);
                        UIManager.Instance.mGameMain.SetActive(true);
                        camera.cullingMask = mCullingMask;
                        camera.clearFlags = CameraClearFlags.Skybox;
                        UIManager.Instance.mBossShowName.gameObject.SetActive(false);
                    }

                    // The intro variant is chosen by map id: 1 uses StartRunWS and 2 uses
                    // StartRunLT. Any other id logs an error, and the camera does not move that
                    // frame.
                    int nMapId = RegionManager.Instance.GetMapId();
                    if (nMapId == 1)
                    {
                        StartRunWS();
                    }
                    else if (nMapId == 2)
                    {
                        StartRunLT();
                    }
                    else
                    {
                        Debug.LogError("MapID Not Find!");
                    }
                }
                break;
            case CameraState.RoleScale:
                // Moves a fixed 30 percent of the way per frame toward a far offset behind the
                // region point 8 units ahead of the player, and turns to face the player.
                mRotation = mPlayer.GetForwardRotation();
                RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance() + 8,
                                                            ref mPosition, ref mRotationRot, ref mDir);
                mRotation = mRotationRot;
                Vector3 targetPos = mTarget.position + mRotation * mPositionScale;
                mTransform.position = wlUtil.Lerp(mTransform.position, targetPos, 0.3f);
                mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mPlayer.transform.position - mTransform.position), 0.3f);
                break;
            case CameraState.RoleShow:
                break;
            case CameraState.Running:
                if (GameManager.Instance.IsInMiniGame() &&
                    GameManager.Instance.MiniGame.IsTakeCameraControl())
                {
                    break;
                }
                if (mIsNeedOpenCamera)
                {
                    if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
                    {
                        if( StageManager.Instance.GetTaskType() != (int)Task.TaskType.TASK_GIFT_GET_REMOTE )
                        {
                            mPlayer.mBoss.mCamera.SetActive(true);
                        }
                    }
                    else
                    {
                        mPlayer.mBoss.mCamera.SetActive(true);
                    }

                    mIsNeedOpenCamera = false;
                    mPlayer.mBoss.mBackGroundEffects.SetActive(false);
                    UIManager.Instance.mGameMain.SetActive(true);
                    camera.cullingMask = mCullingMask;
                    camera.clearFlags = CameraClearFlags.Skybox;
                    UIManager.Instance.mBossShowName.gameObject.SetActive(false);
                }
                if (mTime > 0)
                {
                    mCurrentHeight = Mathf.Lerp(mCurrentHeight,
                                    mTarget.position.y + mCameraAttribute.height,
                                    Time.deltaTime * mHeightDamping);
                    // Counts down three times faster than in StartRunLT, so the height easing
                    // lasts a third as long.
                    mTime -= Time.deltaTime * 3;
                }
                else
                {
                    mCurrentHeight = mTarget.position.y + mCameraAttribute.height;
                }
                mCurrentDistance = Mathf.Lerp(mCurrentDistance,
                                         mCameraAttribute.distance,
                                         Time.deltaTime * mDistanceDamping);
                // Stops adding once it passes 1, so it ends between 1 and 1 plus one frame's
                // delta. That slight overshoot makes the look point a little higher than
                // lookAtHeight.
                if (mCameraTime <= 1)
                {
                    mCameraTime += Time.deltaTime;
                }
                Vector3 pos = mTarget.position;
                pos -= (mTarget.forward * mCurrentDistance);
                pos = new Vector3(pos.x, mCurrentHeight, pos.z);
                mTransform.position = pos;
                mTransform.LookAt(mTarget.position + mTarget.up * mCurrentLookatHeight*mCameraTime);
                
                break;
            case CameraState.UnderControl:
                // The offset is rotated by the player's forward rotation and approached halfway
                // each frame. The rotation only eases toward the given euler after a fall death.
                mTransform.position = wlUtil.Lerp(mTransform.position, mTarget.position + mPlayer.GetForwardRotation()*mControllPosition , 0.5f);
                if (mPlayer.mIsFallDead)
                {
                    mTransform.rotation = Quaternion.Lerp(mTransform.rotation, mControllRotation , 0.1f);
                }
                break;
            case CameraState.EndRun:
                // Drifts toward the death spot at mPositionDamping × delta while always looking at
                // the death point.
                mTransform.position = wlUtil.Lerp( mTransform.position , 
                                                    mDeathDstPosition , Time.deltaTime * mPositionDamping );
                mTransform.LookAt( mLookAtPos  );
                break;
            case CameraState.Ropeway:
                MoveOnRopeway();
                mTransform.rotation = Quaternion.LookRotation(mPlayer.mTransform.position - mTransform.position);
                break;
            // Returning here also skips the shake update for that frame. The rotation weight of 60
            // × delta reaches 1 at 60 fps, so the rotation mostly snaps.
            case CameraState.LookBoss:
                if (mPlayer.isPause)
                {
                    return;
                }
                mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mPlayer.mBoss.transform.position +new Vector3 (0,2,0)- mTransform.position), 60 * Time.deltaTime);
                mTransform.position = Vector3.Lerp(mTransform.position, mPlayer.mBoss.transform.position + mPlayer.mBoss.transform.rotation * mPlayer.mBoss.mShowBossPos , Time.deltaTime *4);
                break;
            // Saves the mask and shows only the boss and showboss layers on a solid colour, with
            // the main UI hidden and the player paused. The iTween from 1 to 1 over 1 second acts
            // as a timer that calls ResumeShowBoss when it completes.
            case CameraState.ShowBoss:
                if (mPlayer.isPause)
                {
                    return;
                }
                mCullingMask = camera.cullingMask;
                UIManager.Instance.mGameMain.SetActive(false);
                UIManager.Instance.mBossShowName.gameObject.SetActive(true);
                camera.cullingMask = (1<<LayerMask.NameToLayer("boss"))|(1<<LayerMask.NameToLayer("showboss"));
                camera.clearFlags = CameraClearFlags.SolidColor;
                mPlayer.mBoss.mBackGroundEffects.SetActive(true);
                mPlayer.Pause();
                iTween.ValueTo(gameObject, iTween.Hash(
                   "from", 1f,
                   "to", 1f,
                   "time", 1f,
                    "onupdate", "OnUpdate",
                    "oncomplete", "ResumeShowBoss",
                    "oncompletetarget", gameObject));
                if (mPlayer.mBoss.mCamera.activeSelf)
                {
                    mPlayer.mBoss.mCamera.SetActive(false);
                }
                // Tells the follow states to undo these changes on their next frame.
                mIsNeedOpenCamera = true;
                break;
            case CameraState.CatchPlayer:
                // The start offset loses about 3 × delta of itself per frame. The camera ends at
                // boss position plus boss rotation × (4, −2.8, 4), facing the boss.
                mCatchLerpPos = Vector3.Lerp(mCatchLerpPos, Vector3.zero, Time.deltaTime * 3);
                mTransform.position = mPlayer.mBoss.mTransform.position + mPlayer.mBoss.mTransform.rotation * new Vector3(4, -2.8f, 4) - mCatchLerpPos;
                mTransform.rotation = Quaternion.LookRotation(mPlayer.mBoss.mTransform.position - mTransform.position);
                break;
            case CameraState.PathLookTarget:
                {
                    if (mPlayer.isPause)
                    {
                        break;
                    }
                    // Roles other than the named flyer only advance along the path when isLook is
                    // false and the fist is not surviving. The named role always advances.
                    if(mPlayer.mRole.name != "alalei_flyer(Clone)")
                    {
                        if (!isLook && !mPlayer.mFistSurvive)
                        {
                            mElapsedTime += Time.deltaTime;
                        }
                    }
                    else
                    {
                        mElapsedTime += Time.deltaTime;
                    }
                    // Progress along the path is clamped to 0..1. After mPathDuration seconds the
                    // offset stays at the path's end point.
                    float percent = Mathf.Clamp01(mElapsedTime / mPathDuration);
                    Vector3 offset = iTween.PointOnPath(mPath, percent);
 
                    // After 1.2 s of waiting, isLook is true for the next 1.2 s. This pauses path
                    // progress for ordinary roles; afterward it is false again.
                    araleWaitShowTime1 -= Time.deltaTime;
                    if(araleWaitShowTime1 < 0)
                    {
                        araleShowTime -= Time.deltaTime;
                        if(araleShowTime >0)
                        {
                            isLook = true;
                        }
                        else
                        {
                            isLook = false;
                        }
                    }

                    if (mPlayer.IsInAir())
                    {
                        if (!mPlayer.mInShockWave)
                        {
                            mPlayer.mAnimation.CrossFade("slide", 0.1f);
                        }
                        mPlayer.ControlRunEffect(false);
                    }
                    else
                    {
                        mPlayer.ControlRunEffect(true);
                    }

                    if (mLookTransform == null)
                    {
                        // A fixed look point eases at 16.6 × delta, about 0.28 per frame at 60
                        // fps. A followed transform uses 133.3 × delta, which is at least 1 below
                        // 133 fps, so it effectively snaps.
                        mTransform.position = Vector3.Lerp(mTransform.position, mLookPos + offset, 16.6f * Time.deltaTime);
                        mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mLookPos - mTransform.position), 16.6f * Time.deltaTime);
                    }
                    else
                    {
                        mTransform.position = Vector3.Lerp(mTransform.position, mLookTransform.position + offset, 133.3f * Time.deltaTime);
                        mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mLookTransform.position - mTransform.position), 133.3f * Time.deltaTime);
                    }

                    if( mElapsedTime >= mTotalLookTime )
                    {
                        // The callback is cleared before it is called. A new PathLookTarget call
                        // made inside it can set its own callback without that callback being
                        // wiped here.
                        if( mLookEnd != null && percent >= 1.0f )
                        {
                            EventDelegate.Callback func = mLookEnd;
                            mLookEnd = null;
                            func();
                        }
                    }
                }
			break;
            case CameraState.FixedLook:
                mTransform.rotation = Quaternion.LookRotation(mLookTransform.position - mTransform.position);
                break;
            case CameraState.MoveLook:
                mTransform.position = Vector3.Lerp(mTransform.position, mTargetPos, 16.6f * Time.deltaTime);
                mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mLookPos - mTransform.position), 16.6f * Time.deltaTime);
                break;
            case CameraState.RotateLook:
                {
                    // Keeps the rotation from before this frame's step. The change between old and
                    // new rotation is applied to the offset from mLookPos, so the camera swings
                    // around that point at the same distance.
                    Quaternion s = mTransform.rotation;
                    mTransform.rotation = Quaternion.Lerp(mTransform.rotation, mRotateTarget, 16.6f * Time.deltaTime);
                    mTransform.position = ( mTransform.rotation * Quaternion.Inverse( s ) ) * (mTransform.position - mLookPos) + mLookPos;
                }
                break;
            // Turns toward mArmourViewIniPos without moving.
            case CameraState.MachineArmourStep1:
                mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mArmourViewIniPos - mTransform.position), Time.deltaTime * 4);
                break;
            case CameraState.MachineArmourStep2:
                // Moves a fixed 30 percent per frame toward the step 2 spot while turning toward
                // mArmourViewIniPos.
                mTransform.position = Vector3.Lerp(mTransform.position, mArmourViewIniPosStep2, 0.3f);
                mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mArmourViewIniPos - mTransform.position), Time.deltaTime * 4);
                break;
            case CameraState.MachineArmour:
                RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance(),
                                                        ref mPosition, ref mRotationRot, ref mDir);
                // The view offset is rotated by the region rotation at the player's distance. It
                // then grows each frame by +2 on x and −2 on z, so the camera keeps sliding out
                // frame by frame for as long as this state lasts.
                mTransform.position = Player.Instance.transform.position + mRotationRot * mArmourViewPosOffset2;
                mArmourViewPosOffset2.Set(mArmourViewPosOffset2.x + 2, mArmourViewPosOffset2.y, mArmourViewPosOffset2.z - 2);
                break;
            case CameraState.Wait:
                mTransform.rotation = Quaternion.LookRotation(mPlayer.mBoss.mTransform.position - mTransform.position);
                break;
            case CameraState.Robot:
                {
                    if (mIsNeedOpenCamera)
                    {
                        if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
                        {
                            if (StageManager.Instance.GetTaskType() != (int)Task.TaskType.TASK_GIFT_GET_REMOTE)
                            {
                                mPlayer.mBoss.mCamera.SetActive(true);
                            }
                        }
                        else
                        {
                            mPlayer.mBoss.mCamera.SetActive(true);
                        }

                        mIsNeedOpenCamera = false;
                        mPlayer.mBoss.mBackGroundEffects.SetActive(false);
                        UIManager.Instance.mGameMain.SetActive(true);
                        camera.cullingMask = mCullingMask;
                        camera.clearFlags = CameraClearFlags.Skybox;
                        UIManager.Instance.mBossShowName.gameObject.SetActive(false);
                    }
                    // Intro phases are chosen by robotTime. Above 2.2 the camera looks straight at
                    // the player; from 2.2 to 0 the look eases toward a point above and behind the
                    // player, scaled by mCameraSpeedInBoss. Both phases move to local (2.2, 2.5,
                    // 6.5).
                    if (robotTime > 2.2f)
                    {
                        robotTime -= Time.deltaTime;
                        mTransform.rotation = Quaternion.LookRotation(mPlayer.mTransform.position - mTransform.position);
                        mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(2.2f, 2.5f, 6.5f), Time.deltaTime);
                    }
                    else if (robotTime > 0)
                    {
                        robotTime -= Time.deltaTime;
                        mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mPlayer.mTransform.position + mPlayer.mTransform.rotation * new Vector3(0.8f, 1.5f, -1.5f) - mTransform.position), 2f * Time.deltaTime*mCameraSpeedInBoss);
                        mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(2.2f, 2.5f, 6.5f), Time.deltaTime*mCameraSpeedInBoss);
                    }
                    else if (robotBeatTime == 0)
                    {
                        mTransform.localPosition = new Vector3(2.2f, 2.5f, 6.5f);
                        mTransform.rotation = Quaternion.LookRotation(mPlayer.mTransform.position + mPlayer.mTransform.rotation * new Vector3(0.8f, 1.5f, -1.5f) - mTransform.position);
                    }
                    else
                    {
                        robotBeatTime -= Time.deltaTime;
                        // Beat sequence: above 1 s it pulls back to local z 13 and looks at the
                        // boss; from 1 to 0.5 s it holds there; below 0.5 s it returns to z 6.5
                        // looking at the player.
                        if (robotBeatTime >= 1)
                        {
                            mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(2.2f, 2.5f, 13f), Time.deltaTime * 5);
                            mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mPlayer.mBoss.mTransform.position - mTransform.position), 5 * Time.deltaTime);
                        }
                        else if (robotBeatTime >= 0.5f)
                        {
                            mTransform.localPosition = new Vector3(2.2f, 2.5f, 13f);
                            mTransform.rotation = Quaternion.LookRotation(mPlayer.mBoss.mTransform.position - mTransform.position);
                        }
                        else 
                        {
                            mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(2.2f,2.5f, 6.5f), Time.deltaTime * 5);
                            mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mPlayer.mTransform.position + mPlayer.mTransform.rotation * new Vector3(0.8f, 1.5f, -1.5f) - mTransform.position), 5 * Time.deltaTime);
                        }
                        if (robotBeatTime <= 0)
                        {
                            robotBeatTime = 0;
                        }
                    }
                }
                break;
            case CameraState.RobotTakeMagnet:
                {
                    // Eases to local (0, 3, 12) while looking at the player; the else branch snaps
                    // to that pose.
                    if (robotTakeTime > 0)
                    {
                        robotTime -= Time.deltaTime;
                        mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mPlayer.mTransform.position  - mTransform.position), Time.deltaTime * 4);
                        mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(0, 3f, 12), Time.deltaTime * 4);
                    }
                    else
                    {
                        mTransform.rotation = Quaternion.LookRotation(mPlayer.mTransform.position  - mTransform.position);
                        mTransform.localPosition = new Vector3(0, 3f, 12);
                    }
                }
                break;
            case CameraState.RobotDead:
                robotDeadTime -= Time.deltaTime;
                mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(0, 4f, -8), Time.deltaTime * 3);
                // For the first 0.4 s the camera stares straight at the player. It then eases
                // toward a point 3 units above the player while drifting to local (0, 4, −8).
                if (robotDeadTime >= 1.2f)
                {
                    mTransform.rotation = Quaternion.LookRotation(mPlayer.mTransform.position - mTransform.position);
                }
                else
                {
                    mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mPlayer.mTransform.position + new Vector3(0, 3f, 0) - mTransform.position), Time.deltaTime * 3.5f);
                }
                // When the timer ends the camera goes back to Running, is reparented under the
                // target's parent and has its timer reset.
                if (robotDeadTime <= 0)
                {
                    mState = CameraState.Running;
                    mTransform.parent = mTarget.parent;
                    robotDeadTime = 1.6f;
                }
                break;
            case CameraState.Crab:
                {
                    if (mIsNeedOpenCamera)
                    {
                        if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
                        {
                            if (StageManager.Instance.GetTaskType() != (int)Task.TaskType.TASK_GIFT_GET_REMOTE)
                            {
                                mPlayer.mBoss.mCamera.SetActive(true);
                            }
                        }
                        else
                        {
                            mPlayer.mBoss.mCamera.SetActive(true);
                        }

                        mIsNeedOpenCamera = false;
                        mPlayer.mBoss.mBackGroundEffects.SetActive(false);
                        UIManager.Instance.mGameMain.SetActive(true);
                        camera.cullingMask = mCullingMask;
                        camera.clearFlags = CameraClearFlags.Skybox;
                        UIManager.Instance.mBossShowName.gameObject.SetActive(false);
                    }
                    // During a QTE the camera moves over 1.9 s to local (5, 0, 13), yawed −165,
                    // then holds there. crabQTETime is not reset in this class, so later QTEs hold
                    // the final pose.
                    if (crabQTE)
                    {
                        if (crabQTETime > 0)
                        {
                            crabQTETime -= Time.deltaTime;
                            mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(5f , 0 , 13), Time.deltaTime * 3);
                            mTransform.localRotation = Quaternion.Lerp(mTransform.localRotation, Quaternion.Euler(0, -165, 0), Time.deltaTime * 3);
                        }
                        else
                        {
                            mTransform.localPosition = new Vector3(5f, 0, 13);
                            mTransform.localRotation = Quaternion.Euler(0, -165, 0);
                        }
                    }
                    else
                    {
                        // Crab intro: above 1.7 the camera looks straight at the player and drifts
                        // slowly; from 1.7 to 0 it eases to a fixed local pose at
                        // mCameraSpeedInBoss; after that it holds the pose.
                        if (crabTime > 1.7f)
                        {
                            crabTime -= Time.deltaTime;
                            mTransform.rotation = Quaternion.LookRotation(mPlayer.mTransform.position - mTransform.position);

                            mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(1.4f, 3.98f, 10.5f), Time.deltaTime * 0.7f);
                        }
                        else if (crabTime > 0)
                        {
                            crabTime -= Time.deltaTime;
                            mTransform.localRotation = Quaternion.Lerp(mTransform.localRotation, Quaternion.Euler(15, -175.7f, 0.46f), Time.deltaTime * mCameraSpeedInBoss);
                            mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, new Vector3(1.4f, 3.98f, 10.5f), Time.deltaTime * mCameraSpeedInBoss);
                        }
                        else
                        {
                            mTransform.localPosition = new Vector3(1.4f, 3.98f, 10.5f);
                            mTransform.localRotation = Quaternion.Euler(15, -175.7f, 0.46f);
                        }
                    }
                }
                break;
        }

        // Shake runs after the state step so its jitter sits on top of the pose for this frame.
        // States that return early skip it.
        if (mShakeImpulse > 0)
        {
            UpdateShakeImpulse();
        }
    }

    // Show Boss 相机动画结束处理
    void ResumeShowBoss()
    {
        mPlayer.mBoss.ResumeShowBoss();
    }

    /// <summary>
    /// Starts the run intro. Both intro variants read mTarget, so the target has to be set before
    /// LateUpdate next runs.
    /// </summary>
    public void FollowStart(Transform target)
    {
        mTarget = target;
        mState = CameraState.StartRun;
        RestData();
    }

    /// <summary>
    /// The state is chosen by the boss name: "robot" gives Robot, "crab" gives Crab, and any other
    /// boss or no boss gives Running.
    /// </summary>
    public void Follow(Transform target)
    {
        RestData();
        mTarget = target;
        if (mPlayer.mBoss != null)
        {
            if (mPlayer.mBoss.mBossName == "robot")
            {
                mState = CameraState.Robot;
            }
            else if (mPlayer.mBoss.mBossName == "crab")
            {
                mState = CameraState.Crab;
            }
            else
            {
                mState = CameraState.Running;
            }
        }
        else
        {
            mState = CameraState.Running;
        }
    }

    /// <summary>
    /// Replaces any shake in progress rather than adding to it.
    /// </summary>
    public void Shake(float impulse)
    {
        mShakeImpulse = impulse;
    }

    /// <summary>
    /// The death spot is behind and slightly above pos, using the camera's current rotation, so the
    /// result depends on where the camera was facing.
    /// </summary>
    public void Dead(Vector3 pos)
    {
        mState = CameraState.EndRun;
        mLookAtPos = pos;
        mDeathDstPosition = pos + mTransform.rotation * mPositionDeath;
    }

    /// <summary>
    /// Same as Dead, but the spot is 15.3 up instead of 0.3.
    /// </summary>
    public void FallDead(Vector3 pos)
    {
        mState = CameraState.EndRun;
        mLookAtPos = pos;
        mDeathDstPosition = pos + mTransform.rotation * mPositionFallDeath;
    }

    /// <summary>
    /// Jitters world y and z by up to ±impulse. The impulse is then scaled by (1 − 4 × delta) per
    /// frame, about 0.93 at 60 fps. It is set to 0 below 0.01, which stops LateUpdate calling this
    /// method.
    /// </summary>
    public void UpdateShakeImpulse()
    {
        mTransform.position += new Vector3(0, UnityEngine.Random.Range(-mShakeImpulse, mShakeImpulse), UnityEngine.Random.Range(-mShakeImpulse, mShakeImpulse));
        mShakeImpulse -= Time.deltaTime * mShakeImpulse * 4;
        if (mShakeImpulse < 0.01f)
        {
            mShakeImpulse = 0;
        }
    }

    /// <summary>
    /// The offset is applied in LateUpdate relative to the target and rotated by the player's
    /// forward direction. The euler rotation is only used after a fall death.
    /// </summary>
    public void StartController(Vector3 offset, Vector3 euler)
    {
        mControllRotation = Quaternion.Euler(euler);
        mControllPosition = offset;
        mState = CameraState.UnderControl;
    }

    /// <summary>
    /// Returns to the plain follow view without resetting intro data.
    /// </summary>
    public void EndController()
    {
        mState = CameraState.Running;
    }

    /// <summary>
    /// The camera point on the ropeway path is in region-local space and is converted to world
    /// space with the region transform, at the player's current percent along the ropeway.
    /// </summary>
    public void MoveOnRopeway()
    {
        mTransform.position = mPlayer.mRopeway.mRegionTransform.position + mPlayer.mRopeway.mRegionTransform.rotation * mPlayer.mRopeway.mCameraPathPoint.GetPosition(mPlayer.mRopeway.mPercent);
    }

    /// <summary>
    /// Resets every intro counter, offset and phase flag, plus the path-look timers, so StartRun
    /// and PathLookTarget start from the beginning. FollowStart and Follow both call it.
    /// </summary>
    public void RestData()
    {
        testvecLT = new Vector3(24.47f, 22.8f, 54.5f);
        waitTime = 2f;
        txLT = 12.235f / BASE_NUM;
        tyLT = 22.8f / BASE_NUM;
        tzLT = 54.5f / BASE_NUM;
        effectTag = true;
        effectTimeTag = 0.1f;
        effectTotalTimeTag = 0.5f;
        deltaTime = 0.005f;
        testvec = new Vector3(54f, 54.2f, 81f);
        tx = 27f / BASE_NUM;
        ty = 54.2f / BASE_NUM;
        tz = 81f / BASE_NUM;
        fistTime = 2.2f;
        mark1 = true;
        mark2 = true;
        mark3 = true;

        mCameraTime = 0;

        araleShowTime = 1.2f;
        isLook = false;
        araleWaitShowTime1 = 1.2f;
    }
}
