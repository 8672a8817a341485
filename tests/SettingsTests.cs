/*
 * Drives the game through a simulated phone: each test starts it, taps UI objects by their scene
 * paths, runs the engine for a few seconds, then checks UI labels, the User singleton, audio
 * volumes, PlayerPrefs, device calls and the fake server's accounts, log and feedbacks. Each test
 * quits its phone in a finally block. The helpers below build those paths from shared prefixes and
 * group the steps that always go together, such as typing a code and tapping its button. The save
 * tests compare User.ToSaveData with user.dat and with the server account, then boot again from
 * the same phone root.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Settings, help, gift codes, customer service, ads, quitting, saving.
public class SettingsTests
{
	/// <summary>
	/// Gift is built on Other, so changing Other also moves every gift-code path; Service and Fail
	/// are separate.
	/// </summary>
	const string Other = "mainmenu/menus/menuother/";
	const string Gift = Other + "othergift/background/";
	const string Service = "otherui/custmServc_scene/bg_root/background/box2/";
	/// <summary>
	/// The exchange_fail box shows failures and also the customer-service success message, as the
	/// feedback tests assert.
	/// </summary>
	const string Fail = "otherui/exchange_fail/sub_bg/box/lb213";

	// a first start up to the main menu, the tutorial skipped
	static Phone Menu()
	{
		// The tutorial button is tapped without waiting for it; the one second afterwards lets the
		// main menu settle.
		Phone phone = Game.Start();
		Game.Tap(phone, "otherui/teach_guide/box/btn_1");
		Engine.Run(1);
		return phone;
	}

	static bool On(string path) { return Phone.Find(path) != null; }

	/// <summary>
	/// BackOnTheMainMenuQuitsAndTheGameSaves deletes this file and expects the quit to write it
	/// again.
	/// </summary>
	static string UserDat { get { return Path.Combine(Application.persistentDataPath, "user.dat"); } }

	/// <summary>
	/// The first server account is taken as this phone's player; the feedback test checks its
	/// feedback comes from this account.
	/// </summary>
	static GameServer.Account Me(Phone phone) { return phone.Server.Accounts[0]; }

	/// <summary>
	/// The Type call must return null; the one second afterwards lets the server reply and the
	/// success or failure box appear.
	/// </summary>
	static void Redeem(Phone phone, string code)
	{
		Assert.Null(phone.Type(Gift + "enter_script", code));
		Game.Tap(phone, Gift + "enter");
		Engine.Run(1);
	}

	static void Send(Phone phone, string text)
	{
		Assert.Null(phone.Type(Service + "inputBox/campDetail/input_here", text));
		Game.Tap(phone, Service + "sendBtn");
		Engine.Run(1);
	}

	/// <summary>
	/// Counts the filled bar sprites 0 to 5, so the result runs from 0 to 6. After a first start
	/// both volumes are full: two vol- taps leave 4 bars, one sound- tap leaves 5.
	/// </summary>
	static int Bars(string kind)
	{
		int n = 0;
		for (int i = 0; i < 6; i++) if (On(Other + "othersetting/" + kind + "bg_bar_" + i + "/Sprite")) n++;
		return n;
	}

	[Fact]
	public void SettingsChangeTheVolumesThePushSwitchAndShowTheAbout()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/other_down_but");
			Game.Tap(phone, Other + "othersetting/box1/vol-");
			Game.Tap(phone, Other + "othersetting/box1/vol-");
			Game.Tap(phone, Other + "othersetting/box2/sound-");
			Assert.Equal(4, Bars("music"));
			Assert.Equal(5, Bars("sound"));
			// Volume is bars over six: 4 bars give 4/6. The sound bars drive the "sfx" category.
			Assert.Equal(4 / 6f, AudioController.GetCategoryVolume("music"));
			Assert.Equal(5 / 6f, AudioController.GetCategoryVolume("sfx"));

			// The push switch is drawn by two sprites: after the tap the open one shows "open2"
			// and the close one "close1".
			Game.Tap(phone, Other + "othersetting/btn_open_bg");
			Assert.Equal("open2", Phone.Find(Other + "othersetting/btn_open_bg").GetComponent<UISprite>().spriteName);
			Assert.Equal("close1", Phone.Find(Other + "othersetting/btn_close_bg").GetComponent<UISprite>().spriteName);

			Game.Tap(phone, Other + "othersetting/about/aboutbtn");
			Assert.Equal("010-55501234", Game.Label("otherui/about_scene/bg_root/background/Label5/Label"));
			Game.Tap(phone, "otherui/about_scene/bg_root/close_item");
			Engine.Run(1);
			Assert.False(On("otherui/about_scene"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void VolumesStopAtTheirEndsAndNoSoundMutesTheEffects()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/other_down_but");
			Game.Tap(phone, Other + "othersetting/box1/vol+");
			Assert.Equal(6, Bars("music"));
			Assert.Equal(1f, AudioController.GetCategoryVolume("music"));
			// Seven taps from 6 bars: the seventh finds no bar left and must leave the count at 0.
			// At zero isSoundNull is set, and one sound+ tap clears it again.
			for (int i = 0; i < 7; i++) Game.Tap(phone, Other + "othersetting/box2/sound-");
			Assert.Equal(0, Bars("sound"));
			Assert.Equal(0f, AudioController.GetCategoryVolume("sfx"));
			Assert.True(UIManager.Instance.mSetSceneScript.isSoundNull);
			Game.Tap(phone, Other + "othersetting/box2/sound+");
			Assert.Equal(1, Bars("sound"));
			Assert.False(UIManager.Instance.mSetSceneScript.isSoundNull);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void HelpListsTheHelpTable()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/other_down_but");
			Game.Tap(phone, Other + "other_title/but_otherhelp");
			GameObject list = Phone.Find(Other + "otherhelp/background/Scroll View");
			// The box1 template stays inactive; its clones are counted in child order, and the nth
			// clone must show the nth help entry's localized title and text.
			Assert.False(list.transform.Find("box1").gameObject.activeSelf);
			int n = 0;
			foreach (Transform box in list.transform)
			{
				if (box.name != "box1(Clone)") continue;
				Assert.Equal(Localization.Get(DataManager.Instance.helpInfo.mList[n].title), box.Find("lb063").GetComponent<UILabel>().text);
				Assert.Equal(Localization.Get(DataManager.Instance.helpInfo.mList[n].desc), box.Find("lb064").GetComponent<UILabel>().text);
				n++;
			}
			Assert.Equal(4, n);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void AGiftCodeGivesItsReward()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/other_down_but");
			Game.Tap(phone, Other + "other_title/but_othergift");
			// The code is typed in lower case but stored on the server in upper case. After a
			// success the input label is empty again.
			Redeem(phone, "arale2014");
			Assert.Equal("钻石", Game.Label("otherui/exchang_suc/sub_bg/box/item(Clone)/name"));
			Assert.Equal("100", Game.Label("otherui/exchang_suc/sub_bg/box/item(Clone)/num"));
			Assert.Equal(100, User.Instance.GetCash());
			Assert.Equal("100", Game.Label("mainmenu/money_bar/cash_btn/lb047"));
			Assert.Contains("ARALE2014", Me(phone).RedeemedCodes);
			Assert.Equal("", Game.Label(Gift + "enter_script/lb060"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void WrongOrUsedGiftCodesAreRefused()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/other_down_but");
			Game.Tap(phone, Other + "other_title/but_othergift");
			// An unknown code and a second use of the same code both get the same failure text,
			// and cash stays where it was.
			Redeem(phone, "ARALE2015");
			Assert.Equal("您输入的兑换码无效", Game.Label(Fail));
			Assert.Equal(0, User.Instance.GetCash());
			Game.Tap(phone, "otherui/exchange_fail/sub_bg/btn-down");

			Redeem(phone, "ARALE2014");
			// The success box is closed before the next code is typed.
			Game.Tap(phone, "otherui/exchang_suc/sub_bg/btn-down");
			Engine.Run(1);
			Redeem(phone, "ARALE2014");
			Assert.Equal("您输入的兑换码无效", Game.Label(Fail));
			Assert.Equal(100, User.Instance.GetCash());
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void CustomerServiceSendsTheFeedback()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "mainmenu/menus/menurole/customService");
			Assert.Equal("010-55501234", Game.Label("otherui/custmServc_scene/bg_root/background/box1/phoneNum"));
			Send(phone, "第三关的金币怎么总是吃不到呢？");
			Assert.Equal("发送成功", Game.Label(Fail));
			// Exactly one feedback reaches the server, with the typed text unchanged and this
			// player's account as sender.
			GameServer.Feedback f = Assert.Single(phone.Server.Feedbacks);
			Assert.Equal("第三关的金币怎么总是吃不到呢？", f.Content);
			Assert.Same(Me(phone), f.From);
			// After sending, the input goes back to its placeholder text, which counts as too
			// short when sent.
			Assert.Equal("请在此输入...", UIManager.Instance.mMainMenuScript.mCustomServiceinput.value);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void FeedbackNeedsFifteenCharactersOrARecoveryRequest()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "mainmenu/menus/menurole/customService");
			// Refused: the placeholder, 14 characters, 7 digits and 8 letters. Accepted: the short
			// recovery texts, 8 digits and 15 characters. The server keeps the accepted ones in
			// sending order.
			foreach (string text in new[] { "请在此输入...", "十四个字十四个字十四个字十四", "1234567", "abcdefgh" })
			{
				Send(phone, text);
				Assert.Equal("字数不能少于15个", Game.Label(Fail));
				Game.Tap(phone, "otherui/exchange_fail/sub_bg/btn-down");
			}
			Assert.Empty(phone.Server.Feedbacks);
			foreach (string text in new[] { "恢复！", "recover!", "12345678", "十五个字十五个字十五个字十五个" })
			{
				Send(phone, text);
				Assert.Equal("发送成功", Game.Label(Fail));
				Game.Tap(phone, "otherui/exchange_fail/sub_bg/btn-down");
			}
			Assert.Equal(new[] { "恢复！", "recover!", "12345678", "十五个字十五个字十五个字十五个" }, phone.Server.Feedbacks.ConvertAll(f => f.Content));
		}
		finally { phone.Quit(); }
	}

	// back from the stage choice: the main menu shows again, and with it the day's ad once its picture is in
	static void StageAndBack(Phone phone)
	{
		// Three seconds after each tap give the stage choice, the way back and the ad picture time
		// to load.
		Game.Tap(phone, "mainmenu/menus/menurole/background/enter");
		Engine.Run(3);
		Game.Tap(phone, "otherui/game_stage/back_btn");
		Engine.Run(3);
	}

	[Fact]
	public void TheAdOpensItsPageAndMoreGamesAsksTheDevice()
	{
		Phone phone = Menu();
		try
		{
			StageAndBack(phone);
			Assert.True(On("otherui/ad_scene"));
			Game.Tap(phone, "otherui/ad_scene/bg_root/background/download");
			// Download opens the ad page under the server's UrlBase and sets the "downed"
			// PlayerPrefs key.
			Assert.Equal(new[] { phone.Server.UrlBase + "res/ad.html" }, Engine.OpenedURLs);
			Assert.True(PlayerPrefs.HasKey("downed"));

			Game.Tap(phone, "mainmenu/menus/menurole/maregame");
			Assert.Contains(Engine.DeviceCalls, c => c.StartsWith("MoreGame"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void TheAdComesOnceADayAndNotBeforeTheTutorialIsDone()
	{
		Phone phone = Game.Start();
		try
		{
			// No ad before the tutorial is skipped. After it the ad comes once, and a later return
			// the same day shows none. No URL opens because download is never tapped.
			StageAndBack(phone);
			Assert.False(On("otherui/ad_scene"));
			Game.Tap(phone, "otherui/teach_guide/box/btn_1");
			Engine.Run(1);
			StageAndBack(phone);
			Assert.True(On("otherui/ad_scene"));
			Game.Tap(phone, "otherui/ad_scene/bg_root/background/close_item");
			Engine.Run(1);
			Assert.False(On("otherui/ad_scene"));
			StageAndBack(phone);
			Assert.False(On("otherui/ad_scene"));
			Assert.Empty(Engine.OpenedURLs);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void BackOnTheMainMenuQuitsAndTheGameSaves()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "mainmenu/menu_btn/other_down_but");
			Game.Tap(phone, Other + "other_title/but_othergift");
			Redeem(phone, "ARALE2014");
			Game.Tap(phone, "otherui/exchang_suc/sub_bg/btn-down");
			Game.Tap(phone, "mainmenu/menu_btn/role_down_but");
			Engine.Run(1);
			// Deleting user.dat here means the file read after Quit must have been written at the
			// quit. It must match the save string taken just before.
			File.Delete(UserDat);

			Assert.Null(phone.Key("Escape"));
			Engine.Run(0.1f);
			Assert.Contains(Engine.DeviceCalls, c => c.StartsWith("ExitByDX"));
			Assert.True(Engine.QuitRequested);
			string save = User.Instance.ToSaveData();
			phone.Quit();
			Assert.Equal(save, File.ReadAllText(UserDat));
		}
		finally { phone.Quit(); }

		// A new boot from the same root must read the 100 diamonds from the gift code back from
		// the save.
		Phone again = Game.Boot(phone.Root);
		try { Assert.Equal(100, User.Instance.GetCash()); }
		finally { again.Quit(); }
	}

	[Fact]
	public void BackDoesNotQuitWithAPanelOpenOrBeforeTheTutorial()
	{
		Phone phone = Game.Start();
		try
		{
			// Escape is pressed during the tutorial, with the other panel open and with customer
			// service open. None of these presses may call ExitByDX or request a quit.
			Assert.Null(phone.Key("Escape"));
			Game.Tap(phone, "otherui/teach_guide/box/btn_1");
			Engine.Run(1);
			Game.Tap(phone, "mainmenu/menu_btn/other_down_but");
			Assert.Null(phone.Key("Escape"));
			Game.Tap(phone, "mainmenu/menu_btn/role_down_but");
			Game.Tap(phone, "mainmenu/menus/menurole/customService");
			Assert.Null(phone.Key("Escape"));
			Assert.DoesNotContain(Engine.DeviceCalls, c => c.StartsWith("ExitByDX"));
			Assert.False(Engine.QuitRequested);
		}
		finally { phone.Quit(); }
	}

	// as if the last sync were that long ago (GameManager times it with the device clock)
	static void LastSyncAgo(TimeSpan ago)
	{
		// Sets the non-public instance field mLastSynUserDataTm by reflection; if that field is
		// renamed, GetField returns null and the helper throws.
		typeof(GameManager).GetField("mLastSynUserDataTm", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(GameManager.Instance, DateTime.Now - ago);
	}

	/// <summary>
	/// Counts server log lines that are exactly "20039 0"; each one is a completed sync.
	/// </summary>
	static int Syncs(Phone phone) { return phone.Server.Log.FindAll(l => l == "20039 0").Count; }

	[Fact]
	public void PausingSyncsTheSaveToTheServer()
	{
		Phone phone = Menu();
		try
		{
			// Two minutes back passes the once-a-minute gate. RunUntil waits up to five seconds,
			// and the account's data must then equal the current save string.
			LastSyncAgo(TimeSpan.FromMinutes(2));
			phone.Pause();
			Assert.True(Engine.RunUntil(() => Syncs(phone) == 1, 5));
			Assert.Equal(User.Instance.ToSaveData(), Me(phone).PlayerData);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void PausingSyncsAtMostOnceAMinuteAndOnlyForARegisteredPlayer()
	{
		Phone phone = Menu();
		try
		{
			// Right after start the last sync is recent, so this pause does not sync. After the
			// reset, two pauses a second apart give a single sync.
			phone.Pause();
			Engine.Run(1);
			Assert.Equal(0, Syncs(phone));
			LastSyncAgo(TimeSpan.FromMinutes(2));
			phone.Pause();
			Engine.Run(1);
			phone.Pause();
			Engine.Run(1);
			Assert.Equal(1, Syncs(phone));

			// With an empty password the player counts as unregistered, so even an old sync time
			// gives no further sync.
			PlayerPrefs.SetString("Password", string.Empty);
			LastSyncAgo(TimeSpan.FromMinutes(2));
			phone.Pause();
			Engine.Run(1);
			Assert.Equal(1, Syncs(phone));
		}
		finally { phone.Quit(); }
	}
}
