/*
 * Runs an eight-slot prize wheel. Init reads the chest table, finds the wheel nodes, builds
 * cumulative weights and hooks the buttons. initOpenChest assigns the loaded atlas before showing,
 * and OnHide clears it after the close animation. A spin charges a free draw or mOpenChestCost
 * cash, picks a slot by weight, and sets a decelerating rotation that Update integrates each frame
 * while the lamps chase and the pointer sprite cycles. When the rotation is used up, RotateOver
 * queues the prize display and ScaleOver credits the prize and saves the user.
 */
using UnityEngine;
using System;

public class OpenChestScene : MonoBehaviour {
	//public constants
	public const float mRotateTime=6f;//rotation slow settings
	/// <summary>
	/// This is how many frames each pointer sprite is held. It is reset to 5 per spin and raised by
	/// 2 after each full pass through mRunShit, so the pointer animation slows.
	/// </summary>
	public int mConstFrameNumForShit=5;
	private const int mOpenChestCost = 40;
	//node
	private GameObject mSubBg;
	private GameObject mLeftHalfPan;
	private GameObject mRightHalfPan;

	private GameObject mOpenBtn;
	private GameObject mCloseBtn;
	private UISprite mShitSpade;

	//light
	private GameObject[] mRunLamps;

	//reward
	private UISprite[] mRewardPictures;
	private GameObject[] mFanPanel;
	private GameObject mRotatePanel;

	//title
	private GameObject mTitleBar;

	private System.Collections.Generic.List <Chest> mMoneyChests;
	//random
	private float[] mWitSet;
	private int mArrayId=0;
	private int mLampIndex=0;
	private DateTime mLastShine;
	private DateTime mLastLampShine;
	private TimeSpan mTimeSpan;
	private TimeSpan mTimeSpanOfLamp;
	private bool mIsGoing=false;
	private Chest chest;
	private float mRotateSize=0;
	private string [] mRunShit;
	private int mRunShitIndex=0;

	//for math
	private float mRotateRate;
	private float mRotateAcc;
	private int mFrameNum=100;
	private int mFrameNumForShit=5;
	private DateTime mLastRotateTime;
	private TimeSpan mRotateTimeSpan;

	//调整完成区域动画后执行
	private void ScaleOver() {
		//调整完成后做的
		for (int i = 0; i < 18; ++i) {
			// The lamps return to an alternating pattern that Update flips every 100 ms while
			// idle.
			mRunLamps[i].SetActive(i % 2 == 0 ? false : true);
		}


		mIsGoing = false;
		UIManager.Instance.mShieldButton.SetActive(false);
		//user data change

		if (wlUtil.ToInt(chest.subid) == 3011) {
			User.Instance.AddCash(chest.num);
		}
		else if (wlUtil.ToInt(chest.subid) == 3010) {
			User.Instance.AddCoin(chest.num);
		}
		else {
			User.Instance.SetItemNum(wlUtil.ToInt(chest.subid), chest.num + User.Instance.GetItemNum(wlUtil.ToInt(chest.subid)));
		}
		User.Instance.Save();
		ChangeOpenButton();
		UIManager.Instance.mMainMenuScript.ShowCurInfo();
	}

	//转盘转动完毕的调用
	private void RotateOver() {
		//转盘暂停后停止播放转盘音效
		AudioController.Stop("zhuan_pan");

		UIManager.MExchange me = new UIManager.MExchange();
		me.mHead = CommonType.TitleType.RECIEVE;
		me.mNeck = string.Empty;
		// Subids starting with '1' take their icon from the character table; all others take it
		// from the item table.
		if (chest.subid [0] == '1') {
			me.mBody = DataManager.Instance.characters.Get (chest.subid).icon;
		}
		else {
			me.mBody = DataManager.Instance.items.Get (chest.subid).icon;
		}
		me.mLeftFt = chest.name;
		me.mRigtFt = chest.num.ToString ();
		UIManager.Instance.mTaskOpCheSceneScript.AddShowList (me);

		UIManager.Instance.ShowPopBox(null);
		ScaleOver();
	}

