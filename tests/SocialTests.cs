// The social jobs: register / log in, daily sign-in, leaderboard, friends and mail, campaign.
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
		// Game.NewRoot gives a fresh save, so this boot stops at the name dialog instead of
		// reaching the main menu.
		Phone phone = Game.Boot(Game.NewRoot());
		try
		{
			string input = "otherui/set_name/sub_bg/input_box", name = input + "/input_here";
			string first = Game.Label(name);
			// The suggested name must begin with one of the non-empty entries in the names table's
			// mType list.
			Assert.Contains(DataManager.Instance.Names.mType, t => t.Length > 0 && first.StartsWith(t));
			// A random pick can repeat the current name, so the button is pressed up to ten times
			// until the label changes; the next assert fails if all ten presses gave the same
			// name.
			for (int i = 0; i < 10 && Game.Label(name) == first; i++) Game.Tap(phone, "otherui/set_name/sub_bg/random");
			Assert.NotEqual(first, Game.Label(name));

			// The dialog refuses this first name: Type returns null and the field is cleared, as
			// the next assert shows.
			Assert.Null(phone.Type(input, "我是傻逼"));
			Assert.Equal("", Game.Label(name));
			Assert.Null(phone.Type(input, "跑跑阿拉蕾"));
			Game.Tap(phone, "otherui/set_name/button");
			// Registering leads straight to the sign-in panel, which is what this wait detects.
			Game.Wait(phone, () => Phone.Find("otherui/qiandao") != null);

			GameServer.Account me = Assert.Single(phone.Server.Accounts);
			Assert.Equal("跑跑阿拉蕾", me.Name);
			Assert.Equal(me.Pid, PlayerPrefs.GetString("Pid"));
			Assert.Equal("跑跑阿拉蕾", User.Instance.username);
			// The server log starts with a 10000 request, then 10002, 10000 and 10001, the last
			// three in the same order as OtherPlayer's constructor sends them: register, log in,
			// name the role.
			Assert.Equal(new[] { "10000 1", "10002 0", "10000 0", "10001 0" }, phone.Server.Log.GetRange(0, 4));
		}
		finally { phone.Quit(); }
	}

	/// <summary>
	/// The failure box: its lb213 label holds the message and btn-down closes it; several tests and
	/// Message read it through this path.
	/// </summary>
	const string Fail = "otherui/exchange_fail/sub_bg";

	[Fact]
	public void OfflineFirstStartGoesToTheMenuAndTheNextStartRegisters()
	{
		Phone phone = Game.Boot(Game.NewRoot());
		try
		{
			// With the server stopped before the name is sent, registration fails, yet the player
			// still reaches the main menu and no account exists on the server.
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

		// The second boot with the same root finds the name kept from the offline start, registers
		// it and opens the sign-in panel.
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
		// Game.Start leaves a registered player at the main menu with 500 coins, the base that the
		// restored total is checked against below.
		Phone phone = Game.Start();
		OtherPlayer lost;
		try
		{
			// the player's old phone synced its save (20039) before it was lost: it had 4321 coins more
			lost = new OtherPlayer(phone.Server, "旧手机");
			User.Instance.AddCoin(4321);
			// The uploaded save holds 4321 more coins than the local one; taking them back off
			// afterwards means the later total of 500 + 4321 can only come from the restored save.
			lost.Send(20039, "UserData", User.Instance.ToSaveData());
			User.Instance.AddCoin(-4321);

			// asks the service for it by the old account's id; the service answers (20036, its feedback screen)
			string service = "otherui/custmServc_scene/bg_root/background/box2";
			Game.Tap(phone, "mainmenu/menus/menurole/customService");
			// The feedback text the player sends is the lost account's PromoteId.
			Assert.Null(phone.Type(service + "/inputBox/campDetail/input_here", lost.PromoteId));
			Game.Tap(phone, service + "/sendBtn");
			Game.Wait(phone, () => phone.Server.Feedbacks.Count == 1);
			GameServer.Feedback asked = phone.Server.Feedbacks[0];
			// lost answers the one recorded feedback through 20036, passing its Id and the
			// sender's PromoteId; a result of 0 is what the test expects.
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
			// Confirming the restore asks the engine to quit, and the Pid preference now holds the
			// lost account's Pid, so the next boot logs in as that account.
			Assert.True(Engine.QuitRequested);
			Assert.Equal(lost.Pid, PlayerPrefs.GetString("Pid"));
		}
		finally { again.Quit(); }

		Phone restored = Game.Boot(phone.Root);
		try
		{
			// After the third boot the save is the one lost uploaded: 500 + 4321 = 4821 coins and
			// lost's name.
			Assert.Equal(500 + 4321, User.Instance.GetCoin());
			Assert.Equal("旧手机", User.Instance.username);
		}
		finally { restored.Quit(); }
	}

	/// <summary>
	/// QianDao is the sign-in panel; Reward is the box that lists what a sign-in or a mail gave.
	/// </summary>
	const string QianDao = "otherui/qiandao/gameobject", Reward = "otherui/exchang_suc/sub_bg";

	[Fact]
	public void NextDaySignInFromTheMainMenuGivesTheSecondDaysReward()
	{
		Phone phone = Game.Start();
		try
		{
			// Moving the server clock one day ahead makes the started player due for the next
			// sign-in day.
			phone.Server.Clock = () => DateTime.Now.AddDays(1);
			Game.Tap(phone, "mainmenu/menus/menurole/Sign_label");
			Game.Wait(phone, () => Phone.Find(QianDao) != null);
			Assert.Equal("签到", Game.Label(QianDao + "/close_btn/Label"));
			Game.Tap(phone, QianDao + "/close_btn");
			Game.Wait(phone, () => Phone.Find(Reward) != null);
			// Day two shows 1000 coins; with the starting 500 the total below is 1500, and both
			// the client and the server count two days.
			Assert.Equal("1000", Game.Label(Reward + "/box/item(Clone)/num"));
			Game.Tap(phone, Reward + "/btn-down");
			Game.Wait(phone, () => Phone.Find("otherui/qiandao") == null);

			Assert.Equal(1500, User.Instance.GetCoin());
			Assert.Equal(2, User.Instance.qianDays);
			Assert.Equal(2, phone.Server.Accounts[0].QianDays);
			// The tanhao marker on the sign-in button is gone once the day is signed.
			Assert.Null(Phone.Find("mainmenu/menus/menurole/Sign_label/tanhao"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void VipSignInAddsTheVipBar()
	{
		// VipPlayer returns a player whose server account is already at VIP level 1.
		Phone phone = VipPlayer();
		try
		{
			int coins = User.Instance.GetCoin(), cash = User.Instance.GetCash();
			phone.Server.Clock = () => DateTime.Now.AddDays(1);
			Game.Tap(phone, "mainmenu/menus/menurole/Sign_label");
			Game.Wait(phone, () => Phone.Find(QianDao) != null);
			// The panel's VIP row shows x 5 on day03, matching the 5 cash that the reward box
			// lists.
			Assert.Equal("x 5", Game.Label(QianDao + "/body/VIP/day03/num"));
			Game.Tap(phone, QianDao + "/close_btn");
			Game.Wait(phone, () => Phone.Find(Reward) != null);
			// Reads the num label of each active reward item in sibling order: 2000 coins, one
			// chest item, 5 cash.
			string[] nums = Array.ConvertAll(Children(Reward + "/box", "item(Clone)"), i => i.transform.Find("num").GetComponent<UILabel>().text);
			Assert.Equal(new[] { "2000", "1", "5" }, nums);
			Game.Tap(phone, Reward + "/btn-down");
			Game.Wait(phone, () => Phone.Find("otherui/qiandao") == null);

			Assert.Equal(coins + 2000, User.Instance.GetCoin());
			Assert.Equal(cash + 5, User.Instance.GetCash());
			// The chest item is whichever one User.Instance.lastRandChestIcon names, so the check
			// follows the random pick and not a fixed item.
			Assert.Equal(1, User.Instance.GetItemNum(User.Instance.lastRandChestIcon));
			// The server stores the VIP sign-in date in yyyy-MM-dd form, taken from its shifted
			// clock.
			Assert.Equal(phone.Server.Clock().ToString("yyyy-MM-dd"), phone.Server.Accounts[0].LastVipQianDate);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void SignInOnceADayAndANetworkFailureLeavesItUnsigned()
	{
		Phone phone = Game.Boot(Game.NewRoot());
		try
		{
			// Presses the name dialog's button without typing, keeping the suggested name.
			Game.Tap(phone, "otherui/set_name/button");
			Game.Wait(phone, () => Phone.Find(QianDao) != null);
			phone.Server.Stop();
			Game.Tap(phone, QianDao + "/close_btn");     // the connection is lost: no answer
			Game.Tap(phone, QianDao + "/close_btn");     // logging in again fails: the failure shows
			Game.Wait(phone, () => Phone.Find(Fail) != null);
			Assert.Equal("网络故障，请稍后再试！", Game.Label(Fail + "/box/lb213"));
			Game.Tap(phone, Fail + "/btn-down");
			// After the failure box closes, the sign-in panel is gone and the main menu shows;
			// nothing was granted: no days, no coins, and the marker still asks for a sign-in.
			Game.Wait(phone, () => Phone.Find("otherui/qiandao") == null && Phone.Find("mainmenu/money_bar") != null);
			Assert.Equal(0, User.Instance.qianDays);
			Assert.Equal(0, User.Instance.GetCoin());
			Assert.NotNull(Phone.Find("mainmenu/menus/menurole/Sign_label/tanhao"));
		}
		finally { phone.Quit(); }

		Phone again = Game.Boot(phone.Root);
		try
		{
			// On the next boot the panel opens again, and signing now gives day one's 500 coins.
			Game.Tap(again, QianDao + "/close_btn");
			Game.Wait(again, () => Phone.Find(Reward) != null);
			Game.Tap(again, Reward + "/btn-down");
			Game.Wait(again, () => Phone.Find("otherui/qiandao") == null);
			Assert.Equal(500, User.Instance.GetCoin());

			// a second sign-in the same day: the panel only closes
			Game.Tap(again, "mainmenu/menus/menurole/Sign_label");
			Game.Wait(again, () => Phone.Find(QianDao) != null);
			// Once the day is signed, the button's label changes and tapping it only closes the
			// panel: coins stay at 500 and the server count stays at one day.
			Assert.Equal("关闭", Game.Label(QianDao + "/close_btn/Label"));
			Game.Tap(again, QianDao + "/close_btn");
			Game.Wait(again, () => Phone.Find("otherui/qiandao") == null);
			Assert.Equal(500, User.Instance.GetCoin());
			Assert.Equal(1, again.Server.Accounts[0].QianDays);
		}
		finally { again.Quit(); }
	}

	/// <summary>
	/// Rank is the leaderboard panel and Head its header with the player's own rank, score, group
	/// and name.
	/// </summary>
	const string Rank = "mainmenu/menus/menufriend", Head = Rank + "/friend_tit/tit_script";

	// A player between two others on the ranks: its record, made offline, went up with the next login (10000).
	static Phone RankedPlayer()
	{
		// Two other players post 3000 and 1000 through 20019; the local record of 2000 sits
		// between them, so after the reboot's log-in the player ranks second.
		Phone phone = Game.Start();
		try
		{
			new OtherPlayer(phone.Server, "高手").Send(20019, "NewScore", "3000", "RoleId", "1002");
			new OtherPlayer(phone.Server, "新手").Send(20019, "NewScore", "1000", "RoleId", "1003");
			User.Instance.SetLocalMaxScore(2000, 1001);    // a run whose upload failed (GameResult.AfterUpCurGameScore)
		}
		finally { phone.Quit(); }
		// The first phone is already quit here; the caller must quit the returned one.
		return Game.Boot(phone.Root);
	}

	static void OpenRanks(Phone phone)
	{
		// Two taps then Engine.Run(1), which lets the leaderboard list fill before the caller
		// reads it.
		Game.Tap(phone, "mainmenu/menu_btn/role_down_but");
		Game.Tap(phone, "mainmenu/menu_btn/friend_down_but");
		Engine.Run(1);
	}

	[Fact]
	public void LeaderboardShowsTheLadderWithThePlayersRankAndRules()
	{
		Phone phone = RankedPlayer();
		try
		{
			// The server already holds 2000 as the player's best, so the offline record reached it
			// on log-in.
			Assert.Equal(2000, phone.Server.Accounts[0].MaxScore);
			OpenRanks(phone);
			Assert.Equal("2", Game.Label(Head + "/lb046"));
			Assert.Equal("2000", Game.Label(Head + "/lb049"));
			Assert.Equal("钻石组", Game.Label(Head + "/Label01"));
			Assert.Equal(new[] { "高手", User.Instance.username, "新手" }, Rows(Rank + "/friendlogin/list", "name"));
			// Rows sorts the cells by index, so names and ranks come out in ladder order: 3000,
			// 2000, 1000.
			Assert.Equal(new[] { "1", "2", "3" }, Rows(Rank + "/friendlogin/list", "rank"));
			Assert.Equal(2, User.Instance.lastNetRank);
			// The rank and ladder that the server returned are stored on User, and the offline
			// test shows them from there.
			Assert.Equal(5, User.Instance.lastNetLadder);

			// The tip bar's button opens the rules panel; the panel's own button closes it again.
			Game.Tap(phone, Rank + "/tip_bar/btn");
			Assert.NotNull(Phone.Find(Rank + "/rule_Panel"));
			Assert.Equal("排名前10", Game.Label(Rank + "/rule_Panel/bg2/Panel/icon1/otherText"));
			Game.Tap(phone, Rank + "/rule_Panel/bg2/btn");
			Game.Wait(phone, () => Phone.Find(Rank + "/rule_Panel") == null);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void LeaderboardOfflineShowsTheCachedRank()
	{
		Phone phone = RankedPlayer();
		// This first session only opens the leaderboard, so that its answer is stored on the user.
		try { OpenRanks(phone); }
		finally { phone.Quit(); }

		phone = Game.Boot(phone.Root);
		try
		{
			phone.Server.Stop();
			OpenRanks(phone);                          // the connection is lost: no answer
			// No header is shown after the first, unanswered attempt.
			Assert.Null(Phone.Find(Head));
			OpenRanks(phone);                          // logging in again fails
			Game.Wait(phone, () => Phone.Find(Fail) != null);
			Assert.Equal("请检查网络连接", Game.Label(Fail + "/box/lb213"));
			// The header shows the stored rank and group even though the request failed.
			Assert.Equal("2", Game.Label(Head + "/lb046"));
			Assert.Equal("钻石组", Game.Label(Head + "/Label01"));
			Assert.Equal(User.Instance.username, Game.Label(Head + "/lb047"));
		}
		finally { phone.Quit(); }
	}

	/// <summary>
	/// Friends is the friends panel; AddBox is the add-by-code box inside its add tab.
	/// </summary>
	const string Friends = "mainmenu/menus/menugoodfriend", AddBox = Friends + "/otheradd/background/addfriend_box";

	// shows the fail box's message and closes it
	static string Message(Phone phone)
	{
		// Waits for the failure box, reads its text, closes it and waits until it is gone, so the
		// next step starts with no box open.
		Game.Wait(phone, () => Phone.Find(Fail) != null);
		string text = Game.Label(Fail + "/box/lb213");
		Game.Tap(phone, Fail + "/btn-down");
		Game.Wait(phone, () => Phone.Find(Fail) == null);
		return text;
	}

	static string AddById(Phone phone, string id)
	{
		// Types the code into the field and presses its button; the box's reply is the return
		// value.
		Assert.Null(phone.Type(AddBox + "/enter_script", id));
		Game.Tap(phone, AddBox + "/btn");
		return Message(phone);
	}

	[Fact]
	public void FriendAddedByIdTakesEnergyAndIsDeleted()
	{
		Phone phone = Game.Start();
		try
		{
			GameServer.Account me = phone.Server.Accounts[0];
			OtherPlayer red = new OtherPlayer(phone.Server, "小红");
			Game.Tap(phone, "mainmenu/menu_btn/GF_down_but");
			Game.Tap(phone, Friends + "/other_title/but_add");
			Engine.Run(1);
			// The add box shows the player's own PromoteId as the code to hand out.
			Assert.Equal(me.PromoteId, Game.Label(AddBox + "/addFriendBar/IdNUm"));
			Assert.Equal("已向对方发送好友申请", AddById(phone, red.PromoteId));
			// red accepts the request with 20003, naming the player's PromoteId.
			Assert.Equal(0, red.Result(20003, "FriendId", me.PromoteId));

			Game.Tap(phone, Friends + "/other_title/but_friend");
			Engine.Run(1);
			string list = Friends + "/otherfriend/list";
			Assert.Equal(new[] { "小红" }, Rows(list, "name"));
			Game.Tap(phone, list + "/cell(Clone)/give");
			Engine.Run(1);
			// After giving energy, the cell shows the Grayphysical marker; red then takes the gift
			// with 20005.
			Assert.NotNull(Phone.Find(list + "/cell(Clone)/Grayphysical"));
			Assert.Equal(0, red.Result(20005, "FriendId", me.PromoteId));

			Game.Tap(phone, list + "/cell(Clone)/delete");
			Engine.Run(1);
			Assert.Empty(me.Friends);
			// Deleting the friend removes the friendship from both accounts.
			Assert.Empty(phone.Server.Accounts.Find(a => a.Pid == red.Pid).Friends);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void FriendRequestsAreAgreedOrRefusedAndWrongOrFullIdsAreTold()
	{
		Phone phone = Game.Start();
		try
		{
			GameServer.Account me = phone.Server.Accounts[0];
			// asks and pest send requests with 20001 and near does not, so near is the only one
			// listed as nearby.
			OtherPlayer near = new OtherPlayer(phone.Server, "路人"), asks = new OtherPlayer(phone.Server, "求友"), pest = new OtherPlayer(phone.Server, "骚扰");
			Assert.Equal(0, asks.Result(20001, "promoteId", me.PromoteId));
			Assert.Equal(0, pest.Result(20001, "promoteId", me.PromoteId));

			// nearby: players not yet asked
			Game.Tap(phone, "mainmenu/menu_btn/GF_down_but");
			Game.Tap(phone, Friends + "/other_title/but_recommended");
			Engine.Run(1);
			GameObject[] nearby = Children(Friends + "/otherrecommended/background/Scroll View", "box1(Clone)");
			Assert.Equal("路人", Assert.Single(nearby).transform.Find("name_all/name").GetComponent<UILabel>().text);
			// btn_delete in a nearby row sends a friend request, as the message and near's request
			// list show.
			Click(nearby[0].transform.Find("btn_delete").gameObject);
			Assert.Equal("已向对方发送好友申请", Message(phone));
			Assert.Contains(phone.Server.Accounts.Find(a => a.Pid == near.Pid).Requests, q => q.From == me);

			// requests: agree to one, refuse the other; agreeing twice is refused
			Game.Tap(phone, Friends + "/other_title/but_add");
			Engine.Run(1);
			string list = Friends + "/otheradd/background/applylist";
			// The requests tab lists both askers in the order they asked.
			Assert.Equal(new[] { "求友", "骚扰" }, Rows(list, "name"));
			GameObject[] rows = Children(list, "cell(Clone)");
			Click(rows[0].transform.Find("btns/agree").gameObject);
			Assert.Equal("添加成功，你们已经是好友了", Message(phone));
			// rows holds the objects found before the agree; refusing the second request leaves no
			// requests.
			Click(rows[1].transform.Find("btns/refuse").gameObject);
			Engine.Run(1);
			Assert.Empty(me.Requests);
			Assert.Equal("求友", Assert.Single(me.Friends).Who.Name);
			// Pressing agree again on the first row, now a friend, gives the already-friends
			// message.
			Click(rows[0].transform.Find("btns/agree").gameObject);
			Assert.Equal("对方已经在你的好友列表中", Message(phone));

			// wrong ids, a friend already, a full friend list
			Assert.Equal("好友码不正确", AddById(phone, "1234567"));
			Assert.Equal("你输入的好友码不正确", AddById(phone, "00000000"));
			Assert.Equal("你们已经是朋友了", AddById(phone, asks.PromoteId));
			OtherPlayer full = new OtherPlayer(phone.Server, "满员");
			// Each fan asks full and full accepts, MaxFriends times, so full's list is full when
			// the player asks.
			for (int i = 0; i < GameServer.Server.MaxFriends; i++)
			{
				OtherPlayer fan = new OtherPlayer(phone.Server, "粉丝" + i);
				fan.Result(20001, "promoteId", full.PromoteId);
				Assert.Equal(0, full.Result(20003, "FriendId", fan.PromoteId));
			}
			Assert.Equal("对方好友列表已满", AddById(phone, full.PromoteId));
		}
		finally { phone.Quit(); }
	}

	const string Mail = "otherui/mail_scene/sub_bg";

	// befriends another player: it asks, the player agrees in the requests tab
	static OtherPlayer Friend(Phone phone, string name)
	{
		// other asks with 20001, the player agrees in the requests tab, and the role button then
		// returns to the main menu.
		OtherPlayer other = new OtherPlayer(phone.Server, name);
		Assert.Equal(0, other.Result(20001, "promoteId", phone.Server.Accounts[0].PromoteId));
		Game.Tap(phone, "mainmenu/menu_btn/GF_down_but");
		Game.Tap(phone, Friends + "/other_title/but_add");
		Engine.Run(1);
		Game.Tap(phone, Friends + "/otheradd/background/applylist/cell(Clone)/btns/agree");
		Assert.Equal("添加成功，你们已经是好友了", Message(phone));
		Game.Tap(phone, "mainmenu/menu_btn/role_down_but");
		return other;
	}

	// presses a system mail's bar, as MailScene.Update sees a press on it
	static void OpenSystemMail(int row)
	{
		// Finds the camera that draws the ui layer and turns the row's world position into a
		// screen point.
		Camera ui = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("ui"));
		Vector3 at = ui.WorldToScreenPoint(Children(Mail + "/system_detail/list", "cell(Clone)")[row].transform.position);
		// A press and a release, each followed by one step, so two separate frames see the button
		// down and then up.
		Engine.Mouse(at, true);
		Engine.Step();
		Engine.Mouse(at, false);
		Engine.Step();
	}

	[Fact]
	public void MailBringsFriendsEnergyAndSystemRewards()
	{
		Phone phone = Game.Start();
		try
		{
			GameServer.Account me = phone.Server.Accounts[0];
			// red becomes a friend, then sends an energy gift with 20004 and a system mail with
			// 20038 carrying a reward of 50 with RewardType 2.
			OtherPlayer red = Friend(phone, "小红");
			Assert.Equal(0, red.Result(20004, "FriendId", me.PromoteId));
			Assert.Equal(0, red.Result(20038, "FriendId", me.PromoteId, "Content", "维护补偿", "RewardType", "2", "RewardSubType", "0", "RewardNum", "50"));
			// Spending one energy leaves room, so the gift can be taken.
			User.Instance.DecreaseEnergy();            // spent on a run
			int cash = User.Instance.GetCash();

			Game.Tap(phone, "mainmenu/menus/menurole/friend3");
			Engine.Run(1);
			Assert.Equal(new[] { "小红" }, Rows(Mail + "/friendlogin/list", "name"));
			Game.Tap(phone, Mail + "/friendlogin/list/cell(Clone)/btns/receive");
			Engine.Run(1);
			// The gift brings energy back to 5; the row leaves the list and the server's
			// EnergyGift count drops to 0.
			Assert.Equal(5, User.Instance.GetEnergy());
			Assert.Empty(Rows(Mail + "/friendlogin/list", "name"));
			Assert.Equal(0, me.Friends[0].EnergyGift);

			Game.Tap(phone, Mail + "/rightbtnoff");
			Engine.Run(1);
			// The system tab lists the one mail under its title and theme labels.
			Assert.Equal(new[] { "奖励" }, Rows(Mail + "/system_detail/list", "title"));
			Assert.Equal(new[] { "系统" }, Rows(Mail + "/system_detail/list", "theme"));
			OpenSystemMail(0);
			Game.Wait(phone, () => Phone.Find(Reward) != null);
			Assert.Equal("50", Game.Label(Reward + "/box/item(Clone)/num"));
			Game.Tap(phone, Reward + "/btn-down");
			Engine.Run(1);
			// Closing the reward box adds the 50 cash, and the server's mail list is then empty.
			Assert.Equal(cash + 50, User.Instance.GetCash());
			Assert.Empty(me.Mails);
			Assert.Empty(Rows(Mail + "/system_detail/list", "title"));
		}
		finally { phone.Quit(); }
	}

	// A VIP: a VIP order was paid but its confirmation (20013) did not get through (ShopVip); the next login re-sends it.
	static Phone VipPlayer()
	{
		Phone phone = Game.Start();
		try { User.Instance.VIPLevelPayed = 1; }
		finally { phone.Quit(); }
		phone = Game.Boot(phone.Root);
		Game.Wait(phone, () => phone.Server.Accounts[0].VipLevel == 1);
		return phone;
	}

	[Fact]
	public void MailOfAFullPlayerNoticesAndVipDiamonds()
	{
		// The VIP account gets the day's diamond mail; red's notice carries empty reward fields.
		Phone phone = VipPlayer();
		try
		{
			GameServer.Account me = phone.Server.Accounts[0];
			OtherPlayer red = Friend(phone, "小红");
			Assert.Equal(0, red.Result(20004, "FriendId", me.PromoteId));
			Assert.Equal(0, red.Result(20038, "FriendId", me.PromoteId, "Content", "明天停机维护", "RewardType", "", "RewardSubType", "", "RewardNum", ""));
			int cash = User.Instance.GetCash();

			// energy is full: the gift waits
			Game.Tap(phone, "mainmenu/menus/menurole/friend3");
			Engine.Run(1);
			Game.Tap(phone, Mail + "/friendlogin/list/cell(Clone)/btns/receive");
			// With energy full, receiving is refused and the server keeps the gift count at 1.
			Assert.Equal("您的体力已满", Message(phone));
			Assert.Equal(1, me.Friends[0].EnergyGift);

			// a notice shows its text and stays; the day's VIP diamonds came with the mail (20008)
			Game.Tap(phone, Mail + "/rightbtnoff");
			Engine.Run(1);
			// The notice is listed first, then the VIP reward.
			Assert.Equal(new[] { "公告", "奖励" }, Rows(Mail + "/system_detail/list", "title"));
			OpenSystemMail(0);
			Assert.Equal("明天停机维护", Message(phone));
			// The VIP mail opens a detail panel with 30 and a receive button instead of the reward
			// box.
			OpenSystemMail(1);
			Assert.NotNull(Phone.Find("otherui/mail_scene/sysMaildetl"));
			Assert.Equal("30", Game.Label("otherui/mail_scene/sysMaildetl/num"));
			Assert.Equal("领取", Game.Label("otherui/mail_scene/sysMaildetl/btn/Label"));
			Game.Tap(phone, "otherui/mail_scene/sysMaildetl/btn");
			Engine.Run(1);
			Assert.Equal(cash + 30, User.Instance.GetCash());
			// Taking the diamonds adds 30 cash and lowers the account's remaining VIP days by one
			// from VipDays.
			Assert.Equal(GameServer.Server.VipDays - 1, me.RestVipReceDays);
			Assert.Equal(new[] { "公告" }, Rows(Mail + "/system_detail/list", "title"));

			// no second VIP mail the same day
			Game.Tap(phone, Mail + "/close_but");
			Engine.Run(1);
			Game.Tap(phone, "mainmenu/menus/menurole/friend3");
			Engine.Run(1);
			// Reopening the mail the same day brings no new VIP mail; only the notice is kept,
			// with State 1.
			Assert.Equal(1, me.Mails.Count);
			Assert.Equal(1, me.Mails[0].State);   // the notice was read
		}
		finally { phone.Quit(); }
	}

	/// <summary>
	/// Active is the campaign panel.
	/// </summary>
	const string Active = "otherui/active_scene/sub_bg";

	static void OpenCampaign(Phone phone)
	{
		Game.Tap(phone, "mainmenu/menus/menurole/friend1");
		Engine.Run(1);
	}

	[Fact]
	public void CampaignShowsItsDetailsAndRanks()
	{
		Phone phone = Game.Start();
		try
		{
			// The server starts with a single campaign; two other players post scores to campaign
			// id 1 with 20017.
			GameServer.Campaign open = Assert.Single(phone.Server.Campaigns);
			new OtherPlayer(phone.Server, "高手").Send(20017, "CampaignId", "1", "CampaignScore", "800");
			new OtherPlayer(phone.Server, "新手").Send(20017, "CampaignId", "1", "CampaignScore", "300");

			OpenCampaign(phone);
			Assert.Equal(open.Name, Game.Label(Active + "/active_detail/question0/Label004_1"));
			string[] details = Array.ConvertAll(Children(Active + "/active_detail", "question1(Clone)"), q => q.transform.Find("Label006").GetComponent<UILabel>().text);
			// The detail rows are the content, then the start and end dates joined by a newline
			// and 至, then the reward.
			Assert.Equal(new[] { open.Content, open.DateStart + "\n至" + open.DateEnd, open.Reward }, details);

			// the ranks fetched when it opened show the next time
			Game.Tap(phone, Active + "/close_but");
			// Closing and running two steps before reopening; the ranks requested at the first
			// opening show only now.
			Engine.Run(2);
			OpenCampaign(phone);
			Game.Tap(phone, Active + "/rightbtnoff");
			GameObject[] rows = Children(Active + "/GameObject/active_rank", "question0(Clone)");
			Assert.Equal(new[] { "高手", "新手" }, Array.ConvertAll(rows, r => r.transform.Find("Label2_2").GetComponent<UILabel>().text));
			Assert.Equal(new[] { "800", "300" }, Array.ConvertAll(rows, r => r.transform.Find("Label4").GetComponent<wlNumber>().num.ToString()));
			Assert.Equal(User.Instance.username, Game.Label(Active + "/GameObject/down_bg/Label2_2"));
			// The player posted no campaign score, so its own row shows 0.
			Assert.Equal("0", Game.Label(Active + "/GameObject/down_bg/Label1"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void ClosedCampaignShowsNeitherDetailsNorRanks()
	{
		Phone phone = Game.Start();
		try
		{
			// the operator closes it (20024, its campaign screen)
			OtherPlayer op = new OtherPlayer(phone.Server, "运营");
			GameServer.Campaign c = phone.Server.Campaigns[0];
			// op rewrites campaign 1 through 20024, passing its current name, content, reward and
			// dates with the other params; the checks after the reboot show that it then counts as
			// closed.
			Assert.Equal(0, op.Result(20024, "param0", "1", "param1", c.Name, "param2", c.Content, "param3", c.Reward, "param4", "9",
				"param5", "0", "param6", "0", "param7", c.DateStart, "param8", c.DateEnd, "param9", "0"));
		}
		finally { phone.Quit(); }

		phone = Game.Boot(phone.Root);
		try
		{
			OpenCampaign(phone);
			// The panel opens with its close button but without the detail pane, and the rank tab
			// has no GameObject pane.
			Assert.NotNull(Phone.Find(Active + "/close_but"));
			Assert.Null(Phone.Find(Active + "/active_detail"));
			Game.Tap(phone, Active + "/rightbtnoff");
			Assert.Null(Phone.Find(Active + "/GameObject"));
		}
		finally { phone.Quit(); }
	}

	// what a tap on that object does
	static void Click(GameObject go)
	{
		// Sends OnClick straight to the object without a screen hit test, then one step lets the
		// handler's effects run.
		UICamera.Notify(go, "OnClick", null);
		Engine.Step();
	}

	static GameObject[] Children(string path, string name)
	{
		// Only direct children are checked, and only active ones whose name matches; the result
		// keeps sibling order.
		System.Collections.Generic.List<GameObject> l = new System.Collections.Generic.List<GameObject>();
		foreach (Transform t in Phone.Find(path).transform)
			if (t.name == name && t.gameObject.activeInHierarchy) l.Add(t.gameObject);
		return l.ToArray();
	}

	// the given label of each row of a list, in order
	static string[] Rows(string list, string label)
	{
		System.Collections.Generic.List<TableViewCell> cells = new System.Collections.Generic.List<TableViewCell>();
		foreach (Transform t in Phone.Find(list).transform)
			if (t.gameObject.activeInHierarchy && t.GetComponent<TableViewCell>() != null) cells.Add(t.GetComponent<TableViewCell>());
		// Sorting by mIndex makes the result follow the list's row index and not sibling order.
		cells.Sort((a, b) => a.mIndex.CompareTo(b.mIndex));
		// wlUtil.Find looks the label up by name under each cell.
		return cells.ConvertAll(c => wlUtil.Find(c.gameObject, label).GetComponent<UILabel>().text).ToArray();
	}
}

// Another player's phone: its requests reach the server stand-in's own action handlers, as another device's would.
class OtherPlayer
{
	/// <summary>
	/// mServer handles each request through Answer; mSid and mUid are the session values sent with
	/// every request, and they stay empty until log-in.
	/// </summary>
	readonly GameServer.Server mServer;
	readonly string mSid, mUid;
	public readonly string Pid, PromoteId;

	public OtherPlayer(GameServer.Server server, string name)
	{
		mServer = server;
		// Register and log-in go out before any session exists, so both values start empty.
		mSid = mUid = "";
		// 10002 answers a new Pid and password, 10000 logs in with them and answers Sid then Uid,
		// and 10001 names the role; PromoteId is then read from the server's account.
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
		// Builds a form-style query in which values are escaped with Uri.EscapeDataString and keys
		// are not; pairs must come in key, value order, and an odd count throws on the last key.
		string text = "MsgId=1&Sid=" + mSid + "&Uid=" + mUid + "&ActionId=" + actionId;
		for (int i = 0; i < pairs.Length; i += 2) text += "&" + pairs[i] + "=" + Uri.EscapeDataString(pairs[i + 1]);
		BinaryReader r = new BinaryReader(new MemoryStream(mServer.Answer(Encoding.UTF8.GetBytes(text))));
		// The head is an int error code, an int, a length-prefixed info string and another int;
		// only the error and the info are used, and any non-zero error fails the test with the
		// info as its message.
		int error = r.ReadInt32();
		r.ReadInt32();
		string info = Str(r);
		r.ReadInt32();
		Assert.True(error == 0, actionId + ": " + info);
		// The reader is left at the start of the body.
		return r;
	}

	// an action that answers a result code
	public int Result(int actionId, params string[] pairs) { return Send(actionId, pairs).ReadInt32(); }

	/// <summary>
	/// A string is a 32-bit length followed by that many UTF-8 bytes.
	/// </summary>
	static string Str(BinaryReader r) { return Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt32())); }
}
