// Daily tasks, main-line tasks, trophies and the first-time tutorial, driven through the menus. Task progress that only
// a run makes is fired through TaskManager.FireEvent, as the run fires it.
using UnityEngine;
using Xunit;

public class TaskTests
{
	/// <summary>
	/// Callers append a slot number and "_finish" to this prefix, so slot 1 becomes
	/// "question1_finish". The slots are numbered 1 to 3, while the task array is indexed from 0.
	/// </summary>
	const string Daily = "otherui/menutask/dailytask/task/question";
	const string Normal = "otherui/menutask/normaltask/background/question2(Clone)";
	/// <summary>
	/// This popup confirms a reward. Every claim in these tests ends by pressing its "btn-down"
	/// button.
	/// </summary>
	const string Popup = "otherui/exchang_suc";

	// a first start with the tutorial prompt skipped
	static Phone Menu()
	{
		// Game.Start is a fresh install. Pressing btn_1 skips the tutorial, which, as
		// TutorialRules checks, sets both tutorial flags so that every task event counts from the
		// start.
		Phone phone = Game.Start();
		Game.Tap(phone, "otherui/teach_guide/box/btn_1");
		return phone;
	}

	/// <summary>
	/// The table is chosen by the task's type: Daily reads dailyTasks, Normal reads normalTasks,
	/// and any other type reads trophy. The id is looked up as a string.
	/// </summary>
	static Task Data(TaskManager.PlayerTask t)
	{
		string id = t.id.ToString();
		return t.type == CommonType.TaskType.Daily ? DataManager.Instance.dailyTasks.Get(id)
			: t.type == CommonType.TaskType.Normal ? DataManager.Instance.normalTasks.Get(id) : DataManager.Instance.trophy.Get(id);
	}

	// what a run fires for the task's goal (an item or boss goal carries its id)
	static void Play(TaskManager.PlayerTask t, float share = 1f)
	{
		Task d = Data(t);
		// The task row's own type field is the event subtype that a run would fire for it.
		CommonType.TaskSubType type = (CommonType.TaskSubType)d.type;
		// For Collect, Use, Kill and Buy, type_param[0] is the target id and type_param[1] is the
		// count. Every other subtype keeps its count in type_param[0] and fires id 0.
		bool withId = type == CommonType.TaskSubType.Collect || type == CommonType.TaskSubType.Use || type == CommonType.TaskSubType.Kill
			|| type == CommonType.TaskSubType.Buy;
		// The amount is count × level × share. For example, a goal of 100 at level 1 with share
		// 0.6 fires 60. That is short of the goal, so the task stays Normal, as TrophyRules
		// expects. Two calls at 0.5 add up to a full goal, which DailyTaskRules relies on.
		TaskManager.Instance.FireEvent(type, withId ? d.type_param[0] : 0, (withId ? d.type_param[1] : d.type_param[0]) * t.level * share);
	}

	static void Claim(Phone phone, string button)
	{
		// Claim waits for the popup to appear and then to close, so the next step never sees a
		// stale popup.
		Game.Tap(phone, button);
		Game.Wait(phone, () => Phone.Find(Popup) != null);
		Game.Tap(phone, Popup + "/sub_bg/btn-down");
		Game.Wait(phone, () => Phone.Find(Popup) == null);
	}

