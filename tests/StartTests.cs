/*
 * Boot-level tests of the main scene. Each test boots the game, drives it with typed commands, and
 * checks the rendered screen text, engine state and the exceptions the engine collected. The
 * fast-mode test runs its own Start session inside a using block, to show that game time advances
 * only on a typed wait.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void MainSceneBootsToTheMainMenuWithTheTablesAndTheCopyWarning()
	{
		Game.Boot();
		// At least two rows in each of the three item tables shows the databases were loaded when
		// the menu came up.
		Assert.True(DatabaseManager.GetItems<FlyerItem>().Count >= 2 && DatabaseManager.GetItems<TokenItem>().Count >= 2 && DatabaseManager.GetItems<WeaponItem>().Count >= 2);
		Assert.True(StateManager.Compare(State.MainMenu));
		Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton/Label: Play", Game.Screen);
		Assert.Contains("UI Root/Top/Coins: " + MoneyManager.coins, Game.Screen);
		Assert.True(Game.WaitFor("This is an illegal game copy"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheEventsExampleStartsWithTheSenderItNeeds()
	{
		Game.Boot();
		var listener = new GameObject("Listener").AddComponent<TestEventExample>();
		Game.Run(0.1f);
		Assert.Empty(Engine.exceptions);
		Object.Destroy(listener.gameObject);
	}

	[Fact]
	public void EscapeAsksToQuitAndYesQuits()
	{
		Game.Boot();
		// Confirming the copy warning first clears the Confirm dialog, so the Escape prompt can
		// show in it and be answered with the same OKButton.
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
		Game.Boot();
		using (var start = new Start(fast: true))
		{
			const string Welcome = "Indicator/Text: Welcome aboard";
			// Only 0.5 s of game time passes before the drag, so the welcome, which lasts 2 s, is
			// still shown.
			start.Type("wait 0.5");
			start.Type("drag 300 400");
			Assert.True(start.WaitFor(Welcome));
			// The player reads the screen: no game time passes while no line comes, so the welcome's 2 s don't run out.
			Thread.Sleep(1500);
			Assert.True(start.WaitFor("UI Root/"));
			Assert.Contains(Welcome, start.Shown);
			// The added 2.5 s takes the total past the welcome's 2 s, so the next step's text
			// appears.
			start.Type("wait 2.5");
			Assert.True(start.WaitFor("Indicator/Text: Drag your finger"));
		}
	}
}
