/*
 * Shows the player's normal tasks as bars cloned from a hidden prototype, with current and next
 * level labels and an experience bar. Init finds the nodes, hooks the tab toggle and calls
 * RefreshTaskView, which rebuilds the bars and snaps the progress bar to the user's level. When a
 * bar completes its task, ChangeTask slides the bar out and sets a target level and percent that
 * Update animates toward. ChangeTaskMiddle then slides the bar back in, refilled with the task now
 * at its slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NormalTaskScene : MonoBehaviour {
	private GameObject mDailyButt;
	public wlNumber mCurLevel{ get; set; }
	public wlNumber mNextLevel{ get; set; }
	public UISprite mProgress{ get; set; }

	public NormalTaskBar[] mTaskBar{ get; set; }

	public GameObject mTaskProto{ get; set; }
	public GameObject mBackGround{ get; set; }
	public float mBarHeight{ get; set; }

	private List<GameObject> mNewTaskList;

	private int mFromLevel;
	private int mToLevel;
	private float mFromPercent;
	private float mToPercent;

	private int MAX_TASK_NUM = 3;

	public UIToggle tempToggle { get ; set; }
	public UIToggle tempToggle2 { get; set; }
	public void Init() {
		// With no normal task data, nothing is looked up and the toggle is not hooked.
		if (DataManager.Instance.normalTasks.mList.Count <= 0) {
			return;
		}

		mNewTaskList = new List<GameObject>();
		mDailyButt = wlUtil.Find(UIManager.Instance.mMenurole, "dailytask");

		tempToggle2 = wlUtil.Find(transform.parent.gameObject,"task_title/but_normaltask").GetComponent<UIToggle>();
		EventDelegate.Add(tempToggle2.onChange,()=>{
			if(tempToggle2.value)
			{
				AudioController.Play("button");
				User.Instance.RewardNormalTask ();
				User.Instance.FillNormalTask ();
				RefreshTaskView ();

				// Odd-numbered bars are pushed one world unit right and even-numbered ones left.
				// Each is then eased back to local x 0 while fading in from alpha 0, so the bars
				// slide in from alternating sides.
				for(int i=1;i<=mNewTaskList.Count;i++){
					iTween.Stop (mNewTaskList[i-1]);
					Vector3 pos=mNewTaskList[i-1].transform.position;
					pos.x+=i%2==1?1:-1;
					mNewTaskList[i-1].transform.position=pos;
					
					iTween.MoveTo(mNewTaskList[i-1],iTween.Hash("x",0,"easetype",iTween.EaseType.easeOutBack,"time",0.3f,"isLocal",true));
					mNewTaskList[i-1].GetComponent<UISprite>().alpha=0;
					TweenAlpha.Begin(mNewTaskList[i-1],0.3f,1);
				}
			}
			else
			{
				for(int i=1;i<=mNewTaskList.Count;i++){
					iTween.Stop (mNewTaskList[i-1]);
					Vector3 pos=mNewTaskList[i-1].transform.position;
					pos.x+=i%2==1?1:-1;
					mNewTaskList[i-1].transform.position=pos;
				}

			}
		});

		GameObject gameObj = wlUtil.Find(UIManager.Instance.UIRoot, "menutask/normaltask");
		mCurLevel = wlNumber.CreateFromUISprite(wlUtil.Find(gameObj, "left_pic/lb053").GetComponent<UISprite>());
		mNextLevel = wlNumber.CreateFromUISprite(wlUtil.Find(gameObj, "right_pic/lb054").GetComponent<UISprite>());
		mBackGround = wlUtil.Find(gameObj, "background");
		mProgress = wlUtil.Find(gameObj, "progressbar/progress").GetComponent<UISprite>();
		mTaskProto = wlUtil.Find(gameObj, "question2");
		Destroy(wlUtil.Find(gameObj, "question3"));
		Destroy(wlUtil.Find(gameObj, "question4"));

		mTaskProto.SetActive(false);
		Vector4 m = mTaskProto.GetComponent<UISprite>().drawingDimensions;
		// This is y minus w of the prototype's drawing dimensions. RefreshTaskView adds this value
		// minus 15 to each next bar's local y.
		mBarHeight = m.y - m.w;

		RefreshTaskView();
	}

	private void RefreshTaskView() {
		TaskManager.PlayerTask[] curTasks = User.Instance.GetCurrentNormalTask();
		if (mTaskBar != null) {
			for (int i = 0; i < mTaskBar.Length; ++i) {
				Destroy(mTaskBar[i].gameObject);
			}
		}

		for (int m = 0; m < mNewTaskList.Count; m++) {
			Destroy (mNewTaskList[m]);
		}
		mNewTaskList.Clear ();

		// The array is sized to every current task, but at most MAX_TASK_NUM bars are built,
		// starting at the prototype's local position.
		mTaskBar = new NormalTaskBar[curTasks.Length];
		Vector3 localPos = mTaskProto.transform.localPosition;
		for (int i = 0; i < curTasks.Length && i < MAX_TASK_NUM; ++i) {
			GameObject bar = Instantiate(mTaskProto) as GameObject;
			mNewTaskList.Add (bar);
			bar.SetActive(true);
			bar.transform.parent = mBackGround.transform;
			bar.transform.localPosition = localPos;
			bar.transform.localScale = Vector3.one;
			mTaskBar[i] = bar.AddComponent<NormalTaskBar>();
			mTaskBar[i].Init(this, curTasks[i]);
			localPos.y += mBarHeight - 15;
		}

		mFromLevel = User.Instance.GetLevel();
		mCurLevel.text = mFromLevel.ToString();
		mNextLevel.text = (mFromLevel + 1).ToString();
		// Target equal to current leaves Update idle until ChangeTask sets a new target.
		mToLevel = mFromLevel;
		mToPercent = mFromPercent;
		// Fill is experience over the experience needed at this level: for example, 30 of 120
		// gives 0.25.
		mFromPercent = User.Instance.GetExp() * 1.0f / DataManager.Instance.exps.Get(mFromLevel).exp;
		mToPercent = mFromPercent;

		mProgress.fillAmount = mFromPercent;
	}

	public void ChangeTask(NormalTaskBar bar) {
		TweenAlpha.Begin(bar.gameObject, 0.5f, 0);
		iTween.MoveTo(bar.gameObject, iTween.Hash("x", -bar.gameObject.GetComponent<UISprite>().localSize.x, "time", 0.5f,
			"islocal", true, "easetype", iTween.EaseType.easeInBack, "onComplete", "ChangeTaskMiddle", "onCompleteTarget",
			gameObject, "oncompleteparams", bar));

		// This is read after NormalTaskBar has called Reward on its task, so the target reflects
		// the user's state after that reward.
		mToLevel = User.Instance.GetLevel();
		mToPercent = User.Instance.GetExp() * 1.0f / DataManager.Instance.exps.Get(mToLevel).exp;
	}

	void Update() {
		if (mToLevel != mFromLevel || mToPercent != mFromPercent) {
			// Fill grows 0.032 per frame. Within one level it stops at the target; past 1.0 it
			// wraps to 0 and the level goes up. For example, level 3 at 0.9 toward level 4 at 0.2
			// gives 0.932, 0.964, 0.996, then 1.028, which wraps to 0 at level 4 and then clamps
			// at 0.2.
			mFromPercent += 0.032f;
			if (mFromPercent > mToPercent && mToLevel == mFromLevel) {
				mFromPercent = mToPercent;
			}
			if (mFromPercent > 1.0f) {
				mFromPercent = 0;
				mFromLevel++;

				mCurLevel.text = mFromLevel.ToString();
				mNextLevel.text = (mFromLevel + 1).ToString();

				mNextLevel.gameObject.transform.localScale = Vector3.one * 1.5f;
				iTween.Stop(mNextLevel.gameObject);
				iTween.ScaleTo(mNextLevel.gameObject, Vector3.one, 0.3f);

				mCurLevel.gameObject.transform.localScale = Vector3.one * 1.5f;
				iTween.Stop(mCurLevel.gameObject);
				iTween.ScaleTo(mCurLevel.gameObject, Vector3.one, 0.3f);

				GameObject eff = wlPool.Instantiate(UIManager.Instance.mEffectLevelUp_UI, new Vector3(1, 0, 6.53f), Quaternion.identity);
				wlPool.Destroy(eff, 3f);
			}
			mProgress.fillAmount = mFromPercent;
		}
	}


	
	public void ChangeTaskMiddle(NormalTaskBar bar) {
		TweenAlpha.Begin(bar.gameObject, 0.5f, 1);
		Vector3 pos = bar.transform.localPosition;
		pos.x = bar.gameObject.GetComponent<UISprite>().localSize.x;
		bar.transform.localPosition = pos;

		iTween.MoveTo(bar.gameObject, iTween.Hash("x", 0, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));

		// This finds the bar's slot so it can be refilled with whatever task User now reports at
		// that index. A bar not in mTaskBar keeps its old content.
		int id = -1;
		for (int i = 0; i < mTaskBar.Length; ++i) {
			if (mTaskBar[i] == bar) {
				id = i;
				break;
			}
		}
		if (id == -1) {
			return;
		}
		TaskManager.PlayerTask[] curTasks = User.Instance.GetCurrentNormalTask();
		bar.Init(this, curTasks[id]);
	}
}
