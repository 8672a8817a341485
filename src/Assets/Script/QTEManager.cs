/*
 * Runs timed on-screen prompts that ask the player to swipe or tap. SwipeOperation arms a prompt:
 * it picks a mode from its arguments, can pause the player, and starts a looping arrow-and-hand
 * hint animation driven by iTween callbacks. While armed, an outside caller must keep calling
 * Process; each call advances a timer, reads the swipe from wlController or polls the mouse, and
 * decides when the prompt ends. The SwipeEnd callback then reports success and elapsed time, and
 * the state returns to NORMAL.
 */
using UnityEngine;

public class QTEManager : MonoBehaviour
{
    /// <summary>
    /// NUM matches no case in SwipeOperation's switch, so passing it leaves mOperation and the
    /// arrow unchanged.
    /// </summary>
    public enum EN_OPERATION
    {
    	LEFT = 0,
    	RIGHT = 1,
    	JUMP = 2,
    	SLIDE = 3,
    	Click = 4,
    	NUM = 5,
    }
    /// <summary>
    /// NOVICE waits with no time limit for the one correct swipe. QTE ends on any swipe or on
    /// timeout, and succeeds only on a match. Click hands each mouse press to the WhenClick
    /// delegate.
    /// </summary>
    public enum EN_GAMETYPE
    {
    	NOVICE = 0,
    	QTE,
    	Click,
    }

	public enum EN_STATE
	{
		NORMAL = 0,
		WAIT_OPERATION,
	}

    /// <summary>
    /// totalTime is the time in seconds since SwipeOperation reset mTotalTime.
    /// </summary>
    public delegate void SwipeEnd(bool isSuccess, float totalTime);
    /// <summary>
    /// Returning true counts the click as a successful end of the prompt.
    /// </summary>
    public delegate bool WhenClick();

    #region MemberVariable
    private wlController mController;
    private SwipeEnd mFuncCallback;
    private WhenClick mFuncCallback1;

    private float mTotalTime;

    private bool mIsEnd;
    private bool mIsSuccess;
    private float mDuration;

    private Vector3 mHandPriPos;        //手的初始坐标
    private Vector3 mHandAgoPos;        //手移动以后的坐标
    #endregion

    #region Property
    private EN_STATE mState;
    private EN_OPERATION mOperation;
    private EN_GAMETYPE mType;
    #endregion

