// The social jobs: register / log in (3), daily sign-in (18), leaderboard (23), friends and mail (24), campaign (25).
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class SocialTests
{
	[Fact]
	public void NameDialogRegistersTheChosenName()
	{
		Phone phone = Game.Boot(Game.NewRoot());
		try
		{
			string input = "otherui/set_name/sub_bg/input_box", name = input + "/input_here";
			string first = Game.Label(name);
			Assert.Contains(DataManager.Instance.Names.mType, t => t.Length > 0 && first.StartsWith(t));
			for (int i = 0; i < 10 && Game.Label(name) == first; i++) Game.Tap(phone, "otherui/set_name/sub_bg/random");
			Assert.NotEqual(first, Game.Label(name));

			Assert.Null(phone.Type(input, "我是傻逼"));
			Assert.Equal("", Game.Label(name));
			Assert.Null(phone.Type(input, "跑跑阿拉蕾"));
			Game.Tap(phone, "otherui/set_name/button");
			Game.Wait(phone, () => Phone.Find("otherui/qiandao") != null);

			GameServer.Account me = Assert.Single(phone.Server.Accounts);
			Assert.Equal("跑跑阿拉蕾", me.Name);
			Assert.Equal(me.Pid, PlayerPrefs.GetString("Pid"));
			Assert.Equal("跑跑阿拉蕾", User.Instance.username);
			Assert.Equal(new[] { "10000 1", "10002 0", "10000 0", "10001 0" }, phone.Server.Log.GetRange(0, 4));
		}
		finally { phone.Quit(); }
	}

	const string Fail = "otherui/exchange_fail/sub_bg";

	[Fact]
	public void OfflineFirstStartGoesToTheMenuAndTheNextStartRegisters()
	{
		Phone phone = Game.Boot(Game.NewRoot());
		try
		{
			phone.Server.Stop();
			Assert.Null(phone.Type("otherui/set_name/sub_bg/input_box", "离线的我"));
			Game.Tap(phone, "otherui/set_name/button");
			Game.Wait(phone, () => Phone.Find(Fail) != null);
			Assert.Equal("网络故障，请稍后再试！", Game.Label(Fail + "/box/lb213"));
			Game.Tap(phone, Fail + "/btn-down");
			Game.Wait(phone, () => Phone.Find("mainmenu/money_bar") != null);
			Assert.Empty(phone.Server.Accounts);
		}
		finally { phone.Quit(); }

		Phone again = Game.Boot(phone.Root);
		try
		{
			Assert.NotNull(Phone.Find("otherui/qiandao"));
			Assert.Equal("离线的我", Assert.Single(again.Server.Accounts).Name);
		}
		finally { again.Quit(); }
	}

	[Fact]
	public void RecoveryDataGrantedByTheServiceReplacesTheSave()
	{
		Phone phone = Game.Start();
		OtherPlayer lost;
		try
		{
			// the player's old phone synced its save (20039) before it was lost: it had 4321 coins more
			lost = new OtherPlayer(phone.Server, "旧手机");
			User.Instance.AddCoin(4321);
			lost.Send(20039, "UserData", User.Instance.ToSaveData());
			User.Instance.AddCoin(-4321);

			// asks the service for it by the old account's id; the service answers (20036, its feedback screen)
			string service = "otherui/custmServc_scene/bg_root/background/box2";
			Game.Tap(phone, "mainmenu/menus/menurole/customService");
			Assert.Null(phone.Type(service + "/inputBox/campDetail/input_here", lost.PromoteId));
			Game.Tap(phone, service + "/sendBtn");
			Game.Wait(phone, () => phone.Server.Feedbacks.Count == 1);
			GameServer.Feedback asked = phone.Server.Feedbacks[0];
			Assert.Equal(0, lost.Result(20036, "Id", asked.Id.ToString(), "UserId", asked.From.PromoteId, "Content", "已为您恢复"));
		}
		finally { phone.Quit(); }

		Phone again = Game.Boot(phone.Root);
		try
		{
			string box = "otherui/buy_props/sub_bg";
			Game.Wait(again, () => Phone.Find(box) != null);
			Assert.Equal("确定要恢复本地数据吗？", Game.Label(box + "/message"));
			Game.Tap(again, box + "/btn_down_confirm");
			Assert.True(Engine.QuitRequested);
			Assert.Equal(lost.Pid, PlayerPrefs.GetString("Pid"));
		}
		finally { again.Quit(); }

		Phone restored = Game.Boot(phone.Root);
		try
		{
			Assert.Equal(500 + 4321, User.Instance.GetCoin());
			Assert.Equal("旧手机", User.Instance.username);
		}
		finally { restored.Quit(); }
	}

	const string QianDao = "otherui/qiandao/gameobject", Reward = "otherui/exchang_suc/sub_bg";

	[Fact]
	public void NextDaySignInFromTheMainMenuGivesTheSecondDaysReward()
	{
		Phone phone = Game.Start();
		try
		{
			phone.Server.Clock = () => DateTime.Now.AddDays(1);
			Game.Tap(phone, "mainmenu/menus/menurole/Sign_label");
			Game.Wait(phone, () => Phone.Find(QianDao) != null);
			Assert.Equal("签到", Game.Label(QianDao + "/close_btn/Label"));
			Game.Tap(phone, QianDao + "/close_btn");
			Game.Wait(phone, () => Phone.Find(Reward) != null);
			Assert.Equal("1000", Game.Label(Reward + "/box/item(Clone)/num"));
			Game.Tap(phone, Reward + "/btn-down");
			Game.Wait(phone, () => Phone.Find("otherui/qiandao") == null);

			Assert.Equal(1500, User.Instance.GetCoin());
			Assert.Equal(2, User.Instance.qianDays);
			Assert.Equal(2, phone.Server.Accounts[0].QianDays);
			Assert.Null(Phone.Find("mainmenu/menus/menurole/Sign_label/tanhao"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void SignInOnceADayAndANetworkFailureLeavesItUnsigned()
	{
		Phone phone = Game.Boot(Game.NewRoot());
		try
		{
			Game.Tap(phone, "otherui/set_name/button");
			Game.Wait(phone, () => Phone.Find(QianDao) != null);
			phone.Server.Stop();
			Game.Tap(phone, QianDao + "/close_btn");     // the connection is lost: no answer
			Game.Tap(phone, QianDao + "/close_btn");     // logging in again fails: the failure shows
			Game.Wait(phone, () => Phone.Find(Fail) != null);
			Assert.Equal("网络故障，请稍后再试！", Game.Label(Fail + "/box/lb213"));
			Game.Tap(phone, Fail + "/btn-down");
			Game.Wait(phone, () => Phone.Find("otherui/qiandao") == null && Phone.Find("mainmenu/money_bar") != null);
			Assert.Equal(0, User.Instance.qianDays);
			Assert.Equal(0, User.Instance.GetCoin());
			Assert.NotNull(Phone.Find("mainmenu/menus/menurole/Sign_label/tanhao"));
		}
		finally { phone.Quit(); }

		Phone again = Game.Boot(phone.Root);
		try
		{
			Game.Tap(again, QianDao + "/close_btn");
			Game.Wait(again, () => Phone.Find(Reward) != null);
			Game.Tap(again, Reward + "/btn-down");
			Game.Wait(again, () => Phone.Find("otherui/qiandao") == null);
			Assert.Equal(500, User.Instance.GetCoin());

			// a second sign-in the same day: the panel only closes
			Game.Tap(again, "mainmenu/menus/menurole/Sign_label");
			Game.Wait(again, () => Phone.Find(QianDao) != null);
			Assert.Equal("关闭", Game.Label(QianDao + "/close_btn/Label"));
			Game.Tap(again, QianDao + "/close_btn");
			Game.Wait(again, () => Phone.Find("otherui/qiandao") == null);
			Assert.Equal(500, User.Instance.GetCoin());
			Assert.Equal(1, again.Server.Accounts[0].QianDays);
		}
		finally { again.Quit(); }
	}
}

// Another player's phone: its requests reach the server stand-in's own action handlers, as another device's would.
class OtherPlayer
{
	readonly GameServer.Server mServer;
	readonly string mSid, mUid;
	public readonly string Pid, PromoteId;

	public OtherPlayer(GameServer.Server server, string name)
	{
		mServer = server;
		mSid = mUid = "";
		BinaryReader r = Send(10002);
		Pid = Str(r);
		string pwd = Str(r);
		r = Send(10000, "Pid", Pid, "Pwd", pwd);
		mSid = Str(r);
		mUid = Str(r);
		Send(10001, "roleName", name, "Sex", "1", "HeadID", "role1");
		PromoteId = server.Accounts.Find(a => a.Pid == Pid).PromoteId;
	}

	// one request (key, value, ...); the answer's body, after its head
	public BinaryReader Send(int actionId, params string[] pairs)
	{
		string text = "MsgId=1&Sid=" + mSid + "&Uid=" + mUid + "&ActionId=" + actionId;
		for (int i = 0; i < pairs.Length; i += 2) text += "&" + pairs[i] + "=" + Uri.EscapeDataString(pairs[i + 1]);
		BinaryReader r = new BinaryReader(new MemoryStream(mServer.Answer(Encoding.UTF8.GetBytes(text))));
		int error = r.ReadInt32();
		r.ReadInt32();
		string info = Str(r);
		r.ReadInt32();
		Assert.True(error == 0, actionId + ": " + info);
		return r;
	}

	// an action that answers a result code
	public int Result(int actionId, params string[] pairs) { return Send(actionId, pairs).ReadInt32(); }

	static string Str(BinaryReader r) { return Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt32())); }
}
