using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The mini-games that a power-up on the track starts (GameManager.StartMiniGame): ClickBubble, FlappyBird, TouchLeaf,
// Falling. Stage 2's first run plays map 2, whose regions carry them.
public class MiniGameTests
{
	// stage 2 (unlocked for the test), started from the stage choice; plays until the role runs
	static Phone Stage2()
	{
		Phone phone = Game.Start();
		Game.Wait(phone, () => Phone.Find("otherui/teach_guide/box/btn_1") != null);
		Game.Tap(phone, "otherui/teach_guide/box/btn_1");
		User.Instance.SetUnlockGameStage(2);
		User.Instance.SetStagePhase(1, 2);
		Game.Tap(phone, "menurole/background/enter");
		Game.Wait(phone, () => Phone.Find("World/1/stage2") != null);
		Assert.Null(phone.Touch("World/1/stage2"));
		Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
		Game.Tap(phone, "otherui/game_stage/stage_box/begin");
		Game.Wait(phone, () => Player.Instance.IsActive() && !Player.Instance.isPause && LoadingScene.Instance().mInstUI == null);
		Assert.Equal("map2_start", RegionManager.Instance.GetRegion(1).name);
		return phone;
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
		Phone phone = Stage2();
		try
		{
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
			RunTo(phone, z + 100);
			Assert.True(Player.Instance.mIsInMachineArmour);
			Assert.True(Player.Instance.mHealth >= hp);
		}
		finally { phone.Quit(); }
	}
}
