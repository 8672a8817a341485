using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The robot boss of stage 6 (Superman's fight is in RunTests), its signal tower's click QTE; the change-map power-up; the
// tutorial's stage choice and first run (steps 1-7, its swipe lessons and hints, the superman's tutorial); the campaign
// score sent after a run.
public class BossTests
{
	// the main menu of a first start, the tutorial prompt skipped
	static Phone Menu()
	{
		Phone phone = Game.Start();
		Game.Wait(phone, () => Phone.Find("otherui/teach_guide/box/btn_1") != null);
		Game.Tap(phone, "otherui/teach_guide/box/btn_1");
		return phone;
	}

	// stage 6 (unlocked for the test): the robot comes at 3000 points on map 2; the task is to hit him 1, 2, 3 times
	static Player RobotStage(Phone phone)
	{
		User.Instance.SetUnlockGameStage(6);
		User.Instance.SetStagePhase(1, 6);
		Game.Tap(phone, "menurole/background/enter");
		Game.Wait(phone, () => Phone.Find("World/1/stage6") != null);
		Assert.Null(phone.Touch("World/1/stage6"));
		Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
		Game.Tap(phone, "otherui/game_stage/stage_box/begin");
		Game.Wait(phone, () => Player.Instance.mBoss != null, 120);
		Assert.IsType<Robot>(Player.Instance.mBoss);
		Assert.Equal("map2_boss", RegionManager.Instance.GetRegion(1).name);
		return Player.Instance;
	}

	// the player's part in the robot's fight, as the screen shows it (the camera looks back at the role and the robot
	// chasing it): tap while the click time runs, leave the side his red shadow marks, run into the electrode like the
	// pole on his head, kick the bullets rolling up from behind (if kick), dodge his bombs
	static bool down;
	static void Fight(Phone phone, Player p, bool tap, bool kick = true)
	{
		if (Phone.Find("otherui/introduce/boss_click_time") != null)
		{
			// Each call flips the press while tap holds, so Began and Ended alternate and every
			// two frames make one tap; with tap false, down stays false and only releases are
			// sent, so the click time runs out untouched.
			down = tap && !down;
			Engine.Touch(0, new Vector2(360, 640), down ? TouchPhase.Began : TouchPhase.Ended);
			return;
		}
		// Nothing to steer while the game is paused or once the robot is gone.
		if (p.isPause || p.mBoss == null) return;
		Transform field = p.mBoss.GetBossField();
		// Lanes run -1 to 1, so 2 stands for no bullet found; bomb is indexed by lane + 1.
		int lane = p.GetCurLane(), bullet = 2;
		bool[] bomb = new bool[3];
		string mark = null;
		// The attack child that is present picks which red mark to follow; if both are there, the
		// later one in the list wins.
		foreach (Transform t in p.mBoss.GetComponentsInChildren<Transform>())
			if (t.name == "zhengji(Clone)") mark = "biaoshi1(Clone)";
			else if (t.name == "fuji(Clone)") mark = "biaoshi2(Clone)";
		foreach (GameObject g in GameObject.FindObjectsOfType<GameObject>())
		{
			if (!g.activeInHierarchy) continue;
			// Positions are taken in the boss field's own frame, so x is the side offset and z the
			// distance along the track, whatever way the field is turned.
			Vector3 at = field.InverseTransformPoint(g.transform.position);
			// The nearest lane, clamped to the three there are: at.x = 6 with a lane width of 2
			// gives 3, clamped to 1.
			int l = Mathf.Clamp(Mathf.RoundToInt(at.x / p.GetLaneWidth()), -1, 1);
			// The shell shadow sends the role to the other side; at.x of 0 gives sign 0, the
			// middle lane. Each steer ends this frame's look.
			if (g.name == "bossShellShadow(Clone)") { Steer(phone, p, -Math.Sign(at.x)); return; }
			if (g.name == mark) { Steer(phone, p, l); return; }
			// Only objects 30 to 50 behind the field's origin, on the ground and within 0.3 of a
			// lane's centre count as bullets or bombs.
			if (at.z < -30 && at.z > -50 && at.y < 1 && Mathf.Abs(at.x - l * p.GetLaneWidth()) < 0.3f)
			{
				if (g.name == "robot_bomb") bomb[l + 1] = true;
				else if (g.name == "robot_bullet") bullet = l;
			}
		}
		// A bullet is kicked only if no bomb shares its lane; otherwise a bomb in the role's lane
		// sends it to the middle if free, else left, else right.
		if (kick && bullet != 2 && !bomb[bullet + 1]) Steer(phone, p, bullet);
		else if (bomb[lane + 1]) Steer(phone, p, !bomb[1] ? 0 : !bomb[0] ? -1 : 1);
	}

	// a swipe toward the lane, as the screen shows it
	static void Steer(Phone phone, Player p, int want)
	{
		int lane = p.GetCurLane();
		if (want == lane) return;
		Camera cam = p.mCamera.GetComponent<Camera>();
		// The target point lies in the role's own side direction and is compared on screen,
		// because the camera looks back and world right may be screen left.
		Vector3 side = p.transform.position + p.transform.rotation * new Vector3(want - lane, 0, 0);
		Assert.Null(phone.Swipe(cam.WorldToScreenPoint(side).x < cam.WorldToScreenPoint(p.transform.position).x ? "left" : "right"));
	}

	// the fight to the robot's end, the role kicking the bullets or only dodging (one may still roll into it): the
	// robot takes out his magnet, the role survives and the task is done; gives the task's count when the magnet came
	static float MagnetFight(Phone phone, int seed, bool kick)
	{
		Player p = RobotStage(phone);
		// The seed is set only once the robot is there, so the rolls from here on, and with them
		// his attacks, repeat from run to run.
		UnityEngine.Random.seed = seed;
		float count = -1;
		Game.Wait(phone, () =>
		{
			// count stays -1 until the first frame the energy bar shows, and keeps that frame's
			// item count afterwards.
			if (count < 0 && Phone.Find("ingame_main/boss_energy") != null) count = StageManager.Instance.GetItemNum();
			Fight(phone, p, true, kick);
			// The wait ends when the robot is gone or the role is down, whichever comes first.
			return p.mBoss == null || !p.IsActive();
		}, 120);
		Assert.True(p.IsActive(), "the role survives the fight");
		Assert.True(count >= 0, "the robot took out his magnet");
		Assert.Equal(4, User.Instance.GetStagePhase(6));

		// the task done, the run ends at the map's end
		Game.Wait(phone, () => Phone.Find("game_result/restart") != null, 60);
		Assert.Equal(6, User.Instance.GetUnlockGameStage());
		return count;
	}

	[Fact]
	public void TheRobotIsBeatenByKickingHisBulletsDodgingHisBombsAndBeatAndTakingTheElectrodesLikeHisPole()
	{
		Phone phone = Menu();
		try { MagnetFight(phone, 1, true); }   // this fight's dice give the magnet after his first beat
		finally { phone.Quit(); }
	}

	// his magnet's blow (10) passes the task's every phase left at once
	[Fact]
	public void TheRobotBeatenByHisMagnetAfterAtMostOneKickedBulletFinishesTheStagesTask()
	{
		Phone phone = Menu();
		// At most one kicked bullet had counted when the magnet came.
		try { Assert.True(MagnetFight(phone, 4, false) <= 1); }
		finally { phone.Quit(); }
	}

	// the robot's big attack after his first beat is the signal tower or the magnet: this fight's dice give the tower
	static Player TowerFight(Phone phone, bool tap)
	{
		Player p = RobotStage(phone);
		UnityEngine.Random.seed = 2;
		// Stops at the first frame of the click time, so the caller's taps begin while it still
		// runs.
		Game.Wait(phone, () => { Fight(phone, p, tap); return Phone.Find("otherui/introduce/boss_click_time") != null; }, 60);
		return p;
	}

	[Fact]
	public void ClickingTheRobotsSignalTowerFreeSendsItsMissileAtHimOtherwiseAtTheRole()
	{
		Phone phone = Menu();
		try
		{
			Player p = TowerFight(phone, true);
			Assert.True(p.mIsBindByBoss, "the tower holds the role");
			Assert.Null(Phone.Find("ingame_main/boss_energy"));
			float hp = p.mHealth;
			Game.Wait(phone, () => { Fight(phone, p, true); return p.mBoss == null; }, 10);
			Assert.False(p.mIsBindByBoss);
			Assert.Null(Phone.Find("otherui/introduce/boss_click_time"));
			// The health is unchanged: the missile went at the robot, not the role.
			Assert.Equal(hp, p.mHealth);
			Assert.Equal(4, User.Instance.GetStagePhase(6));
		}
		finally { phone.Quit(); }

		phone = Menu();
		try
		{
			Player p = TowerFight(phone, false);
			float hp = p.mHealth;
			// Six seconds without a tap let the click time run out.
			Engine.Run(6);
			Assert.Null(Phone.Find("otherui/introduce/boss_click_time"));
			Assert.False(p.mIsBindByBoss);
			// Exactly one collision's loss: the missile hit the role once.
			Assert.Equal(hp - Player.COLLIDE_SUB_HP, p.mHealth);
			Assert.NotNull(p.mBoss);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void TheChangeMapPowerUpOfATreasureHuntCarriesTheRunOnInTheOtherMap()
	{
		Phone phone = Menu();
		try
		{
			Game.Tap(phone, "menurole/find_btn");
			// The enter button can show while the loading screen still covers it, so both are
			// waited for.
			Game.Wait(phone, () => Phone.Find("ingame_main/target_box/enter") != null && LoadingScene.Instance().mInstUI == null);
			Game.Tap(phone, "ingame_main/target_box/enter");
			Player p = Player.Instance;
			int map = RegionManager.Instance.GetMapId();

			// the power-up lies in the left lane of the map's region 4, behind the mark at 70
			Game.Wait(phone, () => RegionManager.Instance.GetRegion(1).name == "map" + map + "_region4" && p.GetDistance() > 75, 60);
			float run = p.mTotalDistance;
			Assert.Null(phone.Swipe("left"));
			// The loading screen is awaited first, since the next wait would otherwise pass before
			// the map change has begun.
			Game.Wait(phone, () => LoadingScene.Instance().mInstUI != null, 5);
			Game.Wait(phone, () => LoadingScene.Instance().mInstUI == null && !p.isPause);
			// 3 - map swaps the two maps: map 1 gives 2, map 2 gives 1.
			Assert.Equal(3 - map, RegionManager.Instance.GetMapId());
			Assert.Equal("map" + (3 - map) + "_start", RegionManager.Instance.GetRegion(1).name);
			Assert.Equal(0, p.GetCurLane());
			Assert.True(p.GetDistance() < 10);

			// the hunt goes on: the distance run counts on toward the next target
			Engine.Run(3);
			Assert.True(p.GetDistance() > 40);
			Assert.True(p.mTotalDistance > run + 40);
			Assert.Equal(StageManager.EN_STAGE_TYPE.FIND_PRECIOUS, StageManager.Instance.GetState());
		}
		finally { phone.Quit(); }
	}

	/// <summary>
	/// Press and release each get their own frame, so the game sees a tap, not both in one update.
	/// </summary>
	static void TapScreen()
	{
		Engine.Touch(0, new Vector2(360, 640), TouchPhase.Began);
		Engine.Step();
		Engine.Touch(0, new Vector2(360, 640), TouchPhase.Ended);
		Engine.Step();
	}

	// the tutorial's first steps: its start button, stage 1 on the globe, a touch for each of the stage box's hints, begin
	static void FirstRun(Phone phone)
	{
		Game.Tap(phone, "otherui/teach_guide/box/btn_0");
		Assert.Null(phone.Touch("menurole/background/enter"));
		Game.Wait(phone, () => UIManager.Instance.mIntroTxt.text == "选择关卡");
		Assert.Null(phone.Touch("World/1/stage1"));
		Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
		// One touch per hint, a second apart, until the box shows its last hint.
		while (UIManager.Instance.mIntroTxt.text != "我们开始下一段旅途吧")
		{
			Assert.Null(phone.Touch("otherui/game_stage/stage_box/background"));
			Engine.Run(1);
		}
		Assert.Null(phone.Touch("otherui/game_stage/stage_box/begin"));
		Game.Wait(phone, () => Player.Instance.IsActive() && LoadingScene.Instance().mInstUI == null);
	}

	// the player's part in the first run, as the screen shows it: the swipe a lesson shows, a tap on a hint, away from the
	// lane the superman lights for his rush, taps while he holds the role, back to the middle lane after him
	static void Learn(Phone phone, Player p)
	{
		if (Phone.Find("ingame_main/qte") != null)
		{
			string d = Game.Label("ingame_main/qte/description");
			// The swipe comes from the lesson text; a text naming none of up, down or left gives
			// right.
			Assert.Null(phone.Swipe(d.Contains("上") ? "up" : d.Contains("下") ? "down" : d.Contains("左") ? "left" : "right"));
		}
		else if (p.isPause && Phone.Find("otherui/introduce/box") != null) TapScreen();
		else if (p.mIsCatchByBoss)
		{
			down = !down;
			Engine.Touch(0, new Vector2(360, 640), down ? TouchPhase.Began : TouchPhase.Ended);
		}
		else if (!p.isPause && User.Instance.GetBossTutorial() == 1)
		{
			// A warning within 1 of the role's lane on world x sends the role to lane 1, or to 0
			// from the right lane; with no warning it stays.
			int away = p.GetCurLane();
			foreach (GameObject w in GameObject.FindObjectsOfType<GameObject>())
				if (w.name == "warning(Clone)" && Mathf.Abs(w.transform.position.x - p.GetCurLane() * p.GetLaneWidth()) < 1)
					away = p.GetCurLane() <= 0 ? 1 : 0;
			// With the superman gone the role goes back to the middle lane.
			if (p.mBoss == null) away = 0;
			if (away != p.GetCurLane()) Assert.Null(phone.Swipe(away > p.GetCurLane() ? "right" : "left"));
		}
	}

	[Fact]
	public void TheTutorialsFirstRunTeachesTheSwipesAndTheSupermanAndLeadsOnToTheTrophies()
	{
		Phone phone = Game.Start();
		try
		{
			FirstRun(phone);
			Player p = Player.Instance;
			Assert.Equal(1, StageManager.Instance.GetPhase());
			Game.Wait(phone, () => { Learn(phone, p); return Phone.Find("game_result/restart") != null; }, 150);
			Assert.Equal(8, User.Instance.GetTeachStep());
			Assert.Equal(1, User.Instance.GetBossTutorial());
			Assert.Equal(4, User.Instance.GetStagePhase(1));
			Assert.Equal(CommonType.TaskState.Finished, User.Instance.GetTrophys()[0].state);
			Assert.DoesNotContain("20017 0", phone.Server.Log);   // the tutorial's runs count for no campaign

			// on to the trophies: back from the stage choice (its first touch only ends the press that began the run)
			Engine.Run(10);
			Game.Tap(phone, "game_result/restart");
			Game.Wait(phone, () => UIManager.Instance.mIntroTxt.text == "返回主界面");
			Assert.Null(phone.Touch("otherui/game_stage/back_btn"));
			Assert.Null(phone.Touch("otherui/game_stage/back_btn"));
			Game.Wait(phone, () => UIManager.Instance.mIntroTxt.text == "领取奖励");
			Assert.NotNull(Phone.Find("mainmenu/menu_btn/trophy_down_but"));
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void TheFirstRunsLessonsWaitForTheRightSwipeAndComeOnlyInTheTutorial()
	{
		Phone phone = Game.Start();
		try
		{
			FirstRun(phone);
			Player p = Player.Instance;
			Game.Wait(phone, () => Phone.Find("ingame_main/qte") != null, 10);
			Assert.Equal("向上滑动跳跃", Game.Label("ingame_main/qte/description"));
			// A wrong swipe must leave the role paused and not one step further along z.
			float z = p.transform.position.z;
			Assert.Null(phone.Swipe("down"));
			Engine.Run(1);
			Assert.True(p.isPause);
			Assert.Equal(z, p.transform.position.z);
			Assert.Null(phone.Swipe("up"));
			Assert.False(p.isPause);
			Assert.True(p.IsInAir());
			Assert.Null(Phone.Find("ingame_main/qte"));
		}
		finally { phone.Quit(); }

		// the tutorial skipped: stage 1 runs on past the lessons and the hint that calls the superman
		phone = Menu();
		try
		{
			Game.Tap(phone, "menurole/background/enter");
			Game.Wait(phone, () => Phone.Find("World/1/stage1") != null);
			Assert.Null(phone.Touch("World/1/stage1"));
			Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
			Game.Tap(phone, "otherui/game_stage/stage_box/begin");
			Player p = Player.Instance;
			Game.Wait(phone, () => p.IsActive() && !p.isPause && LoadingScene.Instance().mInstUI == null);
			Game.Wait(phone, () =>
			{
				// Checked every frame until z passes 150, so any pause or lesson on the way fails
				// the test.
				Assert.False(p.isPause);
				Assert.Null(Phone.Find("ingame_main/qte"));
				return p.transform.position.z > 150;
			}, 30);
			Assert.Equal("map1_region1", RegionManager.Instance.GetRegion(1).name);
			Assert.Null(p.mBoss);
		}
		finally { phone.Quit(); }
	}

	/// <summary>
	/// Enters stage 1 from the menu, the tutorial skipped, and returns once the run is moving and
	/// the loading screen has gone.
	/// </summary>
	static Player StageOne(Phone phone)
	{
		Game.Tap(phone, "menurole/background/enter");
		Game.Wait(phone, () => Phone.Find("World/1/stage1") != null);
		Assert.Null(phone.Touch("World/1/stage1"));
		Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
		Game.Tap(phone, "otherui/game_stage/stage_box/begin");
		Player p = Player.Instance;
		Game.Wait(phone, () => p.IsActive() && !p.isPause && LoadingScene.Instance().mInstUI == null);
		return p;
	}

	// ends the run from the pause screen; the result screen shows
	static void EndRun(Phone phone)
	{
		Game.Tap(phone, "ingame_main/pause");
		Game.Tap(phone, "otherui/ingame_pause/main_btn");
		Game.Wait(phone, () => Phone.Find("game_result/restart") != null);
	}

	// the operator's campaign "跑酷高手" counts the score of a run (type 9): the result screen sends the run's score (20017)
	[Fact]
	public void ARunsScoreGoesToTheOpenCampaignWhenTheResultShows()
	{
		// a fresh process: Active is a plain singleton whose statics outlive the engine's reset (a test that quit mid-run
		// leaves it waiting for the run's end)
		typeof(Active).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Active).GetField("startGame", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		Phone phone = Menu();
		try
		{
			GameServer.Campaign c = phone.Server.Campaigns[0];
			Assert.Equal(9, c.EventType);
			Player p = StageOne(phone);
			// Ten seconds into the run nothing has been sent: the score goes only when the result
			// shows.
			Engine.Run(10);
			Assert.DoesNotContain("20017 0", phone.Server.Log);
			EndRun(phone);
			Game.Wait(phone, () => phone.Server.Log.Contains("20017 0"));
			Assert.True(p.GetCurScore() > 0);
			Assert.Equal(p.GetCurScore(), phone.Server.Accounts[0].CampaignScores[c.Id]);

			// the operator closes it (20024): the next start learns of no campaign, and a run sends nothing
			new OtherPlayer(phone.Server, "运营").Result(20024, "param0", c.Id.ToString(), "param1", c.Name, "param2", c.Content, "param3", c.Reward,
				"param4", "9", "param5", "0", "param6", "0", "param7", c.DateStart, "param8", c.DateEnd, "param9", "0");
		}
		finally { phone.Quit(); }
		// Booting from the same root keeps the save and the server's account.
		phone = Game.Boot(phone.Root);
		try
		{
			Game.Wait(phone, () => phone.Server.Log.Contains("20015 0"));
			Player p = StageOne(phone);
			Engine.Run(20);
			EndRun(phone);
			Engine.Run(5);
			// A better score than the one held rules out that nothing was sent only because the
			// run did no better.
			Assert.True(p.GetCurScore() > phone.Server.Accounts[0].CampaignScores[phone.Server.Campaigns[0].Id], "a better run");
			Assert.DoesNotContain(phone.Server.Log, l => l.StartsWith("20017"));
		}
		finally { phone.Quit(); }
	}
}
