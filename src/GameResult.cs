/*
 * Runs the end-of-run results screen. Init finds and caches the widgets once. Show resets them,
 * records the best score, sends the score and starts the ShowResult coroutine, which slides the
 * panels in and counts up score, distance, stage progress, coins and gems in timed steps. A
 * treasure run (FIND_PRECIOUS) and a stage run (IN_STAGE) share the screen but differ in titles,
 * progress panel and where the two buttons lead. mAnimFinished and mStageFinished hold back
 * Restart and Shop until the sequence ends, and mDelayTime paces the coroutine, so a tap or a
 * purchase prompt can shorten or pause it. Update spins the light and steps the level bar toward
 * mToLevel and mToPercent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameResult : MonoBehaviour
{
	/// <summary>
	/// Stage runs that end at phase 1 or lower are counted in mFailStageTimes, and ShowResult opens
	/// the purchase prompt on each third one.
	/// </summary>
	private const int mMaxFailStageTms = 3;
	/// <summary>
	/// ShowResult opens the purchase prompt on a treasure run when findPreciousTimes + 1 is a
	/// multiple of this, for example when findPreciousTimes is 4, 9 or 14.
	/// </summary>
	private const int mMaxFindPreciousTms = 5;
	/// <summary>
	/// Only Init and the firing of the prompt reset this, so the count carries over from run to
	/// run.
	/// </summary>
	private int mFailStageTimes;

	private GameObject mLight;
	private GameObject mScoreTxt;
	private GameObject mDistanceTxt;
	private GameObject mCongratulationTxt;
	private GameObject mFinishTxt;
	private GameObject mFinishLeft;
	private GameObject mFinishRight;
	private GameObject mQuestion1;
	private GameObject mQuestion2;
	private GameObject mQuestion3;
	private GameObject mQuestion4;
	private GameObject mFinishTitle;
	private UITexture mFinishTexture;

	private GameObject mDefeatTitle;
	private UITexture mDefeatTexture;
	private GameObject mStageProgressBar;
	private UISprite mStageProgress;
	private GameObject mStageTask;
	private UILabel mStageTaskDesc;
	private GameObject mTaskNumBox;
	private Vector3 mTaskNumBoxPos;
	private GameObject mMultiStar;
	private UILabel mTaskNum;
	/// <summary>
	/// The three capsule icons on the stage progress bar. "Capsule (3)" is the unlit sprite and
	/// "Capsule (4)" the lit one, and _ShowResult1 reads the name so each capsule lights only once.
	/// </summary>
	private UISprite[] mCapsule;
	private UISprite mTaskPic;

	public Player mPlayer { get; set; }

	public UISprite mNewRecord { get; set; }

	/// <summary>
	/// Resting local position of the finish title, captured in Init. Show moves the title for
	/// treasure runs, and Restart and WaitShop put it back here.
	/// </summary>
	private Vector3 mGameFinishPos;

	/// <summary>
	/// Static flag that is set once the stage-return promotion has been dealt with, either skipped
	/// or after its purchase callback.
	/// </summary>
	public static bool mConfirmBuyInStage { get; set; }

	public wlNumber mScore { get; set; }

	public wlNumber mDistance { get; set; }

	/// <summary>
	/// Count-up number widgets. Index 0 shows coins, and indexes 1 to 3 show the gem counts in
	/// mGemNum order.
	/// </summary>
	public wlNumber[] mRewardNum = new wlNumber[4];

	private UILabel mCoinAddition;
	private UILabel mCoinAdditionNum;
	private UILabel mIconGoShop;
	private UILabel mIconRestart;
	private GameObject mChallengeBar;
	private GameObject mTargetBar;
	/// <summary>
	/// False from Show until the last step of ShowResult. While it is false, Restart only zeroes
	/// mDelayTime and Shop does nothing.
	/// </summary>
	private bool mAnimFinished;
	/// <summary>
	/// The second gate for Restart and Shop. Show sets it at once for treasure runs; for stage runs
	/// it waits until _ShowResult2 fires on the progress tween or ShowRewardWhenITStop runs.
	/// </summary>
	private bool mStageFinished;
	private bool mAllTaskShowed;
	private TaskManager.PlayerTask[] mTasks;
	/// <summary>
	/// mFromLevel and mFromPercent are the values Update shows; mToLevel and mToPercent are the
	/// targets that OnTaskMoveFinish sets.
	/// </summary>
	private int mFromLevel;
	private int mToLevel;
	private float mFromPercent;
	private float mToPercent;
	/// <summary>
	/// Half the width of the question3 background, measured in Init.
	/// </summary>
	private float mMoveDis;
	public UISprite mProgress { get; set; }
	public wlNumber mCurLevel { get; set; }

	public wlNumber mNextLevel { get; set; }

	public TaskPanel[] mTaskPanel { get; set; }

	public Vector3[] mPanelPos { get; set; }

	const int MAX_TASK_PANEL_NUM = 2;
	/// <summary>
	/// Vertical local position shared by every reward slot layout in ShowReward and
	/// ShowRewardWhenITStop.
	/// </summary>
	private static float mRewardBarPosY = 30f;
	/// <summary>
	/// Gem counts parsed from the treasure panel's jewel labels. Entry i feeds mRewardNum[i + 1]
	/// and the reward slot mTask[i + 1].
	/// </summary>
	private int[] mGemNum = new int[3];

	public GameObject mBtnGoShop;
	public GameObject mBtnRestart { get; set; }

	private bool mIsNewRecord;
	private Vector3 mVecPanel1;
	private Vector3 mVecPanel2;
	private Vector3 mVecPanel3;
	private Vector3 mVecPanel4;
	private GameObject[] mRewardName = new GameObject[4];
	/// <summary>
	/// Reward slots under question3. Slot 0 (coins) is always laid out, and slots 1 to 3 appear
	/// only when the matching gem count is not zero.
	/// </summary>
	private GameObject[] mTask = new GameObject[4];
	/// <summary>
	/// Seconds between ShowResult steps. A button press sets it to 0.4, a tap during the sequence
	/// sets it to 0 to skip, and ShowResult sets 1000000 as a hold value while the purchase prompt
	/// is open.
	/// </summary>
	private float mDelayTime = 0.6f;
	/// <summary>
	/// Size of a stage block; CreateStageMoveEffect offers its promotion when the unlocked stage is
	/// a multiple of this.
	/// </summary>
	public static int mConstStageNum = 5;

	void Start()
	{
		// Show reads Player.Instance again if this is still null when it runs.
		mPlayer = Player.Instance;
	}

    void Update()
    {
        // The back key works as the restart button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The key is ignored while the scene-change mask is showing or when GetTutorial() is
            // not 1.
            if (
                UIManager.Instance.mChangeSceneMask.gameObject.activeSelf ||
                User.Instance.GetTutorial()!=1)
            {
                return;
            }
            else
            {
                // Restart runs only when LoadingScene has no mInstUI, and it still checks
                // mAnimFinished and mStageFinished itself.
                if(LoadingScene.Instance().mInstUI == null)
                {
                    Restart(null);
                }
            }
        }

		// Turns the light 0.1 degrees per frame around the world forward axis, so its speed
		// depends on frame rate.
		mLight.transform.Rotate(Vector3.forward * 0.1f, Space.World);

		// Moves the level bar forward by 0.032 per frame until both level and percent reach their
		// targets. Example from level 3 at 0.9 to level 4 at 0.2: 0.932, 0.964, 0.996, then 1.028
		// wraps to 0 at level 4, and the bar climbs until 0.224 is clamped to 0.2 and the
		// condition turns false.
		if ( mToLevel != mFromLevel || mToPercent != mFromPercent) {
			mFromPercent += 0.032f;
			// The clamp applies only on the target level, so lower levels fill past 1 and wrap
			// into the next.
			if ( mFromPercent > mToPercent && mToLevel == mFromLevel) mFromPercent = mToPercent;
			// On a wrap the level goes up by one, both labels are relabelled and pop from 1.5 back
			// to 1 over 0.3 s, and a pooled level-up effect is spawned and freed after 3 s.
			if ( mFromPercent > 1.0f) {
				mFromPercent = 0f;
				mFromLevel ++;
				mCurLevel.text = mFromLevel.ToString();
				mNextLevel.text = (mFromLevel + 1).ToString();
				mNextLevel.gameObject.transform.localScale = Vector3.one * 1.5f;
				// Stopping the label's running tweens first keeps a second level-up inside 0.3 s
				// from stacking scale tweens.
				iTween.Stop( mNextLevel.gameObject);
				iTween.ScaleTo( mNextLevel.gameObject, Vector3.one, 0.3f);
				
				mCurLevel.gameObject.transform.localScale = Vector3.one * 1.5f;
				iTween.Stop( mCurLevel.gameObject);
				iTween.ScaleTo( mCurLevel.gameObject, Vector3.one, 0.3f);

				GameObject eff = wlPool.Instantiate( UIManager.Instance.mEffectLevelUp_UI, new Vector3( 0.8f, -2.5f, 5.94f), Quaternion.identity) as GameObject;
				wlPool.Destroy( eff, 3f);

			}
		}
	}

	/// <summary>
	/// 第一次初始化游戏结算界面元素，只有UI层才调用一次
	/// </summary>
	public void Init()
	{
		// The failed-stage counter starts at zero here and is not reset by Show, so counting spans
		// the whole session.
		mFailStageTimes = 0;
		mConfirmBuyInStage = false;
		mIsNewRecord = false;
		// Two TaskPanel slots are filled from the cloned task1 template further down.
		mTaskPanel = new TaskPanel[MAX_TASK_PANEL_NUM];
		mPanelPos = new Vector3[MAX_TASK_PANEL_NUM];
		GameObject result = wlUtil.Find( UIManager.Instance.UIRoot, "otherui/game_result");
		mChallengeBar = wlUtil.Find( UIManager.Instance.UIRoot, "ingame_main/challenge_score");
		mTargetBar = wlUtil.Find( UIManager.Instance.UIRoot, "ingame_main/targetdistance_bar");
		// Each button label is localized here, and the same labels are cached in mIconGoShop and
		// mIconRestart so ShowResult can relabel them per run kind.
		mBtnGoShop = wlUtil.Find(result, "enter_shop");
		wlUtil.Find(result, "enter_shop/lb201").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_sc");
		mBtnRestart = wlUtil.Find(result, "restart");
		wlUtil.Find(result, "restart/lb202").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_zlyc");
		mIconGoShop = wlUtil.Find(mBtnGoShop, "lb201").GetComponent<UILabel>();
		mIconRestart = wlUtil.Find(mBtnRestart, "lb202").GetComponent<UILabel>();
		// Assigning onClick replaces any handler set before, so each button has only the one
		// handler set here.
		UIEventListener.Get(mBtnGoShop).onClick = Shop;
		UIEventListener.Get(mBtnRestart).onClick = Restart;
		
		mLight = wlUtil.Find(result, "GameObject");
		mNewRecord = wlUtil.Find(result, "question1/new_score").GetComponent<UISprite>();
		mScore = wlNumber.CreateFromUISprite(wlUtil.Find(result, "question1/lb188").GetComponent<UISprite>());
		mDistance = wlNumber.CreateFromUISprite(wlUtil.Find(result, "question2/lb188").GetComponent<UISprite>());
		// Reward numbers sit under question3/btn_0 to btn_3, matching mTask and mRewardName by
		// index.
		for ( int i = 0; i < 4; i++) {
			mRewardNum[i] = wlNumber.CreateFromUISprite(wlUtil.Find(result, "question3/btn_" + i + "/lb199").GetComponent<UISprite>());
		}
		mScoreTxt = wlUtil.Find(result, "question1/lb194");
		mDistanceTxt = wlUtil.Find(result, "question2/lb194");
		mCongratulationTxt = wlUtil.Find(result, "question3/cong");
		for ( int i = 0; i < 4; i++) {
			mRewardName[i] = wlUtil.Find(result, "question3/btn_" + i + "/lb197");
		}
		mRewardName[0].GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jb");
		mRewardName[1].GetComponent<UILabel>().text = Localization.Get("lbl_ngui_hbs");
		mRewardName[2].GetComponent<UILabel>().text = Localization.Get("lbl_ngui_lbs");
		mRewardName[3].GetComponent<UILabel>().text = Localization.Get("lbl_ngui_lvbs");
		for ( int i = 0; i < 4; i++) {
			mTask[i] = wlUtil.Find(result, "question3/btn_" + i);
		}
		
		mQuestion1 = wlUtil.Find(result, "question1");
		mQuestion2 = wlUtil.Find(result, "question2");
		mQuestion3 = wlUtil.Find(result, "question3");
		mQuestion4 = wlUtil.Find(result, "question4");
		mCoinAddition = wlUtil.Find(mQuestion3, "btn_0/add_lb").GetComponent<UILabel>();
		mCoinAdditionNum = wlUtil.Find(mCoinAddition.gameObject, "Label").GetComponent<UILabel>();
		
		mStageProgressBar = wlUtil.Find(mQuestion4, "progressbg");
		mStageProgress = wlUtil.Find(mStageProgressBar, "progress").GetComponent<UISprite>();
		mStageTask = wlUtil.Find(result, "leveltask");
		mStageTask.GetComponent<UILabel>().text=Localization.Get("lbl_ngui_rw");
		mStageTaskDesc = wlUtil.Find(mStageTask, "leveltask_content").GetComponent<UILabel>();
		mFinishTitle = wlUtil.Find(result, "title_flag");
		mFinishTexture = wlUtil.Find(mFinishTitle, "text").GetComponent<UITexture>();
		mMultiStar = wlUtil.Find(mFinishTitle, "title_flag/star");
		mDefeatTitle = wlUtil.Find(result, "title_flag_fail");
		mDefeatTexture = wlUtil.Find(mDefeatTitle, "title").GetComponent<UITexture>();
		
		mTaskNumBox = wlUtil.Find(mStageProgressBar, "info");
		// Saved so that ShowResult can put the task number box back before each progress animation
		// moves it.
		mTaskNumBoxPos = mTaskNumBox.transform.localPosition;
		mTaskNum = wlUtil.Find(mTaskNumBox, "num").GetComponent<UILabel>();
		mCapsule = new UISprite[3];
		for ( int i = 0; i < 3; i++) {
			mCapsule[i] = wlUtil.Find(mStageProgressBar, "icon" + (i + 1)).GetComponent<UISprite>();
		}
		mTaskPic = wlUtil.Find(mStageProgressBar, "red_quan/icon").GetComponent<UISprite>();
		// Resting positions of the four panels. Show pushes each one 760 to the right, and
		// ShowResult slides it in to local x 0.
		mVecPanel1 = mQuestion1.transform.localPosition;
		mVecPanel2 = mQuestion2.transform.localPosition;
		mVecPanel3 = mQuestion3.transform.localPosition;
		mVecPanel4 = mQuestion4.transform.localPosition;
		mGameFinishPos = mFinishTexture.transform.localPosition;
		
		mFinishLeft = wlUtil.Find(result, "question3/double-left");
		mFinishRight = wlUtil.Find(result, "question3/double-right");
		wlUtil.Find(result, "question3/cong").GetComponent<UILabel>().text=Localization.Get("lbl_ngui_gxnhd");
		mCurLevel = wlNumber.CreateFromUISprite(wlUtil.Find( result, "question3/double-left/lb053").GetComponent<UISprite>());
		mNextLevel = wlNumber.CreateFromUISprite(wlUtil.Find( result, "question3/double-right/lb054").GetComponent<UISprite>());
		GameObject task1 = wlUtil.Find( result, "question3/task1");
		GameObject task2 = wlUtil.Find( result, "question3/task2");
		UISprite bg = wlUtil.Find(result, "question3").GetComponent<UISprite>();
		mMoveDis = bg.localSize.x / 2f;
		mPanelPos[0] = task1.transform.localPosition;
		mPanelPos[1] = task2.transform.localPosition;
		// Both TaskPanel slots are clones of task1, placed at the positions of task1 and task2.
		// Both templates are then destroyed, so task2 gives only its position.
		for ( int i = 1; i <= MAX_TASK_PANEL_NUM; i++) {
			GameObject nTask = Instantiate( task1) as GameObject;
			nTask.transform.parent = task1.transform.parent;
			nTask.transform.localPosition = mPanelPos[i-1];
			nTask.transform.localScale = Vector3.one;
			mTaskPanel[i-1] = nTask.AddComponent<TaskPanel>();
			mTaskPanel[i-1].Init();
		}
		Destroy(task1);
		Destroy(task2);
		
	}

	/// <summary>
	/// Handler for the restart button, the back key and both challenge buttons.
	/// </summary>
	public void Restart(GameObject btn)
	{
		// A tap while the sequence is still running zeroes mDelayTime, so ShowResult's remaining
		// waits end at once; the screen itself stays up.
		if( mAnimFinished == false)
		{
			mDelayTime = 0;
			return;
		}
		if( !mStageFinished)
		{
			return;
		}

		GameManager.Instance.ReleaseResource();
		mDelayTime = 0.4f;
		AudioController.Play( "button");
		
		UIManager.Instance.mGameMainScript.mPool.HideAll();
		// A stage run goes back to stage select behind a mask with WaitRestart and
		// CreateStageMoveEffect. A treasure run goes straight back to the main menu here.
		if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE) {
			UIManager.Instance.ShowMask( new UIManager.MaskCallBack( WaitRestart), CreateStageMoveEffect);
			DCEvent.onEvent("结算去选关");
		}
		else if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS) {
			DCEvent.onEvent("结算返回主界面");
			Player.Instance.DestroyCurrentRole();
			RegionManager.Instance.ReStart();
			UIManager.Instance.ShowMainMenu();
			// NGUI toggles in a group can't be turned off unless optionCanBeNone is true, so it is
			// raised just long enough to clear the toggle and then restored.
			UIManager.Instance.mMainMenuScript.mToggle.optionCanBeNone = true;
			UIManager.Instance.mMainMenuScript.mToggle.value = false;
			UIManager.Instance.mMainMenuScript.mToggle.optionCanBeNone = false;
			gameObject.SetActive(false);
			UIManager.Instance.mMainMenuScript.mRoleStage.isFirstIn = true;
			Boss.mLevel = 0;
			if (mPlayer.mEffectRun.activeSelf) {
				mPlayer.mEffectRun.SetActive(false);
			}
            // Undoes the title offset that Show applies for treasure runs.
            mFinishTexture.transform.localPosition = mGameFinishPos;
		}
	}

	/// <summary>
	/// Passed to ShowMask together with WaitRestart. It moves the saved stage forward after a
	/// cleared stage and may offer a promotion.
	/// </summary>
	void CreateStageMoveEffect()
	{
		int phase = StageManager.Instance.GetPhase();
		int level = User.Instance.GetInGameStage();
		int oldLevel = level;
		// A phase above 1 counts as cleared, the same test ShowResult uses for the success title.
		// The stage goes up by one and is saved, stopping at 40, so a run at stage 40 leaves it
		// there.
		if (phase > 1 && level < 40) {
			level += 1;
			User.Instance.SetInGameStage(level);
			User.Instance.Save();
		}
		// Gift bag and promotion logic run only when GetTutorial() returns 1.
		if (User.Instance.GetTutorial() == 1) {
			UIManager.Instance.mGameStageScript.showGiftBag(oldLevel ,level);

			int maxLevel = User.Instance.GetUnlockGameStage();
			// One promotion per block. With maxLevel 10 and curStageNum 7, curStageNum becomes 10
			// and the prompt opens. On the next return with maxLevel still 10, curStageNum 10 is a
			// multiple, so only the flag is set. With maxLevel 11, 11 is just recorded.
			if (maxLevel % mConstStageNum == 0) {
				if (User.Instance.curStageNum % mConstStageNum != 0) {
					User.Instance.curStageNum = maxLevel;
					UIManager.Instance.mIsShowSaleMark = true;
					DCEvent.onEvent("促销", "弹出");
					UIManager.Instance.MsgBox(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_czdth"), confirmBuyInStage);
				}
				else {
					mConfirmBuyInStage = true;
				}
			}
			else {
				User.Instance.curStageNum = maxLevel;
				mConfirmBuyInStage = true;
			}
		}
	}

	/// <summary>
	/// Result of the stage-return purchase. Success adds 100 cash and refreshes the coin and cash
	/// bar, and both outcomes set mConfirmBuyInStage.
	/// </summary>
	void CallBackForConfirmBuy(bool result, CommonType.PayType iap_id, object param1, object param2)
	{
		UIManager.Instance.HideLoading();
		if (result) { // 购买成功
			DCEvent.onEvent("促销", "购买成功");
			User.Instance.AddCash(100);
			UIManager.Instance.mMainMenuScript.UpdateCoinCash();
		}
		else {
			DCEvent.onEvent("促销", "购买失败");
		}
		mConfirmBuyInStage = true;
	}

	/// <summary>
	/// Starts the DIAMOND100 charge whatever value the message box passes in.
	/// </summary>
	void confirmBuyInStage(bool result)
	{
		DCEvent.onEvent("促销", "购买");
		UIManager.Instance.ChargeMoney(CommonType.PayType.DIAMOND100, CallBackForConfirmBuy);
	}

	/// <summary>
	/// Runs behind the mask to rebuild stage select: resets camera, role and regions, shows the
	/// main menu root with its menus and button hidden, shows the stage scene, rebuilds the world
	/// and its data, then hides this screen and resets music, fog to 0.08, sky box and Boss.mLevel.
	/// </summary>
	private void WaitRestart()
	{
		mPlayer.mCamera.SetState( CameraController.CameraState.RoleShow);
		mPlayer.DestroyCurrentRole();
		RegionManager.Instance.ReStart();
		UIManager.Instance.mMainMenu.SetActive(true);
		UIManager.Instance.mMainMenus.SetActive(false);
		UIManager.Instance.mMainMenuBtn.SetActive(false);

		UIManager.Instance.mMainMenuScript.moneybar.SetActive(true);
		UIManager.Instance.mGameStageScene.SetActive(true);
		StageManager.Instance.CreateWorld();
		UIManager.Instance.mGameStageScript.InitData();
		gameObject.SetActive(false);
		AudioController.PlayMusic("menumusic", Player.Instance.mAudioTransform, 1, 0f, 0f);
		RenderSettings.fogDensity = 0.08f;
		UIManager.Instance.mMainMenuScript.SetSkyBox(true);
		UIManager.Instance.mMainMenuScript.mRoleStage.isFirstIn = true;
		Boss.mLevel = 0;
		
		if (mPlayer.mEffectRun.activeSelf) {
			mPlayer.mEffectRun.SetActive( false);
		}
		if (User.Instance.GetTutorial() == 0 && UIManager.Instance.mMainMenuScript.mTeachStep == 8) {
			UIManager.Instance.mMainMenuScript.ShowTeach();
		}
        // Turns back on the star that ShowResult hides for stage runs.
        mMultiStar.SetActive( true);
	}

	/// <summary>
	/// Checks the same gates as Restart, but a tap during the sequence does not shorten it here.
	/// </summary>
	public void Shop(GameObject btn)
	{
		if( mAnimFinished == false)
		{
			return;
		}

		if( !mStageFinished)
		{
			return;
		}

		GameManager.Instance.ReleaseResource();
		mDelayTime = 0.4f;
		UIManager.Instance.ShowMask(WaitShop);
	}
	
	/// <summary>
	/// Runs behind the mask. It returns to the full main menu, then opens the shop toggles for
	/// treasure runs or the role level-up view for stage runs.
	/// </summary>
	public void WaitShop()
	{
		mPlayer.mCamera.SetState(CameraController.CameraState.RoleShow);
		if (mPlayer.mEffectRun.activeSelf) {
			mPlayer.mEffectRun.SetActive( false);
		}
		RegionManager.Instance.ReStart();
		mPlayer.DestroyCurrentRole();
		UIManager.Instance.mMainMenu.SetActive(true);
		gameObject.SetActive(false);
		UIManager.Instance.mGameMainScript.mPool.HideAll();
		UIManager.Instance.mMainMenus.SetActive(true);
		UIManager.Instance.mMainMenuBtn.SetActive(true);


		if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS) {
			DCEvent.onEvent("结算去商店");
			// Selects the shop toggle and clears the role toggle, raising optionCanBeNone for the
			// same reason as in Restart.
			UIManager.Instance.mMainMenuScript.mToggle.value = true;
			UIManager.Instance.mMainMenuScript.mRoleDownToggle.optionCanBeNone = true;
			UIManager.Instance.mMainMenuScript.mRoleDownToggle.value = false;
			UIManager.Instance.mMainMenuScript.mRoleDownToggle.optionCanBeNone = false;
		}
		else if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE) {
			UIManager.Instance.mMainMenuScript.RoleLevelUp(null);
			DCEvent.onEvent("结算去升级");
		}

		UIManager.Instance.mMainMenuScript.Show();
		mMultiStar.SetActive( true);
        // Undoes the treasure-run title offset from Show.
        mFinishTexture.transform.localPosition = mGameFinishPos;
	}

	/// <summary>
	/// Resets the screen for a new result and starts ShowResult. It must run after Init, since it
	/// uses the cached widgets.
	/// </summary>
	public void Show()
	{
		AudioController.StopMusic(1);
		mAnimFinished = false;

		// Treasure runs have no progress tween to wait for, so only mAnimFinished holds their
		// buttons; stage runs also wait for _ShowResult2.
		if( StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS)
		{
			mStageFinished = true;
		}
		else
		{
			mStageFinished = false;
		}
		
		// Each panel starts 760 to the right of its resting position so ShowResult can slide it
		// in.
		mQuestion1.transform.localPosition = new Vector3(mVecPanel1.x + 760, mVecPanel1.y, mVecPanel1.z);
		mQuestion2.transform.localPosition = new Vector3(mVecPanel2.x + 760, mVecPanel2.y, mVecPanel2.z);
		mQuestion3.transform.localPosition = new Vector3(mVecPanel3.x + 760, mVecPanel3.y, mVecPanel3.z);
		mQuestion4.transform.localPosition = new Vector3(mVecPanel4.x + 760, mVecPanel4.y, mVecPanel4.z);

		// Treasure-run title texture, shifted by (+7, -102) from where it sits; Restart and
		// WaitShop move it back to mGameFinishPos.
		if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS) {
			Texture tex = Resources.Load("ui/gameovertxt") as Texture;
			mFinishTexture.mainTexture = tex;
			mFinishTexture.SetDimensions(tex.width, tex.height);
            Vector3 pos = mFinishTexture.transform.localPosition;
            pos.x += 7;
            pos.y -= 102;
            mFinishTexture.transform.localPosition = pos;
		}
		mFinishTitle.SetActive(true);
		mDefeatTitle.SetActive(false);

		// During teaching step 8 with tutorial 0, only the restart button stays, moved 135 to the
		// left.
		if (User.Instance.GetTutorial() == 0 && User.Instance.GetTeachStep() == 8) {
			mBtnGoShop.SetActive(false);
			mBtnRestart.transform.localPosition -= new Vector3(135, 0, 0);
		}

		UIManager.Instance.mFindPreciousScript.mBarInGame.SetActive( false);
		UIManager.Instance.mFindPreciousScript.mFindTarget.SetActive( false);
		UIManager.Instance.mFindPreciousScript.mDistanceInGame.SetActive( false);
		UIManager.Instance.mFindPreciousScript.mCurDistanceBar.SetActive( false);
		mScore.gameObject.SetActive(false);
		mDistance.gameObject.SetActive(false);
		for ( int i = 0; i < 4; i++) {
			mRewardNum[i].gameObject.SetActive( false);
		}
		mScoreTxt.SetActive(false);
		mDistanceTxt.SetActive(false);
		mCongratulationTxt.SetActive(false);
		UIManager.Instance.mGameMainScript.mFriendPanel.SetActive( false);
		for ( int i = 0; i < 4; i++) {
			mRewardName[i].SetActive( false);
		}
		for ( int i = 0; i < 4; i++) {
			mTask[i].SetActive( false);
		}
		mFinishLeft.SetActive(false);
		mFinishRight.SetActive(false);

		mNewRecord.gameObject.SetActive(false);
		mCoinAddition.gameObject.SetActive(false);
		mChallengeBar.SetActive(false);
		mTargetBar.SetActive(false);

		mNewRecord.transform.localScale = new Vector3(10,10,0);	//调用三位向量构造,这里在于最终新纪录的效果，用于刷新新纪录时动态样式变化
		// The coin bonus label starts at scale 10 like the new-record badge, and the reward slots
		// start at zero scale so ShowReward can grow them to 1.
		mCoinAddition.transform.localScale = new Vector3(10, 10, 0);
		for ( int i = 0; i < 4; i++) {
			mTask[i].transform.localScale = new Vector3(0, 0, 0);
		}
		
		
		for ( int i = 1; i <= MAX_TASK_PANEL_NUM; i++) {
			mTaskPanel[i-1].gameObject.SetActive(false);
			// Both task panels are hidden and placed at x 410 and 758.
			mTaskPanel[i-1].transform.localPosition = new Vector3(410 + (i-1)*348, -104.367f, 0);
		}
		if( mPlayer == null) mPlayer = Player.Instance;
		mAllTaskShowed = true;
		TaskManager.Instance.FireEvent(CommonType.TaskSubType.OneGameEnd, 1);
		// The best score is checked and raised before ShowResult runs, so mIsNewRecord tells
		// whether this run beat the old best; ShowResult's later identical check repeats this.
		if (User.Instance.GetMaxScore() < mPlayer.GetCurScore()) {
			User.Instance.SetMaxScore(mPlayer.GetCurScore());
			mIsNewRecord = true;
			
		}
		else {
			mIsNewRecord = false;
		}

		// Sends the score and role id. The reply, or null, goes to AfterUpCurGameScore.
		ActionParam param = new ActionParam();
		param["NewScore"] = mPlayer.GetCurScore();
		param["RoleId"] = mPlayer.mCurRoleId;
		Net.Instance.Send(20019, AfterUpCurGameScore, param, true);
		// Challenge outcome: when mNewChallenge is 2 the challenge reward is paid (type 1 as
		// coins, type 2 as cash). For 2 or 1, both buttons are hidden and the challenge result
		// popup is queued; goShopForItems and goUpdate show the buttons again.
		if (!User.Instance.mIsFindPrecious && User.Instance.mNewChallenge == 2) {
			Debug.Log("User.Instance.GetCoin()=" + User.Instance.GetCoin());
			if (UIManager.Instance.mChallengeScript.mCurChallenge.type == 1)
			{
				User.Instance.AddCoin(UIManager.Instance.mChallengeScript.mCurChallenge.reward);
			}
			else if (UIManager.Instance.mChallengeScript.mCurChallenge.type == 2)
			{
				User.Instance.AddCash(UIManager.Instance.mChallengeScript.mCurChallenge.reward);
			}
			mBtnGoShop.SetActive(false);
			mBtnRestart.SetActive(false);
			StartCoroutine(ShowChallengeResult());
		}
		else if (!User.Instance.mIsFindPrecious && User.Instance.mNewChallenge == 1) {
			mBtnGoShop.SetActive(false);
			mBtnRestart.SetActive(false);
			StartCoroutine(ShowChallengeResult());
		}

		Active.Instance.SaveLocalActive();
		Active.Instance.FindNewData();
		// Cleared before ShowResult starts. ShowResult branches on the StageManager state, not on
		// this flag.
		User.Instance.mIsFindPrecious = false;
		StartCoroutine(ShowResult());
		UIManager.Instance.mMainMenuScript.UpdateCoinCash();
	}
	
	/// <summary>
	/// With a null result, the local best is raised if this run beat it and becomes the shown best.
	/// Otherwise the server's MaxScore is shown.
	/// </summary>
	public void AfterUpCurGameScore(ActionResult result)
	{
		if(result == null)
		{
			int curScore = mPlayer.GetCurScore();
			int score = User.Instance.GetLocalMaxScore();
			if(curScore > score)
			{
				User.Instance.SetLocalMaxScore(curScore,Player.Instance.mCurRoleId);
			}
			User.Instance.SetVisualMaxScore(User.Instance.GetLocalMaxScore());
		}
		
		else
		{
			User.Instance.SetVisualMaxScore(result.Get<int>("MaxScore"));
		}
	}
	
	/// <summary>
	/// Sets up the success or failure panel, then waits a fixed 5 s, not mDelayTime, so a tap does
	/// not bring it sooner, before showing the scene and popping both boxes in from zero scale.
	/// </summary>
	public IEnumerator ShowChallengeResult()
	{
		UIManager.Instance.mChallengeScript.mRight.SetActive(false);
		if (User.Instance.mNewChallenge == 2) {
			UIManager.Instance.mChallengeScript.InitChallengeSuc();
		}
		else if (User.Instance.mNewChallenge == 1) {
			// On failure the panel's two buttons route to goShopForItems and goUpdate.
			UIEventListener.Get( UIManager.Instance.mChallengeScript.mGoShopBtn).onClick = goShopForItems;
			UIEventListener.Get( UIManager.Instance.mChallengeScript.mGoUpdateBtn).onClick = goUpdate;
			UIManager.Instance.mChallengeScript.mChallengeSuc.SetActive(false);
			UIManager.Instance.mChallengeScript.mChallengeDetl.SetActive(false);
			UIManager.Instance.mChallengeScript.mChallengeFail.SetActive(true);
		}
		yield return new WaitForSeconds(5.0f);
		UIManager.Instance.mChallengeScene.SetActive(true);
		// Pops the success panel when mNewChallenge is 2, otherwise the failure panel.
		iTween.ScaleFrom(User.Instance.mNewChallenge == 2 ? UIManager.Instance.mChallengeScript.mChallengeSuc : UIManager.Instance.mChallengeScript.mChallengeFail, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
		iTween.ScaleFrom(UIManager.Instance.mChallengeScript.mBodyBox, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));	
	}
	
	/// <summary>
	/// Closes the challenge scene and calls Restart, which still checks its gates, then opens the
	/// shop on its item tab.
	/// </summary>
	public void goShopForItems(GameObject btn)
	{
		UIManager.Instance.mChallengeScene.SetActive(false);
		Restart(btn);
		MainScene main = UIManager.Instance.mMainMenuScript;
		main.mToggle.value = true;
		main.mRoleDownToggle.optionCanBeNone = true;
		main.mRoleDownToggle.value = false;
		main.mRoleDownToggle.optionCanBeNone = false;
		// The cash tab is cleared with optionCanBeNone raised and the item tab is selected, and
		// the matching shop sections are swapped.
		UIToggle btncash = wlUtil.Find(main.mMenuShop, "shop_title/btn_cash").GetComponent<UIToggle>();
		btncash.optionCanBeNone = true;
		btncash.value = false;
		btncash.optionCanBeNone = false;
		wlUtil.Find(main.mMenuShop, "shop_title/but_item").GetComponent<UIToggle>().value = true;
		wlUtil.Find(main.mMenuShop, "shop_cash").SetActive(false);
		wlUtil.Find(main.mMenuShop, "shop_item").SetActive(true);
		main.mMenuShop.SetActive(true);
		
		// Shows again the buttons that Show hid for challenge runs.
		mBtnGoShop.SetActive(true);
		mBtnRestart.SetActive(true);
	}
	
	/// <summary>
	/// Same as goShopForItems but opens the role level-up view.
	/// </summary>
	public void goUpdate(GameObject btn)
	{
		UIManager.Instance.mChallengeScene.SetActive(false);
		Restart(btn);
		UIManager.Instance.mMainMenuScript.RoleLevelUp(null);
		
		mBtnGoShop.SetActive(true);
		mBtnRestart.SetActive(true);
	}

	/// <summary>
	/// onUpdate receiver for the stage progress tween; it sets the bar fill and lights capsules at
	/// 0.17, 0.51 and 0.85. Because of the else-if chain, at most one capsule lights per frame and
	/// lower ones come first: a jump from 0.1 to 0.6 lights capsule 1 that frame and capsule 2 the
	/// next, since the fill is still at least 0.51.
	/// </summary>
	void _ShowResult1(float fill)
	{
		mStageProgress.fillAmount = fill;
		if (fill >= 0.17f && mCapsule[0].spriteName != "Capsule (4)") {
			ShowCapsuleEffect( 1);
		}
		else if (fill >= 0.51f && mCapsule[1].spriteName != "Capsule (4)") {
			ShowCapsuleEffect(2);
		}
		else if (fill >= 0.85f && mCapsule[2].spriteName != "Capsule (4)") {
			ShowCapsuleEffect( 3);
		}
	}

	/// <summary>
	/// onComplete receiver for the progress tween; it opens the button gate for stage runs.
	/// </summary>
	void _ShowResult2(int phase)
	{
		mStageFinished = true;
	}

	/// <summary>
	/// onUpdate receiver that shows the counted task item number.
	/// </summary>
	void _ShowResult3(int num)
	{
		mTaskNum.text = num.ToString();
	}
	
	/// <summary>
	/// Timed result sequence paced by mDelayTime. It ends by stopping tweens, snapping final values
	/// and setting mAnimFinished, and a Restart tap with mDelayTime at 0 makes the steps run back
	/// to back.
	/// </summary>
	public IEnumerator ShowResult()
	{
		if( StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS)
		{
			AudioController.Play( "task_victory");
			AudioController.Play( "hurrah");
			mIconGoShop.text = Localization.Get("lbl_ngui_sc");
			mIconRestart.text = Localization.Get("lbl_ngui_zlyc");
			
			// Panels slide to local x 0, not to their saved x, over 0.3 s.
			iTween.MoveTo(mQuestion1, iTween.Hash("x", 0f, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "time", 0.3f));
			yield return new WaitForSeconds(mDelayTime);
			mScoreTxt.SetActive(true);
			mScore.gameObject.SetActive(true);
			// iTween calls the onUpdate method by its name string, so renaming UpdateS and the
			// other receivers breaks these counters without any compile error.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", mPlayer.GetCurScore(), "time", 0.6, "onUpdate", "UpdateS"));
			if( mIsNewRecord == true)
			{
				mNewRecord.gameObject.SetActive(true);
				mNewRecord.alpha = 0;
				TweenAlpha.Begin( mNewRecord.gameObject, 0.5f,1.0f);
				iTween.ScaleTo( mNewRecord.gameObject, iTween.Hash( "x", 1.0, "y", 1.0, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.5f, "delay", 0.1f));
			}
			else
			{
				mNewRecord.gameObject.SetActive(false);
			}
			if (User.Instance.GetMaxScore() < mPlayer.GetCurScore()) {
				User.Instance.SetMaxScore(mPlayer.GetCurScore());
			}

			iTween.MoveTo(mQuestion2, iTween.Hash("x", 0f, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "time", 0.3f));
		}
		else if( StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
		{
			// Before each stage result, capsules go back to unlit, the star is hidden and the task
			// number box returns to its saved position.
			for( int i = 0; i < 3;i++)
			{
				mCapsule[i].spriteName = "Capsule (3)";
			}
			mMultiStar.SetActive( false);
			mTaskNumBox.transform.localPosition = mTaskNumBoxPos;
			int phase = StageManager.Instance.GetPhase();
			mIconGoShop.text = Localization.Get("lbl_ngui_qsj");
			// A phase above 1 gets the success title and the continue label; otherwise the defeat
			// title and the restart label.
			if (phase > 1)
			{
				Texture tx = Resources.Load("ui/levelsuc") as Texture;
				mFinishTexture.mainTexture = tx;
				mFinishTexture.SetDimensions(tx.width, tx.height);
				mFinishTitle.SetActive(true);
				mDefeatTitle.SetActive(false);
				AudioController.Play( "task_victory");
				mIconRestart.text = Localization.Get("lbl_ngui_jxcg");
			}
			else{
				Texture tex = Resources.Load("ui/levelfail") as Texture;
				mDefeatTexture.mainTexture = tex;
				mDefeatTexture.SetDimensions(tex.width, tex.height);
				mFinishTitle.SetActive(false);
				mDefeatTitle.SetActive(true);
				AudioController.Play( "task_defeat");
				mIconRestart.text = Localization.Get("lbl_ngui_zlyc");
			}

			mStageProgressBar.SetActive(false);
			mStageTask.SetActive(false);

			iTween.MoveTo(mQuestion4, iTween.Hash("x", 0f, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "time", 0.3f));
			yield return new WaitForSeconds(mDelayTime);
			mStageProgress.fillAmount = 0;
			mStageProgressBar.SetActive(true);
			mStageTask.SetActive(true);
			// The task text comes from the level data of the current stage and is formatted with
			// the stage's maximum item count.
			mStageTaskDesc.text = string.Format(Localization.Get(DataManager.Instance.gameLevel.Get(User.Instance.GetInGameStage() + "").task_desc), StageManager.Instance.GetItemMaxNum());
			mTaskPic.spriteName = UIManager.Instance.mGameMainScript.mTaskPic.spriteName;
			wlUtil.SetOriginSize(mTaskPic);

			// iTween keeps running tweens as components, so any left from an earlier showing are
			// removed at once before the new tweens are added.
			if (mStageProgressBar.GetComponent<iTween>()) {
				DestroyImmediate(mStageProgressBar.GetComponent<iTween>());
			}
			if (mTaskNumBox.GetComponent<iTween>()) {
				DestroyImmediate(mTaskNumBox.GetComponent<iTween>());
			}
			if (mTaskNum.GetComponent<iTween>()) {
				DestroyImmediate(mTaskNum.GetComponent<iTween>());
			}
			// The bar fills to mTaskProgressFill + Max * fill, and the number box moves Distance *
			// fill to the right. For phase 2 with fill 0.5, the bar ends at mTaskProgressFill +
			// 0.09 and the box moves from x -94 to -49 over 1 s. Phase 1 and other phases keep the
			// saved x, Distance 83, Max 0.17 and 0.5 s.
			float Max = 0.17f;
			float fill = StageManager.Instance.GetItemNumFill();
			float Distance = 83;
			Vector3 pos = mTaskNumBox.transform.localPosition;
			float time = 0.5f;
			if (phase == 2) {
				Distance = 90;
				Max = 0.18f;
				pos.x = -94;
				time = 1f;
			}
			else if (phase == 3) {
				Distance = 93;
				Max = 0.185f;
				pos.x = 80;
				time = 1.5f;
			}
			else if (phase == 4) {
				Distance = 93;
				Max = 0.15f;
				pos.x = 80;
				time = 2f;
			}
			iTween.MoveTo( mTaskNumBox, iTween.Hash( "position", pos + new Vector3(Distance, 0, 0) * fill, "isLocal", true, "time", time, "easetype", iTween.EaseType.linear));
			// The tween runs on the bar, but onUpdateTarget and onCompleteTarget send its
			// callbacks to this object, where _ShowResult1 and _ShowResult2 live.
			iTween.ValueTo(mStageProgressBar, iTween.Hash("from", 0f, "to", UIManager.Instance.mGameMainScript.mTaskProgressFill + Max * fill, "time", time, "onUpdate", "_ShowResult1", "onUpdateTarget", gameObject, "easetype", iTween.EaseType.linear, 
			                                                                                                                  "onComplete", "_ShowResult2", 
			                                                                                                                  "onCompleteTarget", gameObject, 
			                                                                                                                  "onCompleteParams", phase));
			
			iTween.ValueTo(mTaskNum.gameObject, iTween.Hash("from", 0f, "to", StageManager.Instance.GetItemNum(), "time", time, "onUpdate", "_ShowResult3", "onUpdateTarget", gameObject));
		}

		// Shared tail for both run kinds: distance count, reward panel, rewards, then the purchase
		// check.
		yield return new WaitForSeconds(mDelayTime);
		mDistanceTxt.SetActive(true);
		mDistance.gameObject.SetActive(true);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", (int)mPlayer.GetTotalDistance(), "time", 0.6, "onUpdate", "UpdateD"));

		iTween.MoveTo(mQuestion3, iTween.Hash("x", 0f, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "time", 0.3f));

		yield return new WaitForSeconds( mDelayTime);
		mCongratulationTxt.SetActive( true);
		yield return new WaitForSeconds( mDelayTime);
		// ShowReward reads the gem counts and grows only the slots that have something to show.
		ShowReward();

		yield return new WaitForSeconds( mDelayTime);

		// For role id 1009, the coin bonus label shows GetRoleLevelParam(1009) as a percentage and
		// pops in like the new-record badge.
		if (mPlayer.mCurRoleId == 1009) {
			mCoinAddition.gameObject.SetActive(true);
			mCoinAdditionNum.text = User.Instance.GetRoleLevelParam(1009) + "%";
			mCoinAddition.alpha = 0;
			TweenAlpha.Begin( mCoinAddition.gameObject, 0.5f,1.0f);
			iTween.ScaleTo( mCoinAddition.gameObject, iTween.Hash( "x", 1.0, "y", 1.0, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.5f, "delay", 0.1f));
		}else{
			mCoinAddition.gameObject.SetActive(false);
		}
		for ( int i = 0; i < 4; i++) {
			mRewardName[i].SetActive(true);
		}
		yield return new WaitForSeconds( mDelayTime);
		for( int i = 0; i < 4; i++)
		{
			mRewardNum[i].gameObject.SetActive(true);
		}
		// Coin multiplier for role 1009. Skill level 0 uses effect, a higher level uses par[level
		// - 1]. Example: par 20 gives 1.2, so 150 coins are shown and added as 180, with the cast
		// dropping any fraction.
		float skillEffect = 1;
		if (mPlayer.mCurRoleId == 1009) {
			int level = User.Instance.GetSkillLevel(1009);

			if (level == 0) {
				skillEffect = 1 + DataManager.Instance.characters.Get(1009.ToString()).effect / 100f;
			}
			else {
				skillEffect = 1 + DataManager.Instance.characters.Get(1009.ToString()).par[level - 1] / 100f;
			}
		}
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", (int)(mPlayer.GetCurCoin() * skillEffect), "time", 0.6, "onUpdate", "UpdateRCN"));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", mGemNum[0], "time", 0.6, "onUpdate", "UpdateRED"));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", mGemNum[1], "time", 0.6, "onUpdate", "UpdateBLUE"));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", mGemNum[2], "time", 0.6, "onUpdate", "UpdateGREEN"));
		// Coins are credited once here; ShowRewardWhenITStop only shows them again.
		User.Instance.AddCoin((int)(mPlayer.GetCurCoin() * skillEffect));
		
		UIManager.Instance.mShieldButton.SetActive(false);
		
		yield return new WaitForSeconds( mDelayTime);
		Debug.Log("***" + User.Instance.findPreciousTimes);
		// Promotion check, only when GetTutorial() is 1: a treasure run when findPreciousTimes + 1
		// is a multiple of 5, or a stage run at phase 1 or lower on each third such run. Because
		// of short-circuit evaluation, mFailStageTimes goes up only for stage runs at phase 1 or
		// lower.
		if (User.Instance.GetTutorial() == 1) {
			if ((StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS && ((User.Instance.findPreciousTimes + 1) % mMaxFindPreciousTms) == 0) ||
			    (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE && StageManager.Instance.GetPhase() <= 1 && (++mFailStageTimes % mMaxFailStageTms) == 0)) {
				mFailStageTimes = 0;
				UIManager.Instance.mIsShowSaleMark = true;
				DCEvent.onEvent("促销", "弹出");
				UIManager.Instance.MsgBox(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_czdth"), confirmBuy);
				// Hold value. The loop below waits a second at a time until confirmBuy or
				// CallForConfirmBuy sets mDelayTime to 0, and a Restart tap while mAnimFinished is
				// false also sets 0.
				mDelayTime = 1000000;
			}
		}
		while (mDelayTime == 1000000) {
			yield return new WaitForSeconds(1);
		}

		yield return new WaitForSeconds(mDelayTime);
		// Stopping the tweens and writing final values means a skipped or paused sequence ends in
		// the same state as a full one.
		StopItween();
		ShowRewardWhenITStop();
		UIManager.Instance.mFindPreciousScript.InitStart( User.Instance.findPreciousTimes);
		yield return new WaitForSeconds( 0.2f);
		// The buttons respond 0.2 s after the final values are shown.
		mAnimFinished = true;
	}

	/// <summary>
	/// Stops the slide and scale tweens that ShowResult and ShowReward started.
	/// </summary>
	void StopItween()
	{
		iTween.Stop( mQuestion1);
		iTween.Stop( mQuestion2);
		iTween.Stop( mQuestion3);
		iTween.Stop( mQuestion4);
		for( int i = 0; i < 4; i++)
		{
			iTween.Stop( mTask[i]);
		}
		for( int i  = 0; i < 4;i++)
		{
			iTween.Stop( mRewardNum[i].gameObject);
		}
		iTween.Stop( mNewRecord.gameObject);
		iTween.Stop( mCoinAddition.gameObject);
	}

	/// <summary>
	/// Result of the results-screen purchase. Success adds 100 cash and refreshes the bar, and
	/// either way mDelayTime is set to 0 to end ShowResult's hold loop.
	/// </summary>
	void CallForConfirmBuy(bool result, CommonType.PayType iap_id, object param1, object param2)
	{
		UIManager.Instance.HideLoading();
		if (result) { // 购买成功
			DCEvent.onEvent("促销", "购买成功");
			User.Instance.AddCash(100);
			UIManager.Instance.mMainMenuScript.UpdateCoinCash();
		}
		else {
			DCEvent.onEvent("促销", "购买失败");
		}
		mDelayTime = 0f;
	}

	/// <summary>
	/// Yes starts the DIAMOND100 charge, whose callback ends the hold. No ends the hold at once.
	/// </summary>
	void confirmBuy(bool result)
	{
		if (result) {
			DCEvent.onEvent("促销", "购买");
			UIManager.Instance.ChargeMoney(CommonType.PayType.DIAMOND100, CallForConfirmBuy, "gift bag");
		}
		else {
			mDelayTime = 0f;
		}
	}

	/// <summary>
	/// k runs from 1 to 3. The capsule is marked lit, scaled up by 0.4 and back after a 0.2 s
	/// delay, and k star effects spawn at x = -1.8 + 3.95 * (k - 1), that is -1.8, 2.15 or 6.1,
	/// each destroyed after 2 s.
	/// </summary>
	void ShowCapsuleEffect(int k)
	{
		AudioController.Play("capsule");
		mCapsule[k - 1].spriteName = "Capsule (4)";
		Vector3 scaleTmp = mCapsule[k - 1].transform.localScale;
		iTween.ScaleTo(mCapsule[k - 1].gameObject, iTween.Hash("Scale", scaleTmp + new Vector3(0.4f, 0.4f, 0.4f), "isLocal", true, "time", 0.3f));
		iTween.ScaleTo(mCapsule[k - 1].gameObject, iTween.Hash("Scale", scaleTmp, "isLocal", true, "time", 0.3f, "delay", 0.2f));
		for (int i = 0; i < k; ++i) {
			GameObject effect = Instantiate(Resources.Load("other/SOmobileFX_stars"), new Vector3(-1.8f + 3.95f * (k - 1), 2.6f, 25f), Quaternion.identity) as GameObject;
			Destroy(effect, 2);
		}
	}

	/// <summary>
	/// Called by name from iTween onUpdate, and directly from ShowRewardWhenITStop for the final
	/// value.
	/// </summary>
	void UpdateS(int newScore)
	{
		mScore.text = newScore.ToString();
	}

	void UpdateD(int newDistance)
	{
		mDistance.text = newDistance.ToString();
	}

	void UpdateRCN(int newRCN)
	{
		mRewardNum[0].text = newRCN.ToString();
	}

	void UpdateRED(int newRED)
	{
		mRewardNum[1].text = newRED.ToString();
	}

	void UpdateBLUE(int newBLUE)
	{
		mRewardNum[2].text = newBLUE.ToString();
	}

	void UpdateGREEN(int newGREEN)
	{
		mRewardNum[3].text = newGREEN.ToString();
	}

	/// <summary>
	/// Pays the normal task reward and sets Update's target from the user's level and experience,
	/// for example 30 of a 120 exp level gives 0.25.
	/// </summary>
	void OnTaskMoveFinish()
	{
		User.Instance.RewardNormalTask();
		mToLevel = User.Instance.GetLevel();
		mToPercent = (User.Instance.GetExp() * 1f)/DataManager.Instance.exps.Get( mToLevel).exp;
		mAnimFinished = true;
	}

	/// <summary>
	/// Final state after the tweens are stopped. Stage runs are unlocked, scales and counters are
	/// snapped to their end values, and the reward slots are laid out at full scale.
	/// </summary>
	void ShowRewardWhenITStop()
	{
		if ( StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE) {
			mStageFinished =true;
		}

		mNewRecord.transform.localScale = Vector3.one;
		mCoinAddition.transform.localScale = Vector3.one;
		UpdateS( mPlayer.GetCurScore());
		UpdateD( (int)mPlayer.GetTotalDistance());
		
		float skillEffect = 1;
		if (mPlayer.mCurRoleId == 1009) {
			int level = User.Instance.GetSkillLevel(1009);
			
			if (level == 0) {
				skillEffect = 1 + DataManager.Instance.characters.Get(1009.ToString()).effect / 100f;
			}
			else {
				skillEffect = 1 + DataManager.Instance.characters.Get(1009.ToString()).par[level - 1] / 100f;
			}
		}
		
		// The gem counters use the mGemNum that ShowReward filled earlier in the sequence; the
		// re-read below then drives the slot layout.
		UpdateRCN((int)(mPlayer.GetCurCoin() * skillEffect));
		UpdateRED(mGemNum[0]);
		UpdateBLUE( mGemNum[1]);
		UpdateGREEN(mGemNum[2]);
		mQuestion3.transform.localPosition = new Vector3(0, mVecPanel3.y, mVecPanel3.z);
		for ( int i = 0; i < 3; i++) {
			mGemNum[i] = wlUtil.ToInt( UIManager.Instance.mFindPreciousScript.mJewelNums[i].text);
		}
		// Same layout table as ShowReward but without animation. Slots are not hidden here; Show
		// hid them at the start.
		if (mGemNum[0] == 0 && mGemNum[1] == 0 && mGemNum[2] == 0) {
			mTask[0].transform.localPosition = new Vector3(0, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			mTask[0].transform.localScale = Vector3.one;
		}
		else if (mGemNum[0] == 0 && mGemNum[1] == 0 && mGemNum[2] != 0) {
			mTask[0].transform.localPosition = new Vector3(-75, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			mTask[3].transform.localPosition = new Vector3(75, mRewardBarPosY, 0);
			mTask[3].SetActive(true);
			mTask[0].transform.localScale = Vector3.one;
			mTask[3].transform.localScale = Vector3.one;
		}
		else if (mGemNum[0] == 0 && mGemNum[1] != 0 && mGemNum[2] == 0) {
			mTask[0].transform.localPosition = new Vector3(-75, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			mTask[2].transform.localPosition = new Vector3(75, mRewardBarPosY, 0);
			mTask[2].SetActive(true);
			mTask[0].transform.localScale = Vector3.one;
			mTask[2].transform.localScale = Vector3.one;
		}
		else if (mGemNum[0] != 0 && mGemNum[1] == 0 && mGemNum[2] == 0) {
			mTask[0].transform.localPosition = new Vector3(-75, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			mTask[1].transform.localPosition = new Vector3(75, mRewardBarPosY, 0);
			mTask[1].SetActive(true);
			mTask[0].transform.localScale = Vector3.one;
			mTask[1].transform.localScale = Vector3.one;
		}
		else if (mGemNum[0] == 0 && mGemNum[1] != 0 && mGemNum[2] != 0) {
			mTask[0].transform.localPosition = new Vector3(-180, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			mTask[2].transform.localPosition = new Vector3(0, mRewardBarPosY, 0);
			mTask[2].SetActive(true);
			mTask[3].transform.localPosition = new Vector3(180, mRewardBarPosY, 0);
			mTask[3].SetActive(true);
			mTask[0].transform.localScale = Vector3.one;
			mTask[2].transform.localScale = Vector3.one;
			mTask[3].transform.localScale = Vector3.one;
		}
		else if (mGemNum[0] != 0 && mGemNum[1] == 0 && mGemNum[2] != 0) {
			mTask[0].transform.localPosition = new Vector3(-180, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			mTask[1].transform.localPosition = new Vector3(0, mRewardBarPosY, 0);
			mTask[1].SetActive(true);
			mTask[3].transform.localPosition = new Vector3(180, mRewardBarPosY, 0);
			mTask[3].SetActive(true);
			mTask[0].transform.localScale = Vector3.one;
			mTask[1].transform.localScale = Vector3.one;
			mTask[3].transform.localScale = Vector3.one;
		}
		else if (mGemNum[0] != 0 && mGemNum[1] != 0 && mGemNum[2] == 0) {
			mTask[0].transform.localPosition = new Vector3(-180, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			mTask[1].transform.localPosition = new Vector3(0, mRewardBarPosY, 0);
			mTask[1].SetActive(true);
			mTask[2].transform.localPosition = new Vector3(180, mRewardBarPosY, 0);
			mTask[2].SetActive(true);
			mTask[0].transform.localScale = Vector3.one;
			mTask[1].transform.localScale = Vector3.one;
			mTask[2].transform.localScale = Vector3.one;
		}
		else if (mGemNum[0] != 0 && mGemNum[1] != 0 && mGemNum[2] != 0) {
			mTask[0].transform.localPosition = new Vector3(-225, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			mTask[1].transform.localPosition = new Vector3(-75, mRewardBarPosY, 0);
			mTask[1].SetActive(true);
			mTask[2].transform.localPosition = new Vector3(75, mRewardBarPosY, 0);
			mTask[2].SetActive(true);
			mTask[3].transform.localPosition = new Vector3(225, mRewardBarPosY, 0);
			mTask[3].SetActive(true);
			mTask[0].transform.localScale = Vector3.one;
			mTask[1].transform.localScale = Vector3.one;
			mTask[2].transform.localScale = Vector3.one;
			mTask[3].transform.localScale = Vector3.one;
		}

	}

	/// <summary>
	/// Reads the three gem counts from the treasure panel, parsed with wlUtil.ToInt, and grows the
	/// matching slots with an elastic scale after 0.1 s.
	/// </summary>
	void ShowReward()
	{
		for( int i =0;i <3;i++)
		{	
			mGemNum[i] = wlUtil.ToInt( UIManager.Instance.mFindPreciousScript.mJewelNums[i].text);
			
		}

		// Coins always take slot 0, and slot i + 1 joins for each non-zero mGemNum[i]. One slot
		// sits at x 0, two at ±75, three at -180, 0 and 180, and four at -225, -75, 75 and 225.
		if (mGemNum[0] == 0 && mGemNum[1] == 0 && mGemNum[2] == 0) {
			mTask[0].transform.localPosition = new Vector3(0, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			iTween.ScaleTo( mTask[0], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
		}
		else if (mGemNum[0] == 0 && mGemNum[1] == 0 && mGemNum[2] != 0) {
			mTask[0].transform.localPosition = new Vector3(-75, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			iTween.ScaleTo( mTask[0], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[3].transform.localPosition = new Vector3(75, mRewardBarPosY, 0);
			mTask[3].SetActive(true);
			iTween.ScaleTo( mTask[3], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
		}
		else if (mGemNum[0] == 0 && mGemNum[1] != 0 && mGemNum[2] == 0) {
			mTask[0].transform.localPosition = new Vector3(-75, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			iTween.ScaleTo( mTask[0], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[2].transform.localPosition = new Vector3(75, mRewardBarPosY, 0);
			mTask[2].SetActive(true);
			iTween.ScaleTo( mTask[2], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
		}
		else if (mGemNum[0] != 0 && mGemNum[1] == 0 && mGemNum[2] == 0) {
			mTask[0].transform.localPosition = new Vector3(-75, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			iTween.ScaleTo( mTask[0], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[1].transform.localPosition = new Vector3(75, mRewardBarPosY, 0);
			mTask[1].SetActive(true);
			iTween.ScaleTo( mTask[1], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
		}
		else if (mGemNum[0] == 0 && mGemNum[1] != 0 && mGemNum[2] != 0) {
			mTask[0].transform.localPosition = new Vector3(-180, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			iTween.ScaleTo( mTask[0], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[2].transform.localPosition = new Vector3(0, mRewardBarPosY, 0);
			mTask[2].SetActive(true);
			iTween.ScaleTo( mTask[2], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[3].transform.localPosition = new Vector3(180, mRewardBarPosY, 0);
			mTask[3].SetActive(true);
			iTween.ScaleTo( mTask[3], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
		}
		else if (mGemNum[0] != 0 && mGemNum[1] == 0 && mGemNum[2] != 0) {
			mTask[0].transform.localPosition = new Vector3(-180, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			iTween.ScaleTo( mTask[0], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[1].transform.localPosition = new Vector3(0, mRewardBarPosY, 0);
			mTask[1].SetActive(true);
			iTween.ScaleTo( mTask[1], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[3].transform.localPosition = new Vector3(180, mRewardBarPosY, 0);
			mTask[3].SetActive(true);
			iTween.ScaleTo( mTask[3], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
		}
		else if (mGemNum[0] != 0 && mGemNum[1] != 0 && mGemNum[2] == 0) {
			mTask[0].transform.localPosition = new Vector3(-180, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			iTween.ScaleTo( mTask[0], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[1].transform.localPosition = new Vector3(0, mRewardBarPosY, 0);
			mTask[1].SetActive(true);
			iTween.ScaleTo( mTask[1], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[2].transform.localPosition = new Vector3(180, mRewardBarPosY, 0);
			mTask[2].SetActive(true);
			iTween.ScaleTo( mTask[2], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
		}
		else if (mGemNum[0] != 0 && mGemNum[1] != 0 && mGemNum[2] != 0) {
			mTask[0].transform.localPosition = new Vector3(-225, mRewardBarPosY, 0);
			mTask[0].SetActive(true);
			iTween.ScaleTo( mTask[0], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[1].transform.localPosition = new Vector3(-75, mRewardBarPosY, 0);
			mTask[1].SetActive(true);
			iTween.ScaleTo( mTask[1], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[2].transform.localPosition = new Vector3(75, mRewardBarPosY, 0);
			mTask[2].SetActive(true);
			iTween.ScaleTo( mTask[2], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
			mTask[3].transform.localPosition = new Vector3(225, mRewardBarPosY, 0);
			mTask[3].SetActive(true);
			iTween.ScaleTo( mTask[3], iTween.Hash( "x", 1, "y", 1, "islocal", true, "easeType", iTween.EaseType.easeOutElastic, "time", 0.6f, "delay", 0.1f));
		}
	}
	
}
