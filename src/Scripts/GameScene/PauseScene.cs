/*
 * Drives the in-game pause panel. Init wires the continue, settings, coin and cash buttons and
 * caches the number widgets, labels and sprites under the panel's "box" and "box2" children.
 * InitFindData and InitStageData then refill those widgets from the player, user and level data.
 * Init must run first, because the other methods use the references and the three-slot arrays it
 * creates. Leaving the panel goes either to the settings screen through Setting or back to play
 * through ContinueGame.
 */
using UnityEngine;

public class PauseScene : MonoBehaviour
{
	public wlNumber mCurCoin { get; set; }
	public wlNumber mCurDistance { get; set; }
	public wlNumber mCurScore { get; set; }
	
	public GameObject mBox1 { get; set; }
	public GameObject mBox2 { get; set; }
	
	public UILabel mStageName { get; set; }
	public UILabel[] mPhaseNum { get; set; }
	public UILabel mTaskDesc { get; set; }
	public UISprite mTaskPic { get; set; }
	public UISprite[] mCapsule { get; set; }
	public UISprite mTaskProgress { get; set; }
	
	public UITexture mStagePic { get; set; }

	/// <summary>
	/// Every lookup is a path below the pause panel or one of its two boxes, so renaming a child in
	/// the scene breaks the matching Find. The three rows under the first box feed the score,
	/// distance and coin number widgets; the second box holds the stage summary.
	/// </summary>
	public void Init()
	{
		UIEventListener.Get(wlUtil.Find(UIManager.Instance.mPauseScene, "continue")).onClick = PressContinue;
		wlUtil.Find(UIManager.Instance.mPauseScene, "continue/lb191").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jxyx");

		UIEventListener.Get(wlUtil.Find(UIManager.Instance.mPauseScene, "other_setting_but")).onClick = Setting;
		wlUtil.Find(UIManager.Instance.mPauseScene, "other_setting_but/lb191").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sz");
		
		UIEventListener.Get(wlUtil.Find(UIManager.Instance.mPauseScene, "coin_btn")).onClick = Coin;
		
		UIEventListener.Get(wlUtil.Find(UIManager.Instance.mPauseScene, "cash_btn")).onClick = Cash;

		mBox1 = wlUtil.Find(UIManager.Instance.mPauseScene, "box");
		mBox2 = wlUtil.Find(UIManager.Instance.mPauseScene, "box2");
		
		mCurScore = wlNumber.CreateFromUISprite(wlUtil.Find(mBox1, "box1/lb186/lb181").GetComponent<UISprite>());
		mCurDistance = wlNumber.CreateFromUISprite(wlUtil.Find(mBox1, "box2/lb186/lb181").GetComponent<UISprite>());
		mCurCoin = wlNumber.CreateFromUISprite(wlUtil.Find(mBox1, "box3/lb186/lb181").GetComponent<UISprite>());
		
		// Both arrays have three slots, matching the three phase labels, the three capsule icons
		// and the three phase values InitStageData reads.
		mPhaseNum = new UILabel[3];
		mCapsule = new UISprite[3];
		
		mStageName = wlUtil.Find(mBox2, "background/bg_yellow/level_lb").GetComponent<UILabel>();
		mPhaseNum[0] = wlUtil.Find(mBox2, "background/bg_yellow/progressbg/info1/num").GetComponent<UILabel>();
		mPhaseNum[1] = wlUtil.Find(mBox2, "background/bg_yellow/progressbg/info2/num").GetComponent<UILabel>();
		mPhaseNum[2] = wlUtil.Find(mBox2, "background/bg_yellow/progressbg/info3/num").GetComponent<UILabel>();
		
		mCapsule[0] = wlUtil.Find(mBox2, "background/bg_yellow/progressbg/icon1").GetComponent<UISprite>();
		mCapsule[1] = wlUtil.Find(mBox2, "background/bg_yellow/progressbg/icon2").GetComponent<UISprite>();
		mCapsule[2] = wlUtil.Find(mBox2, "background/bg_yellow/progressbg/icon3").GetComponent<UISprite>();
		
		mTaskPic = wlUtil.Find(mBox2, "background/bg_yellow/progressbg/red_quan/icon").GetComponent<UISprite>();
		mTaskProgress = wlUtil.Find(mBox2, "background/bg_yellow/progressbg/progress").GetComponent<UISprite>();
		
		mStagePic =  wlUtil.Find(mBox2, "background/bg_yellow/map_background/map").GetComponent<UITexture>();
		mTaskDesc =  wlUtil.Find(mBox2, "background/bg_yellow/task_lb").GetComponent<UILabel>();

		wlUtil.Find(mBox2, "background/bg_yellow/task").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_rw");
		
		mCurScore.text = Player.Instance.GetCurScore().ToString();
		mCurDistance.text = Player.Instance.GetTotalDistance().ToString();
		mCurCoin.text = Player.Instance.GetCurCoin().ToString();
	}
	
	/// <summary>
	/// Refreshes the three totals for a new pause and hides the speed panel. The distance is cast
	/// to int before display, so a fractional distance such as 123.7 appears as 123.
	/// </summary>
	public void InitFindData()
	{
		mCurScore.text = Player.Instance.GetCurScore().ToString();
		mCurDistance.text = ((int)Player.Instance.GetTotalDistance()).ToString();
		mCurCoin.text = Player.Instance.GetCurCoin().ToString();

		UIManager.Instance.mGameMainScript.mInitSpeedPanel.HidePanel();
	}
	
