/*
 * Shows one shop entry for a single item and handles its purchases. Init looks up the child
 * widgets by name, sets localized text and wires the button handlers. RefreshContent then shows or
 * hides controls from the player's saved level and item count. Items with max_level > 0 get
 * unlock, level-up and buy controls; other items get only a buy button. Each purchase handler
 * checks coin or cash, deducts it, logs it through DCItem.buy, updates User, refreshes the entry
 * and the main menu balance, and saves. GetHeight and SetPosition let the parent ShopScene lay out
 * the entries.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
	/// <summary>
	/// Set only for levelled items, as 1.05 times the drawn height of the "question3" sprite;
	/// GetHeight returns it while the item is locked or price_type is 6.
	/// </summary>
	public float mNormalHeight;
	/// <summary>
	/// For levelled items this is the BoxCollider's y size; for other items it is 1.05 times the
	/// drawn height of "question2_startup".
	/// </summary>
	public float mUnlockedHeight;
	
	public UISprite mIcon{get; set;}
	public UISprite mPriceIcon{get; set;}
	public UISprite mPriceUnlockIcon{get; set;}
	public UISprite mProgress{get; set;}
	public UILabel mLabelUnlock{get; set;}
	public UILabel mLabelUnlockPrice{get; set;}
	public GameObject mlblCurLevel{get; set;}
	public wlNumber mlblCurLevelNum{get; set;}	
	public UISprite mLabelName{get; set;}
	public UILabel mLabelDesc{get; set;}
	public wlNumber mLabelMaxLevel{get; set;}
	public UILabel mLabelPrice{get; set;}
	public GameObject mLabelLevelUp{get; set;}
	
	public GameObject mUnlockBtn{get; set;}
	public GameObject mLevelupCashBtn{get; set;}
	public GameObject mProgressBar{get; set;}
	public GameObject mBuyBar{get; set;}
	public UILabel mLabelBuyDesc{get; set;}
	public GameObject mBuyBtn{get; set;}
	public UISprite mBuyIcon{get; set;}
	public UILabel mBuyPrice{get; set;}
	public GameObject mNumPanel{get; set;}
	public UILabel mLabelNum{get; set;}
	
	public UILabel mUseTime{get; set;}
	public DataItems.Item mItem{get; set;}
	public DataPurchase.DataShopItem mShopItem{get; set;}	
	
	/// <summary>
	/// Must run before any other method, because they all read references assigned here. Fields
	/// skipped in the non-levelled branch are only read inside max_level &gt; 0 checks.
	/// </summary>
	public void Init( DataItems.Item item, DataPurchase.DataShopItem shopitem )
	{
		mItem	= item;
		mShopItem = shopitem;
		
		mlblCurLevel = wlUtil.Find( gameObject, "curlv_lb" );
		mlblCurLevel.GetComponent<UILabel>().text = Localization.Get( "lbl_ngui_dj" );
		mlblCurLevelNum = wlNumber.CreateFromUISprite( wlUtil.Find(gameObject, "curlv_num").GetComponent<UISprite>() );		
		
		// Levelled items use the "question3" widget set and other items use the "question2" set,
		// so the child names differ between the branches.
		if( mItem.max_level>0 )
		{
			mIcon 	= wlUtil.Find( gameObject, "question3_pic" ).GetComponent<UISprite>();
			mLabelName 	= wlUtil.Find( gameObject, "lb104" ).GetComponent<UISprite>();
			mLabelDesc  = wlUtil.Find( gameObject, "lb118" ).GetComponent<UILabel>();
			mUseTime = wlUtil.Find( gameObject, "lb119/timelb" ).GetComponent<UILabel>();
			wlUtil.Find( gameObject, "lb119" ).GetComponent<UILabel>().text = Localization.Get( "lbl_ngui_cxsj" );
			wlUtil.Find( gameObject, "lb119/miao" ).GetComponent<UILabel>().text = Localization.Get( "lbl_ngui_miao" );
			
			
			mUseTime.text = DataManager.Instance.items.GetDuration( wlUtil.ToInt(mItem.id) ).ToString();
			mLabelMaxLevel = wlNumber.CreateFromUISprite(wlUtil.Find( gameObject, "lb147" ).GetComponent<UISprite>());
			
			//--unlock
			mUnlockBtn = wlUtil.Find( gameObject, "question3_closed_but" );
			wlUtil.Find( gameObject, "question3_closed_but/lbunlock" ).GetComponent<UILabel>().text = Localization.Get( "lbl_ngui_js" );
			mPriceUnlockIcon = wlUtil.Find( mUnlockBtn, "coin_pic" ).GetComponent<UISprite>();
			mLabelUnlockPrice= wlUtil.Find( mUnlockBtn, "lb125" ).GetComponent<UILabel>();
			
			mLevelupCashBtn = wlUtil.Find( gameObject, "question3_lvlup_cash_but" );
			wlUtil.Find( gameObject, "question3_lvlup_cash_but/lb146" ).GetComponent<UILabel>().text = Localization.Get( "lbl_ngui_sj" );
			mLabelLevelUp = wlUtil.Find( mLevelupCashBtn, "lb146" );
			mLabelPrice = wlUtil.Find( mLevelupCashBtn, "lb127" ).GetComponent<UILabel>();
			mPriceIcon 	= wlUtil.Find( mLevelupCashBtn, "cash_pic" ).GetComponent<UISprite>();
			
			mBuyBar = wlUtil.Find( gameObject, "cash_pic" );
					
			mLabelBuyDesc = wlUtil.Find( gameObject, "lb116" ).GetComponent<UILabel>();
			mBuyBtn = wlUtil.Find( gameObject, "question_buy_but" );
			wlUtil.Find( gameObject, "question_buy_but/buylb" ).GetComponent<UILabel>().text = Localization.Get( "lbl_ngui_gm" );
			
			wlUtil.Find( gameObject, "lb116" ).GetComponent<UILabel>().text = Localization.Get( "lbl_ngui_gmgdjh" );
			mBuyIcon = wlUtil.Find( mBuyBtn, "cash_pic" ).GetComponent<UISprite>();
			mBuyPrice = wlUtil.Find( gameObject, "lb124" ).GetComponent<UILabel>( );
	
			// Items whose first cost type is 0 start at level 1, so they never show the unlock
			// button; nothing is saved here.
			if( mItem.up_type[0] == 0 && User.Instance.GetItemLevel(wlUtil.ToInt(mItem.id))==0 )
			{
				User.Instance.SetItemLevel(wlUtil.ToInt(mItem.id), 1);
			}
			
			UISprite normal_rect = wlUtil.Find(gameObject, "question3").GetComponent<UISprite>();
			// NGUI's drawingDimensions holds (xMin, yMin, xMax, yMax), so w minus y is the drawn
			// height, padded by 5%; for example, y = -60 and w = 60 give 120 × 1.05 = 126.
			mNormalHeight = (normal_rect.drawingDimensions.w-normal_rect.drawingDimensions.y)*1.05f;			
			mUnlockedHeight = GetComponent<BoxCollider>().size.y;	
			
			// Only levelled items get the unlock and level-up handlers; Buy is wired for both
			// kinds below.
			UIEventListener.Get(mUnlockBtn).onClick = UnLock;
			UIEventListener.Get( mLevelupCashBtn ).onClick = LevelUp;
			
		}
		else
		{
			mIcon 	= wlUtil.Find( gameObject, "question2_pic" ).GetComponent<UISprite>();
			mLabelName 	= wlUtil.Find( gameObject, "lb103" ).GetComponent<UISprite>();
			mLabelDesc  = wlUtil.Find( gameObject, "lb117" ).GetComponent<UILabel>();
			
			mBuyBtn = wlUtil.Find( gameObject, "question2_buy_but" );
			wlUtil.Find( gameObject, "question2_buy_but/buy_lb" ).GetComponent<UILabel>().text = Localization.Get( "lbl_ngui_gm" );
			mBuyIcon = wlUtil.Find( gameObject, "coin_pic" ).GetComponent<UISprite>();
					
			mBuyPrice = wlUtil.Find( gameObject, "lb124" ).GetComponent<UILabel>( );
			
			UISprite normal_rect = wlUtil.Find(gameObject, "question2_startup").GetComponent<UISprite>();
		 	mUnlockedHeight = (normal_rect.drawingDimensions.w-normal_rect.drawingDimensions.y)*1.05f;
		}
		
		mNumPanel = wlUtil.Find( gameObject, "num" );
		mLabelNum = wlUtil.Find( gameObject, "lbnum" ).GetComponent<UILabel>();
			
			
		UIEventListener.Get( mBuyBtn ).onClick = Buy;
		
		mIcon.spriteName 	= mItem.icon;
		mLabelName.spriteName = mItem.nameimg;
		mLabelDesc.text 	= Localization.Get( mItem.desc );	
		// SetOriginSize runs before the fixed square sizes, so those two icons keep the override
		// rather than their sprite size.
		wlUtil.SetOriginSize( mIcon );
		if (mIcon.spriteName == "powerup7")
		{
			mIcon.SetDimensions(130,130);
		}
		if (mIcon.spriteName == "accelerationpop")
		{
			mIcon.SetDimensions(140,140);
		}
		wlUtil.SetOriginSize( mLabelName );
		
		RefreshContent();	
	}
	
	/// <summary>
	/// Assumes the entry sits exactly three levels below the object that holds ShopScene.
	/// </summary>
	void RefreshParentLayout( )
	{
		transform.parent.parent.parent.GetComponent<ShopScene>().RefreshItemPositions();
	}
	/// <summary>
	/// Reads the level and count from User each time, so call it after anything changes them.
	/// </summary>
	public void RefreshContent( )
	{
		if( mItem.max_level>0 )
		{
			int level = User.Instance.GetItemLevel(wlUtil.ToInt(mItem.id));
			// Level 0 means locked: the unlock cost comes from up_type[0] and up_num[0], where
			// type 1 is coins and any other type is cash.
			if( level == 0 )
			{
				mlblCurLevel.SetActive( false );
				mlblCurLevelNum.gameObject.SetActive( false );
				
				mUnlockBtn.SetActive( true );
				mLevelupCashBtn.SetActive( false );
				mLabelMaxLevel.gameObject.SetActive( false );
				
				if( mItem.up_type[level] == 1)
				{
					mPriceUnlockIcon.spriteName = "coinicon";
					mPriceUnlockIcon.SetDimensions(40, 40);
				}
				else
				{
					mPriceUnlockIcon.spriteName = "cashicon";
					mPriceUnlockIcon.SetDimensions(49, 38);
				}			
				mLabelUnlockPrice.text = mItem.up_num[level].ToString();	
				
				mBuyBar.SetActive( false );
				mNumPanel.SetActive( false );
			}
			else
			{
				mUnlockBtn.SetActive( false );
				// price_type 6 hides the buy bar and the count; the same condition makes GetHeight
				// and SetPosition treat the entry as full height.
				if( mShopItem.price_type == 6 )
				{
					mBuyBar.SetActive( false );
					mNumPanel.SetActive( false );
				}
				else
				{
					mBuyBar.SetActive( true );
					mNumPanel.SetActive( true );
				}
				mlblCurLevel.SetActive( true );
				mlblCurLevelNum.gameObject.SetActive( true );
				mlblCurLevelNum.num = level;
			
				mUseTime.text = DataManager.Instance.items.GetDuration( wlUtil.ToInt(mItem.id)).ToString();
				
				// The next upgrade cost is read at index level, so up_type and up_num need at
				// least max_level entries; for example, max_level 3 at level 2 reads index 2.
				if( level < mItem.max_level )
				{
					mLevelupCashBtn.SetActive( true );
					mLabelLevelUp.SetActive( true );
					mPriceIcon.gameObject.SetActive( true );
					mLabelPrice.gameObject.SetActive( true );
					mLabelMaxLevel.gameObject.SetActive( false );
					
					if( mItem.up_type[level] == 1)
					{
						mPriceIcon.spriteName = "coinicon";
						mPriceIcon.SetDimensions(40, 40);
					}
					else
					{
						mPriceIcon.spriteName = "cashicon";
						mPriceIcon.SetDimensions(49, 38);
					}					
					mLabelPrice.text = mItem.up_num[level].ToString();	
				}
				else
				{
					// At max level the upgrade button and price are hidden, and the max-level
					// number is shown at 0.8 scale.
					mLevelupCashBtn.SetActive( false );
					mLabelLevelUp.SetActive( false );
					mLabelMaxLevel.gameObject.SetActive( true );
					mPriceIcon.gameObject.SetActive( false );
					mLabelPrice.gameObject.SetActive( false );
					mLabelMaxLevel.transform.localScale = Vector3.one * .8f;
				}
			}
		}
		else
		{
			mlblCurLevel.SetActive( false );
			mlblCurLevelNum.gameObject.SetActive( false );
		}
					
		// Only price_type 1 (coins) and 2 (cash) set the buy icon and price; other types leave
		// those widgets as they were.
		if( mShopItem.price_type == 1 )
		{
			mBuyIcon.spriteName = "coinicon";
			mBuyIcon.SetDimensions(40, 40);
			mBuyPrice.text = mShopItem.price_num.ToString();
		}
		else if( mShopItem.price_type == 2 )
		{
			mBuyIcon.spriteName = "cashicon";
			mBuyIcon.SetDimensions(49, 38);
			mBuyPrice.text = mShopItem.price_num.ToString();
		}
		
			// The displayed count is capped at 99, the same limit Buy enforces.
			if( User.Instance.GetItemNum(wlUtil.ToInt(mItem.id)) >= 99)
			{
				mLabelNum.text = "99";
			}
			else
			{
				mLabelNum.text = User.Instance.GetItemNum(wlUtil.ToInt(mItem.id)).ToString();
			}
	
	}
	
	void OnProgress( float v )
	{
	}
	
	/// <summary>
	/// Levelled entries that are unlocked and not price_type 6 move down by half the height
	/// difference; for example, heights 126 and 100 move the entry down by 13. Non-levelled entries
	/// move up by 50.
	/// </summary>
	public void SetPosition( Vector3 pos )
	{
		if( mItem.max_level>0 )
		{
			if( User.Instance.GetItemLevel(wlUtil.ToInt(mItem.id)) == 0 ||  mShopItem.price_type ==6)
			{

			}
			else
			{
				pos.y -= (mNormalHeight-mUnlockedHeight)*0.5f;
			}
		}
		else
		{
			pos.y += 50;
		}
		transform.localPosition = pos;
	}
	
	/// <summary>
	/// Uses the same conditions as SetPosition, so the layout height and the offset stay
	/// consistent.
	/// </summary>
	public float GetHeight()
	{
		if( mItem.max_level > 0 )
		{
			if( User.Instance.GetItemLevel(wlUtil.ToInt(mItem.id)) == 0 ||  mShopItem.price_type ==6)
				return mNormalHeight;
			else
				return mUnlockedHeight;
		}
		else
			return mUnlockedHeight;
	}
	
	/// <summary>
	/// Acts only at level 0. When the balance is short it shows a message and returns before
	/// anything is deducted. On success it sets level 1 and spawns a pooled unlock effect near the
	/// button that is released after 1.5 seconds.
	/// </summary>
	void  UnLock( GameObject btn )
	{
		int item_id = wlUtil.ToInt(mItem.id);
		
		if( User.Instance.GetItemLevel(item_id) == 0)
		{	
			if( mItem.up_type[0] == 1)
			{
				if( User.Instance.GetCoin() < mItem.up_num[0] )
				{
					UIManager.Instance.MsgLackCoin();
					return;
				}
				User.Instance.SubCoin( mItem.up_num[0] );
				DCItem.buy( mItem.name, "道具", 1, mItem.up_num[0], "金币", "商城" );
				
			}
			else
			{
				if( User.Instance.GetCash() < mItem.up_num[0])
				{
					UIManager.Instance.MsgLackCash();
					return;
				}
				User.Instance.SubCash( mItem.up_num[0] );
				DCItem.buy( mItem.name, "道具", 1, mItem.up_num[0], "钻石", "商城" );
			}
			AudioController.Play( "unlock" );
			User.Instance.SetItemLevel( item_id, 1 );
			RefreshContent();	
			// The parent must lay out again because this entry's height switches from
			// mNormalHeight to mUnlockedHeight, unless price_type is 6.
			RefreshParentLayout();	
			
			Debug.Log( btn.transform.position );
			GameObject effect = wlPool.Instantiate( UIManager.Instance.mEffectProps_Unclock, new Vector3( btn.transform.position.x-1.83f, btn.transform.position.y+1.02f, btn.transform.position.z+1.73f ), Quaternion.identity );
			wlPool.Destroy( effect, 1.5f );
			
			UIManager.Instance.mMainMenuScript.UpdateCoinCash();
			User.Instance.Save();
		}
	}

	/// <summary>
	/// The balance check comes before the 99-item cap, so lacking funds is reported first. For a
	/// price_type other than 1 or 2, no check or deduction runs and the count is still incremented.
	/// </summary>
	void Buy( GameObject btn )
	{
		AudioController.Play( "button" );
		if( mShopItem.price_type == 1 )
		{
			if( User.Instance.GetCoin() < mShopItem.price_num )
			{
				UIManager.Instance.MsgLackCoin();
				return;
			}
			if (User.Instance.GetItemNum(wlUtil.ToInt(mItem.id)) >= 99) 
			{
				UIManager.Instance.MsgMaxNum();
				return ;
			}
			
			User.Instance.SubCoin( mShopItem.price_num );
			DCItem.buy( mShopItem.name, "道具", 1, mShopItem.price_num, "金币", "商城" );
		}
		else if( mShopItem.price_type == 2 )
		{
			if( User.Instance.GetCash() < mShopItem.price_num )
			{
				UIManager.Instance.MsgLackCash();
				return;
			}
			
			if (User.Instance.GetItemNum(wlUtil.ToInt(mItem.id)) >= 99) 
			{
				UIManager.Instance.MsgMaxNum();
				return ;
			}
			
			User.Instance.SubCash( mShopItem.price_num );
			DCItem.buy( mShopItem.name, "道具", 1, mShopItem.price_num, "钻石", "商城" );
		}	

			int itemid = wlUtil.ToInt(mItem.id);
			// Adds exactly one item, then reports a Buy task event for this item id with quantity
			// 1.
			User.Instance.SetItemNum( itemid, User.Instance.GetItemNum(itemid) + 1 );	
			
			TaskManager.Instance.FireEvent( CommonType.TaskSubType.Buy, itemid, 1 );

		RefreshContent();
		UIManager.Instance.AnimDigit( mLabelNum.gameObject );
		
		UIManager.Instance.mMainMenuScript.UpdateCoinCash();
		User.Instance.Save();
	}
	
	/// <summary>
	/// Payment-result callback that always hides the loading indicator. On success it looks up the
	/// pay entry keyed by the numeric iap_id as a string, adds its num in coins, saves, and logs
	/// its RMB price.
	/// </summary>
	void BuyPropByRechargeCoin( bool result,  CommonType.PayType iap_id, object param1, object param2 )
	{
		UIManager.Instance.HideLoading();
		if( result )
		{
			int coin = DataManager.Instance.pay.Get(((int)iap_id).ToString()).num;
			int price = DataManager.Instance.pay.Get(((int)iap_id).ToString()).RMB;
			User.Instance.AddCoin( coin );
			UIManager.Instance.mMainMenuScript.UpdateCoinCash();
			User.Instance.Save();
			DCItem.buy( "金币"+coin.ToString(), "金币", 1, price, "RMB", "商城金币不够充金币" );
		}
	}
	
	
	/// <summary>
	/// Does nothing when the item is locked or already at max_level. Otherwise the cost at index
	/// level is paid in coins for type 1 and in cash for any other type, and the level rises by
	/// exactly one.
	/// </summary>
	void  LevelUp( GameObject btn )
	{
		AudioController.Play( "button" );
		
		int item_id = wlUtil.ToInt(mItem.id);
		int level = User.Instance.GetItemLevel(item_id);
		if( level == 0 || level>=mItem.max_level )
			return;
				
		if( mItem.up_type[level] == 1)
		{
			if( User.Instance.GetCoin() < mItem.up_num[level] )
			{
				UIManager.Instance.MsgLackCoin();
				return;
			}
			User.Instance.SubCoin( mItem.up_num[level] );
			DCItem.buy( mItem.name, "道具", 1, mItem.up_num[level], "金币", "商城" );
			
		}
		else
		{
			if( User.Instance.GetCash() < mItem.up_num[level])
			{
				UIManager.Instance.MsgLackCash();
				return;
			}
			User.Instance.SubCash( mItem.up_num[level] );
			DCItem.buy( mItem.name, "道具", 1, mItem.up_num[level], "钻石", "商城" );
		}


		// The new level is read back from User and incremented, rather than taken from the local
		// variable.
		UIManager.Instance.AnimDigit( mlblCurLevelNum.gameObject );
		User.Instance.SetItemLevel( item_id, User.Instance.GetItemLevel(item_id)+1 );
		RefreshContent();	
		
		UIManager.Instance.mMainMenuScript.UpdateCoinCash();
		User.Instance.Save();
	}
}
