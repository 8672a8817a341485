using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The mini-games that a power-up on the track starts (GameManager.StartMiniGame): ClickBubble, FlappyBird, TouchLeaf,
// Falling. Stage 3 plays map 1 with FlappyBird's power-up and then a cliff's edge (Falling); stage 4 map 2 with
// ClickBubble's power-up (the left lane of its second region) and then TouchLeaf's.
public class MiniGameTests
{
	// the main menu of a first start, the tutorial prompt skipped
	static Phone Menu()
	{
		Phone phone = Game.Start();
		Game.Wait(phone, () => Phone.Find("otherui/teach_guide/box/btn_1") != null);
		Game.Tap(phone, "otherui/teach_guide/box/btn_1");
		return phone;
	}

	// the stage (unlocked for the test), started from the stage choice; plays until the role runs on the map's start region
	static void StartStage(Phone phone, int stage, string start)
	{
		// Stage phase 1 is what a bought stage gets (RunTests buys stage 3 from phase 0 to 1);
		// without it the stage box shows no begin button.
		User.Instance.SetUnlockGameStage(stage);
		User.Instance.SetStagePhase(1, stage);
		Game.Tap(phone, "menurole/background/enter");
		Game.Wait(phone, () => Phone.Find("World/1/stage" + stage) != null);
		Assert.Null(phone.Touch("World/1/stage" + stage));
		Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
		Game.Tap(phone, "otherui/game_stage/stage_box/begin");
		Game.Wait(phone, () => Player.Instance.IsActive() && !Player.Instance.isPause && LoadingScene.Instance().mInstUI == null);
		// Region 1 is the one the role is on.
		Assert.Equal(start, RegionManager.Instance.GetRegion(1).name);
	}

	static void RunTo(Phone phone, float z)
	{
		// This allows 60 seconds, not Wait's 30, since a long stretch of track can take longer
		// than that.
		Game.Wait(phone, () => Player.Instance.transform.position.z >= z, 60);
	}

	// a finger on the screen where the object is seen by that camera
	static void TouchAt(Camera cam, Vector3 world)
	{
		// WorldToScreenPoint gives a Vector3; the conversion to Vector2 drops its depth.
		Vector2 at = cam.WorldToScreenPoint(world);
		// Began and Ended each get their own step, so the game sees the finger go down in one
		// frame and up in a later one.
		Engine.Touch(0, at, TouchPhase.Began);
		Engine.Step();
		Engine.Touch(0, at, TouchPhase.Ended);
		Engine.Step();
	}

	// a point of a bubble where it is on top (seen), coloured or black (Bubbles.mSprites[8])
	static Vector3 Bubble(bool coloured)
	{
		int layer = LayerMask.NameToLayer("bubble");
		foreach (CircleCollider2D c in Object.FindObjectsOfType<CircleCollider2D>())
		{
			// This skips other layers and bubbles of the wrong kind. "Not the black sprite" is
			// compared with coloured, so both kinds use the same test.
			if (c.gameObject.layer != layer || (c.GetComponent<SpriteRenderer>().sprite != Bubbles.Instance.mSprites[8]) != coloured) continue;
			// At 0.8 of the world radius the probe points stay inside the circle. Only
			// lossyScale.x is used for the scale.
			float r = c.radius * c.transform.lossyScale.x * 0.8f;
			foreach (Vector3 d in new[] { Vector3.zero, Vector3.up, Vector3.down, Vector3.left, Vector3.right })
			{
				Vector3 p = c.transform.position + d * r;
				// OverlapPoint gives a single collider, which may be an overlapping bubble. A
				// point is used only where it gives this bubble, so the touch reaches it.
				if (Physics2D.OverlapPoint(p, 1 << layer) == c) return p;
			}
		}
		// Assert.Fail throws, so the return is never reached.
		Assert.Fail("no " + (coloured ? "coloured" : "black") + " bubble to be seen");
		return Vector3.zero;
	}

