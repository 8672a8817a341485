/*
 * Drives a two-tab mail panel: a friend tab lists energy gifts to collect, and a system tab lists
 * server mails with text or rewards. Show requests mails once with GetMails. GetMails fills the
 * friend list, slides the panel in, and passes the same result to CreateSysMail to parse the
 * system mails. Table views pull each cell's contents back by index through ShowRankScroll and
 * ShowSysMailScroll. Taps on system cells are caught in Update and opened by ShowSysMailDetl,
 * whose buttons mark the mail read or claimed and then delete it. Init must run before Show,
 * because it creates the lists and finds the panels that Show uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppAdapter;
using UnityEngine;

public class MailScene : MonoBehaviour
{
	/// <summary>
	/// Set by GetMails: true when at least one friend gift matched the server time. IsHaveMail
	/// combines it with mIsHaveSystemMail.
	/// </summary>
	public bool		mIsHaveEnergyMail				{ get; set; }
	/// <summary>
	/// Set by CreateSysMail through UIManager's mail scene reference: false on a null reply,
	/// otherwise true when mailSum is above zero.
	/// </summary>
	public bool		mIsHaveSystemMail				{ get; set; }
	
	/// <summary>
	/// Handed in by GetWGTableViewTestObject. Friend list refreshes reset and rebuild this view
	/// only when it is non-null.
	/// </summary>
	public FMailTableViewTest	mFMTViewTest			{ get; set; }
	public SMailTableViewTest	mSMTViewTest			{ get; set; }

	
	// 好友邮件变量初始化
	private UISprite		mFriendBtn;
	private UISprite		mSystemBtn;
	
	private UISprite		mFredMailText;
	private UISprite		mSysMailText;
	
	private GameObject		mFriendDetail;
	private GameObject		mSystemDetail;
	private DateTime		mLastCheckTime;

	private GameObject		mMailDetl;

	/// <summary>
	/// One collectable energy gift. ReceiptEnergy sends FriendId, and ShowRankScroll displays
	/// FriendName.
	/// </summary>
	public struct FriendMailData
	{
		public string		FriendName;
		public string		FriendId;
	}
	
	private GameObject		mSysMailDetl;
	private UILabel			mSysMDetlDesc;
	private wlNumber		mSysMDetlRewd;

	private List<FriendMailData> mFriendIdList;
	/// <summary>
	/// Row of the friend gift being collected. It is -1 after Init, set by ReceiptEnergy, and read
	/// by AfterReceiptEnergy to remove that row when the reply arrives.
	/// </summary>
	private int				mFredMailIndex;

	/// <summary>
	/// Row of the selected system mail, shared by Update, DeleteThisMail, ShowSysMailDetl and the
	/// reply handlers. Every handler acts on whatever index is stored when its reply arrives.
	/// </summary>
	private int				mSysMailIndex;
	
	// 系统邮件变量初始化
	private bool			mSysMailBarClick;
	
	/// <summary>
	/// Parsed system mail. Because this is a struct, a copy taken from mSysDetails must be written
	/// back after SetMailState, or the list keeps the old state. In ShowSysMailDetl a state below 0
	/// only shows a message, 0 is unread, 1 is read, and 2 or more is claimed.
	/// </summary>
	public struct SysMailForm
	{
		public long		mailId;
		public int		mailState;
		public	int		mailType;
		public	string	title;
		public	string	theme;
		public	string	text;
		
		/// <summary>
		/// Four parallel arrays of length RewardSum, filled only for types 0, 2, 4 and 6. Element j
		/// of each array describes the same reward.
		/// </summary>
		public	int[]	rewardType;
		public	int[]	rewardNum;
		public 	int[]	intParam;
		public 	string[] strParam;
		
		/// <summary>
		/// The date's first space-separated part split on '-'. ShowSysMailScroll displays elements
		/// 1 and 2.
		/// </summary>
		public string[] ymd;
		public void SetMailState(int i)
		{
			mailState = i;
		}
	}
	
	// 创建一个列表用于保存邮件信息
	private List<SysMailForm>	mSysDetails;
	/// <summary>
	/// Time of the last system mail request from ChangeToSystem, used by its five-second throttle.
	/// </summary>
	private DateTime			mChckSysMailTm;


	// 每次创建系统邮件[信件]滑动栏之前进行操作
	void CreateSysMail(ActionResult actionResult)
	{
		
		// Clears the stored request callback before the reply is handled, as GetMails also does.
		FriendManager.Instance.AskForMailsCallBack = null;
		UIManager.Instance.HideLoading();
		
		// A null reply leaves mSysDetails and the table exactly as they were.
		if(actionResult == null)
		{
			// 服务器返回未知错误
			// 设定邮件数量为 0
			UIManager.Instance.mMailSceneScript.mIsHaveSystemMail = false;
			return ;
		}
		// The list is rebuilt on every reply, so list indices follow the order of mailId0, mailId1
		// and so on.
		mSysDetails.Clear();
		int mailSum = actionResult.Get<int>("mailSum");
		UIManager.Instance.mMailSceneScript.mIsHaveSystemMail = mailSum > 0;
		for(int i=0; i<mailSum; ++i)
		{
			SysMailForm	oneMail = new SysMailForm();
			
			// mailId mailState
			oneMail.mailId = actionResult.Get<long>("mailId"+i);
			oneMail.mailState = actionResult.Get<int>("mailState"+i);
			oneMail.mailType = actionResult.Get<int>("mailType"+i);
			
			
			oneMail.text = actionResult.Get<string>("text"+i);
			
			// 邮件初始化

			
			// type = 1 公告
			if(oneMail.mailType == 1)
			{
				oneMail.title = Localization.Get("lbl_ngui_gongg");
				oneMail.theme = Localization.Get("lbl_ngui_hyyj");
			}
			
			// type = 2 活动 || type = 4 挑战 || type = 6 系统
			else if(oneMail.mailType == 2 || oneMail.mailType == 4 || oneMail.mailType == 6)
			{
				oneMail.title = Localization.Get("lbl_ngui_jl");
				switch(oneMail.mailType)
				{
				case 2:
					oneMail.theme = Localization.Get("lbl_ngui_hd");
					break;
				case 4:
					oneMail.theme = Localization.Get("lbl_ngui_tt");
					break;
				case 6:
					oneMail.theme = Localization.Get("lbl_ngui_xt");
					break;
				}
				
				// Reward keys carry both indices, e.g. the second reward of mail 2 reads
				// rewardType2_1, rewardNum2_1, rewardIntPara2_1 and rewardStrPara2_1. A sum of 0
				// gives empty arrays, so the reward loops in ShowSysMailDetl do nothing.
				int sum = actionResult.Get<int>("RewardSum"+i);

				oneMail.rewardType = new int[sum];
				oneMail.rewardNum = new int[sum];
				oneMail.intParam = new int[sum];
				oneMail.strParam = new string[sum];
				for(int j = 0; j < sum; ++j)
				{
					oneMail.rewardType[j] = actionResult.Get<int>("rewardType"+i+"_"+j);
					oneMail.rewardNum[j] = actionResult.Get<int>("rewardNum"+i+"_"+j);
					
					oneMail.intParam[j] = actionResult.Get<int>("rewardIntPara"+i+"_"+j);
					oneMail.strParam[j] = actionResult.Get<string>("rewardStrPara"+i+"_"+j);
				}
			}
			
			// type = 0 消费 图标变钻石
			else if(oneMail.mailType == 0)
			{
				oneMail.title = Localization.Get("lbl_ngui_jl");
				oneMail.theme = "VIP";
				
				// Same reward layout as the branch above. ShowSysMailDetl shows only rewardNum[0]
				// for this type.
				int sum = actionResult.Get<int>("RewardSum"+i);

				oneMail.rewardType = new int[sum];
				oneMail.rewardNum = new int[sum];
				oneMail.intParam = new int[sum];
				oneMail.strParam = new string[sum];
				for(int j = 0; j < sum; ++j)
				{
					oneMail.rewardType[j] = actionResult.Get<int>("rewardType"+i+"_"+j);
					oneMail.rewardNum[j] = actionResult.Get<int>("rewardNum"+i+"_"+j);
					
					oneMail.intParam[j] = actionResult.Get<int>("rewardIntPara"+i+"_"+j);
					oneMail.strParam[j] = actionResult.Get<string>("rewardStrPara"+i+"_"+j);
				}
				
			}
			
			
			// client :  回复
			else if(oneMail.mailType == 5)
			{
				oneMail.title = Localization.Get("lbl_ngui_huif");
				oneMail.theme = Localization.Get("lbl_ngui_kfyj");
				
			}
			
			// Only the part before the first space is kept: a value like A-B-C hh:mm gives dmy[0]
			// = A-B-C and ymd = {A, B, C}.
			string[] dmy = actionResult.Get<string>("mailDate"+i).Split(new char[]{' '});
			string[] ymd = dmy[0].Split(new char[] { '-' });
			oneMail.ymd = ymd;
			
			mSysDetails.Add(oneMail);
		}
		
		// 更新列表滑动栏的视图
		{
			if(mSMTViewTest != null)
			{
				// Resetting before AfterStart makes the view rebuild exactly Count cells, each
				// filled through ShowSysMailScroll.
				mSMTViewTest.myScrollView.AllReset();
		    	mSMTViewTest.AfterStart(mSysDetails.Count);

				// 为0 则关闭
				mNoSysMail.SetActive(mSysDetails.Count <= 0);
			}
		}
	}
	// 读取系统邮件后删除其中之一
	void AfterDelSysMail(ActionResult actionResult)
	{
		// Reply to DeleteSysMail. On result 0 the entry at mSysMailIndex is removed, so that index
		// must still point at the deleted mail when the reply comes. A non-zero result leaves the
		// list untouched and shows no message.
		UIManager.Instance.HideLoading();
		
		if( actionResult == null)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_mwl"), null);
			return ;
		}
		
		
		int result = actionResult.Get<int>("result");
		
		if( result != 0)
		{
			// 未知，mailId错误
			return ;
		}
		
		mSysDetails.RemoveAt(mSysMailIndex);
		if(mSMTViewTest != null)
		{
			mSMTViewTest.myScrollView.AllReset();
	    	mSMTViewTest.AfterStart(mSysDetails.Count);
		}
	}
	/// <summary>
	/// Delete button handler. The SMailTestCell sits two transforms above the button, and its index
	/// picks the mail id to send. Loading stays up until AfterDelSysMail.
	/// </summary>
	void DeleteThisMail(GameObject btn)
	{
		if(btn != null)
		{
			AudioController.Play("button");
		}
		
		mSysMailIndex = btn.transform.parent.parent.gameObject.GetComponent<SMailTestCell>().GetIndex();
				
		FriendManager.Instance.DeleteSysMail(mSysDetails[mSysMailIndex].mailId, AfterDelSysMail);
		
		UIManager.Instance.ShowLoading();
	}
	
	/// <summary>
	/// Tells taps from drags on system mail cells. It works only while the system tab is showing,
	/// because mSysMailClick is true only then.
	/// </summary>
	void Update()
	{
		if(mSysMailClick == false)
		{
			return;
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 pos = Input.mousePosition;
			RaycastHit rayHit;
			
			// Only a press on a cell's collider arms a click. A press elsewhere keeps the previous
			// index but does not arm anything.
			if (UICamera.Raycast(pos, out rayHit))
			{
					SMailTestCell TestCell = rayHit.collider.transform.gameObject.GetComponent<SMailTestCell>();
					if(TestCell != null)
					{
						mSysMailIndex = TestCell.GetIndex();
						mSysMailBarClick = true;
					}
			}
			
			// Recorded on every press, even off a cell, as the reference point for the drag test.
			mFirstPosY = Input.mousePosition.y;
		}
		
		if(mSysMailBarClick)
		{
			if(Input.GetMouseButton(0))
			{
				// More than 2 pixels of vertical movement while held cancels the tap. For example,
				// pressing at y 300 and holding at y 303 gives 3, so the index becomes -1 and the
				// release opens nothing.
				if(Math.Abs(Input.mousePosition.y - mFirstPosY) > 2)
				{
					mSysMailIndex = -1;
				}
			}
		}
		
		if(mSysMailBarClick)
		{
			if(Input.GetMouseButtonUp(0))
			{
				if(mSysMailIndex >= 0)
				{
					// show
					ShowSysMailDetl();
				}
				// Cleared on every release, so the next press starts fresh.
				mSysMailBarClick = false;
			}
		}
		
	}
	
	/// <summary>
	/// Opens the mail at mSysMailIndex according to its type and state. The path taken decides
	/// which callback later claims or deletes the mail.
	/// </summary>
	private void ShowSysMailDetl()
	{
		// A negative state shows a message and opens nothing.
		if(mSysDetails[mSysMailIndex].mailState < 0)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_zfyjyj"), null);
			return ;
		}

		// First opening of an unread mail: the server is told state 1, and the struct copy is
		// written back so the list holds 1 as well.
		if(mSysDetails[mSysMailIndex].mailState < 1)
		{
			ActionParam param = new ActionParam();
			param["MailId"] = mSysDetails[mSysMailIndex].mailId;
			param["MailState"] = 1;
			Net.Instance.Send(20022, null, param, true);
			
			MailScene.SysMailForm	chSMail = mSysDetails[mSysMailIndex];
			chSMail.SetMailState(1);
			mSysDetails[mSysMailIndex] = chSMail;
		}
		
		// Types 1 and 5 are text only. OnClose runs when this popup closes.
		if(mSysDetails[mSysMailIndex].mailType == 1 || mSysDetails[mSysMailIndex].mailType == 5)
		{
			// 显示文本邮件
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, 
				mSysDetails[mSysMailIndex].text, OnClose);		
		}
		else if(mSysDetails[mSysMailIndex].mailType == 0)
		{
			// 消费邮件
			mSysMDetlDesc.text = (mSysDetails[mSysMailIndex].text);
			mSysMDetlRewd.num= (mSysDetails[mSysMailIndex].rewardNum[0]);
			// Unclaimed (state below 2): the button claims through ReceiptDiamond. Claimed: the
			// button closes through CloseReceiptDiamScene. Closing and a successful claim both end
			// in AfterCloseReceiptDiamScene, which deletes the mail.
			if(mSysDetails[mSysMailIndex].mailState < 2)
			{
				// 设计变为领取...
				wlUtil.Find(mSysMailDetl, "btn/Label").GetComponent<UILabel>().text = (Localization.Get("lbl_ngui_lq"));
				UIEventListener.Get(mSysMailBtn).onClick = ReceiptDiamond;
			}
			else
			{
				// 显示为关闭
				wlUtil.Find(mSysMailDetl, "btn/Label").GetComponent<UILabel>().text = (Localization.Get("lbl_ngui_gb"));
				UIEventListener.Get(mSysMailBtn).onClick = CloseReceiptDiamScene;
			}
			
			// The list panel stays hidden while the detail is up. AfterCloseReceiptDiamScene and
			// CloseDiamDetlKeepMail show it again.
			mMailDetl.SetActive(false);
			mSysMailDetl.SetActive(true);
		}
		else if(mSysDetails[mSysMailIndex].mailType == 2 ||
				mSysDetails[mSysMailIndex].mailType == 4 ||
				mSysDetails[mSysMailIndex].mailType == 6 )
		{
			// 此三类邮件直接收取
			if(mSysDetails[mSysMailIndex].mailState < 2)
			{
			// One AddReward call per element of the parallel arrays, passing type, intParam and
			// amount at the same index.
			for(int i = 0; i < mSysDetails[mSysMailIndex].rewardNum.Length; ++i)
			{
				UIManager.Instance.mTaskOpCheSceneScript.AddReward(CommonType.TitleType.RECIEVE,
					mSysDetails[mSysMailIndex].text,
					mSysDetails[mSysMailIndex].rewardType[i],
					mSysDetails[mSysMailIndex].intParam[i],
					mSysDetails[mSysMailIndex].rewardNum[i]
					);
				
			}

			UIManager.Instance.ShowPopBox(CloseReceiptCampScene); // 其中有Update到服务器的语句
			}
			else
			{
				// 邮件已领取,直接弹出[邮件信息]
				for(int i = 0; i < mSysDetails[mSysMailIndex].rewardNum.Length; ++i)
				{
					// Already claimed: rewards are only listed, with icon and name looked up in
					// the item table by intParam and the amount shown as text.
					UIManager.MExchange	oneEchg = new UIManager.MExchange();
					oneEchg.mHead = CommonType.TitleType.RECIEVE;
					oneEchg.mNeck = string.Empty;
					
					oneEchg.mBody = DataManager.Instance.items.Get(mSysDetails[mSysMailIndex].intParam[i]).icon;
					oneEchg.mLeftFt = DataManager.Instance.items.Get(mSysDetails[mSysMailIndex].intParam[i]).name;
					oneEchg.mRigtFt = mSysDetails[mSysMailIndex].rewardNum[i].ToString();
					
					UIManager.Instance.mTaskOpCheSceneScript.AddShowList(oneEchg);
					
				}
				
				// This popup also closes through CloseReceiptCampScene, so viewing an already
				// claimed reward mail deletes it as well.
				UIManager.Instance.ShowPopBox(CloseReceiptCampScene);
			}
		}

		return ;
	}
	/// <summary>
	/// Restores the main menu's first slide flag from the value the popup saved, then shows the
	/// list panel again.
	/// </summary>
	public void OnClose()
	{
		UIManager.Instance.mMainMenuScript.mIsSlide1 = UIManager.Instance.mOpenFailSceneScript.getSaveIsSlide1();
			mMailDetl.SetActive(true);
	}
	
	private UITexture		mBg;
	/// <summary>
	/// Set true by ChangeToSystem and false by ChangeToFriend and CloseTheScene. Update ignores
	/// input while it is false.
	/// </summary>
	private bool mSysMailClick;
	/// <summary>
	/// Pointer y in screen pixels at the last press, used by the drag test in Update.
	/// </summary>
	private float mFirstPosY;

	private GameObject		mSysMailBtn;
	
	private GameObject		mNewMailScene;
	private UIInput			mNewMailContent;
	private UIInput			mNewMailRewType;
	private UIInput			mNewMailRewSubType;
	private UIInput			mNewMailRewNum;
	private UIInput			mNewMailFredId;
	
	private GameObject		mNoFredMail;
	private GameObject		mNoSysMail;
	
	/// <summary>
	/// Sets both selection indices to -1, creates both lists, finds panels by child name, and wires
	/// the tab and close buttons.
	/// </summary>
	public void Init()
	{
		// 设置背景
		mFredMailIndex = -1;
		mSysMailIndex = -1;
		
		mIsHaveEnergyMail = false;
		mIsHaveSystemMail = false;
		
		
		mSysMailBarClick = false;
		
		
		mBg = wlUtil.Find(gameObject, "background").GetComponent<UITexture>();
		// The background is sized to the screen and starts hidden. GetMails shows it when the
		// panel slides in, and CloseScene hides it.
		mBg.mainTexture = Resources.Load("ui/mainmenubg2") as Texture;
		mBg.SetDimensions(UIManager.Instance.ScreenWidth, UIManager.Instance.ScreenHeight);
		mBg.gameObject.SetActive(false);
		
		// 初始化好友列表
		mFriendIdList = new List<FriendMailData>();


		
		mSysDetails = new List<SysMailForm>();

		mSysMailClick = false;
		
		mMailDetl = wlUtil.Find(gameObject, "sub_bg");
		mSysMailDetl = wlUtil.Find(gameObject, "sysMaildetl");
		mSysMailBtn = wlUtil.Find(mSysMailDetl, "btn");
		mSysMDetlDesc = wlUtil.Find(mSysMailDetl, "desc").GetComponent<UILabel>();
		wlUtil.Find(mSysMailDetl, "reward").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_zhuti");
		wlUtil.Find(mSysMailDetl, "theme").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jl");
		mSysMDetlRewd = wlNumber.CreateFromUISprite(wlUtil.Find(mSysMailDetl, "num").GetComponent<UISprite>());
		
		// 左按钮 = 好友信件 右按钮 = 系统信件
		mFriendBtn = wlUtil.Find(mMailDetl, "leftbtnon").GetComponent<UISprite>();
		mSystemBtn = wlUtil.Find(mMailDetl, "rightbtnoff").GetComponent<UISprite>();
				
		mFredMailText = wlUtil.Find(mFriendBtn.gameObject, "lb002").GetComponent<UISprite>();
		mSysMailText = wlUtil.Find(mSystemBtn.gameObject, "lb002").GetComponent<UISprite>();
		
		mFriendDetail = wlUtil.Find(mMailDetl, "friendlogin");
		mNoFredMail = wlUtil.Find(mFriendDetail, "noMail");
		mNoFredMail.GetComponent<UILabel>().text = Localization.Get("lbl_ngui_myhyyj");
		mSystemDetail = wlUtil.Find(mMailDetl, "system_detail");
		mNoSysMail = wlUtil.Find(mSystemDetail, "noMail");
		mNoSysMail.GetComponent<UILabel>().text = Localization.Get("lbl_ngui_myxtyj");
		
		// Both empty-state labels start visible. GetMails and CreateSysMail turn them off when
		// entries arrive.
		mNoFredMail.SetActive(true);
		mNoSysMail.SetActive(true);
		

		UIEventListener.Get(mFriendBtn.gameObject).onClick = ChangeToFriend;
		UIEventListener.Get(mSystemBtn.gameObject).onClick = ChangeToSystem;
		
		UIEventListener.Get(wlUtil.Find(mMailDetl, "close_but")).onClick = CloseTheScene;
		wlUtil.Find(mMailDetl, "close_but/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gb");



		// 最后检查时间
		mLastCheckTime = DateTime.Now;
		// Because the throttle clock starts here, opening the system tab within 5 seconds of Init
		// sends no request.
		mChckSysMailTm = DateTime.Now;
		
		mNewMailScene = wlUtil.Find(gameObject, "new_mail");
		mNewMailScene.SetActive(true);
	}

	private void CreateNewMail(GameObject btn)
	{
		UIManager.Instance.mAdministrationScene.SetActive(false);
		ShowNewMail();
	}

	
	/// <summary>
	/// Friend ids shorter than 8 characters are rejected before anything is sent. Empty optional
	/// fields are sent as empty strings, and AfterSendMailByAdmin reports the outcome.
	/// </summary>
	private void SendNewMail(GameObject btn)
	{
		if(mNewMailFredId.value.Length < 8)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, 
				Localization.Get("lbl_ngui_idgsbq"),null);
			return ;
		}
		
		ActionParam	param = new ActionParam();
		param["Content"] = (mNewMailContent.value.Length > 0) ? (mNewMailContent.value) : (string.Empty);
		param["RewardType"] = (mNewMailRewType.value.Length > 0) ? (mNewMailRewType.value) : (string.Empty);
		param["RewardSubType"] = (mNewMailRewSubType.value.Length > 0) ? (mNewMailRewSubType.value) : (string.Empty);
		param["RewardNum"] = (mNewMailRewNum.value.Length > 0) ? (mNewMailRewNum.value) : (string.Empty);
		param["FriendId"] = (mNewMailFredId.value);
		
		Net.Instance.Send(20038, AfterSendMailByAdmin, param, true);
	}
	/// <summary>
	/// Shows one message for a null reply or a non-zero result and another for result 0. No panel
	/// state changes.
	/// </summary>
	private void AfterSendMailByAdmin(ActionResult actionResult)
	{
			
		if(actionResult == null)
		{
					
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, 
					Localization.Get("lbl_ngui_fsyjsb"),null);
			
			return ;
		}
		
		int result = actionResult.Get<int>("result");
		
		if(result != 0)
		{
			// 发送失敗
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, 
					Localization.Get("lbl_ngui_fsyjsb"),null);
			
			return ;
		}
		else
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO,
					Localization.Get("lbl_ngui_fsyjcg"), null);
		}	
		
	}
	

	private void CloseNewMailScene(GameObject btn)
	{
		// Moves the form up by the same 2.2 that ShowNewMail moved it down, so an open followed by
		// a close returns it to where it started.
		iTween.MoveBy(mNewMailScene, iTween.Hash("y", 2.2f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		mBg.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Turns off both main menu slides while the panel is open (CloseScene turns them back on). It
	/// then opens the friend tab without a click sound and requests mails. Loading stays up until
	/// GetMails.
	/// </summary>
	public void Show()
	{
		UIManager.Instance.mMainMenuScript.mIsSlide1 = false;
		UIManager.Instance.mMainMenuScript.mIsSlide2 = false;
		UIManager.Instance.ShowLoading();
		this.ChangeToFriend(null);
		FriendManager.Instance.AskForMails(GetMails);
	}

	public void ShowNewMail()
	{
		mBg.gameObject.SetActive(true);
		iTween.MoveBy(mNewMailScene, iTween.Hash("y", -2.2f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
	}
	private void ChangeToFriend(GameObject btn)
	{
		// A null btn means the call came from code, so no click sound plays.
		if(btn != null)
		{
			AudioController.Play("button");
		}
		mSysMailClick = false;
		
		mFriendBtn.spriteName = "shopsheet_bg1";
		mSystemBtn.spriteName = "shopsheet_bg";
		mFredMailText.spriteName = "Friend mail";
		mSysMailText.spriteName = "The mail system (2)";

		// 显示
		mFriendDetail.SetActive(true);
		mSystemDetail.SetActive(false);

	}
	
	private void ChangeToSystem(GameObject btn)
	{
		if(btn != null)
		{
			AudioController.Play("button");
		}
		mSysMailClick = true;
		
		// 强制刷新系统信件
		if((DateTime.Now - mChckSysMailTm).TotalSeconds >= 5)
		{
			mChckSysMailTm = DateTime.Now;
			UIManager.Instance.ShowLoading();
			FriendManager.Instance.AskForMails(CreateSysMail);
		}
		
		mFriendBtn.spriteName = "shopsheet_bg";
		mSystemBtn.spriteName = "shopsheet_bg1";
		mFredMailText.spriteName = "Friend mail (2)";
		mSysMailText.spriteName = "The mail system";

		// 显示
		mFriendDetail.SetActive(false);
		mSystemDetail.SetActive(true);
	}

	
	void ReceiptDiamond(GameObject btn)
	{
		UIManager.Instance.ShowLoading();
		// The request carries no parameters. AfterReceiptDiamond then marks the mail at
		// mSysMailIndex as claimed.
		Net.Instance.Send(20014,AfterReceiptDiamond,null,true);
	}
	
	void AfterReceiptDiamond(ActionResult actionResult)
	{
		UIManager.Instance.HideLoading();
		
		// On a null reply the detail closes and the mail is kept. On a non-zero result, closing
		// the message runs AfterCloseReceiptDiamScene, which deletes the mail.
		if(actionResult == null)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, 
					Localization.Get("lbl_ngui_wnhxcwt"),CloseDiamDetlKeepMail);
			return ;
		}

		int result = actionResult.Get<int>("result");
		if(result != 0)
		{
		
					UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, 
					Localization.Get("lbl_ngui_jtdzsjl"),AfterCloseReceiptDiamScene);
			return ;
		}
		
		// 钻石数量+30
		User.Instance.AddCash(30);
		
		// 邮件设置为已领取
		ActionParam param = new ActionParam();
		param["MailId"] = mSysDetails[mSysMailIndex].mailId;
		param["MailState"] = 2;
		Net.Instance.Send(20022, null, param, true);
		
		// Written back as a whole struct, as in ShowSysMailDetl.
		MailScene.SysMailForm	chSMail = mSysDetails[mSysMailIndex];
		chSMail.SetMailState(2);
		mSysDetails[mSysMailIndex] = chSMail;
		
		AfterCloseReceiptDiamScene();
	}

	void CloseReceiptDiamScene(GameObject btn)
	{
		AfterCloseReceiptDiamScene();
	}

	private void CloseDiamDetlKeepMail()
	{
		UIManager.Instance.mMainMenuScript.mIsSlide1 = UIManager.Instance.mOpenFailSceneScript.getSaveIsSlide1();
		mSysMailDetl.SetActive(false);
		mMailDetl.SetActive(true);
	}
	
	// 关闭出对系统邮件的操作
	void CloseReceiptCampScene()
	{
		// 设置为已经读取
		ActionParam param = new ActionParam();
		// Runs when the reward popup closes: marks the mail claimed on the server and locally,
		// then requests deletion. AfterDelSysMail removes the row.
		param["MailId"] = mSysDetails[mSysMailIndex].mailId;
		param["MailState"] = 2;
		Net.Instance.Send(20022, null, param, true);
		
		MailScene.SysMailForm	chSMail = mSysDetails[mSysMailIndex];
		chSMail.SetMailState(2);
		mSysDetails[mSysMailIndex] = chSMail;
		
		FriendManager.Instance.DeleteSysMail(mSysDetails[mSysMailIndex].mailId, AfterDelSysMail);
		UIManager.Instance.ShowLoading();
	}
	void AfterCloseReceiptDiamScene()
	{
		// Shared end of the diamond flow: restores the slide flag, swaps the detail panel back for
		// the list, and deletes the current mail.
		UIManager.Instance.mMainMenuScript.mIsSlide1 = UIManager.Instance.mOpenFailSceneScript.getSaveIsSlide1();
		
		mSysMailDetl.SetActive(false);
		mMailDetl.SetActive(true);
		
		FriendManager.Instance.DeleteSysMail(mSysDetails[mSysMailIndex].mailId, AfterDelSysMail);
		UIManager.Instance.ShowLoading();
	}
	
	
	void ReceiptEnergy(GameObject btn)
	{
		//按鈕 声音响应
		if(btn != null)
		{
			AudioController.Play("button");
		}
		// Collection is refused when current energy is already 5 or more.
		if(User.Instance.GetEnergy() >= 5)
		{
			
		
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, 
				Localization.Get("lbl_ngui_ndtlzm"),null);
			
			return ;
		}
		
		// As in DeleteThisMail, the cell is two transforms above the button. Its index picks the
		// friend id to send.
		mFredMailIndex = btn.transform.parent.parent.gameObject.GetComponent<FMailTestCell>().GetIndex();
		DCEvent.onEvent("收取体力" );
		
		FriendManager.Instance.ReceiptEnergy(mFriendIdList[mFredMailIndex].FriendId, AfterReceiptEnergy);
		UIManager.Instance.ShowLoading();
	}

	void AfterReceiptEnergy(ActionResult actionResult)
	{
		UIManager.Instance.HideLoading();
		
		// 网络错误 请重试
		if(actionResult == null)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, 
				Localization.Get("lbl_ngui_wnhxcwt"),null);

			DCEvent.onEvent("收取体力失败" );
			
			return ;
		}
		
		// This event fires for any non-null reply, before result is checked.
		DCEvent.onEvent("收取体力成功" );
		
		int result = actionResult.Get<int>("result");
		
		// Only result 0 grants energy locally and drops the row, after which the table is rebuilt
		// from the shorter list.
		if(result == 0)		 // 0 success
		{
			User.Instance.IncreaseEnergy();
			
			mFriendIdList.RemoveAt(mFredMailIndex);
			if(mFMTViewTest != null)
			{
				mFMTViewTest.myScrollView.AllReset();
		    	mFMTViewTest.AfterStart(mFriendIdList.Count);
			}
		}
		else
		{
			Debug.LogError("服务器未知错误！");
		}
		
	}

	
	/// <summary>
	/// Handles the reply requested by Show. It builds the friend gifts here, then passes the same
	/// result to CreateSysMail, which also receives a null reply and clears the system flag.
	/// </summary>
	void GetMails(ActionResult actionResult)
	{
		FriendManager.Instance.AskForMailsCallBack = null;
		
		if(actionResult == null)
		{
			mIsHaveEnergyMail = false;
			Debug.LogError("show mail nothing");
		}
		else
		{
			mFriendIdList.Clear();
			string serverTime = actionResult.Get<string>("ServerTime");
			int friendSum = actionResult.Get<int>("FriendSum");
			
			Debug.Log("********current friends**********");
			int j = 0;
			for(int i=0;i<friendSum;++i)
			{
				string EnergyGiveTime = actionResult.Get<string>("EnergyGiveTime"+i);
				int EnergyGift = actionResult.Get<int>("EnergyGift"+i);
				// A friend counts only when its EnergyGiveTime string is exactly equal to
				// ServerTime and its EnergyGift is above zero.
				if(string.Compare(EnergyGiveTime,serverTime) == 0 && EnergyGift > 0)
				{
					FriendMailData	oneData = new FriendMailData();
					oneData.FriendName = actionResult.Get<string>("FriendName"+i);
					oneData.FriendId = actionResult.Get<string>("FriendId"+i);
					mFriendIdList.Add(oneData);
					++j;
				}
			}
			
			mIsHaveEnergyMail = mFriendIdList.Count > 0;
			
			if(mFMTViewTest != null)
			{
				mFMTViewTest.myScrollView.AllReset();
		    	mFMTViewTest.AfterStart(mFriendIdList.Count);
			}
		}
		
		
		// Also runs for a null reply, showing the empty label because the flag was just cleared.
		mNoFredMail.SetActive(!mIsHaveEnergyMail);
		
		// 显示动画
		mBg.gameObject.SetActive(true);
		// Slides the list panel down by 2.2. CloseTheScene slides it back up.
		iTween.MoveBy(mMailDetl, iTween.Hash("y", -2.2f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		
		UIManager.Instance.HideLoading();
		
		CreateSysMail(actionResult);
	}
	
	
	public bool IsHaveMail()
	{
		// True when either tab has at least one entry.
		return mIsHaveEnergyMail || mIsHaveSystemMail;
	}
	
	private void CloseTheScene(GameObject btn)
	{
		if(btn != null)
		{
			AudioController.Play("button");
		}
		
		// 滑动解锁 退出本界面回到主控制界面
		mSysMailClick = false;
		
		// When the slide-out finishes, iTween calls CloseScene by name on this object.
		iTween.MoveBy(mMailDetl, iTween.Hash("y", 2.2f, 
			"time", 0.3f, 
			"easetype", iTween.EaseType.easeInBack,
			"oncomplete", "CloseScene",
			"oncompletetarget", this.gameObject));
	}
	

	private void CloseScene()
	{
		UIManager.Instance.mMainMenuScript.mIsSlide1 = true;
		UIManager.Instance.mMainMenuScript.mIsSlide2 = true;
		mBg.gameObject.SetActive(false);
		// Puts the panel back at a fixed local position, so the next slide-in starts from the same
		// place however the tween ended.
		mMailDetl.transform.localPosition = new Vector3(0f, 145.9f, 0f);
	}

	// tableView 代为 new
	private void GetWGTableViewTestObject(FMailTableViewTest obj)
	{
		// Until this is called, friend list refreshes skip the table view.
		mFMTViewTest =  obj;
	}
	private void GetSMTableViewTestObject(SMailTableViewTest obj)
	{
		mSMTViewTest =  obj;
	}
	

	
	// tableView 代为显示
	private void ShowRankScroll(ArrayList paras)
	{
		// paras[0] is the row index and paras[1] is the cell to fill. The cell gets the friend's
		// name and uses ReceiptEnergy as its button handler.
		int index = (int)paras[0];
		
		string[] names = new string[1];
		names[0] = mFriendIdList[index].FriendName;
		
		FMailTestCell	show = ((FMailTestCell)paras[1]);
		
		show.Init(names, ReceiptEnergy);
	}
	
	// tableView 代为显示
	private void ShowSysMailScroll(ArrayList paras)
	{
		// The cell gets title, theme and the second and third date parts; for example, ymd {A, B,
		// C} shows B and C. DeleteThisMail handles the cell's button.
		int index = (int)paras[0];
		
		string[] strs = new string[5];
		strs[0] = mSysDetails[index].title;
		strs[1] = mSysDetails[index].theme;
		
		strs[2] = mSysDetails[index].ymd[1];
		strs[3] = mSysDetails[index].ymd[2];
		
		SMailTestCell	show = ((SMailTestCell)paras[1]);
		
		show.Init(strs, DeleteThisMail);
	}
}