	private void RunLampUpdate() {

		mTimeSpan = System.DateTime.Now - mLastShine;
		if (mTimeSpan.Milliseconds >= 50) {
			mLastShine = System.DateTime.Now;
			// A window of three lit lamps moves one step every 50 ms: the lamp at the index goes
			// out and the one three ahead lights, wrapping past 17. For example, with lamps 0, 1,
			// 2 lit at index 0, the next step leaves 1, 2, 3 lit. At index 15, lamp 15 goes out
			// and lamp 0 lights, and after index 17 the index returns to 0.
			if (mLampIndex >= 15) {
				
				mRunLamps [mLampIndex].SetActive (false);
				mRunLamps [mLampIndex - 15].SetActive (true);

				if (mLampIndex >= 17) {
					mLampIndex = 0;
				} 
				else {
					mLampIndex++;
				}
			} 
			else {
								
				mRunLamps [mLampIndex].SetActive (false);
				mRunLamps [mLampIndex++ + 3].SetActive (true);
			}
		}
	}

	private void openChest(GameObject btn) {
		UIManager.Instance.mMainMenuScript.mIsSlide1=false;
		UIManager.Instance.mMainMenuScript.mIsSlide2=false;
		//setvoice
		AudioController.Play("button");
		// A slot with a positive remark becomes 50 of subid 3011 if the user holds at least remark
		// of that item or the role is not locked. This is the same test as in Init, rerun before
		// every spin so the pictures and labels match current stock.
		for(int i=0;i<8;i++){
			if(mMoneyChests[i].remark>0){
				if(User.Instance.GetItemNum (wlUtil.ToInt(mMoneyChests[i].subid))>=mMoneyChests[i].remark||!User.Instance.IsLockedRole(mMoneyChests[i].subid)){
					mMoneyChests[i].subid=3011.ToString();
					mMoneyChests[i].name="钻石";
					mMoneyChests[i].num=50;
					mMoneyChests[i].remark=0;
					mRewardPictures[i].spriteName=DataManager.Instance.items.Get (mMoneyChests[i].subid).icon;
					wlUtil.SetOriginSize(mRewardPictures[i],70);
					wlUtil.Find(mFanPanel[i],"Label").GetComponent<UILabel>().text="x"+mMoneyChests[i].num.ToString();
				}
			}
		}
		// A free draw is used before cash, and mOpenChestCost is charged only when none is left.
		if (User.Instance.GetCash() >= mOpenChestCost||User.Instance.freeDrawGiftTimes > 0) {
			float [] newSet=new float[8];
			if(User.Instance.freeDrawGiftTimes > 0){
				User.Instance.freeDrawGiftTimes--;
                DCItem.buy("抽奖", "抽奖", 1, 20, "任务兑换", "抽奖");

				// For a free draw the totals are rebuilt: 3011 slots add no weight and 3010 slots
				// add one extra. For example, weights 10 and 20 with slot 1 being 3011 give totals
				// 10, 10, so slot 1's interval is empty.
				for(int i=0;i<8;i++){
					if(i==0){
						if(mMoneyChests[i].subid==3011.ToString()){
							newSet[i]=0;
						}
						else if(mMoneyChests[i].subid==3010.ToString()){
							newSet[i]=mMoneyChests[i].weight+1;
						}
						else{
							newSet[i]=mMoneyChests[i].weight;
						}
					}
					else{
						if(mMoneyChests[i].subid==3011.ToString()){
							newSet[i]=newSet[i-1];
						}
						else if(mMoneyChests[i].subid==3010.ToString()){
							newSet[i]=1+ mMoneyChests[i].weight+newSet[i-1];
						}
						else{
							newSet[i]=mMoneyChests[i].weight+newSet[i-1];
						}
					}
				}
			}
			else{
				//user data
				newSet = mWitSet;
				User.Instance.SubCash(mOpenChestCost);
                DCItem.buy("抽奖", "抽奖", 1, 20, "钻石", "抽奖");
            }

			// Random.Range on floats includes both ends. A value of at most newSet[0] picks slot
			// 0; otherwise the value picks the slot i+1 whose interval (newSet[i], newSet[i+1]]
			// contains it. For example, totals 10, 30, 35 and value 25 give slot 1.
			float boundary=UnityEngine.Random.Range(0,newSet[7]);
			//random
			if(boundary<=newSet[0]){
				chest=mMoneyChests[0];
				mArrayId=0;
			}
			else{
				for(int i=0;i<7;i++){
					if(boundary>newSet[i]&&boundary<=newSet[i+1]){
						chest=mMoneyChests[i+1];
						mArrayId=i+1;
						break;
					}
				}
			}
			UIManager.Instance.mShieldButton.SetActive(true);
			mIsGoing = true;
			mLastRotateTime=System.DateTime.Now;
			mFrameNum=100;
			mConstFrameNumForShit=5;
			mFrameNumForShit=mConstFrameNumForShit;

			for (int i = 0; i < 18; ++i) {
				mRunLamps[i].SetActive(false);
			}
			mLampIndex = 0;
			//3 lights
			mRunLamps [0].SetActive(true);
			mRunLamps [1].SetActive(true);
			mRunLamps [2].SetActive(true);
			mLastShine = System.DateTime.Now;


			//转盘转动时起播放转盘音效
			AudioController.Play("zhuan_pan");
			// The turn is 2520 degrees plus the current z angle, minus 45 degrees per slot index.
			// The wheel therefore stops at a z angle of 45 times mArrayId (mod 360), whatever its
			// start.
			mRotateSize=2520+mRotatePanel.transform.localRotation.eulerAngles.z-mArrayId*0.125f*360f;
			// Deceleration 2*size/36 with start speed size/3 (36 is mRotateTime squared) reaches
			// zero after exactly mRotateTime seconds, having covered size degrees. For example, a
			// size of 2520 starts at 840 deg/s and loses 140 deg/s each second.
			mRotateAcc=-2f*mRotateSize/36f;
			mRotateRate=-1f*mRotateAcc*mRotateTime;
		}
		else
		{
			//buy diamond
			UIManager.Instance.ChargeMoney(CommonType.PayType.DIAMOND60, buyFind, 5, null);
		}
	}
	
