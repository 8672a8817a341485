/*
 * Runs a challenge flow in three stages: a pre-run panel with the target score, reward and entry
 * cost, an in-game countdown bar, and a success or failure panel. Init must run first, to cache
 * every UI reference and register with Player. InitChallengeScene then fills the panel from a
 * DataChallenge.ChallengeItem kept in mCurChallenge, which acceptChallenge and InitChallengeInGame
 * read later. During play, processScore counts the target down and, when it reaches zero, writes
 * the result flags to User. User.Instance.mNewChallenge is the shared state: 1 after accepting, 0
 * after giving up and 2 after completing, and the closing code uses 2 to pick the success panel
 * over the failure panel.
 */
using UnityEngine;


public class ChallengeScene : MonoBehaviour 
{
	/// <summary>
	/// Score needed to shrink the progress bar by one unit. InitChallengeInGame sets it to the
	/// target score / 244, so a target of 2440 gives 10.
	/// </summary>
	private int mScorePerPixel;
	/// <summary>
	/// Score gathered since the bar last shrank. It is reset to 0 each time it is turned into bar
	/// width.
	/// </summary>
	private int mScoreInOneGame;
	private Vector3 mTargetEndPos;
	/// <summary>
	/// The challenge now shown. It is assigned only after the affordability checks in
	/// InitChallengeScene pass, and is then read for the cost on accept and for the target when the
	/// in-game bar starts.
	/// </summary>
	public DataChallenge.ChallengeItem mCurChallenge;

	public GameObject mChallengeScene {get; set;}
	public GameObject mBodyBox {get; set;}
	public GameObject mBg {get; set;}
	public GameObject mChallengeDetl {get; set;}
	public GameObject mChallengeFail {get; set;}
	public GameObject mChallengeSuc {get; set;}

	public UILabel mTargetScore {get; set;}
	public UISprite[] mRewards {get; set;}
	public UISprite[] mSucRewards {get; set;}
	public GameObject mChallengeBtn {get; set;}
	public UISprite[] mChallengeCost {get; set;}
	public GameObject mGiveUpBtn {get; set;}

	public GameObject mGoShopBtn {get; set;}
	public GameObject mGoUpdateBtn {get; set;}
	public GameObject mConfirmBtn {get; set;}
	public GameObject mLights {get; set;}

	public GameObject mChallengeInGame {get; set;}
	public wlNumber mScoreInGame {get; set;}
	public UISprite mProcessBar {get; set;}
	public GameObject mRight {get; set;}