	[Fact]
	public void DailyTasksDoneInARunAreClaimedAndAllThreeGiveAFreeSpin()
	{
		Phone phone = Menu();
		try
		{
			// These are the three current daily tasks, in the same order as slots 1 to 3.
			TaskManager.PlayerTask[] tasks = User.Instance.GetCurrentAllDailyTask();
			foreach (TaskManager.PlayerTask t in tasks) Play(t);
			// Rewards are summed per reward type. As the arrays in MainLineTaskRules show, index 1
			// is coins, 2 is diamonds and 4 is exp. Two tasks paying the same type add together.
			int[] got = new int[5];
			foreach (TaskManager.PlayerTask t in tasks) got[t.GetRewardType()] += t.GetPrice();
			// The balances are read after the events but before any claim, so the differences
			// checked below come from claiming alone.
			int cash = User.Instance.GetCash(), coin = User.Instance.GetCoin();

			Game.Tap(phone, "mainmenu/menus/menurole/dailytask");
			for (int i = 1; i <= 3; i++)
			{
				Assert.Equal("（完成100%）", Game.Label(Daily + i + "_finish/right_pic"));
				Game.Tap(phone, Daily + i + "_finish/question1_but");
				// The popup's item count shows the task's price.
				Assert.Equal(tasks[i - 1].GetPrice().ToString(), Game.Label(Popup + "/sub_bg/box/item(Clone)/num"));
				Game.Tap(phone, Popup + "/sub_bg/btn-down");
				Assert.Equal(CommonType.TaskState.Rewarded, tasks[i - 1].state);
				Assert.Equal("已领取", Game.Label(Daily + i + "_finish/already_receive"));
			}
			// Only diamonds and coins are checked, so an exp reward among the three is not
			// compared here.
			Assert.Equal(cash + got[2], User.Instance.GetCash());
			Assert.Equal(coin + got[1], User.Instance.GetCoin());
			// The "tanhao" marker on the menu button is gone once nothing is left to claim.
			Assert.Null(Phone.Find("mainmenu/menus/menurole/dailytask/tanhao"));

			// After the third claim, the free-spin notice reuses the exchange_fail popup.
			Game.Wait(phone, () => Phone.Find("otherui/exchange_fail") != null);
			Assert.Equal("恭喜获得一次免费抽奖机会", Game.Label("otherui/exchange_fail/sub_bg/box/lb213"));
			Assert.Equal(1, User.Instance.freeDrawGiftTimes);
			Game.Tap(phone, "otherui/exchange_fail/sub_bg/btn-down");
			Game.Tap(phone, "otherui/menutask/dailytask/set_title_down/btn");
			Game.Wait(phone, () => Phone.Find("otherui/menutask") == null);
			// Closing the task menu and opening the roulette shows the free button that the spin
			// granted.
			Game.Tap(phone, "mainmenu/menus/menurole/chase_btn");
			Assert.NotNull(Phone.Find("otherui/Roulette/sub_bg/bg/go/free"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void MainLineTaskIsDoneForItsPriceInDiamondsAndTheNextTakesItsPlace()
	{
		Phone phone = Menu();
		try
		{
			TaskManager.PlayerTask first = User.Instance.GetCurrentNormalTask()[0];
			// Adding price + 5 means paying should leave exactly 5. The check below therefore
			// assumes the fresh save starts with no diamonds.
			User.Instance.AddCash(first.GetPrice() + 5);
			int coin = User.Instance.GetCoin(), exp = User.Instance.GetExp();

			Game.Tap(phone, "mainmenu/menus/menurole/dailytask");
			Game.Tap(phone, "otherui/menutask/task_title/but_normaltask");
			Assert.Equal(first.GetName(), Game.Label(Normal + "/lb039"));
			Assert.Equal(first.GetPrice().ToString(), Game.Label(Normal + "/lb049"));
			Game.Tap(phone, Normal + "/enter_pic");
			phone.Wait(1.5f);

			Assert.Equal(5, User.Instance.GetCash());
			Assert.Equal(CommonType.TaskState.Rewarded, first.state);
			// Only one of these two checks runs, depending on the reward type. A diamond reward is
			// checked by neither.
			if (first.GetRewardType() == (int)CommonType.RewardType.Gold) Assert.Equal(coin + first.GetPrice(), User.Instance.GetCoin());
			if (first.GetRewardType() == (int)CommonType.RewardType.Exp) Assert.Equal(exp + first.GetPrice(), User.Instance.GetExp());
			// The next main-line task takes over slot 0 and its row label.
			TaskManager.PlayerTask next = User.Instance.GetCurrentNormalTask()[0];
			Assert.NotEqual(first.id, next.id);
			Assert.Equal(next.GetName(), Game.Label(Normal + "/lb039"));
			Assert.Equal("5", Game.Label("mainmenu/money_bar/cash_btn/lb047"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void FinishedTrophiesAreCountedOnTheTabAfterARestartAndClaimed()
	{
		Phone phone = Menu();
		// Two trophies are finished before the restart, so after Boot their states must come from
		// the save.
		TaskManager.PlayerTask[] trophies = User.Instance.GetTrophys();
		Play(trophies[0]);
		Play(trophies[1]);
		phone.Quit();

		phone = Game.Boot(phone.Root);
		try
		{
			// The red spot counts finished but unclaimed trophies: 2 here, then 1 after one claim.
			Assert.Equal("2", Game.Label("mainmenu/menu_btn/trophy_down_but/red_spot/num"));
			TaskManager.PlayerTask first = User.Instance.GetTrophys()[0];
			int cash = User.Instance.GetCash();
			Game.Tap(phone, "mainmenu/menu_btn/trophy_down_but");
			string item = "mainmenu/menus/menutrophy/Scroll View/item(Clone)";
			Assert.Equal(first.GetName(), Game.Label(item + "/name"));
			// The row's progress label is the same string that GetProgress returns.
			Assert.Equal(first.GetProgress(), Game.Label(item + "/progress"));
			Claim(phone, item + "/btn");

			Assert.Equal(cash + first.GetPrice(), User.Instance.GetCash());
			Assert.Equal(CommonType.TaskState.Rewarded, User.Instance.GetTrophys()[0].state);
			Assert.Equal("已领取", Game.Label(item + "/already_receive"));
			Assert.Equal("1", Game.Label("mainmenu/menu_btn/trophy_down_but/red_spot/num"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void DailyTaskRules()
	{
		Phone phone = Menu();
		// The tasks and balances are taken outside the try block because the part after the
		// restart compares against them.
		TaskManager.PlayerTask[] tasks = User.Instance.GetCurrentAllDailyTask();
		int cash = User.Instance.GetCash(), coin = User.Instance.GetCoin();
		try
		{
			// half done: the button is there but gives nothing
			Play(tasks[0], 0.5f);
			Game.Tap(phone, "mainmenu/menus/menurole/dailytask");
			Assert.Equal("（完成50%）", Game.Label(Daily + "1_finish/right_pic"));
			Assert.Null(Phone.Find(Daily + "1_finish/already_receive"));
			Game.Tap(phone, Daily + "1_finish/question1_but");
			phone.Wait(1);
			Assert.Null(Phone.Find(Popup));
			Assert.Equal(cash, User.Instance.GetCash());
			Assert.Equal(coin, User.Instance.GetCoin());

			// one of three claimed: no free spin
			Play(tasks[0], 0.5f);
			// Task 1 is finished but never claimed. It keeps the tanhao marker shown and must come
			// back as Finished after the restart.
			Play(tasks[1]);
			// After the events, the menu is closed and opened again before claiming, rather than
			// claimed in place.
			Game.Tap(phone, "otherui/menutask/dailytask/set_title_down/btn");
			Game.Wait(phone, () => Phone.Find("otherui/menutask") == null);
			Game.Tap(phone, "mainmenu/menus/menurole/dailytask");
			Claim(phone, Daily + "1_finish/question1_but");
			phone.Wait(1);
			// One claim out of three gives no free spin and no notice.
			Assert.Equal(0, User.Instance.freeDrawGiftTimes);
			Assert.Null(Phone.Find("otherui/exchange_fail"));
			Assert.NotNull(Phone.Find("mainmenu/menus/menurole/dailytask/tanhao"));
		}
		finally { phone.Quit(); }

		// the day's tasks and their states are kept over a restart
		phone = Game.Boot(phone.Root);
		try
		{
			TaskManager.PlayerTask[] again = User.Instance.GetCurrentAllDailyTask();
			// The same task ids come back after Boot, so the day's selection is saved, not rolled
			// again.
			Assert.Equal(tasks[0].id, again[0].id);
			Assert.Equal(CommonType.TaskState.Rewarded, again[0].state);
			Assert.Equal(CommonType.TaskState.Finished, again[1].state);

			// a new day: three fresh tasks, unused free spins are gone
			User.Instance.freeDrawGiftTimes = 1;
			// The free spin is set to 1 first so that its reset can be seen. Moving the last
			// refresh to yesterday makes the next menu visit start a new day.
			User.Instance.SetLastRefreshTaskTime(wlUtil.GetOffsetDayString(-1));
			Game.Tap(phone, "mainmenu/menus/menurole/dailytask");
			foreach (TaskManager.PlayerTask t in User.Instance.GetCurrentAllDailyTask()) Assert.Equal(CommonType.TaskState.Normal, t.state);
			Assert.Equal("（完成0%）", Game.Label(Daily + "1_finish/right_pic"));
			Assert.Equal(0, User.Instance.freeDrawGiftTimes);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void MainLineTaskRules()
	{
		Phone phone = Menu();
		string[] goals;
		try
		{
			// not enough diamonds: a message, nothing paid or changed
			TaskManager.PlayerTask[] tasks = User.Instance.GetCurrentNormalTask();
			TaskManager.PlayerTask first = tasks[0], second = tasks[1];
			// A fresh save cannot afford the first main-line task, which is the precondition for
			// this case.
			Assert.True(User.Instance.GetCash() < first.GetPrice());
			Game.Tap(phone, "mainmenu/menus/menurole/dailytask");
			Game.Tap(phone, "otherui/menutask/task_title/but_normaltask");
			Game.Tap(phone, Normal + "/enter_pic");
			Game.Wait(phone, () => Phone.Find("otherui/exchange_fail") != null);
			Assert.Equal("钻石不足", Game.Label("otherui/exchange_fail/sub_bg/box/lb213"));
			Assert.Equal(CommonType.TaskState.Normal, first.state);
			// Assert.Same checks that the very same object still holds slot 0 after the refused
			// purchase.
			Assert.Same(first, User.Instance.GetCurrentNormalTask()[0]);
			Game.Tap(phone, "otherui/exchange_fail/sub_bg/btn-down");

			// a task done by playing is rewarded for free when the tab opens, and replaced
			Play(second);
			// The balances are read after Play, so the event itself must not pay. Only the tab
			// visit that follows may pay.
			int cash = User.Instance.GetCash(), coin = User.Instance.GetCoin(), exp = User.Instance.GetExp();
			// The main-line tab is already open from the tap above, and it is selected again
			// before the reward is checked.
			Game.Tap(phone, "otherui/menutask/task_title/but_normaltask");
			Game.Tap(phone, "otherui/menutask/task_title/but_normaltask");
			Assert.Equal(CommonType.TaskState.Rewarded, second.state);
			// Both arrays share the reward-type layout. For example, a coin reward (type 1)
			// compares before[1] = coin with after[1].
			int[] before = { 0, coin, cash, 0, exp }, after = { 0, User.Instance.GetCoin(), User.Instance.GetCash(), 0, User.Instance.GetExp() };
			Assert.Equal(before[second.GetRewardType()] + second.GetPrice(), after[second.GetRewardType()]);
			// Only the finished slot 1 is replaced. Slot 0, which could not be bought, stays as it
			// was.
			Assert.NotSame(second, User.Instance.GetCurrentNormalTask()[1]);
			Assert.Same(first, User.Instance.GetCurrentNormalTask()[0]);
			// The goals are kept as descriptions and compared after the restart.
			goals = System.Array.ConvertAll(User.Instance.GetCurrentNormalTask(), t => t.GetDesc());
		}
		finally { phone.Quit(); }

		// the tasks handed out keep their goals over a restart
		phone = Game.Boot(phone.Root);
		try { Assert.Equal(goals, System.Array.ConvertAll(User.Instance.GetCurrentNormalTask(), t => t.GetDesc())); }
		finally { phone.Quit(); }
	}

	[Fact]
	public void TrophyRules()
	{
		Phone phone = Menu();
		try
		{
			// a run of 60 m counts 60 toward 100 m, once
			TaskManager.PlayerTask run = System.Array.Find(User.Instance.GetTrophys(), t => t.id == 309);
			// With share 0.6, the event fires 60% of trophy 309's goal.
			Play(run, 0.6f);
			Game.Tap(phone, "mainmenu/menu_btn/trophy_down_but");
			Assert.Equal(CommonType.TaskState.Normal, run.state);
			Assert.Null(Phone.Find("mainmenu/menu_btn/trophy_down_but/red_spot"));

			// not done: its button gives nothing
			int cash = User.Instance.GetCash();
			// The first row of the trophy list is pressed while no trophy is finished.
			Game.Tap(phone, "mainmenu/menus/menutrophy/Scroll View/item(Clone)/btn");
			phone.Wait(1);
			Assert.Null(Phone.Find(Popup));
			Assert.Equal(cash, User.Instance.GetCash());

			// claimed stays claimed over a restart
			Play(User.Instance.GetTrophys()[0]);
			Game.Tap(phone, "mainmenu/menu_btn/role_down_but");
			Game.Tap(phone, "mainmenu/menu_btn/trophy_down_but");
			Claim(phone, "mainmenu/menus/menutrophy/Scroll View/item(Clone)/btn");
		}
		finally { phone.Quit(); }

		phone = Game.Boot(phone.Root);
		try
		{
			Assert.Equal(CommonType.TaskState.Rewarded, User.Instance.GetTrophys()[0].state);
			// A claimed trophy no longer counts toward the red spot after the restart.
			Assert.Null(Phone.Find("mainmenu/menu_btn/trophy_down_but/red_spot"));
			Game.Tap(phone, "mainmenu/menu_btn/trophy_down_but");
			Assert.Equal("已领取", Game.Label("mainmenu/menus/menutrophy/Scroll View/item(Clone)/already_receive"));
		}
		finally { phone.Quit(); }
	}

	// the user presses the highlighted button of each step (the tutorial reads the touch and raycasts it itself)
	static void Touch(Phone phone, params string[] paths)
	{
		foreach (string path in paths)
		{
			// Touch must return null here. TutorialRules also gets null for a touch that has no
			// effect, so the later state checks, not this assert, show that a press worked.
			Assert.Null(phone.Touch(path));
			// There is a one-second wait after every press before the next one.
			phone.Wait(1);
		}
	}

	// what a run leaves in the save: the tutorial's step, the first run's boss lesson done, a task event, coins earned
	static Phone AfterRun(Phone phone, int step, CommonType.TaskSubType done, int coins = 0)
	{
		// This marks the first run's boss lesson as done and fires one "done" event with id 0 and
		// amount 1.
		User.Instance.SetBossTutorial(1);
		TaskManager.Instance.FireEvent(done, 0, 1);
		User.Instance.AddCoin(coins);
		User.Instance.SetTeachStep(step);
		// The save is written explicitly before quitting. Game.Boot on the same root then reads it
		// as the next start.
		User.Instance.Save();
		phone.Quit();
		return Game.Boot(phone.Root);
	}

	[Fact]
	public void TutorialGuidesThroughTheMenusAndEndsWithTenDiamonds()
	{
		const string Trophy = "mainmenu/menu_btn/trophy_down_but", TrophyBtn = "mainmenu/menus/menutrophy/Scroll View/item(Clone)/btn",
			Ok = Popup + "/sub_bg/btn-down", Role = "mainmenu/menu_btn/role_down_but", Up = "mainmenu/menus/menurole/roleup_btn";
		// Game.Start is used directly, not Menu, so the tutorial prompt stays and btn_0 accepts
		// it, setting teach step 1.
		Phone phone = Game.Start();
		try
		{
			Game.Tap(phone, "otherui/teach_guide/box/btn_0");
			Assert.Equal(1, User.Instance.GetTeachStep());
			// the first run (steps 1-7) ends with a finished "one run" trophy and the boss's step 8
			phone = AfterRun(phone, 8, CommonType.TaskSubType.RunTimes, 2000);
			Assert.Equal("领取奖励", UIManager.Instance.mIntroTxt.text);
			// In order, this claims the run trophy, confirms, opens the role tab, opens the
			// level-up window, raises box_0 and goes back. The guide ends at step 15.
			Touch(phone, Trophy, TrophyBtn, Ok, Role, Up, "mainmenu/rolelevelup/box_0/before_max/LVup_btn", "mainmenu/rolelevelup/back_btn");
			Assert.Equal(2, User.Instance.GetRoleLevel(1001));
			Assert.Equal(15, User.Instance.GetTeachStep());
			Assert.Equal("寻宝模式可以获得宝石", UIManager.Instance.mIntroTxt.text);

			// the treasure hunt (step 15): its lesson's hint at the start, and the item buttons
			Touch(phone, "menurole/find_btn");
			// The wait is for both the target box and the loading screen's UI to be gone before
			// pressing enter.
			Game.Wait(phone, () => Phone.Find("ingame_main/target_box/enter") != null && LoadingScene.Instance().mInstUI == null);
			Game.Tap(phone, "ingame_main/target_box/enter");
			Game.Wait(phone, () => Phone.Find("otherui/introduce") != null);
			Assert.Equal("寻宝模式可以获得宝石", UIManager.Instance.mIntroTxt.text);
			Assert.True(Phone.Find("ingame_main/sheild") != null && Phone.Find("ingame_main/cleaner") != null && Phone.Find("ingame_main/multi") != null);

			// the hunt finishes the second trophy, whose gems pay the skill level
			phone = AfterRun(phone, 16, CommonType.TaskSubType.FindPrecious);
			// Diamonds are read before the trophy claim. The +10 check below holds only if the
			// trophy's gems and the skill level's cost cancel out.
			int cash = User.Instance.GetCash();
			// This time box_1 is raised, followed by a visit to the friend tab and a return to the
			// role tab.
			Touch(phone, Trophy, TrophyBtn, Ok, Role, Up, "mainmenu/rolelevelup/box_1/before_max/LVup_btn", "mainmenu/rolelevelup/back_btn",
				"mainmenu/menu_btn/friend_down_but", Role);
			Assert.Equal(1, User.Instance.GetSkillLevel(1001));
			Assert.Equal("完成教学奖励", Game.Label(Popup + "/sub_bg/box/item(Clone)/desc"));
			Assert.Equal(cash + 10, User.Instance.GetCash());
			Assert.Equal(1, User.Instance.GetTutorial());
			Game.Tap(phone, Ok);

			// the first finished daily task starts the task guide at the next visit of the menu
			Play(User.Instance.GetCurrentAllDailyTask()[0]);
			// The first finished daily task sets the task tutorial to 1. It only takes effect
			// after the restart below.
			Assert.Equal(1, User.Instance.GetTaskTutorial());
			phone.Quit();
			phone = Game.Boot(phone.Root);
			Assert.Equal("完成任务领取大量资源", UIManager.Instance.mIntroTxt.text);
			Touch(phone, "mainmenu/menus/menurole/dailytask", Daily + "1_finish/question1_but", Ok, "otherui/menutask/dailytask/set_title_down/btn");
			Assert.Equal(CommonType.TaskState.Rewarded, User.Instance.GetCurrentAllDailyTask()[0].state);
			// Claiming the guided daily task moves the task tutorial to 2.
			Assert.Equal(2, User.Instance.GetTaskTutorial());
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void TutorialRules()
	{
		Phone phone = Game.Start();
		try
		{
			// a touch beside the highlighted start button does nothing; only runs and treasure hunts count toward tasks
			Game.Tap(phone, "otherui/teach_guide/box/btn_0");
			// The trophy button is not the highlighted one, so the step stays at 1.
			Assert.Null(phone.Touch("mainmenu/menu_btn/trophy_down_but"));
			Assert.Equal(1, UIManager.Instance.mMainMenuScript.mTeachStep);
			TaskManager.PlayerTask[] trophies = User.Instance.GetTrophys();
			// While the tutorial runs, the Kill event for 4001 leaves trophy 306 Normal, while
			// RunTimes still finishes trophy 0.
			TaskManager.Instance.FireEvent(CommonType.TaskSubType.Kill, 4001, 1);
			TaskManager.Instance.FireEvent(CommonType.TaskSubType.RunTimes, 0, 1);
			Assert.Equal(CommonType.TaskState.Finished, trophies[0].state);
			Assert.Equal(CommonType.TaskState.Normal, System.Array.Find(trophies, t => t.id == 306).state);
		}
		finally { phone.Quit(); }

		// skipped: not asked again, and every event counts
		phone = Game.Start();
		try
		{
			// Skipping sets the tutorial flag to 1 and the task tutorial flag to 2.
			Game.Tap(phone, "otherui/teach_guide/box/btn_1");
			Assert.Equal(1, User.Instance.GetTutorial());
			Assert.Equal(2, User.Instance.GetTaskTutorial());
		}
		finally { phone.Quit(); }
		phone = Game.Boot(phone.Root);
		try
		{
			// After skipping and restarting, the prompt is not built again.
			Assert.Null(Phone.Find("otherui/teach_guide"));
			// Once the tutorial is skipped, the same Kill event that was ignored above finishes
			// trophy 306.
			TaskManager.Instance.FireEvent(CommonType.TaskSubType.Kill, 4001, 1);
			Assert.Equal(CommonType.TaskState.Finished, System.Array.Find(User.Instance.GetTrophys(), t => t.id == 306).state);
		}
		finally { phone.Quit(); }
	}
}
