/*
 * Drives the timed offer panel for item 3012. Show resets a 3-second countdown, hides the in-level
 * buy items and shows either the owned count with a use label or the coin price. Update counts
 * mTime down while the player is not paused and, at zero, hides the panel and restores the buy
 * items. Using the item zeroes mTime through Rushed, which also stops ShowPanel from reopening the
 * panel.
 */
using UnityEngine;

/// <summary>
/// 初始冲刺
/// </summary>
public class InitSpeedScene : MonoBehaviour {

	public UISprite mIcon{get;set;}
	public UISprite mPriceIcon{get;set;}
	public UILabel mlblName{get;set;}
	public UILabel mlblUse{get;set;}
	public wlNumber mlblPrice{get;set;}
	public UILabel mlblNum{get;set;}

	public GameObject mNumPanel{get;set;}// 数量面板

	private const float WAIT_TIME = 3;
	private float mTime;
	public float MTime{get {return mTime;}}
	
	/// <summary>
	/// Both are looked up once in Init for item 3012, and Show and Use read them, so Init must run
	/// first.
	/// </summary>
	private DataPurchase.DataShopItem mShopItem;
	private DataItems.Item mItem;
	
	public void Init()
	{
		mIcon = wlUtil.Find(gameObject, "icon").GetComponent<UISprite>();
		mPriceIcon = wlUtil.Find(gameObject, "btn/coinicon").GetComponent<UISprite>();
		mlblName = wlUtil.Find(gameObject, "lb184").GetComponent<UILabel>();
		mlblUse = wlUtil.Find(gameObject, "btn/lb185").GetComponent<UILabel>();
		mlblPrice = wlNumber.CreateFromUISprite(wlUtil.Find(gameObject, "btn/lb183").GetComponent<UISprite>());
		
		mNumPanel = wlUtil.Find(gameObject, "num");
		mlblNum = wlUtil.Find(gameObject, "lblnum").GetComponent<UILabel>();
		
		mShopItem = DataManager.Instance.purchase.GetByItemId(3012);
		mItem = DataManager.Instance.items.Get("3012");
		UIEventListener.Get(wlUtil.Find(gameObject, "btn")).onClick = Use;
	}
	
	public void Show()
	{
		// Role 1004 never gets the offer, and returning here leaves mTime unchanged.
		if (Player.Instance.mCurRoleId == 1004)
		{
			return;
		}
		UIManager.Instance.mGameMainScript.HideBuyItems();
		mTime = WAIT_TIME;
		gameObject.SetActive(true);
		
		int num = User.Instance.GetItemNum(3012);
		// 如果玩家有这道具
		if (num > 0)
		{
			// 显示数量面板
			mNumPanel.SetActive(true);
			mlblNum.text = num.ToString();
			
			// With stock the label sits centred on the button; without it the label moves left to
			// leave room for the price icon and number.
			mlblUse.transform.localPosition = new Vector3(0, 18.5f, 0);
			mlblUse.text = "使用";
			mlblPrice.gameObject.SetActive(false);
			mPriceIcon.gameObject.SetActive(false);
		}
		else// 没有，显示价钱
		{
			mNumPanel.SetActive(false);
			
			mlblUse.transform.localPosition = new Vector3(-95, 16.5f, 0);
			mlblPrice.gameObject.SetActive(true);
			mPriceIcon.gameObject.SetActive(true);
		}
		mlblPrice.text = mShopItem.price_num.ToString();
	}
	
	private void Use(GameObject btn)
	{
		AudioController.Play("button");
		gameObject.SetActive(false);
		Rushed();
		
		
		
		int num = User.Instance.GetItemNum(3012);
		
		
		// Owned stock is spent first, and coins are charged only when the count is zero.
		if (num > 0)
		{
			num--;
			User.Instance.SetItemNum(3012, num);
			mlblNum.text = num.ToString();
		}
		else
		{
			// When coins are short, the shop entry goes to the main game script's UseProp and the
			// method returns without rushing; mTime is already zero, so the panel stays closed.
			if (User.Instance.GetCoin() < mShopItem.price_num)
			{
				UIManager.Instance.mGameMainScript.mPropDate = DataManager.Instance.purchase.GetByItemId(3012);
				UIManager.Instance.mGameMainScript.mEquipment = null;
				UIManager.Instance.mGameMainScript.UseProp();
				
				return;
			}
			User.Instance.SubCoin(mShopItem.price_num);
		}
		
			
		Rushed();
        UIManager.Instance.mMainMenuScript.UpdateCoinCash();
		User.Instance.Save();
		// The rush strength comes from the item table's effect value for 3012.
		Player.Instance.Rush(mItem.effect);
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Use, 3012);
		UIManager.Instance.mGameMainScript.ShowBuyItems();

        DCItem.buy(mShopItem.name, "道具", 1, mShopItem.price_num, "金币", "关卡");
        DCItem.consume(mShopItem.name, "道具", 1, "关卡使用");
	}

    public void Rushed()
    {
		mTime = 0;
    }
	
	public void ShowPanel()
	{
		if (Player.Instance.mCurRoleId == 1004)
		{
			return;
		}
		if (mTime <= 0)
			return;
		gameObject.SetActive(true);
	}
	
	public void HidePanel()
	{
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// Paused time does not count toward the 3-second window.
		if (Player.Instance.isPause)
			return;
		if (mTime > 0)
		{
			mTime -= Time.deltaTime;
			if (mTime <= 0)
			{
				UIManager.Instance.mGameMainScript.ShowBuyItems();
				gameObject.SetActive(false);
			}
		}
	}
}