	public void Init()
	{
		Player.Instance.mChallengeObject = this;

		// Each array holds five sprites: index 0 is the currency icon, and indexes 1-4 are the
		// digit sprites found as children named no1 to no4.
		mRewards = new UISprite[5];
		mSucRewards = new UISprite[5];
		mChallengeCost = new UISprite[5];

		// In-game HUD: the remaining-score number, the red bar that shrinks toward zero, and a
		// "right" object that is shown on completion.
		mChallengeInGame = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/ingame_main/challenge_score");
		mRight = wlUtil.Find(mChallengeInGame, "right");
		mScoreInGame = wlNumber.CreateFromUISprite(wlUtil.Find(mChallengeInGame, "no").GetComponent<UISprite>());
		mProcessBar = wlUtil.Find(mChallengeInGame, "red_bar").GetComponent<UISprite>();

		mChallengeScene = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/challenge_scene");
		mChallengeDetl = wlUtil.Find(mChallengeScene, "challenge_detail");
		wlUtil.Find(mChallengeScene, "challenge_detail/target_part1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_mb");
		wlUtil.Find(mChallengeScene, "challenge_detail/reward_part1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jl");
		mTargetScore = wlUtil.Find(mChallengeDetl, "target_part2").GetComponent<UILabel>();
		mRewards[0] = wlUtil.Find(mChallengeDetl, "reward_pic").GetComponent<UISprite>();
		for (int i = 1; i < 5; ++i)
		{
			mRewards[i] = wlUtil.Find(mRewards[0].gameObject, string.Format("no{0}",i)).GetComponent<UISprite>();
		}
		mChallengeBtn = wlUtil.Find(mChallengeDetl, "challenge_btn");
		wlUtil.Find(mChallengeDetl,"challenge_btn/part1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_tz");
		mChallengeCost[0] = wlUtil.Find(mChallengeBtn, "part2").GetComponent<UISprite>();
		for (int i = 1; i < 5; ++i)
		{
			mChallengeCost[i] = wlUtil.Find(mChallengeBtn, string.Format("no{0}",i)).GetComponent<UISprite>();
		}
		mGiveUpBtn = wlUtil.Find(mChallengeDetl, "giveup_btn");
		wlUtil.Find(mChallengeDetl,"giveup_btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_fq");

		mChallengeFail = wlUtil.Find(mChallengeScene, "challenge_fail");
		wlUtil.Find(mChallengeScene, "challenge_fail/text").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_aljy");
		mGoShopBtn = wlUtil.Find(mChallengeFail, "goshop_btn");
		wlUtil.Find(mChallengeFail,"goshop_btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qsc");
		mGoUpdateBtn = wlUtil.Find(mChallengeFail, "goupdate_btn");
		wlUtil.Find(mChallengeFail,"goupdate_btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qsj");

		mChallengeSuc = wlUtil.Find(mChallengeScene, "challenge_suc");
		wlUtil.Find(mChallengeScene, "challenge_suc/congratulation").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gxnhd");
		mSucRewards[0] = wlUtil.Find(mChallengeSuc, "reward_pic").GetComponent<UISprite>();
		for (int i = 1; i < 5; ++i)
		{
			mSucRewards[i] = wlUtil.Find(mSucRewards[0].gameObject, string.Format("no{0}",i)).GetComponent<UISprite>();
		}
		mConfirmBtn = wlUtil.Find(mChallengeSuc, "confirm_btn");
		wlUtil.Find(mChallengeSuc,"confirm_btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qr");

		mBodyBox = wlUtil.Find(mChallengeScene, "main_body");
		mLights = wlUtil.Find(mBodyBox, "GameObject");
		// The lights stay hidden until InitChallengeSuc shows them and sets them spinning.
		mLights.SetActive(false);


		// The whole scene starts hidden; InitChallengeScene activates it.
		mChallengeScene.SetActive(false);
	}

	/// <summary>
	/// Called with each score gain during a challenge run. It adds a flat 100 to the gain, counts
	/// the total off the remaining target, and then either finishes the challenge or shrinks the
	/// bar.
	/// </summary>
	public void processScore( int score )
	{
		score += 100;
		// Completion happens when the remaining target would drop to zero or below. The number and
		// bar are pinned to 0 and the result flags are written; mNewChallenge = 2 marks success
		// for closeCongratulate and OnClose.
		if(mScoreInGame.num - score <= 0)
		{
			mScoreInGame.num = 0;
			mProcessBar.width = 0;
			mRight.SetActive(true);
			User.Instance.mAcceptChallenge = false;
			User.Instance.challengeFlag = 1;
			User.Instance.mLastChallengeFlag = 1;
			User.Instance.mNewChallenge = 2;
		}
		else
		{
			mScoreInGame.num -= score;
			mScoreInOneGame += score;
			// The bar shrinks in whole units once enough score builds up. With mScorePerPixel 10,
			// processScore(20) adds 120, so the width drops by 12 and the accumulator goes back to
			// 0.
			if(mScoreInOneGame >= mScorePerPixel)
			{
				mProcessBar.width -= mScoreInOneGame / mScorePerPixel;
				mScoreInOneGame = 0;
			}

		}


	}

