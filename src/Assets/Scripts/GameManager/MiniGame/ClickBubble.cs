/*
 * Runs a tap-the-bubbles minigame on the UI layer. Init sets up the background, counters, six
 * timer bars and an initial 40 bubbles. UpdateInput hit-tests taps through processTouch. Each
 * frame UpdateLogic tilts 2D gravity with the device, drains the timer bars, refills bubbles and
 * checks for a win. Coloured bubbles count toward the target, while the sprite at index 8 does
 * not. Either outcome goes through EndGame, which opens the box, waits a second and asks
 * GameManager to tear the game down; Destroy then cleans up, grants the reward only when mWinFlag
 * is set, and restores the main UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClickBubble : MiniGame
{
    /// <summary>
    /// Cap used both for the initial fill in Init and for the per-frame refills in UpdateLogic.
    /// </summary>
    public const int MAX_BUBBLE_NUM = 40;
	public GameObject mBox;
	public GameObject cloneTime;
	public List<GameObject> mBubbles;
    /// <summary>
    /// Level settings: bubbleSum is the number of coloured taps needed, and bubbleRate sets roughly
    /// what share of the initial 40 bubbles are coloured.
    /// </summary>
    struct BubbleData
    {
        public int bubbleSum;
        public float bubbleRate;
        public void setValue(int i, float f)
        {
            bubbleSum = i;
            bubbleRate = f;
        }
    }

	/// <summary>
	/// Colour of refill bubbles: it follows the last tapped bubble, true after a coloured one and
	/// false after the index 8 one.
	/// </summary>
	private bool mIsClickColor;
	private BubbleData[] mBubbleDatas;
	/// <summary>
	/// This is a struct copy, so counting bubbleSum down in processTouch leaves mBubbleDatas
	/// unchanged.
	/// </summary>
	private BubbleData mCurBubbleData;
	private Camera mCamRoleStage;
	private int mBubbleLayer;
	/// <summary>
	/// Only ever set to 0 in this class, so the win test in UpdateLogic amounts to bubbleSum being
	/// tapped down to 0.
	/// </summary>
	private int mCounter;
	private UILabel mCurBubNum;
	private UILabel mTargetBubNum;
	private UISprite mCurCord;
	private int mCurCordIndex;
	/// <summary>
	/// Timer scale: each tick drains elapsed ms / 10000 × 6 of a bar and moves the marker elapsed
	/// ms / 10000 units left.
	/// </summary>
	private const int mDeltaTime = 10000;
	public bool mIsDestroy;
	private System.DateTime mLastTime;
	private System.DateTime mNowTime;
	private System.TimeSpan mTmSpan;
	private Vector2 mExtraGravity;
	private bool mWinFlag = false;

	private Object mEffect2DTime;
	private Object mEffectBubbleBox;
	private Object mEffect2DFinish;
	private Object mEffectBubble;

	public override void Init ()
    {
		UIManager.Instance.mClickBubbleBg.mainTexture = (Resources.Load("minigame/NightSky") as GameObject).GetComponent<SpriteRenderer>().sprite.texture;
		UIManager.Instance.mClickBubbleBg.SetDimensions(1024 ,1627);
		UIManager.Instance.mClickBubbleBg.gameObject.transform.localPosition = new Vector3(0, -123.7f ,0);
		UIManager.Instance.mGameMain.SetActive(false);

		mBubbleDatas = new BubbleData[3];
        mBubbleDatas[0].setValue(30,  0.652f);
        mBubbleDatas[1].setValue(35,  0.652f);
        mBubbleDatas[2].setValue(40,  0.652f);
		// The integer Random.Range excludes its upper bound, so this picks entry 0 or 1 (target 30
		// or 35).
		mCurBubbleData = mBubbleDatas[Random.Range(0, 2)];

		mEffect2DTime = Resources.Load ("minigame/BubbleTime2D");
		mEffectBubbleBox = Resources.Load ("minigame/bubblebox");
		mEffect2DFinish = Resources.Load ("minigame/Finish2D1");
		mEffectBubble = Resources.Load ("minigamebubble/bubbles");
		mCurBubNum 		= wlUtil.Find(UIManager.Instance.mClickBubble, "Label2").GetComponent<UILabel>();
		mTargetBubNum 	= wlUtil.Find(UIManager.Instance.mClickBubble, "Label3").GetComponent<UILabel>();
		mCurBubNum.text = "0";
		mTargetBubNum.text = "/" + mCurBubbleData.bubbleSum.ToString();

        // While the game runs, the UI camera renders only the ui, bubble and particle2D layers.
        wlUtil.Find(UIManager.Instance.UIRoot, "Camera").camera.cullingMask = (1 << LayerMask.NameToLayer("ui")) | (1 << LayerMask.NameToLayer("bubble")) | ( 1 << LayerMask.NameToLayer("particle2D"));
		mBubbleLayer = LayerMask.NameToLayer("bubble");
        mCamRoleStage = wlUtil.Find(UIManager.Instance.UIRoot, "Camera").GetComponent<Camera>();
		mBubbles = new List<GameObject>();
		mCounter = 0;
        mIsClickColor = true;
		mIsDestroy = false;
		mWinFlag = false;
       
        UIManager.Instance.mGameMainScript.HideBuyItems();
        // Drain starts at the last of the six bars (index 5) and moves toward index 0.
        mCurCordIndex = 5;
        mCurCord = UIManager.Instance.mBubbleProcBar[mCurCordIndex];
        GameObject go = mCurCord.gameObject;
        // The timer marker effect is placed beside the active bar at double the bar's scale,
        // nudged 0.3 units to the right.
        cloneTime = Object.Instantiate(mEffect2DTime, new Vector3(go.transform.position.x, go.transform.position.y, 0), Quaternion.identity) as GameObject;
        cloneTime.transform.parent = go.transform.parent;
        cloneTime.transform.localScale = new Vector3(2 * go.transform.localScale.x, 2 * go.transform.localScale.y, 2 * go.transform.localScale.z);
        cloneTime.transform.position = new Vector3(go.transform.position.x + 0.3f, go.transform.position.y, go.transform.position.z);
		UIManager.Instance.mClickBubble.SetActive(true);
        for (int i = 0; i < 6; i++)
        {
            UIManager.Instance.mBubbleProcBar[i].fillAmount = 1;
        }
		mBox = Object.Instantiate(mEffectBubbleBox) as GameObject;
		mBox.transform.parent = UIManager.Instance.UIRoot.transform;
		mBox.transform.localScale = new Vector3(110f, 200f, 100f);
		mBox.transform.localPosition = new Vector3(0, 317f, 0);

		// Worked fill: n = (int)(40 × 0.348) = 13. For even j while k ≤ 13, a coloured and a plain
		// bubble are added and the next j is skipped, giving 14 pairs over j = 0..27. Then j =
		// 28..39 add 12 coloured bubbles, for 26 coloured, 14 plain and 40 in total.
		int n = (int)(MAX_BUBBLE_NUM * (1 - mCurBubbleData.bubbleRate));
		int j = 0;
        int k = 0;
		for (; j < MAX_BUBBLE_NUM; j++)
		{
			mBubbles.Add(createBubble(true));
            if (j % 2 == 0 && k <= n)
			{
				mBubbles.Add(createBubble(false));
				k++;
				j++;
			}
		}
        Debug.Log("init bubble");
		// Reference point from which UpdateLogic measures elapsed timer time.
		mLastTime = System.DateTime.Now;
    }
	

    public override bool IsTakePlayerControl()
    {
        return true;
    }

    public override bool IsTakePlayerPause()
    {
        return true;
    }

    public override void Destroy()
    {
		Destroy(mBox);

		for (int i = 0;i < mBubbles.Count ; i++ )
		{
			Destroy(mBubbles[i]);
		}
		mBubbles.Clear();
		Destroy(cloneTime);

		mEffect2DFinish = null;
		mEffect2DTime = null;
		mEffectBubble = null;
		mEffectBubbleBox = null;

        // Object.Destroy is deferred until the end of the frame, so the reward and UI restore
        // below still run.
        Destroy(this);

		// Only a win, flagged in UpdateLogic, grants the role box change and the engine oil
		// equipment.
		if(mWinFlag )
		{
			UIManager.Instance.ChangeRoleBox();
			Player.Instance.AddEquipment(RegionManager.Instance.MapObjPool.GetProto("engineoil"));
		}
		Debug.Log("Destroy(this)");
		UIManager.Instance.mClickBubble.SetActive(false);
		UIManager.Instance.mGameMain.SetActive(true);
		UIManager.Instance.mGameMainScript.ShowBuyItems();
		Player.Instance.RandomAct("run");
    }
	/// <summary>
	/// Sets mIsDestroy first, so UpdateLogic and UpdateInput stop at once during the delayed
	/// teardown.
	/// </summary>
	void EndGame()
	{
		mIsDestroy = true;
		StartCoroutine( _Destroy());
	}
	
	IEnumerator _Destroy()
	{
		// Removing the box's top and flipping gravity upward lets the remaining bubbles leave
		// during the one-second wait, which runs in scaled game time.
		Destroy(wlUtil.Find(mBox, "top"));
        Physics2D.gravity = new Vector2(0f, 9f);

		yield return new WaitForSeconds(1.0f);

        GameManager.Instance.DestroyMiniGame();
		
	}
    //MiniGame 继承来的方法
    public override void Revive()
    {
		
    }

    public override void Dead()
    {
       
    }

    public override float ForwardObject(float distance, ref Vector3 position, ref Quaternion rotation, ref Vector3 updir)
    {
        return RegionManager.Instance.ForwardObject(distance, ref position, ref rotation, ref updir);
    }
    //MiniGame 继承来的方法end
	public override void UpdateLogic()
	{
		if(!mIsDestroy)
		{
		    // Device tilt steers bubbles sideways: x tilt × 30 becomes horizontal gravity, while
		    // vertical gravity stays at -9.8.
		    Vector3 acceleration = Input.acceleration;
			Physics2D.gravity = new Vector2(acceleration.x * 30, -9.8f);

            //计时器
			mNowTime = System.DateTime.Now;
			mTmSpan = mNowTime - mLastTime;
			// Milliseconds is only the millisecond component of the span. Spans under 50 ms leave
			// mLastTime alone, so time accumulates until a tick. A 60 ms tick drains 60/10000 × 6
			// = 0.036 of a bar, so one bar lasts about 28 ticks and all six about ten seconds.
			if (mTmSpan.Milliseconds >= 50 && mTmSpan.Milliseconds < 100) {
			    mLastTime = mNowTime;
				cloneTime.transform.position = new Vector3(cloneTime.transform.position.x - 1 * (float)mTmSpan.Milliseconds / mDeltaTime, cloneTime.transform.position.y, cloneTime.transform.position.z);
			    float tmp = mCurCord.fillAmount;
				mCurCord.fillAmount = tmp - ((float)mTmSpan.Milliseconds / mDeltaTime)*6;
                // When the active bar empties, draining moves to the previous bar; it never moves
                // below index 0.
                if (mCurCord.fillAmount <= 0.001 && mCurCordIndex>0)
                {
                    mCurCord = UIManager.Instance.mBubbleProcBar[--mCurCordIndex];
                }
			}
			// An empty bar 0 means time ran out. This is a loss, because mWinFlag stays false, and
			// the win check below is skipped.
			if (UIManager.Instance.mBubbleProcBar[0].fillAmount <= 0.001)
			{
                mCounter = 0;
				EndGame();
				return;
			}
            //生成气泡
            for (int i = 0; i < 3 && mBubbles.Count <= MAX_BUBBLE_NUM; i++)
            {
                mBubbles.Add(createBubble(mIsClickColor));
            }
			// Win once bubbleSum has been counted down by coloured taps to mCounter's value of 0.
			if(mCounter >= mCurBubbleData.bubbleSum)
			{
				GameObject xiaowu = wlUtil.Find(UIManager.Instance.mOtherUI ,"click_bubble/proc_bar");
				// The finish effect sits on the progress bar at 1.2 times its scale and is
				// destroyed after one second.
				GameObject finish = Object.Instantiate (mEffect2DFinish, new Vector3(xiaowu.transform.position.x, xiaowu.transform.position.y, 0), Quaternion.identity) as GameObject;
				finish.transform.parent = xiaowu.transform;
				finish.transform.localScale = new Vector3(1.2f * xiaowu.transform.localScale.x, 1.2f * xiaowu.transform.localScale.y, 1.2f * xiaowu.transform.localScale.z);
				finish.transform.position = new Vector3(xiaowu.transform.position.x, xiaowu.transform.position.y, xiaowu.transform.position.z);
				Object.Destroy(finish,1);
				mWinFlag = true;
				EndGame();
			}
		}
	}
	private void processTouch(Vector2 pos)
	{
		AudioController.Play("level_chose");
		 //处理点击操作
		Collider2D col = Physics2D.OverlapPoint(mCamRoleStage.ScreenToWorldPoint(pos), 1 << mBubbleLayer);
		if (col)
		{
			// Any sprite other than index 8 is a coloured bubble and scores; the index 8 sprite
			// scores nothing but still pops.
			if (col.gameObject.GetComponent<SpriteRenderer>().sprite != Bubbles.Instance.mSprites[8])
			{
                mIsClickColor = true;
				mCurBubbleData.bubbleSum--;
				// The label pops in from three times its size, and changeScale then snaps it back
				// to exactly one.
				iTween.ScaleFrom(mCurBubNum.gameObject, iTween.Hash("scale", new Vector3(3, 3, 3), "time", 0.2f, "oncomplete", "changeScale", "oncompletetarget", this.gameObject));
					
				// The displayed count lives only in the label text, which is parsed and
				// incremented on each hit.
				mCurBubNum.text = (wlUtil.ToInt(mCurBubNum.text)+1).ToString();
			}
			else
			{
                mIsClickColor = false;
			}

            GameObject go = Object.Instantiate(GameManager.Instance.mClickBubbleEffect,new Vector3(col.transform.position.x,col.transform.position.y,col.transform.position.z), Quaternion.identity) as GameObject;
            Object.Destroy(go,0.3f);

			// Removed from the list before destruction, so the refill in UpdateLogic sees the
			// lower count.
			mBubbles.Remove(col.gameObject);
			Object.Destroy(col.gameObject);
		}
	}


	public override void UpdateInput()
	{
		// Acts only on the frame the primary button goes down. Every current touch is then
		// hit-tested, or the mouse position when there are no touches.
		if (Input.GetMouseButtonDown(0) && !mIsDestroy)
		{
			if (Input.touchCount >= 1 && ! mIsDestroy)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					processTouch(Input.GetTouch(i).position);
				}
			}
			else 
			{
				processTouch(Input.mousePosition);
			}
		}
	}

	void changeScale()
	{
		mCurBubNum.gameObject.transform.localScale = Vector3.one;
	}
	private GameObject createBubble(bool isColor)
	{
		GameObject bubble = (GameObject)Object.Instantiate(mEffectBubble);
		bubble.transform.parent = UIManager.Instance.UIRoot.transform;
		bubble.transform.localScale = new Vector3(100, 100, 100);
		// Spawns under the UI root at a random x between -300 and 300 and a height of 280.
		bubble.transform.localPosition = new Vector3(Random.Range(-300f, 300f), 280, 0);
		if (isColor)
		{
			// The integer range 0..6 picks a coloured sprite; index 8 is kept for the bubble that
			// processTouch does not score.
			bubble.GetComponent<SpriteRenderer>().sprite = Bubbles.Instance.mSprites[Random.Range(0, 7)];
		}
		else
		{
			bubble.GetComponent<SpriteRenderer>().sprite = Bubbles.Instance.mSprites[8];
		}
		return bubble;
	}

	public override string GetNewRegionName()
	{
        return null;
	}
}