	/// <summary>
	/// On a successful purchase, the cash amount for this pay id is added and openChest runs again.
	/// On failure, the find-precious tip object is hidden.
	/// </summary>
	private void buyFind(bool result, CommonType.PayType iap_id, object param1, object param2) {
		UIManager.Instance.HideLoading();
		if (result){
			User.Instance.AddCash(DataManager.Instance.pay.Get(((int) iap_id).ToString()).num);
			openChest(null);
            DCItem.buy("抽奖", "抽奖", 1, 1, "RMB", "抽奖");
        }
		else{
			UIManager.Instance.mFindPreciousScript.mTipsForFind.gameObject.SetActive(false);
		}
	}

	void Update() {
		if (mIsGoing) {
			//change shit
			mFrameNumForShit--;
			// The pointer advances through mRunShit only while rotation remains, and after the
			// eighth entry it restarts at runShit1.
			if(mFrameNumForShit<0&&mRotateSize>0.0001f){
				if(mRunShitIndex>=7){
					mShitSpade.spriteName="runShit1";
					mRunShitIndex=0;
					mConstFrameNumForShit+=2;
				}
				else{
					mShitSpade.spriteName=mRunShit[++mRunShitIndex];
				}
				mFrameNumForShit=mConstFrameNumForShit;
			}
			RunLampUpdate();
			if(mRotateSize<=0.0001f){
				// Once the rotation is used up, the prize is handed out after at least 500 ms on
				// this time span since the last rotation step.
				if((System.DateTime.Now-mLastRotateTime).Milliseconds>=500){
					RotateOver();
				}
			}
			else{
				mRotateTimeSpan=System.DateTime.Now-mLastRotateTime;
				// The wheel turns by elapsed seconds times rate, the remaining size drops by the
				// same amount, and the rate falls by elapsed seconds times the negative
				// acceleration.
				mRotateSize-=mRotateTimeSpan.Milliseconds/1000f*mRotateRate;
				mRotatePanel.transform.Rotate(new Vector3(0,0,-1),mRotateTimeSpan.Milliseconds/1000f*mRotateRate);
				mRotateRate+=mRotateTimeSpan.Milliseconds/1000f*mRotateAcc;
				mLastRotateTime=System.DateTime.Now;
			}
		}
		mTimeSpanOfLamp = System.DateTime.Now - mLastLampShine;
		// While idle, every lamp flips every 100 ms, so the alternating pattern blinks.
		if (!mIsGoing) {
			if(mTimeSpanOfLamp.Milliseconds>=100){
				mLastLampShine=System.DateTime.Now;
				for(int i=0;i<18;i++){
					if(i%2==0){
						if(mRunLamps [i].activeSelf){
							mRunLamps[i].SetActive(false);
						}
						else{
							mRunLamps[i].SetActive(true);
						}
					}
					else{
						if(mRunLamps [i].activeSelf){
							mRunLamps[i].SetActive(false);
						}
						else{
							mRunLamps[i].SetActive(true);
						}
					}
				}
			}
		}
	
	}

