using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void MainSceneBootsToTheMainMenuWithTheTablesAndTheCopyWarning()
	{
		Game.Boot();
		Assert.True(DatabaseManager.GetItems<FlyerItem>().Count >= 2 && DatabaseManager.GetItems<TokenItem>().Count >= 2 && DatabaseManager.GetItems<WeaponItem>().Count >= 2);
		Assert.True(StateManager.Compare(State.MainMenu));
		Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton/Label: Play", Game.Screen);
		Assert.Contains("UI Root/Top/Coins: " + MoneyManager.coins, Game.Screen);
		Assert.True(Game.WaitFor("This is an illegal game copy"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void EscapeAsksToQuitAndYesQuits()
	{
		Game.Boot();
		Game.WaitFor("illegal game copy");
		Game.Type("click UI Root/Confirm/OKButton");
		Game.Type("key Escape");
		Assert.Contains("UI Root/Confirm/Text: Quit game?", Game.Screen);
		Game.Type("click UI Root/Confirm/OKButton");
		Assert.True(Engine.quitRequested);
	}
}
