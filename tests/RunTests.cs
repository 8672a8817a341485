using UnityEngine;
using Xunit;

// A run: stage mode (choose, props, start), playing (swipes, coins, obstacles, HUD), dying and continuing, pausing,
// the result screen, the treasure hunt.
public class RunTests
{
	// the main menu of a first start, the tutorial prompt skipped (it also lets the role be steered in runs)
	static Phone Menu()
	{
		Phone phone = Game.Start();
		Game.Wait(phone, () => Phone.Find("otherui/teach_guide/box/btn_1") != null);
		Game.Tap(phone, "otherui/teach_guide/box/btn_1");
		return phone;
	}

	// the stage choice: the globe with its stage markers
	static void OpenStages(Phone phone)
	{
		Game.Tap(phone, "menurole/background/enter");
		Game.Wait(phone, () => Phone.Find("World/1/stage1") != null);
	}

	// taps the stage's marker, then the start button; plays until the loading screen is gone and the role runs
	static void StartStage(Phone phone, int stage)
	{
		Assert.Null(phone.Touch("World/1/stage" + stage));
		Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
		Game.Tap(phone, "otherui/game_stage/stage_box/begin");
		Running(phone);
	}

	static void Running(Phone phone)
	{
		Game.Wait(phone, () => Player.Instance.IsActive() && !Player.Instance.isPause && LoadingScene.Instance().mInstUI == null);
	}

	static Phone Run()
	{
		Phone phone = Menu();
		OpenStages(phone);
		StartStage(phone, 1);
		return phone;
	}

	// plays until the role has run that far along the track (it runs along +z)
	static void RunTo(Phone phone, float z)
	{
		Game.Wait(phone, () => Player.Instance.transform.position.z >= z, 60);
	}

