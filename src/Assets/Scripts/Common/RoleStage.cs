/*
 * Runs a row of character models on a stage that slides to a chosen index. SetCharProtos must come
 * first: it fills mStageRoles keyed by prefab path plus "(Clone)", the name Instantiate gives
 * copies, and sizes mRoleObject to one entry per prototype. Show maps SHOW_ROLE_NUM visible slots
 * onto prototype indices and creates models on demand. On later calls it tweens them into place,
 * while models leaving the window run off and are destroyed in PlayStandAct. FixedUpdate keeps
 * shown models animated and turns running ones as mMoveTime decays.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleStage : MonoBehaviour {
	
	public int SHOW_ROLE_NUM = 5;
	public bool isReallyLeft;
	public bool isFirstIn = true;

	private float mStartX;
	private float ROLE_WIDTH = 6.125f;
	public int mCurIdx;
	private Vector3 mOrigPosition;
	private Transform mTransform;
	public bool mIsLeft;
	private bool mIsNeedMove;
	private int mRoleStageLayer;
	
	public int[] mShowRole;
	public GameObject[] mProtos;
	public GameObject[] mRoleObject;
	public Dictionary<string, RoleInfo> mStageRoles = new Dictionary<string, RoleInfo>();
	
	private Animation roleAct;
	
	public int differIdx;
	private static Vector3 BOX_CENTER=new Vector3(0.25f,2.3f,0);
	private static Vector3 BOX_SIZE=new Vector3(2,4.6f,1.5f);
	private static Vector3 WUKONGBOX_CENTER=new Vector3(0.001f,0.006f,0);
	private static Vector3 WUKONGBOX_SIZE=new Vector3(0.005f,0.011f,0.003f);
	private float mMoveTime=1.0f;
	private float mMoveStartTime=1.0f;
	public Texture mRoletexure; 
	private int marknum=0;

	private Camera mCamRoleStage;

	// Use this for initialization
	void Awake()
	{
		mCamRoleStage = wlUtil.Find(Camera.main.gameObject, "Camera_RoleStage").GetComponent<Camera>();
		// mShowRole is sized from SHOW_ROLE_NUM here and every loop runs to SHOW_ROLE_NUM, so that
		// value must not grow after Awake.
		mShowRole = new int[SHOW_ROLE_NUM];
		mRoleStageLayer = LayerMask.NameToLayer("rolestage");
		mTransform = transform;
		mOrigPosition=new Vector3(-0.8479517f,-1.61123f,4.048676f);
	}

	void Start(){
		// marknum offsets every slot index in Show and PlayStandAct: 5 for seven start characters,
		// 7 for nine; any other count logs an error and leaves it 0.
		if(GameManager.mStartChars.Length == 7){
			marknum = 5;
		}
		else if(GameManager.mStartChars.Length == 9){
			marknum = 7;
		}
		else{
			Debug.LogError("Length Exception!");
		}
	}
	
	void Update(){
	}
	
#region 动作播放
	private bool IsPlayingIdle(Animation anim)
	{
		return anim.IsPlaying("idle1") ||
			anim.IsPlaying("idle2") ||
			anim.IsPlaying("idle3") ||
			anim.IsPlaying("idle4") ||
			anim.IsPlaying("idle5") ||
			anim.IsPlaying("idle6") ||
			anim.IsPlaying("idle7") ||
			anim.IsPlaying("idle8") ||
			anim.IsPlaying("idle9") ||
			anim.IsPlaying("idle10") ||
			anim.IsPlaying("idle11") ||
			anim.IsPlaying("idle12") ||
			anim.IsPlaying("idle13") ||
			anim.IsPlaying("idle14");
	}
	
	private void PlayIdle(Animation anim)
	{
		// The integer Random.Range excludes its upper bound, so this picks idle1 to idle14; a
		// model lacking that clip keeps its current animation.
		string c=("idle" + Random.Range(1, 15));
		if(anim[c]==null) return;
		anim.CrossFade(c, 0.1f);
	}
	
	void FixedUpdate()
	{
		// mMoveTime drains at 0.05 per second; the run phases below compare it with
		// mMoveStartTime, the value Show stored when the move began.
		mMoveTime -= Time.deltaTime * 0.05f;
		
		if(mRoleObject.Length == 0)
		{
			return;
		}
		
		for(int i = 0; i < SHOW_ROLE_NUM; ++i)
		{
			if(mRoleObject[mShowRole[i]] == null)
			{
				continue;
			}
			
			roleAct = mRoleObject[mShowRole[i]].animation;
			// A model without stand, idle or run gets its configured idle clip with 10% chance per
			// step, otherwise stand; the clip name is looked up through the model's clone name.
			if(!roleAct.IsPlaying("stand") && !IsPlayingIdle(roleAct) && !roleAct.IsPlaying("run")) {
				if(Random.value > 0.9) {
					roleAct.CrossFade(mStageRoles[mRoleObject[mShowRole[i]].name].Idle, 0.1f);
				}
				else {
					roleAct.CrossFade("stand", 0.1f);
				}
			} 
			
			if(roleAct.IsPlaying("run"))
			{
				// With mMoveStartTime 1, a running model turns sideways (-90 for isReallyLeft,
				// else 90, only when mIsNeedMove is false) for the first second, turns back to
				// front until 1.4 s (ratio 0.93), then switches to stand.
				if(mMoveTime <= mMoveStartTime * 0.93)
				{
					mRoleObject[mShowRole[i]].transform.animation.CrossFade("stand", 0.1f);
				}
				else if(mMoveTime < mMoveStartTime * 0.95)
				{
					mRoleObject[mShowRole[i]].transform.localRotation = Quaternion.Lerp(mRoleObject[mShowRole[i]].transform.localRotation, 
						Quaternion.Euler(0, 0, 0), Time.deltaTime * 8);
				}
				else if(isReallyLeft && !mIsNeedMove )
				{
					mRoleObject[mShowRole[i]].transform.localRotation = Quaternion.Lerp(mRoleObject[mShowRole[i]].transform.localRotation, 
						Quaternion.Euler(0, -90, 0), Time.deltaTime * 4);
				}
				else if(!isReallyLeft && !mIsNeedMove)
				{
					mRoleObject[mShowRole[i]].transform.localRotation = Quaternion.Lerp(mRoleObject[mShowRole[i]].transform.localRotation, 
						Quaternion.Euler(0, 90, 0), Time.deltaTime * 4);
				}
			}
			else
			{
				mRoleObject[mShowRole[i]].transform.localRotation = 
					Quaternion.Lerp(mRoleObject[mShowRole[i]].transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 10);
			}
		}
		
		
		
		
		LayerMask.NameToLayer("bubble");
	}
#endregion

	
	public void UnLockCurRole(){
		mRoleObject[mCurIdx].GetComponent<CharShader>().Showing();	
	}
	
	public void Show(int idx)
	{
		// Showing the current index again sets mIsNeedMove, which skips the run animation and
		// sideways turns; the tween still runs with the current mMoveTime.
		mIsNeedMove = (idx == mCurIdx);
		
		if(isFirstIn) {
			for(int i = 0; i < SHOW_ROLE_NUM; ++i)
			{
				// Slot i shows prototype (idx + marknum + i) mod count, e.g. idx 2, marknum 5 and
				// 10 prototypes give 7, 8, 9, 0, 1 at local x mStartX, mStartX - 6.125, and so on.
				mShowRole[i] = (idx +marknum+ i) % mRoleObject.Length;
				GameObject obj = Instantiate(mProtos[mShowRole[i]],new Vector3(mStartX - ROLE_WIDTH * i,0,0),Quaternion.identity) as GameObject;
				
				// Locked characters get CharShader.Lock, others Showing; the lookup by obj.name
				// depends on the "(Clone)" keys.
				if(User.Instance.IsLockedRole(mStageRoles[obj.name].Id)) {
					obj.GetComponent<CharShader>().Lock();
				}else {
					obj.GetComponent<CharShader>().Showing();
				}
				mRoleObject[mShowRole[i]] = obj;
				wlUtil.AddChild(transform, obj.transform);
				obj.transform.localRotation = Quaternion.identity;
				
				// The model and all its children, inactive ones included, go on the rolestage
				// layer.
				obj.layer = mRoleStageLayer;
				Transform[] transforms = obj.GetComponentsInChildren<Transform>(true);	
				
				for(int j = 0; j < transforms.Length; ++j){
					transforms[j].gameObject.layer = mRoleStageLayer;
				}
						
				mRoleObject[mShowRole[i]].transform.localPosition = new Vector3(mStartX - ROLE_WIDTH * i,0,0);
				
				// Only the clone named wukong(Clone) gets scale 625; every other model gets 1.25.
				if("wukong(Clone)" == mRoleObject[mShowRole[i]].name){
				mRoleObject[mShowRole[i]].transform.localScale = new Vector3(625, 625, 625);
				}else{
				mRoleObject[mShowRole[i]].transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);	
				}
			}			
			isFirstIn = false;
		}
		else {
			for(int i = 0; i < SHOW_ROLE_NUM; ++i)
			{					
				mShowRole[i] = (idx + marknum + i) % mRoleObject.Length;
				
				GameObject obj = mRoleObject[mShowRole[i]];
			
				float newX = 0;
				
				if(obj == null) { 					
					// A missing model is created outside the row on the side it enters from: with
					// isReallyLeft, differIdx 0 and i 0 it starts at mStartX + 6.125, one width
					// right of its slot, and then tweens in.
					if(isReallyLeft){
						newX = mStartX + ROLE_WIDTH * (-i + differIdx + 1);
					}else if(!isReallyLeft){
						newX = mStartX - ROLE_WIDTH * (i + differIdx + 1);						
					}
					GameObject tempObj = Instantiate(mProtos[mShowRole[i]],new Vector3(newX,0,0),Quaternion.identity) as GameObject;
					if(User.Instance.IsLockedRole(mStageRoles[tempObj.name].Id)) { 					
						tempObj.GetComponent<CharShader>().Lock();
					}else {
						tempObj.GetComponent<CharShader>().Showing();
					}
					mRoleObject[mShowRole[i]] = tempObj;
					wlUtil.AddChild(transform, tempObj.transform);
					tempObj.transform.localRotation = Quaternion.identity;
					
					tempObj.layer = mRoleStageLayer;
					Transform[] transforms = tempObj.GetComponentsInChildren<Transform>(true);		
					for(int j = 0; j < transforms.Length; ++j){
						transforms[j].gameObject.layer = mRoleStageLayer;
					}
					
					if("wukong(Clone)" == mRoleObject[mShowRole[i]].name){	
						mRoleObject[mShowRole[i]].transform.localScale = new Vector3(625, 625, 625);
					}else{
						mRoleObject[mShowRole[i]].transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
					}
					
				}
				
				if(isReallyLeft && !mIsNeedMove)
				{	
					// differIdx 1 gives a 0.5 s move; any other value gives 1 s.
					if(differIdx == 1){
						mMoveTime = 0.5f;
					}else{
						mMoveTime = 1f;	
					}
					mRoleObject[mShowRole[i]].transform.animation.CrossFade("run", 0.1f);
					
				}else if(!isReallyLeft && !mIsNeedMove){
					if(differIdx == 1){
						mMoveTime = 0.5f;
					}else{
						mMoveTime = 1f;	
					}
					mRoleObject[mShowRole[i]].transform.animation.CrossFade("run", 0.1f);
				}
				// Storing the start value only on a real move makes FixedUpdate's ratio start at
				// 1; a repeat Show of the same index keeps the previous value.
				if(!mIsNeedMove) mMoveStartTime = mMoveTime;
				iTween.MoveTo(mRoleObject[mShowRole[i]],
							iTween.Hash("position", new Vector3(mStartX - ROLE_WIDTH * i, 0, 0),"islocal",true,"easeType", iTween.EaseType.linear, 
										"time",mMoveTime));
			}
			
			for(int i = 0; i < mRoleObject.Length; ++i)
			{
				if(mRoleObject[i] == null)
				{
					continue;
				}
				
				bool inStage = false;
				for(int j = 0; j < SHOW_ROLE_NUM; ++j)
				{
					if(mShowRole[j] == i)
					{
						inStage = true;
						break;
					}
				}
				
				if(inStage)
				{
					continue;
				}
				
				// Models outside the new window run (differIdx + 1) widths further in the move
				// direction, half turned sideways, and PlayStandAct destroys each one when its
				// tween completes.
				if(isReallyLeft && !mIsNeedMove){
					mRoleObject[i].transform.localRotation = Quaternion.Lerp(mRoleObject[i].transform.localRotation,Quaternion.Euler(0,-90,0),0.5f);
					mRoleObject[i].transform.animation.CrossFade("run", 0.1f);
					iTween.MoveTo(mRoleObject[i],iTween.Hash("position",new Vector3(mRoleObject[i].transform.localPosition.x - (differIdx+1)*ROLE_WIDTH,0,0),
					                                         "islocal",true,"easeType",iTween.EaseType.linear,"time",mMoveTime,"oncomplete","PlayStandAct",
					                                         "oncompletetarget",gameObject,"oncompleteparams",mRoleObject[i]));
				}else if(!isReallyLeft && !mIsNeedMove){
					mRoleObject[i].transform.localRotation = Quaternion.Lerp(mRoleObject[i].transform.localRotation,Quaternion.Euler(0,90,0),0.5f);
					mRoleObject[i].transform.animation.CrossFade("run", 0.1f);
					iTween.MoveTo(mRoleObject[i],iTween.Hash("position",new Vector3(mRoleObject[i].transform.localPosition.x + (differIdx+1)*ROLE_WIDTH,0,0),
					                                         "islocal",true,"easeType",iTween.EaseType.linear,"time",mMoveTime,"oncomplete","PlayStandAct",
					                                         "oncompletetarget",gameObject,"oncompleteparams",mRoleObject[i]));
				}
			}
			mCurIdx = idx;
		}
	}
	
	public void SetCharProtos(GameObject[] chars)
	{
		for(int i=0; i<DataManager.Instance.characters.mList.Count; i++){
			RoleInfo tempInfo = new RoleInfo();
			tempInfo.Id = DataManager.Instance.characters.mList[i].id;
			tempInfo.Idle = DataManager.Instance.characters.mList[i].idle;
			tempInfo.Sound = DataManager.Instance.characters.mList[i].sound;
			// Dictionary.Add throws on a repeated key, so this may run only once per component,
			// with unique paths.
			mStageRoles.Add(DataManager.Instance.characters.mList[i].path+"(Clone)",tempInfo);
		}
		
		mProtos = chars;
		if(mRoleObject != null){
			for(int i = 0; i < mRoleObject.Length; ++i)
			{
				Destroy(mRoleObject[i]);
			}
		}
		
		mRoleObject = new GameObject[mProtos.Length];
	}
	
	
	void PlayStandAct(GameObject obj)
		{
		for(int i = 0; i < SHOW_ROLE_NUM; ++i)
		{
			// Recomputes the window from mCurIdx, already updated by Show, and returns every shown
			// model to stand before destroying the model that ran off.
			mShowRole[i] = (mCurIdx +marknum + i) % mRoleObject.Length;
			mRoleObject[mShowRole[i]].transform.animation.CrossFade("stand", 0.1f);
		}
		Destroy(obj);
	}
	
	public void TruncateRoleObject(){
		for(int i = 0; i < mRoleObject.Length; ++i)
		{
			GameObject.Destroy(mRoleObject[i]);
		}
		// Resetting isFirstIn makes the next Show instantiate a full new row.
		isFirstIn = true;
	}
}