	public void ChangeOpenButton() {
		
		
		//look for the openbutton
		if (User.Instance.freeDrawGiftTimes > 0) {
			wlUtil.Find(mOpenBtn, "free").SetActive(true);
			wlUtil.Find(mOpenBtn, "Label").SetActive(false);
			wlUtil.Find(mOpenBtn,"Sprite").SetActive(false);
		}
		else {
			wlUtil.Find(mOpenBtn, "free").SetActive(false);
			wlUtil.Find(mOpenBtn, "Label").SetActive(true);
			wlUtil.Find(mOpenBtn,"Sprite").SetActive(true);
		}

		
	}

	public void initOpenChest() {
		ChangeOpenButton();

		Debug.Log(Resources.Load("other/RouletteAtlas"));
		// This needs the nodes found by Init, and OnHide removes the atlas assigned here again.
		UIAtlas at=(Resources.Load("other/RouletteAtlas")as GameObject).GetComponent<UIAtlas>();

		mLeftHalfPan.GetComponent<UISprite> ().atlas =  at;
		mRightHalfPan.GetComponent<UISprite> ().atlas =  at;

		mOpenBtn.GetComponent<UISprite> ().atlas =  at;
		mShitSpade.atlas =  at;

		mCloseBtn.GetComponent<UISprite> ().atlas =  at;
		for(int i=1;i<=18;i++){
			mRunLamps[i-1].GetComponent<UISprite>().atlas = at;
			mRunLamps[i-1].SetActive(i % 2 == 0 ? false : true);
		}

		for(int i=1;i<=8;i++){
			mFanPanel[i-1].GetComponent<UISprite> ().atlas =  at;
		}
		mTitleBar.GetComponent<UISprite> ().atlas =  at;

		mLastLampShine = System.DateTime.Now;
	}
	
