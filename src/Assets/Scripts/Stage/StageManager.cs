/*
 * Runs one stage of a game set on a rotating globe. It builds the globe from two adjacent world
 * prefabs and sets the sky weather and camera. It marks each stage spot on the globe as locked or
 * unlocked. It also tracks the current stage's task through up to three phases. CreateWorld needs
 * Start to have cached the camera first, and SetTask needs Start to have cached the player.
 * FireTaskEvent feeds progress into DealEvent, which advances phases, unlocks the next stage and
 * saves rewards to User. ChangeWorldToward and ChangeWorldBackward slide the two-world window as
 * the globe turns.
 */
using UnityEngine;
using System;
using ICSharpCode.SharpZipLib.Zip;
using static CommonType;
using static GameLevel;

public class StageManager : MonoBehaviour {
	/// <summary>
	/// Sphere radius used in every height-to-angle conversion. A level's y divided by it must stay
	/// within -1..1, or Mathf.Asin returns NaN.
	/// </summary>
	private const float radius = 4;
	public enum EN_STAGE_TYPE {
		NORMAL,
		FIND_PRECIOUS,
		IN_STAGE
	};
	//关卡任务类型，见GetTaskType
	public static class ConstituteStageMapChunksTask
	{
		/// <summary>
		/// Mirrors the AttackBossTimes task subtype as a plain int, so it can be compared with
		/// GetTaskType.
		/// </summary>
		public const int TASK_BOSS_FOLLOW = (int)TaskSubType.AttackBossTimes;
	}
	public Vector3 mCameraPos;
	public Vector3 mCameraRot;
	private Vector3 mPriCameraPos;
	private Quaternion mPriCameraRot;
	private Player mPlayer;
	/// <summary>
	/// Two-slot window of world prefab instances. Slot 0 holds the lower world index and slot 1 the
	/// next one. Each instance's name is its world index, and other methods parse that name back
	/// with int.Parse.
	/// </summary>
	private GameObject[] mCurWorld = null;
	private GameObject mWholeWorld;
	private Camera mCamera;
	private float mInitialCameraZ;
	private int mUnlockGameStage;
	private int mInGameStage;
	private int mTaskType;
	private int mItemId;
	private GameObject mSun;
	private GameObject mSnow;
	private GameObject mRain;
	private int mMapType;
	private float mItemNum;
	private float mItemMaxNum;
	/// <summary>
	/// Item count needed to finish the previous phase. It is the lower bound of the current phase's
	/// progress range.
	/// </summary>
	private float mItemPriMaxNum;
	/// <summary>
	/// Phase reached in this run, from 1 up to 4. mReallyPhase is the phase saved in User for this
	/// stage, and rewards are given only when mPhase passes it.
	/// </summary>
	private int mPhase;
	private int mReallyPhase;
	/// <summary>
	/// Starts at -1 so the first random map pick in SetTask can never match it.
	/// </summary>
	private int mLastMapType=-1;
	private bool mIsUnlock;
	private int mBossType;
	private int mBossHp;
	private int mBossLevel;
	private bool mBossAlreadyAppear;
	private bool mTaskOver;
	private GameObject mEffect;
	private GameObject mCollider;
	private Level mCurLevel;
	private EN_STAGE_TYPE mState;
	private Vector3 BILLBOARD_POS = new Vector3(0f, 0f, 0.02885781f);
	private Vector3 CAPSULE_POS = new Vector3(0.03f,-0.025f,0.005f);
	#region singleton
	private static StageManager mInstance = null;
	/// <summary>
	/// Lazily resolves the instance from a StageManager already in the scene. If there is none, it
	/// attaches a new one to the "GameManager" object, creating that object if needed. It then
	/// keeps the instance alive across scene loads.
	/// </summary>
	public static StageManager Instance {
		get {
			if (mInstance == null) {
				mInstance = FindObjectOfType (typeof(StageManager)) as StageManager;
				if (mInstance == null) {
					GameObject obj = GameObject.Find ("GameManager");
					if (obj == null) {
						obj = new GameObject ("GameManager");
					}
					mInstance = obj.AddComponent<StageManager> ();
				}
				
				DontDestroyOnLoad (mInstance.gameObject);
			}
			return mInstance;
		}
	}
	#endregion
	