	// stage 4 until its left lane's power-up starts ClickBubble; the camera that shows the bubbles
	static Camera StartClickBubble(Phone phone)
	{
		StartStage(phone, 4, "map2_start");
		// By 120 the role is in the second region; the swipe moves it into the left lane, where
		// ClickBubble's power-up is.
		RunTo(phone, 120);
		Assert.Null(phone.Swipe("left"));
		Game.Wait(phone, () => GameManager.Instance.IsInMiniGame());
		// The bubbles are drawn by the camera of their own layer, not by Camera.main.
		return NGUITools.FindCameraForLayer(LayerMask.NameToLayer("bubble"));
	}

	[Fact]
	public void ClickBubbleCountsTheColouredBubblesTouchedInTimeAndGivesTheMachineArmour()
	{
		Phone phone = Menu();
		try
		{
			Camera cam = StartClickBubble(phone);
			Assert.IsType<ClickBubble>(GameManager.Instance.MiniGame);
			Assert.False(UIManager.Instance.mGameMain.activeSelf);
			// While the mini-game runs the role must not move along the track.
			float z = Player.Instance.transform.position.z;
			Engine.Run(0.5f);
			Assert.Equal(z, Player.Instance.transform.position.z);

			// a black bubble counts nothing; each coloured one counts towards the target (30 or 35)
			TouchAt(cam, Bubble(false));
			Assert.Equal("0", Game.Label("otherui/click_bubble/Label2"));
			string target = Game.Label("otherui/click_bubble/Label3");
			// The target follows one leading character, which Substring(1) drops before parsing.
			int n = int.Parse(target.Substring(1));
			for (int i = 1; i <= n; i++)
			{
				TouchAt(cam, Bubble(true));
				Assert.Equal(i.ToString(), Game.Label("otherui/click_bubble/Label2"));
			}
			// Reaching the target ends the game at once, well inside its time, so 3 seconds are
			// enough.
			Game.Wait(phone, () => !GameManager.Instance.IsInMiniGame(), 3);
			Assert.Null(Phone.Find("otherui/click_bubble"));
			Assert.True(UIManager.Instance.mGameMain.activeSelf);

			// the prize: the machine armour drives on, kicking away what stands in the lanes
			Assert.Contains(Player.Instance.mEquips, e => e is EngineOil);
			float hp = Player.Instance.mHealth;
			RunTo(phone, z + 50);
			Assert.True(Player.Instance.mIsInMachineArmour);
			// No loss of health over 50 more units shows the armour kicks the obstacles away.
			Assert.True(Player.Instance.mHealth >= hp);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void ClickBubbleRunsOutOfTimeOnTheWallClockWithoutThePrize()
	{
		Phone phone = Menu();
		try
		{
			TouchAt(StartClickBubble(phone), Bubble(true));
			Assert.Equal("1", Game.Label("otherui/click_bubble/Label2"));

			// the six bars of the time run down in some 10 seconds of the device's clock
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			phone.Wait(8);
			Assert.True(GameManager.Instance.IsInMiniGame());
			// This waits at most 40 × 0.2 = 8 more seconds, so the end lands 8 to 16 seconds after
			// the touch; 9 to 13 is accepted.
			for (int i = 0; i < 40 && GameManager.Instance.IsInMiniGame(); i++) phone.Wait(0.2f);
			Assert.False(GameManager.Instance.IsInMiniGame());
			Assert.InRange(clock.Elapsed.TotalSeconds, 9, 13);
			Assert.Null(Phone.Find("otherui/click_bubble"));
			Assert.DoesNotContain(Player.Instance.mEquips, e => e is EngineOil);
			// No bubble colliders may be left behind.
			Assert.Empty(Object.FindObjectsOfType<CircleCollider2D>());
			float z = Player.Instance.transform.position.z;
			Engine.Run(1);
			Assert.True(Player.Instance.transform.position.z > z + 10);
		}
		finally { phone.Quit(); }
	}

	// the height of the sky (floor 14, ceiling 25) nearest to the role's where its body (0.5 to 1.5 above it, held
	// within -0.3 to +0.8 by the taps) keeps clear of the missiles it is about to pass
	static float FlightHeight()
	{
		Vector3 p = Player.Instance.transform.position;
		List<Vector2> no = new List<Vector2>();
		foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
		{
			Bounds b = c.bounds;
			// For a missile body from 0.6 behind the role to 1.5 ahead, the role's y must stay out
			// of this band. The body's top reaches y + 1.5 + 0.8 = y + 2.3, and its foot sinks to
			// y + 0.5 − 0.3 = y + 0.2.
			if (c.name == "body" && c.gameObject.layer == LayerMask.NameToLayer("obstacle") && b.max.z > p.z - 0.6f && b.min.z < p.z + 1.5f)
				no.Add(new Vector2(b.min.y - 2.3f, b.max.y - 0.2f));
		}
		// The candidates are the role's own height (kept to 16–22) and every band edge.
		List<float> heights = new List<float> { Mathf.Clamp(p.y, 16, 22) };
		foreach (Vector2 n in no) { heights.Add(n.x); heights.Add(n.y); }
		// This drops heights near the floor or ceiling, and heights inside a band; the 0.01 lets
		// an edge itself stay. Example: a body at y 17–18 gives the band 14.7–17.8. For a role at
		// 16, 16 is inside, 14.7 is too low and 17.8 is kept.
		heights.RemoveAll(h => h < 14.8f || h > 23.5f || no.Exists(n => h > n.x + 0.01f && h < n.y - 0.01f));
		heights.Sort((a, b) => Mathf.Abs(a - p.y).CompareTo(Mathf.Abs(b - p.y)));
		// With no candidate left, the middle of the sky, 19, is used.
		return heights.Count > 0 ? heights[0] : 19;
	}

	[Fact]
	public void FlappyBirdFliesThroughTheMissilesWhileTappedAndEndsWithoutItsPrizeOnACrash()
	{
		Phone phone = Menu();
		try
		{
			StartStage(phone, 3, "map1_start");
			Game.Wait(phone, () => GameManager.Instance.IsInMiniGame(), 30);
			Assert.IsType<FlappyBird>(GameManager.Instance.MiniGame);
			Player p = Player.Instance;

			// high in the sky the role hovers, the hand shows where to tap; a tap starts the flight and lifts the role
			Game.Wait(phone, () => UIManager.Instance.mIntroduce.activeSelf, 5);
			float y = p.transform.position.y, z = p.transform.position.z;
			Assert.True(y > 14 && y < 25);
			// A tap anywhere on screen starts the flight; the role's own spot is used.
			TouchAt(Camera.main, p.transform.position);
			Engine.Run(0.1f);
			Assert.True(p.transform.position.y > y);
			Engine.Run(0.4f);
			Assert.False(UIManager.Instance.mIntroduce.activeSelf);
			Assert.True(p.transform.position.z > z);

			// a tap whenever the role sinks below the height it keeps clear of the missiles ahead keeps it flying, passing
			// missiles (10, 20, ... points) and coins, until it hits one (or, no longer tapped, the floor of the sky)
			int score = p.GetCurScore();
			bool down = false;
			Engine.RunUntil(() =>
			{
				if (down || p.transform.position.y < FlightHeight())
				{
					// A press is released on the very next check, so every tap lasts one step. A
					// new one comes only while the role is below its height.
					down = !down;
					Engine.Touch(0, new Vector2(360, 640), down ? TouchPhase.Began : TouchPhase.Ended);
				}
				return !GameManager.Instance.IsInMiniGame();
			}, 10);
			Game.Wait(phone, () => !GameManager.Instance.IsInMiniGame(), 5);

			// the crash ends it without its prize (1000 for 30 seconds in the air); the role runs on from the ground
			Assert.InRange(p.GetCurScore(), score + 10, score + 999);
			z = p.transform.position.z;
			Engine.Run(3);
			Assert.True(p.IsActive());
			// Below 1 means back on the ground.
			Assert.True(p.transform.position.y < 1);
			Assert.True(p.transform.position.z > z + 30);
		}
		finally { phone.Quit(); }
	}

	// the next leaf ahead of the role, not the one it stands on (the leaves are named by their lane)
	static GameObject NextLeaf()
	{
		GameObject next = null;
		Vector3 p = Player.Instance.transform.position;
		foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
		{
			Vector3 l = c.transform.position;
			// Only lane leaves count: terrain boxes named "-1", "0" or "1".
			if (c.gameObject.layer != LayerMask.NameToLayer("terrain") || (c.name != "-1" && c.name != "0" && c.name != "1")) continue;
			// A leaf counts when it is ahead, or level within 0.5. The one within 0.5 of the role
			// in both x and z is excluded. The smallest z wins, and null means none.
			if (l.z > p.z - 0.5f && (Mathf.Abs(l.x - p.x) > 0.5f || Mathf.Abs(l.z - p.z) > 0.5f) && (next == null || l.z < next.transform.position.z))
				next = c.gameObject;
		}
		return next;
	}

	// a finger on the next leaf once the camera (looking down on the water) shows it
	static void TapNextLeaf()
	{
		GameObject leaf = NextLeaf();
		// A null leaf gives Vector3.zero, whose z of 0 fails the check below, so nothing is
		// touched.
		Vector3 v = leaf == null ? Vector3.zero : Camera.main.WorldToViewportPoint(leaf.transform.position);
		// The finger is put down only when the leaf is in front of the camera and inside the
		// viewport; either way 0.1 s passes.
		if (v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1) TouchAt(Camera.main, leaf.transform.position);
		Engine.Run(0.1f);
	}

	static GameObject Robot()
	{
		// This is null once the robot is gone.
		return System.Array.Find(Object.FindObjectsOfType<GameObject>(), o => o.name == "robot_leaf(Clone)");
	}

	// stage 4 until TouchLeaf's robot has come and the hand shows the first leaf, the role standing on the bank
	static Phone Leaves()
	{
		Phone phone = Menu();
		StartStage(phone, 4, "map2_start");
		Game.Wait(phone, () => GameManager.Instance.IsInMiniGame(), 30);
		Assert.IsType<TouchLeaf>(GameManager.Instance.MiniGame);
		Game.Wait(phone, () => UIManager.Instance.mIntroduce.activeSelf, 20);
		// The role stands on land64_3, the near bank.
		Assert.Equal("land64_3", RegionManager.Instance.GetRegion(1).name);
		Assert.NotNull(Robot());
		return phone;
	}

	[Fact]
	public void TouchLeafJumpsOnTheLeavesTouchedUntilItsMissileBeatsTheRobot()
	{
		Phone phone = Leaves();
		try
		{
			// each leaf jumped scores 10 more than the last, up to 100
			Player p = Player.Instance;
			int score = p.GetCurScore();
			float z = p.transform.position.z;
			for (int i = 1; i <= 3; i++)
			{
				TapNextLeaf();
				Engine.Run(0.2f);
				// Leaf i scores 10·i, so i leaves sum to 5·i·(i+1). Example: after 3 leaves, 10 +
				// 20 + 30 = 60.
				Assert.Equal(score + 5 * i * (i + 1), p.GetCurScore());
			}
			Assert.False(UIManager.Instance.mIntroduce.activeSelf);
			Assert.True(p.transform.position.z > z + 5);

			// the 50th leaf holds a missile: it flies at the robot, who is kicked away (50 more); the role lands on the far bank
			for (float t = 0; t < 60 && GameManager.Instance.IsInMiniGame(); t += 0.14f) TapNextLeaf();
			Assert.False(GameManager.Instance.IsInMiniGame());
			// Leaves 1–10 give 10 + 20 + … + 100 = 550, leaves 11–50 give 100 each (4000), and the
			// beaten robot 50: 4600 in all.
			Assert.Equal(score + 550 + 40 * 100 + 50, p.GetCurScore());
			Assert.Null(Robot());
			z = p.transform.position.z;
			Engine.Run(2);
			Assert.True(p.transform.position.z > z + 20);
			// land63_3 is the far bank.
			Assert.Equal("land63_3", RegionManager.Instance.GetRegion(1).name);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void TouchLeafStartsAndPlaysAfterAWonClickBubble()
	{
		Phone phone = Menu();
		try
		{
			Camera cam = StartClickBubble(phone);
			int n = int.Parse(Game.Label("otherui/click_bubble/Label3").Substring(1));
			for (int i = 0; i < n; i++) TouchAt(cam, Bubble(true));
			Game.Wait(phone, () => !GameManager.Instance.IsInMiniGame(), 3);

			// the armour is still on when TouchLeaf starts and takes it off: the role jumps out of it past the camera, which films on
			Game.Wait(phone, () => GameManager.Instance.IsInMiniGame() || !Player.Instance.mIsInMachineArmour, 30);
			Assert.IsType<TouchLeaf>(GameManager.Instance.MiniGame);
			Game.Wait(phone, () => UIManager.Instance.mIntroduce.activeSelf, 20);
			int score = Player.Instance.GetCurScore();
			TapNextLeaf();
			Engine.Run(0.2f);
			// The first leaf scores 10 here too.
			Assert.Equal(score + 10, Player.Instance.GetCurScore());
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void TouchLeafDropsTheRoleIntoTheWaterMissedAndEndsWhenTheRobotCatchesUp()
	{
		Phone phone = Leaves();
		try
		{
			Player p = Player.Instance;
			for (int i = 0; i < 8; i++) TapNextLeaf();
			int score = p.GetCurScore();
			Assert.True(score > 1000);

			// a touch on the water beside the next leaf: the role falls in, out of sight, and comes up again;
			// the count of a leaf starts again at 10
			GameObject leaf = NextLeaf();
			// The touch lands 1.6 beside the next leaf: to the left for the leaf of lane "1", to
			// the right otherwise.
			TouchAt(Camera.main, leaf.transform.position + new Vector3(leaf.name == "1" ? -1.6f : 1.6f, 0, 0));
			// The role has to sink below −1 within 1 s and come back up within 3 s.
			Game.Wait(phone, () => p.transform.position.y < -1, 1);
			Game.Wait(phone, () => p.transform.position.y > -1, 3);
			Engine.Run(0.2f);
			TapNextLeaf();
			Engine.Run(0.2f);
			Assert.Equal(score + 10, p.GetCurScore());

			// on to a leaf in a side lane; standing still there, the robot coming behind catches the role with his weapon:
			// the game ends, the robot unbeaten
			for (int i = 0; i < 10 && NextLeaf().name == "0"; i++) { TapNextLeaf(); Engine.Run(0.5f); }
			TapNextLeaf();
			Engine.Run(1);
			// A role more than 1 away from x = 0 stands in a side lane.
			Assert.True(Mathf.Abs(p.transform.position.x) > 1);
			score = p.GetCurScore();
			Game.Wait(phone, () => p.mRoleElectrical.activeSelf, 10);
			Game.Wait(phone, () => !GameManager.Instance.IsInMiniGame(), 10);
			// Being caught adds no points; only the missile gives the robot's 50.
			Assert.Equal(score, p.GetCurScore());
			Assert.False(p.mRoleElectrical.activeSelf);
			float z = p.transform.position.z;
			Engine.Run(2);
			Assert.True(p.transform.position.z > z + 20);
			Assert.Equal("land63_3", RegionManager.Instance.GetRegion(1).name);
		}
		finally { phone.Quit(); }
	}

	// stage 3 past FlappyBird's power-up (the role goes round it by the left lane) to the cliff's edge: Falling begins
	static Phone Cliff()
	{
		Phone phone = Menu();
		StartStage(phone, 3, "map1_start");
		// Going left at 130 takes the role round FlappyBird's power-up. Back right at 160 it runs
		// over the cliff's edge.
		RunTo(phone, 130);
		Assert.Null(phone.Swipe("left"));
		RunTo(phone, 160);
		Assert.Null(phone.Swipe("right"));
		Game.Wait(phone, () => GameManager.Instance.IsInMiniGame(), 30);
		Assert.IsType<Falling>(GameManager.Instance.MiniGame);
		return phone;
	}

	// the obstacles of the fall cubes coming up at the role (below it, or not yet past its body), nearest first
	static List<Collider> ObstaclesBelow(float within)
	{
		Vector3 p = Player.Instance.transform.position;
		List<Collider> l = new List<Collider>();
		foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
		{
			Vector3 o = c.bounds.center;
			// Only obstacles within 2 of the role in z count, with a centre from within below it
			// to 3 above.
			if (c.gameObject.layer == LayerMask.NameToLayer("obstacle") && Mathf.Abs(o.z - p.z) < 2 && o.y < p.y + 3 && o.y > p.y - within)
				l.Add(c);
		}
		// Sorted by descending y, the highest comes first, which is the nearest one while falling.
		l.Sort((a, b) => b.bounds.center.y.CompareTo(a.bounds.center.y));
		return l;
	}

	[Fact]
	public void FallingDropsTheRoleDownTheCliffPastTheObstaclesItTiltsAwayFrom()
	{
		Phone phone = Cliff();
		try
		{
			Player p = Player.Instance;
			float hp = p.mHealth;
			int coins = p.GetCurCoin();

			// the user tilts the phone away from an obstacle coming up below the role, and back when none is near
			Game.Wait(phone, () =>
			{
				float tilt = 0;
				foreach (Collider c in ObstaclesBelow(8))
				{
					float dx = c.bounds.center.x - p.transform.position.x;
					// The nearest obstacle within 2 in x decides the tilt: 0.2 to the side away
					// from it.
					if (Mathf.Abs(dx) < 2f) { tilt = dx > 0 ? -0.2f : 0.2f; break; }
				}
				// (0, 0, −1) is a phone lying flat face up; x is the sideways tilt.
				Engine.Acceleration = new Vector3(tilt, 0, -1);
				return !GameManager.Instance.IsInMiniGame();
			}, 30);
			// The level phone is restored so the rest of the test runs untilted.
			Engine.Acceleration = new Vector3(0, 0, -1);
			Assert.Equal(hp, p.mHealth);
			Assert.True(p.GetCurCoin() > coins);

			// down at the foot of the cliff the role runs on
			float z = p.transform.position.z;
			Engine.Run(2);
			// Below −110 is the foot of the cliff.
			Assert.True(p.transform.position.y < -110);
			Assert.True(p.transform.position.z > z + 20);
			Assert.NotEqual("map1_cliff", RegionManager.Instance.GetRegion(1).name);
		}
		finally { phone.Quit(); }
	}

	[Fact]
	public void FallingIntoAnObstacleCostsHealthAndWithNoneLeftEndsTheRun()
	{
		Phone phone = Cliff();
		try
		{
			// tilting towards the obstacles below, the role falls into them: each hit costs 70 health
			Player p = Player.Instance;
			float hp = p.mHealth;
			System.Func<bool> into = () =>
			{
				List<Collider> below = ObstaclesBelow(15);
				// This steers towards the nearest obstacle below, at most ±0.2, and lies level
				// when there is none.
				Engine.Acceleration = new Vector3(below.Count == 0 ? 0 : Mathf.Clamp(below[0].bounds.center.x - p.transform.position.x, -0.2f, 0.2f), 0, -1);
				return false;
			};
			// into() always returns false. It is called for its steering at every check, and the
			// health alone ends the wait.
			Game.Wait(phone, () => into() || p.mHealth < hp, 20);
			// Exactly one hit, compared to 2 decimal places.
			Assert.Equal(hp - Player.COLLIDE_SUB_HP, p.mHealth, 2);
			Assert.True(GameManager.Instance.IsInMiniGame());

			// one more hit is more than is left: the fall stops, the continue box counts down, then the result screen
			Game.Wait(phone, () => into() || p.mHealth == 0, 20);
			Engine.Acceleration = new Vector3(0, 0, -1);
			float y = p.transform.position.y;
			Game.Wait(phone, () => Phone.Find("otherui/continue_box") != null, 5);
			Game.Wait(phone, () => Phone.Find("game_result/restart") != null, 10);
			Assert.False(GameManager.Instance.IsInMiniGame());
			// The role stays at the same height while the boxes come up.
			Assert.Equal(y, p.transform.position.y);
		}
		finally { phone.Quit(); }
	}
}
