// The economy jobs: shop, payment, energy, characters, items, VIP, lucky wheel, recharge rewards.
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	const string Shop = "mainmenu/menus/menushop/";
	const string Cash = Shop + "shop_cash/background/";
	const string Items = Shop + "shop_item/scroll view/";
	const string LevelUp = "mainmenu/rolelevelup/";
	const string Fail = "otherui/exchange_fail";
	const string Popup = "otherui/exchang_suc";

	// Confirms the pay dialog's purchase message and waits for the device's answer (a payment record, or the failure).
	static void Confirm(Phone phone, GameServer.Account a)
	{
		int pays = a.PayRecords.Count;
		Assert.NotNull(Phone.Find("otherui/buy_props"));
		Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
		Game.Wait(phone, () => a.PayRecords.Count > pays || Phone.Find(Fail) != null);
		phone.Wait(0.2f);
	}

	static void Message(Phone phone, string text)
	{
		Game.Wait(phone, () => Phone.Find(Fail) != null);
		Assert.Equal(text, Game.Label(Fail + "/sub_bg/box/lb213"));
		Game.Tap(phone, Fail + "/sub_bg/btn-down");
		Game.Wait(phone, () => Phone.Find(Fail) == null);
	}

	// Job 14/17: a diamond purchase goes through the device's pay dialog; unpaid adds nothing, paid adds the diamonds
	// (double on the first purchase), records the payment on the server and counts toward the recharge rewards.
	[Fact]
	public void BuyDiamondsFailsUnpaidAndAddsThemWhenPaid()
	{
		Phone phone = Game.Start();
		try
		{
			GameServer.Account a = phone.Server.Accounts[0];
			Game.Tap(phone, "mainmenu/menu_btn/shop_down_but");
			Game.Tap(phone, Cash + "question1/question_but");
			Assert.Equal("是否花费2元购买20钻石？", Game.Label("otherui/buy_props/sub_bg/message"));
			Confirm(phone, a);
			Message(phone, "充值失败！");
			Assert.Equal(0, User.Instance.GetCash());
			Assert.Empty(a.PayRecords);

			Engine.PayAnswer = "yes";
			Game.Tap(phone, Cash + "question1/question_but");
			Confirm(phone, a);
			Assert.Equal(40, User.Instance.GetCash());
			Assert.Equal(2, User.Instance.chargemoney);
			Assert.Equal(1, a.PayRecords[0].PayType);
			Assert.Equal(2, a.PayRecords[0].Price);
			Assert.Null(Phone.Find(Cash + "question1"));
			phone.Wait(1);
			Assert.Equal("40", Game.Label("mainmenu/money_bar/cash_btn/lb047"));
		}
		finally { phone.Quit(); }
	}
}
