/*
 * Runs a recharge reward panel with six tiers. Init caches each tier's labels, backgrounds and
 * claim button, resets every isReceive flag to false, and wires one handler per tier. Each
 * advanceN handler checks isReceive[N]: when it is false, the handler closes the panel and turns
 * the shop toggle on. When it is true, the handler grants that tier, hides its button, records the
 * tier in User.mIsAlreadyReward and saves. AddChargeGift passes each grant to the task scene's
 * reward list and opens the popup box only when none is pending.
 */
using UnityEngine;

public class ChargeGiftScene : MonoBehaviour 
{

	/// <summary>
	/// Toggle at shop_down_but; the handlers switch to the shop by setting its value to true.
	/// </summary>
	UIToggle t;
	UISprite mBg;
	GameObject mTanHao;
	public GameObject mSubBg { get; set; }
	/// <summary>
	/// Position captured in Init so that OnHide can restore it.
	/// </summary>
	public Vector3 mSubBgPos { get; set; }
	public UILabel[] mLabel { get; set; }
	public GameObject[] bgGray { get; set; }
	public GameObject[] bgBlue { get; set; }
	public GameObject[] bgDeepblue { get; set; }
	public GameObject[] adBtn { get; set; }

	/// <summary>
	/// Per-tier claim flags, indexed 0-5 like the UI arrays. Init resets them all to false, and the
	/// handlers here only read them.
	/// </summary>
	public bool[] isReceive = new bool[6];
	void Update()
	{
	}

	public void Init()
	{
		mLabel = new UILabel[6];
		bgGray = new GameObject[6];
		bgBlue = new GameObject[6];
		bgDeepblue = new GameObject[6];
		adBtn = new GameObject[6];

		mBg = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/recharge_gift/background1").GetComponent<UISprite>();
		UIManager.Instance.SetBackground(mBg);
		t = wlUtil.Find(UIManager.Instance.UIRoot, "shop_down_but").GetComponent<UIToggle>();
		mSubBg = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/recharge_gift/bg_root");
		mSubBgPos = mSubBg.transform.localPosition;
		// Each tier's UI objects sit under the path background/bg_gray_{i}; for example, tier 2's
		// deep-blue background is bg_gray_2/bg_blue/bg_deepblue.
		for(int i = 0;i < 6;i++) {
			mLabel[i] = wlUtil.Find(mSubBg,"background/bg_gray_"+i.ToString()+"/btn/travel_txt").GetComponent<UILabel>();
			mLabel[i].text = Localization.Get("lbl_ngui_qw");
			bgGray[i] = wlUtil.Find(mSubBg,"background/bg_gray_"+i.ToString());
			bgBlue[i] = wlUtil.Find(mSubBg,"background/bg_gray_"+i.ToString()+"/bg_blue");
			bgDeepblue[i] = wlUtil.Find(mSubBg,"background/bg_gray_"+i.ToString()+"/bg_blue/bg_deepblue");
			adBtn[i] = wlUtil.Find(gameObject,"background/bg_gray_"+i.ToString()+"/btn");
			isReceive[i] = false;
			wlUtil.Find(mSubBg,"background/bg_gray_"+i.ToString()+"/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_cy");
			wlUtil.Find(mSubBg,"background/bg_gray_"+i.ToString()+"/Label/Label1").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_s");
		}
		wlUtil.Find(mSubBg,"background/bg_gray_0/txt_3").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_xwksp");
		wlUtil.Find(mSubBg,"background/bg_gray_1/txt_3").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_xfzsp");
		wlUtil.Find(mSubBg,"background/bg_gray_2/txt_3").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_zs10");
		wlUtil.Find(mSubBg,"background/bg_gray_3/txt_3").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_sbsyyj");
		wlUtil.Find(mSubBg,"background/bg_gray_4/txt_3").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_fxysy");
		wlUtil.Find(mSubBg,"background/bg_gray_5/txt_3").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_ycjsyj");


		UIEventListener.Get(wlUtil.Find(gameObject,"close_item")).onClick = close;
		wlUtil.Find(gameObject,"close_item/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gb");
		UIEventListener.Get(wlUtil.Find(gameObject,"toptxt/shopitem")).onClick = goShop;
		wlUtil.Find(gameObject,"toptxt/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_ljcz");
		wlUtil.Find(gameObject,"toptxt/shopitem/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qsc");

		// One handler per button; the six handlers differ only in index, mRechargeId and the
		// reward they grant.
		UIEventListener.Get(adBtn[0]).onClick = advance0;
		UIEventListener.Get(adBtn[1]).onClick = advance1;
		UIEventListener.Get(adBtn[2]).onClick = advance2;
		UIEventListener.Get(adBtn[3]).onClick = advance3;
		UIEventListener.Get(adBtn[4]).onClick = advance4;
		UIEventListener.Get(adBtn[5]).onClick = advance5;
	}

