/*
 * Drives a boss enemy. Awake caches scene references and calls OnSpawned, which raises the shared
 * static level (capped at 10), derives HP from it, shows the boss HP UI, and then calls the
 * _OnInit hook. FixedUpdate runs an intro timeline that switches the player camera to look at the
 * boss and then show it. It also counts down to the Attack hook and moves the boss along the path
 * set by MoveOnPath until OnMoveEnd. TakeDamage updates the HP bar and spawns a one-time effect at
 * a third of max HP; on death it clears tracked objects, scatters coins and hides the UI a second
 * later. SetBomb picks a bomb or bullet attack and a lane for it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boss : MonoBehaviour
{
	/// <summary>
	/// Shared by every boss instance. Each spawn increments it, capped at 10, and it scales
	/// starting HP, coin count and bomb odds.
	/// </summary>
	public static int mLevel = 0;
	
	public string mBossName { get; set; }
	public Vector3 mShowBossPos { get; set; }

	public enum EN_STATE
	{
		SHOW,
		RUN
	}

	/// <summary>
	/// Waypoints of the current path. FixedUpdate samples them with iTween by the ratio mDistance /
	/// mTotalLength.
	/// </summary>
	private Vector3[]		mCurPath;
	private float			mDistance;
	
	/// <summary>
	/// Added to every sampled path point, so subclasses can shift the boss sideways off the path
	/// line.
	/// </summary>
	protected Vector3 mPathOffset = Vector3.zero;
	protected float mSpeed;
	private float			mTotalLength;

	/// <summary>
	/// Animation speeds saved by Pause, in enumeration order, so Resume can restore them by index.
	/// An empty list means the boss is not paused.
	/// </summary>
	public List<float> mAnimationSpeed;
	public bool isPause = false;

	protected int mHP;
	protected int mMaxHP;
	protected int mAttackTimes;
	protected float mNextAttackTime;
	
	public Transform mTransform = null;
	/// <summary>
	/// Released by OnDestroy: entries with a wlPoolMark go back to the map object pool, and the
	/// rest go through wlPool.Destroy.
	/// </summary>
	protected List<GameObject> mToCleanObjs = null;
	/// <summary>
	/// Destroyed outright by OnDestroy.
	/// </summary>
	protected List<GameObject> mToDestroyObjs = null;
	//boss obj
	protected Animation mAnimation = null;
	protected Transform mBossField = null;

	public int mBossId;

	public Vector3 mBossClickTimeSlotPos;

	protected EN_STATE mState = EN_STATE.SHOW;
	protected Player mPlayer = null;
	public GameObject mCamera = null;
	public GameObject mOutbrust;
	private bool isOutbrust = false;

	public bool mIsLookBoss = false;
	public int  mBossTutorial;
	public int mBombStep;
	public int mTutorialType;

	/// <summary>
	/// Seconds since spawn for the intro timeline. It is set to -1 once the show-boss point is
	/// reached, which stops the timer.
	/// </summary>
	public float mAppearTime;
	public float mLookBossTime;
	public float mShowBossTime;
	
	public static float mBombEffectsTime;
	
	public GameObject mBody;
	public GameObject mBackGroundEffects;
	public GameObject mDiedEffects;
	public GameObject mShit;
	public Vector3 BOOM_EFFECT_POS;

	/// <summary>
	/// Lane of the previous bomb or bullet, from -1 to 1. The value 2 means there has been none
	/// yet, as set in OnSpawned.
	/// </summary>
	public int mBombLane;
	public int mBulletLane;
	
	private void Awake()
	{
		// Expects a child object named Camera and a scene object named BossField to exist.
		mCamera = wlUtil.Find(this.gameObject, "Camera");

		mTransform = transform;
		mAnimation = animation;
		mPlayer = Player.Instance;
		mBossField = GameObject.Find("BossField").transform;
		
		mToCleanObjs = new List<GameObject> ();
		mToDestroyObjs = new List<GameObject> ();
		
		// Runs last, so the lists and cached references exist before the subclass hook _OnInit
		// runs.
		OnSpawned ();
	}

	public virtual void ChangeCount(Robot.EN_ELECTRODE electrode)
	{
		
	}

	/// <summary>
	/// Replaces the HP from OnSpawned and the shared level. Max HP is reset as well, so the bar and
	/// the one-third threshold use the new value.
	/// </summary>
	public void SetHpLevel(int hp,int level)
	{
		mHP = hp;
		mLevel = level;
		mMaxHP = hp;	
	}

	public Transform GetBossField()
	{
		return mBossField;
	}
	
	private void OnSpawned ()
	{
		isOutbrust = false;
		mPathOffset = Vector3.zero;
		// Example: the fourth boss spawned has level 4 and 19 HP; from the tenth boss on, HP stays
		// at 25.
		mLevel ++;
		if( mLevel > 10)
			mLevel = 10;
		mIsLookBoss = false;
		isPause = false;
		mNextAttackTime = 0.0f;
		mAttackTimes = 0;
		mHP = mLevel + 15;
		mMaxHP = mHP;
		mBombLane = 2;
		mBulletLane = 2;
		mState = EN_STATE.SHOW;

		// Inside a stage, task type 33 keeps the HP UI and the boss camera hidden. Outside a stage
		// they are always shown.
		if (StageManager.Instance.GetState () == StageManager.EN_STAGE_TYPE.IN_STAGE) {
			if (StageManager.Instance.GetTaskType () != 33) {
				UIManager.Instance.mGameMainScript.mBossSpace.SetActive (true);
				UIManager.Instance.mGameMainScript.mBossHpScript.fillAmount = 1f;
				UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive (false);
				mCamera.SetActive (true);
			}
		} else {
			UIManager.Instance.mGameMainScript.mBossSpace.SetActive (true);
			UIManager.Instance.mGameMainScript.mBossHpScript.fillAmount = 1f;
			mCamera.SetActive (true);
		}

		mBossTutorial = User.Instance.GetBossTutorial();
		
		mBombStep = 1;
		mAppearTime = 0;

		Collider col = GetComponent<Collider>();
		if(col != null)
			col.enabled = true;
		
		_OnInit ();
	}
	
	public virtual void _OnInit()
	{

	}

	public virtual void ResumeShowBoss()
	{

	}

	public virtual void Destroy(){

	}

	/// <summary>
	/// Saves each clip's speed and then freezes it. FixedUpdate also skips all work while isPause
	/// is set.
	/// </summary>
	public void Pause()
	{
		//暂停角色动作
		foreach(AnimationState state in mAnimation){
			mAnimationSpeed.Add(mAnimation[state.name].speed);
				mAnimation[state.name].speed = 0f;
		}		
		isPause = true;
	}

	public void Resume()
	{
		if(mAnimationSpeed.Count == 0)//当前未暂停，要先调用过pause才能resume
			return;
		
		// Speeds are restored by position, so this relies on the animation listing its states in
		// the same order as in Pause.
		int i = 0;
		//恢复播放角色动作
		foreach(AnimationState state in mAnimation){
			mAnimation[state.name].speed = mAnimationSpeed[i];
			i++;
		}
		mAnimationSpeed.Clear();

		isPause = false;
	}

	private void FixedUpdate ()
	{
		// Nothing happens once the player has truly died, even when the boss is not paused.
		if (mPlayer.mIsReallyDied)
			return;
		
		if(!isPause){
		if (mAppearTime >= 0f) {
			mAppearTime += Time.fixedDeltaTime;
		}
		
		// The intro timer keeps running while the player is inactive, but camera changes, attacks
		// and movement wait.
		if(!mPlayer.IsActive())
			return;
		
		if(mHP <= 0)
			return;
		
		// Example with mLookBossTime 1 and mShowBossTime 3: the camera looks at the boss from 1 s,
		// switches to the show state at 3 s, and the timer then halts at -1.
		if (!mIsLookBoss && mAppearTime >= mLookBossTime) {
			Player.Instance.mCamera.SetState (CameraController.CameraState.LookBoss);
			mIsLookBoss = true;
		}
		//显示boss时间点
		if (mAppearTime >= mShowBossTime) {
			Player.Instance.mCamera.SetState (CameraController.CameraState.ShowBoss);
			AudioController.Play("boss_liangxiang");
			mIsLookBoss = false;
			mAppearTime = -1f;
		}
			// A positive mNextAttackTime is a countdown. Reaching zero fires Attack once and
			// leaves the timer at zero until it is set again.
			if (mNextAttackTime > 0f) {
				mNextAttackTime -= Time.fixedDeltaTime;
				if (mNextAttackTime <= 0f) {
					mNextAttackTime = 0;
					Attack ();
				}
			}
			
			// Movement needs MoveOnPath to have been called first, so that mCurPath and
			// mTotalLength are set.
			mDistance += mSpeed*Time.deltaTime;
			
			// Normalized progress along the path. Once it passes 1, the distance is clamped and
			// OnMoveEnd is called again on each later step while mSpeed stays positive.
			float _pos = mDistance/mTotalLength;
			if(_pos > 1f)
			{
				mDistance = mTotalLength;
				
				//到达终点时的处理
				OnMoveEnd();
				return;
			}
			Vector3 v0 = iTween.PointOnPath(mCurPath,_pos);
			// A second sample slightly ahead gives the travel direction. Only the yaw is kept, so
			// the boss turns along the path without tilting.
			Vector3 v1 = iTween.PointOnPath(mCurPath,Mathf.Min(_pos+0.01f,1));
			
			Vector3 dir = new Vector3(0,0,1);
			Vector3 eulerAngle = Quaternion.FromToRotation(dir,v1-v0).eulerAngles;
			eulerAngle.x = 0;
			eulerAngle.z = 0;
			mTransform.localEulerAngles = eulerAngle;
			mTransform.localPosition = v0 + mPathOffset;
		}
	}

	public void TakeDamage(int v)
	{
		// Dead bosses ignore further hits, so the death handling below runs only once.
		if (mHP <= 0)
			return;

		TaskManager.Instance.FireEvent (CommonType.TaskSubType.AttackBossTimes, v);
		mHP -= v;

		UIManager.Instance.mGameMainScript.UpdateBossHpChange (mHP, mMaxHP);

		// Example: with max HP 19, integer division gives a threshold of 6, so the effect appears
		// on the hit that brings HP to 6 or below.
		if (mHP <= mMaxHP / 3 && !isOutbrust && mOutbrust != null) {
			GameObject effect = null;
			//特效
			effect = Instantiate (mOutbrust, this.gameObject.transform.position + Quaternion.Euler (0f, 180f, 0f) * this.transform.rotation * new Vector3 (0f, 1.5f, 0f), Quaternion.identity) as GameObject;
			effect.transform.parent = this.gameObject.transform;
			effect.transform.localRotation = Quaternion.Euler (-90f, 0f, 0f);
			isOutbrust = true;
		}

		if(mHP <= 0)
		{
			if (AudioController.IsPlaying ("superman_rush")) {
				AudioController.Stop ("superman_rush");
			}
			
			mPlayer.MultiRateUp(1);
			GameManager.Instance.mMatEffect.StartAutoCurve();

			// Releases every tracked object before the kill event fires and the rewards are given.
			OnDestroy();
			TaskManager.Instance.FireEvent(CommonType.TaskSubType.Kill,mBossId,1);

			// Only the superman and robot bosses have field warnings or shadows to clear.
			if(mBossName == "superman")
			{
				mBossField.GetComponent<BossField>().WarnClear();
			}
			else if(mBossName == "robot")
			{
				mBossField.GetComponent<BossField>().ShadowClear(0f);
			}

			// The death sound comes from the boss table row keyed by mBossId.
			AudioController.Play(DataManager.Instance.boss.Get(mBossId.ToString()).soundDead,Player.Instance.mAudioTransform);

			mPlayer.EndBattle();
			GenerateShit();

			StartCoroutine(DestroyBossUI());
		}
	}

	/// <summary>
	/// Spawns 20 + 10 × level pooled coins at a point 10 units above lane 0 of the boss field. Each
	/// coin is tweened over 0.6 s to a random offset of x ±6, y ±5 and z -2..10 in the field's
	/// frame, with its colliders off. Example: level 3 gives 50 coins.
	/// </summary>
	public void GenerateShit()
	{
		//计算生成位置
		Vector3 basePos = Player.Instance.GetLanePosition(0 , mBossField.position , mBossField.rotation);
		basePos = basePos + mBossField.rotation * new Vector3(0,10,0);
		int num = Random.Range(5,9);
		Vector3 pos = basePos;
		
		wlPoolMgr pool = RegionManager.Instance.MapObjPool;
		Transform con = RegionManager.Instance.GetRegion(1).mWlPool.transform;
		for(int i = 0; i < 20 + mLevel * 10 ; i++)
		{
			float x = Random.Range(-6f,6f);
			float y = Random.Range(-5,5f);
			float z = Random.Range(-2,10f);
			pos = basePos + mBossField.rotation * new Vector3(x,y,z);
			
			//创建碎金币
			GameObject goldCoin = null;
			goldCoin = pool.Spawn("coin");
			wlPathMovObj path = goldCoin.GetComponent<wlPathMovObj>();
			if(path != null)
			{
				// Zeroing the path speed leaves the tween as the only thing moving the coin.
				path.fSpeed = 0f;
			}
			
			goldCoin.transform.position = basePos;
			goldCoin.transform.rotation = Quaternion.identity;
			goldCoin.transform.parent = con;
			
			Powerup power = goldCoin.GetComponentInChildren<PowerupGold>();
			power.collider.enabled = false;
			Collider col = goldCoin.GetComponentInChildren<Collider>();
			power.StopRotate();
			
			col.enabled = false;
			// iTween finds onComplete by name on this boss's GameObject, so _GenerateShit must
			// keep that name.
			iTween.MoveTo(goldCoin , iTween.Hash("position" , pos , "time" , 0.6f , "easeType" , iTween.EaseType.easeOutQuad ,
				"onComplete" , "_GenerateShit" , "onCompleteTarget" , this.gameObject , "onCompleteparams" , goldCoin));
		}
	}

	public void OnDestroy()
	{
		for(int i = 0; i < mToCleanObjs.Count; i++)
		{
			// Null entries are skipped, and Unity also treats destroyed objects as null.
			if(mToCleanObjs[i] == null)
				continue;
			if(mToCleanObjs[i].GetComponent<wlPoolMark>())
				RegionManager.Instance.MapObjPool.Despawn(mToCleanObjs[i]);
			else
				wlPool.Destroy(mToCleanObjs[i]);
		}
		for(int i = 0; i < mToDestroyObjs.Count; i++)
		{
			if(mToDestroyObjs[i] != null)
				Destroy(mToDestroyObjs[i]);
		}
		// Both lists are emptied, so a later call, such as the one from OnDespawned, finds nothing
		// left to release.
		mToCleanObjs.Clear();
		mToDestroyObjs.Clear();
	}

	private void OnDespawned ()
	{
		OnDestroy ();
	}

	public void RemoveCleanObj(GameObject o)
	{
		mToCleanObjs.Remove(o);
	}

	protected void AddCleanObj(GameObject o)
	{
		mToCleanObjs.Add(o);
	}

	protected void AddDestroyObj (GameObject o)
	{
		mToDestroyObjs.Add (o);
	}
	
	public void RemoveDestroyObj (GameObject o)
	{
		mToDestroyObjs.Remove (o);
	}

	/// <summary>
	/// Called by iTween when a coin's move ends. It sets the coin's value to 2 and then hands the
	/// coin to the player to fly in.
	/// </summary>
	private void _GenerateShit(GameObject shit)
	{
		PowerupGold te = shit.GetComponentInChildren<PowerupGold>();
		
		te.mNum = 2;
		mPlayer.PowerupFlyToPlayer(shit,te);
	}
	
	/// <summary>
	/// After 1 s, hides the HP panel, removes any iTween still on it, refills the bar for the next
	/// boss, and turns off the boss camera.
	/// </summary>
	private IEnumerator DestroyBossUI()
	{
		yield return new WaitForSeconds(1f);
		//window
		//hp
		UIManager.Instance.mGameMainScript.mBossSpace.SetActive(false);
		if(UIManager.Instance.mGameMainScript.mBossSpace.GetComponent<iTween>()!=null)
			Destroy(UIManager.Instance.mGameMainScript.mBossSpace.GetComponent<iTween>());
		UIManager.Instance.mGameMainScript.mBossHpScript.fillAmount = 1f;

		mCamera.SetActive (false);

		if (mBossName != "superman") {
			mPlayer.mCamera.SetState (CameraController.CameraState.RobotDead);
		}
		// Brings back the stage task progress bar that OnSpawned hid.
		if (StageManager.Instance.GetState () == StageManager.EN_STAGE_TYPE.IN_STAGE && !UIManager.Instance.mGameMainScript.mTaskProgressBar.activeSelf) {
			UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive (true);
		}
	}

	public float GetBossDistance()
	{
		// Always 30 units ahead of the player, the same as BossField's default mOffset.
		return mPlayer.GetDistance() + 30;
	}

	public virtual void OnMoveEnd()
	{

	}

	public virtual void Attack()
	{

	}

	public void MoveOnPath(string pathname) {
		//init
		mDistance = 0f;
		mCurPath= iTweenPath.GetPath(pathname);
		mTotalLength = iTween.PathLength(mCurPath);

		Vector3 v0 = iTween.PointOnPath(mCurPath,0f);
		mTransform.localPosition = v0;
	}

	/// <summary>
	/// Returns 0 (bomb) with probability percent, otherwise 1 (bullet). Examples: levels 1 and 2
	/// both give (1 + 3) / 10 = 0.4, and levels 9 and 10 give 0.8.
	/// </summary>
	public int GetBombTypeByLevel()
	{
		float percent = 0;
		int i = 1;
		if(mLevel % 2 != 0)
		{
			percent = ((mLevel + 1) / 2f + 3f) / 10f;
		}
		else
		{
			percent = (mLevel / 2f + 3f) / 10f;
		}

		if(Random.value < percent)
		{
			i = 0;
		}

		return i;
	}

	public int SetBomb(out int num)
	{
		// Lanes run from -1 to 1. The attack type is returned through num and the lane as the
		// return value.
		num = GetBombTypeByLevel();
		//0 也可能返回0的lane -1为左边 1为右边
		if(num == 0)
		{
			//放炸弹 固定位置3秒引爆
			int lane = mPlayer.GetCurLane();
			//连续生成两个地雷的情况下第二个地雷生成位置与第一个不同
			//选择随机生成一个不同位置
			if(mBombLane != 2 && mBombLane == lane)
			{
				int laneTemp;
				do
				{
					// The reroll avoids both the last bomb lane and the last bullet lane.
					laneTemp = Random.Range(-1,2);
				}while(laneTemp == mBombLane || laneTemp == mBulletLane);

				lane = laneTemp;
			}
			mBombLane = lane;
			return lane;

		}
		else if(num == 1)
		{
			int i = 0;
			//发射子弹 向玩家当前所在lane发射
			int lane = mPlayer.GetCurLane();
			int laneTemp;
			// allTaken means the player, the last bullet and the last bomb hold three different
			// lanes. In that case only the player and last-bullet lanes are excluded, since
			// excluding all three would leave no lane. Example: player 0, bullet -1 and bomb 1
			// give lane 1.
			bool allTaken = mBulletLane != 2 && mBombLane != 2 && lane != mBulletLane && lane != mBombLane && mBulletLane != mBombLane;
			//连续生成两个子弹的情况下第二个地雷生成位置与第一个不同
			//选择随机生成一个不同位置
			do
			{
				laneTemp = Random.Range(-1,2);
				//else if 是没有几率有两个效果相同的了
			} while (laneTemp == lane || laneTemp == mBulletLane || (!allTaken && laneTemp == mBombLane));
			mBulletLane = laneTemp;
			return laneTemp;
		}
		return 0;
	}
}
