/*
 * Holds the player's saved profile as one Unity component: energy, coins, gold, experience and
 * level, tutorial steps, stage progress, VIP and sign-in counters, plus string dictionaries for
 * roles, skills, items, tasks, trophies and charge gifts. Most scalar values are kept only in the
 * string form produced by SC with mKey, so every property read and write goes through SC, and mKey
 * must be set before the first one. Init either loads user.dat through Load and FromSaveData or
 * builds a new-player profile, then refreshes daily tasks, pays out and refills normal tasks, and
 * registers trophy trackers with TaskManager. Save only raises a flag; the CheckSave coroutine
 * writes ToSaveData to user.dat when it next polls. ToSaveData and FromSaveData must push and pop
 * fields in exactly the same order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class User : MonoBehaviour
{
	/// <summary>
	/// Number of normal task slots; it sizes mTaskNormalMem and is how many picks FillNormalTask
	/// makes each time it runs.
	/// </summary>
	public const int MAX_NORMAL_TASK_NUM = 3;//3个普通任务
	/// <summary>
	/// Number of daily tasks. RefreshDailyTask draws exactly this many, and FireTaskEvent and
	/// ToSaveData walk this many daily slots without a null check.
	/// </summary>
	public const int MAX_DAILY_TASK_NUM = 3;
	
	/// <summary>
	/// Cached singleton reference, resolved lazily by Instance.
	/// </summary>
	private static User mInstance = null;
	#region //用户下载用户数据的标记
	/// <summary>
	/// Only Load sets this to true, when user.dat holds something other than "0"; Awake resets it
	/// to false.
	/// </summary>
	public bool mIsLoadSuccess =false;
	/// <summary>
	/// Passed as the first argument to every SC call in this class. Awake copies it from the
	/// singleton when unset, and it has to be assigned before the property setters in Awake run.
	/// </summary>
	public string mKey;
	public string mCurDate;
	#endregion
	//---------------------------------------------------------------------------------------
	public bool mIsFindPrecious = false;
	/// <summary>
	/// Init copies challengeFlag into this after a successful load.
	/// </summary>
	public int mLastChallengeFlag = 0;//保存的比赛结果,做后比赛的时候不用再点击领取
	public bool mAcceptChallenge = false;
	public int mNewChallenge = 0;
	public int mSubId = 0;//是否sub_id判断下载地址
	
	#region //判断用户是否好友在线
	public int mCurFriendOnline = 0;
	#endregion
	
	/// <summary>
	/// Tutorial and teaching steps are plain ints, not SC strings, and are the first values written
	/// to the save stream.
	/// </summary>
	private int mTeachStep; // 引导
	private int mTutorial;
	private int mBossTutorial;
	private int mTaskTutorial;
	private int mTaskTeachStep;
	
	/// <summary>
	/// Highest unlocked stage and current stage; both are plain ints and Awake starts them at 1.
	/// </summary>
	private int mUnlockGameStage;
	private int mInGameStage;
	/// <summary>
	/// One entry per stage, indexed by stage number minus one in SetStagePhase and GetStagePhase.
	/// Init builds it from the stage table for a new profile; otherwise FromSaveData fills it.
	/// </summary>
	private int[] mStagePhase;
	
	private int mCapsuleNum;//用来缓存从任务那里获取的宝箱的数量
	
	/// <summary>
	/// Backing strings for the public properties below. Each one holds the SC form of its value
	/// rather than the plain value, and ToSaveData writes that form unchanged.
	/// </summary>
	private string mExp;
	private string mFlyNum;
	private string mLevel;
	private string mLastDate;
	private string mLastQianDate;
	private string mMaxScore;
	private string mLocalMaxScoreFlag;
	private string mLocalMaxScore;
	private string mLocalRoleId;
	private string mLastNetRank;
	private string mLastNetLadder;
	private string mVisualMaxScore;
	private string mChargeMoney;
	private string mChargeReward;
	private string mEnergy;
	private string mFreeDrawGiftTimes;
	private string mCoin; // 用户的金钱
	private string mChallengeSum;
	private string mChallengeScore;
	private string mChallengeFlag;
	private string mQianDays;
	private string mRegisterFlag;
	private string mVipQianDays;
	private string mQianDaysState;
	private string mVipQianDaysState;
	private string mGold;//用户的钻石
	private string mTaskSeqNum; //任务系列:1.首杀BOSS;2.达成积分;3.收集魔力;4.利用道具;5.循环副本
	private string mTaskLastFinishTime;//上一次任务的完成时间；
	private string mTaskLastRefreshTime;//上一次日常任务刷新的时间
	private string mName;
	private string mUserId;
	private string mUserPwd;
	private string mLocalActiveId;
	private string mLocalActiveType;
	private string mLocalActiveParam1;
	private string mLocalActiveParam2;
	private string mLocalActiveResult;
	private string mLocalTime;
	private string mVipLevel;//vip等级
	private string mNewVipLevel;
	private string mBuyVipDate;//购买vip的时间
	private string mGetDiamondTime;//购买免费钻石的时间
	private string mFindPreciousTimes;
	private string mCurStageNum;
	private string mIsPlayComic;//监测是否播放过动画，作为联网登陆是否下载物品使用
	private string mLastRandChestIcon;//记录上一次播放的宝箱动画的类型
	private string mLastVIPDiamdNum;//记录上一次领取的钻石数量
	private string mLastPopNewYearDt; //最近的一次出发春节礼包的日期, 日期格式: 2013-2-7
	private string mLastPopNewYearStage; //最近一次打开春节礼包的关卡序号
	private string mVIPLevelPayed; //最近删档更新后VIP级别
	private string mIsDoubleEarn;	//是否双倍奖励 （0: 否 1: 是）
	private string mShopCashSale; //钻石区是否打折 （0: 否 1: 是）
	private string mShopCoinSale; //银币区是否打折 （0: 否 1: 是）
	
	/// <summary>
	/// Keys and values in these tables are SC strings of ints written through SetDictValue or
	/// SetDictStringValue, so a lookup with a plain decimal key will not find them.
	/// </summary>
	private Dictionary<string, string> mRole;
	private Dictionary<string, string> mTaskNormal;
	private Dictionary<string, string> mTaskNormalRecord;
	private Dictionary<string, string> mTaskDaily;
	private Dictionary<string, string> mTrophy;
	private Dictionary<string, string> mSkill;
	private Dictionary<string, string> mItem;
	private Dictionary<string, string> mItemLevel;
	private Dictionary<string, string> mChestRecord;
	/// <summary>
	/// Unlike the tables above, keys here are plain ids and values are expiry time strings from
	/// wlUtil, with no SC conversion.
	/// </summary>
	private Dictionary<string, string> mTrialTime;
	/// <summary>
	/// Keys are tier indices "0" to "5"; isAlreadyReward and _CompareTanhaoDic test only whether a
	/// key is present.
	/// </summary>
	public Dictionary<string, string> mIsAlreadyReward;//用户存储领取充值礼包信息 
	/// <summary>
	/// Keys are the tier indices that isAccordRewardCondition has found claimable; the values are
	/// always empty strings.
	/// </summary>
	public Dictionary<string, string> mIsShowTanHao;//用户读取领取充值礼包对应的“！”信息
	/// <summary>
	/// Plain keys mapped to decimal price strings; UpdateDealPrice writes them and GetDealPrice
	/// reads them.
	/// </summary>
	public Dictionary<string, string> mAllDealPrice;//用户存储限时折扣限时促销 
	
	/// <summary>
	/// Live task objects. ToSaveData rebuilds the string dictionaries from these, and FromSaveData
	/// rebuilds these from the dictionaries.
	/// </summary>
	private TaskManager.PlayerTask[] mTaskDailyMem;
	private TaskManager.PlayerTask[] mTaskNormalMem;
	private TaskManager.PlayerTask[] mTrophyMem;
	/// <summary>
	/// Dirty flag: Save sets it, RealSave clears it, and CheckSave polls it once a second.
	/// </summary>
	private bool needSave;

	/// <summary>
	/// Every access converts through SC, so a compound update such as exp += v reads with SC.ToInt
	/// and writes back with SC.FromInt. Awake gives these properties their starting values.
	/// </summary>
	public int exp{
		set{mExp = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey,mExp);}
	}
	public int flynum{
		set{mFlyNum = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mFlyNum);}
	}
	public int level{
		set{mLevel = SC.FromInt(mKey, value);}
		get{return SC.ToInt(mKey, mLevel);}
	}
	public string lastDate{
		set{mLastDate = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey,mLastDate);}
	}

	public string lastQianDate{
		set{mLastQianDate = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey, mLastQianDate);}
	}
	public int maxscore{
		set{mMaxScore = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mMaxScore);}
	}
	public int localMaxScoreFlag{
		set{mLocalMaxScoreFlag = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLocalMaxScoreFlag);}
	}
	public int localMaxScore{
		set{mLocalMaxScore = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLocalMaxScore);}
	}
	public int localRoleId{
		set{mLocalRoleId = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLocalRoleId);}
	}
	public int lastNetRank{
		set{mLastNetRank = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLastNetRank);}
	}
	public int lastNetLadder{
		set{mLastNetLadder = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLastNetLadder);}
	}
	public int visualMaxScore{
		set{mVisualMaxScore = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mVisualMaxScore);}
	}
	public int chargemoney{
		set{mChargeMoney = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mChargeMoney);}
	}
	public int chargereward{
		set{mChargeReward = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mChargeReward);}
	}
	public int energy{
		set{mEnergy = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mEnergy);}
	}
	public int freeDrawGiftTimes{
		set{mFreeDrawGiftTimes = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mFreeDrawGiftTimes);}
	}
	public int coin{
		set{mCoin = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mCoin);}
	}
	public int challengeSum{
		set{mChallengeSum = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mChallengeSum);}
	}
	public int challengeScore{
		set{mChallengeScore = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mChallengeScore);}
	}
	public int challengeFlag{
		set{mChallengeFlag = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mChallengeFlag);}
	}
	public int qianDays{
		set{mQianDays = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mQianDays);}
	}
	public int registerFlag{
		set{mRegisterFlag = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mRegisterFlag);}
	}
	public int vipQianDays{
		set{mVipQianDays = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mVipQianDays);}
	}
	public int qianDaysState{
		set{mQianDaysState = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mQianDaysState);}
	}
	public int vipQianDaysState{
		set{mVipQianDaysState = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mVipQianDaysState);}
	}
	public int gold{
		set{mGold = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mGold);}
	}
	public int taskSeqNum{
		set{mTaskSeqNum = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mTaskSeqNum);}
	}
	public string taskLastFinishTime{
		set{mTaskLastFinishTime = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey,mTaskLastFinishTime);}
	}
	public string taskLastRefreshTime{
		set{mTaskLastRefreshTime = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey,mTaskLastRefreshTime);}
	}
	public string username{
		set{mName = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey,mName);}
	}
	public string userid{
		set{mUserId = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey,mUserId);}
	}
	public string userpwd{
		set{mUserPwd = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey,mUserPwd);}
	}
	public string localActiveId{
		set{mLocalActiveId = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey, mLocalActiveId);}
	}
	public int localActiveType{
		set{mLocalActiveType = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLocalActiveType);}
	}
	public int localActiveParam1{
		set{mLocalActiveParam1 = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLocalActiveParam1);}
	}
	public int localActiveParam2{
		set{mLocalActiveParam2 = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLocalActiveParam2);}
	}
	public string localActiveResult{
		set{mLocalActiveResult = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey, mLocalActiveResult);}
	}
	public string localTime{
		set{mLocalTime = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey, mLocalTime);}
	}
	public int vipLevel{
		set{mVipLevel = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mVipLevel);}
	}
	public int newVipLevel{
		set{mNewVipLevel = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mNewVipLevel);}
	}
	public string buyVipDate{
		set{mBuyVipDate = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey, mBuyVipDate);}
	}
	public string getDiamondTime{
		set{mGetDiamondTime = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey, mGetDiamondTime);}
	}
	public int findPreciousTimes{
		set{mFindPreciousTimes = SC.FromInt(mKey, value);}
		get{return SC.ToInt(mKey ,mFindPreciousTimes);}
	}
	public int curStageNum{
		set{mCurStageNum = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey ,mCurStageNum);}
	}
	public int isPlayerComic{
		set{mIsPlayComic = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey ,mIsPlayComic);}
	}
	public int lastRandChestIcon{
		set{mLastRandChestIcon = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLastRandChestIcon);}
	}
	public int lastVIPDiamdNum{
		set{mLastVIPDiamdNum = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey ,mLastVIPDiamdNum);}
	}
	public string lastPopNewYearDt{
		set{mLastPopNewYearDt = SC.FromString(mKey,value);}
		get{return SC.ToString(mKey, mLastPopNewYearDt);}
	}
	public int lastPopNewYearStage{
		set{mLastPopNewYearStage = SC.FromInt(mKey,value);}
		get{return SC.ToInt(mKey, mLastPopNewYearStage);}
	}
	public int VIPLevelPayed{
		set{mVIPLevelPayed = SC.FromInt(mKey, value);}
		get{return SC.ToInt(mKey ,mVIPLevelPayed);}
	}
	public int IsDoubleEarn{
		set{mIsDoubleEarn = SC.FromInt(mKey, value);}
		get{return SC.ToInt(mKey ,mIsDoubleEarn);}
	}
	public int shopCashSale{
		set{mShopCashSale = SC.FromInt(mKey, value);}
		get{return SC.ToInt(mKey ,mShopCashSale);}
	}
	public int shopCoinSale{
		set{mShopCoinSale = SC.FromInt(mKey, value);}
		get{return SC.ToInt(mKey ,mShopCoinSale);}
	}
	/// <summary>
	/// First looks for an existing User in the scene. If there is none, it adds one to a GameObject
	/// named GameManager, creating that object when absent. The host is marked DontDestroyOnLoad so
	/// the profile outlives scene loads.
	/// </summary>
	public static User Instance
	{
		get
		{
			if(mInstance == null)
			{
				mInstance = (User)FindObjectOfType(typeof(User));
				if(mInstance == null)
				{
					GameObject obj = GameObject.Find ("GameManager");
					if(obj == null)
						obj = new GameObject("GameManager");
					mInstance = obj.AddComponent<User>();
				}
				DontDestroyOnLoad(mInstance.gameObject);
			}
			return mInstance;
		}
	}
	
	/// <summary>
	/// Resets the profile to new-player defaults; a later Init overwrites them from user.dat when a
	/// save exists. mKey is resolved first because each property setter below passes it to SC.
	/// </summary>
	void Awake()
	{
		if (mKey == null)
		{
			mKey = Instance.mKey;
		}

		VIPLevelPayed = 0;
		isPlayerComic = 0;
		IsDoubleEarn = 0;
		shopCashSale = 0;
		shopCoinSale = 0;
		lastRandChestIcon = 3002;
		lastVIPDiamdNum = 2;
		curStageNum = 1;
		exp = 0;
		level = 1;
		lastQianDate = "0";
		lastDate = "0";
		lastPopNewYearDt = "0";
		lastPopNewYearStage = 0;
		chargemoney = 0;
		chargereward = 0;
		maxscore = 0;
		
		localMaxScoreFlag = 0;
		localMaxScore = 0;
		localRoleId = 0;
		lastNetRank = 0;
		lastNetLadder = 0;
		visualMaxScore = 0;
		coin = 0;
		freeDrawGiftTimes = 0;
		mCurFriendOnline = 0;
		
		mLastChallengeFlag = 0;
		mAcceptChallenge = false;
		
		// 记载数据完成标记
		mIsLoadSuccess = false;
		mNewChallenge = 0;
		challengeScore = 0;
		challengeSum = 0;
		challengeFlag = 0;
		gold = 0;
		
		taskSeqNum = 0;
		flynum = 0;
		
		localActiveId = "0";
		localActiveType = 0;
		localTime = "0";
		localActiveParam1 = 0;
		localActiveParam2 = 0;
		localActiveResult = "0";
		
		vipLevel = 0;
		newVipLevel = 0;
		buyVipDate = "0";
		getDiamondTime = "0";
		
		findPreciousTimes = 0;
		
		qianDays = 0;
		registerFlag = 0;
		
		vipQianDays = 0;
		qianDaysState = 0;
		vipQianDaysState = 0;
		
		mCurDate = "0";
		energy = 0;
		
		taskSeqNum = 0;
		mUnlockGameStage = 1;
		mInGameStage = 1;
		
		mCapsuleNum = 0;
		
		mIsFindPrecious = false;
		
		// Both task timestamps start at the current time. On a fresh profile daily slot 0 is still
		// empty, so RefreshDailyTask still draws tasks the first time it runs.
		taskLastRefreshTime = wlUtil.GetTimeString();
		taskLastFinishTime = wlUtil.GetTimeString();
		
		username = "0";
		
        // The device identifier is used as both user id and password for a new profile;
        // FromSaveData replaces both with the saved values.
        userid = SystemInfo.deviceUniqueIdentifier;
        userpwd = SystemInfo.deviceUniqueIdentifier;

        // The dictionaries are only allocated here. FromSaveData clears and refills these same
        // instances, so Awake must have run before any load.
        mRole = new Dictionary<string, string>();
        mTaskNormal = new Dictionary<string, string>();
        mTaskDaily = new Dictionary<string, string>();
        mTrophy = new Dictionary<string, string>();
        mSkill = new Dictionary<string, string>();
        mItem = new Dictionary<string, string>();
        mItemLevel = new Dictionary<string, string>();
        mTaskNormalRecord = new Dictionary<string, string>();
        mChestRecord = new Dictionary<string, string>();
        mTrialTime = new Dictionary<string, string>();
		mIsAlreadyReward = new Dictionary<string, string>();
		mIsShowTanHao = new Dictionary<string, string>();
		mAllDealPrice = new Dictionary<string, string>();
    }
	
	public int GetEnergy()
	{
		return energy;
	}
	
	/// <summary>
	/// Adds one energy with no upper limit, marks the stage screen as having energy, and updates
	/// and animates the main-menu counter. It returns the new value, so 2 becomes 3.
	/// </summary>
	public int IncreaseEnergy()
	{
		int ret = energy + 1;
		energy = ret;
		UIManager.Instance.mGameStageScript.mIsHaveEnergy = true;
		UIManager.Instance.mMainMenuScript.mRoleEnergy.num = GetEnergy();
		UIManager.Instance.AnimDigit(UIManager.Instance.mMainMenuScript.mRoleEnergy.gameObject);
		return ret;
	}
	
	/// <summary>
	/// Subtracts one energy with no lower bound. When the result is 4, that is, on dropping from
	/// the 5 that FillEnergy sets, it stamps the current SystemTime into localTime and hands it to
	/// the add-energy screen as mLastTime. The save is skipped while GetTutorial() returns 0.
	/// </summary>
	public void DecreaseEnergy()
	{
		energy -- ;
		if(energy <= 0)
		{
			UIManager.Instance.mGameStageScript.mIsHaveEnergy = false;
		}
		if(GetEnergy () == 4)
		{
			// The Int64 cast drops the fractional seconds before the time becomes a decimal
			// string.
			localTime = ((Int64)SystemTime.time).ToString();
			UIManager.Instance.mAddEnergyScript.mLastTime = wlUtil.ToInt(localTime);
		}
		if(GetTutorial() != 0)
		{
			Save();
		}
		UIManager.Instance.mMainMenuScript.mRoleEnergy.num = GetEnergy();
		UIManager.Instance.AnimDigit(UIManager.Instance.mMainMenuScript.mRoleEnergy.gameObject);
	}

	/// <summary>
	/// Passes the current energy as a decimal string to receiveEnergyChange on the Android activity
	/// reached through UnityPlayer.currentActivity. The using blocks dispose both JNI references.
	/// </summary>
	public void EnergyNotification() 
	{
		// This returns a reference to the java class named cls.
		Debug.Log("确实被调用了");
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			// This gets a static field contained within the class.
			using (AndroidJavaObject activity = jo.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// This calls a static method.
				activity.Call("receiveEnergyChange", energy.ToString());
			}
		}
	}
	
	/// <summary>
	/// Sets energy to exactly 5, re-enables stage entry, refreshes the counter and schedules a
	/// save.
	/// </summary>
	public void FillEnergy()
	{
		energy = 5;
		UIManager.Instance.mGameStageScript.mIsHaveEnergy = true;
		UIManager.Instance.mMainMenuScript.mRoleEnergy.num = 5;
		UIManager.Instance.AnimDigit(UIManager.Instance.mMainMenuScript.mRoleEnergy.gameObject);
		Save();
	}

	/// <summary>
	/// If the id has no entry, or its stored expiry is not later than now, the new expiry is now
	/// plus time seconds (time is parsed with wlUtil.ToInt). If the entry is still running, its
	/// expiry is passed to wlUtil.GetOffsetDayString together with the same count.
	/// </summary>
	public void AddTrialTime(string id, string time)
	{
		if(mTrialTime.ContainsKey(id) == false 
			|| wlUtil.IsTimeAbove(mTrialTime[id], wlUtil.GetTimeString()) == false)
		{
			string timedesc = wlUtil.GetOffsetSecondsString(wlUtil.ToInt(time));
			
			mTrialTime[id] = timedesc;
		}
		else
		{
			mTrialTime[id] = wlUtil.GetOffsetDayString(mTrialTime[id], wlUtil.ToInt(time));
		}
	}

	/// <summary>
	/// Returns an empty string for an unknown or expired id and removes the expired entry as it
	/// does so. Otherwise it returns wlUtil.GetTimeRest from now to the stored expiry.
	/// </summary>
	public string GetTrialTime(string id)
	{
		if(mTrialTime.ContainsKey(id) == false)
		{
			return string.Empty;
		}
		
		if( wlUtil.IsTimeAbove(mTrialTime[id], wlUtil.GetTimeString()) == false )
		{
			removeTrialTime(id);
			return string.Empty;
		}
		
		return wlUtil.GetTimeRest(wlUtil.GetTimeString(), mTrialTime[id]);
	}
	
	/// <summary>
	/// Looks up the decimal string of idx directly. Unlike GetTrialTime, a missing key throws
	/// KeyNotFoundException.
	/// </summary>
	public string GetmTrialTimeDescByIdx(int idx)
	{
		string desc = mTrialTime[idx.ToString()];
		return desc;
	}

	public void removeTrialTime(string id)
	{
		mTrialTime.Remove(id);
	}

	public string GetUserName()
	{
		return username;
	}
	
	public void SetUserName(string v)
	{
		username = v;
	}
	
	/// <summary>
	/// A role is unlocked when its stored level is above 0, or when its level is 0 and its
	/// character data has unlock_type 0. Every other case, including a negative level, counts as
	/// locked.
	/// </summary>
	public bool IsLockedRole(string roleid)
	{
		int lvl = GetRoleLevel(wlUtil.ToInt(roleid));
		
		if( lvl > 0 )
		{
			return false;
		}
		
		if( lvl == 0 )
		{
			if(DataManager.Instance.characters.Get(roleid).unlock_type == 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Run this after Awake and after DataManager has loaded its tables. On a successful load,
	/// state comes from the file and only the challenge flag and Active are synced. Without a save,
	/// a new profile gets stage phases, 5 energy, 5 challenges and empty task slots. If anything
	/// throws, Active is reset and the task arrays are emptied. In all three cases the finally
	/// block then rebuilds the task lists.
	/// </summary>
	public void Init()
	{
		try
		{
			if(Load())	// 是否加载成功
			{
				mLastChallengeFlag=challengeFlag;
				Active.Instance.mDBSynFlag = false;
				Active.Instance.ReadLocalActive();
			}
			else	// 否则
			{
				// mStagePhase[0] is set unconditionally, so at least one stage row must exist;
				// stage 1 starts at phase 1 and every other stage at 0.
				int stagecount = DataManager.Instance.gameLevel.mList.Count;

				mStagePhase = new int[stagecount];
				mStagePhase[0] = 1;
				for(int i=1;i<stagecount;++i)
				{
					mStagePhase[i] = 0;
				}

				findPreciousTimes = 0;

				energy = 5;
				localTime = ((Int64)SystemTime.time).ToString();
				
				challengeSum = 5;
				Active.Instance.mDBSynFlag = false;
				Active.Instance.Init();
	
				// An existing daily array is kept. The normal slots are always replaced with empty
				// ones, and mTrophyMem is set to null so that finally builds trophies from the
				// data table.
				if(mTaskDailyMem == null)
				{
					mTaskDailyMem = new TaskManager.PlayerTask[MAX_DAILY_TASK_NUM];
				}
		        mTaskNormalMem = new TaskManager.PlayerTask[MAX_NORMAL_TASK_NUM];
		        mTrophyMem = null;
	        }
        }
        catch (Exception e)
		{ 
			Debug.LogError(e);
			Active.Instance.mDBSynFlag = false;
			Active.Instance.Init();
			if(mTaskDailyMem == null)
			{
				mTaskDailyMem = new TaskManager.PlayerTask[MAX_DAILY_TASK_NUM];
			}
	        mTaskNormalMem = new TaskManager.PlayerTask[MAX_NORMAL_TASK_NUM];
	        mTrophyMem = null;
		}
        finally
		{
			// The order matters: daily tasks are drawn into the allocated array, RewardNormalTask
			// frees finished normal slots, and only then does FillNormalTask refill empty or
			// rewarded slots.
			RefreshDailyTask ();
			RewardNormalTask ();
			FillNormalTask ();
			// Trophies are built from the data table only when FromSaveData did not create them.
			// ClearListened runs first so that TaskManager listens to exactly this set.
			if(mTrophyMem == null)
			{
				mTrophyMem = new TaskManager.PlayerTask[DataManager.Instance.trophy.mList.Count];
				TaskManager.Instance.ClearListened();
				for (int i = 0; i < mTrophyMem.Length; ++i)
				{
					mTrophyMem[i] = TaskManager.PlayerTask.FromTask(DataManager.Instance.trophy.mList[i], CommonType.TaskType.Trophy);
					TaskManager.Instance.AddListened(mTrophyMem[i]);
				}
			}
        }
	}
	
	/// <summary>
	/// Keeps the current daily tasks unless wlUtil.GetTimeDistance from taskLastRefreshTime to now
	/// is at least 1, or slot 0 is empty. Only when the distance is at least 1 are taskSeqNum and
	/// freeDrawGiftTimes also reset to 0.
	/// </summary>
	private void RefreshDailyTask()
	{
		int timedis = wlUtil.GetTimeDistance (taskLastRefreshTime, wlUtil.GetTimeString ());
		if (timedis < 1 && mTaskDailyMem[0] != null)
			return;
		
		if (timedis >= 1)/// 2013-2-10
		{
			taskSeqNum = 0;
			freeDrawGiftTimes = 0;/// 2013-2-10
		}
		
		
		// The refresh time is stamped with wlUtil.GetOffsetDayString(0) rather than with
		// GetTimeString.
		taskLastRefreshTime = wlUtil.GetOffsetDayString (0);
		
		if(mTaskDailyMem == null)
		{
			mTaskDailyMem = new TaskManager.PlayerTask[MAX_DAILY_TASK_NUM];
		}
		
		// Each RandomTask call receives the ids and difficulties of the slots drawn so far in this
		// pass; entries not yet filled stay "0" and 0.
		string[] exclude = new string[]{"0","0","0"};
		int[] diffs = new int[MAX_DAILY_TASK_NUM];
		for (int i = 0; i < MAX_DAILY_TASK_NUM; ++i)
		{
			mTaskDailyMem[i] = TaskManager.PlayerTask.FromTask(DataManager.Instance.dailyTasks.RandomTask(exclude, diffs), CommonType.TaskType.Daily);
			exclude[i] = mTaskDailyMem[i].id.ToString();
			diffs[i] = mTaskDailyMem[i].GetDifficulty();
		}
	}
	
	/// <summary>
	/// Pays out each finished normal task and nulls its slot so that FillNormalTask can place a new
	/// task there.
	/// </summary>
	public void RewardNormalTask()
	{
		for (int i = 0; i < mTaskNormalMem.Length; ++i)
		{
			if (mTaskNormalMem[i] != null && mTaskNormalMem[i].state == CommonType.TaskState.Finished)
			{
				mTaskNormalMem[i].Reward();
				mTaskNormalMem[i] = null;
			}
		}
	}
	
	/// <summary>
	/// Compares by numeric id against the occupied normal slots; the Task id string is parsed with
	/// wlUtil.ToInt.
	/// </summary>
	private bool HasTask(Task t)
	{
		int tid = wlUtil.ToInt(t.id);
		for (int i = 0; i < mTaskNormalMem.Length; ++i)
		{
			if (mTaskNormalMem[i] != null && mTaskNormalMem[i].id == tid)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// mTaskNormalRecord maps a task id to how many times it has been handed out, with both stored
	/// as SC strings, so keys and values are converted back with SC.ToInt. This adds every task
	/// whose count is at most curlevel and that is not already in a slot. It then recurses at
	/// curlevel+1 while fewer than maxnum tasks are gathered and either some task has a higher
	/// count or this pass added something.
	/// </summary>
	private void GetLevelTask(int maxnum, int curlevel, List<Task> tasks)
	{
		int count = tasks.Count;
		bool higher = false;
		foreach (string k in mTaskNormalRecord.Keys)
		{
			if (SC.ToInt(mKey, mTaskNormalRecord[k]) > curlevel)
				higher = true;
			if (SC.ToInt(mKey, mTaskNormalRecord[k]) <= curlevel)
			{
				Task t = DataManager.Instance.normalTasks.Get(SC.ToInt(mKey, k).ToString());
				if (HasTask(t))
					continue;
				
				tasks.Add(DataManager.Instance.normalTasks.Get(SC.ToInt(mKey, k).ToString()));
			}
		}
		if (tasks.Count < maxnum && (higher || tasks.Count > count))
			GetLevelTask(maxnum, curlevel+1, tasks);
	}
	
	/// <summary>
	/// Gathers the least-handed-out tasks, keeps the lowest reward groups, then places random picks
	/// into free slots and increments each placed task's record count. It returns at once when the
	/// normal task table is empty.
	/// </summary>
	public void FillNormalTask()
	{
		if (DataManager.Instance.normalTasks.mList.Count == 0)
		{
			return;
		}
		int mintimes=int.MaxValue;
		int temptimes=0;
		List<Task> alltasks = new List<Task>();
		// While some task has never been recorded, candidates start at count 0, because
		// GetTaskNormalRecord returns 0 for unrecorded ids. GetLevelTask tops them up from count 1
		// upward if fewer than three are found.
		if (mTaskNormalRecord.Count < DataManager.Instance.normalTasks.mList.Count)
		{
			// if not all task recorded, get the unrecorded lower level tasks firstly
			mintimes = 0;
			for (int i=0,size=DataManager.Instance.normalTasks.mList.Count; i<size; ++i)
			{
				Task dt = DataManager.Instance.normalTasks.mList[i];
				if (HasTask(dt))
					continue;
				
				if (GetTaskNormalRecord(wlUtil.ToInt(dt.id)) <= mintimes)
				{
					alltasks.Add(dt);
				}
			}

			if (alltasks.Count < MAX_NORMAL_TASK_NUM)
				GetLevelTask(MAX_NORMAL_TASK_NUM, mintimes+1, alltasks);
		}
		else
		{
			//get the times of the minimum level in the dictionary
			foreach (string k in mTaskNormalRecord.Keys)
			{
				temptimes = SC.ToInt(mKey, mTaskNormalRecord[k]);
				if (temptimes < mintimes)
				{
					mintimes = temptimes;
				}
			}
			//then get the task which level not greater than the minimum level
			GetLevelTask(MAX_NORMAL_TASK_NUM, mintimes, alltasks);
		}
		
		List<Task> finalTasks = new List<Task>();
		
		//任务排序
		alltasks.Sort();
		// After sorting, a task whose reward_param[0] equals the current group's value is always
		// kept, and a new value is started only while fewer than three tasks are kept. Example:
		// rewards 10,10,10,10,20 keep all four 10s and stop at 20; rewards 10,20,30,40 keep 10, 20
		// and 30.
		int temp = alltasks[0].reward_param[0];
		for(int i=0; i<alltasks.Count; ++i)
		{
			if(alltasks[i].reward_param[0] == temp)
			{
				finalTasks.Add(alltasks[i]);
				continue;
			}
			if(finalTasks.Count >= MAX_NORMAL_TASK_NUM)
			{
				break;
			}
			
			temp = alltasks[i].reward_param[0];
			finalTasks.Add(alltasks[i]);
		}
		
		// For each of the three picks, a random candidate is redrawn up to ten times while it is
		// already in a slot. The pick is then removed from the candidates and placed in the first
		// empty or rewarded slot, and its record count goes up by one. If no slot is free, the
		// pick is dropped without being counted.
		for (int i = 0; i < MAX_NORMAL_TASK_NUM; ++i)
		{
			Task t = finalTasks[UnityEngine.Random.Range(0, finalTasks.Count)];
			int ti = 0;
			while (HasTask(t) && ti < 10)
			{
				++ti;
				finalTasks.Remove(t);
				t = finalTasks[UnityEngine.Random.Range(0, finalTasks.Count)];
			}
			finalTasks.Remove(t);
			for (int j = 0; j < MAX_NORMAL_TASK_NUM; ++j)
			{
				if (mTaskNormalMem[j] == null || mTaskNormalMem[j].state == CommonType.TaskState.Rewarded)
				{
					mTaskNormalMem[j] = TaskManager.PlayerTask.FromTask(t, CommonType.TaskType.Normal);
					SetTaskNormalRecord(wlUtil.ToInt(t.id), GetTaskNormalRecord(wlUtil.ToInt(t.id))+1);
					break;
				}
			}
		}	
	}

	/// <summary>
	/// The save-polling coroutine lives as long as this component's GameObject stays active.
	/// </summary>
	void Start()
	{
		StartCoroutine(CheckSave());
	}
	
	public string GetKey(){
		return mKey;
	}
	public int GetFlyNum(){
		return flynum;
	}
	
	/// <summary>
	/// Carries experience across levels. While the exps table has a row for the current level and
	/// exp reaches that row's value, the value is spent and the level rises. Example: rows of 100
	/// and 150, with exp 40 plus 230 giving 270, becomes 170 at level 2 and then 20 at level 3.
	/// When Get returns null, exp simply accumulates.
	/// </summary>
	public void AddExp(int v)
	{
		exp += v;
		int curLevel = GetLevel();
		
		DataExps.Exp nextexp = DataManager.Instance.exps.Get(curLevel);
		while (nextexp != null && exp >= nextexp.exp)
		{
			exp -= nextexp.exp;
			nextexp = DataManager.Instance.exps.Get(++curLevel);
		}
		
		level = curLevel;
		
		if (UIManager.Instance.mMainMenuScript != null)
		{
			UIManager.Instance.mMainMenuScript.mIsUpdate = true;
		}
	}
	
	public int GetTaskSeqNum()
	{
		return taskSeqNum;
	}
	
	public void SetTaskSeqNum(int v)
	{
		taskSeqNum = v;
	}
	
	/// <summary>
	/// Refreshes first, so a call after the refresh distance has passed replaces all three daily
	/// tasks.
	/// </summary>
	public TaskManager.PlayerTask[] GetCurrentAllDailyTask()
	{
		RefreshDailyTask();
		return mTaskDailyMem;
	}
	
	/// <summary>
	/// Forwards the event to all three daily tasks, each occupied normal slot and every trophy.
	/// Daily slots are used without a null check, so they must already be filled, which Init
	/// ensures. Collecting item 3018 also increments flynum.
	/// </summary>
	public void FireTaskEvent(CommonType.TaskSubType type, int param1, float param2)
	{
		// daily task
		for (int i = 0; i < MAX_DAILY_TASK_NUM; ++i)
		{
			mTaskDailyMem[i].ProcessEvent(type, param1, param2);
		} 
		// normal task
		for (int i = 0; i < mTaskNormalMem.Length; ++i)
		{
			if(mTaskNormalMem[i] == null)
			{
				continue;
			}
			mTaskNormalMem[i].ProcessEvent(type, param1, param2);
		}
		
		if (mTrophyMem != null)
		{
			for (int i = 0; i < mTrophyMem.Length; ++i)
			{
				mTrophyMem[i].ProcessEvent(type, param1, param2);
			}
		}
		
		// flaks
		if (type == CommonType.TaskSubType.Collect && param1 == 3018)
		{
			flynum++;
		}
		
	}
	
	/// <summary>
	/// Fills first, so each call can place new tasks into empty or rewarded slots and bump their
	/// record counts.
	/// </summary>
	public TaskManager.PlayerTask[] GetCurrentNormalTask()
	{
		FillNormalTask();
		return mTaskNormalMem;
	}
	
	public TaskManager.PlayerTask[] GetTrophys()
	{
		return mTrophyMem;
	}
	
	public void SetLastFinishTaskTime(string v)
	{
		taskLastFinishTime = v;
	}
	
	public string GetLastFinishTaskTime()
	{
		return taskLastFinishTime;
	}
	
	public void SetLastRefreshTaskTime(string v)
	{
		taskLastRefreshTime = v;
	}
	
	public string GetLastRefreshTaskTime()
	{
		return taskLastRefreshTime;
	}
	// 设置引导
	public void SetTeachStep(int k)
	{
		mTeachStep = k;
	}
	// 获取引导
	public int GetTeachStep()
	{
		return mTeachStep;
	}
	
	public void SetTutorial(int k)
	{
		mTutorial = k;
	}
	
	public int GetTutorial()
	{
		return mTutorial;
	}

	public void SetBossTutorial(int k)
	{
		mBossTutorial = k;
	}
	
	public int GetBossTutorial()
	{
		return mBossTutorial;
	}
	
	public void SetTaskTutorial(int k)
	{
		mTaskTutorial = k;
	}
	
	public int GetTaskTutorial()
	{
		return mTaskTutorial;
	}
	
	public void SetTaskTeachStep(int k)
	{
		mTaskTeachStep = k;
	}
	
	public int GetTaskTeachStep()
	{
		return mTaskTeachStep;
	}
	
	public void SetUnlockGameStage(int k)
	{
		mUnlockGameStage = k;
	}
	
	public int GetUnlockGameStage()
	{
		return mUnlockGameStage;
	}
	
	public void SetInGameStage(int k)
	{
		mInGameStage = k;
	}
	
	public int GetInGameStage()
	{
		return mInGameStage;
	}
	
	public void SetCapsuleNum(int k)
	{
		mCapsuleNum = k;
	}
	
	public int GetCapsuleNum()
	{
		return mCapsuleNum;
	}
	
	/// <summary>
	/// stage is 1-based; stage 0, or a stage past the stage count, throws IndexOutOfRangeException.
	/// </summary>
	public void SetStagePhase(int k, int stage)
	{
		mStagePhase[stage-1] = k;
	}
	
	public int GetStagePhase(int stage)
	{
		return mStagePhase[stage-1];
	}
	
	public int GetExp()
	{
		return exp;
	}

	/// <summary>
	/// The coin label is refreshed only while the shop toggle mShopBtn is off.
	/// </summary>
	public void AddCoin(int v)
	{
		coin += v;
		if(UIManager.Instance.mShopSceneScript.mShopBtn.value == false)
		{
			UIManager.Instance.mCoin.text = coin.ToString();
		}
	}
	
	/// <summary>
	/// Subtracts without checking the balance, then fires a Cost task event with id 3010 and the
	/// amount spent.
	/// </summary>
	public void SubCoin(int v)
	{
		coin -= v;
		if(UIManager.Instance.mShopSceneScript.mShopBtn.value == false)
		{			
			UIManager.Instance.mCoin.text = coin.ToString();
		}
		TaskManager.Instance.FireEvent(CommonType.TaskSubType.Cost, 3010, v);
	}
	
	public int GetCoin()
	{
		return coin;
	}
	
	/// <summary>
	/// The Cash methods work on the gold property and refresh the gold label under the same
	/// shop-toggle condition as the coin methods.
	/// </summary>
	public void AddCash(int v)
	{
		gold += v;
		if(UIManager.Instance.mShopSceneScript.mShopBtn.value == false)
		{
			UIManager.Instance.mGold.text = gold.ToString();
		}
	}
	
	public void SubCash(int v)
	{
		gold -= v;
		if(UIManager.Instance.mShopSceneScript.mShopBtn.value == false)
		{
			UIManager.Instance.mGold.text = gold.ToString();
		}
		// Spending gold fires a Cost event with id 3011.
		TaskManager.Instance.FireEvent(CommonType.TaskSubType.Cost, 3011, v);
	}
	
	public int GetCash()
	{
		return gold;
	}
	
	/// <summary>
	/// Returns multi from the exps row for the current level, or from the last row once the level
	/// is past the end of the table.
	/// </summary>
	public int GetMulti()
	{
		DataExps.Exp exp = DataManager.Instance.exps.Get(level);
		if (exp == null)
		{
			return DataManager.Instance.exps.mList[DataManager.Instance.exps.mList.Count-1].multi;
		}

		return exp.multi;
	}
	
	// 获取指定角色技能的等级参数[直接获取第一技能的参数]
	public float GetRoleLevelParam(int roleid)
	{
		// Skill level 0, meaning not learned, gives the character's base effect. Levels 1 to n map
		// to par[level-1], and anything higher clamps to the last entry; for example, par of
		// length 3 at skill level 5 returns par[2].
		DataCharacters.DataCharacter c =  DataManager.Instance.characters.Get(roleid.ToString());
		int skill_level = GetSkillLevel(roleid) - 1;
		if(skill_level < 0)
			return c.effect;
		else if(skill_level >= c.par.Length)
			return c.par[c.par.Length -1];
		else
			return c.par[skill_level];
	}
	
	/// <summary>
	/// Uses the unshifted skill level as the index, so for learned levels it returns the entry one
	/// step above GetRoleLevelParam. At or past the top it repeats the last entry.
	/// </summary>
	public float GetRoleNextLevelParam(int roleid)
	{
		DataCharacters.DataCharacter c =  DataManager.Instance.characters.Get(roleid.ToString());
		int skill_level = GetSkillLevel(roleid);
		if(skill_level >= c.par.Length)
			return c.par[c.par.Length -1];
		else
			return c.par[skill_level];
	}
	
	// 获取道具的特殊能力持续时间
	public float GetItemDuration(int itemid)
	{
		// Roles 1005 and 1008 add their skill parameter for every item. Otherwise only item 3002
		// with role 1002 and item 3003 with role 1010 get the bonus; 3004, 3005, 3007 and all
		// other ids keep the base duration.
		float duration = DataManager.Instance.items.GetDuration(itemid);
		
		if(Player.Instance.mCurRoleId == 1005)
		{
			duration = duration + Instance.GetRoleLevelParam(1005);
		}
		else if(Player.Instance.mCurRoleId == 1008)
		{
			duration = duration + Instance.GetRoleLevelParam(1008);
		}
		else 
		{
			switch(itemid)
			{
			case 3002:
				if(Player.Instance.mCurRoleId == 1002)
				{
					duration = duration + Instance.GetRoleLevelParam(1002);
				}
				break;
			case 3003:
				if(Player.Instance.mCurRoleId == 1010)
				{
					duration = duration + Instance.GetRoleLevelParam(1010);
				}
				break;
			case 3004:
			case 3005:
			case 3007:
				break;
			}
		}
		return duration;
	}
	
	public void SetMaxScore(int v)
	{
		maxscore = v;
		UIManager.Instance.mMainMenuScript.mIsUpdate = true;
	}
	
	public int GetMaxScore()
	{
		return maxscore;
	}
	
	/// <summary>
	/// Flag 1 marks that a local best score and its role id are held; ClearLocalMaxScore zeroes all
	/// three. Both schedule a save.
	/// </summary>
	public void SetLocalMaxScore(int v, int rid)
	{
		localMaxScore = v;
		localRoleId = rid;
		localMaxScoreFlag = 1;
		Save();
	}
	
	public void ClearLocalMaxScore()
	{
		localMaxScore = 0;
		localRoleId = 0;
		localMaxScoreFlag = 0;
		Save();
	}
	
	public int GetLocalMaxScoreFlag()
	{
		return localMaxScoreFlag;
	}
	
	public int GetLocalRoleId()
	{
		return localRoleId;
	}
	
	public int GetLocalMaxScore()
	{
		return localMaxScore;
	}
	
	public void SetVisualMaxScore(int v)
	{
		visualMaxScore = v;
		UIManager.Instance.mMainMenuScript.mIsUpdate = true;
	}
	
	public int GetVisualMaxScore()
	{
		return visualMaxScore;
	}
	
	public void SetLevel(int v)
	{
		level = v;
		UIManager.Instance.mMainMenuScript.mIsUpdate = true;
	}

	public int GetLevel()
	{
		return level;
	}
	
	public void SetLastUseDate(string v){
		lastQianDate = v;
	}
	public string GetLastUseDate(){
		return lastQianDate;
	}


	/// <summary>
	/// Both the key and the value are SC forms of the ints, so reads must go through GetDictValue
	/// with the same mKey. That method returns 0 for a missing key, so 0 cannot be told apart from
	/// an absent entry.
	/// </summary>
	private void SetDictValue(int k, int v, Dictionary<string, string> dict){
		string key = SC.FromInt(mKey, k);
		if (dict.ContainsKey (key)) {
			dict [key] = SC.FromInt(mKey, v);
		} else {
			dict.Add(key, SC.FromInt(mKey, v));
		}
	}
	private int GetDictValue(int k, Dictionary<string, string> dict){
		string key = SC.FromInt(mKey, k);
		if (dict.ContainsKey (key)) {
			return SC.ToInt(mKey, dict[key]);
		} else {
			return 0;
		}
	}
	
	private void SetDictStringValue(int k, string v, Dictionary<string, string> dict){
		string key = SC.FromInt(mKey, k);
		if (dict.ContainsKey (key)) {
			dict [key] = SC.FromString(mKey, v);
		} else {
			dict.Add(key, SC.FromString(mKey, v));
		}
	}
	/// <summary>
	/// Any exception, including a missing key, yields an empty string.
	/// </summary>
	private string GetDictStringValue(int k, Dictionary<string, string> dict){
		try
		{
			return SC.ToString(mKey, dict[SC.FromInt(mKey, k)]);
		}
		catch
		{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Removing a key that is not present does nothing.
	/// </summary>
	private void RemoveDictValue(int k, Dictionary<string, string> dict)
	{
		string key = SC.FromInt(mKey, k);
		if (dict.ContainsKey (key)) {
			dict.Remove(key);
		}
	}
	
	public void SetRoleLevel(int k, int v) { SetDictValue(k, v, mRole); }
	public int GetRoleLevel(int k) { return GetDictValue(k, mRole); }
	
	public void SetTaskNormalState(int k, string v) { SetDictStringValue(k, v, mTaskNormal); }
	public string GetTaskNormalState(int k) { return GetDictStringValue(k, mTaskNormal); }
	public void RemoveTaskNormalState(int k)	{ RemoveDictValue(k, mTaskNormal); }
	public void SetTaskDailyState(int k, string v)	{ SetDictStringValue(k, v, mTaskDaily); }
	public string GetTaskDailyState(int k)	{ return GetDictStringValue(k, mTaskDaily); }
	public void RemoveTaskDailyState(int k)	{ RemoveDictValue(k, mTaskDaily); }
	public void SetTrophy(int k, int v) { SetDictValue(k, v, mTrophy); }
	public int GetTrophy(int k) { return GetDictValue(k, mTrophy); }

	public void SetSkillLevel(int k, int v) { SetDictValue(k, v, mSkill); }
	public int GetSkillLevel(int k) { return GetDictValue(k, mSkill); }
	/// <summary>
	/// Works out the change from the stored count. A decrease fires a Use event with the amount
	/// used, plus a Collect event of 1 for items 3002, 3003 and 3005. An increase for ids 1000 to
	/// 1999 fires CollectFragment with the gain. Example: item 3003 going from 5 to 2 fires Use 3
	/// and Collect 1.
	/// </summary>
	public void SetItemNum(int k, int v) 
	{ 
		int offset = v - GetItemNum(k);
		if (offset < 0)
		{
			TaskManager.Instance.FireEvent(CommonType.TaskSubType.Use, k, -offset);
			if (k == 3003 || k == 3005 || k == 3002)
			{
				TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, k, 1);
			}
		}
		else if(k/1000 == 1 && offset > 0)//碎片任务
		{
			TaskManager.Instance.FireEvent(CommonType.TaskSubType.CollectFragment, k, offset);
		}
		
		SetDictValue(k, v, mItem); 
	}
	public int GetItemNum(int k) { return GetDictValue(k, mItem); }
	
	public void SetItemLevel(int k, int v) { SetDictValue(k, v, mItemLevel); }
	public int GetItemLevel(int k) { return GetDictValue(k, mItemLevel); }
	
	public void SetTaskNormalRecord(int k, int v) { SetDictValue(k, v, mTaskNormalRecord); }
	public int GetTaskNormalRecord(int k) { return GetDictValue(k, mTaskNormalRecord); }
	
	public void SetChestRecord(int k, int v) { SetDictValue(k, v, mChestRecord); }
	public int GetChestRecord(int k) { return GetDictValue(k, mChestRecord); }

	/// <summary>
	/// First rebuilds the daily, normal and trophy dictionaries from the live task objects, keyed
	/// by task id, so the output reflects current progress. It then pushes every field in a fixed
	/// order that FromSaveData pops in the same sequence, so a new field must go at the same
	/// position in both methods. Values are written in their SC form. All three daily slots and
	/// mTrophyMem must be non-null.
	/// </summary>
	public string ToSaveData()
	{
		wlStringStream ss = new wlStringStream();
		
		mTaskDaily.Clear();
		for (int i = 0; i < MAX_DAILY_TASK_NUM; ++i)
		{
			SetDictStringValue(mTaskDailyMem[i].id, mTaskDailyMem[i].ToString(), mTaskDaily);
		}

		mTaskNormal.Clear();
		for (int i = 0; i < mTaskNormalMem.Length; ++i)
		{
			if (mTaskNormalMem[i] == null)
				continue;
			SetDictStringValue(mTaskNormalMem[i].id, mTaskNormalMem[i].ToString(), mTaskNormal);
		}
		
		//trophy value may change so it must resave;
		mTrophy.Clear();
		for (int i = 0; i < mTrophyMem.Length; ++i)
		{
			if (mTrophyMem[i] == null)
				continue;
			SetDictStringValue(mTrophyMem[i].id, mTrophyMem[i].ToString(), mTrophy);
		}
		
		ss.Push(mTeachStep);
		ss.Push(mTutorial);
		ss.Push(mBossTutorial);
		ss.Push(mTaskTutorial);
		ss.Push(mTaskTeachStep);
		ss.Push(mUnlockGameStage);
		ss.Push(mInGameStage);
		ss.Push(mStagePhase);
		ss.Push(mCapsuleNum);
		
		ss.Push(mExp);
		ss.Push(mName);
		ss.Push(mUserId);
		ss.Push(mUserPwd);
		ss.Push(mFlyNum);
		ss.Push(mLevel);
		ss.Push(mLastQianDate);
		ss.Push(mLastDate);
		ss.Push(mMaxScore);
		
		ss.Push(mLocalMaxScoreFlag);
		ss.Push(mLocalMaxScore);
		ss.Push(mLocalRoleId);
		ss.Push(mLastNetRank);
		ss.Push(mVisualMaxScore);
		
		ss.Push(mCoin);
		
		ss.Push(mChallengeScore);
		ss.Push(mChallengeSum);
		ss.Push(mChallengeFlag);
		
		ss.Push(mQianDays);
		ss.Push(mRegisterFlag);
		
		ss.Push(mVipQianDays);
		ss.Push(mQianDaysState);
		ss.Push(mVipQianDaysState);
		
		ss.Push(mGold);
		ss.Push(mTaskSeqNum);
		
		ss.Push(mTaskLastFinishTime);
		ss.Push(mTaskLastRefreshTime);
		
		ss.Push(mChargeMoney);
		ss.Push(mChargeReward);
		
		ss.Push(mEnergy);
		ss.Push(mFreeDrawGiftTimes);
		
		ss.Push(mLocalActiveId);
		ss.Push(mLocalActiveParam1);
		ss.Push(mLocalActiveParam2);
		ss.Push(mLocalActiveResult);
		ss.Push(mLocalActiveType);
		ss.Push(mLocalTime);
		
		ss.Push(mVipLevel);
		ss.Push(mNewVipLevel);
		ss.Push(mBuyVipDate);
		ss.Push(mGetDiamondTime);
		
		ss.Push(mFindPreciousTimes);
		
		ss.Push(mCurStageNum);
		
		ss.Push(mIsPlayComic);
		
		ss.Push(mLastRandChestIcon);
		ss.Push(mLastVIPDiamdNum);

		ss.Push(mRole);
		ss.Push(mTaskNormal);
		ss.Push(mTaskDaily);
		ss.Push(mTrophy);
		ss.Push(mSkill);
		ss.Push(mItem);
		ss.Push(mItemLevel);
		ss.Push(mTaskNormalRecord);
		ss.Push(mChestRecord);
		ss.Push(mTrialTime);
		ss.Push(mIsAlreadyReward);
		ss.Push(mIsShowTanHao);
		// mLastNetLadder is written after the dictionaries rather than beside mLastNetRank, and
		// FromSaveData reads it at this same position.
		ss.Push(mLastNetLadder);

		ss.Push(mLastPopNewYearDt);
		ss.Push(mLastPopNewYearStage);
		
		ss.Push(mAllDealPrice);
		ss.Push(mVIPLevelPayed);
		ss.Push(mIsDoubleEarn);
		
		ss.Push(mShopCashSale);
		ss.Push(mShopCoinSale);

		return ss.ToString();
	}
	
	/// <summary>
	/// Scalars are popped straight into the backing fields, still in their SC form. Dictionaries
	/// are cleared before Pop refills them. Task objects are then rebuilt from the dictionary
	/// values in key enumeration order, and more than three daily or normal entries would overflow
	/// the fixed-size arrays.
	/// </summary>
	public void FromSaveData(string s)
	{
		wlStringStream ss = new wlStringStream(s);
		
		ss.Pop(ref mTeachStep);
		ss.Pop(ref mTutorial);
		ss.Pop(ref mBossTutorial);
		ss.Pop(ref mTaskTutorial);	
		ss.Pop(ref mTaskTeachStep);
		ss.Pop(ref mUnlockGameStage);
		ss.Pop(ref mInGameStage);
		ss.Pop(ref mStagePhase);
		ss.Pop(ref mCapsuleNum);
		
		ss.Pop(ref mExp);
		ss.Pop(ref mName);
		ss.Pop(ref mUserId);
        ss.Pop(ref mUserPwd);
		ss.Pop(ref mFlyNum);
		ss.Pop(ref mLevel);
		ss.Pop(ref mLastQianDate);
		ss.Pop(ref mLastDate);
		ss.Pop(ref mMaxScore);
		
		ss.Pop(ref mLocalMaxScoreFlag);
		ss.Pop(ref mLocalMaxScore);
		ss.Pop(ref mLocalRoleId);
		ss.Pop(ref mLastNetRank);
		ss.Pop(ref mVisualMaxScore);
		
        ss.Pop(ref mCoin);
		
		ss.Pop(ref mChallengeScore);
		ss.Pop(ref mChallengeSum);
		ss.Pop(ref mChallengeFlag);
		
		ss.Pop(ref mQianDays);
		ss.Pop(ref mRegisterFlag);
		
		ss.Pop(ref mVipQianDays);
		ss.Pop(ref mQianDaysState);
		ss.Pop(ref mVipQianDaysState);
		
		ss.Pop(ref mGold);
		ss.Pop(ref mTaskSeqNum);
		
		ss.Pop(ref mTaskLastFinishTime);
		ss.Pop(ref mTaskLastRefreshTime);
		
		ss.Pop(ref mChargeMoney);
		ss.Pop(ref mChargeReward);
		
		ss.Pop(ref mEnergy);
		ss.Pop(ref mFreeDrawGiftTimes);
		
		ss.Pop(ref mLocalActiveId);
		ss.Pop(ref mLocalActiveParam1);
		ss.Pop(ref mLocalActiveParam2);
		ss.Pop(ref mLocalActiveResult);
		ss.Pop(ref mLocalActiveType);
		ss.Pop(ref mLocalTime);
		
		ss.Pop(ref mVipLevel);
		ss.Pop(ref mNewVipLevel);
		ss.Pop(ref mBuyVipDate);
		ss.Pop(ref mGetDiamondTime);
		
		ss.Pop(ref mFindPreciousTimes);
		
		ss.Pop(ref mCurStageNum);
		
		ss.Pop(ref mIsPlayComic);
		
		ss.Pop(ref mLastRandChestIcon);
		ss.Pop(ref mLastVIPDiamdNum);

		mRole.Clear();
		mTaskNormal.Clear();
		mTaskDaily.Clear();
		mTrophy.Clear();
		mSkill.Clear();
		mItem.Clear();
		mItemLevel.Clear();
		mTaskNormalRecord.Clear();
		mChestRecord.Clear();
		mTrialTime.Clear();
		mIsAlreadyReward.Clear();
		mIsShowTanHao.Clear();
		mAllDealPrice.Clear();
		
		ss.Pop(mRole);
		ss.Pop(mTaskNormal);
		ss.Pop(mTaskDaily);
		ss.Pop(mTrophy);
		ss.Pop(mSkill);
		ss.Pop(mItem);
		ss.Pop(mItemLevel);
		ss.Pop(mTaskNormalRecord);
		ss.Pop(mChestRecord);
		ss.Pop(mTrialTime);
		ss.Pop(mIsAlreadyReward);
		ss.Pop(mIsShowTanHao);
		ss.Pop(ref mLastNetLadder);

		ss.Pop(ref mLastPopNewYearDt);
		ss.Pop(ref mLastPopNewYearStage);

		ss.Pop(mAllDealPrice);
		ss.Pop(ref mVIPLevelPayed);
		ss.Pop(ref mIsDoubleEarn);
		
		ss.Pop(ref mShopCashSale);
		ss.Pop(ref mShopCoinSale);


		mTaskDailyMem = new TaskManager.PlayerTask[MAX_DAILY_TASK_NUM];
		int idx = 0;
		foreach (string k in mTaskDaily.Keys)
		{
			mTaskDailyMem[idx++] = TaskManager.PlayerTask.FromString(SC.ToString(mKey, mTaskDaily[k]));
		}

		mTaskNormalMem = new TaskManager.PlayerTask[MAX_NORMAL_TASK_NUM];
		idx = 0;
		foreach (string k in mTaskNormal.Keys)
		{
			mTaskNormalMem[idx] = TaskManager.PlayerTask.FromString(SC.ToString(mKey, mTaskNormal[k]));
			++ idx;
		}
		
		// The trophy array is sized from the saved dictionary and TaskManager's listeners are
		// reset, so only these trophies receive events. Because mTrophyMem is no longer null,
		// Init's finally keeps them.
		mTrophyMem = new TaskManager.PlayerTask[mTrophy.Count];
		idx = 0;
		TaskManager.Instance.ClearListened();
		foreach (string k in mTrophy.Keys)
		{
			mTrophyMem[idx] = TaskManager.PlayerTask.FromString(SC.ToString(mKey,mTrophy[k]));
			TaskManager.Instance.AddListened(mTrophyMem[idx]);
			++ idx;
		}
	}
	
	#region timer save
	/// <summary>
	/// Several Save calls within one second result in a single file write.
	/// </summary>
	private IEnumerator CheckSave()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.0f);
			if (needSave)
			{
				RealSave();
			}
		}
	}
	
	public void Save()
	{
		needSave = true;
	}
	
	/// <summary>
	/// The flag is cleared before writing, so a failed write is only logged and is not retried
	/// until something calls Save again.
	/// </summary>
	public void RealSave()
	{
		needSave = false;
		string str = ToSaveData();
		if(!wlFile.Instance.Write(wlFile.GetWritePath() + "/user.dat", str))
		{
			Debug.LogError("write to file failed!");
		}
	}
	/// <summary>
	/// Deletes all PlayerPrefs and user.dat; the in-memory profile is not changed.
	/// </summary>
	public void vanish(){//删除本地数据
		PlayerPrefs.DeleteAll();
		wlFile.Instance.deleteUserInfo(wlFile.GetWritePath() + "/user.dat");
	}
	
	/// <summary>
	/// A LoadString result of "0" is treated as no saved data. mIsLoadSuccess is set before
	/// parsing, so it stays true even if FromSaveData throws into Init's catch block.
	/// </summary>
	public bool Load()
	{
		string content = wlFile.Instance.LoadString(wlFile.GetWritePath() + "/user.dat");
		
		if( string.Compare(content, "0") == 0 ) 
		{ 
			return false;
		}
		mIsLoadSuccess = true;
		FromSaveData(content);
		return true;
	}
	#endregion


	public void AddChargeMoney(int money)
	{
		chargemoney += money;
		isAccordRewardCondition();
		Save();
	}

	/// <summary>
	/// Sets bit idx, masked to 0 to 31, in chargereward. For example, idx 2 sets 0x04, which is the
	/// bit isAccordRewardCondition checks for the 30 tier.
	/// </summary>
	public void GetChargeReward(int idx)
	{
		chargereward |= 1<<(idx&0x1f);
		Save();
	}

	/// <summary>
	/// Six tiers at cumulative charges of 6, 20, 30, 50, 80 and 100 map to bits 0x01 through 0x20.
	/// For each tier reached but not yet claimed, it records the tier in mIsShowTanHao and switches
	/// that gift entry's label, background and isReceive to the claimable state. Example:
	/// chargemoney 35 with chargereward 0x01 marks tiers 1 and 2 only.
	/// </summary>
	public void isAccordRewardCondition()
	{
		if((chargemoney >= 6) && ((chargereward & 0x01) == 0))
		{
			if(mIsShowTanHao.ContainsKey("0") == false)
			{
				mIsShowTanHao.Add("0", string.Empty);
			}
			UIManager.Instance.mChargeGiftScript.mLabel[0].text = Localization.Get("lbl_ngui_lq");
			UIManager.Instance.mChargeGiftScript.bgDeepblue[0].SetActive(false);
			UIManager.Instance.mChargeGiftScript.isReceive[0] = true;
		}
		if((chargemoney >= 20) && ((chargereward & 0x02) == 0))
		{
			if(mIsShowTanHao.ContainsKey("1") == false)
			{
				mIsShowTanHao.Add("1", string.Empty);
			}
			UIManager.Instance.mChargeGiftScript.mLabel[1].text = Localization.Get("lbl_ngui_lq");
			UIManager.Instance.mChargeGiftScript.bgDeepblue[1].SetActive(false);
			UIManager.Instance.mChargeGiftScript.isReceive[1] = true;
		}
		if((chargemoney >= 30) && ((chargereward & 0x04) == 0))
		{
			if(mIsShowTanHao.ContainsKey("2") == false)
			{
				mIsShowTanHao.Add("2", string.Empty);
			}
			UIManager.Instance.mChargeGiftScript.mLabel[2].text = Localization.Get("lbl_ngui_lq");
			UIManager.Instance.mChargeGiftScript.bgDeepblue[2].SetActive(false);
			UIManager.Instance.mChargeGiftScript.isReceive[2] = true;
		}
		if((chargemoney >= 50) && ((chargereward & 0x08) == 0))
		{
			if(mIsShowTanHao.ContainsKey("3") == false)
			{
				mIsShowTanHao.Add("3", string.Empty);
			}
			UIManager.Instance.mChargeGiftScript.mLabel[3].text = Localization.Get("lbl_ngui_lq");
			UIManager.Instance.mChargeGiftScript.bgDeepblue[3].SetActive(false);
			UIManager.Instance.mChargeGiftScript.isReceive[3] = true;
		}
		if((chargemoney >= 80) && ((chargereward & 0x10) == 0))
		{
			if(mIsShowTanHao.ContainsKey("4") == false)
			{
				mIsShowTanHao.Add("4", string.Empty);
			}
			UIManager.Instance.mChargeGiftScript.mLabel[4].text = Localization.Get("lbl_ngui_lq");
			UIManager.Instance.mChargeGiftScript.bgDeepblue[4].SetActive(false);
			UIManager.Instance.mChargeGiftScript.isReceive[4] = true;
		}
		if((chargemoney >= 100) && ((chargereward & 0x20) == 0))
		{
			if(mIsShowTanHao.ContainsKey("5") == false)
			{
				mIsShowTanHao.Add("5", string.Empty);
			}
			UIManager.Instance.mChargeGiftScript.mLabel[5].text = Localization.Get("lbl_ngui_lq");
			UIManager.Instance.mChargeGiftScript.bgDeepblue[5].SetActive(false);
			UIManager.Instance.mChargeGiftScript.isReceive[5] = true;
		}
	}

	/// <summary>
	/// Hides the button and blue background of each of the six tiers that has a key in
	/// mIsAlreadyReward.
	/// </summary>
	public void isAlreadyReward()
	{
		for (int i=0;i<6 ;i++)
		{
			if(Instance.mIsAlreadyReward.ContainsKey(i.ToString()))
			{
				UIManager.Instance.mChargeGiftScript.adBtn[i].SetActive(false);
				UIManager.Instance.mChargeGiftScript.bgBlue[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns roles with stored level 0 and a non-zero unlock_type, which are the level-0 cases
	/// IsLockedRole reports as locked; each id is also logged.
	/// </summary>
	public int[] GetUnlockRoleID()
	{
		List<int> unlockList = new List<int>();
		
		for(int i = 0; i < DataManager.Instance.characters.mList.Count; i++)
		{
			DataCharacters.DataCharacter tmpChar = DataManager.Instance.characters.mList[i];
			int roleId = wlUtil.ToInt(tmpChar.id);
			int lvl = User.Instance.GetRoleLevel(roleId);
			if( lvl == 0 && tmpChar.unlock_type != 0 )
				unlockList.Add(roleId);
		}
		
		for(int i = 0; i < unlockList.Count; i++)
		{
			Debug.Log(unlockList[i]);
		}
		
		return unlockList.ToArray();
	}

	/// <summary>
	/// Same scan as GetUnlockRoleID, but it keeps only roles whose unlock_type is 3.
	/// </summary>
	public int[] GetUnlockDebrisRoleID()
	{
		List<int> unlockList = new List<int>();
		
		for(int i = 0; i < DataManager.Instance.characters.mList.Count; i++)
		{
			DataCharacters.DataCharacter tmpChar = DataManager.Instance.characters.mList[i];
			int roleId = wlUtil.ToInt(tmpChar.id);
			int lvl = User.Instance.GetRoleLevel(roleId);
			if( lvl == 0 && tmpChar.unlock_type == 3 )
				unlockList.Add(roleId);
		}
		
		for(int i = 0; i < unlockList.Count; i++)
		{
			Debug.Log(unlockList[i]);
		}
		
		return unlockList.ToArray();
	}

	/// <summary>
	/// Shows the main-menu mark when any tier in mIsShowTanHao has no matching key in
	/// mIsAlreadyReward, and hides it otherwise, including when mIsShowTanHao is empty.
	/// </summary>
	public void _CompareTanhaoDic()
	{
		bool _isShowTanhao = false;
		if(mIsShowTanHao.Count != 0)
		{
			foreach(string k in mIsShowTanHao.Keys)
			{
				if(mIsAlreadyReward.ContainsKey(k) == false)
				{
					_isShowTanhao = true;
				}
			}
		}
		UIManager.Instance._IsShowTanHao(UIManager.Instance.mMainMenuScript.mTanhao[0],_isShowTanhao);
	}
	
	///商店价格信息保存
	public void UpdateDealPrice(string key, int value)
	{
		// Negative values are ignored, so a stored price can never be confused with GetDealPrice's
		// -1 result. Otherwise the old entry is replaced and a save is scheduled.
		if(value >= 0)
		{
			if(mAllDealPrice.ContainsKey(key))
			{
				mAllDealPrice.Remove(key);
			}
			mAllDealPrice.Add(key, value.ToString());
			Save();
		}
	}
	
	/// <summary>
	/// Returns -1 when no price is stored for the key.
	/// </summary>
	public int GetDealPrice(string key)
	{
		string tempValue = string.Empty;
		if(mAllDealPrice.TryGetValue(key, out tempValue))
		{
			return wlUtil.ToInt(tempValue);
		}
		else
		{
			return -1;
		}
	}
	
	/// <summary>
	/// The enum member's name is used as the dictionary key.
	/// </summary>
	public int GetDealPrice(CommonType.AllDealPriceKeys key)
	{
		return GetDealPrice(key.ToString());
	}
}
