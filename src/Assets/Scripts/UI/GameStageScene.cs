/*
 * Drives the stage-selection screen: the player drags vertically to spin a 3D world of stage
 * markers, taps a marker to open that stage's info box, unlocks locked stages, buys items, and
 * starts a run. Update polls taps and drags each frame. Drag and fling motion rotate the world and
 * update two running angles, and FixedUpdate reads those angles to ask StageManager to swap world
 * segments. Init must run before InitData and SetStageBox, because it finds every widget by its
 * hierarchy path and wires the button handlers. Starting a stage runs StartStage, then WaitFill,
 * then (from outside) AfterStartStage, then StageCreated, which hands control to the in-game UI
 * and the player.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PayType = CommonType.PayType;

public class GameStageScene : MonoBehaviour  {

	/// <summary>
	/// Degrees of world rotation per pixel of vertical finger travel; a 50-pixel drag turns the
	/// world 5 degrees.
	/// </summary>
	const float ROTATE_SPEED = 0.1F;
	
	UILabel mStageName;
	UISprite[] mCapsule;
	UILabel[] mPhaseNum;
	UISprite mTaskProgress;
	UISprite mTaskPic;
	UITexture mStagePic;

	UISprite mShieldBuyIcon;
	/// <summary>
	/// Price currency read from the purchase table in Init: 1 shows a coin icon and 2 a cash icon,
	/// and Buy uses the same codes to pick which balance to charge.
	/// </summary>
	int mShieldBuyType;
	UILabel mShieldBuyNum;
	UILabel mShieldNum;
	public GameObject mDoubleBuyBtn;
	UISprite mDoubleBuyIcon;
	int mDoubleBuyType;
	UILabel mDoubleBuyNum;
	UILabel mDoubleNum;
	UISprite mCleanerBuyIcon;
	int mCleanerBuyType;
	UILabel mCleanerBuyNum;
	UILabel mCleanerNum;

	Player mPlayer;
	Camera mCamera;
	/// <summary>
	/// Screen y where the current press began; with mPressTime it sets the fling speed on release.
	/// </summary>
	float mFirstPressValue;
	/// <summary>
	/// Screen y on the previous drag frame; each frame's rotation is the difference from this
	/// value.
	/// </summary>
	float mPriPressValue;
	float mPressTime;
	bool mIsFirstPress;
	float mCameraPlayerDIs;
	/// <summary>
	/// Snapshot of mNowTotalAngle before the latest change, used as the base when a drag is clamped
	/// at a limit; UpdateWorld resets it to 0 when the wrapped angle rolls over.
	/// </summary>
	float mPriTotalAngle;
	/// <summary>
	/// Last value delivered by the running iTween ValueTo, so _ProcessSwipe can apply only the
	/// change since the previous callback.
	/// </summary>
	float mPriNum;

	GameObject mWholeWorld;
	/// <summary>
	/// World rotation captured when a spring-back or fling tween starts; _ProcessSwipe rotates from
	/// this fixed base and not from the current rotation.
	/// </summary>
	Quaternion mWholeWorldRot;

	bool mIsChangeWorld;
	/// <summary>
	/// Set once a drag produces its first movement, so the selection sound plays once per press.
	/// </summary>
	bool mIsAlreadyPlay;
	/// <summary>
	/// Direction of the latest nonzero drag step; UpdateWorld reads these flags on the physics
	/// tick.
	/// </summary>
	bool mSwipeToward;
	bool mSwipeBack;

	/// <summary>
	/// Polled by _WaitFillEnergy while a stage start waits for energy; Init sets it from the
	/// current energy count, and it is publicly writable.
	/// </summary>
	public bool mIsHaveEnergy{
		get;
		set;
	}
	public GameObject mStageBox {
		get;
		set;
	}
	public GameObject mStageUnlockBox{
		get;
		set;
	}
	public GameObject[] mStageUnlockChildBox {
		get;
		set;
	}
	public Vector3[] mStageUnlockChildBoxPos{
		get;
		set;
	}
	public GameObject mStageLockBox{
		get;
		set;
	}
	public GameObject[] mStageLockChildBox{
		get;
		set;
	}
	public UILabel mCapsuleUnlockNum{
		get;
		set;
	}
	public GameObject mCapsuleUnlockBtn{
		get;
		set;
	}
	public UILabel mDiamondUnlockNum{
		get;
		set;
	}
	public GameObject mDiamondUnlockBtn{
		get;
		set;
	}
	public UILabel mFriendUnlockNum{
		get;
		set;
	}
	public wlNumber mFriendUnlockMaxNum{
		get;
		set;
	}
	public GameObject mFriendUnlockBtn{
		get;
		set;
	}
	public GameObject mBegin {
		get;
		set;
	}
	public wlNumber mCapsuleNum {
		get;
		set;
	}
	public UILabel mTaskDesc {
		get;
		set;
	}
	public GameObject mBack {
		get;
		set;
	}

	public GameObject mShieldBuyBtn {
		get;
		set;
	}

	public GameObject mCleanerBuyBtn{
		get;
		set;
	}
	/// <summary>
	/// True while a stage's info box is open or about to open; it blocks both tap selection and
	/// world dragging.
	/// </summary>
	public bool mInChooseStage {
		get;
		set;
	}
	/// <summary>
	/// Rotation angle wrapped by UpdateWorld into the range between -180 and 180, whereas
	/// mTotalAngle keeps the full cumulative rotation.
	/// </summary>
	public float mNowTotalAngle {
		get;
		set;
	}
	public float mTotalAngle {
		get;
		set;
	}

	/// <summary>
	/// Far rotation limit: a drag may overshoot it by 20 degrees, and on release the world springs
	/// back to it.
	/// </summary>
	public float mBoundary {
		get;
		set;
	}

	/// <summary>
	/// Near rotation limit that the world springs back to when released below it.
	/// </summary>
	public float mFrontBoundary {
		get;
		set;
	}
	public bool mIsInBoundary {
		get;
		set;
	}

	void Update(){
		ChooseStage ();
		ProcessSwipe ();

		// Escape acts as Back only when no scene-change mask is showing, the tutorial flag equals
		// 1, and no loading UI instance exists.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(!UIManager.Instance.mChangeSceneMask.gameObject.activeSelf
				&& User.Instance.GetTutorial() == 1
				&& LoadingScene.Instance().mInstUI == null){
				Back(null);
			}
		}
	}

	/// <summary>
	/// World swaps run on the physics tick using the direction flags that ProcessSwipe last left
	/// set.
	/// </summary>
	void FixedUpdate(){
		UpdateWorld ();
	}

	/// <summary>
	/// Picks a StageManager world change from the band the cumulative angle is in (below 0, 0 to
	/// 180, or 180 and above) and from the last drag direction; the integer arguments are passed
	/// through as given.
	/// </summary>
	void UpdateWorld(){
		if (mTotalAngle < 0) {
			if(mSwipeBack){
				StageManager.Instance.ChangeWorldBackward(0);
			}
		} else if (mTotalAngle >= 0 && mTotalAngle < 180) {
			if(mSwipeToward){
				StageManager.Instance.ChangeWorldToward(2);
			}else if(mSwipeBack){
				StageManager.Instance.ChangeWorldBackward(1);
			}
		} else if (mTotalAngle >= 180) {
			if(mSwipeToward){
				StageManager.Instance.ChangeWorldToward(3);
			}
		}

		// Keeps the wrapped angle within one half-turn; for example 185 becomes 5, and the stored
		// previous angle resets to 0 so a later clamp measures from the new origin.
		if (mNowTotalAngle >= 180) {
			mPriTotalAngle = 0;
			mNowTotalAngle -= 180;
		} else if (mNowTotalAngle <= -180) {
			mPriTotalAngle = 0;
			mNowTotalAngle += 180;
		}
	}

	void ProcessSwipe(){
		// Dragging is disabled while a stage box is open and while the tutorial flag is 0.
		if (mInChooseStage || User.Instance.GetTutorial () == 0) {
			return;
		}
		if (Input.GetMouseButton(0)) {
			mPressTime += Time.deltaTime;
			// Touching the world stops any running spring-back or fling tween at once, so the
			// finger takes over from the current rotation.
			if(mWholeWorld.GetComponent<iTween>()!=null){
				DestroyImmediate(mWholeWorld.GetComponent<iTween>());
			}
			// The first frame of a press only records positions and does not rotate, which
			// prevents a jump from a stale mPriPressValue.
			if(mIsFirstPress){
				mFirstPressValue = Input.mousePosition.y;
				mPriPressValue = Input.mousePosition.y;
				mIsFirstPress = false;
			}else{
				// Drag steps apply only while the cumulative angle is inside -110 up to
				// mBoundary+20; once a clamp puts it exactly on an edge, later frames still pass
				// this check.
				if(mTotalAngle>=-110f && mTotalAngle<=mBoundary + 20f){
					float nowPressValue = Input.mousePosition.y;
					// Moving the finger down gives a positive angle, read as a forward swipe.
					float angle = (mPriPressValue - nowPressValue) * ROTATE_SPEED;
					if(angle != 0.0f){
						mPriTotalAngle = mNowTotalAngle;
						if (!mIsAlreadyPlay) {
							AudioController.Play("level_chose",mPlayer.mAudioTransform);
							mIsAlreadyPlay = true;
						}
					}
					if(angle > 0){
						mSwipeToward = true;
						mSwipeBack = false;
					}else if(angle < 0){
						mSwipeToward = false;
						mSwipeBack = true;
					}
					mNowTotalAngle += angle;
					mTotalAngle += angle;
					// Clamps overshoot: the step is reduced to what is left up to the limit and
					// both angles are pinned there. For example, with mBoundary 300 the cumulative
					// limit is 320 and the wrapped limit is 300 % 180 + 20 = 140.
					if(mTotalAngle < -110f && mNowTotalAngle < -110f){
						angle = (-110f) - mPriTotalAngle;
						mNowTotalAngle = -110f;
						mTotalAngle = -110f;
					}else if(mTotalAngle > mBoundary + 20f && mNowTotalAngle > mBoundary % 180 + 20){
						angle = mBoundary % 180 + 20f - mPriTotalAngle;
						mNowTotalAngle = mBoundary % 180 + 20f;
						mTotalAngle = 20f + mBoundary;
					}
					// Rotation is applied step by step around the local X axis, so only the
					// clamped step is added.
					mWholeWorld.transform.localRotation = mWholeWorld.transform.localRotation * Quaternion.Euler(angle, 0, 0);
					mPriPressValue = nowPressValue;
				}
			}
		}else{
			// On release after a drag, the world either springs back inside its limits or keeps
			// coasting as a fling, and then the press state resets.
			if(!mIsFirstPress){
				if(mTotalAngle < mFrontBoundary){
					mWholeWorldRot = mWholeWorld.transform.rotation;
					mPriNum = 0;
					// Springs back over 0.5 s: iTween feeds eased values from 0 to the angle gap
					// into _ProcessSwipe, which turns them into rotation.
					iTween.ValueTo(mWholeWorld,iTween.Hash(
						"from",0,
						"to",mFrontBoundary - mTotalAngle,
						"time",0.5f,
						"easeType",iTween.EaseType.easeOutCubic,
						"onUpdate","_ProcessSwipe",
						"onUpdatetarget",gameObject));
				}else if(mTotalAngle > mBoundary){
					mWholeWorldRot = mWholeWorld.transform.rotation;
					mPriNum = 0;
					iTween.ValueTo(mWholeWorld,iTween.Hash(
						"from",0,
						"to",mBoundary- mTotalAngle,
						"time",0.5f,
						"easeType",iTween.EaseType.easeOutCubic,
						"onUpdate","_ProcessSwipe",
						"onUpdatetarget",gameObject));
				}else{
					float num;
					// Fling distance is the whole press's vertical travel divided by press time
					// and by 200. For example, 400 px in 0.5 s gives 400 / 0.5 / 200 = 4 degrees.
					// A release at the same y as the last drag frame starts no fling.
					if(Input.mousePosition.y > mPriPressValue ){
						num = (mFirstPressValue - Input.mousePosition.y)/mPressTime/200;
						mPressTime = 0;
						mWholeWorldRot = mWholeWorld.transform.rotation;
						mPriNum = 0;
						// Limits the fling so the cumulative angle ends no lower than -90.
						if(mTotalAngle + num < -90f){
							num = - 90f - mTotalAngle; 
						}
						iTween.ValueTo(mWholeWorld,iTween.Hash(
							"from",0,
							"to",num,
							"time",1f,
							"easeType",iTween.EaseType.easeOutCubic,
							"onUpdate","_ProcessSwipe",
							"onUpdatetarget",gameObject));
					}else if(Input.mousePosition.y < mPriPressValue){
						num = (mFirstPressValue - Input.mousePosition.y)/mPressTime/200;
						mPressTime = 0;
						mWholeWorldRot = mWholeWorld.transform.rotation;
						mPriNum = 0;
						// Limits the fling so the cumulative angle ends no higher than 720.
						if(mTotalAngle + num > 720f){
							num = 720f - mTotalAngle;
						}
						iTween.ValueTo(mWholeWorld,iTween.Hash(
							"from",0,
							"to",num,
							"time",1f,
							"easeType",iTween.EaseType.easeOutCubic,
							"onUpdate","_ProcessSwipe",
							"onUpdatetarget",gameObject));
					}
				}

				// Re-arms the first-press handling and the one-shot sound for the next touch.
				mIsFirstPress = true;
				mIsAlreadyPlay = false;
			}
		}
	}

	/// <summary>
	/// iTween onUpdate target. Each call gets the eased value since the tween began; for example 0,
	/// 1.5, 3 adds 1.5 and then 1.5 to both angles, while the rotation is set directly from the
	/// snapshot. mPriNum and mWholeWorldRot must be reset just before each tween starts.
	/// </summary>
	void _ProcessSwipe(float num){
		if(num != 0){
			mPriTotalAngle = mNowTotalAngle;
		}
		mTotalAngle = mTotalAngle + num - mPriNum;
		mNowTotalAngle = mNowTotalAngle + num - mPriNum;
		mWholeWorld.transform.rotation = mWholeWorldRot * Quaternion.Euler(num, 0f, 0f);
		mPriNum = num;
	}

	/// <summary>
	/// Reads the item counts into labels that Init looked up, so Init must already have run. Item
	/// ids 3003, 3005 and 3002 match the shield, double and cleaner rows that Buy updates.
	/// </summary>
	public void InitData(){
		mWholeWorld = StageManager.Instance.GetWholeWorld ();
		mInChooseStage = false;
		mPriTotalAngle = 0;
		mIsFirstPress = true;
		mCamera = Camera.main;
		mPlayer = Player.Instance;
		mShieldNum.text = User.Instance.GetItemNum (3003).ToString ();
		mDoubleNum.text = User.Instance.GetItemNum (3005).ToString ();
		mCleanerNum.text = User.Instance.GetItemNum (3002).ToString ();
		mCapsuleNum.text = User.Instance.GetCapsuleNum ().ToString ();
	}

	/// <summary>
	/// Looks up each widget by its path under this object, sets localized captions, loads item
	/// prices, and attaches all click handlers. Every path must exist, because each lookup is used
	/// right away.
	/// </summary>
	public void Init () {
		mIsHaveEnergy = User.Instance.GetEnergy () > 0;
		mStageBox = wlUtil.Find (gameObject, "stage_box");

		mBegin = wlUtil.Find (mStageBox, "begin");
		UILabel begins = wlUtil.Find (mStageBox, "begin/Label").GetComponent<UILabel> ();
		begins.text = Localization.Get ("lbl_ngui_ks");

		mCapsuleNum = wlNumber.CreateFromUISprite (
			wlUtil.Find (gameObject, "bottle/num").GetComponent<UISprite> ());
		mTaskDesc = wlUtil.Find (mStageBox, "background/bg_yellow/task_lb").GetComponent<UILabel> ();
		UILabel tasks = wlUtil.Find (mStageBox, "background/bg_yellow/task").GetComponent<UILabel> ();
		tasks.text = Localization.Get ("lbl_ngui_rw");
		mStageName = wlUtil.Find (mStageBox, "background/bg_yellow/level_lb").GetComponent<UILabel> ();

		mCapsule = new UISprite[3];
		mCapsule [0] = wlUtil.Find (mStageBox, "background/bg_yellow/progressbg/icon1").GetComponent<UISprite> ();
		mCapsule [1] = wlUtil.Find (mStageBox, "background/bg_yellow/progressbg/icon2").GetComponent<UISprite> ();
		mCapsule [2] = wlUtil.Find (mStageBox, "background/bg_yellow/progressbg/icon3").GetComponent<UISprite> ();  
		mPhaseNum = new UILabel[3];
		mPhaseNum [0] = wlUtil.Find (mStageBox, "background/bg_yellow/progressbg/info1/num").GetComponent<UILabel> ();
		mPhaseNum [1] = wlUtil.Find (mStageBox, "background/bg_yellow/progressbg/info2/num").GetComponent<UILabel> ();
		mPhaseNum [2] = wlUtil.Find (mStageBox, "background/bg_yellow/progressbg/info3/num").GetComponent<UILabel> ();

		mStagePic = wlUtil.Find (mStageBox, "background/bg_yellow/map_background/map").GetComponent<UITexture> ();
		mTaskPic = wlUtil.Find (mStageBox, "background/bg_yellow/progressbg/red_quan/icon").GetComponent<UISprite> ();
		mTaskProgress = wlUtil.Find (mStageBox, "background/bg_yellow/progressbg/progress").GetComponent<UISprite> ();
		mBack = wlUtil.Find (gameObject, "back_btn");

		//first box

		mStageLockBox = wlUtil.Find (mStageBox, "background/three_box1");
		mStageLockChildBox = new GameObject[3];
		//second box
		mStageUnlockChildBox = new GameObject[3];
		mStageUnlockChildBoxPos = new Vector3[3];
		mStageUnlockBox = wlUtil.Find (mStageBox, "background/three_box2");
		// Children are named bg_down01 to bg_down03 in both panels. The unlock boxes' starting
		// positions are cached so SetUnlockStageBox can restore them before shifting.
		for(int i=1;i<=3;i++){
			mStageUnlockChildBox[i-1] = wlUtil.Find(mStageUnlockBox,"bg_down0"+i);
			mStageLockChildBox[i-1] = wlUtil.Find(mStageLockBox,"bg_down0"+i);
			mStageUnlockChildBoxPos[i-1] =  mStageUnlockChildBox[i-1].transform.localPosition;
		}

		// The three unlock options sit in fixed slots: slot 0 is capsules, slot 1 diamonds, slot 2
		// friends.
		mCapsuleUnlockNum = wlUtil.Find (mStageUnlockChildBox[0], "num").GetComponent<UILabel> ();
		mCapsuleUnlockBtn = wlUtil.Find (mStageUnlockChildBox[0], "btn");
		mDiamondUnlockNum = wlUtil.Find(mStageUnlockChildBox[1], "num").GetComponent<UILabel>();
		mDiamondUnlockBtn = wlUtil.Find(mStageUnlockChildBox[1], "btn");
		mFriendUnlockNum = wlUtil.Find (mStageUnlockChildBox[2], "num").GetComponent<UILabel> ();
		mFriendUnlockBtn = wlUtil.Find (mStageUnlockChildBox[2], "btn");

		mShieldBuyBtn = wlUtil.Find (mStageLockBox, "bg_down01/btn");

		UILabel inGameBuys = wlUtil.Find (mStageLockBox, "bg_down01/buy").GetComponent<UILabel> ();
		UILabel inGameBuyDoubleCoins = wlUtil.Find (mStageLockBox, "bg_down02/buy").GetComponent<UILabel> ();
		UILabel inGameBuyCapsuleCleaners = wlUtil.Find (mStageLockBox, "bg_down03/buy").GetComponent<UILabel> ();

		UILabel unlockStages = wlUtil.Find (mStageUnlockBox, "bg_down01/btn/buy").GetComponent<UILabel> ();
		UILabel unlockDoubleCoins = wlUtil.Find (mStageUnlockBox, "bg_down02/btn/buy").GetComponent<UILabel> ();
		UILabel unlockCapsuleCleaners = wlUtil.Find (mStageUnlockBox, "bg_down03/btn/buy").GetComponent<UILabel> ();
		UILabel leftNeedToFinish = wlUtil.Find(mStageBox,"background/three_box2/label_down").GetComponent<UILabel>();

		inGameBuys.text = Localization.Get ("lbl_ngui_gm");
		inGameBuyDoubleCoins.text = Localization.Get ("lbl_ngui_gm");
		inGameBuyCapsuleCleaners.text = Localization.Get ("lbl_ngui_gm");

		unlockStages.text = Localization.Get ("lbl_ngui_js");
		unlockDoubleCoins.text = Localization.Get ("lbl_ngui_js");
		unlockCapsuleCleaners.text = Localization.Get ("lbl_ngui_js");
		leftNeedToFinish.text = Localization.Get ("lbl_ngui_ystjfh");

		mShieldBuyIcon = wlUtil.Find (mShieldBuyBtn, "icon").GetComponent<UISprite> ();
		mShieldBuyNum = wlUtil.Find (mShieldBuyBtn, "num").GetComponent<UILabel> ();
		mShieldNum = wlUtil.Find(mStageLockBox, "bg_down01/num/lbnum").GetComponent<UILabel>();
		mDoubleBuyBtn = wlUtil.Find (mStageLockBox, "bg_down02/btn");
		mDoubleBuyIcon = wlUtil.Find (mDoubleBuyBtn, "icon").GetComponent<UISprite> ();
		mDoubleBuyNum = wlUtil.Find (mDoubleBuyBtn, "num").GetComponent<UILabel> ();
		mDoubleNum = wlUtil.Find(mStageLockBox, "bg_down02/num/lbnum").GetComponent<UILabel>();
		mCleanerBuyBtn = wlUtil.Find (mStageLockBox, "bg_down03/btn");
		mCleanerBuyIcon = wlUtil.Find (mCleanerBuyBtn, "icon").GetComponent<UISprite> ();
		mCleanerBuyNum = wlUtil.Find (mCleanerBuyBtn, "num").GetComponent<UILabel> ();
		mCleanerNum = wlUtil.Find(mStageLockBox, "bg_down03/num/lbnum").GetComponent<UILabel>();

		UIEventListener.Get (mBegin).onClick = StartStage;
		UIEventListener.Get (mBack).onClick = Back;
		// Prices come from the purchase table for each item id. The amount is kept only as label
		// text, which the Buy* handlers parse back.
		mShieldBuyType = DataManager.Instance.purchase.GetByItemId(3003).price_type;
		int shieldBuyNum = DataManager.Instance.purchase.GetByItemId (3003).price_num;
		mDoubleBuyType = DataManager.Instance.purchase.GetByItemId(3005).price_type;
		int doubleBuyNum = DataManager.Instance.purchase.GetByItemId (3005).price_num;
		mCleanerBuyType = DataManager.Instance.purchase.GetByItemId(3002).price_type;
		int cleanerBuyNum = DataManager.Instance.purchase.GetByItemId(3002).price_num;
		if (mShieldBuyType == 1) {
			mShieldBuyIcon.spriteName = "coinicon";
		} else if (mShieldBuyType == 2) {
			mShieldBuyIcon.spriteName = "cashicon";
		}
		if (mDoubleBuyType == 1) {
			mDoubleBuyIcon.spriteName = "coinicon";
		} else if (mDoubleBuyType == 2) {
			mDoubleBuyIcon.spriteName = "cashicon";
		}
		if (mCleanerBuyType == 1) {
			mCleanerBuyIcon.spriteName = "coin1icon";
		} else if (mCleanerBuyType == 2) {
			mCleanerBuyIcon.spriteName = "cashicon";
		}
		wlUtil.SetOriginSize (mShieldBuyIcon);
		wlUtil.SetOriginSize (mDoubleBuyIcon);
		wlUtil.SetOriginSize (mCleanerBuyIcon);
		mShieldBuyNum.text = shieldBuyNum.ToString ();
		mDoubleBuyNum.text = doubleBuyNum.ToString ();
		mCleanerBuyNum.text = cleanerBuyNum.ToString ();
		UIEventListener.Get (mShieldBuyBtn).onClick = BuyShield;
		UIEventListener.Get (mDoubleBuyBtn).onClick = BuyDouble;
		UIEventListener.Get (mCleanerBuyBtn).onClick = BuyCleaner;
		UIEventListener.Get (mCapsuleUnlockBtn).onClick = PressCapsuleLockBtn;
		UIEventListener.Get (mDiamondUnlockBtn).onClick = PressDiamondLockBtn;
		UIEventListener.Get (mFriendUnlockBtn).onClick = PressFriendLockBtn;
	}

	/// <summary>
	/// Button handlers pass the item id, currency type and the price parsed from the price label to
	/// Buy.
	/// </summary>
	public void BuyShield(GameObject btn){
		Buy (3003, mShieldBuyType, int.Parse(mShieldBuyNum.text));
	}

	public void BuyDouble(GameObject btn){
		Buy (3005, mDoubleBuyType, int.Parse(mDoubleBuyNum.text));
	}

	public void BuyCleaner(GameObject btn){
		Buy (3002, mCleanerBuyType, int.Parse(mCleanerBuyNum.text));
	}

	/// <summary>
	/// The label holds text like "x5", so Substring(1) gives 5. Enough capsules unlocks the stage;
	/// the capsules are only compared and not deducted.
	/// </summary>
	public void PressCapsuleLockBtn(GameObject Btn){
		int capsuleNum = int.Parse (mCapsuleUnlockNum.text.Substring (1));
		int numNow = User.Instance.GetCapsuleNum ();
		if (numNow >= capsuleNum) {
			UnlockStage ();	
		} else {
			UIManager.Instance.MsgBox (CommonType.TitleType.SYS_INFO, Localization.Get ("lbl_ngui_myzgjl"), null);
		}
	}
	/// <summary>
	/// With enough cash, the player confirms spending it through a message box; otherwise a
	/// recharge is offered, and its callback unlocks the stage.
	/// </summary>
	public void PressDiamondLockBtn(GameObject Btn){
		int capsuleNum  = int.Parse(mDiamondUnlockNum.text.Substring(1));
		int numNow = User.Instance.GetCash ();
		if (numNow >= capsuleNum) {
			UIManager.Instance.MsgBox (CommonType.TitleType.SYS_INFO,Localization.Get("lbl_ngui_xhzsjsgq") , LockStageBySubDiamond);
		} else {
			UIManager.Instance.ChargeMoney (CommonType.PayType.DIAMOND60, LockStageByRechargeDiamond ,null,null);
		}
	}
	/// <summary>
	/// The label holds "online/required", for example "2/3": 2 is less than 3, so it prompts the
	/// player to go add friends.
	/// </summary>
	public void PressFriendLockBtn(GameObject Btn){
		char[] split = new char[1]{'/'};
		string[] temp = mFriendUnlockNum.text.Split(split);
		int leftNum = int.Parse(temp[0]);
		int totalNum = int.Parse(temp[1]);
		if (leftNum >= totalNum) {
			UnlockStage ();	
		} else {
			UIManager.Instance.MsgBox (CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_yjhysl"), GoToAddFriend);
		}
	}
	/// <summary>
	/// Message-box callback; only a confirmed answer leaves this screen, with _GoToAddFriend
	/// running behind the transition mask.
	/// </summary>
	void GoToAddFriend(bool result){
		if (result) {
			UIManager.Instance.ShowMask(_GoToAddFriend,null);
		}
	}
	/// <summary>
	/// Tears down the stage world and this screen, then opens the main menu on the friends view's
	/// add tab.
	/// </summary>
	public void _GoToAddFriend(){
		mPlayer.gameObject.SetActive (true);
		StageManager.Instance.DestroyWorld ();
		gameObject.SetActive (false);
		mStageBox.SetActive (false);
		//main menu
		UIManager.Instance.mMainMenuScript.mRoleDownToggle.optionCanBeNone = true;
		UIManager.Instance.mMainMenuScript.mRoleDownToggle.value = false;
		UIManager.Instance.mMainMenuScript.mRoleDownToggle.optionCanBeNone = false;
		//main friend
		UIManager.Instance.mFredMainSceneScript.mFriendBtn.value = true;
		UIManager.Instance.mFredMainSceneScript.listToggle.optionCanBeNone = true;
		UIManager.Instance.mFredMainSceneScript.listToggle.value = false;
		UIManager.Instance.mFredMainSceneScript.listToggle.optionCanBeNone = false;
		UIManager.Instance.mFredMainSceneScript.addToggle.value = true;

		UIManager.Instance.mMainMenuBtn.SetActive (true);
		UIManager.Instance.mMainMenus.SetActive (true);
		UIManager.Instance.mMainMenuScript.mRoleStage.gameObject.SetActive (true);
		UIManager.Instance.mMainMenuScript.cloneMainStar.gameObject.SetActive (true);
		UIManager.Instance.mMainMenuScript.SetCamNewAttribute ();
		UIManager.Instance.mMainMenuScript.mCameraRoleStage.gameObject.SetActive (true);
		UIManager.Instance.mMainMenuScript.Show ();
		UIManager.Instance.mMainMenuScript.mIsSlide1 = true;
		UIManager.Instance.mMainMenuScript.mIsSlide2 = true;
	}
	/// <summary>
	/// Recharge callback. On success it credits 60 minus the unlock price as net cash and unlocks
	/// the stage. For example, a price of 40 adds 20.
	/// </summary>
	void LockStageByRechargeDiamond(bool result,PayType iap_id,System.Object param1,System.Object param2){
		UIManager.Instance.HideLoading ();
		if (result) {
			int unlock_diamond = int.Parse (mDiamondUnlockNum.text.Substring (1));
			User.Instance.AddCash (60 - unlock_diamond);
			UIManager.Instance.mMainMenuScript.UpdateCoinCash ();
			User.Instance.Save ();
			UnlockStage ();
			//DC
			DCItem.buy("第"+User.Instance.GetInGameStage()+"关","解锁关卡",1,unlock_diamond,"钻石","选择关卡");
		}
	}
	/// <summary>
	/// After a successful recharge, credits the amount listed in the pay table for that purchase
	/// id, refreshes the balances and saves; the item itself is not bought here.
	/// </summary>
	void BuyPropByRechargeDiamond(bool result,PayType iap_id,System.Object param1,System.Object param2){
		UIManager.Instance.HideLoading ();
		if (result) {
			int give_num = DataManager.Instance.pay.Get (((int)iap_id).ToString ()).num;
			int need_rmb = DataManager.Instance.pay.Get (((int)iap_id).ToString ()).RMB;
			User.Instance.AddCash (give_num);
			UIManager.Instance.mMainMenuScript.UpdateCoinCash ();
			User.Instance.Save ();
			DCItem.buy("钻石"+give_num.ToString(),"钻石",1,need_rmb,"RMB","选关买道具充钻石");
		}
	}
	void BuyPropByRechargeCoin(bool result,PayType iap_id,System.Object param1,System.Object param2){
		UIManager.Instance.HideLoading ();
		if (result) {
			int give_num = DataManager.Instance.pay.Get (((int)iap_id).ToString ()).num;
			int need_rmb = DataManager.Instance.pay.Get (((int)iap_id).ToString ()).RMB;
			User.Instance.AddCoin (give_num);
			UIManager.Instance.mMainMenuScript.UpdateCoinCash ();
			User.Instance.Save ();
			DCItem.buy("金币"+give_num.ToString(),"金币",1,need_rmb,"RMB","选关买道具充金币");
		}
	}
	/// <summary>
	/// Confirmation callback: unlocks first, then deducts the diamond price read from the label,
	/// and saves.
	/// </summary>
	void LockStageBySubDiamond(bool result){
		if (result) {
			int unlock_diamond = int.Parse (mDiamondUnlockNum.text.Substring (1));
			UnlockStage ();
			User.Instance.SubCash (unlock_diamond);
			UIManager.Instance.mMainMenuScript.UpdateCoinCash ();
			User.Instance.Save ();
			//DC
			DCItem.buy("第"+User.Instance.GetInGameStage()+"关","解锁关卡",1,unlock_diamond,"钻石","选择关卡");
		}
	}

	/// <summary>
	/// Unlocks the stage the player is currently on (phase 1), swaps the unlock panel for the item
	/// panel, and fades the unlocked artwork in from 0 to 1 over 2 s.
	/// </summary>
	void UnlockStage(){
		mStageLockBox.SetActive (true);
		mStageUnlockBox.SetActive (false);
		mBegin.SetActive (true);
		UIManager.Instance.AnimPopUp (mBegin, 0.4f);
		UIManager.Instance.AnimPopUp (mStageLockBox, 0.4f);
		User.Instance.SetStagePhase (1, User.Instance.GetInGameStage ());
		User.Instance.Save ();
		GameLevel.Level stageData = DataManager.Instance.gameLevel.Get (User.Instance.GetInGameStage ().ToString ());
		mStagePic.alpha = 0;
		Texture stagePic = (Texture)Resources.Load ("ui/"+stageData.unlock_stage_pic);
		mStagePic.mainTexture = stagePic;
		mStagePic.SetDimensions (569, 188);

		TweenAlpha.Begin (mStagePic.gameObject, 2f, 1);
	}

	//type = 1 means coin;type = 2 means Cash
	void Buy(int id , int type, int num){
		AudioController.Play ("button");
		if (type == 1) {
			if(User.Instance.GetCoin() < num){
				UIManager.Instance.ChargeMoney(CommonType.PayType.COIN38000,BuyPropByRechargeCoin,null,null);
				return;
			}else{
				if(User.Instance.GetItemNum(id) >= 99){
					UIManager.Instance.MsgMaxNum();
					return;
				}
				User.Instance.SubCoin(num);
			}
		} else if (type == 2) {
			if(User.Instance.GetCash() < num){
				UIManager.Instance.ChargeMoney(CommonType.PayType.DIAMOND20,BuyPropByRechargeDiamond,null,null);
				return;
			}else{
				if(User.Instance.GetItemNum(id) >= 99){
					UIManager.Instance.MsgMaxNum();
					return;
				}
				User.Instance.SubCash(num);
			}
		}
		// After payment the count goes up by one. The task event fires, and the label for that
		// item refreshes and animates.
		int numNow = User.Instance.GetItemNum (id);
		User.Instance.SetItemNum (id, numNow + 1);
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.Buy, id, 1);
		if (id == 3003) {
			//DC
			DCItem.buy("护盾","道具",1,num,"钻石","选择关卡");
			mShieldNum.text = (numNow + 1).ToString ();
			UIManager.Instance.AnimDigit(mShieldNum.gameObject);
		}else if (id == 3005) {
			//DC
			DCItem.buy("双倍金币","道具",1,num,"钻石","选择关卡");
			mDoubleNum.text = (numNow + 1).ToString ();
			UIManager.Instance.AnimDigit(mDoubleNum.gameObject);
		}else if (id == 3002) {
			//DC
			DCItem.buy("吸尘器","道具",1,num,"钻石","选择关卡");
			mCleanerNum.text = (numNow + 1).ToString ();
			UIManager.Instance.AnimDigit(mCleanerNum.gameObject);
		}
		UIManager.Instance.mMainMenuScript.UpdateCoinCash ();
		User.Instance.Save();
	}

	/// <summary>
	/// Fills the info box for a stage. Phase 0 means locked; higher phases set progress (2 gives
	/// 0.33, 3 gives 0.665, 4 gives 1) and how many capsule icons are lit.
	/// </summary>
	public void SetStageBox(int ChooseStage){

		GameLevel.Level stageData = DataManager.Instance.gameLevel.Get (ChooseStage.ToString ());
		int unlockStageNum = User.Instance.GetUnlockGameStage ();
		mTaskPic.spriteName=stageData.task_pic;
		wlUtil.SetOriginSize (mTaskPic);

		int phase = User.Instance.GetStagePhase (ChooseStage);
		float taskProgress = 0;

		if (phase == 0) {
			// A locked stage unlocks itself when the player already has enough capsules or online
			// friends; -1 disables that route, and the friend route is tried only if the capsule
			// route didn't unlock it.
			if (stageData.unlock_capsule != -1 && User.Instance.GetCapsuleNum () >= stageData.unlock_capsule ) {
				DCItem.buy("第"+ChooseStage+"关","解锁关卡",1,stageData.unlock_capsule,"胶囊","选择关卡");
				User.Instance.SetStagePhase (1, ChooseStage);
				phase = 1;
				User.Instance.Save ();
			}
			if (phase == 0 && stageData.unlock_friend != -1 && User.Instance.mCurFriendOnline >= stageData.unlock_friend) {
				DCItem.buy("第"+ChooseStage+"关","解锁关卡",1,stageData.unlock_friend,"好友","选择关卡");
				User.Instance.SetStagePhase (1, ChooseStage);
				phase = 1;
				User.Instance.Save ();
			}
		}
		mStagePic.alpha = 1;
		if (phase == 0) {
			mStageLockBox.SetActive (false);
			mStageUnlockBox.SetActive (true);
			mBegin.SetActive (false);
			SetUnlockStageBox(stageData);
			Texture stagePic = (Texture)Resources.Load ("ui/"+stageData.lock_stage_pic);
			mStagePic.mainTexture = stagePic;
			mStagePic.SetDimensions (569, 188);
			// Locked stages are shown as phase 1 from here on, so the icon loop and phase[phase -
			// 1] use the first task target.
			phase = 1;
		} else {
			if (phase == 2) {
				taskProgress = 0.33f;
			} else if (phase == 3) {
				taskProgress = 0.665f;
			} else if (phase == 4) {
				taskProgress = 1;
			}
			mStageLockBox.SetActive (true);
			mStageUnlockBox.SetActive (false);
			mBegin.SetActive (true);
			Texture stagePic = (Texture)Resources.Load ("ui/"+stageData.unlock_stage_pic);
			mStagePic.mainTexture = stagePic;
			mStagePic.SetDimensions (569, 188);
		}
		mTaskProgress.fillAmount = taskProgress;

		// Icon i is lit when i <= phase - 2; for example, phase 3 lights icons 0 and 1.
		for(int i=0;i<mCapsule.Length;i++){
			if(i > phase-2){
				mCapsule[i].spriteName = "Capsule (3)";
			}else{
				mCapsule[i].spriteName = "Capsule (4)";
			}
		}

		// Phase 4 (all done) is mapped to 3 so phase[phase - 1] stays inside the three task
		// targets.
		if (phase == 4) {
			phase = 3;
		}
		mTaskDesc.text =  string.Format(Localization.Get(stageData.task_desc),stageData.phase[phase-1]);
		mStageName.text = ChooseStage.ToString ()+"、"+Localization.Get(stageData.level_name);
		for (int i = 0; i < mPhaseNum.Length; i++) {
			mPhaseNum [i].text = stageData.phase [i].ToString ();
		}
	}

	/// <summary>
	/// Resets the three unlock options to their cached positions and then hides the first one whose
	/// requirement is -1, shifting the other two by 108 units to close the gap. Only one disabled
	/// option is handled, because the checks are chained with else-if.
	/// </summary>
	void SetUnlockStageBox(GameLevel.Level stageData){
		int capsuleNum = stageData.unlock_capsule;
		int diamondNum = stageData.unlock_diamond;
		int friendNum = stageData.unlock_friend;
		for(int i=0;i<3;i++){
			mStageUnlockChildBox[i].SetActive (true);
			mStageUnlockChildBox[i].transform.localPosition = mStageUnlockChildBoxPos[i];
		}
		if (capsuleNum == -1) {
			mStageUnlockChildBox [0].SetActive (false);
			mStageUnlockChildBox [1].transform.localPosition -= new Vector3 (108, 0, 0);
			mStageUnlockChildBox [2].transform.localPosition -= new Vector3 (108, 0, 0);
		} else if (diamondNum == -1) {
			mStageUnlockChildBox [1].SetActive (false);
			mStageUnlockChildBox [0].transform.localPosition += new Vector3 (108, 0, 0);
			mStageUnlockChildBox [2].transform.localPosition -= new Vector3 (108, 0, 0);
		} else if (friendNum == -1) {
			mStageUnlockChildBox [2].SetActive (false);
			mStageUnlockChildBox [0].transform.localPosition += new Vector3 (108, 0, 0);
			mStageUnlockChildBox [1].transform.localPosition += new Vector3 (108, 0, 0);
		}
		// Writes "x" plus the count and "online/required", the formats that the Press*LockBtn
		// handlers parse.
		mCapsuleUnlockNum.text = "x"+stageData.unlock_capsule.ToString ();
		mDiamondUnlockNum.text = "x"+stageData.unlock_diamond.ToString ();
		int friendOnlineNum = User.Instance.mCurFriendOnline;
		if(friendOnlineNum < 0)
			friendOnlineNum = 0;
		mFriendUnlockNum.text = friendOnlineNum + "/" + stageData.unlock_friend;
	}

	/// <summary>
	/// While a stage box is open, Back closes it and removes any running artwork fade. With no box
	/// open, it leaves the screen through the mask into WaitBack; if a selection is pending but the
	/// box is not shown yet, only the sound plays.
	/// </summary>
	public void Back (GameObject btn){
		AudioController.Play ("button");
		if (mInChooseStage) {
			if(mStageBox.activeSelf){
				mInChooseStage = false;
				UIManager.Instance.AnimDisappear (mStageBox,mStageBox);
				if(mStagePic.GetComponent<TweenAlpha>()!=null)
				{
					DestroyImmediate(mStagePic.GetComponent<TweenAlpha>());
				}
			}
		} else {
			mStagePic.mainTexture = null;
			UIManager.Instance.ShowMask(WaitBack,null);
		}
	}

	/// <summary>
	/// Restores the main menu: it shows the player again, destroys the stage world, and hides this
	/// screen.
	/// </summary>
	void WaitBack(){
		//Player
		mPlayer.gameObject.SetActive (true);
		StageManager.Instance.DestroyWorld ();
		gameObject.SetActive (false);
		UIManager.Instance.mMainMenuBtn.SetActive (true);
		UIManager.Instance.mMainMenus.SetActive (true);
		UIManager.Instance.mMainMenuScript.mRoleStage.gameObject.SetActive (true);
		UIManager.Instance.mMainMenuScript.cloneMainStar.gameObject.SetActive (true);
		UIManager.Instance.mMainMenuScript.SetCamNewAttribute ();
		UIManager.Instance.mMainMenuScript.mCameraRoleStage.gameObject.SetActive (true);
		UIManager.Instance.mMainMenuScript.Show ();
		UIManager.Instance.mMainMenuScript.mIsSlide1 = true;
		UIManager.Instance.mMainMenuScript.mIsSlide2 = true;
	}

	/// <summary>
	/// Asks the player to buy energy if they have none, then plays a six-step squash-and-stretch on
	/// the start button. Each step takes 0.1 s and is delayed by 0.1 s more than the one before, so
	/// WaitFill runs after about 0.6 s.
	/// </summary>
	public void StartStage(GameObject btn){
		AudioController.Play("button");
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.RunStageTimes, 1);
		StageManager.Instance.SetState (StageManager.EN_STAGE_TYPE.IN_STAGE);

		if (User.Instance.GetEnergy() <= 0) {
			UIManager.Instance.mMainMenuScript.buyEnergy();
		}

		UIManager.Instance.mShieldButton.SetActive (true);
		float time = 0.1f;
		iTween.ScaleTo(mBegin, iTween.Hash("Scale", new Vector3(1.45f, 0.55f, 0.5f),"isLocal",true,"time", time, "easeType", iTween.EaseType.easeInOutSine));
		iTween.ScaleTo(mBegin, iTween.Hash("Scale", Vector3.one,"isLocal",true,"time", time,"easeType", iTween.EaseType.easeInOutSine, "delay", time));
		iTween.ScaleTo(mBegin, iTween.Hash("Scale", new Vector3(1.3f, 0.7f, 0.5f),"isLocal",true,"time", time,"easeType", iTween.EaseType.easeInOutSine,"delay", 2f*time));
		iTween.ScaleTo(mBegin, iTween.Hash("Scale", Vector3.one,"isLocal",true,"time", time,"easeType", iTween.EaseType.easeInOutSine,"delay", 3f*time));
		iTween.ScaleTo(mBegin, iTween.Hash("Scale", new Vector3(1.15f, 0.85f, 0.5f),"isLocal",true,"time", time,"easeType", iTween.EaseType.easeInOutSine,"delay", 4f*time));
		iTween.ScaleTo(mBegin, iTween.Hash("Scale", Vector3.one,"isLocal",true,"time", time,"easeType", iTween.EaseType.easeInOutSine, "oncomplete", "WaitFill", "oncompletetarget", gameObject,"delay", 5f*time));
	}

	/// <summary>
	/// With energy available, the start goes ahead at once; otherwise a coroutine waits for
	/// mIsHaveEnergy to become true.
	/// </summary>
	void WaitFill(){
		if (User.Instance.GetEnergy () > 0) {
			UIManager.Instance.mMainMenuScript.shiftSparkStage(mBegin);
			int stage = User.Instance.GetInGameStage ();
			DCLevels.begin (stage.ToString ());
			UIManager.Instance.mMainMenuScript.SetControllerRect(new Rect(0,0,0,0));
		} else {
			StartCoroutine(_WaitFillEnergy());
		}
	}
	
	/// <summary>
	/// Checks mIsHaveEnergy once per frame with no timeout, then runs the same start steps as
	/// WaitFill.
	/// </summary>
	IEnumerator _WaitFillEnergy(){
		while(true){
			if(mIsHaveEnergy){
				UIManager.Instance.mMainMenuScript.shiftSparkStage(mBegin);
				//DC level
				int stage = User.Instance.GetInGameStage();
				DCLevels.begin(stage.ToString());
				UIManager.Instance.mMainMenuScript.SetControllerRect(new Rect(0,0,0,0));
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Pauses input behind the mask and builds the chosen stage asynchronously, with StageCreated
	/// as the completion callback.
	/// </summary>
	public void AfterStartStage(){
		UIManager.Instance.PauseMask ();
		StageManager.Instance.SetTask ();
		int stage = User.Instance.GetInGameStage ();
		RegionManager.Instance.AsyncCreateStage(stage,StageCreated);
		UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive (true);
	}

	/// <summary>
	/// Completion callback for the stage build. It instantiates the selected character from the
	/// main menu's list using the same index as the character data, starts the game UI and the
	/// player, tears down the selection world, starts the run, and finally lifts the mask.
	/// </summary>
	public void StageCreated(){
		GameManager.Instance.LoadResource ();
		mStagePic.mainTexture = null;
		UIManager.Instance.mMainMenuScript.mCurRole = GameObject.Instantiate (UIManager.Instance.mMainMenuScript.mChars [UIManager.Instance.mMainMenuScript.mCurIdx]) as GameObject;
		mPlayer.SetCurRole (UIManager.Instance.mMainMenuScript.mCurRole, wlUtil.ToInt( DataManager.Instance.characters.mList[UIManager.Instance.mMainMenuScript.mCurIdx].id));
		UIManager.Instance.mMainMenuScript.cloneMainStar.gameObject.SetActive (false);
		UIManager.Instance.mAddEnergyScript.mbg.SetActive (false);
		UIManager.Instance.StartGame ();
		mPlayer.StartGame ();
		gameObject.SetActive (false);
		mStageBox.SetActive (false);
		StageManager.Instance.DestroyWorld ();
		mPlayer.gameObject.SetActive (true);
		StageManager.Instance.SetBossScore ();
		RegionManager.Instance.StartRun ();
		TaskManager.Instance.FireEvent (CommonType.TaskSubType.OneGameStart, 1);
		UIManager.Instance.ResumeMask ();
	}

	/// <summary>
	/// Tap selection: a press that hits UI within 100 units is ignored, so buttons don't also
	/// select stages. Otherwise a ray from the main camera against the obstacle layer picks a stage
	/// marker.
	/// </summary>
	void ChooseStage(){
		if (mInChooseStage) {
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			Vector3 mousePositon = Input.mousePosition;
			Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("ui"));
			RaycastHit hit;
			Ray ray = camera.ScreenPointToRay(mousePositon);
			int layer1 = 1 << LayerMask.NameToLayer("obstacle");
			int layer2 = 1 << LayerMask.NameToLayer("ui");
			float distance = 100f;
			bool isUIHit = Physics.Raycast(ray, out hit, distance, layer2);
			if(isUIHit){
				return;
			}
			ray = Camera.main.ScreenPointToRay(mousePositon);
			bool isHit = Physics.Raycast(ray, out hit, distance, layer1);
			if(isHit){
				string digits = null;
				char c;
				string name = hit.collider.gameObject.name;
				// Collects the characters from '0' to ':' in the collider's name, in order; for
				// example "stage12" gives 12. A name with none of them is ignored.
				for(int i=0;i<name.Length;i++){
					c = name[i];
					if(c >= '0' && c<= ':'){
						digits += c;
					}
				}
				if(digits == null){
					return;
				}
				int result = int.Parse(digits);
				int unlockStageNum = User.Instance.GetUnlockGameStage();
				int inGameStage = User.Instance.GetInGameStage();
				// Only stages up to the highest unlocked number react to a tap.
				if(result <= unlockStageNum){
					AudioController.Play("button");
					ShowChooseStageResult(inGameStage,result);
				}
			}
		}
	}

	/// <summary>
	/// Flies an effect from the marker of stage num1 to the marker of stage num, then opens num's
	/// box. Both stages' worlds must be among the two loaded worlds, or a marker lookup stays null.
	/// </summary>
	public void CreateStageMoveEffect(int num1,int num){
		UIManager.Instance.mShieldButton.SetActive (true);
		StageManager.Instance.SetEffectActive (false);
		int num2 = DataManager.Instance.gameLevel.Get (num.ToString ()).world;
		int num3 = DataManager.Instance.gameLevel.Get (num1.ToString ()).world;
		GameObject pos1 = null;
		GameObject pos2 = null;
		for (int i = 0; i < 2; i++) {
			if(StageManager.Instance.GetCurWorld (i).name.Equals (num3.ToString ())){
				pos1 = wlUtil.Find(StageManager.Instance.GetCurWorld (i),"stage"+num1.ToString ());
			}
			if(StageManager.Instance.GetCurWorld (i).name.Equals (num2.ToString ())){
				pos2 = wlUtil.Find(StageManager.Instance.GetCurWorld(i),"stage"+num.ToString ());
			}
		}
		GameObject effect = GameObject.Instantiate (Resources.Load("other/StageChangeEffect"), pos1.transform.position, Quaternion.identity) as GameObject;
		GameObject parent = new GameObject ();
		parent.transform.position = effect.transform.position;
		// The parent faces along pos1 - pos2, and the effect's local z moves +0.4 and then -0.4
		// while the parent travels for 0.8 s, which makes a hop along the path. Destroying the
		// parent after 1 s also removes the child effect.
		parent.transform.rotation = Quaternion.LookRotation(pos1.transform.position - pos2.transform.position);

		effect.transform.parent = parent.transform;
		iTween.MoveTo (parent, iTween.Hash ("position", pos2.transform.position, "time", 0.8f, "onComplete", "_CreateStageMoveEffect", "onCompleteTarget", gameObject, "easeType", iTween.EaseType.linear, "onCompleteParams",num));
		iTween.MoveBy (effect, iTween.Hash ("z", 0.4f, "time", 0.4f, "easeType", iTween.EaseType.linear));
		iTween.MoveBy (effect, iTween.Hash ("z", -0.4f, "time", 0.4f, "delay", 0.4f, "easeType", iTween.EaseType.linear));
		Destroy (parent, 1);
	}

	/// <summary>
	/// Runs when the effect arrives: it drops the input shield, opens num's box after the usual
	/// delay, makes num the current stage, and moves the stage effect there.
	/// </summary>
	void _CreateStageMoveEffect(int num){
		UIManager.Instance.mShieldButton.SetActive (false);
		mInChooseStage = true;
		SetStageBox (num);
		DoChooseStage ();
		User.Instance.SetInGameStage (num);
		User.Instance.Save ();
		StageManager.Instance.SetEffectActive (true);
		StageManager.Instance.SetEffectPos (num);
	}

	/// <summary>
	/// Choosing a different stage saves it as current and opens the box after 0.3 s; choosing the
	/// current stage opens it at once.
	/// </summary>
	public void ShowChooseStageResult(int inGameStage, int num){
		mInChooseStage = true;
		SetStageBox (num);
		if (inGameStage != num) {
			DoChooseStage ();
			User.Instance.SetInGameStage (num);
			User.Instance.Save ();
			StageManager.Instance.SetEffectPos(num);
		} else {
			__DoChooseStage ();
		}
	}

	public void DoChooseStage(){
		StartCoroutine (_DoChooseStage());
	}

	IEnumerator _DoChooseStage(){
		yield return new WaitForSeconds(0.3f);
		__DoChooseStage ();
	}

	/// <summary>
	/// The immediate step that every selection path ends in.
	/// </summary>
	void __DoChooseStage(){
		mStageBox.SetActive (true);
		UIManager.Instance.AnimPopUp (mStageBox, 0.4f);
	}

	public void showGiftBag(int stage, int inGameStage){
		StartCoroutine (_ProcessStage(stage,inGameStage));
	}

	/// <summary>
	/// Checks the static GameResult.mConfirmBuyInStage every 0.1 s with no timeout, then clears it.
	/// If the stages differ, it plays the move effect from stage to inGameStage; otherwise it opens
	/// the box. It calls through UIManager's mGameStageScript and not through this instance.
	/// </summary>
	IEnumerator _ProcessStage(int stage, int inGameStage){
		while (true) {
			yield return new WaitForSeconds(0.1f);
			if(GameResult.mConfirmBuyInStage){
				if(stage!=inGameStage){
					UIManager.Instance.mGameStageScript.CreateStageMoveEffect(stage,inGameStage);	
				}else{
					UIManager.Instance.mGameStageScript.ShowChooseStageResult(stage,inGameStage);
				}
				GameResult.mConfirmBuyInStage = false;
				break;
			}
		}
	}
}
