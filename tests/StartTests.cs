using Xunit;

public class StartTests
{
	// Job: the start. The next start logs the same player in (no new registration), with the save's coins.
	[Fact]
	public void TheNextStartLogsTheSamePlayerInWithTheSave()
	{
		Phone phone = Game.Start();
		phone.Quit();

		// Boot from the first phone's root, so the restart reads the save the first start left.
		Phone again = Game.Boot(phone.Root);
		try
		{
			Assert.Single(again.Server.Accounts);
			Assert.Contains("10000 0", again.Server.Log);
			Assert.DoesNotContain("10002 0", again.Server.Log);
			Assert.Equal("500", Game.Label("mainmenu/money_bar/coin_btn/lb048"));
		}
		finally { again.Quit(); }
	}
}