    //单例模式
    #region singleton
    private static QTEManager mInstance = null;
    /// <summary>
    /// Reuses any PayManager-style lookup: finds an existing component first, or else adds one to a
    /// "GameManager" object, creating that object if it is missing. DontDestroyOnLoad keeps it
    /// across scene loads.
    /// </summary>
    public static QTEManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<QTEManager>();
                if (mInstance == null)
                {
                    GameObject managerGO = GameObject.Find("GameManager");
                    if (managerGO == null)
                        managerGO = new GameObject("GameManager");
                    mInstance = managerGO.AddComponent<QTEManager>();
                }
                DontDestroyOnLoad(mInstance.gameObject);
            }

            return mInstance;
        }
    }
    #endregion

    void Start()
    {
    	// ProcessSwipe dereferences mController without a null check, so a wlController must
    	// already exist in the scene when Start runs.
    	mController = FindObjectOfType<wlController>();

    	mState = EN_STATE.NORMAL;
    	mIsEnd = false;
    	mIsSuccess = false;
    }

    #region Init
    public void Init()
    {
    }
    #endregion

    #region Process
    /// <summary>
    /// Does nothing until SwipeOperation sets WAIT_OPERATION. The timer adds Time.deltaTime, so
    /// durations are correct only if this runs once per frame.
    /// </summary>
    public void Process()
    {
    	switch(mState)
    	{
    		case EN_STATE.NORMAL:
    			break;
    		case EN_STATE.WAIT_OPERATION:
    			ProcessSwipe();
    			break;
    	}
    }
    #endregion

    #region 响应操作
    /// <summary>
    /// oper为响应类型，duration为响应超时时间， func为类型，
    /// </summary>
    public void SwipeOperation(EN_OPERATION oper, string desc, float duration, SwipeEnd func, WhenClick func1, bool isNeedPause)
    {
		//初始化相应参数
		if(oper != EN_OPERATION.Click)
		{
	    	//显示滑动图标
	    	UIManager.Instance.mGameMainScript.mQTE.SetActive(true);
	    	UIManager.Instance.mGameMainScript.mDescription.GetComponent<UILabel>().text = desc;			
		}
    	// Every call resets the timer. Calling again while a prompt is active replaces its
    	// callbacks and duration.
    	mState = EN_STATE.WAIT_OPERATION;
    	mTotalTime = 0f;
    	mType = EN_GAMETYPE.Click;
    	// The mode is worked out from the arguments. Duration 0 gives NOVICE. A nonzero duration
    	// with no func1 gives QTE. A nonzero duration with func1 gives Click. For example, (JUMP,
    	// 2f, cb, null) is a QTE that times out after 2 seconds.
    	if(duration == 0f)
    	{
    		mType = EN_GAMETYPE.NOVICE;
    		// mQteBg becomes visible only when isNeedPause is true.
    		UIManager.Instance.mGameMainScript.mQteBg.GetComponent<UISprite>().alpha = .1f;
    	}
		else
		{
    		if(func1 == null)
    		{
    			mType = EN_GAMETYPE.QTE;
    		}			
		}

    	mFuncCallback = func;
    	mFuncCallback1 = func1;
    	mDuration = duration;

    	// The player is resumed later only by InitNovice or QTESwipeEnd. The timeout path and the
    	// Click path do not resume it.
    	if(isNeedPause)
    	{
    		GamePause();
			UIManager.Instance.mGameMainScript.mQteBg.SetActive(true);
    	}
    	else
    	{
    		
    	}
    	switch(oper)
    	{
    		case EN_OPERATION.LEFT:
				UIManager.Instance.mGameMainScript.mArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 90);
				// The arrow starts 560 units to the right of its target and glides left over 1
				// second. When it arrives, MoveHand starts the hand loop.
				Vector3 desLeftPos = UIManager.Instance.mGameMainScript.mArrowPos + new Vector3(-42, -200, 0);
    			UIManager.Instance.mGameMainScript.mArrow.transform.localPosition =  desLeftPos + new Vector3(560, 0, 0);
			    mOperation = EN_OPERATION.LEFT;

			    SetHandPos(mOperation);
			    iTween.MoveTo(UIManager.Instance.mGameMainScript.mArrow, iTween.Hash("position", desLeftPos, "time", 1f, "easeType", iTween.EaseType.easeOutQuint, 
			    "isLocal", true, "onComplete", "MoveHand", "onCompleteTarget", gameObject)); 
    			break;
    		case EN_OPERATION.RIGHT:
				UIManager.Instance.mGameMainScript.mArrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90);
				Vector3 desRightPos = UIManager.Instance.mGameMainScript.mArrowPos + new Vector3(55, -202, 0);
    			UIManager.Instance.mGameMainScript.mArrow.transform.localPosition = desRightPos + new Vector3(-570, 0, 0);
			    mOperation = EN_OPERATION.RIGHT;

			    SetHandPos(mOperation);
			    iTween.MoveTo(UIManager.Instance.mGameMainScript.mArrow, iTween.Hash("position", desRightPos, "time", 1f, "easeType", iTween.EaseType.easeOutQuint, 
			    "isLocal", true, "onComplete", "MoveHand", "onCompleteTarget", gameObject)); 
    			break;
    		case EN_OPERATION.JUMP:
    			UIManager.Instance.mGameMainScript.mArrow.transform.localPosition = UIManager.Instance.mGameMainScript.mArrowPos + new Vector3(0, -1050, 0);
			    mOperation = EN_OPERATION.JUMP;

			    SetHandPos(mOperation);
			    iTween.MoveTo(UIManager.Instance.mGameMainScript.mArrow, iTween.Hash("position", UIManager.Instance.mGameMainScript.mArrowPos, "time", 1f, "easeType", iTween.EaseType.easeOutQuint, 
			    "isLocal", true, "onComplete", "MoveHand", "onCompleteTarget", gameObject)); 
    			break;
    		case EN_OPERATION.SLIDE:
				UIManager.Instance.mGameMainScript.mArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 180);
				Vector3 desSlidePos = UIManager.Instance.mGameMainScript.mArrowPos + new Vector3(0f, -233f, 0f);
    			// This offset is added to the arrow's current position instead of being set from
    			// mArrowPos, so the start point depends on where the arrow was left.
    			UIManager.Instance.mGameMainScript.mArrow.transform.localPosition += new Vector3(0, 470, 0);
			    mOperation = EN_OPERATION.SLIDE;

			    SetHandPos(mOperation);            
			    iTween.MoveTo(UIManager.Instance.mGameMainScript.mArrow, iTween.Hash("position", desSlidePos, "time", 1f, "easeType", iTween.EaseType.easeOutExpo, 
			    "isLocal", true, "onComplete", "MoveHand", "onCompleteTarget", gameObject)); 
    			break;
			case EN_OPERATION.Click:
				break;
    	}


    }

    //滑动以后的手的移动
    private void MoveHand()
    {	
    	//初始化并且显示
        UIManager.Instance.mGameMainScript.mHand.transform.localPosition = mHandPriPos;
        // The hand is reset to its start position and made invisible before each pass, so the
        // fade-in starts cleanly.
        UIManager.Instance.mGameMainScript.mHand.GetComponent<UISprite>().alpha = 0f;
        if (! UIManager.Instance.mGameMainScript.mHand.activeSelf)
        {
        	UIManager.Instance.mGameMainScript.mHand.SetActive(true);
        }

        //增加透明度
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "HandChangeAlpha"));

        //显示一会之后消失
        iTween.MoveTo(UIManager.Instance.mGameMainScript.mHand, iTween.Hash("position", mHandAgoPos, "time", 1f, "isLocal", true, "onComplete", "HandDisappear", 
        	"onCompleteTarget", gameObject));
    }

    //根据不同的操作，设置手的初始坐标
    private void SetHandPos(EN_OPERATION operation)
    {
    	switch (operation)
    	{
	        case EN_OPERATION.JUMP:
	            // The hand travels 600 units each time. For JUMP it moves from 600 below mHandPos
	            // up to mHandPos.
	            mHandPriPos = UIManager.Instance.mGameMainScript.mHandPos + new Vector3(0, -600, 0);
	            mHandAgoPos = UIManager.Instance.mGameMainScript.mHandPos;
	            break;
	        case EN_OPERATION.SLIDE:
				mHandAgoPos = new Vector3(64.1f, 130f, 0f);
				mHandPriPos = mHandAgoPos + new Vector3(0, 600, 0);
	            break;
	        case EN_OPERATION.RIGHT:
				mHandAgoPos = new Vector3(220f, 238f, 0f);
				mHandPriPos = mHandAgoPos + new Vector3(- 600, 0, 0);
				// Rotation is multiplied, not assigned, so each LEFT or RIGHT prompt turns the
				// hand another -90 degrees. Only InitNovice restores mHandRot.
				UIManager.Instance.mGameMainScript.mHand.transform.localRotation *= Quaternion.Euler(0, 0, -90);
	            break;
	        case EN_OPERATION.LEFT:
				mHandAgoPos = new Vector3(-180f, 238f, 0f);
				mHandPriPos = mHandAgoPos + new Vector3(600, 0, 0);
				UIManager.Instance.mGameMainScript.mHand.transform.localRotation *= Quaternion.Euler(0, 0, -90);
	            break;
    	}

    }

    //平移的时候，手一直显示，等到快移动过去的时候手就开始消失
    private void HandDisappear()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "HandChangeAlpha", "oncomplete", "MoveHand", "oncompleteTarget", gameObject));
    }

    //改变透明度
    private void HandChangeAlpha(float alpha)
    {
        UIManager.Instance.mGameMainScript.mHand.GetComponent<UISprite>().alpha = alpha;
    }

    //使用默认的参数传递
    public void SwipeOperation(EN_OPERATION oper, string desc)
    {
        // Duration 0 makes this a NOVICE prompt that pauses the player and reports through no
        // callbacks.
        SwipeOperation(oper, desc, 0, null, null, true);
    }

    //传递除func1WhenClick之外的参数
    public void SwipeOperation(EN_OPERATION oper, string desc, float duration, SwipeEnd func, bool isNeedPause)
    {
    	// Passing no func1 gives a QTE prompt, unless duration is 0.
    	SwipeOperation(oper, desc, duration, func, null, isNeedPause);
    }
    #endregion

    #region 初始化以及setTimeScale
    //初始化纯click
    private void InitClick()
    {
    	// Leaving WAIT_OPERATION stops Process from calling ProcessSwipe, so the prompt goes
    	// inert.
    	mState = EN_STATE.NORMAL;
    }

    //初始化新手，需要添加对于新手处理的内容
    private void InitNovice()
    {
		// Destroying these iTween components stops the arrow move and the hand fade/move loop.
		Destroy(UIManager.Instance.mGameMainScript.mHand.GetComponent<iTween>());
		Destroy(UIManager.Instance.mGameMainScript.mArrow.GetComponent<iTween>());
		Destroy(GetComponent<iTween>());
		
		Player.Instance.Resume();
		// The expected action is carried out for the player, because the player was paused when
		// the swipe arrived.
		NoviceSuc(mOperation);

		//初始化位置
		UIManager.Instance.mGameMainScript.mArrow.transform.localRotation = Quaternion.Euler(0, 0, 0f);
		UIManager.Instance.mGameMainScript.mArrow.transform.localPosition = UIManager.Instance.mGameMainScript.mArrowPos;
		UIManager.Instance.mGameMainScript.mHand.transform.localRotation = UIManager.Instance.mGameMainScript.mHandRot;
		UIManager.Instance.mGameMainScript.mHand.transform.localPosition = UIManager.Instance.mGameMainScript.mHandPos;
		
		Destroy(UIManager.Instance.mGameMainScript.mHand.GetComponent<iTween>());
		UIManager.Instance.mGameMainScript.mHand.GetComponent<UISprite>().alpha = 1f;
		

		//设置至不可见
		UIManager.Instance.mGameMainScript.mHand.SetActive(false);
		UIManager.Instance.mGameMainScript.mQTE.SetActive(false);
		mState = EN_STATE.NORMAL;
		UIManager.Instance.mGameMainScript.mQteBg.SetActive(false);
	}

	//QTE响应结束后初始化
	private void QTESwipeEnd()
	{
		// mIsEnd lets the end-of-frame block in ProcessSwipe fire the SwipeEnd callback on this
		// same call.
		mIsEnd = true;
		Player.Instance.Resume();
        UIManager.Instance.mGameMainScript.mQTE.SetActive(false);

        UIManager.Instance.mGameMainScript.mQteBg.SetActive(false);
        Debug.Log("end");
        mState = EN_STATE.NORMAL;
	}

	//暂停
	private void GamePause()
	{
		Player.Instance.Pause();
	}
    #endregion

    //QTE响应处理
    private void ProcessSwipe()
    {
    	mTotalTime += Time.deltaTime;

        //判断是否滑动超时
    	if(mTotalTime >= mDuration && mType != EN_GAMETYPE.NOVICE)
    	{
    		//如果超时的，初始化然后返回Main中的回调函数
    		InitClick();
    		// With no callback, the swipe below is still checked on this same call even though the
    		// state is already NORMAL.
    		if(mFuncCallback != null)
    		{
    			mFuncCallback(mIsSuccess, mTotalTime);
    			mTotalTime = 0f;
    			return;
    		}
    	}

        //不是点击事件的话就判断是否滑动成功
    	if(mType != EN_GAMETYPE.Click)
    	{
	    	// A swipe in the wrong direction is ignored in NOVICE mode but still ends a QTE,
	    	// leaving mIsSuccess false.
	    	switch(mController.getSwipeDirection())
	    	{
	    		case wlController.SwipeDirection.Null:		//当发生碰撞的时候，wlController赋值为Null。之后在此处接收的时候会处理这种情况
	    			break;
		        case wlController.SwipeDirection.Jump:
		            if (mOperation == EN_OPERATION.JUMP && mType == EN_GAMETYPE.NOVICE)
		            {
		            	InitNovice();
		            }
		            else if (mType == EN_GAMETYPE.QTE)
		            {
		            	if(mOperation == EN_OPERATION.JUMP)
		            	{
		            		mIsSuccess = true;
		            	}
		            	QTESwipeEnd();
		            }
		            break;
		        case wlController.SwipeDirection.Slide:
		            if (mOperation == EN_OPERATION.SLIDE && mType == EN_GAMETYPE.NOVICE)
		            {
		            	InitNovice();
		            }
		            else if (mType == EN_GAMETYPE.QTE)
		            {
		            	if(mOperation == EN_OPERATION.SLIDE)
		            	{
		            		mIsSuccess = true;
		            	}
		            	QTESwipeEnd();		            	
		            }
		            break;
		        case wlController.SwipeDirection.Left:
					if (mOperation == EN_OPERATION.LEFT && mType == EN_GAMETYPE.NOVICE)
		            {
		            	InitNovice();
		            }
		            else if (mType == EN_GAMETYPE.QTE)
		            {
		            	if(mOperation == EN_OPERATION.LEFT)
		            	{
		            		mIsSuccess = true;
		            	}		            	
		            	QTESwipeEnd();		            	
		            }

		            break;
		        case wlController.SwipeDirection.Right:
					if (mOperation == EN_OPERATION.RIGHT && mType == EN_GAMETYPE.NOVICE)
		            {
		            	InitNovice();
		            }
		            else if (mType == EN_GAMETYPE.QTE)
		            {
		            	if(mOperation == EN_OPERATION.RIGHT)
		            	{
		            		mIsSuccess = true;
		            	}
		            	QTESwipeEnd();
		            }
		            break;
		    }
		}
		else
		{
			//click事件响应
			//如果点击函数返回yes，那么效果就和滑动效果一样
			if(Input.GetMouseButtonDown(0) && mFuncCallback1 != null)
			{
				// A false return keeps waiting, so the prompt ends only by success or by timeout.
				if(mFuncCallback1())
				{
					mIsEnd = true;
					mIsSuccess = true;
				}
				
			}
			
		}

		//如果需要调用回调函数
		if(mFuncCallback != null && mIsEnd)
		{
			// NOVICE prompts never set mIsEnd, so they never reach this callback. The flags are
			// cleared after the call so the next prompt starts unsuccessful.
			InitClick();
			mFuncCallback(mIsSuccess, mTotalTime);
			mIsEnd = false;
			mIsSuccess = false;
			mTotalTime = 0f;
		}
    }

    //新手处理
    private void NoviceSuc(EN_OPERATION operation)
    {
        switch (operation)
        {
            case EN_OPERATION.JUMP:
                // While the "rush" animation plays, jump and slide are skipped, but the prompt is
                // still cleared.
                if (Player.Instance.mAnimation.IsPlaying("rush"))
                {
                    return;
                }
                else
                {
                    Player.Instance.SelfJump(Player.VELOCITY_JUMP);
                }
                break;
            case EN_OPERATION.SLIDE:
                if (Player.Instance.mAnimation.IsPlaying("rush"))
                {
                    return;
                }
                else
                {
                    Player.Instance.Slide();
                }
                break;
            case EN_OPERATION.RIGHT:
                //右滑的时候判断一下有没有在滑动操作中设置为反转，如果是，就往左走，否则就是右走
                if (Player.Instance.IsReverseSwipe())
                {
                    // With reversed swipes, a right prompt moves the player left (-1). Otherwise
                    // it moves right (+1). LEFT below mirrors this.
                    Player.Instance.Strafe(-1);
                }
                else
                {
                    Player.Instance.Strafe(1);
                }
                break;
            case EN_OPERATION.LEFT:
                if (Player.Instance.IsReverseSwipe())
                {
                    Player.Instance.Strafe(1);
                }
                else
                {
                    Player.Instance.Strafe(-1);
                }
                break;
        }
    }
}