	/// <summary>
	/// Moves the existing stage effect onto the "stageN" marker of whichever loaded world matches
	/// the level's world. CreateStageEffect does nothing once mEffect exists, so this call normally
	/// just repositions the effect.
	/// </summary>
	public void SetEffectPos(int inGameStage){
		int world=DataManager.Instance.gameLevel.Get(inGameStage.ToString()).world;
		GameObject obj=null;
		for(int i=0;i<2;i++){
			if(mCurWorld[i].name.Equals(world.ToString())){
				obj=wlUtil.Find(mCurWorld[i],"stage"+inGameStage.ToString());
				CreateStageEffect(inGameStage,mCurWorld[i]);
				mEffect.transform.position=obj.transform.position;
				mEffect.transform.rotation=obj.transform.rotation;
			}
		}
	}
	
	public void SetEffectActive(bool b){
		mEffect.SetActive(b);
	}
	
	public GameObject GetWholeWorld(){
		return mWholeWorld;
	}
	
	public int GetBossType(){
		return mBossType;
	}
	
	public int GetBossHp(){
		return mBossHp;
	}
	
	public int GetBossLevel(){
		return mBossLevel;
	}
	
	public float GetItemNumFill(){
		// Guards against dividing by zero when the previous and current thresholds are equal.
		if(mItemMaxNum==mItemPriMaxNum){
			return 1;
		}
		// Fraction of the way through the current phase. For example, with a previous threshold of
		// 10, a current threshold of 25 and 16 items, the result is (16-10)/(25-10) = 0.4.
		return (mItemNum-mItemPriMaxNum)/(mItemMaxNum-mItemPriMaxNum);
	}
	
	public float GetItemNum(){
		return mItemNum;
	}
	
	public float GetItemMaxNum(){
		return mItemMaxNum;
	}
	
	public int GetTaskType(){
		return mTaskType;
	}
	
	public int GetPhase(){
		return mPhase;
	}
	
	public void SetBossAlreadyAppear(bool b){
		mBossAlreadyAppear=b;
	}
	
	public bool BossAlreadyAppear(){
		return mBossAlreadyAppear;
	}
	
	public int GetMapType(){
		return mMapType;
	}
	
	public bool GetTaskOver(){
		return mTaskOver;
	}
	
	public void SetTaskOver(bool s){
		mTaskOver=s;
	}
	
	/// <summary>
	/// Resets all per-run task state from the level config of the stage being played. Call it after
	/// Start, because it uses mPlayer.
	/// </summary>
	public void SetTask(){
		mUnlockGameStage=User.Instance.GetUnlockGameStage();
		mInGameStage=User.Instance.GetInGameStage();
		mCurLevel=DataManager.Instance.gameLevel.Get(mInGameStage.ToString());
		mTaskOver=false;
		mBossAlreadyAppear=false;
		mTaskType=mCurLevel.task_type;
		mItemId=mCurLevel.param;
		mBossType=mCurLevel.boss_type;
		if(mCurLevel.situation==1){
			mMapType=0;
		}else{
			// Keeps drawing a random 0 or 1 until it differs from the previous pick. With only two
			// values, maps alternate between runs after the first one. A level with situation 1
			// forces map 0 and leaves the history unchanged.
			do{
				float rand=UnityEngine.Random.Range(0f,1f);
				if(rand>0.5f){
					mMapType=0;
				}else{
					mMapType=1;
				}
			}while(mMapType==mLastMapType);
			mLastMapType=mMapType;
		}
		mItemNum=0;
		mPhase=1;
		mReallyPhase=User.Instance.GetStagePhase(mInGameStage);
		UIManager.Instance.mGameMainScript.SetTaskProgress(mInGameStage,mReallyPhase);
		// A saved phase of 4 means every phase of this stage was already cleared before.
		if(mReallyPhase==4){
			mIsUnlock=true;
		}else{
			mIsUnlock=false;
		}
		// The config's phase array holds one threshold per phase, so phase 1 uses index 0.
		mItemMaxNum=mCurLevel.phase[mPhase-1];
		mItemPriMaxNum=0;
		// A boss_type of -1 means the level has no boss, so the boss fields keep their old values.
		if(mBossType!=-1){
			int bossScore=mCurLevel.boss_up_score;
			mPlayer.SetBossShowUpScore(bossScore);
			mBossHp=mCurLevel.boss_hp;
			mBossLevel=mCurLevel.boss_level;
		}
	}
	
