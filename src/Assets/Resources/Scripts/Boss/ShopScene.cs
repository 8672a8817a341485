/*
 * Builds and drives the shop menu. Init finds the shop UI and fills the cash, coin, VIP and item
 * tabs from the purchase data. It also hooks the tab toggles and the main shop button. Each buy
 * button carries its DataShopItem in UIEventListener.parameter, so BuyCash and BuyCoin read the
 * offer back from the clicked button. Charged offers go through UIManager.ChargeMoney and come
 * back through the matching callback, while coin offers priced in cash are settled on the spot.
 * Init must run first, because the callbacks depend on menushop and the first-offer buttons it
 * stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopScene : MonoBehaviour
{
	/// <summary>
	/// One ShopItem per Item-type offer, in data order; RefreshItemPositions stacks them in this
	/// order and opening the shop refreshes each one's content.
	/// </summary>
	public List<ShopItem> mShopItems = new List<ShopItem>();
	/// <summary>
	/// VIP rows cloned from the question1 template; the VIP toggle refreshes and animates them in
	/// list order.
	/// </summary>
	public List<ShopVip> mShopVips = new List<ShopVip>();
	/// <summary>
	/// Label arrays for cash and gold share the index order of the offers returned by GetTypeItems
	/// for that shop type.
	/// </summary>
	public UILabel[] mCashNum { get; set; }
	public UILabel[] mCashPrice { get; set; }
	public UILabel[] mGoldNum { get; set; }
	public UILabel[] mGoldPrice { get; set; }
	/// <summary>
	/// Both prototypes serve only as clone sources inside Init, which destroys both panels after
	/// every item is cloned.
	/// </summary>
	public GameObject mMultiLevelProto { get; set; }
	public GameObject mOneLevelProto { get; set; }

	/// <summary>
	/// Template row for VIP offers; it is hidden after cloning but its x position is still read
	/// when the VIP tab is left.
	/// </summary>
	public GameObject mTwoLabelVip { get; set; }
	public GameObject mThreeLabelVip { get; set; }

	public UIToggle mShopBtn { get; set; }

	public GameObject mVip_panel { get; set; }
	/// <summary>
	/// Buy button of the first cash row; BuyCashCallBack compares the clicked button against it to
	/// detect a first-offer purchase.
	/// </summary>
	private GameObject mCashSaleBtn;
	private GameObject mCoinSaleBtn;
	/// <summary>
	/// Top edge for stacking shop items: the Panel1 prototype position raised by 20% of its
	/// collider height.
	/// </summary>
	public Vector3 mItemStartPos;

	GameObject menushop;
	public void Init()
	{
		menushop = wlUtil.Find(UIManager.Instance.UIRoot, "menushop");
		mShopBtn = wlUtil.Find(UIManager.Instance.mMainMenuBtn, "shop_down_but").GetComponent<UIToggle>();
		UIToggle cashToggle = wlUtil.Find(menushop, "shop_title/btn_cash").GetComponent<UIToggle>();
		UIToggle coinToggle = wlUtil.Find(menushop, "shop_title/btn_coin").GetComponent<UIToggle>();
		UIToggle vipToggle = wlUtil.Find(menushop, "shop_title/but_role").GetComponent<UIToggle>();
		UIToggle itemToggle = wlUtil.Find(menushop, "shop_title/but_item").GetComponent<UIToggle>();
		
		// Whenever the shop opens, any other selected tab is switched off, the cash tab is
		// selected, and its panel is shown in place of the old one.
		EventDelegate.Add(mShopBtn.onChange, delegate() {
			if (mShopBtn.value){
				DCEvent.onEvent("点商城");
				if (coinToggle.value)
				{
					// optionCanBeNone is raised only around the reset so this toggle can be
					// cleared directly, then lowered again so the group cannot be left empty by
					// the user.
					coinToggle.optionCanBeNone = true;
					coinToggle.value = false;
					coinToggle.optionCanBeNone = false;
					cashToggle.value = true;

					wlUtil.Find(menushop, "shop_cash").SetActive(true);
					wlUtil.Find(menushop, "shop_coin").SetActive(false);
				}else if (itemToggle.value)
				{
					itemToggle.optionCanBeNone = true;
					itemToggle.value = false;
					itemToggle.optionCanBeNone = false;
					cashToggle.value = true;
					wlUtil.Find(menushop, "shop_cash").SetActive(true);
					wlUtil.Find(menushop, "shop_item").SetActive(false);
				}else if (vipToggle.value)
				{
					vipToggle.optionCanBeNone = true;
					vipToggle.value = false;
					vipToggle.optionCanBeNone = false;
					cashToggle.value = true;
					wlUtil.Find(menushop, "shop_cash").SetActive(true);
					wlUtil.Find(menushop, "shop_VIP").SetActive(false);
				}
				AudioController.Play("button");
				// Items re-read their content every time the shop is opened.
				for (int i = 0; i < mShopItems.Count; i++)
				{
					mShopItems[i].RefreshContent();
				}
			}
		});
		
		#region 刷道具item
		// Shop_Cash
		List<DataPurchase.DataShopItem> _Items = DataManager.Instance.purchase.GetTypeItems(CommonType.ShopType.Cash);
		// The scene must hold question1 to questionN rows under shop_cash/background, one per cash
		// offer.
		mCashNum = new UILabel[_Items.Count];
		mCashPrice = new UILabel[_Items.Count];
		GameObject[] cashQuestionArr = new GameObject[_Items.Count];
		
		Vector3 temp = Vector3.zero;
		Vector3 temp1 = Vector3.zero;
		//填充_items.Cout个项
		for (int i = 1; i <= _Items.Count; i++)
		{
			//获得该元件
			cashQuestionArr[i-1] = wlUtil.Find(menushop, "shop_cash/background/question" + i);
			GameObject _but = wlUtil.Find(cashQuestionArr[i - 1], "question_but");
			wlUtil.Find(cashQuestionArr[i-1], "question_but/buy_lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gm");
			wlUtil.Find(cashQuestionArr[i-1], "lb091").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gmzs");
			GameObject _num = wlUtil.Find(cashQuestionArr[i - 1], "question_number");
			//绑定购买事件回调
			UIEventListener _ul = UIEventListener.Get(_but);
			// The offer is stored on the button so BuyCash can recover it from the click alone.
			_ul.onClick = BuyCash;
			_ul.parameter = _Items[i - 1];
			//更新NGUI label
			mCashNum[i - 1] = wlUtil.Find(_num, "lb078").GetComponent<UILabel>();
			mCashPrice[i - 1] = wlUtil.Find(_but, "lb085").GetComponent<UILabel>();
			mCashNum[i - 1].text = _Items[i - 1].num.ToString();
			mCashPrice[i - 1].text = _Items[i - 1].price_num.ToString();
			if(i == 1){
				mCashSaleBtn = _but;
			}
            //首次可购买，置顶首个道具
			if (User.Instance.shopCashSale > 0)
            {
				if(i ==1){
					cashQuestionArr[i - 1].SetActive(false);
					   temp = cashQuestionArr[i - 1].transform.localPosition;
					   temp1 = temp;
				}else{
					temp = cashQuestionArr[i - 1].transform.localPosition;
					cashQuestionArr[i - 1].transform.localPosition = temp1;
					temp1 = temp;
				}
             }
		}
		// The sixth cash row is deactivated whatever the flag, so this needs at least six cash
		// offers.
		cashQuestionArr[5].SetActive(false);

		// Entering the tab, each row jumps 300 sideways and tweens back to x 0 in 0.1s on the
		// bubble curve while fading in over 0.3s. Leaving stops iTween animation and snaps rows to
		// x 0 so the next entry starts centred.
		EventDelegate.Add(cashToggle.onChange, delegate () {
			if (cashToggle.value){
				DCEvent.onEvent("点商城钻石购买页");
				AudioController.Play("button");
				for (int i = 1; i <= cashQuestionArr.Length; i++)
				{
					iTween.Stop(cashQuestionArr[i - 1]);
					Vector3 temp = cashQuestionArr[i - 1].transform.localPosition;
					// Odd rows start right, even rows left: i 1 gives +300, i 2 gives -300.
					temp.x += (i % 2 == 1 ? 1 : -1) * 300;
					cashQuestionArr[i - 1].transform.localPosition = temp;

					temp.x = 0;
					TweenPosition tp = TweenPosition.Begin(cashQuestionArr[i - 1].gameObject, 0.1f, temp);
					tp.animationCurve = UIManager.Instance.mBubble;
					cashQuestionArr[i - 1].GetComponent<UISprite>().alpha = 0;
					TweenAlpha.Begin(cashQuestionArr[i - 1], 0.3f, 1);
				}
			}else{
				for (int i = 1; i <= cashQuestionArr.Length; i++)
				{
					iTween.Stop(cashQuestionArr[i - 1]);
					Vector3 temp = cashQuestionArr[i - 1].transform.localPosition;
					temp.x = 0;
					cashQuestionArr[i - 1].transform.localPosition = temp ;
				}
			}
		});		
		#endregion

		#region 刷道具coin
		// The coin tab repeats the cash setup with BuyCoin, the coin sale flag and a 0.2s slide,
		// without the forced sixth-row hide.
		_Items = DataManager.Instance.purchase.GetTypeItems(CommonType.ShopType.Gold);
		mGoldNum = new UILabel[_Items.Count];
		mGoldPrice = new UILabel[_Items.Count];
		GameObject[] coinQuestionArr = new GameObject[_Items.Count];
		//填充_items.Cout个项
		for (int i = 1; i <= _Items.Count; i++)
		{
			//获得该元件
			coinQuestionArr[i - 1] = wlUtil.Find(menushop, "shop_coin/background/question" + i);
			GameObject _but = wlUtil.Find(coinQuestionArr[i - 1], "question_but");
			wlUtil.Find(coinQuestionArr[i-1], "question_but/buy_lb").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gm");
			wlUtil.Find(coinQuestionArr[i-1], "lb091").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_gmjb");
			GameObject _num = wlUtil.Find(coinQuestionArr[i - 1], "question_number");
			//绑定购买事件回调
			UIEventListener _ul = UIEventListener.Get(_but);
			_ul.onClick = BuyCoin;
			_ul.parameter = _Items[i - 1];
			//更新NGUI label
			mGoldNum[i - 1] = wlUtil.Find(_num, "lb092").GetComponent<UILabel>();
			mGoldPrice[i - 1] = wlUtil.Find(_but, "lb097").GetComponent<UILabel>();
			mGoldNum[i - 1].text = _Items[i - 1].num.ToString();
			mGoldPrice[i - 1].text = _Items[i - 1].price_num.ToString();
			if(i == 1){mCoinSaleBtn = _but;}
			//首次可购买，置顶首个道具
			if (User.Instance.shopCoinSale > 0)
            {
				if(i ==1){
					   coinQuestionArr[i - 1].SetActive(false);
					   temp = coinQuestionArr[i - 1].transform.localPosition;
					   temp1 = temp;
				}else{
					temp = coinQuestionArr[i - 1].transform.localPosition;
					coinQuestionArr[i - 1].transform.localPosition = temp1;
					temp1 = temp;
				}
             }
		}
		EventDelegate.Add(coinToggle.onChange, delegate () {
			if (coinToggle.value){
				DCEvent.onEvent("点商城金币购买页");
				AudioController.Play("button");
				for (int i = 1; i <= coinQuestionArr.Length; i++)
				{
					iTween.Stop(coinQuestionArr[i - 1]);
					Vector3 temp = coinQuestionArr[i - 1].transform.localPosition;
					temp.x += (i % 2 == 1 ? 1 : -1) * 300;
					coinQuestionArr[i - 1].transform.localPosition = temp;

					temp.x = 0;
					TweenPosition tp = TweenPosition.Begin(coinQuestionArr[i - 1], 0.2f, temp);
					tp.animationCurve = UIManager.Instance.mBubble;
					coinQuestionArr[i - 1].GetComponent<UISprite>().alpha = 0;
					TweenAlpha.Begin(coinQuestionArr[i - 1], 0.3f, 1);
				}
			}else{
				for (int i = 1; i <= coinQuestionArr.Length; i++)
				{
					iTween.Stop(coinQuestionArr[i - 1]);
					Vector3 temp = coinQuestionArr[i - 1].transform.localPosition;
					temp.x = 0;
					coinQuestionArr[i - 1].transform.localPosition = temp;
				}
			}
		});
		#endregion
		#region VIP
		_Items = DataManager.Instance.purchase.GetTypeItems(CommonType.ShopType.Vip);
		mVip_panel = wlUtil.Find(menushop, "shop_VIP/vip_panel");
		
	// question1 is activated before cloning so the clones start active, and its sprite height
	// gives the row spacing.
	mTwoLabelVip = wlUtil.Find(mVip_panel, "question1");
	mTwoLabelVip.SetActive(true);
	Vector2 mTwoLabelVipSize = mTwoLabelVip.GetComponent<UISprite>().localSize;

				GameObject clone;
				int max = _Items.Count;
				// One row is cloned per VIP offer except the last: four offers give three rows.
				max = _Items.Count - 1;
				for (int i = 0; i < max; ++i)
				{
					clone = Instantiate(mTwoLabelVip) as GameObject;
					ShopVip _v = clone.AddComponent<ShopVip>();
					_v.Init(clone, _Items[i]);
					mShopVips.Add(_v);
					clone.transform.parent = mVip_panel.transform;
					clone.transform.localScale = Vector3.one;
					// Each row sits one sprite height below the previous clone; the first takes
					// the template's own position.
					if (i > 0)
					{
						Vector3 _pos = mShopVips[i - 1].gameObject.transform.localPosition;
						_pos.y -= mTwoLabelVipSize.y;
						clone.transform.localPosition = _pos;
					}
					else
					{
						clone.transform.localPosition =mTwoLabelVip.gameObject.transform.localPosition;
					}
				}
				mTwoLabelVip.SetActive(false);
				// Same entry animation as the other tabs, but each row is refreshed first, and on
				// leaving rows return to the template's x rather than 0.
				EventDelegate.Add(vipToggle.onChange, delegate () {
			if (vipToggle.value){
				DCEvent.onEvent("点商城vip购买页");
				AudioController.Play("button");
				for (int i = 1; i <= mShopVips.Count; i++)
				{
					mShopVips[i - 1].refresh();
					iTween.Stop(mShopVips[i - 1].gameObject);
					Vector3 temp = mShopVips[i - 1].transform.localPosition;
					temp.x += (i % 2 == 1 ? 1 : -1) * 300;
					mShopVips[i - 1].transform.localPosition = temp;

					temp.x = 0;
					TweenPosition tp = TweenPosition.Begin(mShopVips[i - 1].gameObject, 0.1f, temp);
					tp.animationCurve = UIManager.Instance.mBubble;
					mShopVips[i - 1].gameObject.GetComponent<UISprite>().alpha = 0;
					TweenAlpha.Begin(mShopVips[i - 1].gameObject, 0.3f, 1);
				}
			}else{
				for (int i = 1; i <= mShopVips.Count; i++)
				{
					iTween.Stop(mShopVips[i - 1].gameObject);
					Vector3 temp = mShopVips[i - 1].gameObject.transform.localPosition;
					temp.x = mTwoLabelVip.transform.localPosition.x;
					mShopVips[i - 1].gameObject.transform.localPosition = temp;
				}
			}
		});

		#endregion
		#region Item lable
		// Each Item offer is resolved to its item definition through sub_id; items with max_level
		// above 0 clone Panel2, others clone Panel1.
		_Items = DataManager.Instance.purchase.GetTypeItems(CommonType.ShopType.Item);
		//创建道具
		mOneLevelProto = wlUtil.Find(menushop, "shop_item/scroll view/Panel1");
		mMultiLevelProto = wlUtil.Find(menushop, "shop_item/scroll view/Panel2");
		
		GameObject mScrollView = wlUtil.Find(menushop, "shop_item/scroll view");
		List<GameObject> tempList = new List<GameObject>();
		for (int i = 1; i <= 2; i++)
		{
			tempList.Add(wlUtil.Find(menushop, "shop_item/scroll view/Panel" + i));
		}

		mItemStartPos = mOneLevelProto.transform.localPosition;
		mItemStartPos.y += 0.2f * (mOneLevelProto.GetComponent<BoxCollider>().size.y);
		for (int i = 0; i < _Items.Count; i++)
		{
			DataItems.Item _template = DataManager.Instance.items.Get(_Items[i].sub_id.ToString());
			GameObject panel;
			if (_template.max_level > 0)
			{
				panel = Instantiate(mMultiLevelProto) as GameObject;
			}
			else
			{
				panel = Instantiate(mOneLevelProto) as GameObject;
			}
			ShopItem _Item = panel.AddComponent<ShopItem>();
			_Item.Init(_template, _Items[i]);
			mShopItems.Add(_Item);
			panel.transform.parent = mScrollView.transform;
			panel.transform.localScale = Vector3.one;
		}
		// The fade targets the child question3, or question2_startup when question3 is absent,
		// instead of the panel itself.
		EventDelegate.Add(itemToggle.onChange, delegate () {
			if (itemToggle.value){
				DCEvent.onEvent("点商城道具购买页");
				AudioController.Play("button");
				for (int i = 1; i <= mShopItems.Count; i++)
				{
					iTween.Stop(mShopItems[i - 1].gameObject);
					Vector3 temp = mShopItems[i - 1].gameObject.transform.localPosition;
					temp.x += (i % 2 == 1 ? 1 : -1) * 300;
					mShopItems[i - 1].gameObject.transform.localPosition = temp;

					temp.x = 0;
					TweenPosition tp = TweenPosition.Begin(mShopItems[i - 1].gameObject, 0.1f, temp);
					tp.animationCurve = UIManager.Instance.mBubble;
					GameObject tempGameObj = wlUtil.Find(mShopItems[i - 1].gameObject, "question3");
					if (tempGameObj == null)
						tempGameObj = wlUtil.Find(mShopItems[i - 1].gameObject, "question2_startup");
					tempGameObj.GetComponent<UISprite>().alpha = 0;
					TweenAlpha.Begin(tempGameObj, 0.3f, 1);
				}
			}else{
				for (int i = 1; i <= mShopItems.Count; i++)
				{
					iTween.Stop(mShopItems[i - 1].gameObject);
					Vector3 temp = mShopItems[i - 1].gameObject.transform.localPosition;
					temp.x = 0;
					mShopItems[i - 1].gameObject.transform.localPosition = temp;
				}
			}
		});
		//销毁原型
		for (int i = 0; i < tempList.Count; i++)
		{
			Destroy(tempList[i]);
		}
		// Positions are set once every item is cloned, since each placement depends on all heights
		// above it.
		RefreshItemPositions();
		#endregion

	}
	/// <summary>
	/// Stacks items downward from mItemStartPos: each centre sits half its height below the running
	/// edge, which then drops another half. The fourth item (i 3) gets 30 extra gap above and 10
	/// back below, so later items sit 20 lower. Example with heights 100 from y 0: centres -50,
	/// -150, -250, -380, then -470.
	/// </summary>
	public void RefreshItemPositions()
	{
		Vector3 _pos = mItemStartPos;
		for (int i = 0; i < mShopItems.Count; i++)
		{
			_pos.y -= mShopItems[i].GetHeight() * 0.5f;
			if (i == 3)
			{
				_pos.y -= 30;
			}
			mShopItems[i].SetPosition(_pos);
			_pos.y -= mShopItems[i].GetHeight() * 0.5f;
			if (i == 3)
			{
				_pos.y += 10;
			}
		}
	}
	//Ui调用回调
	private void BuyCashCallBack(bool result, CommonType.PayType iap_id, System.Object param1, System.Object param2)
	{
		UIManager.Instance.HideLoading();
		if (result)
		{
			GameObject btn = (GameObject)param1;
			DataPurchase.DataShopItem _shopItem = (DataPurchase.DataShopItem)param2;
			//飘字
			GameObject _textObj = wlPool.Instantiate(UIManager.Instance.mEffectAddMoney, new Vector3(btn.transform.position.x - 0.98f, btn.transform.position.y + 1f, 1.73f), Quaternion.identity);
						GameObject _text = _textObj;
						iTween.MoveTo(_text, iTween.Hash("x", 0, "y", 0.95, "islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.5f));
						wlPool.Destroy(_textObj, 4);
			// After 0.5s the main menu runs its coin and cash animation, matching the floating
			// effect's travel time.
			StartCoroutine(waitAMomentThenAdd());
			
			User.Instance.AddCash(_shopItem.num);
            //首次可购买道具
			if (btn == mCashSaleBtn)
			{
				User.Instance.shopCashSale = 1;

				int cashCount = DataManager.Instance.purchase.GetTypeItems(CommonType.ShopType.Cash).Count;
				GameObject[] cashQuestionArr = new GameObject[cashCount];

				cashQuestionArr[0] = wlUtil.Find(menushop, "shop_cash/background/question1");
				cashQuestionArr[0].SetActive(false);
				Vector3 temp1 = cashQuestionArr[0].transform.localPosition;
				Vector3 temp = cashQuestionArr[0].transform.localPosition;
				for (int i = 2; i <= cashCount; i++)
				{
					cashQuestionArr[i - 1] = wlUtil.Find(menushop, "shop_cash/background/question" + i);
					temp = cashQuestionArr[i - 1].transform.localPosition;
					cashQuestionArr[i - 1].transform.localPosition = temp1;
					temp1 = temp;
				}
			}
			// Saved after both the cash and the sale flag have changed.
			User.Instance.Save();
			DCItem.buy("钻石" + _shopItem.num.ToString(), "钻石", 1, _shopItem.price_num, "RMB", "商城");
		}
	}
	/// <summary>
	/// Only offers of type 2 are charged; others only log an error.
	/// </summary>
	private void BuyCash(GameObject btn)
	{
		AudioController.Play("button");
		DataPurchase.DataShopItem _shopItem = (DataPurchase.DataShopItem)UIEventListener.Get(btn).parameter;
		if (_shopItem.type == 2)
		{
			UIManager.Instance.ChargeMoney((CommonType.PayType)_shopItem.pay_type, BuyCashCallBack, btn, _shopItem);
		}else{
			Debug.LogError("buy cash which have wrong type");
		}
	}

	/// <summary>
	/// Coins are added before the effect plays; this path has no first-offer handling.
	/// </summary>
	private void BuyCoinCallBack(bool result, CommonType.PayType iap_id, System.Object param1, System.Object param2)
	{
		UIManager.Instance.HideLoading();
		if (result)
		{
			GameObject btn = (GameObject)param1;
			DataPurchase.DataShopItem _shopItem = (DataPurchase.DataShopItem)param2;
			User.Instance.AddCoin(_shopItem.num);
			//飘字
			GameObject _textObj = wlPool.Instantiate(UIManager.Instance.mEffectAddMoney, new Vector3(btn.transform.position.x - 0.98f, btn.transform.position.y + 1f, 1.73f), Quaternion.identity);
						GameObject _text = _textObj;
						iTween.MoveTo(_text, iTween.Hash("x", 0.35, "y", 0.95, "islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.5f));
						wlPool.Destroy(_textObj, 4);
			//延时0.5
			StartCoroutine(waitAMomentThenAdd());
            User.Instance.Save();
			DCItem.buy("金币" + _shopItem.num.ToString(), "金币", 1, _shopItem.price_num, "RMB", "商城");
		}
	}
	
	/// <summary>
	/// Delays the main menu's coin and cash animation by 0.5s.
	/// </summary>
	public IEnumerator waitAMomentThenAdd()
	{
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.mMainMenuScript.AnimCoinCash();
	}

	/// <summary>
	/// Handles only type 1 offers. Price type 2 is paid from cash on the spot, while price type 5
	/// goes through ChargeMoney. Other price types do nothing.
	/// </summary>
	private void BuyCoin(GameObject btn)
	{	
		Debug.Log("aa");
		AudioController.Play("button");
		DataPurchase.DataShopItem _shopItem = (DataPurchase.DataShopItem)UIEventListener.Get(btn).parameter;
		if (_shopItem.type == 1)
		{
			if (_shopItem.price_type == 2)
			{
				// With 80 cash and a price of 100, only the lack-of-cash message appears and
				// nothing changes.
				if (User.Instance.GetCash() < _shopItem.price_num)
				{
					UIManager.Instance.MsgLackCash();
				}
				else
				{
					//飘字
					GameObject _textObj = wlPool.Instantiate(UIManager.Instance.mEffectAddMoney, new Vector3(btn.transform.position.x - 0.98f, btn.transform.position.y + 1f, 1.73f), Quaternion.identity);
						GameObject _text = _textObj;
						iTween.MoveTo(_text, iTween.Hash("x", 0.35, "y", 0.95, "islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.5f));
						wlPool.Destroy(_textObj, 4);
					//延时0.5
					StartCoroutine(waitAMomentThenAdd());
					// Cash is taken before coins are added, and the balance was checked just
					// above.
					User.Instance.SubCash(_shopItem.price_num);
					User.Instance.AddCoin(_shopItem.num);
                    //首次可购买道具
					if (btn == mCoinSaleBtn)
					{
						User.Instance.shopCoinSale = 1;

						int coinCount = DataManager.Instance.purchase.GetTypeItems(CommonType.ShopType.Gold).Count;
						GameObject[] coinQuestionArr = new GameObject[coinCount];

						coinQuestionArr[0] = wlUtil.Find(menushop, "shop_coin/background/question1");
						coinQuestionArr[0].SetActive(false);
						Vector3 temp1 = coinQuestionArr[0].transform.localPosition;
						Vector3 temp = coinQuestionArr[0].transform.localPosition;
						for (int i = 2; i <= coinCount; i++)
						{
							coinQuestionArr[i - 1] = wlUtil.Find(menushop, "shop_coin/background/question" + i);
							temp = coinQuestionArr[i - 1].transform.localPosition;
							coinQuestionArr[i - 1].transform.localPosition = temp1;
							temp1 = temp;
						}
					}
					User.Instance.Save();
					DCItem.buy("金币" + _shopItem.num.ToString(), "金币", 1, _shopItem.price_num, "钻石", "商城");
				}
			}
			else if (_shopItem.price_type == 5) {
				UIManager.Instance.ChargeMoney((CommonType.PayType)_shopItem.pay_type, BuyCoinCallBack, btn, _shopItem);
			}
		}
	}

	/// <summary>
	/// BuyItem, UnlockItem and LevelupItem only log the parameter stored on the clicked button.
	/// </summary>
	private void BuyItem(GameObject btn)
	{
		Debug.Log(UIEventListener.Get(btn).parameter);
	}

	private void UnlockItem(GameObject btn)
	{
		Debug.Log(UIEventListener.Get(btn).parameter);
	}

	private void LevelupItem(GameObject btn)
	{
		Debug.Log(UIEventListener.Get(btn).parameter);
	}
}
