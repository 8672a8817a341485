// The economy jobs: shop (diamonds, coins, items, VIP), the payment pipeline, energy, characters, lucky wheel,
// recharge rewards.
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	const string Role = "mainmenu/menus/menurole/";
	const string Shop = "mainmenu/menus/menushop/";
	const string Cash = Shop + "shop_cash/background/";
	const string Coin = Shop + "shop_coin/background/";
	const string LevelUp = "mainmenu/rolelevelup/";
	const string Energy = "mainmenu/money_bar/cur_physicalpower";
	const string Fail = "otherui/exchange_fail";
	const string Popup = "otherui/exchang_suc";
	const string Wheel = "otherui/Roulette/sub_bg/bg/";
	const string Recharge = "otherui/recharge_gift/bg_root/background/bg_gray_";

	/// <summary>
	/// The phone's player is the server's first account.
	/// </summary>
	static GameServer.Account Player(Phone phone) { return phone.Server.Accounts[0]; }

	// The click NGUI delivers to an object that has no path of its own (one of several clones of a name).
	static void Click(GameObject go)
	{
		// Notify does not advance the engine; the step lets the click's effects show before the
		// next check.
		UICamera.Notify(go, "OnClick", null);
		Engine.Step();
	}

	// Confirms the purchase message and waits for the device's answer: a payment record, or the failure message.
	static void Confirm(Phone phone)
	{
		// The count is read before the tap so the wait can tell a new payment record from an old
		// one.
		int pays = Player(phone).PayRecords.Count;
		Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
		Game.Wait(phone, () => Player(phone).PayRecords.Count > pays || Phone.Find(Fail) != null);
		Engine.Run(0.6f);
	}

	// The message box shows text; its button closes it.
	static void Message(Phone phone, string text)
	{
		Game.Wait(phone, () => Phone.Find(Fail) != null);
		Assert.Equal(text, Game.Label(Fail + "/sub_bg/box/lb213"));
		Game.Tap(phone, Fail + "/sub_bg/btn-down");
		Game.Wait(phone, () => Phone.Find(Fail) == null);
	}

	// The reward pop-up shows name x num; its button closes it.
	static void Reward(Phone phone, string name, string num)
	{
		Game.Wait(phone, () => Phone.Find(Popup) != null);
		Assert.Equal(name, Game.Label(Popup + "/sub_bg/box/item(Clone)/name"));
		Assert.Equal(num, Game.Label(Popup + "/sub_bg/box/item(Clone)/num"));
		Game.Tap(phone, Popup + "/sub_bg/btn-down");
		Game.Wait(phone, () => Phone.Find(Popup) == null);
	}

	// A paid purchase in the diamond shop (question1 is the first purchase: 40 diamonds for 2 yuan).
	static void BuyDiamonds(Phone phone, int question)
	{
		// The answer is set before the tap, so the device's pay dialog answers paid; it stays so
		// for later purchases in the test.
		Engine.PayAnswer = "yes";
		Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
		Game.Tap(phone, Shop + "shop_title/btn_cash");
		Game.Tap(phone, Cash + "question" + question + "/question_but");
		Confirm(phone);
	}

	// A diamond purchase goes through the device's pay dialog; unpaid adds nothing, paid adds the diamonds
	// (double on the first purchase, whose slot then goes), records the payment on the server and counts toward the
	// recharge rewards.
	[Fact]
	public void BuyDiamondsFailsUnpaidAndAddsThemWhenPaid()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
			Game.Tap(phone, Cash + "question1/question_but");
			// The prompt names 20 diamonds; the first purchase gives twice that, 40.
			Assert.Equal("是否花费2元购买20钻石？", Game.Label("otherui/buy_props/sub_bg/message"));
			Confirm(phone);
			Assert.Contains(Engine.DeviceCalls, c => c == "StartActivity0 30000800001 20钻石");
			Message(phone, "充值失败！");
			Assert.Equal(0, User.Instance.GetCash());
			Assert.Empty(Player(phone).PayRecords);

			Engine.PayAnswer = "yes";
			Game.Tap(phone, Cash + "question1/question_but");
			Confirm(phone);
			Assert.Equal(40, User.Instance.GetCash());
			Assert.Equal(2, User.Instance.chargemoney);
			Assert.Equal(1, Player(phone).PayRecords[0].PayType);
			Assert.Equal(2, Player(phone).PayRecords[0].Price);
			// The first-purchase slot goes once bought, and stays gone after a new boot.
			Assert.Null(Phone.Find(Cash + "question1"));
			Assert.Equal("40", Game.Label("mainmenu/money_bar/cash_btn/lb047"));
		}
		finally { phone.Quit(); }

		// kept in the save: the diamonds, the payments toward the recharge rewards, the sale slot bought
		phone = Game.Boot(phone.Root);
		try
		{
			Assert.Equal("40", Game.Label("mainmenu/money_bar/cash_btn/lb047"));
			Assert.Equal(2, User.Instance.chargemoney);
			Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
			Assert.Null(Phone.Find(Cash + "question1"));
		}
		finally { phone.Quit(); }
	}

	// Coins for diamonds (the first such purchase is the sale slot), or through the pay dialog.
	[Fact]
	public void BuyCoinsWithDiamondsOrPayment()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
			Game.Tap(phone, Shop + "shop_title/btn_coin");
			Game.Tap(phone, Coin + "question1/question_but");
			Message(phone, "钻石不足");
			Assert.Equal(500, User.Instance.GetCoin());

			Engine.PayAnswer = "yes";
			Game.Tap(phone, Coin + "question4/question_but");
			Assert.Equal("是否花费4元购买38000金币？", Game.Label("otherui/buy_props/sub_bg/message"));
			Confirm(phone);
			// 500 starting coins + 38000 bought = 38500.
			Assert.Equal(38500, User.Instance.GetCoin());
			Assert.Equal(6, Player(phone).PayRecords[0].PayType);

			BuyDiamonds(phone, 1);
			Game.Tap(phone, Shop + "shop_title/btn_coin");
			Game.Tap(phone, Coin + "question1/question_but");
			// The sale slot took 10 of the 40 diamonds and gave 5000 coins: 38500 + 5000 = 43500.
			Assert.Equal(30, User.Instance.GetCash());
			Assert.Equal(43500, User.Instance.GetCoin());
			Assert.Null(Phone.Find(Coin + "question1"));
			// The money bar catches up only after a second.
			Engine.Run(1);
			Assert.Equal("43500", Game.Label("mainmenu/money_bar/coin_btn/lb048"));
		}
		finally { phone.Quit(); }
	}

	// A full bar cannot be filled; once a run has spent energy, diamonds fill it after the question.
	[Fact]
	public void FillEnergyWithDiamonds()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, Energy);
			Message(phone, "体力值已满");
			BuyDiamonds(phone, 1);
			// Energy starts full at 5; one run leaves 4.
			User.Instance.DecreaseEnergy();   // a run was started
			Assert.Equal("4", Game.Label(Energy + "/rest_energy"));

			Game.Tap(phone, Energy);
			Assert.Equal("是否消耗钻石补充体力？", Game.Label("otherui/buy_props/sub_bg/message"));
			Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
			// The fill takes 10 diamonds: 40 - 30.
			Assert.Equal(5, User.Instance.GetEnergy());
			Assert.Equal(30, User.Instance.GetCash());
			Engine.Run(1);
			Assert.Equal("5", Game.Label(Energy + "/rest_energy"));
		}
		finally { phone.Quit(); }
	}

	// With no energy left, a treasure hunt asks to fill the bar through the pay dialog, which fails unpaid;
	// one point comes back every 5 minutes of the device's clock, up to 5, and the countdown goes when the bar is full.
	[Fact]
	public void EnergyRegeneratesAndAnUnpaidFillFails()
	{
		Phone phone = Game.Start();
		try
		{
			for (int i = 0; i < 5; i++) User.Instance.DecreaseEnergy();   // five runs
			Engine.Run(1);
			// Either 05:00 or 04:5x, since a second may have passed before the label is read.
			Assert.Matches("^0(5:00|4:5)", Game.Label(Energy + "/minute"));
			Game.Tap(phone, Role + "find_btn");
			Game.Wait(phone, () => Phone.Find("otherui/buy_props") != null);
			Assert.Equal("是否花费2元将体力补满？", Game.Label("otherui/buy_props/sub_bg/message"));
			Confirm(phone);
			Message(phone, "充值失败！");
			Assert.Equal(0, User.Instance.GetEnergy());

			// Moving the last tick back stands for time passing on the device's clock.
			UIManager.Instance.mAddEnergyScript.mLastTime -= 4 * 60;   // the device's clock: 4 minutes on
			Engine.Run(0.1f);
			Assert.Equal(0, User.Instance.GetEnergy());
			// Four of the five minutes gone: one minute left to the first point.
			Assert.Matches("^0(1:00|0:5)", Game.Label(Energy + "/minute"));
			UIManager.Instance.mAddEnergyScript.mLastTime -= 7 * 60;   // 11 in all: two points, the count starts again
			Engine.Run(0.1f);
			Assert.Equal(2, User.Instance.GetEnergy());
			Assert.Matches("^0(5:00|4:5)", Game.Label(Energy + "/minute"));
			// An hour would give 12 points, but the bar stops at 5 and its countdown goes.
			UIManager.Instance.mAddEnergyScript.mLastTime -= 60 * 60;
			Engine.Run(0.1f);
			Assert.Equal(5, User.Instance.GetEnergy());
			Assert.Null(Phone.Find(Energy + "/minute"));
			Assert.Equal("5", Game.Label(Energy + "/rest_energy"));
		}
		finally { phone.Quit(); }
	}

	// Browsing shows the next role, locked, with its price; short of coins, unlocking it goes through the pay
	// dialog (unpaid: still locked; paid: unlocked at level 1, the coins kept).
	[Fact]
	public void BrowseAndUnlockARole()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, Role + "role_right");
			Engine.Run(2);
			Assert.Equal("企鹅阿拉蕾", Game.Label(Role + "background/box/rolename"));
			Assert.Equal("0", Game.Label(Role + "background/box/levels"));
			Assert.Equal("10000", Game.Label(Role + "background/role_lock_box/num"));
			Assert.Equal("角色解锁", Game.Label(Role + "roleup_btn/lb"));

			Game.Tap(phone, Role + "roleup_btn");
			Assert.Equal("是否花费25元解锁新角色？", Game.Label("otherui/buy_props/sub_bg/message"));
			Confirm(phone);
			Message(phone, "充值失败！");
			// Level 0 is locked: the unpaid order left the role as it was.
			Assert.Equal(0, User.Instance.GetRoleLevel(1002));

			Engine.PayAnswer = "yes";
			Game.Tap(phone, Role + "roleup_btn");
			Confirm(phone);
			Assert.Equal(1, User.Instance.GetRoleLevel(1002));
			// The coins stay at the starting 500, as the role was paid for through the dialog.
			Assert.Equal(500, User.Instance.GetCoin());
			Assert.Equal(25, Player(phone).PayRecords[0].Price);
			Assert.Equal("1", Game.Label(Role + "background/box/levels"));
			Assert.Null(Phone.Find(Role + "background/role_lock_box"));
			Assert.Equal("角色升级", Game.Label(Role + "roleup_btn/lb"));

			Game.Tap(phone, Role + "role_left");
			Engine.Run(2);
			Assert.Equal("经典阿拉蕾", Game.Label(Role + "background/box/rolename"));
		}
		finally { phone.Quit(); }
	}

	// A role sold for coins takes them; one unlocked by fragments says so when they are missing, and takes them.
	[Fact]
	public void UnlockRolesWithCoinsOrFragments()
	{
		Phone phone = Game.Start();
		try
		{
			User.Instance.AddCoin(10000);   // coins from runs
			Game.Tap(phone, Role + "role_right");
			Engine.Run(1.5f);
			Game.Tap(phone, Role + "roleup_btn");
			Assert.Equal(1, User.Instance.GetRoleLevel(1002));
			// 500 + 10000 - 10000 for the unlock = 500.
			Assert.Equal(500, User.Instance.GetCoin());
			Assert.Equal("500", Game.Label("mainmenu/money_bar/coin_btn/lb048"));

			for (int i = 0; i < 5; i++) { Game.Tap(phone, Role + "role_left"); Engine.Run(1.5f); }
			Assert.Equal("小猪阿拉蕾", Game.Label(Role + "background/box/rolename"));
			Assert.Equal("0/10", Game.Label(Role + "background/role_lock_box/num"));
			Game.Tap(phone, Role + "roleup_btn");
			Message(phone, "没有足够的碎片");
			Assert.Equal(0, User.Instance.GetRoleLevel(1007));

			User.Instance.SetItemNum(1007, 12);   // fragments won in runs
			Game.Tap(phone, Role + "roleup_btn");
			Assert.Equal(1, User.Instance.GetRoleLevel(1007));
			// The unlock takes 10 of the 12 fragments.
			Assert.Equal(2, User.Instance.GetItemNum(1007));
		}
		finally { phone.Quit(); }
	}

	// A level costs coins (short: the pay dialog sells 38000 and keeps the rest); a skill level costs gems;
	// the one-click button buys every level.
	[Fact]
	public void LevelUpRoleAndSkill()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, Role + "roleup_btn");
			Assert.Equal("1", Game.Label(LevelUp + "box_0/lb_roleLV"));
			Assert.Equal("2000", Game.Label(LevelUp + "box_0/before_max/coin_money_num"));
			Engine.PayAnswer = "yes";
			Game.Tap(phone, LevelUp + "box_0/before_max/LVup_btn");
			Assert.Equal("是否花费4元购买38000金币？", Game.Label("otherui/buy_props/sub_bg/message"));
			Confirm(phone);
			Assert.Equal(2, User.Instance.GetRoleLevel(1001));
			// 500 + 38000 bought - 2000 for level 2 = 36500.
			Assert.Equal(36500, User.Instance.GetCoin());
			Game.Tap(phone, LevelUp + "box_0/before_max/LVup_btn");
			Assert.Equal(3, User.Instance.GetRoleLevel(1001));
			// Level 3 costs 5000: 36500 - 31500.
			Assert.Equal(31500, User.Instance.GetCoin());
			Assert.Equal("3", Game.Label(LevelUp + "box_0/lb_roleLV"));
			Assert.Equal("210", Game.Label(LevelUp + "box_0/cur_energy_num"));

			Game.Tap(phone, LevelUp + "box_1/before_max/LVup_btn");
			Message(phone, "宝石不足，请先去寻宝");
			User.Instance.SetItemNum(3015, 3);   // red gems found in treasure hunts
			Game.Tap(phone, LevelUp + "box_1/before_max/LVup_btn");
			Assert.Equal(1, User.Instance.GetSkillLevel(1001));
			// The skill level took 2 of the 3 gems.
			Assert.Equal(1, User.Instance.GetItemNum(3015));
			Assert.Equal("1", Game.Label(LevelUp + "box_1/before_max/cur_lv_num"));

			// The one-click buy goes through the pay confirmation as well, and with the answer
			// still paid it reaches level 5, the box's top.
			Game.Tap(phone, LevelUp + "oneBtn");
			Confirm(phone);
			Assert.Equal(5, User.Instance.GetRoleLevel(1001));
			Assert.NotNull(Phone.Find(LevelUp + "box_0/in_max"));
			Game.Tap(phone, LevelUp + "back_btn");
			Assert.Equal("5", Game.Label(Role + "background/box/levels"));
		}
		finally { phone.Quit(); }
	}

	// Items are bought with coins, levelled up, or unlocked; short of money, or at 99, they say so; those not for
	// sale have no buy button.
	[Fact]
	public void BuyUnlockAndLevelUpItems()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
			Game.Tap(phone, Shop + "shop_title/but_item");
			System.Collections.Generic.List<ShopItem> items = UIManager.Instance.mShopSceneScript.mShopItems;
			ShopItem cleaner = items.Find(i => i.mItem.id == "3002"), dragonfly = items.Find(i => i.mItem.id == "3018");

			// an item not for sale (price_type 6) offers no buy button, even locked; a click there adds nothing
			ShopItem gun = items.Find(i => i.mItem.id == "3001");
			// Neither the gun nor the dragonfly shows a buy button.
			Assert.False(gun.mBuyBtn.activeInHierarchy || dragonfly.mBuyBtn.activeInHierarchy);
			Click(gun.mBuyBtn);
			Assert.Equal(0, User.Instance.GetItemNum(3001));

			Click(cleaner.mBuyBtn);
			Assert.Equal(1, User.Instance.GetItemNum(3002));
			// The cleaner costs all 500 starting coins.
			Assert.Equal(0, User.Instance.GetCoin());
			Assert.Equal("1", cleaner.mLabelNum.text);
			Click(cleaner.mBuyBtn);
			Message(phone, "金币不足");
			Click(cleaner.mLevelupCashBtn);
			Message(phone, "金币不足");
			// The dragonfly's level-up button shows only once it is unlocked.
			Assert.False(dragonfly.mLevelupCashBtn.activeSelf);
			Click(dragonfly.mUnlockBtn);
			Message(phone, "钻石不足");

			BuyDiamonds(phone, 1);
			User.Instance.AddCoin(1000);   // coins from a run
			Game.Tap(phone, Shop + "shop_title/but_item");
			Click(dragonfly.mUnlockBtn);
			Assert.Equal(1, User.Instance.GetItemLevel(3018));
			// Unlocking takes 20 of the 40 diamonds.
			Assert.Equal(20, User.Instance.GetCash());
			Assert.True(dragonfly.mLevelupCashBtn.activeSelf);
			Click(cleaner.mLevelupCashBtn);
			Assert.Equal(2, User.Instance.GetItemLevel(3002));
			// Level 2 of the cleaner costs 500 of the 1000 coins.
			Assert.Equal(500, User.Instance.GetCoin());
			Assert.Equal("8", cleaner.mUseTime.text);

			User.Instance.SetItemNum(3002, 99);
			Click(cleaner.mBuyBtn);
			Message(phone, "持有数量已达上限");
			// At 99 held, the purchase takes nothing.
			Assert.Equal(500, User.Instance.GetCoin());
		}
		finally { phone.Quit(); }
	}

	// VIP1 with diamonds and VIP3 through the pay dialog: the server is asked first (20012), told the order
	// (20013) and keeps the level; the bought levels and those below show as bought.
	[Fact]
	public void BuyVipWithDiamondsAndWithPayment()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
			Game.Tap(phone, Shop + "shop_title/but_role");
			System.Collections.Generic.List<ShopVip> vips = UIManager.Instance.mShopSceneScript.mShopVips;
			Click(vips[0].mBuyButn.gameObject);
			Message(phone, "钻石不足");

			BuyDiamonds(phone, 1);
			Game.Tap(phone, Shop + "shop_title/but_role");
			Click(vips[0].mBuyButn.gameObject);
			// The server takes the level before the message shows, so both are waited for in turn.
			Game.Wait(phone, () => Player(phone).VipLevel == 1);
			Game.Wait(phone, () => Phone.Find(Fail) != null);
			Assert.StartsWith("VIP1\n每日签到额外获得1000金币", Game.Label(Fail + "/sub_bg/box/lb213"));
			Game.Tap(phone, Fail + "/sub_bg/btn-down");
			// VIP1 costs 30 of the 40 diamonds.
			Assert.Equal(10, User.Instance.GetCash());
			Assert.Equal(1, User.Instance.vipLevel);
			Assert.False(vips[0].mBuyButn.gameObject.activeSelf);
			Assert.True(vips[1].mBuyButn.gameObject.activeSelf);

			Click(vips[2].mBuyButn.gameObject);
			Game.Wait(phone, () => Player(phone).VipLevel == 3);
			// Record 0 is the diamond purchase, so the VIP payment is the second.
			Assert.Equal(15, Player(phone).PayRecords[1].PayType);
			Assert.Equal(3, User.Instance.vipLevel);
			Assert.False(vips[1].mBuyButn.gameObject.activeSelf);
			Assert.True(vips[3].mBuyButn.gameObject.activeSelf);
			Game.Tap(phone, "mainmenu/menu_btn/role_down_but");
			Assert.Equal("3", Game.Label(Role + "background/box/Vip_pic/Label"));
			Assert.NotEqual(string.Empty, User.Instance.GetTrialTime("1010"));
		}
		finally { phone.Quit(); }

		// the next login gives the level back from the server
		phone = Game.Boot(phone.Root);
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
			Game.Tap(phone, Shop + "shop_title/but_role");
			System.Collections.Generic.List<ShopVip> vips = UIManager.Instance.mShopSceneScript.mShopVips;
			Assert.False(vips[2].mBuyButn.gameObject.activeSelf);
			Assert.True(vips[3].mBuyButn.gameObject.activeSelf);
			Assert.Equal(3, User.Instance.vipLevel);
		}
		finally { phone.Quit(); }
	}

	// An unpaid VIP order leaves the level as it was, on the device and on the server; a level the server
	// already holds (bought on another device) is not sold again.
	[Fact]
	public void VipIsNotGrantedUnpaidNorSoldTwice()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
			Game.Tap(phone, Shop + "shop_title/but_role");
			System.Collections.Generic.List<ShopVip> vips = UIManager.Instance.mShopSceneScript.mShopVips;
			Click(vips[3].mBuyButn.gameObject);
			Game.Wait(phone, () => Phone.Find(Fail) != null);
			Engine.Run(2);
			Message(phone, "充值失败！");
			Assert.Equal(0, User.Instance.vipLevel);
			Assert.Equal(0, Player(phone).VipLevel);
			Assert.Empty(Player(phone).PayRecords);

			// The server's account is changed under its lock, as the server may touch it
			// meanwhile.
			lock (phone.Server.Lock) Player(phone).VipLevel = 1;
			Click(vips[0].mBuyButn.gameObject);
			Message(phone, "已购买");
			// The level the server holds is not given on the device, and no diamonds were taken.
			Assert.Equal(0, User.Instance.vipLevel);
			Assert.Equal(0, User.Instance.GetCash());
		}
		finally { phone.Quit(); }
	}

	// Spins the wheel that the go button started (it turns for about 6 s of the device's clock) and checks that the
	// prize the pop-up names was given; closes the pop-up.
	static void Prize(Phone phone)
	{
		int cash = User.Instance.GetCash(), coins = User.Instance.GetCoin();
		// A real-time limit of 20 s, as the spin runs on the device's clock while the wait steps
		// the engine.
		Stopwatch spin = Stopwatch.StartNew();
		while (Phone.Find(Popup) == null && spin.ElapsedMilliseconds < 20000) phone.Wait(0.5f);
		string name = Game.Label(Popup + "/sub_bg/box/item(Clone)/name");
		int num = int.Parse(Game.Label(Popup + "/sub_bg/box/item(Clone)/num"));
		// The prize is matched by name and number; if two entries share both, the first is taken.
		Chest prize = DataManager.Instance.chestMoney.mList.Find(c => c.name == name && c.num == num);
		Assert.NotNull(prize);
		// Diamonds and coins are compared with what was held before; any other prize only with
		// num, as the player held none of it.
		if (prize.subid == "3011") Assert.Equal(cash + num, User.Instance.GetCash());
		else if (prize.subid == "3010") Assert.Equal(coins + num, User.Instance.GetCoin());
		else Assert.Equal(num, User.Instance.GetItemNum(int.Parse(prize.subid)));
		Game.Tap(phone, Popup + "/sub_bg/btn-down");
		Game.Wait(phone, () => Phone.Find(Popup) == null);
	}

	// A free draw (from the daily tasks) spins for nothing; then the wheel costs 40 diamonds, and short of them
	// it sells 60 first (unpaid: no spin); it stops on a prize that the pop-up names and the player gets.
	[Fact]
	public void SpinTheLuckyWheel()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Wait(phone, () => Phone.Find(Popup) == null);   // the sign-in reward has gone
			User.Instance.freeDrawGiftTimes = 1;                 // the three daily tasks were done
			Game.Tap(phone, Role + "chase_btn");
			Assert.NotNull(Phone.Find(Wheel + "go/free"));
			Game.Tap(phone, Wheel + "go");
			Prize(phone);
			Assert.Equal(0, User.Instance.freeDrawGiftTimes);
			Assert.Equal(0, User.Instance.GetCash());
			Assert.Null(Phone.Find(Wheel + "go/free"));

			Game.Tap(phone, Wheel + "go");
			Assert.Equal("是否花费6元购买60钻石？", Game.Label("otherui/buy_props/sub_bg/message"));
			Confirm(phone);
			Message(phone, "充值失败！");
			Assert.Equal(0, User.Instance.GetCash());

			Engine.PayAnswer = "yes";
			Game.Tap(phone, Wheel + "go");
			Confirm(phone);
			// 60 diamonds bought, 40 spent on the spin: 20 left.
			Assert.Equal(20, User.Instance.GetCash());
			Prize(phone);
			Game.Tap(phone, "otherui/Roulette/sub_bg/closebtn");
			Game.Wait(phone, () => Phone.Find("otherui/Roulette") == null);
		}
		finally { phone.Quit(); }
	}

	// A reward not reached sends the player to the shop; after 6 yuan of payments the first is taken once.
	[Fact]
	public void TakeARechargeReward()
	{
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, Role + "friend2");
			Assert.Equal("前往", Game.Label(Recharge + "0/btn/travel_txt"));
			Game.Tap(phone, Recharge + "0/btn");
			Assert.Null(Phone.Find("otherui/recharge_gift"));
			Assert.NotNull(Phone.Find(Shop + "shop_cash"));

			BuyDiamonds(phone, 3);
			Game.Tap(phone, "mainmenu/menu_btn/role_down_but");
			Game.Tap(phone, Role + "friend2");
			Assert.Equal("领取", Game.Label(Recharge + "0/btn/travel_txt"));
			Assert.Equal("前往", Game.Label(Recharge + "1/btn/travel_txt"));
			Game.Tap(phone, Recharge + "0/btn");
			Reward(phone, "悟空", "2");
			// The first reward gives 2 of item 1008 and marks one reward taken.
			Assert.Equal(2, User.Instance.GetItemNum(1008));
			Assert.Equal(1, User.Instance.chargereward);
			Assert.Null(Phone.Find(Recharge + "0/btn"));
			Game.Tap(phone, "otherui/recharge_gift/bg_root/close_item");
			Game.Wait(phone, () => Phone.Find("otherui/recharge_gift") == null);
			Game.Tap(phone, Role + "friend2");
			Assert.Null(Phone.Find(Recharge + "0/btn"));
		}
		finally { phone.Quit(); }
	}
}
