/*
 * Builds and runs one VIP tier entry in the shop. Init fills the entry's labels from a shop item
 * and the VIP item table, and disables the entry when the user already holds that tier. A click
 * sends a server check, and IsBuyPossible passes result 3 on to PayForBuyVip. That method either
 * deducts in-game cash directly or opens a money charge whose callback confirms the purchase. Both
 * paths reach the two-argument BuyVipCallBack, which applies the tier, grants item rewards and
 * refreshes every shop entry and the VIP label. Init must run first, because every other method
 * reads the fields it sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopVip : MonoBehaviour
{
	/// <summary>
	/// The tier this entry sells. It is compared against User.newVipLevel here and against the
	/// tiers of the other entries after a purchase.
	/// </summary>
	public int mVipLevel { get; set; }
	public UISprite mBuyButn { get; set; }
	private UILabel mLevelTag;
	private GameObject mHotSale;
	private UILabel mBuyLevel;
	private UILabel mVipDesc;
	private UISprite mRewdPic;
	private UILabel mRewdNum;
	private GameObject mBuyFlag;
	
	/// <summary>
	/// Set by Init, which also overwrites its remark with the composed description that is shown
	/// again in the final reward dialog.
	/// </summary>
	public DataPurchase.DataShopItem mDD { get; set; }
	
	public void Init(GameObject gb, DataPurchase.DataShopItem dd)
	{
		mDD = dd;
		
		VIP.vipItem vipItem;
		string shopRemark = string.Empty;
		// arr_id holds 1-based indices into mVipItems, so an id of "3" reads mVipItems[2]. Each
		// item adds one formatted line ending in a newline.
		for (int i = 0; i < dd.arr_id.Length;i++ )
		{
			vipItem = DataManager.Instance.Vips.mVipItems[wlUtil.ToInt(dd.arr_id[i]) -1];
			shopRemark += string.Format(Localization.Get(vipItem.desc),Localization.Get(vipItem.para1),Localization.Get(vipItem.para2)) + "\n";
		}
		
		mDD.remark = shopRemark;
		mVipLevel = dd.vip_level;
		mLevelTag = wlUtil.Find(gb,"question1_pic/Label").GetComponent<UILabel>();
		mBuyLevel = wlUtil.Find(gb,"lb084").GetComponent<UILabel>();
		mVipDesc = wlUtil.Find(gb,"lb085").GetComponent<UILabel>();
		mRewdPic = wlUtil.Find(gb,"question_but/question_rmb").GetComponent<UISprite>();
		mRewdNum = wlUtil.Find(gb,"question_but/lb085").GetComponent<UILabel>();
		mBuyButn = wlUtil.Find(gb,"question_but").GetComponent<UISprite>();
		wlUtil.Find(gb,"question_but/buy_lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gm");
		mBuyFlag = wlUtil.Find(gb,"buy_flag");
		mBuyFlag.GetComponent<UILabel>().text = Localization.Get("lbl_ngui_ygm");
		mHotSale = wlUtil.Find(gb,"remai");
		// The hot-sale marker stays visible only for entries at level 1 or below.
		if(mVipLevel > 1)
		{
			mHotSale.SetActive(false);
		}
		
		mBuyFlag.SetActive(false);
		mRewdNum.text = dd.price_num.ToString();
		
		// Price type 2 uses the cash icon, resized to its original size and then scaled to 0.8.
		// Type 5 uses the rmb icon, and any other type keeps the prefab's sprite.
		if(dd.price_type == 2)
		{
			mRewdPic.spriteName = "cashicon";
			wlUtil.SetOriginSize(mRewdPic);
			mRewdPic.gameObject.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
			
		}
		else if(dd.price_type == 5)
		{
			mRewdPic.spriteName = "shop_icon_rmb";
		}
		mVipDesc.text = shopRemark;
		// Levels outside 1 to 5 leave both labels as they are in the prefab.
		switch(dd.vip_level)
		{
		case 1:
			mLevelTag.text = "1";
			mBuyLevel.text = Localization.Get("lbl_ngui_vip1");
			break;
		case 2:
			mLevelTag.text = "2";
			mBuyLevel.text = Localization.Get("lbl_ngui_vip2");
			break;
		case 3:
			mLevelTag.text ="3";
			mBuyLevel.text = Localization.Get("lbl_ngui_vip3");
			break;
		case 4:
			mLevelTag.text= "4";
			mBuyLevel.text = Localization.Get("lbl_ngui_vip4");
			break;
		case 5:
			mLevelTag.text = "5";
			mBuyLevel.text = Localization.Get("lbl_ngui_vip5");
			break;
		}
		
		// Any tier at or below the user's current tier hides the buy button, shows the purchased
		// flag and disables the UIButton. BuyVipLevel checks isEnabled, so later clicks do
		// nothing.
		if(mVipLevel <= User.Instance.newVipLevel)
		{
			mBuyButn.gameObject.SetActive(false);
			mBuyFlag.SetActive(true);
			mBuyButn.GetComponent<UIButton>().isEnabled = false;
			
		}
		
		UIEventListener.Get(mBuyButn.gameObject).onClick = BuyVipLevel;
			
	}
	
	void BuyVipLevel(GameObject gb)
	{
		if(mBuyButn.GetComponent<UIButton>().isEnabled)
		{
			AudioController.Play("button");
			
			// The loading indicator stays up across the whole chain. Each later handler hides it
			// on its own failure or finish path.
			UIManager.Instance.ShowLoading();
			ActionParam ap = new ActionParam();
			ap["VIPlevel"] = mVipLevel;
			Net.Instance.Send(20012,IsBuyPossible,ap);
		}
	}
	
	/// <summary>
	/// Result 1 reports the tier as already bought, result 3 continues to payment, and a null or
	/// any other result shows a network failure.
	/// </summary>
	void IsBuyPossible(ActionResult actionResult)
	{
		if(actionResult == null)
		{
			UIManager.Instance.HideLoading();
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET,
					Localization.Get("lbl_ngui_wngz"),
					null);
			return;
		}
	
		int result = actionResult.Get<int>("result");
		switch(result)
		{
		case 1:
			UIManager.Instance.HideLoading();
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO,
					Localization.Get("lbl_ngui_ygm"),
					null);
			break;
		case 3:
			PayForBuyVip();
			break;
		default:
			UIManager.Instance.HideLoading();
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET,
					Localization.Get("lbl_ngui_wngz"),
					null);
			return;
		}
	}
	
	void PayForBuyVip()
	{
		if(mDD.price_type == 2)
		{
			
			// The balance is checked against the displayed price text, which Init set from
			// price_num. The deduction then uses price_num itself.
			if(User.Instance.GetCash() < wlUtil.ToInt(mRewdNum.text))
			{
				UIManager.Instance.HideLoading();
				UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.LACK_DIAMOND,
					Localization.Get("lbl_ngui_qsxj"),
					null);
				return;
			}
			User.Instance.SubCash(mDD.price_num);
			// The tier is applied locally before the server is told. PayType.NULL skips the money
			// analytics event inside the callback.
			BuyVipCallBack(true,CommonType.PayType.NULL);
			DCItem.buy(mDD.name,"vip",1,mDD.price_num,"钻石","商城");
		
			//向服务器请求vip购买
			ActionParam ap = new ActionParam();
			ap["VIPlevel"] = mVipLevel;
			ap["orderNum"] = "yes";
			Net.Instance.Send(20013,AfterBuyVIPWithCash,ap);
		}
		else if(mDD.price_type == 5)
		{
			// ChargeMoney reports back through the four-argument BuyVipCallBack overload.
			UIManager.Instance.ChargeMoney((CommonType.PayType)mDD.pay_type,BuyVipCallBack);
		}
		else
		{
			Debug.LogError("cost type for vip is not found");
		}
		
		
	}
	//使用钻石购买
	void AfterBuyVIPWithCash(ActionResult actionResult)
	{
		UIManager.Instance.HideLoading();
		if(actionResult == null)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET,
					Localization.Get("lbl_ngui_wngz"),
					null);
			return;
		}
	
		// Result 0 returns without setting VIPLevelPayed. Every other result, including 1 after
		// its message, records the tier.
		int result = actionResult.Get<int>("result");
		switch(result)
		{
		case 0:
			return;
		case 1:
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO,
					Localization.Get("lbl_ngui_mqwfzf"),
					null);
			break;
	
		default:
			break;
		}
		
		User.Instance.VIPLevelPayed = mVipLevel;
	}
	
	//使用人民币购买
	void AfterBuyVIPWithMoney(ActionResult actionResult)
	{
		UIManager.Instance.HideLoading();
		if(actionResult == null)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET,
					Localization.Get("lbl_ngui_wngz"),
					null);
			return;
		}
	
		// This matches the cash handler, except that result 0 also asks for mail and refreshes the
		// main menu's system mails.
		int result = actionResult.Get<int>("result");
		switch(result)
		{
		case 0:
			FriendManager.Instance.AskForMails(UIManager.Instance.mMainMenuScript.UpdateSystemMails);
			return;
		case 1:
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO,
					Localization.Get("lbl_ngui_mqwfzf"),
					null);
			break;
		default:
			break;
		}
		User.Instance.VIPLevelPayed = mVipLevel;
	}
	
	//回掉参数  bool的表示结果，真就是确认充值，假表示取消充值
	void BuyVipCallBack(bool result,CommonType.PayType iap_id,object param1,object param2)
	{
		// On a confirmed charge, the tier is granted first and then the same request as the cash
		// path is sent, answered by AfterBuyVIPWithMoney. A cancel hides loading and shows a
		// message.
		if(result)
		{
			BuyVipCallBack(true,(CommonType.PayType)mDD.pay_type);
			ActionParam ap = new ActionParam();
			ap["VIPlevel"] = mVipLevel;
			ap["orderNum"] = "yes";
			Net.Instance.Send(20013,AfterBuyVIPWithMoney,ap);
		}
		else
		{
			UIManager.Instance.HideLoading();
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO,
					Localization.Get("lbl_ngui_mqwfzf"),
					null);
		}
	}
	
	public void BuyVipCallBack(bool result,CommonType.PayType iap_id)
	{
		if(result)
		{
			// This request is sent with no result handler and no parameters.
			Net.Instance.Send(20002,null,null);
			if(iap_id != CommonType.PayType.NULL)
			{
				// Any pay type other than VIP4 or VIP5 is logged under the default level name. The
				// price comes from the pay table, keyed by the enum's integer value.
				string levelName = "3级";
				if(iap_id == CommonType.PayType.VIP4)
				{
					levelName = "4级";
				}
				else if(iap_id == CommonType.PayType.VIP5)
				{
					levelName = "5级";
				}
				DCItem.buy("VIP" + levelName,"vip",1,DataManager.Instance.pay.Get(((int)iap_id).ToString()).RMB,"RMB","商城");
			}
			
			User.Instance.vipLevel = mDD.vip_level;//更改VIP级别
	
			for(int i = 0; i < mDD.arr_id.Length;i++)
			{
				VIP.vipItem item =  DataManager.Instance.Vips.mVipItems[wlUtil.ToInt(mDD.arr_id[i]) - 1];
				// Type 1 items add trial time in seconds from para1 in days, so a para1 of 2 gives
				// 172800.
				if(item.type == 1)
				{
					User.Instance.AddTrialTime(1010.ToString(),
					                   (wlUtil.ToInt(item.para1) * 24 * 60 * 60).ToString());
					//首页加载时需要显示的简要信息
					UIManager.Instance.mMainMenuScript.ShowCurInfo();
				}
			}

			// Every shop entry at or below the bought tier is switched to purchased, the same
			// change that refresh makes.
			List<ShopVip> list_v = UIManager.Instance.mShopSceneScript.mShopVips;
			for (int i = 0; i < list_v.Count; i++)
			{
				if (mVipLevel >= list_v[i].mVipLevel)
				{
					list_v[i].mBuyButn.gameObject.SetActive(false);
					list_v[i].mBuyFlag.SetActive(true);
					list_v[i].mBuyButn.GetComponent<UIButton>().isEnabled = false;
				}
			}
	
			UILabel viplabel = UIManager.Instance.mRegAccountScript.mVIPLabel;
	
			User.Instance.Save();
	
			// Levels 1 to 5 set the account label and show the VIP flag. Any other level hides the
			// flag.
			switch(mVipLevel)
			{
			case 1:
				viplabel.text = "1";
				UIManager.Instance.mVipFlag.SetActive(true);
				break;
			case 2:
				viplabel.text = "2";
				UIManager.Instance.mVipFlag.SetActive(true);
				break;
			case 3:
				viplabel.text= "3";
				UIManager.Instance.mVipFlag.SetActive(true);
				break;
			case 4:
				viplabel.text= "4";
				UIManager.Instance.mVipFlag.SetActive(true);
				break;
			case 5:
				viplabel.text = "5";
				UIManager.Instance.mVipFlag.SetActive(true);
				break;
			default:
				UIManager.Instance.mVipFlag.gameObject.SetActive(false);
				break;
			}
	
			UIManager.Instance.mMainMenuScript.UpdateCoinCash();
	
			
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.RECIEVE,
					Localization.Get(mDD.name) + "\n" + mDD.remark,
					null);
		}
	
	}
	
	/// <summary>
	/// This re-applies Init's ownership check. It never re-enables an entry that has already been
	/// disabled.
	/// </summary>
	public void refresh()
	{
		if(mVipLevel <= User.Instance.newVipLevel)
		{
			mBuyButn.gameObject.SetActive(false);
			mBuyFlag.SetActive(true);
			mBuyButn.GetComponent<UIButton>().isEnabled = false;
		}
	}
}
