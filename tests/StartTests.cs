using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartRegistersThenTheMainMenuShowsTheSave()
	{
		Phone phone = Game.Start();
		try
		{
			Assert.Single(phone.Server.Accounts);
			Assert.True(phone.Server.Accounts[0].HasRole);
			Assert.Equal(User.Instance.GetCash().ToString(), Game.Label("mainmenu/money_bar/cash_btn/lb047"));
			Assert.Equal(User.Instance.GetCoin().ToString(), Game.Label("mainmenu/money_bar/coin_btn/lb048"));
			Assert.Equal("500", Game.Label("mainmenu/money_bar/coin_btn/lb048"));
			Assert.Equal("5", Game.Label("mainmenu/money_bar/cur_physicalpower/rest_energy"));
		}
		finally { phone.Quit(); }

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