	public void InitStageData()
	{
		// The current stage number, as a string key, selects the level row. The phase stored for
		// that stage drives both the capsule icons and the task text.
		int inStageNum = User.Instance.GetInGameStage();
		GameLevel.Level thatGameLevel = DataManager.Instance.gameLevel.Get(inStageNum.ToString());
		int stagePhase = User.Instance.GetStagePhase(inStageNum);
		for(int i=0; i<3; ++i)
		{
			mPhaseNum[i].text = thatGameLevel.phase[i].ToString();
		}	
		// The picture is loaded from Resources under "ui/", and the widget is resized to the
		// texture's own pixel size.
		Texture pauseStageTex = (Texture)Resources.Load("ui/" + thatGameLevel.unlock_stage_pic);
		mStagePic.mainTexture = pauseStageTex;
		mStagePic.SetDimensions(pauseStageTex.width, pauseStageTex.height);              
		UIManager.Instance.mGameMainScript.mInitSpeedPanel.HidePanel();

		mTaskPic.spriteName = thatGameLevel.task_pic;
		wlUtil.SetOriginSize(mTaskPic);

		// A capsule gets "Capsule (4)" when its index is at most stagePhase-2, and "Capsule (3)"
		// otherwise. With stagePhase 1 none get it, with 2 only the first, with 3 the first two,
		// and with 4 all three.
		for(int i=0; i<mCapsule.Length; ++i)
		{
			if(i > stagePhase-2)
			{
				mCapsule[i].spriteName = "Capsule (3)";
			}
			else
			{
				mCapsule[i].spriteName = "Capsule (4)";
			}
		}
		
		mStageName.text = inStageNum.ToString() + "、" + Localization.Get(thatGameLevel.level_name);

		mTaskProgress.fillAmount = UIManager.Instance.mGameMainScript.mTaskProgress.fillAmount;
		
		// Phase 4 is clamped to 3 so that the index stagePhase-1 stays within the three phase
		// entries. For example, phase 2 formats the localized task text with phase[1].
		if(stagePhase == 4)
			stagePhase = 3;
		mTaskDesc.text = string.Format(Localization.Get(thatGameLevel.task_desc), thatGameLevel.phase[stagePhase-1]);
	}
	
	public void Setting(GameObject btn)
	{
		AudioController.Play("button");

		// optionCanBeNone is switched on only long enough to clear the toggle, then restored. With
		// the flag off, NGUI keeps one toggle of a group on, so the value could not be cleared
		// directly.
		wlUtil.Find(UIManager.Instance.UIRoot, "but_othergift").GetComponent<UIToggle>().optionCanBeNone = true;
		wlUtil.Find(UIManager.Instance.UIRoot, "but_othergift").GetComponent<UIToggle>().value = false;
		wlUtil.Find(UIManager.Instance.UIRoot, "but_othergift").GetComponent<UIToggle>().optionCanBeNone = false;

		wlUtil.Find(UIManager.Instance.UIRoot, "but_otherhelp").GetComponent<UIToggle>().optionCanBeNone = true;
		wlUtil.Find(UIManager.Instance.UIRoot, "but_otherhelp").GetComponent<UIToggle>().value = false;
		wlUtil.Find(UIManager.Instance.UIRoot, "but_otherhelp").GetComponent<UIToggle>().optionCanBeNone = false;

		wlUtil.Find(UIManager.Instance.UIRoot, "but_othersetting").GetComponent<UIToggle>().value = true;
		
		UIManager.Instance.mMainMenuScript.mRedSpot.SetActive(false);
		// The gift, about and help entries are hidden, and the settings button takes the help
		// button's world position. The page then shows only the settings entry in that slot, under
		// the pause title.
		UIManager.Instance.mSetSceneScript.mBtnGift.SetActive(false);
		UIManager.Instance.mSetSceneScript.AboutBar.SetActive(false);
		UIManager.Instance.mSetSceneScript.mBtnHelp.SetActive(false);
		Vector3 vec = UIManager.Instance.mSetSceneScript.mBtnHelp.transform.position;
		UIManager.Instance.mSetSceneScript.mPauseTitle.SetActive(true);
		UIManager.Instance.mSetSceneScript.mBtnSet.transform.position = vec;
       	UIManager.Instance.mPauseScene.SetActive(false);
		UIManager.Instance.mBackgroundImage.gameObject.SetActive(false);
        UIManager.Instance.mMenurole.SetActive(false);
        UIManager.Instance.mMainMenus.SetActive(true);
		UIManager.Instance.mSetScene.SetActive(true);
		UIManager.Instance.mSetSceneScript.mSetbg.SetActive(false);
		
		// The settings page's bottom button gets the same localized text as the pause panel's
		// continue button.
		wlUtil.Find(UIManager.Instance.UIRoot, "mainmenu/menus/menuother/othersetting/set_title_down/btn/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_jxyx");
	}
	
	/// <summary>
	/// Cash and Coin only play the click sound.
	/// </summary>
	public void Cash(GameObject btn)
	{
		AudioController.Play("button");
	}
	
	public void Coin(GameObject btn)
	{
		AudioController.Play("button");
	}
	
	public void PressContinue(GameObject btn)
	{
		ContinueGame();
	}
	
	/// <summary>
	/// Hides this panel, calls the countdown script's test method and resumes the music with an
	/// argument of 0.5. PressContinue routes the continue button here.
	/// </summary>
	public void ContinueGame()
	{
		AudioController.Play("button");
		gameObject.SetActive(false);
		
		UIManager.Instance.mCountDownSceneScript.test();
		AudioController.UnpauseMusic(.5f);
	}
}
