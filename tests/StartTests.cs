using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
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

	[Fact]
	public void InFastModeGameTimePassesOnlyDuringAWaitWhateverTheInputWaitsFor()
	{
		using (var start = new Start(() => PlayerPrefs.SetInt("Tutorial_0", 1), fast: true))
		{
			Game.Boot();
			start.Type("wait 3");
			start.Type("click UI Root/MainMenu/Buttons/1PlayButton");
			start.Type("wait 1.5");
			Assert.True(start.WaitFor("UI Root/GamePlay/Score: "));
			string score = Regex.Match(start.Shown, @"GamePlay/Score: \S+").Value;
			// The player reads the field: no game time passes while no line comes.
			Thread.Sleep(1500);
			Assert.True(start.WaitFor("UI Root/GamePlay/Score: "));
			Assert.Contains(score, start.Shown);
			start.Type("wait 0.2");
			Assert.True(start.WaitFor("UI Root/"));
			Assert.DoesNotContain(score, start.Shown);
		}
	}
}