	public void SetBossScore(){
		if(mBossType!=-1){
			int bossScore=mCurLevel.boss_up_score;
			mPlayer.SetBossShowUpScore(bossScore);
		}
	}
	
	/// <summary>
	/// Called after each progress change. It shows the task counter on first use, then advances
	/// through every phase threshold the current count has crossed.
	/// </summary>
	private void DealEvent(){
		if(!UIManager.Instance.mGameMainScript.mIsNeedUpdateTask){
			UIManager.Instance.mGameMainScript.mIsNeedUpdateTask=true;
			UIManager.Instance.mGameMainScript.mTaskNumBox.SetActive(true);
		}

		// This is a loop rather than an if because one large event can cross several thresholds.
		// For example, with thresholds 10/20/30 and a jump from 0 to 25 items, it runs twice and
		// ends in phase 3 with a range of 20..30.
		while(mItemNum>=mItemMaxNum&&!mTaskOver){
			mPhase++;
			float fill=0f;
			Vector3 pos=UIManager.Instance.mGameMainScript.mTaskNumBox.transform.localPosition;
			if(mPhase==2){
				fill=0.33f;
				pos.x=-92;
			}else if(mPhase==3){
				fill=0.665f;
				pos.x=81f;
			}else if(mPhase==4){
				fill=0.85f;
			}
			UIManager.Instance.mGameMainScript.mTaskProgressFill=fill;
			UIManager.Instance.mGameMainScript.mTaskNumBoxPriPos=pos;

			// Phase 4 means the task is done, so no later threshold is read. phase[mPhase-1]
			// therefore only ever reads indices 0 to 2.
			if(mPhase!=4){
				mItemPriMaxNum=mItemMaxNum;
				mItemMaxNum=DataManager.Instance.gameLevel.Get(mInGameStage.ToString()).phase[mPhase-1];
			}
			
			if(mPhase>mReallyPhase){//如果解锁才走下面，否则只累加
				// The next stage is unlocked only the first time phase 1 is finished on the
				// frontier stage, and only when a later level exists.
				if(mPhase==2&&mReallyPhase==1&&mUnlockGameStage==mInGameStage&&mUnlockGameStage<DataManager.Instance.gameLevel.mList.Count){//解锁下一关
					DCLevels.complete(mUnlockGameStage.ToString());
					mUnlockGameStage++;
					User.Instance.SetUnlockGameStage(mUnlockGameStage);
					int unlockCapsule=DataManager.Instance.gameLevel.Get(mUnlockGameStage.ToString()).unlock_capsule;
					int unlockDiamond=DataManager.Instance.gameLevel.Get(mUnlockGameStage.ToString()).unlock_diamond;
					int unlockFriend=DataManager.Instance.gameLevel.Get(mUnlockGameStage.ToString()).unlock_friend;
					// If the new stage has no capsule, diamond or friend requirement, it is marked
					// playable at once by saving phase 1 for it.
					if(unlockCapsule==-1&&unlockDiamond==-1&&unlockFriend==-1){
						User.Instance.SetStagePhase(1,mUnlockGameStage);
					}
					UpdateBoundary();
				}
				
				// Each phase cleared beyond the saved one awards one capsule. The save happens
				// right away, so progress survives if the run ends.
				UIManager.Instance.mGameMainScript.ShowCapsuleEffect(mPhase-1);
				User.Instance.SetStagePhase(mPhase,mInGameStage);
				User.Instance.SetCapsuleNum(User.Instance.GetCapsuleNum()+1);
				
				User.Instance.Save();
			}
			
			if(mPhase<4){
				if(mPhase>mReallyPhase){
					Debug.Log("完成当前阶段，下一阶段为"+mPhase);
				}
			}else{
				Debug.Log("三阶段全部完成");
				// Clamps the count to the final threshold, and sets mTaskOver, which ends the
				// while loop.
				mItemNum=mItemMaxNum;
				mTaskOver=true;
				UIManager.Instance.mGameMainScript.mTaskNumBox.SetActive(false);
				UIManager.Instance.mGameMainScript.ShowTaskFinish();
				// On full completion the player is healed. Any overwhelm, fly or speed powerups
				// still placed in regions 1 and 2 are hidden.
				mPlayer.mHealth=mPlayer.GetMaxHP();
				BetterList<wlPathMark> lines = RegionManager.Instance.GetRegion(1).mObjs;
				for(int i = 0; i < lines.size; i++)
				{
					if(lines[i] == null)
						continue;
					if(lines[i].gameObject.name.Contains ("powerup_overwhelm") || lines[i].gameObject.name.Contains ("powerup_fly") || lines[i].gameObject.name.Contains ("powerup_speed")) {
						lines[i].gameObject.SetActive(false);
					}
				}
				lines = RegionManager.Instance.GetRegion(2).mObjs;
				for(int i = 0; i < lines.size; i++)
				{
					if(lines[i] == null)
						continue;
					if(lines[i].gameObject.name.Contains ("powerup_overwhelm") || lines[i].gameObject.name.Contains ("powerup_fly") || lines[i].gameObject.name.Contains ("powerup_speed")) {
						lines[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Ignores events whose type is not the current task. Collect types count only when the item id
	/// matches, and add param2. Collide and GainDouble add 1 and ignore both params. The counted
	/// types add param2. RunTime and FlyWithXiaoJi replace the count with param2 as an absolute
	/// value.
	/// </summary>
	public void FireTaskEvent(TaskSubType type,int param1,float param2){
		if((int)type!=mTaskType){
			return;
		}
		switch(type){
			case TaskSubType.CollectCoinByDouble:
			case TaskSubType.Collect:
				if(mItemId==param1){
					mItemNum+=param2;
					DealEvent();
				}
				break;
			case TaskSubType.Collide:
			case TaskSubType.GainDouble:
				mItemNum++;
				DealEvent();			
				break;
			case TaskSubType.Score:
			case TaskSubType.DestroyItem:
			case TaskSubType.SuckGold:
			case TaskSubType.Jump:
			case TaskSubType.Slide:
			case TaskSubType.RunDistance:
			case TaskSubType.AttackBossTimes:
			case TaskSubType.DestroyBarrierByGun:
			case TaskSubType.DestroyBarrierByShoe:
				mItemNum+=param2;
				DealEvent();
				break;	
			case TaskSubType.RunTime:
			case TaskSubType.FlyWithXiaoJi:	
				mItemNum=param2;
				DealEvent();
				break;

		}

	}
	
	/// <summary>
	/// Tears down what CreateWorld built and restores the camera pose saved by SetCamera. Setting
	/// mCurWorld to null lets CreateWorld run again. The stage effect and clouds sit under
	/// mWholeWorld, so they are destroyed with it.
	/// </summary>
	public void DestroyWorld(){
		Destroy(mCollider);
		Destroy(mWholeWorld);
		Destroy(mSun);
		Destroy(mSnow);
		Destroy(mRain);
		mCamera.transform.position=mPriCameraPos;
		mCamera.transform.rotation=mPriCameraRot;
		mCollider=null;
		mWholeWorld=null;
		mCurWorld[0]=null;
		mCurWorld[1]=null;
		mSun=null;
		mSnow=null;
		mRain=null;
		mCurWorld=null;
		System.GC.Collect();
	}
	
	public void SetState(EN_STAGE_TYPE state){
		mState=state;
	}
	
	public EN_STAGE_TYPE GetState(){
		return mState;
	}
	// Use this for initialization
	void Start () {
		mCamera=Camera.main;
		mPlayer=Player.Instance;
		// Reads the inspector camera position, so the scene value must be set before Start runs.
		mInitialCameraZ=mCameraPos.z;

		mState=EN_STAGE_TYPE.NORMAL;
	}
	
	/// <summary>
	/// Saves the current camera pose for DestroyWorld before applying the stage camera. Calling it
	/// twice would overwrite the saved pose.
	/// </summary>
	public void SetCamera(){
		mPriCameraPos=mCamera.transform.position;
		mPriCameraRot=mCamera.transform.rotation;
		mCamera.transform.position=mCameraPos;
		mCamera.transform.localRotation=Quaternion.Euler(mCameraRot.x,mCameraRot.y,mCameraRot.z);
	}
	
	public GameObject GetCurWorld(int num){
		return mCurWorld[num];
	}
	
	/// <summary>
	/// Converts the unlocked stage's height into an angle on the globe. For example, y=2 gives
	/// asin(0.5) = 30 degrees (dividing by pi/180 converts radians to degrees), minus 20 is 10, and
	/// world 2 adds 180 for 190. The front boundary uses level "1" the same way.
	/// </summary>
	public void UpdateBoundary(){
		int unlockGameStage=User.Instance.GetUnlockGameStage();
		Level level=DataManager.Instance.gameLevel.Get(unlockGameStage.ToString());
		float y=level.y;
		float height=y/radius;
		float nowNextAngle=Mathf.Asin(height)/0.01745329f-20;
		int world=level.world;
		float toward=nowNextAngle+180*(world-1);
		UIManager.Instance.mGameStageScript.mBoundary=toward;
		
		y=DataManager.Instance.gameLevel.Get("1").y;
		height=y/radius;
		nowNextAngle=Mathf.Asin(height)/0.01745329f-20;
		UIManager.Instance.mGameStageScript.mFrontBoundary=nowNextAngle;
	}
	
	public void CreateWorld(){
		// Once built, the world is kept until DestroyWorld clears mCurWorld.
		if(mCurWorld!=null){
			return;
		}
		mCurWorld=new GameObject[2];
		mWholeWorld=new GameObject("World");
		mCollider=new GameObject("WorldCollider");
		mCollider.transform.position=Vector3.zero;
		mCollider.layer=LayerMask.NameToLayer("obstacle");
		BoxCollider boxCollider=mCollider.AddComponent<BoxCollider>();
		boxCollider.size=new Vector3(8,10,0.1f);
		boxCollider.center=new Vector3(0,0,2.5f);
		int inGameStage=User.Instance.GetInGameStage();
		int levelCount=DataManager.Instance.gameLevel.mList.Count;
		int worldCount=DataManager.Instance.gameLevel.mList[levelCount-1].world;
		int world=DataManager.Instance.gameLevel.Get(inGameStage.ToString()).world;
		float y=DataManager.Instance.gameLevel.Get(inGameStage.ToString()).y;
		
		float height=y/radius;
		float nowTotalAngle=Mathf.Asin(height)/0.01745329f-20;
		UIManager.Instance.mGameStageScript.mNowTotalAngle=nowTotalAngle;
		// Total angle adds 180 degrees for each world before this one, because each world prefab
		// covers half a turn.
		UIManager.Instance.mGameStageScript.mTotalAngle=nowTotalAngle+(world-1)*180;
		UpdateBoundary();
		// The previous world sits at identity and the current one is flipped 180 degrees on Y and
		// Z, so together the two halves close the globe.
		mCurWorld[0]=Instantiate(Resources.Load("world/world"+(world-1)),new Vector3(0,0,0),Quaternion.Euler(0,0,0)) as GameObject; 
		mCurWorld[0].name=(world-1).ToString();
		mCurWorld[1]=Instantiate(Resources.Load("world/world"+(world)),new Vector3(0,0,0),Quaternion.Euler(0,180,180)) as GameObject; 
		mCurWorld[1].name=(world).ToString();

		GameObject cloud=Instantiate(Resources.Load("other/CloudsObj"),new Vector3(0,0,0),Quaternion.identity) as GameObject;
		
		mSun=Instantiate(Resources.Load("other/taiyang"),new Vector3(1.97f,6.29f,-1.38f),Quaternion.Euler(4f,73.37f,37.8f)) as GameObject; 
		
		mSnow=Instantiate(Resources.Load("other/SOmobileFX_snow"),new Vector3(0f,8.33f,0f),Quaternion.Euler(90,0f,0f)) as GameObject; 
		mRain=Instantiate(Resources.Load("other/SOmobileFX_rain_and_fog"),new Vector3(0f,7.63f,-0.5f),Quaternion.Euler(90,-180,0f)) as GameObject; 
		controlWeather();

		mWholeWorld.transform.position=Vector3.zero;
		mCurWorld[0].transform.parent=mWholeWorld.transform;
		mCurWorld[1].transform.parent=mWholeWorld.transform;
		cloud.transform.parent=mWholeWorld.transform;
		iTween.RotateBy(cloud, iTween.Hash( "x", 3.14f, "time", 900f, "loopType","loop", "easetype", iTween.EaseType.linear) );
		// Turns the whole globe so the current stage's angle faces the camera.
		mWholeWorld.transform.rotation=mWholeWorld.transform.rotation*Quaternion.Euler(nowTotalAngle+180,0,0);
		CreateStageEffect(inGameStage,mCurWorld[0]);
		CreateStageEffect(inGameStage,mCurWorld[1]);
		SetCamera();
		SetWorldStage(mCurWorld[0]);
		SetWorldStage(mCurWorld[1]);
		// A positive angle past the offset means the stage lies toward the next world, so the
		// window is moved forward. For example, world 2 with window 1/2 becomes 2/3.
		if(nowTotalAngle>0&&world!=3){
			ChangeWorldToward(world+1);
		}
	}
	
	public void controlWeather(){
		// Gives 60% sun, 20% snow and 20% rain, since the non-sun 40% is split in half.
		if(UnityEngine.Random.value<0.6f){//晴天
			mSun.SetActive(true);
			mSnow.SetActive(false);
			mRain.SetActive(false);
		}else{
			mSun.SetActive(false);
			if(UnityEngine.Random.value<0.5f){//下雪
				mRain.SetActive(false);
				mSnow.SetActive(true);
			}else{//下雨
				mRain.SetActive(true);
				mSnow.SetActive(false);
			}
		}
	}
	
	public float GetInitialCameraZ(){
		return mInitialCameraZ;
	}
	
	/// <summary>
	/// Creates the single stage effect only once, and only on the world whose name matches the
	/// level's world index.
	/// </summary>
	private void CreateStageEffect(int inGameStage,GameObject world){
		if(mEffect!=null){
			return;
		}
		int worldIndex=DataManager.Instance.gameLevel.Get(inGameStage.ToString()).world;
		if(int.Parse(world.name)==worldIndex){
			GameObject obj=wlUtil.Find(world,"stage"+inGameStage.ToString());
			mEffect=Instantiate(Resources.Load("other/CFX3_MagicAura_A"),obj.transform.position,obj.transform.rotation) as GameObject;
			mEffect.transform.parent=world.transform;
		}
	}
	
	
	/// <summary>
	/// Looks only at direct children whose names contain "stage", and parses the number that
	/// follows that prefix. Stages up to the unlocked one get the unlocked texture and a numbered
	/// board; the rest get the locked texture.
	/// </summary>
	public void SetWorldStage(GameObject world){
		foreach(Transform child in world.transform){//这里的world是world1和world2
			if(!child.name.Contains("stage")){
				continue;
			}
			string tmp=child.name.Substring(("stage").Length);
			if(tmp!=null){
				int num=int.Parse(tmp);
				int unlockGameStage=User.Instance.GetUnlockGameStage();
				int reallyPhase=User.Instance.GetStagePhase(num);
				if(num<=unlockGameStage){
					child.renderer.material.SetTexture("_MainTex",Resources.Load("other/anliu") as Texture);
					GameObject bill=Instantiate(Resources.Load("other/digitBoard")) as GameObject;
					bill.transform.parent=child;
					bill.transform.localPosition=BILLBOARD_POS;
					bill.transform.localScale=Vector3.one;
					bill.GetComponent<wlText>().text=tmp;
					float x=0;
					// Adds one capsule for each cleared phase. For example, a saved phase of 4
					// gives 3 capsules at x 0, -0.03 and -0.06, and the second capsule (i==1) is
					// lowered by 0.012.
					for(int i=0;i<reallyPhase-1;i++){
						GameObject capsule=Instantiate(Resources.Load("other/CapsuleProtoType2")) as GameObject;
						capsule.transform.parent=bill.transform;
						capsule.transform.localRotation=Quaternion.Euler(60,-90,-90);	
						if(i==1){
							capsule.transform.localPosition=CAPSULE_POS+new Vector3(x,-0.012f,0);
						}else{
							capsule.transform.localPosition=CAPSULE_POS+new Vector3(x,0,0);
						}
						x-=0.03f;
						capsule.transform.localScale=new Vector3(1,1,1);
					}
				}else{
					child.renderer.material.SetTexture("_MainTex",Resources.Load("other/anliu1") as Texture);
				}
			}
		}
	}
	
	/// <summary>
	/// Shifts the window forward by one world. It drops slot 0, moves slot 1 down and loads world
	/// curIndex+1 into slot 1 with the dropped world's rotation. The index argument is only used
	/// for the early return.
	/// </summary>
	public void ChangeWorldToward(int index){
		if(mCurWorld[1].name==index.ToString()){
			return;
		}
		int curIndex=int.Parse(mCurWorld[1].name);
		int inGameStage=User.Instance.GetInGameStage();
		Quaternion rot=mCurWorld[0].transform.rotation;
		Destroy(mCurWorld[0]);
		mCurWorld[0]=mCurWorld[1];
		mCurWorld[1]=Instantiate(Resources.Load("world/world"+(curIndex+1)),new Vector3(0,0,0),rot) as GameObject; 
		mCurWorld[1].name=(curIndex+1).ToString();
		mCurWorld[1].transform.parent=mWholeWorld.transform;
		SetWorldStage(mCurWorld[1]);
		CreateStageEffect(inGameStage,mCurWorld[1]);
	}
	
	/// <summary>
	/// Mirror of ChangeWorldToward. It drops slot 1, moves slot 0 up and loads world curIndex-1
	/// into slot 0 with the dropped world's rotation.
	/// </summary>
	public void ChangeWorldBackward(int index){
		if(mCurWorld[0].name==index.ToString()){
			return;
		}
		int curIndex=int.Parse(mCurWorld[0].name);
		int inGameStage=User.Instance.GetInGameStage();
		Quaternion rot=mCurWorld[1].transform.rotation;
		Destroy(mCurWorld[1]);
		mCurWorld[1]=mCurWorld[0];
		mCurWorld[0]=Instantiate(Resources.Load("world/world"+(curIndex-1)),new Vector3(0,0,0),rot) as GameObject; 
		mCurWorld[0].name=(curIndex-1).ToString();
		mCurWorld[0].transform.parent=mWholeWorld.transform;
		SetWorldStage(mCurWorld[0]);
		CreateStageEffect(inGameStage,mCurWorld[0]);
	}
}