	/// <summary>
	/// Shows the pre-run panel for dc, or stops early if the player cannot pay its cost.
	/// </summary>
	public void InitChallengeScene( DataChallenge.ChallengeItem dc )
	{

		// Type 1 is paid in coins and type 2 in cash. If the balance is short, play resumes, the
		// speed panel returns, and mCurChallenge keeps its previous value.
		if(dc.type == 1 && User.Instance.GetCoin() < dc.cost)
		{
			Player.Instance.Resume();
			//can't start challenge
			UIManager.Instance.mGameMainScript.mInitSpeedPanel.ShowPanel();
			return;
		}
		if(dc.type == 2 && User.Instance.GetCash() < dc.cost)
		{
			Player.Instance.Resume();
			//can't start challenge
			UIManager.Instance.mGameMainScript.mInitSpeedPanel.ShowPanel();
			return;
		}

		mCurChallenge = dc;
		mTargetScore.text = dc.score.ToString();
		// Any type other than 1 shows the cash icon.
		mRewards[0].spriteName = dc.type == 1 ? "coinicon" : "cashicon";
		mSucRewards[0].spriteName = dc.type == 1 ? "coinicon" : "cashicon";

		// Splits the reward into four decimal digits, from thousands down to units. A value above
		// 9999 leaves a number greater than 9 in the first slot.
		int[] tmpScore = new int[4]{dc.reward / 1000, dc.reward % 1000 / 100, dc.reward % 100 / 10, dc.reward % 10};
		int i = 0;
		int j = 0;
		for(; i < 4; ++i)
		{
			// Leading zeros are skipped, the digits are packed into slots from 1 upward, and
			// unused trailing slots are hidden. Reward 50 gives digits 0,0,5,0: slots 4 and 3 are
			// hidden, then slot 1 gets "5_4" and slot 2 gets "0_4". A reward of 0 hides all four
			// digit slots.
			if(tmpScore[i] > 0 || j != 0)
			{
				mRewards[j + 1].spriteName = string.Format("{0}_4",tmpScore[i]);
				mRewards[1 + j].gameObject.SetActive(true);

				mSucRewards[j + 1].spriteName = string.Format("{0}_4",tmpScore[i]);
				mSucRewards[1 + j].gameObject.SetActive(true);
				++j;
			}
			else
			{
				mRewards[4 - i].gameObject.SetActive(false);
				mSucRewards[4 - i].gameObject.SetActive(false);
			}
		}

		mChallengeCost[0].spriteName = dc.type == 1 ? "coinicon" : "cashicon";
		// The cost digits are laid out on the challenge button in the same way.
		tmpScore = new int[4]{dc.cost / 1000, dc.cost % 1000 / 100, dc.cost % 100 / 10, dc.cost % 10};

		i = 0;
		j = 0;
		for(; i < 4; ++i)
		{
			if(tmpScore[i] > 0 || j != 0)
			{
				mChallengeCost[1 + j].spriteName = string.Format("{0}_4",tmpScore[i]);
				mChallengeCost[1 + j].gameObject.SetActive(true);
				++j;
			}
			else
			{
				mChallengeCost[4 - i].gameObject.SetActive(false);
			}
		}

		// Only the detail view is shown; success and failure panels left over from an earlier
		// challenge are hidden.
		mChallengeFail.SetActive(false);
		mChallengeSuc.SetActive(false);
		mChallengeDetl.SetActive(true);
		mChallengeScene.SetActive(true);


		mChallengeInGame.SetActive(false);

		// Both objects pop in from zero scale to their current scale. This relies on OnHide or
		// OnClose having reset them to 1 after a shrink.
		iTween.ScaleFrom(mBodyBox,iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
		iTween.ScaleFrom(mChallengeDetl,iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
		// Assigning onClick replaces the previous handler, so repeated calls do not stack click
		// handlers.
		UIEventListener.Get(mChallengeBtn).onClick = acceptChallenge;
		UIEventListener.Get(mGiveUpBtn).onClick = giveupChallenge;

		UIManager.Instance.mGameMainScript.mInitSpeedPanel.HidePanel();
	}

	/// <summary>
	/// Takes the entry cost in the challenge's currency and marks the challenge accepted
	/// (mNewChallenge 1). It uses up one of User.challengeSum, starts the in-game bar, and then
	/// shrinks the panel away.
	/// </summary>
	private void acceptChallenge(GameObject btn)
	{
		if(mCurChallenge.type == 1)
		{
			User.Instance.SubCoin(mCurChallenge.cost);
		}
		else if(mCurChallenge.type == 2)
		{
			User.Instance.SubCash(mCurChallenge.cost);
		}
		User.Instance.mAcceptChallenge = true;
		User.Instance.mNewChallenge = 1;
		User.Instance.challengeSum--;
		Debug.Log("accept new challenge, the challenge score: " + User.Instance.challengeScore);
		Debug.LogError("the left challenge times: " + User.Instance.challengeSum);

		InitChallengeInGame();


		iTween.ScaleTo(mBodyBox,iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.linear, "time", 0.15f));
		// Only this second tween carries the callback, so OnHide runs once, when the 0.15 s
		// shrinks end.
		iTween.ScaleTo(mChallengeDetl,iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.linear, "time", 0.15f,
		                                       			"oncomplete","OnHide","oncompletetarget", gameObject));
	}

