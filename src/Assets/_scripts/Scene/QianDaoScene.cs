/*
 * Runs a daily sign-in panel with a seven-day reward track and a three-slot VIP track. Init must
 * run first: it caches the UI objects, copies the reward tables into the QianBar arrays and wires
 * the main-menu label and the close button. Opening goes showInMain, then server request 20002,
 * then initDownload, then initDBQianState, which stores date, VIP level and streak on User. It
 * then either shows the main scene, when today is already signed, or repaints both tracks and
 * animates the panel open. When today is unsigned the close button is rebound to QianDao;
 * AfterQianDao pays the rewards, queues popups and closes through closeQianDao, with SameDate
 * choosing the signed or unsigned path throughout.
 */
using System.Collections.Generic;
using UnityEngine;

public class QianDaoScene : MonoBehaviour
{
	//the object is found in this script
	public GameObject mQianDao
	{
		set;
		get;
	}

	public GameObject mCloseBtn
	{
		set;
		get;
	}

	public GameObject mQianInMain//main Scene main Menu sign_label
	{
		set;
		get;
	}

	public GameObject mIQ
	{
		set;
		get;
	}

	public GameObject mVIP
	{
		set;
		get;
	}

	/// <summary>
	/// One slot on a track: its UI root, its "right" tick object, and the reward amount and type
	/// copied from the tables. Because this is a struct held in arrays, the code writes through
	/// mQianBars[i] directly; writing to a local copy would not change the array.
	/// </summary>
	public struct QianBar
	{
		public GameObject mQianItem;
		public GameObject mFinished;

		public int mRewdNum;
		public CommonType.QianRewdType mRewdType;
	};

	public QianBar[] mQianBars
	{
		set;
		get;
	}

	public QianBar[] mVipQianBars
	{
		set;
		get;
	}


	//the sign-in data loaded from the game tables
	public List<DataQianDao.QianDao> mQianDaos
	{
		set;
		get;
	}

	public List<DataQianDao.VIPInQianDao> mVIPInQianDao
	{
		set;
		get;
	}

