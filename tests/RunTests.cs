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

	// taps the stage's marker, then the start button; plays until the role runs
	static void StartStage(Phone phone, int stage)
	{
		Game.Tap(phone, "World/1/stage" + stage);
		Game.Wait(phone, () => Phone.Find("otherui/game_stage/stage_box/begin") != null);
		Game.Tap(phone, "otherui/game_stage/stage_box/begin");
		Game.Wait(phone, () => Player.Instance.IsActive());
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
			Assert.Equal(4, User.Instance.GetEnergy());
			Assert.Equal(StageManager.EN_STAGE_TYPE.IN_STAGE, StageManager.Instance.GetState());
			Assert.Equal("map1_start", RegionManager.Instance.GetRegion(1).name);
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
			Assert.Null(phone.Swipe("right"));
			RunTo(phone, 50);
			float hp = p.mHealth;
			Assert.Null(phone.Swipe("up"));
			Assert.True(p.IsInAir());
			RunTo(phone, 70);
			Assert.True(hp - p.mHealth < 10, "the role jumps the roadcone at 60 in the right lane");

			RunTo(phone, 160);
			hp = p.mHealth;
			Assert.Null(phone.Swipe("down"));
			Assert.True(p.mInSlide);
			RunTo(phone, 180);
			Assert.True(hp - p.mHealth < 10, "the role slides under the mark at 170");

			hp = p.mHealth;
			RunTo(phone, 290);
			Assert.True(hp - p.mHealth >= Player.COLLIDE_SUB_HP, "the next region's obstacle in the right lane hits");
		}
		finally { phone.Quit(); }
	}
}
