/*
 * Drives the running character for a whole run: lane changes, jumps, slides, flight, health,
 * score, coins and experience, the equipment list, boss battles and the step-by-step death and
 * continue sequence. The order of calls is fixed: Awake and Start cache scene objects and layer
 * masks, SetCurRole attaches a character model, and StartGame resets the run and calls InitPlayer,
 * which Continue also reuses after a death. Update runs the timers, the death logic and swipe
 * input. FixedUpdate advances mDistanceOnPath through RegionManager, adds the lane offset,
 * raycasts for the ground height and integrates the air height, and LateUpdate fires the equipped
 * gun. Death is a small state machine in Dead(), called each Update while IsDead() holds, which
 * ends either in the result screen or in Continue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static DataCharacters;
using static DataExps;
using static DataChallenge;
using System;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Score per unit of distance; FixedUpdate multiplies it by the distance step and by mMulti.
	/// </summary>
	public const int DISTANCE_SCORE = 3;
	/// <summary>
	/// Score per coin; AddCoin multiplies it by the final coin count and by mMulti.
	/// </summary>
	public const int GOLD_SCORE = 5;
	public const int ITEM_SCORE = 50;
	public const int KICK_SCORE = 50;
	public const int BOSSBULLET_SCORE = 500;
	/// <summary>
	/// Damage per unit of hit strength; SubHealth multiplies its argument by this, so a standard
	/// hit of 1 removes 70 health.
	/// </summary>
	public const float COLLIDE_SUB_HP = 70F;
	/// <summary>
	/// Base score needed before the first boss; StartGame scales it by (mMulti + 1) / 2, so mMulti
	/// 1 gives 30000 and mMulti 3 gives 60000.
	/// </summary>
	public const int BOSS_SHOWUP_SCORE = 30000;
	public const int KICK_ROLE_EXP = 2;	//被飞的主角加的经验
	public const int KICK_ITEM_EXP = 1;	//被飞的物品加的经验
	
	private float mFistShowTime = 1f;
	public bool payMark = false;
	public float gravityParam = 0f;
	private float mDelayTime;
	private float mTimeMark = 0f;
	private bool mFistDispear = false;
	public bool mFistSurvive = false;
	public GameObject mFist;
	public bool mInShockWave = false;
	/// <summary>
	/// Seconds left on the screen blur; FixedUpdate enables the camera screen effect while this is
	/// non-zero and switches it off when it runs out.
	/// </summary>
	public float mScreenFuzzyTime {get;set;}
    public GameObject mScreenFuzzyEffect {get;set;}
    private bool mFirstAddHp = true;
	//默认状态下的速度
	public float mRunSpeed = 23;
	/// <summary>
	/// Score multiplier from the experience table; AddExp and MultiRateUp set it from the current
	/// level data, and every score award is multiplied by it.
	/// </summary>
	private int mMulti = 1;
	public Transform mArale {get;set;}
	public GameObject mHead {get;set;}
	
	private float HEIGHT_INAIR = 0.2f;
	/// <summary>
	/// Strafe progress per second, in lanes; at 9 a one-lane move takes about 0.11 s in
	/// GetStrafePosition.
	/// </summary>
	private float mStrafeSpeed = 9;
	/// <summary>
	/// Sideways distance between neighbouring lanes; lane indices run from MIN_LINE_NUM to
	/// MAX_LINE_NUM, so the outer lanes sit one width either side of the path centre.
	/// </summary>
	private float mLaneWidth = 2.8f;
	
	//主角演都速度的上限
	private const int MAX_RUN_SPEED=32;	
	/// <summary>
	/// Score at which the speed bonus is full; at 100000 points with mRunSpeed 23 the base speed is
	/// 23 + 0.5 * (32 - 23) = 27.5.
	/// </summary>
	private const float MAX_SPEED_SCROE = 200000;
	
	// 大招加速度
	private const float ROLE_SPEEDUP_SPEED = 10f;
	public int mElectrodeCount{get;set;}
	public int mElectrodeMax{get;set;}
	
    public bool mAreadyFuzzy{get;set;}
	public bool mIsInMachineArmour = false;
	public GameObject mRoleElectrical;
	public GameObject mDragonFire{get;set;}
	public float mDragonFireTime{get;set;}
	public bool mIsShockCleaner = false;
	private bool mIsStopHit = false;
	private float mHitTime = 0f;
	private GameObject ShockCleaner;
	public bool mIsCatchByBoss{get;set;}
	public bool mNotNeedMove{get;set;}
	public bool mInGameOver = false;
	public bool IsPauseCtrl {get;set;}
	/// <summary>
	/// Pickups being pulled toward the player; FixedUpdate moves each one every step and
	/// OnPowerUpFlyEnd removes it once it arrives. Start creates the list.
	/// </summary>
	private List<GameObject> mGold;
	
	/// <summary>
	/// Countdown started by AddHp when it heals a player at zero health; while it runs, dropping
	/// back to zero health kills at once instead of through the slowdown.
	/// </summary>
	private float mDiedTime = 0f;
	private bool mIsNeedCountDiedTime = false;
	/// <summary>
	/// Active equipment instances taken from the map pool. Most speed, invulnerability and coin
	/// queries loop over this list.
	/// </summary>
	public List<Equipment> mEquips = new List<Equipment>();
	
	private float mAddSpeed;
	public bool isDoubleEarn = false;
	public bool mIsChangeBig = false;
	public bool mIsInAddHp = false;
	
	private bool mIsNeedUpdateCoin = false;
	public int mTutorial = 0;
	private bool webMusicConfigflag;
	
	public GameObject mShield{get;set;}
	public GameObject mEffectRun;
	private GameObject effect;
	public bool mEffectRunTag = false;

	public GameObject mEffectWuDi;
	public GameObject mEffectFengxian;
	public ChallengeScene mChallengeObject;
	public bool mInRush = false;
	public GameObject mCleaner{get;set;}
	private PoolableReference<AudioObject> mSuodaoSound = null;
	public GameObject mEffectDizzy;
	public GameObject mMultplier {get;set;}
	public GameObject mSling {get;set;}
	public GameObject mEffectLand;
	public GameObject mEffectGold;
	public GameObject mEffectStar;
	public GameObject mEffectGoldBig;
	public GameObject mEffectHuiZhang;
    public GameObject mEffectTrail;

	public Animation mAnimation;
	public Transform mTransform;
	public GameObject mRole;
	public Vector3 mRoleOriginalSize;
	private Quaternion mOriRotation;
	public Transform mShadow;
    public bool mIsReallyDied = false;
    /// <summary>
    /// Challenge definitions copied from the data manager in StartGame; entries are compared by
    /// their score field.
    /// </summary>
    public List<DataChallenge.ChallengeItem> mChallenges;
    /// <summary>
    /// Points still needed for the current challenge; AddScore subtracts every award from it.
    /// </summary>
    public int mCurChallengeScore = 0;
    public bool mIsInCreateBoss = false;
    public Vector3 mChallengerPos;
    public GameObject mSuccessBar;
    public GameObject mFallWaterEffect;
    /// <summary>
    /// The slow-motion fields hold the three phases UpdateGameSpeed walks through: ramp down, hold,
    /// ramp up. They are filled by SlowTime.
    /// </summary>
    private float mSlowStartTime;
    private float mSlowDurationTime;
    private float mSlowEndTime;
    private float mSlowStartSpeed;
    private float mSlowEndSpeed;
    private float mValue;

	public bool IsSlowTime{get;set;}
	
	public RegionManager mRegionManager;
	private wlController mController;
	private Quaternion mRotationForward;
	private Vector3 mGravityPos;
	
	/// <summary>
	/// Seconds of rush left; while positive, FixedUpdate shows the invulnerable effect, and when it
	/// drops below zero the bonus speed is cleared.
	/// </summary>
	private float mSpeedUpTime;
	/// <summary>
	/// Distance along the current region path; RegionManager.ForwardObject turns it into a position
	/// and rotation each fixed step.
	/// </summary>
	public float mDistanceOnPath;
	public float MAddSpeed
	{
		set
		{
			mAddSpeed =value;
		}
		get
		{
			return mAddSpeed;
		}
	}
	private float mFlickerTime;
	/// <summary>
	/// Forward speed while health is zero but death is not final; Update lowers it by 3 per second
	/// from 15 and finishes the death at 5, which takes about 3.3 s.
	/// </summary>
	private float mDeathSpeed;
	public GameObject[] mChars;
	public int mCurRoleId;
	public bool mInBattle;
	public bool isPause = false;
	public bool mIsFlappyBird = false;
	
	private GameObject mParticleCamera = null;
	public bool mCanSlideInAir = false;
	public bool mFindPreciousIntroEnd;
	public int mCurMapScore;

	public float mAnimationSpeed;
	
	// jump部分----------------------------------------------
	public float mJumpSpeed = 0;
	
	/// <summary>
	/// Initial upward speed of a normal jump. With ACCELERATION_JUMP 100 and the 1/1.4 height scale
	/// in UpdateAirHeight, the apex is about 37 * 37 / 200 / 1.4, roughly 4.9 units, after 0.37 s.
	/// </summary>
	public static float VELOCITY_JUMP = 37;
	public static float ACCELERATION_JUMP = 100;
	/// <summary>
	/// Gravity multiplier during a dive, so falling slows at 500 per second per second and
	/// UpdateDiveHeight skips the 1/1.4 scale.
	/// </summary>
	private static float DIVE_MULTIPLIER = 5;
	/// <summary>
	/// Current vertical speed in the air; UpdateAirHeight and UpdateDiveHeight clamp it to plus or
	/// minus mMaxVelocity.
	/// </summary>
	private float mUpwardVelocity;
	private float mMaxVelocity;
	
	//状态
	private DataCharacter character;
	private bool isRush;
	private bool isSlide;
	/// <summary>
	/// Height at which flight levels off; FlyStart sets it 24.2 above the take-off height.
	/// </summary>
	private float mFlyEndHeight;
	/// <summary>
	/// Target y while airborne; FixedUpdate writes it into the position after the air update.
	/// </summary>
	private float mAirHeight;
	/// <summary>
	/// Ground height under the player plus 0.3, or -10000 when no ground was found, which lets the
	/// air update fall without landing.
	/// </summary>
	private float mContactY;
	private bool mInAir;
	private int mBossShowNum = 0;
	private bool mInFly;
	private bool mSelfJump;
	/// <summary>
	/// True while a lane change is still being blended in GetStrafePosition.
	/// </summary>
	private bool mInStrafe;
	public bool mInSlide;
	public bool mIsSlideInAcross = false;	// 用于记录一个翻滚跨过事件更改jumpresult

	private bool mInDive;
	
	// 死亡
	private bool mInDeathRush = false;
	/// <summary>
	/// Forces IsDead() even with health left, and makes Update go straight to Dead() without the
	/// slowdown phase.
	/// </summary>
	public bool mIsNeedDied = false;

	public bool mInDragonMissile = false;
	public float mDragonMissileTime{get;set;}
	public float mCollideSysTime = 0f;
	
	private float mDeathRushTime = 0f;
	
	private float mExp;
	private int mPrevLane;
	private int mCurLane;
	/// <summary>
	/// Progress of the current lane change from 0 to 1; 1 means no change is pending.
	/// </summary>
	private float mCurStrafePercent;
	private static int MIN_LINE_NUM = -1;
	private static int MAX_LINE_NUM = 1;
	
	//绑定
	public bool mIsBindByBoss = false;
	
	/// <summary>
	/// Seconds of invulnerability left; Overwhelm only raises it and FixedUpdate counts it down.
	/// </summary>
	private float mOverwhelmTime = 0;
	private float mBlinkTime = 0f;
	
	/// <summary>
	/// Rotation and position Dead() moves the body toward during the death animation, and the time
	/// used for that movement.
	/// </summary>
	private Vector3 mDeathAngle;
	private Vector3 mDeathPosition;
	private float mDeathTime = 0;
	public CameraController mCamera;
	private GameObject mBossField;
	public Boss mBoss;
	public GameObject mShadowProto;
	private Vector3 mPosition;
	private Quaternion mRotation;
	private Vector3 mUpDir;
	public GameObject mAddHpEffects;
	public GameObject mDragonEffects;

	private DataExps.Exp mCurExpData;
	public GameObject[] mBosses;
	private float mCollideTime = 0;
	
	public Transform mAudioTransform;
	public GameObject mShadowShow;
	
	/// <summary>
	/// Real-time run clock; the RunTime task event gets the time since mStartTime minus the paused
	/// time.
	/// </summary>
	private float mStartTime = 0f;
	/// <summary>
	/// -1 means no pause is being timed; FixedUpdate stores the real time of the first paused step
	/// here.
	/// </summary>
	private float mPauseStartTime;
	private float mPauseTime = 0f;
	
	private float mFlyTime = 0;
	public bool mIsFallDead = false;
	public bool mIsInFallGame = false;
	
	/// <summary>
	/// Distance of the last step that found ground under the player.
	/// </summary>
	private float mLastLandDistance = 0f;
	/// <summary>
	/// Layer masks built in Start: terrain with obstacles, terrain only, and terrain again for
	/// GetTerrainLayer.
	/// </summary>
	private int mCanStandLayer = 0;
	private int mCanStandLayerOnlyTerrain = 0;
	private int mTerrainLayer = 0;

    public float mRopewaySpeed = 0;
	public Ropeway mRopeway = null;
	private RaycastHit mRay;

    public string mRopewayAnimation;

	private static Player mInstance = null;

	/// <summary>
	/// Looks up the scene's Player the first time it is used and marks it to survive scene loads;
	/// it returns null when none exists yet.
	/// </summary>
	public static Player Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<Player>();
				if (mInstance != null)
				{
					DontDestroyOnLoad(mInstance.gameObject);
				}
			}
			return mInstance;
		}
	}

	/// <summary>
	/// In the air the ground ray can also hit obstacles, so the player can land on top of them; on
	/// the ground it hits terrain only, so obstacles in the way do not lift the contact height.
	/// </summary>
	public int GetCanStandLayer()
	{
		if(mInAir)
		{
			return mCanStandLayer;
		}
		return mCanStandLayerOnlyTerrain;
    }

	public int GetTerrainLayer()
	{
		return mTerrainLayer;
	}

	public GameObject GetRole()
	{
		return mRole;
	}

	public GameObject GetBossField()
	{
		return mBossField;
	}

	public void SetAirHeight(float airheight)
	{
		mAirHeight = airheight;
	}

	/// <summary>
	/// Shows a shield flash under this transform that grows to scale 40 over 0.5 s and is destroyed
	/// as the tween ends.
	/// </summary>
	public void CreateShieldPop()
	{
		GameObject o = Instantiate (Resources.Load ("other/shieldeffect")) as GameObject;
		o.transform.parent = transform;
		o.transform.localPosition = new Vector3 (0, 1, 1);
		iTween.ScaleTo (o, iTween.Hash ("scale", new Vector3 (40, 40, 40), "isLocal", true, "time", 0.5f, "easeType", iTween.EaseType.linear));
		Destroy (o, 0.5f);
	}

	/// <summary>
	/// Queues o to be pulled in by FixedUpdate; pu is not read here, and the Powerup is looked up
	/// again when the object arrives. TTTB only adds a log line after ClearAllFlyGold has run.
	/// </summary>
	public void PowerupFlyToPlayer(GameObject o, Powerup pu)
	{
		if (TTTB) {
			Debug.Log ("!!!!!!");
		}
		mGold.Add (o);
	}

	/// <summary>
	/// Applies the pickup by passing the player's collider to the Powerup's trigger handler, as a
	/// real contact would, then drops the object from the queue. FixedUpdate calls it from a
	/// backward loop, so the removal does not skip entries.
	/// </summary>
	private void OnPowerUpFlyEnd(GameObject o)
	{
		Powerup pu = o.GetComponentInChildren<Powerup> ();
		if (pu == null) {
			Debug.LogWarning ("fly end null obj " + o.name + " " + o.activeInHierarchy);
		} else {
			pu.OnTriggerEnter (mPlayerCollider);
		}
		mGold.Remove (o);
	}

	/// <summary>
	/// Collects every queued pickup at once instead of waiting for it to arrive, empties the queue,
	/// and sets TTTB until InitPlayer clears it.
	/// </summary>
	public void ClearAllFlyGold()
	{
		for (int i = 0; i < mGold.Count; i++) {
			Powerup pu = mGold [i].GetComponentInChildren<Powerup> ();
			if (pu == null) {
				Debug.LogError ("fly end null obj");
			} else {
				pu.OnTriggerEnter (mPlayerCollider);
			}
		}
		mGold.Clear ();
		TTTB = true;
	}

	public void SetFlyTime(float time)
	{
		mFlyTime = time;
	}

	public float GetFlyTime()
	{
		return mFlyTime;
	}

	public void ResumeNormalState()
	{
		mInAir = false;
		mFrontCollider.Stand ();
		mSideCollider.Stand ();
	}

	/// <summary>
	/// Steps of Dead(): NORMAL starts the crash, CRASH and DIZZY wait on the crash clips, STAND
	/// opens the continue prompt and SHOWUI counts it down. FALL is set by the fall deaths and
	/// makes Dead() wait until _FallRoll moves on to STAND.
	/// </summary>
	private enum EN_DEADSTEP
	{
		NORMAL,
		CRASH,
		DIZZY,
		STAND,
		SHOWUI,
		MINIDEATH,
		FALL,
	};

	private Player.EN_DEADSTEP mDeadStep = Player.EN_DEADSTEP.NORMAL;
	
	private float mWaitContinueTime = 0;
	
	
	/// <summary>
	/// Score, coins, chests and level are kept as floats behind int properties; every read
	/// truncates.
	/// </summary>
	private float _mTotalDistance;
	private float _mLevel;
	private float _mCurScore;
	private float _mCurCoin;
	private float _mCurChest;
	private string _mContinueTimes;
	public float mTotalDistance
	{
		get
		{
			return _mTotalDistance;
		}
		set
		{
			_mTotalDistance = value;
		}
	}
	public int mLevel 
	{
		get 
		{
			return (int)_mLevel;
		}
		set 
		{
			_mLevel = value;
		}
	}
	public int mCurScore 
	{
		get
		{
			return (int)_mCurScore;
		}
		set
		{
			_mCurScore = value;
		}
	}
	public int mCurCoin 
	{
		get
		{
			return (int)_mCurCoin;
		}
		
		set 
		{
			_mCurCoin = value;
		}
	}
	public int mCurChest 
	{
		get 
		{
			return (int)_mCurChest;
		}
		set
		{
			_mCurChest = value;
		}
	}
	/// <summary>
	/// The continue count is stored as a string through SC with the key from User.Instance.GetKey()
	/// and converted back on every read, so the User instance must exist before it is touched.
	/// </summary>
	public int mContinueTimes 
	{
		get 
		{
			return SC.ToInt(User.Instance.GetKey(), _mContinueTimes);
		}
		set
		{
			_mContinueTimes = SC.FromInt(User.Instance.GetKey(), value);
		}
	}
	public float mHealth = 0;
	/// <summary>
	/// Input made at a time it cannot act; a queued jump fires on landing, and a queued roll fires
	/// when the current roll ends.
	/// </summary>
	private bool mQueuedJump = false;
	private bool mQueuedRoll = false;
	public SideCollider mSideCollider;
	public FrontCollider mFrontCollider;
	/// <summary>
	/// Update returns early in Show, LateUpdate and FixedUpdate act only in Run, and Dead is
	/// entered by the death paths.
	/// </summary>
	public enum RoleState
	{
		Show,		// 主角待机画面
		Run,		// 跑动状态 包括输入跳 左右 滑动翻滚
		Dead,		// 死了
	}
	
	private RoleState mState;
	private float mBossShowUpScore;
	private float mOldDeltaTime;
	
	/// <summary>
	/// Height of the last box obstacle hit, plus 1; Collide and Continue use it to lift the player
	/// above that obstacle.
	/// </summary>
	private float mColliderHeight = 0;
	
	/// <summary>
	/// Pooled gun instance and its firing settings from EquipGun; LateUpdate fires while
	/// mGunDuration is positive.
	/// </summary>
	private GameObject mGun = null;
	private GameObject mBullet = null;
	private float mGunDuration = 0;
	private float mGunDistance = 0;
	private float mGunFrequence = 0;
	private float mGunFireTime = 0;

	
	public Equipment mEquip;
	public GameObject mPreEquip;
	/// <summary>
	/// Skinned renderers of the current model, cached in StartGame for hiding, showing and
	/// flickering.
	/// </summary>
	private SkinnedMeshRenderer[] mRoleBody;
	public Collider mPlayerCollider;
	
	//设置主角是否已经落地
	public void TouchLeafEnd ()
	{
		mContactY = 6.6998f;
		mInAir = false;
	}
	
	public bool IsInFly ()
	{
		return mInFly;
	}
	
	//显示主菜单
	public void ShowMainMenu ()
	{
		mSideCollider.deactivateCollider ();
		mFrontCollider.deactivateCollider ();
		mState = Player.RoleState.Show;
		
		mAnimation = null;
		mShadow.gameObject.SetActive (false);
		
		StartCoroutine ("PlayIdleAnimations");

		mCamera.RoleShow ();
	}

	/// <summary>
	/// Next distance milestone announced by ShowCurDistance; it starts at 500 and grows by 500 each
	/// time it is passed.
	/// </summary>
	private float mDistanceSpace;
	
	/// <summary>
	/// Charge of the skill banner and the charge that fills it; SetRoleSkill reads the limit from
	/// the character data.
	/// </summary>
	public int mDragonCount = 0;
	public int mMaxDragonProp = 10;
	
	/// <summary>
	/// Health lost per unit of distance; with Awake's 0.08, running 100 units costs 8 health when
	/// the drain conditions in FixedUpdate hold.
	/// </summary>
	public float mEveryMeterLoseHp;
	private float mMaxHp;
	private float mHpAdd;
	
	/// <summary>
	/// Adds num to the saved item count for itemid and plays the item pickup effect.
	/// </summary>
	public void AddItem (int itemid, int num)
	{
		PlayGoldEffect (mEffectHuiZhang);
		int hasNum = User.Instance.GetItemNum (itemid);
		User.Instance.SetItemNum (itemid, hasNum + num);
	}

	public int GetCurCoin ()
	{
		return mCurCoin;
	}

	public int GetCurScore ()
	{
		return mCurScore;
	}

	/// <summary>
	/// Progress toward the next multiplier level as a fraction of the current level's experience
	/// requirement.
	/// </summary>
	public float GetLevelPercent ()
	{
		return  mExp / mCurExpData.exp;
	}

	private void OnHide ()
	{
		mSuccessBar.SetActive (false);
		mSuccessBar.transform.localPosition = mChallengerPos;
	}
	
	/// <summary>
	/// Every score source comes through here: the task system, the run and map totals and the
	/// challenge countdown are updated together and the score label refreshes.
	/// </summary>
	public void AddScore (int score)
	{
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.Score, score * 1f);
		mCurScore += score;
		mCurMapScore += score;
		mCurChallengeScore-= score;
		UIManager.Instance.mGameMainScript.UpdateScore ();
	}
	
	public void UpdateElectrodeSlot ()
	{
		UIManager.Instance.mGameMainScript.UpdateElectrodeSlot ();
	}
	
	/// <summary>
	/// Fires a banner effect flying to the power bar; the charge itself is added in
	/// _UpdatePowerBanner when the tween ends. Mini games skip it and add no charge.
	/// </summary>
	public void UpdatePowerBanner ()
	{
		if (GameManager.Instance.IsInMiniGame ()) {
			return;
		}
		GameObject o = Instantiate (mDragonEffects, new Vector3 (-0.4f, 1.6f, 2), Quaternion.identity) as GameObject;
		iTween.MoveTo (o, iTween.Hash ("position", new Vector3 (-0.85f, 1.75f, 2), "time", 0.3f, "easeType", iTween.EaseType.linear, "onComplete", "_UpdatePowerBanner", "onCompleteTarget", gameObject, "oncompleteparams", o));
	}
	
	/// <summary>
	/// Destroys the flying effect after 2 s and adds one charge, unless the banner is full and
	/// skills are released by hand. While dragon fire burns, the charge is counted but the bar is
	/// not refreshed. A full bar arms mInDragonMissile only when no flight, armour or gun is
	/// active.
	/// </summary>
	void _UpdatePowerBanner (GameObject o)
	{
		Destroy (o, 2);
		if (mDragonCount >= mMaxDragonProp && (GameManager.Instance.mManualReleaseSkill)) {
			return;
		}
		mDragonCount ++;
		if (mDragonFireTime != 0)
			return;
		UIManager.Instance.mGameMainScript.UpdatePowerBanner ();
		if (mDragonCount >= mMaxDragonProp && !mInDragonMissile && !mInFly && !mIsInMachineArmour && mGun == null) {
			mInDragonMissile = true;
		}
	}

	/// <summary>
	/// Float awards such as the per-step distance score are truncated; at speed 23 and a 0.02 s
	/// step, 0.46 * 3 = 1.38 gives 1 point.
	/// </summary>
	public void AddScore (float score)
	{
		AddScore ((int)score);
	}

	public float GetTotalDistance ()
	{
		return mTotalDistance;
	}

	public int GetContinueTimes ()
	{
		return mContinueTimes;
	}

	public int GetCurChest ()
	{
		return mCurChest;
	}

	/// <summary>
	/// Passes the coin to the first FlyBag in the list, if there is one.
	/// </summary>
	public void RemoveCoin (GameObject o)
	{
		if (mEquips.Count > 0) {
			for (int i = 0; i < mEquips.Count; i++) {
				if (mEquips [i].GetType () == typeof(FlyBag)) {
					(mEquips [i] as FlyBag).RemoveCoin (o);
					break;
				}
			}
		}
	}

	/// <summary>
	/// True if any speed source is active: jump speed, added speed, rush time, or an item with
	/// extra speed.
	/// </summary>
	public bool IsSpeedUp ()
	{
		if (mJumpSpeed > 0 || mAddSpeed > 0 || mSpeedUpTime > 0) {
			return true;
		}
		if (mEquips.Count > 0) {
			
			for (int i = 0; i < mEquips.Count; i++) {
				if (mEquips [i].GetExtraSpeed () > 0) {
					return true;
				}
			}
		}

		return false;
	}
	
	public bool IsStopForward {get;set;}
	public bool IsStopFalling {get;set;}

	/// <summary>
	/// Picks the speed in priority order: stopped, a mini game that has taken control, jump speed,
	/// then the slowing death speed unless a heal, rush or growth keeps the player going. Otherwise
	/// the score-scaled base plus added speed plus each item's extra speed is used. UpdateAnimSpeed
	/// calls it every frame, which is where the speed-line effect and the camera change switch on
	/// and off.
	/// </summary>
	public float GetRunSpeed ()
	{
		if(IsStopForward)
		{
			return 0f;
		}

		if (GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakePlayerControl ()) {
			return GameManager.Instance.MiniGame.GetSpeed ();
		}

		if (mJumpSpeed > 0) {
			return mJumpSpeed;
		}
		if (IsDead() && !mIsInAddHp && !mInRush && !mIsChangeBig)
			return mDeathSpeed;
		float speed = mRunSpeed + Mathf.Clamp (GetCurScore () / MAX_SPEED_SCROE, 0, 1) * (MAX_RUN_SPEED - mRunSpeed);
		float extraSpeed = mAddSpeed;
		if(mEquips.Count > 0)
		{
			for (int i=0; i<mEquips.Count; i++)
			{
				extraSpeed += mEquips[i].GetExtraSpeed();
			}
		}
		
		if (extraSpeed > 0)
		{
			if (!mEffectFengxian.activeSelf)
			{
				mEffectFengxian.SetActive(true);
				if(!IsInFly()) {
					GameManager.Instance.mMatEffect.mEffectIllumScene.Start(new Vector4(0.9f, 0.1f, 0, 0), 0.6f);
					mCamera.SetCameraAttribute(2);
					mCamera.mTime = 15f;
					iTween.ValueTo(mCamera.gameObject, iTween.Hash("from", 1f, "to", 0f, "onupdate", "OnUpdate", "onComplete", "SetCameraAttribute", "OnCompleteParams", 0, "time", 0.8f));
				}
			}
		}
		else
		{
			if (mEffectFengxian.activeSelf)
			{
				GameManager.Instance.mMatEffect.mEffectIllumScene.Restore(0.6f);
				mEffectFengxian.SetActive(false);
			}
		}
		return speed + extraSpeed;
	}

	/// <summary>
	/// Coins are multiplied by the largest item multiplier, not the product, then doubled when
	/// double earn is on. For example 1 coin with a 2x item and double earn becomes 4, worth 4 * 5
	/// * mMulti points. Characters with skill trigger 7 also charge the banner per coin.
	/// </summary>
	public void AddCoin (int v)
	{
		if(mRoleSkillTrigger == 7)
		{
			UpdatePowerBanner();
		}
		PlayGoldEffect();
		if (mEquips.Count > 0) {
			int multipler = 1;
			for (int i = 0; i < mEquips.Count; i++) {
				if (mEquips [i].GetCoinMultipler () > multipler) {
					multipler = mEquips [i].GetCoinMultipler ();
				}
			}
			
			v *= multipler;
			// Fires whenever the coin count after the item multiplier is above 1.
			if (v > 1) {
				TaskManager.Instance.FireEvent (CommonType.TaskSubType.CollectCoinByDouble, 3010, 1);
			}
		}
		// The saved double-earn flag only switches the per-run flag on; InitPlayer does not clear
		// it.
		if (User.Instance.IsDoubleEarn == 1) {
			isDoubleEarn = true;
		}
		if (isDoubleEarn) {
			v *= 2;
		}
		mCurCoin += v;
		AddScore (v * GOLD_SCORE * mMulti);
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.Collect, 3010, v);
		mIsNeedUpdateCoin = true;
		AudioController.Play ("coin", mAudioTransform);
	}

	public void AddChest (int v)
	{
		PlayGoldEffect ();
		mCurChest += v;
	}

	/// <summary>
	/// The run clip speed follows the speed ratio; at 27.5 against a base of 23 it plays at about
	/// 1.31.
	/// </summary>
	private void UpdateAnimSpeed ()
	{
		float speed = GetRunSpeed ();
		mAnimation ["run"].speed = speed / mRunSpeed * 1.1f;
	}

	//翻车无敌
	public bool IsOverwhelm ()
	{
		if(mOverwhelmTime > 0)
		{
			return true;
		}
		
		if (mEquips.Count > 0) 
		{
			for (int i = 0; i < mEquips.Count; i++) 
			{
				if (mEquips [i].IsOverWhelm ()) 
				{
					return true;
				}
			}
		}
		return false;
	}
	//增加翻车无敌时间
	public void Overwhelm (float time)
	{
		if (time > mOverwhelmTime) 
		{
        	if (mEquip != null && mEquip.name.CompareTo("engineoil") == 0)
        	{
    			mEffectWuDi.SetActive(true);
    		} 
    		else
    		{
    			mEffectWuDi.SetActive(true);
    		}
			mOverwhelmTime = time;
		}
    }

	public int GetLevel ()
	{
		return mLevel;
	}

	public bool IsInAir ()
	{
		return mInAir;
	}

	/// <summary>
	/// Health at or below zero also counts as dead, which covers the slowdown phase where
	/// mIsNeedDied is still false.
	/// </summary>
	public bool IsDead ()
	{
		return mHealth <= 0 || mIsNeedDied;
	}
	
	/// <summary>
	/// Puts the player back at the start of the new map in the centre lane.
	/// </summary>
	public void ChangeMap()
	{
		mDistanceOnPath = 0;
		
		mCurLane = 0;
		this.transform.position = RegionManager.Instance.GetStartPoint();
		this.transform.rotation = RegionManager.Instance.GetStartRotation();
	}

	/// <summary>
	/// Attaches the model under this transform and keeps its clip set, starting rotation and head
	/// bone; the head is where CreatDragonMissile hangs the fire. This must run before StartGame.
	/// </summary>
	public void SetCurRole (GameObject role, int roleid)
	{
		mCurRoleId = roleid;
		mAnimation = role.animation;
		mRole = role;
		mOriRotation = mRole.transform.localRotation;
		wlUtil.AddChild (mTransform, role.transform);
		mHead = wlUtil.Find (role, "Bip001 Head");
	}

	/// <summary>
	/// Menu unlock hop: the model rises 1 unit in 0.3 s and falls back in the next 0.3 s while the
	/// shadow halves and then doubles back. UnlockJumpEnd runs at the end, and PlayIdleAnimations
	/// waits while mShadowShow is set.
	/// </summary>
	public void UnlockAnimation (GameObject shadow)
	{
		if (mAnimation == null)
			return;
		mAnimation.CrossFade ("jump", 0.1f);
		mShadowShow = shadow;
		mShadowShow.transform.parent = mTransform;
		iTween.MoveTo (mRole, iTween.Hash ("y", 1, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "time", 0.3f));
		iTween.MoveTo (mRole, iTween.Hash ("y", 0, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "time", 0.3f, "delay", 0.3f, "oncomplete", "UnlockJumpEnd", "oncompletetarget", gameObject, "oncompleteparams", mRole));
		iTween.ScaleBy (mShadowShow, iTween.Hash ("x", 0.5, "z", 0.5, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "time", 0.3f));
		iTween.ScaleBy (mShadowShow, iTween.Hash ("x", 2, "z", 2, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "time", 0.2f, "delay", 0.3f));
	}

	/// <summary>
	/// Hands the shadow to the model and clears mShadowShow so the idle coroutine resumes.
	/// </summary>
	private void UnlockJumpEnd (GameObject role)
	{
		mShadowShow.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
		mAnimation.Stop ();
		mShadowShow.transform.parent = mRole.transform;
		mShadowShow = null;
	}

	/// <summary>
	/// Unequips everything and destroys the model, returning to the menu state; SetCurRole must run
	/// again before the next run.
	/// </summary>
	public void DestroyCurrentRole ()
	{
		mCamera.RoleShow ();
		UnEquipAll ();
		if (mRole != null) {
			Destroy (mRole);
		}
		isPause = false;
		mState = RoleState.Show;
	}
	
	private bool IsPlayingIdle (Animation anim)
	{
		return anim.IsPlaying ("idle1") || anim.IsPlaying ("idle2") || anim.IsPlaying ("idle3") || anim.IsPlaying ("idle4") || anim.IsPlaying ("idle5") || anim.IsPlaying ("idle6")
			|| anim.IsPlaying ("idle7") || anim.IsPlaying ("idle8") || anim.IsPlaying ("idle9") || anim.IsPlaying ("idle10") || anim.IsPlaying ("idle11") || anim.IsPlaying ("idle12")
			|| anim.IsPlaying ("idle13") || anim.IsPlaying ("idle14");
	}
	
	private void PlayIdle (Animation anim)
	{
		anim.CrossFade (DataManager.Instance.characters.Get(mCurRoleId.ToString()).idle);
	}
	
	/// <summary>
	/// Checks the menu model every physics step. If nothing recognised is playing, it queues stand,
	/// or plays the character's idle once 5 real seconds have passed since the last reset with the
	/// menu's random-action timer at zero. A running menu timer keeps resetting the 5 s wait.
	/// </summary>
	private IEnumerator PlayIdleAnimations ()
	{
		float acttime = Time.realtimeSinceStartup;
		while (true) {
			yield return new WaitForFixedUpdate ();
			if (mShadowShow != null)
				continue;
			if (mAnimation != null && !mAnimation.IsPlaying ("run") && !mAnimation.IsPlaying ("stand") && !IsPlayingIdle (mAnimation)) {
				if (UIManager.Instance.mMainMenuScript.mRandActTime > 0)
					acttime = Time.realtimeSinceStartup;
				if (UIManager.Instance.mMainMenuScript.mRandActTime == 0 && Time.realtimeSinceStartup - acttime >= 5f) {
					acttime = Time.realtimeSinceStartup;
					PlayIdle (mAnimation);
				} else
					mAnimation.CrossFadeQueued ("stand", 0.3f, QueueMode.CompleteOthers);
			}
		}
	}
	
	/// <summary>
	/// Resets the per-life state used by both StartGame and Continue: flags, timers, collision
	/// boxes, health and the run animation. It reads mCurRoleId through SetMaxHp, so the role must
	/// be set first.
	/// </summary>
	private void InitPlayer ()
	{
		TTTB = false;
		mIsShockCleaner = false;

		mEffectWuDi.SetActive (false);
		IsStopForward = false;
		IsStopFalling = false;

		IsPauseCtrl = false;
		mEquips.Clear ();
		
		mInAir = false;
		mInStrafe = false;
		IsSlowTime = false;
		mInSlide = false;
		mIsSlideInAcross = false;
		mInDive = false;
		mSelfJump = false;
		mCanSlideInAir = false;
		
		mIsFallDead = false;
		mInFly = false;
		mInDeathRush = false;
		mInDragonMissile = false;
		
		mIsCatchByBoss = false;
		mIsBindByBoss = false;
		mAreadyFuzzy = false;
		
		mColliderHeight = 0f;
		// 1 means no lane change is pending, so GetStrafePosition uses mCurLane as it is.
		mCurStrafePercent = 1;

		mJumpSpeed = 0;
		mDragonMissileTime = 1f;
		SetMaxHp();
		// 默认主角满ＨＰ，当血评尚未初始化的时候
		mHealth = GetMaxHP ();
		mState = RoleState.Run;
		
		mDeadStep = EN_DEADSTEP.NORMAL;
		mAddSpeed = 0f;
		mMaxVelocity = VELOCITY_JUMP;
		mCollideTime = 0;
		
		mAirHeight = 0;
		
		mInGameOver = false;
		
		mSpeedUpTime = 0;
		// Resting value of the heal countdown; see ROLE_SPEEDUP_SPEED.
		mDiedTime = ROLE_SPEEDUP_SPEED;

		mQueuedJump = false;
		mQueuedRoll = false;
		mIsNeedDied = false;
		mIsNeedCountDiedTime = false;

		mAnimation ["run"].speed = 1.1f;
		mAnimation ["jump"].speed = 1.2f;
		mCollideSysTime = 0f;
		// Marks that no pause is being timed.
		mPauseStartTime = -1;
		mPauseTime = 0f;
		mIsInCreateBoss = false;
		
		mSideCollider.activateCollider ();
		mFrontCollider.activateCollider ();
		
		mSideCollider.Stand ();
		mFrontCollider.Stand ();
		
		UIManager.Instance.mGameMainScript.mHpScript.fillAmount = 1f;
		
		mDeathSpeed = 15f;
		mIsChangeBig = false;
		mIsInAddHp = false;
		mInRush = false;
		mIsNeedUpdateCoin = false;
		mIsReallyDied = false;
		PlayRun ();

		mTutorial = User.Instance.GetBossTutorial ();
		mCamera.SetCameraAttribute (0);
		mDragonFireTime = 0;
	}
	
	/// <summary>
	/// Revives after a death: counts the continue, moves a fallen player back to the path start
	/// above the first ground found, resets state with InitPlayer and drops the player in from the
	/// air with 3 s of invulnerability. mPosition is the last fixed-step position unless the fall
	/// branch replaced it.
	/// </summary>
	public void Continue ()
	{
		mContinueTimes = mContinueTimes + 1;
		AudioController.Stop ("countdown");
   	 	mBlinkTime = 0;
		
		float oldColliderHeight = mColliderHeight;
		if (mIsFallDead) {
			bool find = false;
			int time = 3;
			do {
				mDistanceOnPath = 0;
				RegionManager.Instance.GetPositionRotation (mDistanceOnPath, ref mPosition, ref mRotation, ref mUpDir);
				
				// Casts from 3 units above down 100 units; the contact height is the hit point
				// plus 0.3, like the ground test in FixedUpdate.
				find = Physics.Linecast (mPosition + new Vector3 (0, 3, 0), mPosition + new Vector3 (0, -100, 0), out mRay, GetCanStandLayer());
				if (find) {
					mContactY = mRay.point.y + 0.3f;
					mPosition.y = mContactY;
					mTransform.position = mPosition;
				}
				time--;
			} while(!find && time > 0);
				
			mCurLane = 0;
			RegionManager.Instance.RecoverTransparent();
			iTween.Stop (mRole);
			mRole.transform.localRotation = mOriRotation;
			this.transform.rotation = mRotation;
		}
		InitPlayer ();
		mCamera.Follow (mTransform);

		UIManager.Instance.mGameMainScript.Continue ();
		
		// The player starts airborne at the old obstacle height so the normal fall brings them
		// back onto the ground.
		mInAir = true;
		mAirHeight = mPosition.y + oldColliderHeight;
		
		Overwhelm(3);

		if (GameManager.Instance.IsInMiniGame ()) {
			GameManager.Instance.MiniGame.Revive();
		}
		
		// Turns the boss camera back on, except in stage tasks of type 33.
		if(mBoss != null) {
			if (StageManager.Instance.GetState () == StageManager.EN_STAGE_TYPE.IN_STAGE) {
				if(StageManager.Instance.GetTaskType() != 33)
					mBoss.mCamera.SetActive (true);
			}
			else {
				mBoss.mCamera.SetActive (true);
			}
		}
	}
	
	public void SetLaneWidth(float LaneWidth)
	{
		mLaneWidth = LaneWidth;
	}
	
	public float GetLaneWidth()
	{
		return mLaneWidth;
	}

	/// <summary>
	/// Offsets a path position sideways in the path frame; lane -1 with width 2.8 puts it 2.8 units
	/// to the left.
	/// </summary>
	public Vector3 GetLanePosition (int lane, Vector3 position, Quaternion rotation)
	{
		return position + rotation * new Vector3 (lane * mLaneWidth, 0, 0);
	}

	public int GetCurLane ()
	{
		return mCurLane;
	}
	
	/// <summary>
	/// Reads maximum health from the level and health type of the current role; a level of 0 or
	/// below is treated as level 1.
	/// </summary>
	private void SetMaxHp ()
	{
		int level = User.Instance.GetRoleLevel (mCurRoleId);
		int roleHpType = DataManager.Instance.characters.Get (mCurRoleId.ToString ()).hp_type;

		if (level <= 0) {
			mMaxHp = DataManager.Instance.id_hps.GetMaxHP (1, roleHpType);
		} else {
			mMaxHp = DataManager.Instance.id_hps.GetMaxHP (level, roleHpType);
		}
	}
	// 被boss吸走
	public void CatchByBoss ()
	{
		mCurStrafePercent = 1;
		mInStrafe = false;
		checkSlide ();
		if (mInSlide) {
			mFrontCollider.Stand ();
			mSideCollider.Stand ();
			mInSlide = false;
		}
		mInDive = false;
		mSelfJump = false;
		mInFly = false;
		mInAir = false;	
	}
	
	/// <summary>
	/// Like CatchByBoss, but it also returns the player to the centre lane and does not touch the
	/// collision boxes.
	/// </summary>
	public void ClearState()
	{
		mCurStrafePercent = 1;
		mInStrafe = false;
		mCurLane = 0;
		mInSlide = false;
		mInDive = false;
		mSelfJump = false;
		mInFly = false;
		mInAir = false;
	}
	
	/// <summary>
	/// Starts a run: loads the character data that RandomAct needs, places the player at the start,
	/// resets every counter, calls InitPlayer and picks the camera intro. The model is scaled up by
	/// 1.2 on each call. Afterwards it either returns straight away or pauses and sets up a
	/// challenge, the find-treasure target or a plain resume.
	/// </summary>
	public void StartGame (){
		GameManager.Instance.mMatEffect.StartAutoCurve ();
		UIManager.Instance.mGameMainScript.SetCurDistanceIconPos ();
		UIManager.Instance.mMainMenuScript.SetSkyBox (false);
		RenderSettings.fogDensity = 0.0049f;
        mRole.transform.localScale = new Vector3(mRole.transform.localScale.x * 1.2f, mRole.transform.localScale.y * 1.2f, mRole.transform.localScale.z*1.2f);
		character = DataManager.Instance.characters.Get (mCurRoleId.ToString ());
		mRoleSkillTrigger = DataManager.Instance.characters.Get (mCurRoleId.ToString ()).skill_trigger;
		mRoleSkillShow = DataManager.Instance.characters.Get (mCurRoleId.ToString ()).skill_show;
		StopCoroutine ("PlayIdleAnimations");
		transform.position = RegionManager.Instance.GetStartPoint ();
		transform.rotation = RegionManager.Instance.GetStartGameRotation ();
		mRole.GetComponent<CharShader> ().Running ();
		mInBattle = false;
		mNotNeedMove = false;
		mIsInFallGame = false;
		mCurMapScore = 0;
		mElectrodeCount = 0;
		mDistanceSpace = 500f;
		mGravityPos = Vector3.zero;

		{
			// Chains the start sounds one after another. With sound marked off, fixed clip lengths
			// stand in for the real ones, and the background music starts one second before the
			// chain ends.
			float duration = 0;
			
			if (webMusicConfigflag) {
				AudioObject ao = AudioController.Play ("start_yell", mAudioTransform);
				if(UIManager.Instance.mSetSceneScript.isSoundNull)
				{
					duration += 0.453f;
				}
				else
				{
					duration += ao.clipLength;
				}
				ao = AudioController.Play ("start_game", mAudioTransform, 1, duration, 0);
				if (ao != null ) {
					if(UIManager.Instance.mSetSceneScript.isSoundNull)
					{
						duration += 3.401f;
					}
					else
					{
						duration += ao.clipLength;
					}
				}
			}
			
			AudioController.PlayMusic ("bgmusic", mAudioTransform, 1, duration - 1, 0);
		}

		UIManager.Instance.mGameMainScript.mPowerBannerScript.fillAmount = 0f;
		
		mShadow.gameObject.SetActive (true);
		mHealth = GetMaxHP ();
		mCurLane = 0;
		mPrevLane = 0;
		
		mStartTime = Time.realtimeSinceStartup;
		
		mMulti = User.Instance.GetMulti ();

		mUpwardVelocity = 0;
		mMaxVelocity = 0;
		mDragonCount = 0;
		mFlyTime = 0;
		mLevel = User.Instance.GetLevel ();
		mCurExpData = DataManager.Instance.exps.Get (mLevel);
		mExp = 0;
		
		mCurCoin = 0;
		
		mCurScore = 0;
		
		mContinueTimes = 0;

		mTotalDistance = 0f;

		mCurChest = 0;

		mBossShowNum = 0;
		// Boss threshold for this run, scaled by the score multiplier.
		mBossShowUpScore = BOSS_SHOWUP_SCORE * ((mMulti + 1) / 2f);
		mDistanceOnPath = RegionManager.Instance.GetStartDistance ();
		mLastLandDistance = mDistanceOnPath;
		mOverwhelmTime = 0;
		SetRoleSkill();
		if (mBoss) {
			Destroy (mBoss.transform.gameObject);
		}
		mBoss = null;
		InitPlayer (); 

		if (User.Instance.GetTutorial () != 0) {
			// Maps the draw to 0, 1 or 2 in thirds to pick one of the three intro camera paths;
			// BackRunning hands the camera back to follow mode when the path ends.
			float value = UnityEngine.Random.value;
			if (value < 0.33f)
				value = 0;
			if (0.33f <= value && value < 0.66f)
				value = 1;
			if (0.66f <= value && value < 1.0f)
				value = 2;
			
			Debug.Log ("---------------"+value.ToString ());
			
			payMark = false;
			mCamera.PathLookTarget (iTweenPath.GetPath ("qiecun" + value.ToString ()), GetRole().transform, 3.5f, new EventDelegate.Callback (BackRunning));
		} else {
			mCamera.Follow (mTransform);
		}
		mRoleBody = mRole.GetComponentsInChildren<SkinnedMeshRenderer> ();
		UIManager.Instance.mGameMainScript.UpdateAll ();

		// This role starts every run with a fist rush whose length comes from its level.
		if (mCurRoleId == 1004) {
			Rush (User.Instance.GetRoleLevelParam (1004));
		}
		if (User.Instance.GetTutorial () == 0 && !mFindPreciousIntroEnd) {
			UIManager.Instance.mGameMainScript.HideBuyItems ();
		}
		// Only the normal mode continues; any other tutorial value counts the run and returns
		// here. The pause holds the game while the challenge intro is shown, and each branch below
		// that shows no intro calls Resume.
		if (mTutorial == 1) {
			Pause ();
		} else {
			TaskManager.Instance.FireEvent (CommonType.TaskSubType.RunTimes, 1);
			return;
		}
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.RunTimes, 1);
		// A new challenge starts from the first entry when none is stored or the stored one is not
		// done; after a finished one it moves to the first entry with a higher score, and it
		// simply resumes when none is left.
		if (!User.Instance.mIsFindPrecious && User.Instance.challengeSum > 0 && UnityEngine.Random.Range (0.0f, 1.0f) <= 0.0f) {
			mChallenges = DataManager.Instance.challenges.mChallengeItems;
			
			if (User.Instance.challengeScore <= 0 || (User.Instance.challengeScore > 0 && User.Instance.challengeFlag == 0)) {
				mCurChallengeScore = mChallenges [0].score;
				User.Instance.challengeScore = mChallenges [0].score;
				User.Instance.challengeFlag = 0;
				UIManager.Instance.mChallengeScript.InitChallengeScene (mChallenges [0]);
			} else if (User.Instance.mLastChallengeFlag == 1) {
				int i = 0;
				for (; i < mChallenges.Count; ++i) {
					if (mChallenges [i].score > User.Instance.challengeScore) {
						mCurChallengeScore = mChallenges [i].score;
						User.Instance.challengeScore = mChallenges [i].score;
						User.Instance.challengeFlag = 0;
						UIManager.Instance.mChallengeScript.InitChallengeScene (mChallenges [i]);
						break;
					}
				}
				if(i == mChallenges.Count) {
					UIManager.Instance.mChallengeScene.SetActive (false);
					Resume ();	
				}
			}
		}
		else if(User.Instance.mIsFindPrecious){
			UIManager.Instance.mGameMainScript.mInitSpeedPanel.HidePanel();
			UIManager.Instance.mFindPreciousScript.mFindTarget.SetActive(true);
		}
		else {
			UIManager.Instance.mChallengeScene.SetActive (false);
			Resume ();	
		}

		if (mCurRoleId == 1004) {
			StartCoroutine(ShowFlyerSkillEffect());
		}
	}
	
	/// <summary>
	/// Called when the intro camera path ends: sets payMark, hides the run effect and starts
	/// following the player.
	/// </summary>
	private void BackRunning ()
	{
		payMark = true;
		ControlRunEffect(false);
		mCamera.Follow (mTransform);
	}
	
	private IEnumerator ShowFlyerSkillEffect ()
	{
		yield return new WaitForSeconds (0.5f);
		UIManager.Instance.mGameMainScript.ShowRoleSkillEffect ();
	}

	public int mRoleSkillTrigger;
	public int mRoleSkillShow;
	public GameObject mSkillCollider;
	public GameObject mFallCube;

	/// <summary>
	/// Characters with a non-zero skill trigger show the power bar and take their charge limit from
	/// the data. Triggers 2, 3 and 4 also add a frozen, gravity-free box on the slideCollider layer
	/// next to the player, sized and scripted per type.
	/// </summary>
	void SetRoleSkill ()
	{
		if (mRoleSkillTrigger != 0) {
			mMaxDragonProp = DataManager.Instance.characters.Get (mCurRoleId.ToString ()).skill_trigger_num;
			UIManager.Instance.mGameMainScript.mPowerBannerCao.SetActive (true);
			if (UIManager.Instance.mGameMainScript.mPowerBarLight.activeSelf) {
				UIManager.Instance.mGameMainScript.mPowerBarLight.SetActive (false);
			}
			if (mRoleSkillTrigger == 2 || mRoleSkillTrigger == 3 || mRoleSkillTrigger == 4) {
				mSkillCollider = new GameObject ();
				mSkillCollider.transform.parent = transform.parent;
				mSkillCollider.AddComponent<BoxCollider> ();
				mSkillCollider.layer = LayerMask.NameToLayer ("slideCollider");
				Rigidbody rigidBody = mSkillCollider.AddComponent<Rigidbody> ();
				rigidBody.useGravity = false;
				rigidBody.constraints = RigidbodyConstraints.FreezeAll;

				
				if (mRoleSkillTrigger == 2) {
					mSkillCollider.transform.localScale = new Vector3 (1, 1, 0.5f);
					mSkillCollider.name = "collider_up";
					mSkillCollider.AddComponent<UpCollider> ();
				} else if (mRoleSkillTrigger == 3) {
					mSkillCollider.transform.localScale = new Vector3 (1f, 4.5f, 0.5f);
					mSkillCollider.name = "collider_down";
					mSkillCollider.AddComponent<DownCollider> ();
				} else if (mRoleSkillTrigger == 4) {
					mSkillCollider.transform.localScale = new Vector3 (2, 2, 3.5f);
					mSkillCollider.name = "collider_limit";
					mSkillCollider.AddComponent<LimitCollider> ();
				}
			}
		} else {
			UIManager.Instance.mGameMainScript.mPowerBannerCao.SetActive (false);
		}
	}

	public void SetBossShowUpScore (float score)
	{
		mBossShowUpScore = score;
	}

	/// <summary>
	/// Flies a fist along the fist path for 2 s; StartRun receives the distance when the tween
	/// completes.
	/// </summary>
	public void Rush (float disctance)
	{
		AudioController.Play("chongji_bo");
        int mapId = RegionManager.Instance.GetMapId();
        iTween.EaseType fistType = iTween.EaseType.easeInQuint;

        Vector3[] fistTrans = iTweenPath.GetPath("fist");
        float fistTime = 2f;


        mFist = Instantiate(Resources.Load("other/fist"), fistTrans[0], Quaternion.identity) as GameObject;
        mFist.transform.parent = gameObject.transform;
        mFist.transform.localPosition = fistTrans[0];
        mFistSurvive = true;
        iTween.MoveTo(mFist, iTween.Hash("path", fistTrans, "time", fistTime, "islocal", true, "movetopath", false, "easeType", fistType,
                                         "orienttopath", true, "looktime", 0.01f, "oncomplete", "StartRun", "oncompletetarget", gameObject, "oncompleteparams", disctance));
	}

	/// <summary>
	/// Ends a rush early: removes the bonus speed, the rush timer and the sweeping object, and
	/// cancels the pending SetGoldPos.
	/// </summary>
	public void StopRush ()
	{
		mEffectFengxian.SetActive(false);
		mAddSpeed = 0f;
		mSpeedUpTime = 0;
		mInRush = false;
		mIsShockCleaner = false;
		
		if (ShockCleaner) {
			Destroy (ShockCleaner);
			CancelInvoke ("SetGoldPos");
		}
	}

	/// <summary>
	/// Launches the rush: plays effects, throws the player up with ShockWaveFly and starts the
	/// sweeping object. Speed +10 and invulnerability last for distance / (10 + current speed) s,
	/// so 300 units at 23 give about 9.1 s, and SetGoldPos removes the sweeper at the same moment.
	/// </summary>
	private void StartRun (float disctance)
	{
		AudioController.Play("destroy_weight_daocaodui_pack");
		mFistDispear = true;
		GameObject aler = Instantiate(Resources.Load("other/alaleifoot"), Vector3.zero,Quaternion.identity) as GameObject;
		aler.transform.parent = this.gameObject.transform;
		aler.transform .localPosition = Vector3.zero;
		Destroy(aler,5f);
		GameObject lbom = wlPool.Instantiate (UIManager.Instance.mEffectStartBOOM, Vector3.zero, Quaternion.identity);
		lbom.transform.position = this.transform.position;
		Destroy (lbom, 3f);

        mFistSurvive = false;
        ShockWaveFly(100f, false);
		Destroy(mFist);

		mIsShockCleaner = true;
		UIManager.Instance.mGameMainScript.ShowTips ("tips5", "initspeed");
		float speed = ROLE_SPEEDUP_SPEED + GetRunSpeed ();
		
		float last = disctance / speed;
		
		ShockCleaner = Instantiate (Resources.Load ("other/ShockCleaner"), Vector3.zero, Quaternion.identity) as GameObject;
		ShockCleaner.transform.parent = gameObject.transform;
		ShockCleaner.transform.localPosition = new Vector3 (0, 1, 0);
		Invoke ("SetGoldPos", last);
		SpeedUp (ROLE_SPEEDUP_SPEED, last);
		Overwhelm (last);
	}

	/// <summary>
	/// Ends the sweeping phase started by StartRun.
	/// </summary>
	private void SetGoldPos ()
	{	
		mIsShockCleaner = false;
		Destroy (ShockCleaner);
		CancelInvoke ("SetGoldPos");

	}
	
	/// <summary>
	/// Instant death from falling: health and flags go straight to final. The death rush has no
	/// time, so Dead() does not wait. The FALL step makes Dead() do nothing until _FallRoll moves
	/// to STAND after 1 s, and the model spins for 3 more seconds.
	/// </summary>
	public void FallDead ()
	{
		mHealth = 0;
		mIsNeedDied = true;
		mInDeathRush = true;
		mDeathRushTime = 0f;
		mIsFallDead = true;
        UnEquipAll();
		if (GameManager.Instance.IsInMiniGame ()) {
			GameManager.Instance.MiniGame.Dead();
		}
        UIManager.Instance.mGameMainScript.StopAllCooldown();
        mDeathPosition = mTransform.position;
        mCamera.FallDead(mDeathPosition);
        mDeadStep = EN_DEADSTEP.FALL;
        mState = RoleState.Dead;
        iTween.RotateBy (mRole, iTween.Hash ("amount", new Vector3 (0f, 3f, 0f), "easeType", iTween.EaseType.linear, "loopType", "loop", "time", 1f));
        StartCoroutine (_FallRoll (mRole));
	}
	
	/// <summary>
	/// Death inside the fall game: the step ends at STAND, so the next Dead() call opens the
	/// continue prompt without a crash animation.
	/// </summary>
	public void FallGameDead ()
	{
		mInDeathRush = true;
		mDeathRushTime = 0f;
		UnEquipAll();
		UIManager.Instance.mGameMainScript.StopAllCooldown();
    	mDeathPosition = mTransform.position;
    	mDeathAngle = mTransform.localEulerAngles;
    	mDeadStep = EN_DEADSTEP.FALL;
    	mState = RoleState.Dead;
		mDeadStep = EN_DEADSTEP.STAND;
	}
	
	private IEnumerator _FallRoll (GameObject obj)
	{
		yield return new WaitForSeconds (1.0f);
		mDeadStep = EN_DEADSTEP.STAND;
        yield return new WaitForSeconds(3.0f);
        iTween.Stop (obj);
	}
	
	/// <summary>
	/// Frame logic while running and not paused: skill and heal timers, coin label, run animation
	/// speed, health display and the death rules. Swipe input is handled last, unless the player
	/// rides a ropeway. The QTE manager runs even while paused.
	/// </summary>
	void Update ()
	{	
		
		if (!isPause) {
			if (mState == RoleState.Show)
				return;
			if (mInAir) {
				ControlRunEffect (false);
			}
			
			if (mDragonFireTime != 0) {
				mDragonFireTime -= Time.deltaTime;
				if (mDragonFireTime <= 0) {
					Destroy (mDragonFire);
					mDragonFireTime = 0;
				}
			}	
			
			if (mIsNeedCountDiedTime) {
				mDiedTime -= Time.deltaTime;
				if (mDiedTime <= 0) {
					mDiedTime = ROLE_SPEEDUP_SPEED;
					mIsNeedCountDiedTime = false;
				}
			}
			
			if (!mIsShockCleaner && ShockCleaner != null) {
				Destroy (ShockCleaner);
			}
			
			if (mIsNeedUpdateCoin) {
				UIManager.Instance.mGameMainScript.UpdateCoin ();
				mIsNeedUpdateCoin = false;
			}
			
			UpdateAnimSpeed ();
			
			if (mInDragonMissile && !mInFly && !mIsInMachineArmour && mGun == null) {
				mDragonMissileTime -= Time.deltaTime;
			}
			
			UIManager.Instance.mGameMainScript.UpdatePlayerHp ();
			
			if (!mIsNeedDied) {
				ShowLackHpEffect (0.1f);
			}
			
			// Dying has three paths: growth keeps the player running at 15; a heal countdown or a
			// slowdown that reaches 5 makes death final; a final death goes to Dead(), with one
			// death rush first for role 1007.
			if (IsDead()) {
				if (mIsChangeBig) {
					mDeathSpeed = 15;
					ProcessSwipe ();
					return;
				}
				
				// A return to zero health inside the 10 s after a revive-by-heal skips the
				// slowdown.
				if (!mIsInAddHp && mDiedTime > 0 && mDiedTime < ROLE_SPEEDUP_SPEED) {
					mIsNeedDied = true;
				}
				
				if (!mIsNeedDied) {
					
					if (!mIsInAddHp) {
						mDeathSpeed -= Time.deltaTime * 3f;
					}
					
					if (mDeathSpeed <= 5) {
						mIsNeedDied = true;
						UIManager.Instance.mGameMainScript.HideHpEffect ();
						mDeathSpeed = 15f;

						if (mRopewaySpeed != 0) {
							DestroySling ();
						}
					}
				} else
				{
					// Role 1007 rushes forward once instead of dying at once, invulnerable for
					// distance / (10 + speed) s, and any boss fight being built is cancelled.
					// Dead() keeps returning until mDeathRushTime runs out, and mInDeathRush stays
					// set, so the rush happens only once per death.
					if (mCurRoleId == 1007 && mBoss == null && !mInDeathRush) {
						UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
						float speed = ROLE_SPEEDUP_SPEED + GetRunSpeed ();
						float distance = User.Instance.GetRoleLevelParam (1007);
						float last = distance / speed;
						
						if (mIsInCreateBoss) {
							mRegionManager.mNeedToBattle = false;
							mRegionManager.EndBattleRegion ();
						}
						
						SpeedUp (10, last);
						Overwhelm (last);
						mInDeathRush = true;
						mDeathRushTime = last;
						mSideCollider.activateCollider ();
						mFrontCollider.activateCollider ();
					}
					Dead ();
				}
			}

        	if (mRopewaySpeed == 0) {
				ProcessSwipe ();
			}
		}
        QTEManager.Instance.Process();
	}
	
	/// <summary>
	/// Starts a timed rush with matching invulnerability and cancels a boss fight that is being
	/// built.
	/// </summary>
	public void RoleSpeedUpStart (float time)
	{
		if (mIsInCreateBoss) {
			mRegionManager.mNeedToBattle = false;
			mRegionManager.EndBattleRegion();
		}
		
		SpeedUp (ROLE_SPEEDUP_SPEED, time);
		Overwhelm (time);
	}
	
	public void RoleSpeedUpStop ()
	{
		mEffectWuDi.SetActive (false);
		mSpeedUpTime = 0;
		mAddSpeed = 0;
		mInRush = false;
	}
	
	public float GetDistance ()
	{
		return mDistanceOnPath;
	}

	/// <summary>
	/// The warning shows below the given fraction of maximum health; Update passes 0.1, so below
	/// 10%.
	/// </summary>
	private void ShowLackHpEffect (float HpPercent)
	{
		if (mHealth / mMaxHp < HpPercent) {
			UIManager.Instance.mGameMainScript.HpLackEffect ();
		} else {
			UIManager.Instance.mGameMainScript.HideHpEffect ();
		}
	}
	
	public float GetFlyHeight ()
	{
		return mAirHeight;
	}
	
	public Quaternion GetForwardRotation ()
	{
		return mRotationForward;
	}
	
	/// <summary>
	/// A boss is due once the map score reaches the threshold, unless a fight is pending or active,
	/// the mini game forbids it, or any item or gun is in use.
	/// </summary>
	public bool NeedBoss ()
	{
		if (mRegionManager.mNeedToBattle || mInBattle) {
			return false;
		} else if (GameManager.Instance.IsInMiniGame () && !GameManager.Instance.MiniGame.CanBattleBoss ()) {
			return false;
		} else if (mEquips.Count > 0 || mGun != null) {
			return false;
		}
		
		return mBossShowUpScore <= mCurMapScore && mBoss == null;
	}

	private void HandAppear (float alpha)
	{
		UIManager.Instance.mGameMainScript.mHand.GetComponent<UISprite> ().alpha = alpha;
	}
	


	/// <summary>
	/// Fires the gun straight away after equipping, because mGunFireTime starts at 0, then every
	/// mGunFrequence seconds. Each bullet gets its start as a fraction of the region path length.
	/// The gun returns to the pool when its time runs out.
	/// </summary>
	private void LateUpdate ()
	{
		if (isPause || mState != RoleState.Run) {
			return;
		}

		GameManager.Instance.mMatEffect.SmartUpdate ();
		if (mGunDuration > 0) {
			mGunDuration -= Time.deltaTime;
			
			mGunFireTime -= Time.deltaTime;
			if (mGunFireTime <= 0) {
				mGunFireTime = mGunFrequence;
				Vector3 pos = mTransform.position;
				pos.y = mGun.transform.position.y;
				Transform b = wlPool.Instantiate (mBullet, pos, mRotation).transform;
				b.GetComponent<Bullet> ().FireFrom (mDistanceOnPath / mRegionManager.GetRegion (1).GetPathPoint ().GetLength (), mGunDistance);
			}
			
			if (mGunDuration <= 0) {
				RegionManager.Instance.MapObjPool.Despawn (mGun);
				mGun = null;
				PlayRun ();
			}
		}
	}
	
	private bool TTTB = false;
	/// <summary>
	/// Physics-step movement: pause time, blur, pickup pull and slow motion, then either ropeway
	/// travel or the normal step. The normal step updates the timers, drains health, adds distance
	/// score, starts boss fights, moves along the path, applies the lane offset, casts for the
	/// ground, updates the air height, ends slides and writes the position.
	/// </summary>
	private void FixedUpdate ()
	{	
		if (mState != RoleState.Run) {
			return;
		}
		// When not paused the time stamp is set and used up in the same step, so nothing is added;
		// while paused it keeps the first paused step's time, so the whole pause is added on
		// resume.
		if (mPauseStartTime == -1) {
			mPauseStartTime = Time.realtimeSinceStartup;
		}
		if (!isPause) {
			if (mPauseStartTime != -1) {
				mPauseTime += Time.realtimeSinceStartup - mPauseStartTime;
				mPauseStartTime = -1;
			}
			if (mScreenFuzzyTime != 0) {
				if(!mAreadyFuzzy){
					mCamera.mScreenEffect.enabled = true;
					mAreadyFuzzy = true;
				}
				mScreenFuzzyTime -= Time.fixedDeltaTime;
				if (mScreenFuzzyTime <= 0) {
					mCamera.mScreenEffect.enabled = false;
					mScreenFuzzyTime = 0;
					mAreadyFuzzy = false;
				}
			}
			
			
			// Pickups move a fixed 1.8 units per physics step toward a point by the player and are
			// collected within 0.5 units. The loop runs backward because collection removes
			// entries.
			if (mGold.Count > 0) {
				float speed = 1.8f;
				for (int i=mGold.Count - 1 ; i>=0; i--) {
					Vector3 offset = Vector3.zero;
					if (mIsShockCleaner) {
						offset = new Vector3 (0, 1, 0.5f);
					} else {
						offset = new Vector3 (0.3f, 2, 0);
					}
					
					mGold [i].transform.position = Vector3.MoveTowards (mGold [i].transform.position, 
																	transform.position + offset, speed);
																	
					if (Vector3.Distance (mGold [i].transform.position, transform.position + offset) <= 0.5f) {
						OnPowerUpFlyEnd(mGold[i]);
					}
				}	
            }
            if (IsSlowTime) {
                UpdateGameSpeed();
            }
			TaskManager.Instance.FireEvent (CommonType.TaskSubType.RunTime, Time.realtimeSinceStartup - mStartTime - mPauseTime);
            // On a ropeway the ropeway moves the player, so only the ground height and shadow are
            // updated, and the invulnerability, rush and distance logic below is skipped.
            if (mRopewaySpeed != 0) {
                mRopeway.MoveOnRopeway(mRopewaySpeed);

				mPosition = mTransform.position;
				if (Physics.Linecast (mPosition + new Vector3 (0, 3, 0), mPosition + new Vector3 (0, -100, 0), out mRay, GetCanStandLayer())) {
					mContactY = mRay.point.y + 0.3f;
				} else if (!IsOverwhelm ()) {
					mContactY = -10000;
				} else {
					mContactY = mTransform.position.y;
				}
				UpdateShadow ();
				return;
			} else {
				if (mOverwhelmTime > 0) {
					mOverwhelmTime -= Time.fixedDeltaTime;
					if (mOverwhelmTime <= 0) {
						mEffectWuDi.SetActive (false);
					}
				}
				
				if (mSpeedUpTime > 0) {
					if (mEquip != null && mEquip.name.CompareTo("engineoil") == 0) {
					mEffectWuDi.SetActive (true);
					} else {
						mEffectWuDi.SetActive (true);
					}
					mSpeedUpTime -= Time.fixedDeltaTime;
					if (mSpeedUpTime < 0) {
						mEffectWuDi.SetActive (false);
						mSpeedUpTime = 0;
						mAddSpeed = 0;
						mInRush = false;
						PlayRun ();
					}
				}
				
				if (mHitTime > 0) {
					mHitTime -= Time.fixedDeltaTime;

					if (mHitTime <= 0 && !mInSlide) {
						PlayRun ();
					}
				}
				
				// Inside FixedUpdate Time.deltaTime returns the fixed step, so this is the
				// distance covered in one physics step.
				float disStep = GetRunSpeed () * Time.deltaTime;
	        	if (mBoss == null && !mIsChangeBig && !mInFly && !IsOverwhelm() && mHealth > 0 && mTutorial == 1 && !GameManager.Instance.IsInMiniGame ()){
	            	mHealth -= mEveryMeterLoseHp * disStep;
	        	}
                if (mBoss == null) {
					TaskManager.Instance.FireEvent (CommonType.TaskSubType.RunDistance, disStep);
					mTotalDistance += disStep;
					if (User.Instance.mIsFindPrecious) {
						UIManager.Instance.mFindPreciousScript.processFind((int)mTotalDistance);
					}
					AddScore (disStep * DISTANCE_SCORE * mMulti);
				}

				if (StageManager.Instance.GetState () == StageManager.EN_STAGE_TYPE.IN_STAGE) {
					ShowCurDistance ();
				}
                
                // Raises the threshold right away so the same score does not start another fight;
                // EndBattle and EndBattleInBossFly replace it again when the fight ends.
                if (NeedBoss() && !RegionManager.Instance.isPrepareBattle && !mInDeathRush) {
                    RegionManager.Instance.StartBattleRegion();
                    

                    mBossShowUpScore += mCurScore + mBossShowUpScore * (mBossShowNum * mBossShowNum);
                }
				if (mCollideTime > 0) {
					mCollideTime -= Time.fixedDeltaTime;
				}
				if (GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakePlayerControl ()) {
					mDistanceOnPath = GameManager.Instance.MiniGame.ForwardObject (disStep + mDistanceOnPath, ref mPosition, ref mRotation, ref mUpDir);
				} else {
					mDistanceOnPath = mRegionManager.ForwardObject (disStep + mDistanceOnPath, ref mPosition, ref mRotation, ref mUpDir);
				}
				mRotationForward = mRotation;
				// With half a second left on an armed skill the bar lights; under manual release
				// the automatic trigger is disarmed so the player fires it. At zero, skill show 1
				// breathes fire, skill show 2 gives speed shoes, and the timer goes back to 1 s.
				if (mDragonMissileTime <= 0.5f && mInDragonMissile) {
					UIManager.Instance.mGameMainScript.mPowerBarLight.SetActive (true);
					if (GameManager.Instance.mManualReleaseSkill) {
						mInDragonMissile = false;
					}
				}
				
				if (mDragonMissileTime <= 0) {
					if (mRoleSkillShow == 1) {
						CreatDragonMissile ();
					} else if(mRoleSkillShow == 2) {
						CreatSpeedShoe ();
					}
					mDragonMissileTime = 1;
				}
				
				if (GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakeStrafePositionControl ()) {
					mPosition = GameManager.Instance.MiniGame.GetStrafePosition (mPosition, ref mRotation);
				} else {
					mPosition = GetStrafePosition (mPosition, ref mRotation);
				}
				mTransform.rotation = mRotation;
				mPosition.y = mTransform.position.y;

				// The ground ray starts 2 units up at full speed and lower when slower, so at half
				// speed it starts 1 unit up. Without a hit the player falls (contact -10000),
				// unless invulnerable without jump speed; then a cast from 20 units up may land
				// them on a taller surface, and otherwise the height is kept.
				float start = 2 * Mathf.Min (1, GetRunSpeed () / mRunSpeed);
				if (GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakeContactYControl ()) {
					mContactY = -10000;
				} else if (Physics.Linecast (mPosition + new Vector3 (0, start, 0), mPosition + new Vector3 (0, -100, 0), out mRay, GetCanStandLayer())) {
					mContactY = mRay.point.y + 0.3f;
					mLastLandDistance = mDistanceOnPath;
				} else if (!IsOverwhelm () || mJumpSpeed > 0) {
					mContactY = -10000;
				} else if (Physics.Linecast (mPosition + new Vector3 (0, 20, 0), mPosition + new Vector3 (0, -100, 0), out mRay, GetCanStandLayer())) {
					mContactY = mRay.point.y + 0.3f;
					mLastLandDistance = mDistanceOnPath;
				} else {
					mContactY = mTransform.position.y;
				}
				mPosition.y = mContactY;
				// In the air the height comes from the dive, the mini game or the normal jump
				// update. On the ground, being 0.5 or more above the contact starts a fall 0.1
				// below the current height.
				if (mInAir) {
					if (mInDive) {
						UpdateDiveHeight ();
					} else if (GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakeAirHeightControl ()) {
						GameManager.Instance.MiniGame.UpdateAirHeight (ref mAirHeight);
					} else if (!mIsCatchByBoss) {
						UpdateAirHeight ();
					}

					mPosition.y = mAirHeight;
				} else if (mTransform.position.y - mContactY >= 0.5f && !mIsCatchByBoss) {
					mInAir = true;
					if( !mInSlide){
						if (!GameManager.Instance.IsInMiniGame () || !GameManager.Instance.MiniGame.IsTakeAirHeightControl ()) {
							RandomAct ("jump");
						}
					}
					mPosition.y = mTransform.position.y - 0.1f;
					mAirHeight = mPosition.y;
				}
				// A roll is over when its clip stops; the standing collision boxes return unless
				// engine oil is equipped, and a queued roll starts again.
				checkSlide ();
				if (mInSlide && !isSlide) {
					PlayRun ();
					if(!IsUsing(RegionManager.Instance.MapObjPool.GetProto("engineoil"))){
						mFrontCollider.Stand ();
						mSideCollider.Stand ();
					}
					mInSlide = false;
					if (mQueuedRoll) {
						Slide ();
					}
				}

				if (GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakePositionControl ()) {
					mPosition = GameManager.Instance.MiniGame.CalculatePlayerPosition ();
				}
				if (!mIsCatchByBoss && !mNotNeedMove) {
					mTransform.position = mPosition;
				}

				UpdateShadow ();
				if(mInAir && mCamera.mTime > 0){
					mCamera.mTime = 0f;
				}
			}
        }
        // Runs every physics step, paused or not.
        mFrontCollider.ChasePlayer ();
    }
	
	/// <summary>
	/// Puts the player in a fixed local pose under whatever currently parents it.
	/// </summary>
	public void SetCatchByBossPosRot ()
	{
		mTransform.localPosition = new Vector3 (-0.0008004021f, 0.002796978f, -0.00046014f);
		mTransform.localRotation = Quaternion.Euler (20.87883f, -11.46396f, -85.47729f);
	}

	public bool IsActive()
	{
		return mState == RoleState.Run;
	}
	
	public void SetState(RoleState state)
	{
		mState = state;
	}
	
	public RoleState GetState()
	{
		return mState;
	}


	/// <summary>
	/// Ends the run with a given clip at a given place; marking the state Dead stops LateUpdate and
	/// FixedUpdate.
	/// </summary>
	public void GameOver(string animation, Vector3 pos)
	{
		mState = RoleState.Dead;
		mInGameOver = true;
		transform.position = pos;
		mAnimation.CrossFade (animation, 0.1f);
	}
	
	/// <summary>
	/// The shadow sits 0.05 above the contact height, straight under the player.
	/// </summary>
	void UpdateShadow ()
	{
		mShadow.position = new Vector3 (mTransform.position.x, mContactY + 0.05f, mTransform.position.z);
	}

	/// <summary>
	/// Gives the speed shoes as an item; if AddEquipment refuses (death or engine oil) the banner
	/// keeps its charge. Otherwise the bar drains over the item's remaining time.
	/// </summary>
	public void CreatSpeedShoe ()
	{
		Equipment equip = AddEquipment(GameManager.Instance.mSpeedShoe);
		if (equip == null)
			return;
		float restime = equip.GetRestTime();
		
		mDragonCount = 0;
		mInDragonMissile = false;
		UIManager.Instance.mGameMainScript.LowerPowerBanner (restime);
	}

	/// <summary>
	/// Resets the banner and breathes fire from the head for a time taken from character 1003's
	/// data: the base effect at skill level 0, else the parameter for that level. Update destroys
	/// the fire when the time runs out.
	/// </summary>
	public void CreatDragonMissile ()
	{
		mDragonCount = 0;
		mInDragonMissile = false;
		int skillLevel = User.Instance.GetSkillLevel(1003);
		float specialtime = 0;
		if(skillLevel == 0){
			specialtime = DataManager.Instance.characters.Get(1003.ToString ()).effect;
		}
		else{
			specialtime = DataManager.Instance.characters.Get(1003.ToString ()).par[skillLevel - 1];
		}
		
		UIManager.Instance.mGameMainScript.LowerPowerBanner (specialtime);
		
		if (mCurRoleId == 1003) {
			UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
		}
		
		if (mDragonFire == null) {
			mDragonFire = Instantiate (GameManager.Instance.mDragonFire) as GameObject;
			mDragonFire.transform.parent = mHead.transform;
			mDragonFire.transform.localPosition = new Vector3 (-1f, -3, -0.146f);
			mDragonFire.transform.localRotation = Quaternion.Euler (90, -1, 0);
		}
		mDragonFireTime = specialtime;
	}

	/// <summary>
	/// Time scale that Resume restores while slow motion is active.
	/// </summary>
	public float mPauseTimeScale {get;set;}
	private float mLastRealTime = 0;
		
	public void InitLastRealTime ()
	{
		mLastRealTime = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Ignored while slow motion runs. The rates are time-scale change per real second; a 0.5 s
	/// ramp to 0.2 drops by 1.6 per second. A zero ramp time keeps the old rate, but
	/// UpdateGameSpeed then jumps straight to the target.
	/// </summary>
	public void SlowTime(float starttime, float durationtime, float endtime, float value)
	{
        if (IsSlowTime)
        {
            return;
        }
  		IsSlowTime = true;	
  		mSlowStartTime = starttime;
  		mSlowDurationTime = durationtime;
  		mSlowEndTime = endtime;
  		if(starttime!=0)
  		{
  			mSlowStartSpeed = (1-value)/starttime;
  		}
  		if(endtime!=0)
  		{
  			mSlowEndSpeed = (1-value)/endtime;
  		}
  		mValue = value;
  		mLastRealTime = Time.realtimeSinceStartup;
  	}
  	
  	/// <summary>
  	/// Uses real elapsed time so the ramps do not slow down with the time scale: it lowers
  	/// Time.timeScale to mValue, holds for the duration, then raises it back to 1 and clears
  	/// IsSlowTime. FixedUpdate calls it while IsSlowTime is set.
  	/// </summary>
  	public void UpdateGameSpeed()
  	{	
		float dtTime = Time.realtimeSinceStartup - mLastRealTime;

  		if(mSlowStartTime >= 0)
  		{
  			mSlowStartTime -= dtTime;
  			Time.timeScale -= dtTime*mSlowStartSpeed;
  			if(mSlowStartTime <= 0)
  			{
  				Time.timeScale = mValue;
  				return;
  			}
  			else
  			{
  				if(Time.timeScale <= mValue)
  				{
  					Time.timeScale = mValue;
  					mSlowStartTime = 0;
  				}
  			}
  		}
  		else if(mSlowDurationTime > 0)
  		{
  			mSlowDurationTime -= dtTime;
  		}
  		else if(mSlowEndTime >= 0)
  		{
  			mSlowEndTime -= dtTime;
  			Time.timeScale += dtTime*mSlowEndSpeed;
  			if(mSlowEndTime<=0)
  			{
  				Time.timeScale = 1;
  				IsSlowTime = false;
  				return;
  			}
  			else
  			{
  				if(Time.timeScale > 1)
  				{
  					Time.timeScale = 1;
  					IsSlowTime = false;
  				}
  			}
  		}
  		mLastRealTime = Time.realtimeSinceStartup;
  	}
  	
	
	/// <summary>
	/// True when neither crash clip is playing, so Dead's CRASH step moves on at the first call
	/// where one of them is playing.
	/// </summary>
	private bool IsCrash ()
	{
		return !mAnimation.IsPlaying ("crash2") && !mAnimation.IsPlaying ("crash1");
	}

    /// <summary>
    /// Picks one of the two crash clips at random and uses crash2 if the picked clip does not
    /// exist.
    /// </summary>
    private void Crash()
    {
        string crushName = "crash1";
        if (UnityEngine.Random.value < 0.5f)
        {
            crushName = "crash2";
        }
        if (mAnimation[crushName] != null)
        {
            mAnimation.CrossFade(crushName, 0.1f);
        }
        else
            mAnimation.CrossFade("crash2", 0.1f);
    }
	
	/// <summary>
	/// Called every Update after death becomes final. It waits out a death rush, switches off
	/// effects and collision boxes, steps through EN_DEADSTEP, and each call moves the body toward
	/// the death pose. SHOWUI counts down a 6 s continue prompt, then removes the boss, mini game,
	/// fire and blur and shows the result screen; Continue before that restarts the run.
	/// </summary>
	private void Dead ()
	{
		if (mInDeathRush && mDeathRushTime > 0) {
			mDeathRushTime -= Time.deltaTime;
			return;
		}
		mIsReallyDied = true;
		// Leaves the fire a hundredth of a second so Update's own timer destroys it.
		if (mDragonFireTime != 0) {
			mDragonFireTime = 0.01f;
		}
		if (mEffectFengxian.activeSelf) {
			mEffectFengxian.SetActive (false);
		}
		if (mEffectWuDi.activeSelf) {
			mEffectWuDi.SetActive (false);
		}
		
		if (mBoss != null && mBoss.mIsLookBoss) {
			mBoss.mAppearTime = mBoss.mLookBossTime;
			mBoss.mIsLookBoss = false;
		}

		mSideCollider.deactivateCollider ();
		mFrontCollider.deactivateCollider ();
		mInAir = false;
		mInFly = false;
		
		switch (mDeadStep) {
		case EN_DEADSTEP.NORMAL:
			UnEquipAll();
			UIManager.Instance.mGameMainScript.StopAllCooldown();
			
			if (GameManager.Instance.IsInMiniGame ()) {
				GameManager.Instance.MiniGame.Dead ();
				if (GameManager.Instance.MiniGame.IsTakeDeathControl ()) {
					return;
				}
			}
			Crash ();
			
			// The body ends up one unit back along the path, snapped to the ground and turned half
			// a turn.
			mDeathAngle = mTransform.eulerAngles;
			mDeathAngle.y += 180;
			mDeathTime = 0;
			mDeathPosition = mTransform.position + mTransform.rotation * new Vector3 (0, 0, -1);
			RaycastHit hit;
			if (Physics.Linecast (mDeathPosition + new Vector3 (0, 3, 0), 
			                      mDeathPosition + new Vector3 (0, -100, 0), out hit, GetCanStandLayer())) {
				mDeathPosition.y = hit.point.y + 0.3f;
			}
			
			mCamera.Dead (mDeathPosition);
			mDeadStep = EN_DEADSTEP.CRASH;
			mState = RoleState.Dead;
			break;
		case EN_DEADSTEP.CRASH:
			if (!IsCrash ()) {
				mAnimation.CrossFade ("crash2", 0.1f);
				mDeadStep = EN_DEADSTEP.DIZZY;
			}
			break;
		case EN_DEADSTEP.DIZZY:
			if (!mAnimation.IsPlaying ("crash2") && !mAnimation.IsPlaying ("crash2")) {
				mAnimation.CrossFadeQueued ("stand", 0.3f, QueueMode.CompleteOthers);
				mDeadStep = EN_DEADSTEP.STAND;
			}
			break;
		case EN_DEADSTEP.STAND:
			mWaitContinueTime = 6;
			iTween.Pause ();
			UIManager.Instance.ShowContinue (mWaitContinueTime);
			AudioController.Play ("countdown", mAudioTransform);
			mDeadStep = EN_DEADSTEP.SHOWUI;
			break;
		case EN_DEADSTEP.SHOWUI:
			if (mWaitContinueTime > 0) {
				mWaitContinueTime -= Time.deltaTime;
				if (mWaitContinueTime < 0) {
					// 关闭itween
					wlUtil.WhenStopItween ();
					wlUtil.StopItween ();
					mWaitContinueTime = 0;
					AudioController.Stop ("countdown");
					mCamera.SetState (CameraController.CameraState.RoleShow);
					if (mCamera.mTransform.parent != mArale) {
						mCamera.mTransform.parent = mArale;
					}
					if (transform.parent != mArale) {
						transform.parent = mArale;
					}
					
					if (GameManager.Instance.IsInMiniGame ()) {
						GameManager.Instance.DestroyMiniGame ();
					}
					
					if (mDragonFire != null) {
						Destroy (mDragonFire);
					}

					if (mBoss != null) {
						if(mBoss.mBossName == "superman"){
							mBoss.GetBossField().GetComponent<BossField>().WarnClear();
						}
						else if(mBoss.mBossName == "robot"){
							mBoss.GetBossField().GetComponent<BossField>().ShadowClear();
						}
						mBoss.Destroy();
						if(mBoss.mCamera.activeSelf){
							mBoss.mCamera.SetActive(false);
						}
						UIManager.Instance.mGameMainScript.mBossSpace.SetActive(false);
						UIManager.Instance.mGameMainScript.mBossHpScript.fillAmount = 1.0f;
						RegionManager.Instance.ShowObstacle();
						RegionManager.Instance.EndBattleRegion();
						mBoss = null;
					}
					if(mScreenFuzzyTime != 0){
						mCamera.mScreenEffect.enabled = false;
						mScreenFuzzyTime = 0;
						Destroy(mScreenFuzzyEffect);
						mAreadyFuzzy = false;
					}
					UIManager.Instance.ShowGameResult ();
				}
			}
			break;
		}
		
		// The turn starts only after 0.8 s, while the slide back starts at once; the shadow stays
		// on the death spot.
		mDeathTime += Time.deltaTime;
		if (mDeathTime > 0.8f)
			mTransform.localEulerAngles = wlUtil.Lerp (mTransform.eulerAngles, mDeathAngle, mDeathTime);
		mTransform.position = wlUtil.Lerp (mTransform.position, mDeathPosition, mDeathTime);
		mShadow.position = mDeathPosition;
	}

	/// <summary>
	/// The lane offset is a fraction of one lane width from -1 to 1. Lanes are mapped to 0..1,
	/// blended by the strafe progress and mapped back: from lane 0 to 1 at progress 0.5 gives (1 +
	/// 0.5) / 2 = 0.75, then 0.5, so 1.4 units to the right. With the tilt sensor, the device tilt
	/// is clamped to ±0.2, scaled to ±1 lane and smoothed instead.
	/// </summary>
	private Vector3 GetStrafePosition (Vector3 position, ref Quaternion rotation)
	{
		Vector3 strafe = new Vector3 (mLaneWidth * MAX_LINE_NUM, 0, 0);
		float strafeRate = 0;

		if (!GameManager.Instance.mUseGravitySensor) {
			
			if (mInStrafe) {
				mCurStrafePercent += Time.fixedDeltaTime * mStrafeSpeed;
				// Arrival ends the move only once the left or right clip has finished; until then
				// the progress stays at 1.
				if (mCurStrafePercent >= 1) {
					mCurStrafePercent = 1;
					mPrevLane = mCurLane;
					if (!mAnimation.IsPlaying ("left") && !mAnimation.IsPlaying ("right")) {
						if (!mInAir && !mInSlide && !mInFly) {
							PlayRun ();
						}
						mInStrafe = false;
					}
				}
				
				float diLane = MAX_LINE_NUM - MIN_LINE_NUM;
				float diPrev = mPrevLane - MIN_LINE_NUM;
				float diCur = mCurLane - MIN_LINE_NUM;
				
				if (mCurLane < mPrevLane) {
					strafeRate = (diPrev - mCurStrafePercent * Mathf.Abs (mCurLane - mPrevLane)) / diLane;
				} else if (mCurLane > mPrevLane) {
					strafeRate = (diPrev + mCurStrafePercent * Mathf.Abs (mCurLane - mPrevLane)) / diLane;
				} else {
					strafeRate = diCur / diLane;
				}
			} else {
				strafeRate = (mCurLane - MIN_LINE_NUM) * 1.0f / (MAX_LINE_NUM - MIN_LINE_NUM);
			}
			
			strafeRate = 2 * strafeRate - 1;
			if (IsInFly ()) {
				// In flight the body rolls up to 5 degrees toward the outer lanes.
				rotation = rotation * Quaternion.Euler (0, 0, 5 * strafeRate);
			}
			return position + rotation * strafe * strafeRate;
		} else {
			if (IsInFly ()) {
				rotation = rotation * Quaternion.Euler (0, 0, 5 * strafeRate);
			}
			
			float gx = Input.acceleration.x;
			
			if (gx > 0.2f) {
				gx = 0.2f;
			} else if (gx < -0.2f) {
				gx = -0.2f;
			}
			
			mGravityPos = Vector3.Lerp (mGravityPos, rotation * strafe * gx * 5, Time.fixedDeltaTime * 5);
			
			return position + mGravityPos;
		}
	}
	
	/// <summary>
	/// A jump pressed while falling is queued and fires on landing; any other jump in the air is
	/// dropped.
	/// </summary>
	public void SelfJump (float velocity)
	{
		if (mInAir || mSelfJump || mInFly) {
			if (mUpwardVelocity < 0)
				mQueuedJump = true;
			return;
		}
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.Jump, 1);
		mQueuedJump = false;
		mSelfJump = true;
		Jump (velocity);
	}

	/// <summary>
	/// Allows a jump while marked airborne if the player is within 0.2 of the ground and not
	/// flying; force skips this test.
	/// </summary>
	public void Jump (float velocity, bool force = false)
	{ 
		if (!force && mInAir) {
			if (mInFly || Mathf.Abs (mTransform.position.y - mContactY) > 0.2f) {
				return;
			}
		}
        mInShockWave = false;
		ControlRunEffect(false);
		AudioController.Play ("jump", mAudioTransform);
		mInAir = true;
		mUpwardVelocity = velocity;
		mMaxVelocity = mUpwardVelocity;
		mAirHeight = mTransform.position.y;
		mSelfJump = true;
		PlayJump ();
	}

	/// <summary>
	/// Rolling is allowed in the air only after a self jump or an obstacle bounce, and there it
	/// turns into a dive. A roll pressed during a roll is queued, and the collision boxes shrink
	/// unless engine oil is equipped.
	/// </summary>
	public void Slide ()
	{
		mIsStopHit = true;
		if (mInAir && ( !mCanSlideInAir && !mSelfJump)) {
			return;
		}
		if (mInFly) {
			return;
		}
		if (mInSlide) {
			mQueuedRoll = true;
			return;
		}
		RandomAct ("roll");
		if (!mInAir) {
			TaskManager.Instance.FireEvent (CommonType.TaskSubType.Slide, 1);
		}
		
		if(!IsUsing(RegionManager.Instance.MapObjPool.GetProto("engineoil"))){
			mFrontCollider.Slide ();
			mSideCollider.Slide ();
		}
		mQueuedRoll = false;
		AudioController.Play("roll", mAudioTransform);
		mInSlide = true;
		mIsSlideInAcross = true;
		if (mInAir) {
			mInDive = true;
		}
	}

	/// <summary>
	/// Lane input is mirrored under the robot and crab cameras, and the lane is clamped to the
	/// three lanes. If a line toward the new lane hits terrain or an obstacle, Stumble sends the
	/// player back; at an outer edge the line has zero length.
	/// </summary>
	public void Strafe (int num)
	{
		if (mCamera.GetState () == CameraController.CameraState.Robot || mCamera.GetState () == CameraController.CameraState.RobotTakeMagnet || mCamera.GetState () == CameraController.CameraState.Crab) {
			num = -num;
		}
        
		string anim = num > 0 ? "right" : "left";
		if (mAnimation.IsPlaying (anim)) {
			mAnimation.Stop (anim);
		}
        if (!isSlide && !mInAir && !mInFly && !mIsInMachineArmour) {
			mAnimation.CrossFade (anim, 0.1f);
			mAnimation [anim].speed = 1.2f;
		}

		mPrevLane = mCurLane;
		mCurLane += num;
		mCurStrafePercent = 0;
		mInStrafe = true;
		if (mCurLane < MIN_LINE_NUM) {
			mCurLane = MIN_LINE_NUM;
		} else if (mCurLane > MAX_LINE_NUM) {
			mCurLane = MAX_LINE_NUM;
		}
		if (Physics.Linecast (mTransform.position, mTransform.position + mTransform.rotation * new Vector3 ((mCurLane - mPrevLane) * mLaneWidth, 0, 0), out mRay, mCanStandLayer))
		{
			Stumble();
		}

	}


	/// <summary>
	/// Sets the lane directly; with isNeedProcess false the player snaps to it on the next step
	/// without a blend.
	/// </summary>
	public void MoveOnLeaf (int num, bool isNeedProcess)
	{
		mPrevLane = mCurLane;
		mCurLane = num;
		mCurStrafePercent = 0;
		mInStrafe = isNeedProcess;
	}
	
	/// <summary>
	/// Gravity is a sixth during a shock-wave flight. Flight stops climbing at mFlyEndHeight once
	/// the speed turns down. Height grows at 1/1.4 of the speed, and dropping below the contact
	/// lands the player and runs a queued jump or the run clip.
	/// </summary>
	void UpdateAirHeight ()
	{
		if(mInShockWave)
        {
	        mUpwardVelocity -= Time.fixedDeltaTime * (ACCELERATION_JUMP / 6f);
        }
		else
        {
            mUpwardVelocity -= Time.fixedDeltaTime * ACCELERATION_JUMP;
        }
		mUpwardVelocity = Mathf.Clamp (mUpwardVelocity, -mMaxVelocity, mMaxVelocity);
		if (mInFly && mUpwardVelocity < 0) {
			mUpwardVelocity = 0;
			mAirHeight = mFlyEndHeight;
		}
		mAirHeight += mUpwardVelocity * (Time.fixedDeltaTime / 1.4f);
		if (mAirHeight < mContactY) {
			Land ();
			mAirHeight = mContactY;
			mUpwardVelocity = 0;
			mInAir = false;
			mSelfJump = false;
			if (!mQueuedJump) {
				if(!mInSlide)
					PlayRun ();
			} else {
				SelfJump (VELOCITY_JUMP);
			}
		}
	}
	
	/// <summary>
	/// Lets a new bounce roll happen, plays landing effects and clears the jump speed.
	/// </summary>
	private void Land ()
	{
		mCanSlideInAir = false;
		GameObject obj = wlPool.InstantiateParticle (mEffectLand, mShadow.position, Quaternion.identity);
		if (obj != null) {
			obj.transform.parent = mShadow;
		}
		if (mJumpSpeed > 0) {
			mJumpSpeed = 0;
		}
		AudioController.Play("land",mAudioTransform);
	}

	/// <summary>
	/// A dive lands into a ground roll; mInSlide is cleared first so Slide starts a new roll
	/// instead of queuing one.
	/// </summary>
	void UpdateDiveHeight ()
	{
		mUpwardVelocity -= Time.fixedDeltaTime * ACCELERATION_JUMP * DIVE_MULTIPLIER;
		mUpwardVelocity = Mathf.Clamp (mUpwardVelocity, -mMaxVelocity, mMaxVelocity);
		mAirHeight += mUpwardVelocity * Time.fixedDeltaTime;
		if (mAirHeight < mContactY) {
			Land ();
			
			mAirHeight = mContactY;
			mUpwardVelocity = 0;
			mInAir = false;
			mInDive = false;
			mSelfJump = false;
			
			if (!mQueuedJump) {
				mInSlide = false;
				Slide ();
			} else {
				SelfJump (VELOCITY_JUMP);
			}
		}
	}

	/// <summary>
	/// True when any item flips left and right swipes.
	/// </summary>
	public bool IsReverseSwipe ()
	{
		for (int i = 0; i < mEquips.Count; i++) {
			if (mEquips [i].ReverseSwipe ()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Matches by component type and object name, because the list holds pooled copies rather than
	/// the given prototype; e must carry an Equipment.
	/// </summary>
	public bool IsUsing (GameObject e)
	{
		Equipment equip = e.GetComponent<Equipment> ();
		for (int i = 0; i < mEquips.Count; i++) {
			if (mEquips [i].GetType () == equip.GetType () && mEquips [i].name == equip.name) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Handles one swipe per frame in normal mode, and only while the player is alive, free and in
	/// control. Each accepted swipe clears both queued actions, rolls are blocked on the ropeway
	/// and in armour, and left or right are ignored with the tilt sensor.
	/// </summary>
	private void ProcessSwipe ()
	{
		if (GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakePlayerControl ()) {
			return;
		}
		if (mIsReallyDied || mIsCatchByBoss || mIsBindByBoss)
			return;
		if (IsPauseCtrl) {
			return;	
		}
		if (mTutorial == 1) {
			switch (mController.getSwipeDirection ()) {
			case wlController.SwipeDirection.Null:
				break;
			case wlController.SwipeDirection.Jump:
				mQueuedRoll = false;
				mQueuedJump = false;
				SelfJump (VELOCITY_JUMP);
				break;
			case wlController.SwipeDirection.Slide:
				if (mRopewaySpeed != 0 || mIsInMachineArmour) {
					return;
				}

				mQueuedRoll = false;
				mQueuedJump = false;
				Slide ();
				break;
			case wlController.SwipeDirection.Right:
				if (GameManager.Instance.mUseGravitySensor) {
					return;
				}
				mQueuedRoll = false;
				mQueuedJump = false;
				if (IsReverseSwipe ()) {
					Strafe (-1);
				} else {
					Strafe (1);
				}
				break;
			case wlController.SwipeDirection.Left:
				if (GameManager.Instance.mUseGravitySensor) {
					return;
				}
				mQueuedRoll = false;
				mQueuedJump = false;
				if (IsReverseSwipe ()) {
					Strafe (1);
				} else {
					Strafe (-1);
				}
				break;
			default:
				break;
			}
		} 
	}

	public float GetMaxHP ()
	{
		return mMaxHp;
	}

	/// <summary>
	/// A heal of exactly 20 gets 20% of maximum health added, so 200 maximum gives 60. The heal is
	/// capped at the missing health and written into the effect object's name, which
	/// DestroyHpEffects reads back. Healing at zero health starts the heal countdown and lifts a
	/// slowing death speed back to 15.
	/// </summary>
	public void AddHp (float v)
	{
		if (mIsNeedDied)
			return;

        if (v == 20.0f)
        {
            v += GetMaxHP() * 0.2f;
        }

		if (mRoleSkillTrigger == 6) {
			UpdatePowerBanner();
		}
		
		if (v > GetMaxHP () - mHealth) {
			v = GetMaxHP () - mHealth;
		}
		
		mHpAdd += v;
		GameObject o = wlPool.Instantiate (mAddHpEffects, new Vector3 (0, -1, 2), Quaternion.identity);
		o.name = v.ToString ();
		o.transform.parent = this.transform;
		o.transform.localPosition = new Vector3 (0, 0.4f, -0.35f);
		
		if (mHealth <= 0)
			mIsNeedCountDiedTime = true;
		mIsInAddHp = true;
		if (mDeathSpeed < 15) {
			mDeathSpeed = 15;
		}
		
		DestroyHpEffects (o);
	}
	
	/// <summary>
	/// Called right away from AddHp: the effect returns to the pool after 2 s, the health parsed
	/// from its name is added, and the slot pulse is skipped on the first heal of the session.
	/// </summary>
	private void DestroyHpEffects (GameObject o)
	{
		wlPool.Destroy (o, 2);
		mHpAdd = 0;
		mIsInAddHp = false;
        if (!mFirstAddHp) {
			UIManager.Instance.mGameMainScript.mHpSlot.transform.localScale = new Vector3 (1.1f, 1.1f, 1.1f);
			TweenScale.Begin (UIManager.Instance.mGameMainScript.mHpSlot, 0.2f, Vector3.one);
			UIManager.Instance.AnimDigit(UIManager.Instance.mGameMainScript.mHpNum.gameObject);
		}
		
		mHealth += float.Parse (o.name);
        mFirstAddHp = false;
	}

	/// <summary>
	/// The first shield in the list takes the whole hit, and boss tutorial steps 1 to 8 take no
	/// damage while a boss is present. Otherwise health drops by v * 70, so 100 becomes 30. Only a
	/// result below zero is final; exactly zero goes into the slowdown phase in Update.
	/// </summary>
	public void SubHealth (float v, string name)
	{
		if (mEquips.Count > 0)
		{
			for (int i = 0; i < mEquips.Count; i ++)
			{
				if (mEquips[i].GetType () == typeof(Shield))
				{
					(mEquips[i] as Shield).SubHealth (v);
					return;
				}
			}
		}
		
		if (mBoss != null) {
			if (User.Instance.GetTeachStep () != 0 &&
				User.Instance.GetTeachStep () < 9) {
				return;
			}
		}

		mHealth -= v * COLLIDE_SUB_HP;
		if (mHealth < 0) {
			mIsNeedDied = true;
			UIManager.Instance.mGameMainScript.HideHpEffect ();
			mHealth = 0;
			DCLevels.fail (User.Instance.GetInGameStage ().ToString (), name);
			if (mIsInFallGame) {
                FallGameDead();
			}
		}
	}

	/// <summary>
	/// Knocks an obstacle away while invulnerable: score, experience, no more collision, and
	/// removal from the region. The flight runs along three points in BossField space, and CleanUp
	/// runs 1.4 s later.
	/// </summary>
	public void KickObj (GameObject o)
	{	
		if (o.layer == LayerMask.NameToLayer ("hit_player")) {
			return;
		}
		AddScore (50 * mMulti);
		UIManager.Instance.mGameMainScript.ShowAddScoreEffect (50 * Player.Instance.GetMulti(),UIManager.Instance.mGameMainScript.SCREEN_CENTER_POINT);
		
		AddExp (KICK_ITEM_EXP);

		wlUtil.DisableCollider (o);
        
		MatTrans mTrans = o.GetComponentInChildren<MatTrans>();

		if(mTrans)
			mTrans.ToOrigin ();

        wlPathMovObj be = o.GetComponent<wlPathMovObj>();
        if (be)
		    be.enabled = false;

		RegionManager.Instance.RemoveObstacle (o);
		
		UIManager.Instance.mGameMainScript.KickFly ();
		
		float zRandom = UnityEngine.Random.Range (-5f, 25f);
		float xRandom = UnityEngine.Random.Range (7f, 20f);

		if (UnityEngine.Random.Range (1, 11) > 5) {
			xRandom = -xRandom;
		}
		
		float Yheight = UnityEngine.Random.Range (7f, 12f);
		
		Vector3 [] path = new Vector3[3];

		o.transform.parent = mBossField.transform;

		// 上面这里会改变localpos
		path [0] = o.transform.localPosition;
		// The end point lands 7 to 20 units to either side and -5 to 25 along; the middle point
		// sits halfway and is raised by the start height plus 7 to 12, so a start at y 1 with a
		// rise of 9 ends with a middle y of 10.5.
		path [2] = new Vector3 (xRandom, 0, zRandom);
		path [1] = (path [2] - path [0]) * 0.5f + path [0];
		path [1].y += path [0].y + Yheight;
        iTween.MoveTo(o, iTween.Hash("path", path,
                                     "movetopath", false,
                                     "isLocal", true,
                                     "time", 3.5f,
                                     "easetype", iTween.EaseType.easeOutCubic,
                                     "delay", mDelayTime));

        iTween.RotateBy(o, iTween.Hash("amount", UnityEngine.Random.rotation.eulerAngles,
                                       "time", 100f,
                                       "looptype", iTween.LoopType.loop,
                                       "easeType", iTween.EaseType.linear,
                                       "delay", mDelayTime));

		iTween.ValueTo (o, iTween.Hash ("from", 0f, "to", 1f, "onupdate", "OnUpdate", "delay", 1.4f + mDelayTime, "time", 0.1f, "onComplete", "CleanUp", "onCompleteTarget", this.gameObject, "oncompleteparams", o));
	}
	
	/// <summary>
	/// Picks the break sound from the object's name; the first matching group wins.
	/// </summary>
	private void CollidePlayMusic (GameObject o)
	{
		if (o.name.Contains ("weight") || o.name.Contains ("ob_container") || o.name.Contains ("ob_daocaodui") || o.name.Contains ("pack")) {
			AudioController.Play ("destroy_weight_daocaodui_pack", mAudioTransform);
		} else if (o.name.Contains ("jump")) {
			AudioController.Play ("jump_board", mAudioTransform);
		} else if (o.name.Contains ("mark") || o.name.Contains ("dangluban")) {
			AudioController.Play ("destroy_mark_dangluban", mAudioTransform);
		} else if (o.name.Contains ("failrock") || o.name.Contains ("stone")) {
			AudioController.Play ("destroy_failrock", mAudioTransform);
		} else if (o.name.Contains ("roadcone")) {
			AudioController.Play ("destroy_roadcone", mAudioTransform);
		} else if (o.name.Contains ("bus")) {
			AudioController.Play ("destroy_gongjiaoche", mAudioTransform);
		} else if (o.name.Contains ("flycar") || o.name.Contains ("policecar") || o.name.Contains ("jingche")) {
			AudioController.Play ("destroy_policecar", mAudioTransform);
		} else if (o.name.Contains ("barrel")) {
			AudioController.Play ("destroy_drums", mAudioTransform);
		}
	}

	/// <summary>
	/// Announces one milestone per call and moves the next one 500 further on.
	/// </summary>
	private void ShowCurDistance ()
	{	
		if(mTotalDistance >= mDistanceSpace)
		{
			int curMapType = StageManager.Instance.GetMapType();
			int mapId = DataManager.Instance.gameLevel.Get(User.Instance.GetInGameStage().ToString()).map_type[curMapType];
			UIManager.Instance.mGameMainScript.ShowCurDistance(mDistanceSpace, mapId);
			mDistanceSpace += 500f;
		}
	}

	/// <summary>
	/// Knocks a character or object away. Plain objects give item experience and spin along the
	/// arc; the nikejia and police characters charge skill trigger 5 and give role experience. Most
	/// nikejia hits fly toward the camera. CleanUp removes the object after 2 s for a camera
	/// flight, or after the flight time divided by 2.5 otherwise, which is 1.4 s for 3.5 s.
	/// </summary>
	public void KickFly (GameObject o)
	{	
		if (o.layer == LayerMask.NameToLayer ("hit_player")) {
			return;
		}
		wlUtil.DisableCollider (o);

		MatTrans mTrans = o.GetComponentInChildren<MatTrans>();

		if(mTrans)
			mTrans.ToOrigin ();

		if (o.name.Equals ("nikejia")) {
			AudioController.Play ("destroy_nikejia", mAudioTransform);
			UIManager.Instance.mGameMainScript.ShowAddScoreEffect (50 * Player.Instance.GetMulti(),UIManager.Instance.mGameMainScript.SCREEN_CENTER_POINT, true);
		} else if (o.name.Equals ("police")) {
			AudioController.Play ("destroy_police", mAudioTransform);
			UIManager.Instance.mGameMainScript.ShowAddScoreEffect (50 * Player.Instance.GetMulti(),UIManager.Instance.mGameMainScript.SCREEN_CENTER_POINT, true);
		} else {
			AudioController.Play ("kickfly", mAudioTransform);
			UIManager.Instance.mGameMainScript.ShowAddScoreEffect (50 * Player.Instance.GetMulti(),UIManager.Instance.mGameMainScript.SCREEN_CENTER_POINT);
		}
		UIManager.Instance.mGameMainScript.KickFly ();

		wlPathMovObj be = o.GetComponent<wlPathMovObj>();
        if (be)
            be.enabled = false;
        
		AddScore (50 * mMulti);
		
		float finalFlyTime;
		
		ControlFlyTime c_F_T = o.GetComponent<ControlFlyTime>();
		if (c_F_T == null) {
			finalFlyTime = 3.5f;
		} else {
			finalFlyTime = c_F_T.flyTime;
		}
		
		float zRandom = UnityEngine.Random.Range (-5f, 25f);
		if (o.name == "robot(Clone)") {
			zRandom = -70f;
		}
		float xRandom = UnityEngine.Random.Range (7f, 20f);
		
		if (UnityEngine.Random.Range (1, 11) > 5) {
			xRandom = -xRandom;
		}
		
		
		float Yheight = UnityEngine.Random.Range (7f, 12f);

		Vector3 [] path = new Vector3[3];
		
		o.transform.parent = mBossField.transform;

		// 上面这里会改变localpos
		path [0] = o.transform.localPosition;
		path [2] = new Vector3 (xRandom, 0, zRandom);
		path [1] = (path [2] - path [0]) * 0.5f + path [0];
		path [1].y += path [0].y + Yheight;

		// 100 keeps everything except nikejia on the arc path and the later removal time.
		int ranNum1 = 100;
		if (!o.name.Equals ("nikejia") && !o.name.Equals ("police"))   // 不是坚果 
		{	
			AddExp (KICK_ITEM_EXP);
			iTween.RotateBy (o, iTween.Hash ("y", 3f, "easeType", iTween.EaseType.linear, "loopType", "loop", "time", 1f));

			if (GameManager.Instance.IsInMiniGame ()) {
				path [1].y += ROLE_SPEEDUP_SPEED;
				iTween.MoveTo (o, iTween.Hash ("path", path, "movetopath", false, "isLocal", true, "time", 5.0f, "easetype", iTween.EaseType.linear));
			} else {
                
                iTween.MoveTo(o, iTween.Hash("path", path, "movetopath", false, "isLocal", true, "time", finalFlyTime, "easetype", iTween.EaseType.easeOutCubic));
            }
            
		} else if (o.name.Equals ("nikejia")) {
			if (mRoleSkillTrigger == 5) {
				UpdatePowerBanner();
			}
			AddExp (KICK_ROLE_EXP);
			TaskManager.Instance.FireEvent (CommonType.TaskSubType.Collide, 1);
			o.GetComponent<BoxCollider> ().enabled = false;
			
			// 坚果提前消失8/10
			ranNum1 = UnityEngine.Random.Range (1, 11);
			
			float zAngel = UnityEngine.Random.Range (-90f, 90f);
			
			
			float xDir;
			float buchang = UnityEngine.Random.Range (0.8f, 1.2f);
			if (UnityEngine.Random.Range (1, 11) > 5) {
				buchang = -buchang;
			}
			if (UnityEngine.Random.Range (1, 8) > 4) {
				xDir = UnityEngine.Random.Range (-2f, -3f);
			} else {
				xDir = UnityEngine.Random.Range (0f, 2f);
			}
			buchang -= 0.008888889f * zAngel;
			if (zAngel > 0) {
				xDir += 0.011111111f * zAngel;
			} else {
				xDir -= 0.011111111f * zAngel;
			}
			
			if (ranNum1 <= 8) {
				o.animation ["fly"].wrapMode = WrapMode.Default;
				o.transform.parent = mCamera.transform;
				iTween.MoveTo (o, iTween.Hash ("x", buchang, "y", xDir, "z", 4f, "time", o.animation ["fly"].time, "isLocal", true, "delay", mDelayTime));
				iTween.ShakeScale (o, iTween.Hash ("z", 300f, "time", 0.7f, "delay", o.animation ["fly"].time + mDelayTime));
				iTween.MoveTo (o, iTween.Hash ("y", -4f, "time", 1f, "isLocal", true, "delay", 0.7f + o.animation ["fly"].time + mDelayTime, "easeType", iTween.EaseType.easeInQuad));
				o.transform.rotation = o.transform.rotation * Quaternion.Euler (0, 0, zAngel);
			} else {
				o.animation ["fly"].wrapMode = WrapMode.Loop;
				
				iTween.MoveTo (o, iTween.Hash ("path", path, "movetopath", false, "isLocal", true, "time", finalFlyTime, "easetype", iTween.EaseType.easeOutCubic));
            }
			
			o.animation.CrossFade ("fly", 0.1f);
			
		} else {
			if (mRoleSkillTrigger == 5) {
				UpdatePowerBanner();
			}
			AddExp (KICK_ROLE_EXP);
			TaskManager.Instance.FireEvent (CommonType.TaskSubType.Collide, 1);
			o.animation.CrossFade ("fly", 0.1f);
			iTween.MoveTo (o, iTween.Hash ("path", path, "movetopath", false, "isLocal", true, "time", finalFlyTime, "easetype", iTween.EaseType.easeOutCubic, "delay", mDelayTime));
		}
		RegionManager.Instance.RemoveObstacle (o);
		// 坚果飞后2s删除，不处于摄像机前方
		if (ranNum1 <= 8) {
			iTween.ValueTo (o, iTween.Hash ("from", 0f, "to", 1f, "onupdate", "OnUpdate", "delay", 2.0f + mDelayTime, "time", 0.1f, "onComplete", "CleanUp", "onCompleteTarget", this.gameObject, "oncompleteparams", o));
		} else { 
			iTween.ValueTo (o, iTween.Hash ("from", 0f, "to", 1f, "onupdate", "OnUpdate", "delay", finalFlyTime / 2.5 + mDelayTime, "time", 0.1f, "onComplete", "CleanUp", "onCompleteTarget", this.gameObject, "oncompleteparams", o));
		}
	}

	/// <summary>
	/// Boss bodies are destroyed and pooled obstacles go back to the pool; a superman body is kept
	/// while it holds the player.
	/// </summary>
	private void CleanUp (GameObject o)
	{	
		if (o == null) {
			Debug.LogError ("obj be destroyed");
			return;
		}
		iTween.Stop (o);
		if (o.name.Contains ("superman") || o.name.Contains ("robot") || o.name.Contains("crab")) {
			if(o.name.Contains ("superman") && mIsCatchByBoss == true){
				return;
			}
			Destroy (o);
		} else {
			RegionManager.Instance.MapObjPool.Despawn (o);
		}

    }

    /// <summary>
    /// Handles an obstacle hit. The sound comes from the object tagged ob or its parent; while
    /// invulnerable the obstacle is kicked away. Otherwise one hit per frame costs health, gives
    /// 1.5 s of invulnerability so the next contacts kick, and shakes the camera. The player then
    /// bounces above the obstacle and may roll in the air.
    /// </summary>
    public void Collide (Collider c)
	{	
		if(GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakeCollideControl ()){
			GameManager.Instance.MiniGame.UpdateCollide (c.gameObject);
			return;
		}
		
		//碰撞发生音效
		if (c.tag.CompareTo ("ob") == 0) {
			CollidePlayMusic (c.gameObject);
		} else {
			CollidePlayMusic (c.transform.parent.gameObject);
		}
		
		// Only box colliders update the bounce height: the box height times its scale plus 1.
		if (c.GetType () == typeof(BoxCollider))
			mColliderHeight = (c as BoxCollider).size.y * c.transform.localScale.y + 1f;
		if (IsOverwhelm ()) {
			if (mEquips.Count > 0) {
				for (int i = 0; i < mEquips.Count; i++) {
					if (mEquips [i].IsOverWhelm ()) {
						if (c.tag.CompareTo ("ob") == 0) {
							KickObj (c.gameObject);
						} else {
							KickObj (c.transform.parent.gameObject);
						}
						TaskManager.Instance.FireEvent (CommonType.TaskSubType.DestroyItemInOverwhelmState, 1);
						for (int j = 0; j < mEquips.Count; j++) {
							if (mEquips[j].IsSpeedShoe())
							{
								TaskManager.Instance.FireEvent (CommonType.TaskSubType.DestroyBarrierByShoe, 1);
								return;
							}
						}
						return;
					}
				}
			}
			
			if (c.tag.CompareTo ("ob") == 0) {
				KickObj (c.gameObject);
			} else {
				KickObj (c.transform.parent.gameObject);
			}
			return;
		}
		if (lastCollideFrame == Time.frameCount) {
			return;
		}
		lastCollideFrame = Time.frameCount;
		if (mCollideTime <= 0) {
			Overwhelm (1.5f);
			SubHealth (1, c.gameObject.name);
			mCamera.Shake (1.3f);
		}

		// 阿拉蕾跳起来 撞到了海边长椅
		mInAir = true;
		mAirHeight = mPosition.y + mColliderHeight;
		mCanSlideInAir = true;
	}
	
	/// <summary>
	/// Throws the player up by height over the current path position and allows an air roll.
	/// </summary>
	public void Shake (float height)
	{
		mInAir = true;
		mAirHeight = mPosition.y + height;
		mCanSlideInAir = true;
	}
	
	private int lastCollideFrame = 0;
	
	/// <summary>
	/// Reverses the lane change: lanes swap and progress is mirrored, so a move 0.3 of the way out
	/// returns from 0.7 toward the old lane.
	/// </summary>
	public void Stumble ()
	{
		if (!isSlide && !mInAir && !mInFly) {
			if (mPrevLane > mCurLane) {
				RandomAct ("right");
			} else if (mPrevLane < mCurLane) {
				RandomAct ("left");
			}
		}
		mInStrafe = true;
		int temp = mCurLane;
		mCurLane = mPrevLane;
		mPrevLane = temp;
		mCurStrafePercent = 1 - mCurStrafePercent;
	}
	
	/// <summary>
	/// Freezes items, the boss, the player's clips, all tweens and the nikejia clips. Only one clip
	/// speed is kept, from the last playing clip, and Resume gives it to every playing clip.
	/// </summary>
	public void Pause ()
	{
		isPause = true;
		PauseAllEquip ();
		if (mBoss != null) {
			mBoss.Pause ();
		}
		
		foreach (AnimationState anim in mAnimation){
			if(mAnimation.IsPlaying(anim.name)){
				mAnimationSpeed = mAnimation[anim.name].speed;
				mAnimation[anim.name].speed = 0;
			}
		}
		iTween.Pause ();
		Transform[] objs = wlUtil.FindObjects ("nikejia");
		foreach (Transform obj in objs) {
			obj.animation ["wave"].speed = 0;
			obj.animation ["walk"].speed = 0;
			obj.animation ["exultation"].speed = 0;
			obj.animation ["fly"].speed = 0;
		}
	}
	
	/// <summary>
	/// Undoes Pause, restoring the slow-motion time scale and the real-time base so UpdateGameSpeed
	/// does not count the pause.
	/// </summary>
	public void Resume ()
	{
		if(!isPause)
		{

			return;
		}
		if (IsSlowTime) {
			InitLastRealTime();
			Time.timeScale = mPauseTimeScale;
		}
		isPause = false;
		ResumeAllEquip ();
		if (mBoss != null) {
			mBoss.Resume ();
		}
		Transform[] objs = wlUtil.FindObjects ("nikejia");
		iTween.Resume ();
		if(mFist != null)
		{
			iTween.Resume (mFist);
		}
		
		foreach (AnimationState anim in mAnimation){
			if(mAnimation.IsPlaying(anim.name)){
				mAnimation[anim.name].speed = mAnimationSpeed;
			}
		}
		foreach (Transform obj in objs) {
			obj.animation ["wave"].speed = 1.0f;
			obj.animation ["walk"].speed = 1.0f;
			obj.animation ["exultation"].speed = 1.0f;
			obj.animation ["fly"].speed = 1.0f;
		}
	}

	/// <summary>
	/// Chooses the moving clip: gun, speed shoes or a random run clip. A mini game in control or
	/// the armour blocks it.
	/// </summary>
	public void PlayRun ()
	{
		mIsStopHit = false;
		if (GameManager.Instance.IsInMiniGame () && GameManager.Instance.MiniGame.IsTakePlayerControl () || mIsInMachineArmour) {
			return;
		}
		if (mGun != null) {
			mAnimation.CrossFade ("hugrocket", 0.1f);
		} else if (mEquips.Find (v => v.name.CompareTo ("speedshoe") == 0) != null) {
			mAnimation.Play ("drive");
		} else if (UnityEngine.Random.value < 0.1) {
			RandomAct ("run");
		} else {
			RandomAct ("run");
		}
	}
	
	public void PlayJump ()
	{
		mIsStopHit = false;
		if (UnityEngine.Random.value < 0.3) {
			RandomAct ("jump");
		} else {
			RandomAct ("jump");
		}
	}

	/// <summary>
	/// A shorter boost than the time already left is ignored; otherwise speed and time are replaced
	/// and the rush clip plays.
	/// </summary>
	public void SpeedUp (float speed, float duration)
	{
		if (mSpeedUpTime > duration) {
			return;
		}
		mAddSpeed = speed;
		mSpeedUpTime = duration;
		mInRush = true;
		PlayFly ();
	}

	public bool IsInBattle ()
	{
		return mBoss != null || mInBattle;
	}

	/// <summary>
	/// Starts a boss fight: clears items, hides obstacles, flattens the world curve and calls
	/// BossUp 3 s later. Bosses 4002 and 4003 attach the camera to the player with their own camera
	/// state.
	/// </summary>
	public void StartBattle ()
	{
		if (mBoss != null) {
			return;
		}
		mInBattle = true;
		UnEquipAll ();
		int bossId = RegionManager.Instance.GetBossId ();

		DataBoss.Boss boss = DataManager.Instance.boss.Get (bossId.ToString ());
		RegionManager.Instance.HideObstacle ();
		UIManager.Instance.mGameMainScript.BossApear (boss);
		GameManager.Instance.mMatEffect.StopAutoCurve ();
		GameManager.Instance.mMatEffect.mEffectCurve.Restore (Vector4.Distance(GameManager.Instance.mMatEffect.DefaultCurve,
		                                                        GameManager.Instance.mMatEffect.mEffectCurve.GetCurrent()) / GameManager.Instance.mMatEffect.mSpeedCurve);
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0.0f, "to", 1.0f, "onupdate", "OnUpdate", "delay", 3f, "time", 0.1f, "onComplete", "BossUp", "onCompleteTarget", this.gameObject));

		if (boss.id == "4002") {
			mCamera.mTransform.parent = mTransform;
			mCamera.SetState (CameraController.CameraState.Robot);
			mCamera.robotTime = 3.3f;
			mCamera.mCameraSpeedInBoss = 1f;
		} else if (boss.id == "4003") {
			mCamera.mTransform.parent = mTransform;
			mCamera.SetState (CameraController.CameraState.Crab);
			mCamera.crabTime = 3.3f;
			mCamera.mCameraSpeedInBoss = 1f;
		}
	}

	/// <summary>
	/// Creates the boss from the prefab list by id (4001 first) unless the data manager holds an
	/// override, and puts it under BossField. In a stage its health and level come from the stage,
	/// or the tutorial values on the first boss tutorial.
	/// </summary>
	public void BossUp ()
	{
		UIManager.Instance.mGameMainScript.BossAppearInit ();
		mBossShowNum++;
		int bossId = RegionManager.Instance.GetBossId ();
		
		GameObject bossPrfb = null;
		if (DataManager.Instance.boss1 == null) {
			bossPrfb = mBosses[bossId - 4001];
		} else {
			bossPrfb = DataManager.Instance.boss1;
		}
		mBoss = (Instantiate (bossPrfb) as GameObject).GetComponent<Boss> ();
		mBoss.mBossId = bossId;
		wlUtil.AddChild (mBossField.transform, mBoss.transform);

		if (StageManager.Instance.GetState () == StageManager.EN_STAGE_TYPE.IN_STAGE &&
			StageManager.Instance.GetBossType () != -1 &&
		    !StageManager.Instance.BossAlreadyAppear ()) {
			if (User.Instance.GetBossTutorial () == 0) {
				mBoss.SetHpLevel (3, 1);
			} else {
				mBoss.SetHpLevel (StageManager.Instance.GetBossHp (), StageManager.Instance.GetBossLevel ());
			}
			StageManager.Instance.SetBossAlreadyAppear (true);
		}
	}

	/// <summary>
	/// Ends a fight whose boss flew away. The next threshold is the score plus the old threshold
	/// times (n + 1) * n for n bosses seen, so score 70000, threshold 60500 and n = 1 give 191000.
	/// Obstacles return at once or after some distance.
	/// </summary>
	public void EndBattleInBossFly ()
	{
		if (mBoss == null) {
			Debug.LogError ("destroy boss twice");
			return;
		}
        
		mInBattle = false;

		
		mBossShowUpScore = mCurScore + mBossShowUpScore * (mBossShowNum + 1) * mBossShowNum;
		if (RegionManager.Instance.ImmediatelyShowBoss || mTutorial != 1) {
			RegionManager.Instance.ShowObstacle ();
			Overwhelm (1f);
			mBoss = null;
			RegionManager.Instance.EndBattleRegion ();
		} else {
			Overwhelm (1f);
			mBoss = null;
			RegionManager.Instance.EndBattleRegionByDistance ();
		}
	}
	
	/// <summary>
	/// Same threshold and ending as EndBattleInBossFly, but the boss is kicked away first, and only
	/// the region setting decides whether obstacles return at once.
	/// </summary>
	public void EndBattle ()
	{
		if (mBoss == null) {
			Debug.LogError ("destroy boss twice");
			return;
		}
        
		mInBattle = false;

		
		mBossShowUpScore = mCurScore + mBossShowUpScore * (mBossShowNum + 1) * mBossShowNum;
		KickFly (mBoss.gameObject);
		
		if (RegionManager.Instance.ImmediatelyShowBoss) {
			RegionManager.Instance.ShowObstacle ();
			Overwhelm (1f);
			mBoss = null;
			RegionManager.Instance.EndBattleRegion ();
		} else {
			Overwhelm (1f);
			mBoss = null;
			RegionManager.Instance.EndBattleRegionByDistance ();
		}
	}
	
	/// <summary>
	/// Engine oil blocks guns. A new gun comes from the map pool and goes on Bone021, or on the
	/// right hand turned -90 degrees; its offset is scaled down for role 1008. Taking a gun again
	/// only resets its duration, and items that cannot share are removed in both cases.
	/// </summary>
	public void EquipGun (GameObject gun, GameObject bullet, float duration, float distance, float frequence)
	{
		if (mEquips.Find (v => v.name.CompareTo ("engineoil") == 0) != null) {
			return;
		}
		if (mGun == null) {
			if (mDragonFireTime != 0) {
				mDragonFireTime = 0.01f;
			}
			mGun = RegionManager.Instance.MapObjPool.Spawn (gun.name);
			UIManager.Instance.mGameMainScript.ShowTips ("tips1", "gun");
			
			if (mCurRoleId == 1005) {
				UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
			}
			
			PlayRun ();
			GameObject guntree = wlUtil.Find (mAnimation.gameObject, "Bone021");
			if (guntree == null) {
				guntree = wlUtil.Find (mAnimation.gameObject, "Bip001 R Hand");
				mGun.transform.localEulerAngles = new Vector3 (0, 0, -90);
			} else {
				mGun.transform.localEulerAngles = new Vector3 (0, 0, 0);
			}
			wlUtil.AddChild (guntree.transform, mGun.transform);
			float scale = 1.0f;
			if(Instance.mCurRoleId == 1008){
				scale = 0.002f;
			}
			mGun.transform.localPosition = new Vector3 (-0.1294257f*scale, 0.5052354f*scale, 0.3732985f*scale);
			mBullet = bullet;
			mGunDistance = distance;
			mGunFrequence = frequence;
			mGunFireTime = 0;
		}
		UnEquipStandalone ();
		mGunDuration = duration;
	}

	public void UnEquipGun ()
	{
		if (mGun != null) {
			RegionManager.Instance.MapObjPool.Despawn (mGun);
			mGunDuration = 0;
			mGun = null;
			if (!mInAir) {
				PlayRun ();
			}
		}
	}

	/// <summary>
	/// Despawns every item that cannot exist with others, without calling its UnEquip.
	/// </summary>
	public void UnEquipStandalone ()
	{
		for (int i = mEquips.Count - 1; i >= 0; i--) {
			Debug.Log (mEquips [i].name);
			if (!mEquips [i].CanExistWithOther ()) {
				RegionManager.Instance.MapObjPool.Despawn (mEquips [i].gameObject);
				mEquips.RemoveAt (i);
			}
		}
	}
	
	/// <summary>
	/// Returns the active instance or null. Engine oil or death refuses new items. An item already
	/// held is re-equipped. Otherwise every item that cannot share with it is unequipped and
	/// returned to the pool, an exclusive item also drops the gun, and a new pooled copy is
	/// initialised and added.
	/// </summary>
	public Equipment AddEquipment (GameObject equip)
	{
		if (Instance.mIsReallyDied)
			return null;
            
		if (mEquips.Find (v => v.name.CompareTo ("engineoil") == 0) != null) {
			return null;
		}
        // 左下角显示获得物品表tips_txt
        string equipname;
		equipname = DataManager.Instance.items.GetByPicTxt (equip.name).des_txt;
		UIManager.Instance.mGameMainScript.ShowTips (equipname, equip.name);
		
		Equipment eqp = equip.GetComponent<Equipment> ();
		for (int i = 0; i < mEquips.Count; i++) {
			if (mEquips [i].GetType () == eqp.GetType () && mEquips [i].name == eqp.name) {
				mEquips[i].ReEquip (); //每次使用都需要启动道具再次使用方法
				return mEquips[i];
			}
		}
		
		
		for (int i = mEquips.Count - 1; i >= 0; i--) {
			if (!eqp.CanExistWithOther () || !mEquips [i].CanExistWithOther ()) {
				mEquips [i].UnEquip ();
				RegionManager.Instance.MapObjPool.Despawn (mEquips [i].gameObject);
				mEquips.RemoveAt (i);
			}
		}
		
		if (!eqp.CanExistWithOther ()) {
			UnEquipGun ();
		}
		

		Equipment preequip = RegionManager.Instance.MapObjPool.Spawn (equip.name).GetComponent<Equipment>();
		preequip.Init ();
		mEquips.Add (preequip);

		// 保存获得道具的数量
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.Use,preequip.mEquipId,1);
		return preequip;
	}

	IEnumerator _AfterEffect(Equipment Ep)
	{
		yield return new WaitForSeconds (0.1f);
	}
    
    IEnumerator _AfterGetOil(Equipment Ep)
    {

		yield return new WaitForSeconds (0.2f);
    }

	/// <summary>
	/// Same as AddEquipment, with a set duration, and no tips, task event or return value.
	/// </summary>
	public void AddEquipment (GameObject equip, float duration)
	{
		if (Instance.mIsReallyDied == true)
			return;
			
		Equipment eqp = equip.GetComponent<Equipment> ();
		
		for (int i = 0; i < mEquips.Count; i++) {
			
			if (mEquips [i].GetType () == eqp.GetType () && mEquips [i].name == eqp.name) {
				
				mEquips [i].ReEquip ();
				return;
			}
		}
		
		for (int i = mEquips.Count - 1; i >= 0; i--) {
			
			if (!eqp.CanExistWithOther () || !mEquips [i].CanExistWithOther ()) {
				
				mEquips [i].UnEquip ();
				RegionManager.Instance.MapObjPool.Despawn (mEquips [i].gameObject);
				mEquips.RemoveAt (i);
			}
		}
		
		if (!eqp.CanExistWithOther ()) {
			UnEquipGun ();
		}
		
		Equipment preequip = RegionManager.Instance.MapObjPool.Spawn (equip.name).GetComponent<Equipment>();
		preequip.mCharDuration = duration;
		preequip.Init ();
		mEquips.Add (preequip);
	}
	
	/// <summary>
	/// Like the duration version, but evicted items go back to the pool without their UnEquip call.
	/// </summary>
	public void AddEquipmentNotUnEquip (GameObject equip, float duration)
	{
		if (Instance.mIsReallyDied)
			return;
			
		Equipment eqp = equip.GetComponent<Equipment> ();

		for (int i = 0; i < mEquips.Count; i++) {
			
			if (mEquips [i].GetType () == eqp.GetType () && mEquips [i].name == eqp.name) {
				
				mEquips [i].ReEquip ();
				return;
			}
		}


		for (int i = mEquips.Count - 1; i >= 0; i--) {
			
			if (!eqp.CanExistWithOther () || !mEquips [i].CanExistWithOther ()) {
				
				RegionManager.Instance.MapObjPool.Despawn (mEquips [i].gameObject);
				mEquips.RemoveAt (i);
			}
		}
		
		if (!eqp.CanExistWithOther ()) {
			UnEquipGun ();
		}
		
		Equipment preequip = RegionManager.Instance.MapObjPool.Spawn (equip.name).GetComponent<Equipment>();
		preequip.mCharDuration = duration;
		preequip.Init ();
		mEquips.Add (preequip);
	}
	
	/// <summary>
	/// Removes that exact instance without calling its UnEquip.
	/// </summary>
	public void UnEquip (Equipment e)
	{		
		for (int i = 0; i < mEquips.Count; i++) {
			if (mEquips [i] == e) {
				
				RegionManager.Instance.MapObjPool.Despawn (mEquips [i].gameObject);
				mEquips.RemoveAt (i);
				break;
			}
		}
	}

	/// <summary>
	/// Unequips and returns every item to the pool, then drops the gun.
	/// </summary>
	public void UnEquipAll ()
	{
		for (int i = 0; i < mEquips.Count; i++) {
			mEquips [i].UnEquip ();
			RegionManager.Instance.MapObjPool.Despawn (mEquips [i].gameObject);
		}
		mEquips.Clear ();
		UnEquipGun ();
	}

    //隧道中依然生效的道具
    public void UnEquipInSuoDao()
    {
        // Removes at most the first engine oil or speed shoe entry, then drops the gun.
        for (int i = 0; i < mEquips.Count; i++)
        {
            if (mEquips[i].name == "engineoil" || mEquips[i].name == "speedshoe")
            {
                mEquips[i].UnEquip();
                RegionManager.Instance.MapObjPool.Despawn(mEquips[i].gameObject);
                mEquips.RemoveAt(i);
                break;
            }
        }
        UnEquipGun();
    }

    /// <summary>
    /// Stops the particles of each item; ResumeAllEquip restarts them.
    /// </summary>
    void PauseAllEquip ()
	{
		for (int i = 0; i < mEquips.Count; i++) {
			if (mEquips [i] != null) {
				for (int j = 0; j < mEquips [i].GetComponentsInChildren<ParticleEmitter>().Length; j++) {
					mEquips [i].GetComponentsInChildren<ParticleEmitter>() [j].enabled = false;
				}
				for (int j = 0; j < mEquips [i].GetComponentsInChildren<ParticleSystem>().Length; j++) {
					mEquips [i].GetComponentsInChildren<ParticleSystem>() [j].Pause ();
				}
			}
		}
	}

	void ResumeAllEquip ()
	{
		for (int i = 0; i < mEquips.Count; i++) {
			if (mEquips [i] != null) {
				for (int j = 0; j < mEquips [i].GetComponentsInChildren<ParticleEmitter>().Length; j++) {
					mEquips [i].GetComponentsInChildren<ParticleEmitter>() [j].enabled = true;
				}
				for (int j = 0; j < mEquips [i].GetComponentsInChildren<ParticleSystem>().Length; j++) {
					mEquips [i].GetComponentsInChildren<ParticleSystem>() [j].Play ();
				}
			}
		}
	}

	public void PlayFly ()
	{
		mAnimation.CrossFade ("rush", 0.1f);
	}

	/// <summary>
	/// Takes off: cancels roll and rush and climbs at 83.3. At this speed the climb would top out
	/// about 24.8 up, but UpdateAirHeight holds the player at mFlyEndHeight (24.2 up) once the
	/// speed turns down, until FlyEnd.
	/// </summary>
	public void FlyStart ()
	{
		checkSlide ();
		if (mInSlide) {
			mFrontCollider.Stand ();
			mSideCollider.Stand ();
			mInSlide = false;
		}
		if (mSpeedUpTime > 0) {
			mEffectWuDi.SetActive (false);
			mSpeedUpTime = 0;
			mAddSpeed = 0;
			mInRush = false;
		}
		mInDive = false;
		mSelfJump = false;
		mFlyEndHeight = mTransform.position.y + 24.2f; 
		mInFly = true;
		mInAir = true;
		mUpwardVelocity = 83.3f;
		mMaxVelocity = mUpwardVelocity;
		mAirHeight = mTransform.position.y;
		PlayFly ();
	}

    /// <summary>
    /// The 100 upward speed is clamped at once to a third (about 33.3), gravity is a sixth while
    /// mInShockWave holds, and the height starts from half the current y.
    /// </summary>
    public void ShockWaveFly(float velocity, bool force = false)
    {
		ControlRunEffect (true);
		mCamera.WaitTime = 4f;
		mInShockWave = true;
		AudioController.Play("jump", mAudioTransform);
        mInAir = true;
        mUpwardVelocity = velocity;
        mMaxVelocity = mUpwardVelocity / 3f;
        mAirHeight = mTransform.position.y / 2f;
        mSelfJump = false;
        PlayFly();
    }

	public void FlyEnd ()
	{
		mInFly = false;
	}

	/// <summary>
	/// Plays a random clip from the character's list for that action, so StartGame must have loaded
	/// the character. Rolls start at once and the other clips blend. isSlide marks a roll for
	/// checkSlide, and isRush is set only if the rush clip really started.
	/// </summary>
	public void RandomAct (string act)
	{
		if (mIsInMachineArmour) {
			return;
		}
		string animName = string.Empty;
		switch (act) {
		case "run":
			int idxrun = UnityEngine.Random.Range (0, character.run.Length);
			animName = character.run [idxrun];
			break;
		case "runwave":
			int idxhunwave = UnityEngine.Random.Range (0, character.runwave.Length);
			animName = character.runwave [idxhunwave];
			break;
		case "left":
			int idxleft = UnityEngine.Random.Range (0, character.left.Length);
			animName = character.left [idxleft];
			break;
		case "right":
			int idxright = UnityEngine.Random.Range (0, character.right.Length);
			animName = character.right [idxright];
			break;
		case "roll":
			int idxroll = UnityEngine.Random.Range (0, character.roll.Length);
			animName = character.roll [idxroll];
			break;
		case "jump":
			int idxjump = UnityEngine.Random.Range (0, character.jump.Length);
			animName = character.jump [idxjump];
			mAnimation ["jump"].speed = 1.2f;
			break;
		case "rush":
			int idxrush = UnityEngine.Random.Range (0, character.rush.Length);
			animName = character.rush [idxrush];
			break;
		}
		if (act == "roll") {
			mAnimation.Play (animName);
		} else {
			mAnimation.CrossFade (animName, 0.1f);
		}
		if (act == "rush") {
			if (mAnimation.IsPlaying (animName)) {
				isRush = true;
			}
		} else {
			isRush = false;
		}
		if (act == "roll") {
			isSlide = true;
		} else {
			isSlide = false;
		}
	}

	/// <summary>
	/// Clears the roll flag once no slide clip is playing.
	/// </summary>
	private void checkSlide()
	{
		if (isSlide && !mAnimation.IsPlaying ("slide") && !mAnimation.IsPlaying ("slide1") && !mAnimation.IsPlaying ("slide2")) {
			isSlide = false;
		}
	}

	/// <summary>
	/// A zero move looping every 0.2 s works as a timer; _FlickerPlayer toggles the renderers each
	/// loop, so 1 s gives 5 toggles.
	/// </summary>
	public void FlickerPlayer (float duration)
	{
		mFlickerTime = duration;
		iTween.MoveBy (gameObject, iTween.Hash ("position", Vector3.zero, "onComplete", "_FlickerPlayer", "time", 0.2f, "loopType", "loop"));
	}

	public void HidePlayer ()
	{
		for (int i=0; i < mRoleBody.Length; i++) {
			if (mRoleBody [i].enabled) {
				mRoleBody [i].enabled = false;
			}
		}
	}

	public void ShowPlayer ()
	{
		for (int i=0; i < mRoleBody.Length; i++) {
			if (!mRoleBody [i].enabled) {
				mRoleBody [i].enabled = true;
			}
		}
	}

	/// <summary>
	/// Counts the flicker down and leaves every renderer visible at the end.
	/// </summary>
	private void _FlickerPlayer ()
	{
		mFlickerTime -= 0.2f;
		if (mFlickerTime <= 0) {
			mFlickerTime = 0;
			iTween.Stop (gameObject, "moveby");
			for (int i=0; i < mRoleBody.Length; i++) {
				if (!mRoleBody [i].enabled) {
					mRoleBody [i].enabled = true;
				}
			}
		} else {
			for (int i=0; i < mRoleBody.Length; i++)
				if (mRoleBody [i].enabled) {
					mRoleBody [i].enabled = false;
				} else {
					mRoleBody [i].enabled = true;
				}
		}
	}

	public void ControlRunEffect(bool value)
	{
		mEffectRunTag = value;
		if (mEffectRunTag) {
			mEffectRun.SetActive (true);
		} else {
			mEffectRun.SetActive (false);
		}
	}

	private static Dictionary<int, string> mPlayerHitAct = new Dictionary<int, string> ()
	{
		{1, "handhit"},
		{2, "foothit"},
	};
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the pick is 1 or 2.
	/// </summary>
	private int mHitActIndex = 1;
	/// <summary>
	/// A hit clip is blocked in armour, with a gun, while rolling and when dead; FixedUpdate
	/// returns to running 0.5 s later unless rolling.
	/// </summary>
	public void PlayHitAct()
	{
		if (mIsInMachineArmour || mGun != null || mInSlide) {
			return;
		}
		if (IsDead ()) {
			return;
		}
		mHitTime = 0.5f;
		
		if (UnityEngine.Random.value < 0.5f) {
			AudioController.Play ("alalei_ha");
		} else {
			AudioController.Play ("alalei_hei");
		}
		mHitActIndex = UnityEngine.Random.Range (1, mPlayerHitAct.Count + 1);
		mAnimation.CrossFade (mPlayerHitAct [mHitActIndex], 0.1f);
	}

	private Vector4 RoleIllum = new Vector4 (0.7f, 0.3f, 0, 0);

	/// <summary>
	/// Growth uses the large effect higher up; otherwise the given effect or the coin one. The
	/// effect follows the player and the role lights up.
	/// </summary>
	public void PlayGoldEffect (GameObject efc = null)
	{
		if (mIsChangeBig) {
			effect = wlPool.InstantiateParticle (mEffectGoldBig, mTransform.position + new Vector3 (0, 3.5f, 0), Quaternion.identity);
		} else if (efc != null) {
			effect = wlPool.InstantiateParticle (efc, mTransform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity);
		} else {
			effect = wlPool.InstantiateParticle (mEffectGold, mTransform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity);
		}
		if (effect != null) {
			effect.transform.parent = mTransform;
			effect.transform.localRotation = Quaternion.Euler (0, 0, 0);
		}
		GameManager.Instance.mMatEffect.mEffectIllumRole.Sparkle (RoleIllum, 0.2f, 0.2f);
	}

	public float GetContactY ()
	{
		return mContactY;
	}

	public void PlaySuodaoSound ()
	{
		// Keeps a pooled reference so StopSuodaoSound can stop the clip if it is still live.
		mSuodaoSound = new PoolableReference<AudioObject> (AudioController.Play ("suodao", Player.Instance.mAudioTransform));
	}
	
	public void StopSuodaoSound ()
	{
		if (mSuodaoSound != null) {
			AudioObject o = mSuodaoSound.Get ();
			if (o != null)
				o.Stop ();
		}
	}

	/// <summary>
	/// Finds the scene objects by name and builds the layer masks, so it must run before any run
	/// starts. The game waits in Show with the collision boxes off.
	/// </summary>
	private void Start ()
	{
		mArale = transform.parent;
		webMusicConfigflag = true;
		mGold = new List<GameObject> ();
		mCanStandLayer = 1 << LayerMask.NameToLayer ("terrain") | 1 << LayerMask.NameToLayer ("obstacle");   //可站立标记层
		mCanStandLayerOnlyTerrain = 1 << LayerMask.NameToLayer("terrain");
		mTerrainLayer = 1 << LayerMask.NameToLayer("terrain");
		mState = RoleState.Show;
		mEffectRun = GameObject.Find ("player/StartRunEffect");
		mEffectWuDi = GameObject.Find ("player/BarrierFX");
		mEffectFengxian = GameObject.Find ("BossField/fengxian");
		mEffectRun.SetActive(false);
		mEffectFengxian.SetActive (false);
		mEffectWuDi.SetActive (false);
		mBossField = GameObject.Find ("BossField");
		mTransform = transform;
		mShadow = mTransform.FindChild ("shadow");
		mShadow.gameObject.SetActive (false);
		mIsFlappyBird = false;
		mSideCollider = FindObjectOfType<SideCollider>();
		mFrontCollider = FindObjectOfType<FrontCollider>();
		mSideCollider.deactivateCollider ();
		mFrontCollider.deactivateCollider ();
		mRegionManager = RegionManager.Instance;
		mController = FindObjectOfType<wlController>();
		mCamera = FindObjectOfType<CameraController>();
		mOldDeltaTime = Time.fixedDeltaTime;
		// 声音音效
		mAudioTransform = GameObject.Find ("AudioListener").transform;

		// 碰撞体
		mPlayerCollider = mFrontCollider.GetComponent<BoxCollider>();
		mRopeway = new Ropeway ();
        mRopewaySpeed = 0;
		isPause = false;
		mParticleCamera = GameObject.Find ("Camera_particle");
    }
    
	/// <summary>
	/// Runs before Start and clears the counters; the continue count needs User.Instance because
	/// its setter uses the user key.
	/// </summary>
	void Awake () {
		isDoubleEarn = false;
		mLevel = 0;
		mCurScore = 0;
		mCurCoin = 0;
		mContinueTimes = 0;
		mTotalDistance = 0;
		mCurChest = 0;
		mBossShowUpScore = BOSS_SHOWUP_SCORE;
		mEveryMeterLoseHp = 0.08f;
        mIsInMachineArmour = false;
    }

	/// <summary>
	/// Places the sling behind and above the player as a child, scaled 40 times, and sets the lane
	/// directly.
	/// </summary>
	public void CreateSling(GameObject Sling,int Lane)
	{
		mSling = Instantiate(Sling, transform.position + transform.rotation * new Vector3(0f, 1.1f, -0.7f),
		                     transform.rotation * Quaternion.Euler(-90f, 0f, 0f)) as GameObject;
		mSling.transform.parent = this.transform;
		mSling.transform.localScale = new Vector3 (40, 40, 40);
	    mSling.SetActive(true);
		mCurLane = Lane;
	}

	/// <summary>
	/// Detaches the sling so it stays behind, and destroys it after 2 s.
	/// </summary>
	public void DestroySling()
	{
		mSling.transform.parent = null;
		Destroy (mSling, 2f);
	}
	
	/// <summary>
	/// Carries left-over experience across several levels at once: 13 points against a need of 10
	/// levels up with 3 left. It stops at the table size and shows the level-up effect once per
	/// call.
	/// </summary>
	public void AddExp (int v)
	{
		mExp += v;
		
		int maxlevel = DataManager.Instance.exps.mList.Count;
		mCurExpData = DataManager.Instance.exps.Get (mLevel);
		bool notSkill = false;
		while (mExp >= mCurExpData.exp && mLevel < maxlevel) {
			mExp -= mCurExpData.exp;
			mLevel++;
			
			TaskManager.Instance.FireEvent(CommonType.TaskSubType.GainDouble, mLevel);
			
			mCurExpData = DataManager.Instance.exps.Get (mLevel);
			if (!notSkill) {
				notSkill = true;
				GameObject o = wlPool.Instantiate (UIManager.Instance.mEffectLevelUp_UI, new Vector3 (-1.65f, 2.6f, 6.53f), Quaternion.identity);
				wlPool.Destroy (o, 3);
				AudioController.Play ("doubleup", mAudioTransform);
			}
		}
		mMulti = mCurExpData.multi;
		UIManager.Instance.mGameMainScript.UpdateDouble ();
	}
	
	/// <summary>
	/// Jumps up v levels, capped at the last table entry, throws away the partial experience and
	/// applies the new multiplier.
	/// </summary>
	public void MultiRateUp(int v)
	{
		int maxlevel = DataManager.Instance.exps.mList.Count;
		mLevel += v;
		if(mLevel >= maxlevel) {
			mLevel = maxlevel - 1;
		}
		mExp = 0;
		
		TaskManager.Instance.FireEvent(CommonType.TaskSubType.GainDouble, mLevel);
		
		mCurExpData = DataManager.Instance.exps.Get (mLevel);
		mMulti = mCurExpData.multi;
		GameObject o = wlPool.Instantiate (UIManager.Instance.mEffectLevelUp_UI, new Vector3 (-1.65f, 2.6f, 6.53f), Quaternion.identity);
		wlPool.Destroy (o, 3);
		AudioController.Play ("doubleup", mAudioTransform);
		UIManager.Instance.mGameMainScript.UpdateDouble ();
	}

	public int GetMulti ()
	{
		return mMulti;
	}
}
