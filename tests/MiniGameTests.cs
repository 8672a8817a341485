using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The mini-games that a power-up on the track starts (GameManager.StartMiniGame): ClickBubble, FlappyBird, TouchLeaf,
// Falling. Stage 2's first run plays map 2, whose regions carry them.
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
		User.Instance.SetUnlockGameStage(stage);
		User.Instance.SetStagePhase(1, stage);
		Game.Tap(phone, "menurole/background/enter");
		Game.Wait(phone, () => Phone.Find("World/1/stage" + stage) != null);
		Assert.Null(phone.Touch("World/1/stage" + stage));
		Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
		Game.Tap(phone, "otherui/game_stage/stage_box/begin");
		Game.Wait(phone, () => Player.Instance.IsActive() && !Player.Instance.isPause && LoadingScene.Instance().mInstUI == null);
		Assert.Equal(start, RegionManager.Instance.GetRegion(1).name);
	}

	static void RunTo(Phone phone, float z)
	{
		Game.Wait(phone, () => Player.Instance.transform.position.z >= z, 60);
	}

	// a finger on the screen where the object is seen by that camera
	static void TouchAt(Camera cam, Vector3 world)
	{
		Vector2 at = cam.WorldToScreenPoint(world);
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
			if (c.gameObject.layer != layer || (c.GetComponent<SpriteRenderer>().sprite != Bubbles.Instance.mSprites[8]) != coloured) continue;
			float r = c.radius * c.transform.lossyScale.x * 0.8f;
			foreach (Vector3 d in new[] { Vector3.zero, Vector3.up, Vector3.down, Vector3.left, Vector3.right })
			{
				Vector3 p = c.transform.position + d * r;
				if (Physics2D.OverlapPoint(p, 1 << layer) == c) return p;
			}
		}
		Assert.Fail("no " + (coloured ? "coloured" : "black") + " bubble to be seen");
		return Vector3.zero;
	}

	[Fact]
	public void ClickBubbleCountsTheColouredBubblesTouchedInTimeAndGivesTheMachineArmour()
	{
		Phone phone = Menu();
		try
		{
			StartStage(phone, 4, "map2_start");
			RunTo(phone, 120);
			Assert.Null(phone.Swipe("left"));
			Game.Wait(phone, () => GameManager.Instance.IsInMiniGame());
			Assert.IsType<ClickBubble>(GameManager.Instance.MiniGame);
			Assert.False(UIManager.Instance.mGameMain.activeSelf);
			float z = Player.Instance.transform.position.z;
			Engine.Run(0.5f);
			Assert.Equal(z, Player.Instance.transform.position.z);

			// a black bubble counts nothing; each coloured one counts towards the target (30 or 35)
			Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("bubble"));
			TouchAt(cam, Bubble(false));
			Assert.Equal("0", Game.Label("otherui/click_bubble/Label2"));
			string target = Game.Label("otherui/click_bubble/Label3");
			int n = int.Parse(target.Substring(1));
			for (int i = 1; i <= n; i++)
			{
				TouchAt(cam, Bubble(true));
				Assert.Equal(i.ToString(), Game.Label("otherui/click_bubble/Label2"));
			}
			Game.Wait(phone, () => !GameManager.Instance.IsInMiniGame(), 3);
			Assert.Null(Phone.Find("otherui/click_bubble"));
			Assert.True(UIManager.Instance.mGameMain.activeSelf);

			// the prize: the machine armour drives on, kicking away what stands in the lanes
			Assert.Contains(Player.Instance.mEquips, e => e is EngineOil);
			float hp = Player.Instance.mHealth;
			RunTo(phone, z + 50);
			Assert.True(Player.Instance.mIsInMachineArmour);
			Assert.True(Player.Instance.mHealth >= hp);
		}
		finally { phone.Quit(); }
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

			// high in the sky the role hovers, the hand shows where to tap; the first tap starts the flight
			Game.Wait(phone, () => UIManager.Instance.mIntroduce.activeSelf, 5);
			Assert.True(p.transform.position.y > 14 && p.transform.position.y < 25);
			float z = p.transform.position.z;
			TouchAt(Camera.main, p.transform.position);
			Engine.Run(0.5f);
			Assert.False(UIManager.Instance.mIntroduce.activeSelf);
			Assert.True(p.transform.position.z > z);

			// a tap whenever the role sinks below 19 keeps it flying; passing missiles scores
			int score = p.GetCurScore();
			bool down = false;
			Game.Wait(phone, () =>
			{
				if (down || p.transform.position.y < 19)
				{
					down = !down;
					Engine.Touch(0, new Vector2(360, 640), down ? TouchPhase.Began : TouchPhase.Ended);
				}
				return p.GetCurScore() >= score + 30 || !GameManager.Instance.IsInMiniGame();
			}, 10);
			Assert.True(GameManager.Instance.IsInMiniGame());

			// no more taps: it drops to the floor of the sky and crashes; no prize, the role runs on from the ground
			score = p.GetCurScore();
			Game.Wait(phone, () => !GameManager.Instance.IsInMiniGame(), 5);
			Assert.True(p.GetCurScore() < score + 1000);
			z = p.transform.position.z;
			Engine.Run(3);
			Assert.True(p.IsActive());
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
			if (c.gameObject.layer != LayerMask.NameToLayer("terrain") || (c.name != "-1" && c.name != "0" && c.name != "1")) continue;
			if (l.z > p.z - 0.5f && (Mathf.Abs(l.x - p.x) > 0.5f || Mathf.Abs(l.z - p.z) > 0.5f) && (next == null || l.z < next.transform.position.z))
				next = c.gameObject;
		}
		return next;
	}

	// a finger on the next leaf once the camera (looking down on the water) shows it
	static void TapNextLeaf()
	{
		GameObject leaf = NextLeaf();
		Vector3 v = leaf == null ? Vector3.zero : Camera.main.WorldToViewportPoint(leaf.transform.position);
		if (v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1) TouchAt(Camera.main, leaf.transform.position);
		Engine.Run(0.1f);
	}

	static GameObject Robot()
	{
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
				Assert.Equal(score + 5 * i * (i + 1), p.GetCurScore());
			}
			Assert.False(UIManager.Instance.mIntroduce.activeSelf);
			Assert.True(p.transform.position.z > z + 5);

			// the 50th leaf holds a missile: it flies at the robot, who is kicked away (50 more); the role lands on the far bank
			for (float t = 0; t < 60 && GameManager.Instance.IsInMiniGame(); t += 0.14f) TapNextLeaf();
			Assert.False(GameManager.Instance.IsInMiniGame());
			Assert.Equal(score + 550 + 40 * 100 + 50, p.GetCurScore());
			Assert.Null(Robot());
			z = p.transform.position.z;
			Engine.Run(2);
			Assert.True(p.transform.position.z > z + 20);
			Assert.Equal("land63_3", RegionManager.Instance.GetRegion(1).name);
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
			TouchAt(Camera.main, leaf.transform.position + new Vector3(leaf.name == "1" ? -1.6f : 1.6f, 0, 0));
			Game.Wait(phone, () => p.transform.position.y < -1, 1);
			Game.Wait(phone, () => p.transform.position.y > -1, 3);
			Engine.Run(0.2f);
			TapNextLeaf();
			Engine.Run(0.2f);
			Assert.Equal(score + 10, p.GetCurScore());

			// standing still, the robot coming behind catches the role with his weapon: the game ends, the robot unbeaten
			Game.Wait(phone, () => p.mRoleElectrical.activeSelf, 10);
			Game.Wait(phone, () => !GameManager.Instance.IsInMiniGame(), 10);
			Assert.Equal(score + 10, p.GetCurScore());
			Assert.False(p.mRoleElectrical.activeSelf);
			float z = p.transform.position.z;
			Engine.Run(2);
			Assert.True(p.transform.position.z > z + 20);
			Assert.Equal("land63_3", RegionManager.Instance.GetRegion(1).name);
		}
		finally { phone.Quit(); }
	}
}