	/// <summary>
	/// Clears mRechargeId to -1 and shrinks the panel; OnHide does the rest.
	/// </summary>
	private void close(GameObject btn)
	{
		AudioController.Play("button"); 
		UIManager.Instance.mTaskOpCheSceneScript.mRechargeId = -1;
		iTween.ScaleTo(mSubBg, iTween.Hash("scale", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeInBack, "time", 0.2f,
		                                     "oncomplete", "OnHide", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Runs after the 0.2 s shrink. It hides the panel, restores position and scale so the next
	/// opening shows at full size, and sets both main-menu slide flags back to true.
	/// </summary>
	private void OnHide()
	{
		UIManager.Instance.mChargeGift.SetActive(false);
		mSubBg.transform.localPosition = mSubBgPos;
		UIManager.Instance.mMainMenuScript.mIsSlide1 = true;
		UIManager.Instance.mMainMenuScript.mIsSlide2 = true;
		mSubBg.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Closes the panel without a tween, so mSubBg keeps its scale and position.
	/// </summary>
	private void goShop(GameObject btn)
	{
		AudioController.Play("button");
		UIManager.Instance.mChargeGift.SetActive(false);
		t.value = true;
	}

	private void advance0(GameObject btn)
	{

		Debug.Log(User.Instance.chargemoney);
		AudioController.Play("button"); 
		// A tier that cannot be claimed sends the player to the shop instead of granting anything.
		if(isReceive[0]==false) {
			UIManager.Instance.mChargeGift.SetActive(false);
			t.value = true;
		} else {
			// Claim path. mRechargeId is -1 for tiers 0-2 and 7, 6 and 8 for tiers 3, 4 and 5. The
			// claim button and blue background are hidden, User.GetChargeReward is called with the
			// tier, the popup reward is queued, the tier index is added to mIsAlreadyReward as a
			// string key, and the user is saved last.
			UIManager.Instance.mTaskOpCheSceneScript.mRechargeId = -1;
			adBtn[0].SetActive(false);
			bgBlue[0].SetActive(false);
			User.Instance.GetChargeReward(0);
			// The arguments are title, desc, tpye, param and num, passed straight on to the task
			// scene's AddReward. Tiers 0 and 1 differ only in param (1008 and 1007).
			AddChargeGift(CommonType.TitleType.RECIEVE,"获得角色碎片",3,1008,2);
			User.Instance.mIsAlreadyReward.Add(0.ToString(),string.Empty);
			ShowTanhao();
			User.Instance.Save();
		}

	}

	private void advance1(GameObject btn)
	{

		Debug.Log(User.Instance.chargemoney);
		AudioController.Play("button"); 
		if(isReceive[1]==false) {
			UIManager.Instance.mChargeGift.SetActive(false);
			t.value = true;
		} else {
			UIManager.Instance.mTaskOpCheSceneScript.mRechargeId = -1;
			adBtn[1].SetActive(false);
			bgBlue[1].SetActive(false);
			User.Instance.GetChargeReward(1);
			AddChargeGift(CommonType.TitleType.RECIEVE,"获得角色碎片",3,1007,2);
			User.Instance.mIsAlreadyReward.Add(1.ToString(),string.Empty);
			ShowTanhao();
			User.Instance.Save();
		} 

	}

	private void advance2(GameObject btn)
	{
		Debug.Log(User.Instance.chargemoney);
		AudioController.Play("button"); 
		if(isReceive[2]==false) {
			UIManager.Instance.mChargeGift.SetActive(false);
			t.value = true;
		} else {
			UIManager.Instance.mTaskOpCheSceneScript.mRechargeId = -1;
			adBtn[2].SetActive(false);
			bgBlue[2].SetActive(false);
			User.Instance.GetChargeReward(2);
			AddChargeGift(CommonType.TitleType.RECIEVE,"获得物品",2,0,10);
			User.Instance.mIsAlreadyReward.Add(2.ToString(),string.Empty);
			ShowTanhao();
			User.Instance.Save();
		}
	}

	private void advance3(GameObject btn)
	{
		Debug.Log(User.Instance.chargemoney);
		AudioController.Play("button"); 
		if(isReceive[3]==false) {
			UIManager.Instance.mChargeGift.SetActive(false);
			t.value = true;
		} else {
			UIManager.Instance.mTaskOpCheSceneScript.mRechargeId = 7;
			adBtn[3].SetActive(false);
			bgBlue[3].SetActive(false);
			User.Instance.GetChargeReward(3);
			AddChargeGift(CommonType.TitleType.RECIEVE,"获得双倍收益",7,0,0);
			Debug.Log(Player.Instance.isDoubleEarn);
			User.Instance.mIsAlreadyReward.Add(3.ToString(),string.Empty);
			ShowTanhao();
			User.Instance.Save();
		}
	}

	private void advance4(GameObject btn)
	{
		Debug.Log(User.Instance.chargemoney);
		AudioController.Play("button"); 
		if(isReceive[4]==false) {
			UIManager.Instance.mChargeGift.SetActive(false);
			t.value = true;
		} else {
			UIManager.Instance.mTaskOpCheSceneScript.mRechargeId = 6;
			adBtn[4].SetActive(false);
			bgBlue[4].SetActive(false);
			User.Instance.GetChargeReward(4);
			AddChargeGift(CommonType.TitleType.RECIEVE,"获得试用角色",6,1004,2592000);
			User.Instance.mIsAlreadyReward.Add(4.ToString(),string.Empty);
			ShowTanhao();
			User.Instance.Save();
		}
	}

	private void advance5(GameObject btn)
	{
		Debug.Log(User.Instance.chargemoney);
		AudioController.Play("button"); 
		if(isReceive[5]==false) {
			UIManager.Instance.mChargeGift.SetActive(false);
			t.value = true;
		} else {
			UIManager.Instance.mTaskOpCheSceneScript.mRechargeId = 8;
			adBtn[5].SetActive(false);
			bgBlue[5].SetActive(false);
			User.Instance.GetChargeReward(5);
			AddChargeGift(CommonType.TitleType.RECIEVE,"获得隐藏角色",8,0,0);
			User.Instance.mIsAlreadyReward.Add(5.ToString(),string.Empty);
			ShowTanhao();
			User.Instance.Save();
		}
	}

	/// <summary>
	/// Called after each claim; it only calls User._CompareTanhaoDic.
	/// </summary>
	void ShowTanhao()
	{
		User.Instance._CompareTanhaoDic();
	}

	/// <summary>
	/// Queues a reward entry. Once flag is set, later calls only add rewards and do not call
	/// ShowPopBox again.
	/// </summary>
	public void AddChargeGift(CommonType.TitleType title, string desc, int tpye, int param, int num)
	{
		UIManager.Instance.mTaskOpCheSceneScript.AddReward(title, desc, tpye, param, num);
		if (!UIManager.Instance.mTaskOpCheSceneScript.flag)
		{
			UIManager.Instance.mTaskOpCheSceneScript.flag = true;
			UIManager.Instance.ShowPopBox(null);
		}
	}
}
