/*
 * Boots the game, adds 120 coins and spends 100, then checks that both the balance and the top bar
 * show 20 more.
 */
using Xunit;

public class EconomyTests
{
	[Fact]
	public void CoinsAddedAreReadBackAndSpent()
	{
		Game.Boot();
		int before = MoneyManager.coins;
		MoneyManager.AddCoins(120);
		Assert.Equal(before + 120, MoneyManager.coins);
		MoneyManager.SpendCoins(100);
		Assert.Equal(before + 20, MoneyManager.coins);
		Assert.Contains("UI Root/Top/Coins: " + (before + 20), Game.Screen);
	}
}