	//关闭抽奖界面
	private void closeChestScene(GameObject btn) {
		AudioController.Play("button");	
		iTween.ScaleTo(mSubBg, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeInBack, "time", 0.2f,
			"oncomplete", "OnHide", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// iTween calls this when the close scale-down completes. It restores scale so the next show
	/// starts at full size, and re-enables the main menu's sliding.
	/// </summary>
	private void OnHide() {
		gameObject.SetActive(false);
		DCEvent.onEvent("关闭抽奖界面");
		UIManager.Instance.mMainMenuScript.mIsSlide1=true;
		UIManager.Instance.mMainMenuScript.mIsSlide2=true;
		//reset scale

		mSubBg.transform.localScale = Vector3.one;
		mLeftHalfPan.GetComponent<UISprite> ().atlas = null;
		mRightHalfPan.GetComponent<UISprite> ().atlas = null;
		mOpenBtn.GetComponent<UISprite> ().atlas = null;
		mShitSpade.atlas  = null;

		for(int i=1;i<=18;i++){
			mRunLamps[i-1].GetComponent<UISprite>().atlas = null;
		}

		for(int i=1;i<=8;i++){
			mFanPanel[i-1].GetComponent<UISprite> ().atlas =  null;
		}
		mTitleBar.GetComponent<UISprite> ().atlas =  null;
	}

	public void Init() {
		mRunShitIndex = 0;
		mFrameNum=100;
		mConstFrameNumForShit=5;
		mFrameNumForShit=mConstFrameNumForShit;

		mRunShit=new string[]{"runShit1","runShit2","runShit3","runShit4","runShit5","runShit4","runShit3","runShit2"};
		mIsGoing = false;
		mRotateSize = 0;

		mMoneyChests = new System.Collections.Generic.List<Chest> ();
		mMoneyChests.AddRange(DataManager.Instance.chestMoney.mList);
		mSubBg = wlUtil.Find(gameObject, "sub_bg");
		//set bg img
		UIManager.Instance.SetBackground(
			wlUtil.Find(gameObject,"background").GetComponent<UISprite>());
		mLeftHalfPan = wlUtil.Find(mSubBg, "bg");
		mRightHalfPan = wlUtil.Find(mLeftHalfPan, "bg2");
		mOpenBtn = wlUtil.Find(mLeftHalfPan, "go");
		mShitSpade=wlUtil.Find(mLeftHalfPan, "jiantou").GetComponent<UISprite>();
		mRotatePanel=wlUtil.Find(mLeftHalfPan, "lunpan");
		mFanPanel=new GameObject[8];
		mRewardPictures=new UISprite[8];
		mWitSet=new float[8];
		for(int i=0;i<8;i++){
			if(i==0){
				mWitSet[i]=mMoneyChests[i].weight;
			}
			else{
				mWitSet[i]=mMoneyChests[i].weight+mWitSet[i-1];
			}
			if(mMoneyChests[i].remark>0){
				if(User.Instance.GetItemNum (wlUtil.ToInt(mMoneyChests[i].subid))>=mMoneyChests[i].remark||!User.Instance.IsLockedRole(mMoneyChests[i].subid)){
					mMoneyChests[i].subid=3011.ToString();
					mMoneyChests[i].name="钻石";
					mMoneyChests[i].num=50;
					mMoneyChests[i].remark=0;
				}
			}
			mFanPanel[i]=wlUtil.Find(mRotatePanel,"Sprite"+(i+1).ToString());
			mRewardPictures[i]= wlUtil.Find(mFanPanel[i], "rewardpic").GetComponent<UISprite>();
			if(mMoneyChests[i].subid[0] =='1'){
				mRewardPictures[i].spriteName=DataManager.Instance.characters.Get (mMoneyChests[i].subid).icon;
				wlUtil.SetOriginSize(mRewardPictures[i],70);
			}
			else{
				mRewardPictures[i].spriteName=DataManager.Instance.items.Get (mMoneyChests[i].subid).icon;
				wlUtil.SetOriginSize(mRewardPictures[i],70);
			}
			wlUtil.Find(mFanPanel[i],"Label").GetComponent<UILabel>().text="x"+mMoneyChests[i].num.ToString();
		}
		//light
		mRunLamps =new GameObject[18];
		for(int i=1;i<=18;i++){
			mRunLamps[i-1]= wlUtil.Find(mLeftHalfPan,"light/light"+i.ToString());
		}

		mCloseBtn = wlUtil.Find(mSubBg, "closebtn");

		//title
		mTitleBar = wlUtil.Find(mSubBg,"tit");
		UIEventListener.Get(mOpenBtn).onClick = openChest;
		UIEventListener.Get(mCloseBtn).onClick = closeChestScene;
	}
}