	/// <summary>
	/// Must run before any other method here. It indexes mQianDaos[0..6] and mVIPInQianDao[0..2],
	/// including rewardNum[0], so shorter tables throw an out-of-range exception.
	/// </summary>
	public void Init()
	{
        mUIMInstance = UIManager.Instance;
        mRectEffect = Resources.Load("other/qiandaoefc") as GameObject;

        // Stays false until the new-day branch of ChangeVipBarState sets it; AfterQianDao reads it
        // to decide whether VIP rewards are paid.
        mCurQianHaveVIP = false;

		mQianDaos = DataManager.Instance.dataQianDao.mQianDaos;
		mVIPInQianDao = DataManager.Instance.dataQianDao.mVIPInQianDao;

		mBackGroundBlack = wlUtil.Find(mUIMInstance.mQianDaoScene,"background").GetComponent<UITexture>();
		mBackGroundBlack.mainTexture = Resources.Load("ui/mainmenubg2") as Texture;
		mBackGroundBlack.SetDimensions(mUIMInstance.ScreenWidth,mUIMInstance.ScreenHeight);

        
		//the gameobject,we should deal with 
        mQianDao = wlUtil.Find(mUIMInstance.mQianDaoScene, "gameobject");
		mQianInMain = wlUtil.Find(mUIMInstance.mMainMenus, "menurole/Sign_label");        

		mCloseBtn = wlUtil.Find(mQianDao, "close_btn");

        wlUtil.Find(mQianDao, "close_btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gb");  
        wlUtil.Find(mQianDao, "close_btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gb");
		
		mIQ = wlUtil.Find(mQianDao,"body/IQ");

		mVIP = wlUtil.Find(mQianDao,"body/VIP");
        wlUtil.Find(mQianDao, "body/VIP/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_vipjldd");


		mQianBars = new QianBar[7];
		mVipQianBars = new QianBar[3];

		// One pass builds both tracks. Slot objects are named from the day number, so i = 0 gives
		// "day01", and the first three names are looked up again under the VIP node.
		for(int i = 0;i < 7;++i)
		{
			string strDay = string.Format("day0{0}",i + 1);

			mQianBars[i].mQianItem = wlUtil.Find(mIQ,strDay);
            mQianBars[i].mFinished = wlUtil.Find(mQianBars[i].mQianItem, "right");


			mQianBars[i].mRewdNum = mQianDaos[i].rewardNum;
			mQianBars[i].mRewdType = (CommonType.QianRewdType)mQianDaos[i].rewardType;

           

			UISprite itemSprite = wlUtil.Find(mQianBars[i].mQianItem,"item").GetComponent<UISprite>();
			if(mQianBars[i].mRewdType == CommonType.QianRewdType.Diamond)
			{
				// Diamond rewards on the third day (i == 2) get the larger "cashicon" at scale
				// 1.2, and other diamond days get "cash2icon" at 0.7. SetOriginSize runs before
				// the scale so the scale applies to the sprite's native size.
				itemSprite.spriteName = (i == 2) ? "cashicon" : "cash2icon";
				wlUtil.SetOriginSize(itemSprite);
				itemSprite.gameObject.transform.localScale = i == 2? new Vector3(1.2f, 1.2f, 1.2f) :
                    new Vector3(0.7f, 0.7f, 0.7f);
			}
			else
			{
                itemSprite.spriteName = "112";
				wlUtil.SetOriginSize(itemSprite);
                itemSprite.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}

			wlUtil.Find(mQianBars[i].mQianItem,"num").GetComponent<UILabel>().text = "x " + mQianBars[i].mRewdNum;
            wlUtil.Find(mQianBars[i].mQianItem, "day").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_day"+(i+1));

            if (i < 3)
            {
                mVipQianBars[i].mQianItem = wlUtil.Find(mVIP, strDay);
                mVipQianBars[i].mFinished = wlUtil.Find(mVipQianBars[i].mQianItem, "right");


                mVipQianBars[i].mRewdNum = mVIPInQianDao[i].rewardNum[0];
                mVipQianBars[i].mRewdType = (CommonType.QianRewdType)mVIPInQianDao[i].rewardType;



                itemSprite = wlUtil.Find(mVipQianBars[i].mQianItem, "item").GetComponent<UISprite>();
                if (mVipQianBars[i].mRewdType == CommonType.QianRewdType.Diamond)
                {
                    itemSprite.spriteName = "cash2icon";
					wlUtil.SetOriginSize(itemSprite);
					itemSprite.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                }
                else if (mVipQianBars[i].mRewdType == CommonType.QianRewdType.Chest)
                {
                    itemSprite.spriteName = "goldenchaseicon";
					wlUtil.SetOriginSize(itemSprite);
					itemSprite.gameObject.transform.localScale = Vector3.one;
                }
                else
                {
                    itemSprite.spriteName = "112";
					wlUtil.SetOriginSize(itemSprite);
					itemSprite.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                }

                wlUtil.Find(mVipQianBars[i].mQianItem, "num").GetComponent<UILabel>().text = "x " + mQianBars[i].mRewdNum;
            }
		}

		// The main-menu label opens the panel through the server round trip; the close button
		// starts as a plain close and is rebound by ChangeQianBarState.
		UIEventListener.Get(mQianInMain).onClick = showInMain;
		UIEventListener.Get(mCloseBtn).onClick = closeQianDao;
	}