	/// <summary>
	/// Finishes an accept or a give-up. It hides the scene, restores the scales that the shrink
	/// left at zero so the next InitChallengeScene pop-in is visible, and resumes play.
	/// </summary>
	private void OnHide()
	{
		mChallengeScene.SetActive(false);
		mBodyBox.transform.localScale = new Vector3(1,1,1);
		mChallengeDetl.transform.localScale = new Vector3(1,1,1);


		Player.Instance.Resume();
		UIManager.Instance.mGameMainScript.mInitSpeedPanel.ShowPanel();
	}

	/// <summary>
	/// Declines the challenge: no currency is taken, challengeSum is unchanged, and mNewChallenge
	/// is set to 0.
	/// </summary>
	private void giveupChallenge(GameObject btn)
	{
		User.Instance.mAcceptChallenge = false;
		User.Instance.mNewChallenge = 0;

		iTween.ScaleTo(mBodyBox,iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.linear, "time", 0.15f));
		iTween.ScaleTo(mChallengeDetl,iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.linear, "time", 0.15f,
		                                          "oncomplete","OnHide","oncompletetarget", gameObject));
	}

	/// <summary>
	/// Starts the countdown HUD from the full target; it is called from acceptChallenge after
	/// mCurChallenge is set. The bar starts at width 241, while the per-unit score is the target
	/// divided by 244.
	/// </summary>
	public void InitChallengeInGame()
	{
		mScoreInGame.num = mCurChallenge.score;
		mScoreInOneGame = 0;
		mProcessBar.width = 241;
		mScorePerPixel = mCurChallenge.score / 244;
		mRight.SetActive(false);
		mChallengeInGame.SetActive(true);

		// Slides the HUD in from x = 2.
		iTween.MoveFrom(mChallengeInGame,iTween.Hash("x",2f,"easetype", iTween.EaseType.linear, "time", 0.3f));
	}

	/// <summary>
	/// Shows the success panel in place of the detail and failure panels, and starts the lights
	/// spinning.
	/// </summary>
	public void InitChallengeSuc()
	{
		mChallengeSuc.SetActive(true);
		mChallengeDetl.SetActive(false);
		mChallengeFail.SetActive(false);
		mLights.SetActive(true);
		UIEventListener.Get(mConfirmBtn).onClick = closeCongratulate;

		// Stopping earlier tweens first keeps repeated calls from stacking rotations. The spin is
		// one full turn every 3000 s, looping.
		iTween.Stop(mLights);
		iTween.RotateBy(mLights,iTween.Hash("z",360,"time",3000f,"easetype",iTween.EaseType.linear,"looptype",iTween.LoopType.loop));
	}

	/// <summary>
	/// Shrinks the body and whichever result panel mNewChallenge selects (2 = success, anything
	/// else = failure); OnClose runs when that finishes.
	/// </summary>
	private void closeCongratulate(GameObject btn)
	{
		mLights.SetActive(false);
		iTween.ScaleTo(mBodyBox,iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeInBack, "time", 0.3f));
		iTween.ScaleTo(User.Instance.mNewChallenge == 2 ? mChallengeSuc : mChallengeFail,
		                iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeInBack, "time", 0.3f,
		                                      "oncomplete","OnClose","oncompletetarget", gameObject));
	}

	/// <summary>
	/// Hides the scene, re-enables the game-result shop and restart buttons, and restores the
	/// scales that closeCongratulate shrank to zero.
	/// </summary>
	private void OnClose()
	{
		mChallengeScene.SetActive(false);
		wlUtil.Find(UIManager.Instance.UIRoot, "game_result/enter_shop").SetActive(true);
		wlUtil.Find(UIManager.Instance.UIRoot, "game_result/restart").SetActive(true);
		(User.Instance.mNewChallenge == 2 ? mChallengeSuc : mChallengeFail).transform.localScale = new Vector3(1,1,1);
		mBodyBox.transform.localScale = new Vector3(1,1,1);
		Debug.Log("***************");
	}
}