	[Fact]
	public void AStageRunLoadsTheMapAndCostsOneEnergy()
	{
		Phone phone = Run();
		try
		{
			// A fresh player has 5 energy; a stage run takes one, leaving 4.
			Assert.Equal(4, User.Instance.GetEnergy());
			Assert.Equal(StageManager.EN_STAGE_TYPE.IN_STAGE, StageManager.Instance.GetState());
			Assert.Equal("map1_start", RegionManager.Instance.GetRegion(1).name);
			// Region 2 is the one after the start, which the track loads ahead.
			Assert.Equal("map1_region1", RegionManager.Instance.GetRegion(2).name);
			Assert.Null(Phone.Find("otherui/game_stage"));
			Assert.NotNull(Phone.Find("ingame_main/pause"));
			RunTo(phone, 40);
			Assert.True(Player.Instance.GetCurCoin() > 0);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void SwipesSteerTheRoleOverUnderAndIntoObstacles()
	{
		Phone phone = Run();
		try
		{
			Player p = Player.Instance;
			// Switching to the right lane before 50 puts the roadcone at 60 in its path.
			Assert.Null(phone.Swipe("right"));
			RunTo(phone, 50);
			float hp = p.mHealth;
			Assert.Null(phone.Swipe("up"));
			Assert.True(p.IsInAir());
			RunTo(phone, 70);
			// Less than 10 health lost allows for small losses while only a collision would fail.
			Assert.True(hp - p.mHealth < 10, "the role jumps the roadcone at 60 in the right lane");

			RunTo(phone, 160);
			hp = p.mHealth;
			Assert.Null(phone.Swipe("down"));
			Assert.True(p.mInSlide);
			RunTo(phone, 180);
			Assert.True(hp - p.mHealth < 10, "the role slides under the mark at 170");

			hp = p.mHealth;
			RunTo(phone, 290);
			// Running on in the right lane must cost at least one full hit.
			Assert.True(hp - p.mHealth >= Player.COLLIDE_SUB_HP, "the next region's obstacle in the right lane hits");
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void StagePropsAreBoughtOnTheStageBoxAndUsedFromTheHud()
	{
		Phone phone = Menu();
		try
		{
			OpenStages(phone);
			Assert.Null(phone.Touch("World/1/stage1"));
			Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
			Game.Tap(phone, "otherui/game_stage/stage_box/background/three_box1/bg_down03/btn");
			// A fresh player holds 500 coins (500 + the run's coins after a finished stage). Prop
			// 3002 takes them all: 500 → 0.
			Assert.Equal(0, User.Instance.GetCoin());
			Assert.Equal(1, User.Instance.GetItemNum(3002));
			Assert.Equal("1", Game.Label("otherui/game_stage/stage_box/background/three_box1/bg_down03/num/lbnum"));

			// the shield costs 800 coins: none left, so the device is asked for coins and answers unpaid
			Game.Tap(phone, "otherui/game_stage/stage_box/background/three_box1/bg_down01/btn");
			Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
			Game.Wait(phone, () => Phone.Find("otherui/buy_props") == null);
			Engine.Run(1);
			// The unpaid answer gives no shield (3003) and takes no coins.
			Assert.Equal(0, User.Instance.GetItemNum(3003));
			Assert.Equal(0, User.Instance.GetCoin());

			Game.Tap(phone, "otherui/game_stage/stage_box/begin");
			Game.Wait(phone, () => Phone.Find("ingame_main/cleaner") != null);
			Game.Tap(phone, "ingame_main/cleaner");
			Assert.Equal(0, User.Instance.GetItemNum(3002));
			Assert.Contains(Player.Instance.mEquips, e => e is Cleaner);

			// no shield in stock and no coins: the game pauses for the purchase; giving up resumes the run
			Game.Tap(phone, "ingame_main/sheild");
			// Asking for the purchase pauses the run; cancelling has to resume it.
			Assert.True(Player.Instance.isPause);
			Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_cancel");
			Assert.False(Player.Instance.isPause);
			Assert.DoesNotContain(Player.Instance.mEquips, e => e is Shield);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void PowerUpsOnTheTrackShieldTheRoleAndCleanTheCoinsOfTheOtherLanes()
	{
		Phone phone = Run();
		try
		{
			Player p = Player.Instance;
			Assert.Null(phone.Swipe("left"));
			RunTo(phone, 45);
			// The shield power-up is in the left lane before 45.
			Assert.Contains(p.mEquips, e => e is Shield);

			// the roadcone at 170 in the left lane breaks the shield instead of the role
			RunTo(phone, 160);
			float hp = p.mHealth;
			RunTo(phone, 180);
			Assert.True(hp - p.mHealth < 10);
			Assert.DoesNotContain(p.mEquips, e => e is Shield);

			// the cleaner at 185 sucks in the coins of the middle lane (10 to 80 in each region) from the left one
			RunTo(phone, 190);
			Assert.Contains(p.mEquips, e => e is Cleaner);
			int coins = p.GetCurCoin();
			RunTo(phone, 260);
			Assert.True(p.GetCurCoin() >= coins + 10, "coins " + coins + " -> " + p.GetCurCoin());
			// The role is still in the left lane, −1, so those coins came from another lane.
			Assert.Equal(-1, p.GetCurLane());
		}
		finally { phone.Quit(); }
	}

	// runs into the obstacles of the right lane until the role is down and the continue box is up
	static void Die(Phone phone)
	{
		Assert.Null(phone.Swipe("right"));
		// Dying can take up to 60 seconds of running into the right lane's obstacles.
		Game.Wait(phone, () => Phone.Find("otherui/continue_box/bg_01/btn") != null, 60);
	}

	[Fact]
	public void ADeadRoleContinuesForNineDiamonds()
	{
		Phone phone = Run();
		try
		{
			User.Instance.AddCash(10);
			Die(phone);
			Game.Tap(phone, "otherui/continue_box/bg_01/btn");
			// 10 diamonds minus 9 for the continue leaves 1.
			Assert.Equal(1, User.Instance.GetCash());
			Assert.Null(Phone.Find("otherui/continue_box"));
			Assert.Equal(1, Player.Instance.GetContinueTimes());
			// A continue gives back full health.
			Assert.Equal(Player.Instance.GetMaxHP(), Player.Instance.mHealth);
			float z = Player.Instance.transform.position.z;
			Engine.Run(2);
			Assert.True(Player.Instance.transform.position.z > z + 20, "the role runs on");
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void WithoutDiamondsTheContinueIsPaidOrTheRunEnds()
	{
		Phone phone = Run();
		try
		{
			Die(phone);
			Game.Tap(phone, "otherui/continue_box/bg_01/btn");
			// With no diamonds the continue asks to buy, and the countdown stands still meanwhile.
			Assert.True(Player.Instance.isPause, "the countdown waits for the purchase");
			Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
			Game.Wait(phone, () => !Player.Instance.isPause);
			// The first answer is unpaid, so the continue box stays and no continue is counted.
			Assert.NotNull(Phone.Find("otherui/continue_box"));
			Assert.Equal(0, Player.Instance.GetContinueTimes());

			Engine.PayAnswer = "yes";
			Game.Tap(phone, "otherui/continue_box/bg_01/btn");
			Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
			Game.Wait(phone, () => Player.Instance.GetContinueTimes() == 1);
			Assert.Null(Phone.Find("otherui/continue_box"));
			// A paid answer gives the continue without adding diamonds to the stock.
			Assert.Equal(0, User.Instance.GetCash());
			Game.Wait(phone, () => phone.Server.Log.Contains("20040 0"));

			// dead again and no answer: after the countdown the result screen comes
			Engine.PayAnswer = "no";
			Die(phone);
			Game.Wait(phone, () => Phone.Find("game_result/restart") != null, 15);
			Assert.Equal(1, Player.Instance.GetContinueTimes());
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void APausedRunStandsStillResumesAfterTheCountdownAndEndsFromThePause()
	{
		Phone phone = Run();
		try
		{
			Engine.Run(1);
			Game.Tap(phone, "ingame_main/pause");
			Assert.True(Player.Instance.isPause);
			// The pause box shows stage 1's title.
			Assert.Equal("1、初次奔跑", Game.Label("ingame_pause/box2/background/bg_yellow/level_lb"));
			float z = Player.Instance.transform.position.z;
			Engine.Run(3);
			Assert.Equal(z, Player.Instance.transform.position.z);

			Game.Tap(phone, "otherui/ingame_pause/continue");
			Assert.Null(Phone.Find("otherui/ingame_pause"));
			Engine.Run(3);
			// Three seconds after resuming the run is still paused: the countdown runs 3, 2, 1
			// first.
			Assert.True(Player.Instance.isPause, "3, 2, 1");
			Game.Wait(phone, () => !Player.Instance.isPause, 3);
			Engine.Run(1);
			Assert.True(Player.Instance.transform.position.z > z + 10);

			Game.Tap(phone, "ingame_main/pause");
			Game.Tap(phone, "otherui/ingame_pause/main_btn");
			Game.Wait(phone, () => Phone.Find("game_result/restart") != null);
			// Ending from the pause gives no energy back: 4.
			Assert.Equal(4, User.Instance.GetEnergy());
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void AFinishedStageAddsTheCoinsUploadsTheScoreAndGoesOnToTheNextStage()
	{
		Phone phone = Run();
		try
		{
			// Running stage 1 to its end can take up to 150 seconds.
			Game.Wait(phone, () => Phone.Find("game_result/restart") != null, 150);
			// Phase 4 is a finished stage; the boss stage also ends at 4.
			Assert.Equal(4, User.Instance.GetStagePhase(1));
			Assert.Equal(2, User.Instance.GetUnlockGameStage());
			Assert.Equal(3, User.Instance.GetCapsuleNum());
			int coins = Player.Instance.GetCurCoin();
			Assert.True(coins >= 200);
			// The coins of the run are added to the 500 a fresh player holds.
			Game.Wait(phone, () => User.Instance.GetCoin() == 500 + coins);
			Assert.Contains("20019 0", phone.Server.Log);
			// The server account and the local record both keep this run's score as the best.
			Assert.Equal(Player.Instance.GetCurScore(), phone.Server.Accounts[0].MaxScore);
			Assert.Equal(Player.Instance.GetCurScore(), User.Instance.GetMaxScore());

			Engine.Run(10);
			Game.Tap(phone, "game_result/restart");
			Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
			// The restart opens the next stage, 2, and its title.
			Assert.Equal(2, User.Instance.GetInGameStage());
			Assert.Equal("2、跳跃达人", Game.Label("otherui/game_stage/stage_box/background/bg_yellow/level_lb"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void ATreasureHuntPaysTheGemsOfEachTargetReached()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "menurole/find_btn");
			Game.Wait(phone, () => Phone.Find("ingame_main/target_box/enter") != null && LoadingScene.Instance().mInstUI == null);
			Assert.Equal(StageManager.EN_STAGE_TYPE.FIND_PRECIOUS, StageManager.Instance.GetState());
			// A hunt starts on map 1 or map 2.
			Assert.Matches("^map[12]_start$", RegionManager.Instance.GetRegion(1).name);
			Assert.Equal(4, User.Instance.GetEnergy());
			// The first hunt of the day costs energy only and is counted as 1.
			Assert.Equal(1, User.Instance.findPreciousTimes);
			Game.Tap(phone, "ingame_main/target_box/enter");
			Running(phone);

			RunTo(phone, 290);
			Assert.Equal(0, User.Instance.GetItemNum(3015));
			RunTo(phone, 310);
			// Gem 3015 is paid between 290 and 310; gem 3016 by 610.
			Assert.Equal(1, User.Instance.GetItemNum(3015));
			Game.Wait(phone, () => Game.Label("ingame_main/jewelry/red_num") == "1", 3);
			RunTo(phone, 610);
			Assert.Equal(1, User.Instance.GetItemNum(3016));

			// the run ends when the role is worn out; the result screen leads back to the main menu
			Game.Wait(phone, () => Phone.Find("game_result/restart") != null, 120);
			Engine.Run(10);
			Assert.Equal("1", Game.Label("game_result/question3/btn_2/lb199"));
			Game.Tap(phone, "game_result/restart");
			Game.Wait(phone, () => Phone.Find("menurole/find_btn") != null);
			Assert.Equal(StageManager.EN_STAGE_TYPE.FIND_PRECIOUS, StageManager.Instance.GetState());
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void TheSecondTreasureHuntOfTheDayCostsCoinsOrAPurchase()
	{
		Phone phone = Menu();
		try
		{
			User.Instance.findPreciousTimes = 1;
			// This rebuilds the hunt button for one hunt already made; the price now shows 1000.
			UIManager.Instance.mFindPreciousScript.InitStart(1);
			Assert.Equal("1000", Game.Label("menurole/find_btn/num"));

			// 500 coins: the device is asked for coins and answers unpaid; no hunt, no energy spent
			Game.Tap(phone, "menurole/find_btn");
			Game.Wait(phone, () => Phone.Find("otherui/buy_props/sub_bg/btn_down_confirm") != null);
			Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
			Game.Wait(phone, () => Phone.Find("otherui/buy_props") == null);
			Engine.Run(2);
			// No energy was spent and no hunt was counted.
			Assert.Equal(5, User.Instance.GetEnergy());
			Assert.Equal(1, User.Instance.findPreciousTimes);
			Assert.Null(Phone.Find("ingame_main/target_box"));

			User.Instance.AddCoin(600);
			Game.Tap(phone, "menurole/find_btn");
			Game.Wait(phone, () => Phone.Find("ingame_main/target_box/enter") != null);
			// 500 + 600 − 1000 = 100 coins left; the hunt also takes one energy.
			Assert.Equal(100, User.Instance.GetCoin());
			Assert.Equal(2, User.Instance.findPreciousTimes);
			Assert.Equal(4, User.Instance.GetEnergy());
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void TheHuntsOfTheDayAreCountedAfreshOnceOnANewDay()
	{
		Phone phone = Menu();
		// The same data folder is booted again below.
		string root = phone.Root;
		// lastDate is kept as yyyy-MM-dd; yesterday's date makes the next boot a new day.
		User.Instance.lastDate = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
		User.Instance.findPreciousTimes = 2;
		phone.Quit();

		// the next day's login starts the day's hunts again; a hunt that day stays counted through another login
		phone = Game.Boot(root);
		Assert.Equal(0, User.Instance.findPreciousTimes);
		User.Instance.findPreciousTimes = 1;
		phone.Quit();
		phone = Game.Boot(root);
		// A boot on the same day keeps the count.
		try { Assert.Equal(1, User.Instance.findPreciousTimes); }
		finally { phone.Quit(); }
	}

	[Fact]
	public void OnlyUnlockedStagesAreChosenAndALockedOneIsBoughtWithDiamonds()
	{
		Phone phone = Menu();
		try
		{
			OpenStages(phone);
			Assert.Null(phone.Touch("World/1/stage2"));
			Engine.Run(1);
			// A touch on a locked stage opens no stage box.
			Assert.Null(Phone.Find("otherui/game_stage/stage_box"));

			// stage 2 done: stage 3 is open to choose but locked until paid for
			User.Instance.SetUnlockGameStage(3);
			Assert.Null(phone.Touch("World/1/stage3"));
			Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/background/three_box2") != null);
			Assert.Equal(3, User.Instance.GetInGameStage());
			Assert.Null(Phone.Find("otherui/game_stage/stage_box/begin"));
			// Stage 3 costs 30 diamonds.
			Assert.Equal("x30", Game.Label("otherui/game_stage/stage_box/background/three_box2/bg_down02/num"));

			// no diamonds: the device is asked and answers unpaid
			Game.Tap(phone, "otherui/game_stage/stage_box/background/three_box2/bg_down02/btn");
			Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
			Game.Wait(phone, () => Phone.Find("otherui/buy_props") == null);
			Engine.Run(1);
			// The unpaid answer leaves stage 3 at phase 0.
			Assert.Equal(0, User.Instance.GetStagePhase(3));

			User.Instance.AddCash(40);
			Game.Tap(phone, "otherui/game_stage/stage_box/background/three_box2/bg_down02/btn");
			Game.Tap(phone, "otherui/buy_props/sub_bg/btn_down_confirm");
			Assert.Equal(1, User.Instance.GetStagePhase(3));
			// 40 − 30 leaves 10; the bought stage gets phase 1 and its begin button.
			Assert.Equal(10, User.Instance.GetCash());
			Assert.NotNull(Phone.Find("otherui/game_stage/stage_box/begin"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void SupermanIsBeatenByKickingHisBulletsBackDodgingHisRushAndClickingFreeOfHisGrip()
	{
		Phone phone = Menu();
		try
		{
			// stage 5 (unlocked for the test): the superman comes at 3000 points; the task is to hit him 3, 6, 10 times
			User.Instance.SetUnlockGameStage(5);
			User.Instance.SetStagePhase(1, 5);
			OpenStages(phone);
			StartStage(phone, 5);
			// Reaching 3000 points can take up to 120 seconds.
			Game.Wait(phone, () => Player.Instance.mBoss != null, 120);
			Player p = Player.Instance;
			Assert.IsType<SuperMan>(p.mBoss);

			// the player's part: leave a lane the boss lights for his rush, tap the screen while he holds the role
			bool caught = false, down = false;
			Game.Wait(phone, () =>
			{
				if (p.mIsCatchByBoss)
				{
					caught = true;
					down = !down;
					// While the role is held, the finger goes down and up on alternate checks;
					// each change is one tap of the clicking.
					Engine.Touch(0, new Vector2(360, 640), down ? TouchPhase.Began : TouchPhase.Ended);
				}
				foreach (GameObject w in GameObject.FindObjectsOfType<GameObject>())
					if (w.name == "warning(Clone)" && Mathf.Abs(w.transform.position.x - p.GetCurLane() * p.GetLaneWidth()) < 1 && !p.isPause)
					{
						// The swipe goes to the middle side: lanes −1 and 0 go right, lane 1 goes
						// left.
						Assert.Null(phone.Swipe(p.GetCurLane() <= 0 ? "right" : "left"));
						break;
					}
				return p.mBoss == null || !p.IsActive();
			}, 120);
			Assert.True(p.IsActive(), "the role survives the fight");
			Assert.True(caught);
			Assert.False(p.IsInBattle());
			Assert.Equal(4, User.Instance.GetStagePhase(5));
			// The role ends with full health, to 1 decimal place.
			Assert.Equal(p.GetMaxHP(), p.mHealth, 1);
		}
		finally { phone.Quit(); }
	}
}