	/// <summary>
	/// btn is never read, so the reward callbacks call this with null. Effect clones are found by
	/// the "(Clone)" suffix Unity adds to instantiated copies, and only the first match under each
	/// slot is destroyed. User state is then saved and the panel shrinks to zero.
	/// </summary>
	void closeQianDao(GameObject btn)
	{ 
		AudioController.Play("button");

		for (int i = 0; i < 7; ++i)
		{
			GameObject qianObj = wlUtil.Find(mQianBars[i].mQianItem,"qiandaoefc(Clone)");
			if (qianObj != null)
			{
				Destroy(qianObj);
				qianObj = null;
			}

			if (i < 3)
			{
				qianObj = wlUtil.Find(mVipQianBars[i].mQianItem,"qiandaoefc(Clone)");
				if (qianObj != null)
				{
					Destroy(qianObj);
					qianObj = null;
				}
			}
		}

        User.Instance.Save();

		// The completion target is this gameObject so that OnHide on this component receives the
		// callback once the 0.2 s shrink ends.
		iTween.ScaleTo(mQianDao, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeInBack, "time", 0.2f, "oncomplete", "OnHide", "oncompletetarget", gameObject));
        mUIMInstance.mMainMenuScript.mIsSlide1 = true;
        mUIMInstance.mMainMenuScript.mIsSlide2 = true;
		// Refreshes the main menu's alert mark so it shows only while today is still unsigned.
		mUIMInstance._IsShowTanHao(mUIMInstance.mMainMenuScript.mTanhao[2],
			mUIMInstance.mQianDaoScript.IsNotSigned());
	}

	/// <summary>
	/// Runs after the close tween. Scale is reset to one at the end because openQianScene uses
	/// ScaleFrom, which animates toward the current scale; left at zero, the next open would
	/// animate from zero to zero.
	/// </summary>
	void OnHide()
	{
		mUIMInstance.mRegisterAccount.SetActive(false);
		
		mUIMInstance.mMainMenuScript.mIsSlide1 = true;

		gameObject.SetActive(false);
		mUIMInstance.mQianDaoScene.SetActive(false);
        if (!mUIMInstance.mMainMenu.activeSelf) {
            mUIMInstance.mMainMenuScript.showMainScene();
        }
		mQianDao.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Three cases. Without VIP, the slots are dimmed, amounts show "x ??" and the stored chest and
	/// VIP-amount values are reset. With VIP and already signed today, the day's finished state is
	/// shown again. With VIP and a new day, the slots are highlighted, a chest is rolled and the
	/// rolled values are stored on User and on the VIP bars.
	/// </summary>
	public void ChangeVipBarState()
	{
		if (User.Instance.vipLevel <= 0)
		{
			//the bg should be activity
			for (int i = 0;i < 3; ++i)
			{
				TweenColor.Begin(mVipQianBars[i].mQianItem,0.1f,new Color(189.0f / 255, 176.0f / 255, 121.0f / 255));
                wlUtil.Find(mVipQianBars[i].mQianItem,"bg").SetActive(true);
				mVipQianBars[i].mFinished.SetActive(false);
				wlUtil.Find(mVipQianBars[i].mQianItem,"num").GetComponent<UILabel>().text = "x ??";
				if (i == 1)
				{
					UISprite itemSprite = wlUtil.Find(mVipQianBars[i].mQianItem,"item").GetComponent<UISprite>();
					itemSprite.spriteName = "goldenchaseicon";
					wlUtil.SetOriginSize(itemSprite);
					itemSprite.transform.localScale = Vector3.one;
				}
			}
			mCurQianHaveVIP = false;

			User.Instance.lastRandChestIcon = 3013;
			// -1 marks that no VIP reward has been granted; the signed-today branch tests
			// lastVIPDiamdNum > 0 to decide whether to show ticks and the stored amount.
			User.Instance.lastVIPDiamdNum = -1;
		}
		else
		{
			if (SameDate())
			{
				//if the item changed,we should refresh the bar color ,not the padge icon
				for (int i = 0; i < 3; ++i)
				{
					TweenColor.Begin(mVipQianBars[i].mQianItem,0.1f,new Color(189.0f / 255, 176.0f / 255, 121.0f / 255));
					wlUtil.Find(mVipQianBars[i].mQianItem,"bg").SetActive(false);


					// A positive stored amount means the VIP reward was taken today, so the ticks
					// show.
					if (User.Instance.lastVIPDiamdNum > 0)
					{
						mVipQianBars[i].mFinished.SetActive(true);
					}
					else
					{
						mVipQianBars[i].mFinished.SetActive(false);
					}

                    if (i < 2)
                    {
						wlUtil.Find(mVipQianBars[i].mQianItem, "num").GetComponent<UILabel>().text = "x " + mVIPInQianDao[i].rewardNum[0];
                    }
                    else
                    {
                        //the second time we get the reward the last value is we get last time
                        if (User.Instance.lastVIPDiamdNum > 0)
                        {
							wlUtil.Find(mVipQianBars[i].mQianItem, "num").GetComponent<UILabel>().text = "x " + User.Instance.lastVIPDiamdNum;
						}
						else
							wlUtil.Find(mVipQianBars[i].mQianItem, "num").GetComponent<UILabel>().text = "x " + mVIPInQianDao[i].rewardNum[User.Instance.vipLevel-1];
                    }


					if (i == 1)
					{
						if (User.Instance.lastVIPDiamdNum > 0)
						{
							UISprite itemSprite = wlUtil.Find(mVipQianBars[i].mQianItem, "item").GetComponent<UISprite>();
							itemSprite.spriteName = DataManager.Instance.items.Get(User.Instance.lastRandChestIcon).icon;
							wlUtil.SetOriginSize(itemSprite);
							itemSprite.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						}
						else
						{
							// The int overload of Random.Range excludes its upper bound, so this
							// picks index 0, 1 or 2 of mRandChestIcon.
							int iconIndex = mRandChestIcon[Random.Range(0, 3)];
							UISprite itemSprite = wlUtil.Find(mVipQianBars[i].mQianItem,"item").GetComponent<UISprite>();

							itemSprite.spriteName = DataManager.Instance.items.Get(iconIndex).icon;
							wlUtil.SetOriginSize(itemSprite);
							itemSprite.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < 3; ++i)
				{
					GenRectEffect(mVipQianBars[i].mQianItem.transform,false);

					mVipQianBars[i].mFinished.SetActive(false);

					TweenColor.Begin(mVipQianBars[i].mQianItem,0.1f,new Color(1,1,1));
					wlUtil.Find(mVipQianBars[i].mQianItem,"bg").SetActive(true);


                    // Slots 0 and 1 always show the first amount; slot 2 shows the amount for the
                    // user's VIP level.
                    wlUtil.Find(mVipQianBars[i].mQianItem, "num").GetComponent<UILabel>().text = "x " + mVIPInQianDao[i].rewardNum[(i < 2) ? 0 : (User.Instance.vipLevel - 1)];

					if (i == 1)
					{
						int iconIndex = mRandChestIcon[Random.Range(0, 3)];
						UISprite itemSprite = wlUtil.Find(mVipQianBars[i].mQianItem,"item").GetComponent<UISprite>();
						
						itemSprite.spriteName = DataManager.Instance.items.Get(iconIndex).icon;
						wlUtil.SetOriginSize(itemSprite);
						itemSprite.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						// Storing the roll on User lets a same-day reopen show the same chest
						// instead of rolling again.
						User.Instance.lastRandChestIcon = iconIndex;
						User.Instance.lastVIPDiamdNum = mVIPInQianDao[2].rewardNum[User.Instance.vipLevel-1];

						// The chest's item id is stored in the enum field by a cast; AfterQianDao
						// casts it back to int to look up the icon and the item count.
						mVipQianBars[1].mRewdType = (CommonType.QianRewdType)iconIndex;
						mVipQianBars[2].mRewdNum = User.Instance.lastVIPDiamdNum;

						mCurQianHaveVIP = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Attaches a looping light that runs around a slot's border once per second. The five local
	/// points close the loop because the last point equals the first: isRect gives a 140 by 175 box
	/// (y from 90 to -85), otherwise 140 by 130 (y from 65 to -65).
	/// </summary>
	public void GenRectEffect(Transform tran,bool isRect)
	{
		GameObject effectObj = Instantiate(mRectEffect,Vector3.zero,Quaternion.identity) as GameObject;
		// Assigning transform.parent keeps the world scale, so the local scale is reset afterwards
		// to match the slot.
		effectObj.transform.parent = tran;
		effectObj.transform.localScale = Vector3.one;
		Vector3[] v3s = new Vector3[5];
		v3s[0].Set(-70f, isRect ? 90f : 65f, 0f);
		v3s[1].Set(70f, isRect ? 90f : 65f, 0f);
		v3s[2].Set(70f, isRect ? -85f : -65f, 0f);
		v3s[3].Set(-70f, isRect ? -85f : -65f, 0f);
		v3s[4].Set(-70f, isRect ? 90f : 65f, 0f);
		iTween.MoveTo(effectObj, iTween.Hash("path", v3s, "time", 1f, "islocal", true, "movetopath", false, "easeType", iTween.EaseType.linear, "orienttopath", true, "looktime", 0.01f, "looptype", "loop"));
	}

	/// <summary>
	/// When signed today, qianDays % 7 maps 0 to 7, so a completed week shows all seven ticked:
	/// qianDays 7 gives 7 ticks, and 9 gives 2. When not signed, no such mapping is done, so after
	/// 7 sign-ins the track restarts: 7 % 7 = 0 highlights slot 0 as today. Slots before today are
	/// ticked and the slot at today gets the path effect; the close button becomes a sign-in
	/// button.
	/// </summary>
	public void ChangeQianBarState()
	{
		if (SameDate())
		{
			int days = User.Instance.qianDays%7;
            days = days == 0 ? 7 : days;

			for (int i = 0; i < 7; ++i)
			{
                if (days >= i + 1)
                {
					TweenColor.Begin(mQianBars[i].mQianItem,0.1f,new Color(189.0f / 255, 176.0f / 255, 121.0f / 255));
					mQianBars[i].mFinished.SetActive(true);
				}
				else
					mQianBars[i].mFinished.SetActive(false);

				wlUtil.Find(mQianBars[i].mQianItem, "bg").SetActive(false);
			}

			UILabel btnLabel = wlUtil.Find(mCloseBtn, "Label").GetComponent<UILabel>();
			btnLabel.text = Localization.Get("lbl_ngui_gb");

			UIEventListener.Get(mCloseBtn).onClick = closeQianDao;
		}
		else
		{
			int days = User.Instance.qianDays%7;
			for (int i = 0;i < 7; ++i)
			{
				if (i < days)
				{
					TweenColor.Begin(mQianBars[i].mQianItem,0.1f,new Color(189.0f / 255, 176.0f / 255, 121.0f / 255));
					wlUtil.Find(mQianBars[i].mQianItem,"bg").SetActive(false);
					mQianBars[i].mFinished.SetActive(true);
				}
				else if (i == days)
				{
					GenRectEffect(mQianBars[i].mQianItem.transform, true);

					TweenColor.Begin(mQianBars[i].mQianItem,0.1f,new Color(1,1,1));
					wlUtil.Find(mQianBars[i].mQianItem,"bg").SetActive(true);
					mQianBars[i].mFinished.SetActive(false);
				}
				else
				{
					TweenColor.Begin(mQianBars[i].mQianItem,0.1f,new Color(189.0f / 255, 176.0f / 255, 121.0f / 255));
					wlUtil.Find(mQianBars[i].mQianItem,"bg").SetActive(false);
					mQianBars[i].mFinished.SetActive(false);
				}
			}


			UILabel btnLabel = wlUtil.Find(mCloseBtn, "Label").GetComponent<UILabel>();
			btnLabel.text = Localization.Get("lbl_ngui_qiandao");

			UIEventListener.Get(mCloseBtn).onClick = QianDao;
		}
	}

    /// <summary>
    /// Sends request 20018 with the streak the user will reach, so qianDays 3 sends "4". The other
    /// three fields are sent as "1" in every call.
    /// </summary>
    public void QianDao(GameObject btn)
    {
        UIManager.Instance.ShowLoading();
        int dayCount = User.Instance.qianDays;
        ActionParam param = new ActionParam();
        param["QianDays"] = (dayCount + 1).ToString();
        param["QianDaysSate"] = "1";
        param["VipQianDays"] = "1";
        param["VipQianDaysSate"] = "1";
        Net.Instance.Send(20018, AfterQianDao, param, true);
    }

    /// <summary>
    /// A null result shows a network error whose callback closes the panel. A result other than 0
    /// only hides the loading indicator and leaves the panel open.
    /// </summary>
    public void AfterQianDao(ActionResult actionResult)
    {
        mUIMInstance.HideLoading();
        if (actionResult == null)
        {
            mUIMInstance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wngz"), AfterUpQianDaoFail);
            return;
        }

        int value = actionResult.Get<int>("result");
        if (value == 0)
        {
            // The slot is read with the count before the increment below: qianDays 9 pays slot 2,
            // then qianDays becomes 10.
            CommonType.QianRewdType qianType = mQianBars[User.Instance.qianDays % 7].mRewdType;
            int qianNum = mQianBars[User.Instance.qianDays % 7].mRewdNum;

            // Setting the last date to the server date makes SameDate true, so later repaints show
            // the signed state.
            User.Instance.lastQianDate = User.Instance.mCurDate;
            ++User.Instance.qianDays;

            UIManager.MExchange ex;
            ex = new UIManager.MExchange();
            ex.mHead = CommonType.TitleType.RECIEVE;
            ex.mNeck = string.Empty;
            ex.mBody = DataManager.Instance.items.Get((int)qianType).icon;
            ex.mLeftFt = DataManager.Instance.items.Get((int)qianType).name;

            // The "Shit" reward type is paid as coins; every other type is paid as cash.
            if (qianType == CommonType.QianRewdType.Shit)
            {
                User.Instance.AddCoin(qianNum);
            }
            else
            {
                User.Instance.AddCash(qianNum);
            }
            ex.mRigtFt = qianNum.ToString();

            // With VIP, one popup is queued per VIP slot. When a VIP slot pays the same currency
            // as the day's reward, the day's amount is folded into that popup's displayed number,
            // but only the VIP amount is added there because the day's amount was already paid
            // above.
            if (mCurQianHaveVIP)
            {
                for (int i = 0; i < 3; ++i)
                {
                    UIManager.MExchange vipEx;
                    vipEx = new UIManager.MExchange();
                    vipEx.mHead = CommonType.TitleType.RECIEVE;
                    vipEx.mNeck = string.Empty;
                    vipEx.mBody = DataManager.Instance.items.Get((int)mVipQianBars[i].mRewdType).icon;
                    vipEx.mLeftFt = DataManager.Instance.items.Get((int)mVipQianBars[i].mRewdType).name;

                    int rewdNum = mVipQianBars[i].mRewdNum;
                    if (i == 1)
                    {
						// Slot 1 holds the rolled chest, paid by raising that item's count by the
						// slot's amount.
						User.Instance.SetItemNum((int)mVipQianBars[i].mRewdType, User.Instance.GetItemNum((int)mVipQianBars[i].mRewdType) + mVipQianBars[i].mRewdNum);
                    }
                    

                    if (mVipQianBars[i].mRewdType == CommonType.QianRewdType.Shit)
                    {
                        if (qianType == CommonType.QianRewdType.Shit)
                        {
                            rewdNum += qianNum;
                        }
                        User.Instance.AddCoin(mVipQianBars[i].mRewdNum);
                    }
                    else if (mVipQianBars[i].mRewdType == CommonType.QianRewdType.Diamond)
                    {
                        if (qianType == CommonType.QianRewdType.Diamond)
                        {
                            rewdNum += qianNum;
                        }
                        User.Instance.AddCash(mVipQianBars[i].mRewdNum);
                    }

                    vipEx.mRigtFt = rewdNum.ToString();

                    mUIMInstance.mTaskOpCheSceneScript.AddShowList(vipEx);
                }
                // Cleared so that a second success before the next ChangeVipBarState does not pay
                // VIP rewards again.
                mCurQianHaveVIP = false;
            }
            else
            {
                mUIMInstance.mTaskOpCheSceneScript.AddShowList(ex);
            }

            // When the reward popups are dismissed, ShowRewardCallBack closes the panel.
            mUIMInstance.ShowPopBox(ShowRewardCallBack);
            mUIMInstance._IsShowTanHao(mUIMInstance.mMainMenuScript.mTanhao[2],
                mUIMInstance.mQianDaoScript.IsNotSigned());
        }
    }

    void ShowRewardCallBack()
    {
        closeQianDao(null);
    }

    void AfterUpQianDaoFail()
    {
        // Restores the slide flag saved by the fail screen before closing, since closeQianDao and
        // OnHide set it.
        mUIMInstance.mMainMenuScript.mIsSlide1 = mUIMInstance.mOpenFailSceneScript.getSaveIsSlide1();
        closeQianDao(null);
    }

	//should be download data from web firstly
	public void initDownload(ActionResult actionResult)
	{
        if (actionResult == null)
        {
            initDBQianState(false, null);
        }
        else
        {
            NetworkManager.UserInfo info = new NetworkManager.UserInfo();
            info.vip_level = actionResult.Get<int>("VIPlevel");
            info.cur_date = actionResult.Get<string>("ServerTime");
            info.qian_days = actionResult.Get<int>("QianDays").ToString();
            info.last_qian_date = actionResult.Get<string>("LastQianDate");
            initDBQianState(true, info);
        }
	}

	/// <summary>
	/// Stores the server state on User, then chooses what to show. A user already signed today with
	/// the main menu hidden goes straight to the main scene; otherwise both tracks are repainted
	/// and the panel opens. On failure the main scene opens if it is hidden, or else an error
	/// dialog appears.
	/// </summary>
	public void initDBQianState(bool result, NetworkManager.UserInfo info)
	{
        mUIMInstance.HideLoading();

		Debug.Log("3333");

		GameManager.Instance.mDownload = true;
		if (result)
		{
			User.Instance.mCurDate = info.cur_date;
   			User.Instance.vipLevel= info.vip_level;
   			// An empty last date is stored as "0" so that a user who has never signed compares
   			// unequal to an ordinary server date.
   			if (string.Compare(info.last_qian_date, string.Empty) == 0)
   				User.Instance.lastQianDate = "0";
   			else
   				User.Instance.lastQianDate = info.last_qian_date;
			User.Instance.qianDays = wlUtil.ToInt(info.qian_days);

			if (SameDate() && (!mUIMInstance.mMainMenu.activeSelf))
			{
                mUIMInstance.mRegisterAccount.SetActive(false);
				//if the date is same,open main scene
				mUIMInstance.mMainMenuScript.mIsSlide1 = true;
				mUIMInstance.mMainMenuScript.showMainScene();
			}
			else
			{
				ChangeVipBarState();
				ChangeQianBarState();
				//open Qian Scene
				openQianScene();
			}
		}
        else
        {
            if (!mUIMInstance.mMainMenu.activeSelf)
            {
                mUIMInstance.mRegisterAccount.SetActive(false);
                mUIMInstance.mMainMenuScript.mIsSlide1 = true;
                mUIMInstance.mMainMenuScript.showMainScene();
            }
            else
            { 
                mUIMInstance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wngz"), null);
            }
        }

	}

	/// <summary>
	/// The panel is turned off and on again after the scene root is activated, then grows from zero
	/// to its current scale over 0.3 s. The slide flags are cleared last, overriding the true set
	/// above.
	/// </summary>
	void openQianScene()
	{
        mUIMInstance.mRegisterAccount.SetActive(false);
		mUIMInstance.mMainMenuScript.mIsSlide1 = true;

		mQianDao.SetActive(false);
		mUIMInstance.mQianDaoScene.SetActive(true);
		mQianDao.SetActive(true);
		iTween.ScaleFrom(mQianDao, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
		mUIMInstance.mMainMenuScript.mIsSlide1 = false;
		mUIMInstance.mMainMenuScript.mIsSlide2 = false;
	}


	//should be download from web,we always do this
	public void initDownInfo(ActionResult actionResult)
	{
        if (actionResult == null)
        {
            initDownInfo(false, null);
        }
        else
        {
            NetworkManager.UserInfo info = new NetworkManager.UserInfo();
            info.vip_level = actionResult.Get<int>("VIPlevel");
            info.id = info.vip_level.ToString();
            info.cur_date = actionResult.Get<string>("ServerTime");
            info.qian_days = actionResult.Get<int>("QianDays").ToString();
            info.last_qian_date = actionResult.Get<string>("LastQianDate");
            initDownInfo(true, info);
        }
	}

	public void initDownInfo(bool result, NetworkManager.UserInfo info)
	{
        mUIMInstance.HideLoading();
		if (result)
		{
			User.Instance.mCurDate = info.cur_date;
			User.Instance.vipLevel= info.vip_level;
			//last qian date and the max day can get from db
			if (string.Compare(info.last_qian_date, string.Empty) == 0)
                User.Instance.lastQianDate = "0";
			else
				User.Instance.lastQianDate = info.last_qian_date;
			//qian days
			User.Instance.qianDays = wlUtil.ToInt(info.qian_days);
		}
	}

	/// <summary>
	/// Exact string equality between the server date and the last sign-in date as the server sent
	/// them; no date parsing is done.
	/// </summary>
	bool SameDate()
	{
        return (string.Compare(User.Instance.mCurDate, User.Instance.lastQianDate) == 0);
	}

	/// <summary>
	/// Records an analytics event, plays the click sound and requests 20002, whose response reaches
	/// initDownload.
	/// </summary>
	void showInMain(GameObject btn)
	{
		DCEvent.onEvent("点签到");
		AudioController.Play("button");
		
		mUIMInstance.ShowLoading();

		Net.Instance.Send(20002, initDownload, null, true);
	}

	/// <summary>
	/// Entry point for callers that already hold the 20002 response.
	/// </summary>
	public void show(ActionResult actionResult)
	{
		initDownload(actionResult);
	}

    /// <summary>
    /// The inverse of SameDate, written with CompareTo on lastQianDate, so a null lastQianDate
    /// throws a NullReferenceException here.
    /// </summary>
    public bool IsNotSigned()
    {
        if ((User.Instance.lastQianDate).CompareTo(User.Instance.mCurDate) != 0)
            return true;
        else
            return false;
    }


	private UITexture mBackGroundBlack;

	/// <summary>
	/// The path-light prefab loaded in Init and instantiated by GenRectEffect.
	/// </summary>
	private GameObject mRectEffect;

	private UIManager mUIMInstance;
	/// <summary>
	/// The three item ids the VIP chest slot picks from at random.
	/// </summary>
	int[] mRandChestIcon = new int[]{3002,3003,3005};

	bool mCurQianHaveVIP;
}
