/*
 * Tutorial, reward and event tests. Most tests first reset the managers' per-launch statics
 * through reflection, so each boot looks like a new process. ReturningPlayer marks the control
 * tutorial done and sets a games-played count before boot. Relaunch reloads the scene on the same
 * saved data, which shows what persists between launches. Tests then type input and assert on the
 * screen text, PlayerPrefs, save values and coins.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TutorialEventTests
{
	/// <summary>What a new launch starts from: the managers' once-per-launch statics as a new process has them.</summary>
	static void NewLaunch()
	{
		if (TutorialManager.instance != null) UnityEngine.Object.DestroyImmediate(TutorialManager.instance.gameObject);
		// The field is cleared as well as the object destroyed, so the statics look the way a new
		// process has them.
		TutorialManager.instance = null;
		Static(typeof(TutorialManager), "_currentTutorial", null);
		Static(typeof(RewardManager), "_isInitialized", false);
		Static(typeof(RewardManager), "_hasVersionUpgradeReward", false);
		Static(typeof(RewardManager), "_rewardedSuvivalRewardIndex", -2);
		Static(typeof(EventManager), "_isStarterPackBought", false);
		GameManager.isJustFinishedControlTutorial = false;
	}

	static void Static(Type type, string field, object value)
	{
		// Binding both NonPublic and Public lets one helper reach private fields such as
		// _currentTutorial as well as public ones. The target is null because the fields are
		// static. A misspelt name makes GetField return null, and SetValue then throws
		// NullReferenceException.
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	/// <summary>A returning player's launch on the same data folder.</summary>
	static void Relaunch()
	{
		NewLaunch();
		// The scene is reloaded without Game.Boot's prepare step, so saved prefs and save values
		// from the earlier run carry over and only the statics are reset.
		Engine.LoadScene("NewMain");
		Game.Run(1f);
	}

	static void ReturningPlayer(int gamesPlayed)
	{
		NewLaunch();
		Game.Boot(prepare: () =>
		{
			// Setting Tutorial_0 skips the first-run control tutorial. The games-played count
			// feeds the checks that gate later tutorials: the scheduler test gets the token
			// tutorial only after a ticket is earned and the count goes from 1 to 2.
			PlayerPrefs.SetInt("Tutorial_0", 1);
			GameManager.totalPlayedAllTime = gamesPlayed;
		});
	}

	static int Coins { get { return MoneyManager.coins; } }

	[Fact]
	public void FirstRunTeachesTheControlsStepByStep()
	{
		NewLaunch();
		Game.Boot();
		Assert.Contains("UI Root/TutorialPanel(Clone)/Indicator/Text: Welcome aboard", Game.Screen);
		// Two seconds of game time move past the welcome to the drag instruction. The destination
		// circle exists only after the first drag.
		Game.Run(2f);
		Assert.Contains("Text: Drag your finger to fly the ship into the circle.", Game.Screen);
		Assert.DoesNotContain("TutorialDestination", Game.Screen);
		Game.Type("drag 360 400");
		Assert.Contains("TutorialControl(Clone)/TutorialDestination(Clone)/Circle [sprite circle]", Game.Screen);
		Game.Type("drag 400 500");
		// After the second drag the circle text is still up. The step ends only after the third
		// drag and the release.
		Assert.Contains("into the circle", Game.Screen);
		Game.Type("drag 435 575");
		Game.Type("release");
		Assert.Contains("UI Root/TutorialSwipeIndicator(Clone)/Text: Swipe up fast to dodge!", Game.Screen);
		// A sideways swipe from x 300 to 600 leaves the swipe prompt shown. The following swipe
		// along y from 300 to 600 passes.
		Game.Type("drag 300 300");
		Game.Type("drag 600 300");
		Game.Type("release");
		Assert.Contains("Swipe up fast", Game.Screen);
		Game.Type("drag 360 300");
		Game.Type("drag 360 600");
		Game.Type("release");
		Assert.Contains("Text: Bullets! Keep your ship away from them.", Game.Screen);
		// The 3.2 s let the bullets step end on its own, before the take-off prompt.
		Game.Run(3.2f);
		Assert.Contains("Text: Tap your ship to take off!", Game.Screen);
		// Tutorial_0 is still 0 at the last step. It is saved as done only when the ship is
		// tapped.
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial_0"));
		// The tap starts a practice round. The finally block ends that round even when an
		// assertion fails.
		try
		{
			Game.Type("click TutorialControl(Clone)/Plane");
			Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_0"));
			Assert.DoesNotContain("TutorialControl", Game.Screen);
			Assert.DoesNotContain("UI Root/MainMenu", Game.Screen);
			Assert.True(Game.RunUntil(() => QuickOnlineGameManager.instance.qoGameManager != null && !UIIntro.isIntroPlaying, 5f));
			// The round runs in practice mode with this process as the network server. By the time
			// the round is running, isJustFinishedControlTutorial is false.
			Assert.True(QuickOnlineGameManager.isPracticeMode && Network.isServer && !GameManager.isJustFinishedControlTutorial);
			Assert.Contains("UI Root/GamePlay/Score: ", Game.Screen);
			Assert.Empty(Engine.exceptions);
		}
		finally { Game.EndRound(); }
	}

	[Fact]
	public void TheSwipeIsMeasuredFromWhereTheFingerLastWentDown()
	{
		NewLaunch();
		Game.Boot();
		Game.Run(2f);
		Game.Type("drag 360 400");
		Game.Type("drag 400 500");
		Game.Type("drag 435 575");
		Game.Type("release");
		Assert.Contains("Swipe up fast to dodge!", Game.Screen);
		// The drag to 660,300 and its release put the finger down at a new place. The next swipe
		// is measured from 100,300 up to 100,600, not from the earlier drags, so it passes.
		Game.Type("drag 660 300");
		Game.Type("release");
		Game.Type("drag 100 300");
		Game.Type("drag 100 600");
		Game.Type("release");
		Assert.Contains("Text: Bullets! Keep your ship away from them.", Game.Screen);
	}

	[Fact]
	public void AClickStepThatMasksAroundItsTargetGivesTheTargetBackWhenItEnds()
	{
		const string ShopButton = "UI Root/MainMenu/Buttons/3ShipShopButton";
		ReturningPlayer(1);
		// Resources.Load returns the prefab asset itself, not an instance, so this edit changes
		// the shared asset. The finally block puts maskSetting back to null.
		var open = ((GameObject)Resources.Load("Tutorials/TutorialTokenRedeem")).transform.Find("1OpenShop").GetComponent<TutorialClick>();
		open.maskSetting = new MaskSetting { isShownMask = true };
		try
		{
			Game.Run(2f);
			TokenManager.GetTokenItemByRank(15).EarnToken();
			Game.Run(1.2f);
			// Depth 1100 shows the mask has given the shop button its own UIPanel. After the click
			// that UIPanel is gone, so the button is back in its own hierarchy.
			Assert.Equal(1100, GameObjectHelper.GetObjectByPath(ShopButton).GetComponent<UIPanel>().depth);
			Game.Type("click " + ShopButton);
			Assert.Contains("Text: Pick a ship you don't own yet and tap Redeem", Game.Screen);
			Assert.Null(GameObjectHelper.GetObjectByPath(ShopButton).GetComponent<UIPanel>());
		}
		finally { open.maskSetting = null; }
	}

	[Fact]
	public void AStepThatEndsWhileNoTutorialIsCurrentGoesQuietly()
	{
		ReturningPlayer(0);
		// A bare TutorialInstance made while no tutorial is current is expected to remove itself
		// within 0.2 s without throwing. Unity's overloaded == makes a destroyed component compare
		// equal to null.
		var step = new GameObject("Step").AddComponent<TutorialInstance>();
		Game.Run(0.2f);
		Assert.True(step == null);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void NoTutorialIsRunningWhileNoneIsCurrent()
	{
		ReturningPlayer(0);
		Assert.False(TutorialManager.IsTutorialRunning(TutorialManager.tutorial_ClawMachine.id));
	}

	[Fact]
	public void TheSchedulerStartsTheLaterTutorialsOneAtATimeWhenTheirValidatorsPass()
	{
		const string Ships = "UI Root/Shops/FlyerShop/Panel/Main/";
		ReturningPlayer(1);
		Game.Run(2f);
		Assert.DoesNotContain("TutorialPanel", Game.Screen);
		TokenManager.GetTokenItemByRank(15).EarnToken();
		// The earned ticket and the count of two games are both in place before the scheduler's
		// next check, and the token tutorial shows within 1.2 s.
		GameManager.totalPlayedAllTime = 2;
		Game.Run(1.2f);
		Assert.Contains("UI Root/TutorialPanel(Clone)/Indicator/Text: You have a ticket! Open the ship shop", Game.Screen);
		Game.Type("click UI Root/MainMenu/Buttons/3ShipShopButton");
		Game.Type("click " + Ships + "PrevButton");
		Game.Type("click " + Ships + "PrevButton");
		Game.Type("click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)2");
		Assert.Contains("Text: Pick a ship you don't own yet and tap Redeem", Game.Screen);
		Game.Type("click " + Ships + "RedeemButton");
		Game.Run(1.2f);
		// The redeem saves the token tutorial as Tutorial_1. The claw machine tutorial starts only
		// after the player is back on the menu, so only one tutorial runs at a time.
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_1"));
		Assert.DoesNotContain("TutorialPanel(Clone)/Indicator/Text", Game.Screen);
		Game.Type("click " + Ships + "BackButton");
		Game.Run(1.2f);
		Assert.Contains("UI Root/TutorialPanel(Clone)/Indicator/Text: Try your luck at the claw machine!", Game.Screen);
		Game.Type("click UI Root/MainMenu/Buttons/5ClawMachineButton");
		Assert.Contains("Text: Tap the button to play.", Game.Screen);
		Assert.True(TutorialManager.IsTutorialRunning(TutorialManager.tutorial_ClawMachine.id));
		Game.Type("click UI Root/ClawMachine/InfoPanel/CloseButton");
		Game.Type("click UI Root/ClawMachine/BackButton");
	}

	[Fact]
	public void ACloudSaveOnANewInstallMarksTheTutorialsOfWhatItHoldsDone()
	{
		ReturningPlayer(0);
		// The cloud save holds five games, two free-coin claims, the current version as rewarded
		// and an owned Token ship. After it loads, the claw and token tutorials count as done, the
		// combo one does not, and no tutorial panel opens.
		var cloud = new ServerGameSave { totalGamesPlayed = 5, freeCoinsCount = 2, rewardedUpgradeVersion = TrackedBundleVersion.Current.version };
		cloud.ownedShips.Add(FlyerID.Token);
		// The snapshot is saved and then loaded by the same name. The 2 s run that follows gives
		// the game time to apply it.
		Prime31.PlayGameServices.saveSnapshot("GameSave", true, cloud.ToBytes(), "", Prime31.GPGSnapshotConflictPolicy.MostRecentlyModified);
		Prime31.PlayGameServices.loadSnapshot("GameSave");
		Game.Run(2f);
		Assert.True(TutorialManager.GetIsTutorialCompleted(TutorialManager.tutorial_ClawMachine.id));
		Assert.True(TutorialManager.GetIsTutorialCompleted(TutorialManager.tutorial_TokenRedeem.id));
		Assert.False(TutorialManager.GetIsTutorialCompleted(TutorialManager.tutorial_ComboUnlock.id));
		Assert.DoesNotContain("TutorialPanel", Game.Screen);
	}

	[Fact]
	public void TheMenuOffersTheFreeCoinChestThenTheStarterPackUnpaid()
	{
		NewLaunch();
		Game.Boot();
		int coins = Coins;
		// The first chest pays 120 coins and sets the next claim three minutes ahead. The 2.9 to 3
		// range allows for the time that passes between the claim and the check.
		Game.Type("click UI Root/Top/ActiveEventButton");
		Assert.Contains("UI Root/MessageBox/Small/Description: Received 120G / Free coins in 3 minutes.", Game.Screen);
		Assert.Equal(coins + 120, Coins);
		Assert.InRange((GameSaveManager.GetDateTime("freeCoinsDateTime") - DateTime.Now).TotalMinutes, 2.9, 3);
		Game.Type("click UI Root/MessageBox/Small/ConfirmButton");
		Assert.DoesNotContain("FreeCoinsButton", Game.Screen);
		Game.Type("click UI Root/Top/ActiveEventButton/StarterPackButton");
		Assert.Contains("UI Root/MessageBox/General/Title: Starter Pack", Game.Screen);
		Assert.Contains("UI Root/MessageBox/General/ConfirmButton/Label: $0.99", Game.Screen);
		// Confirming the $0.99 pack without a finished purchase leaves the coins at coins + 120
		// and keeps the pack button.
		Game.Type("click UI Root/MessageBox/General/ConfirmButton");
		Game.Run(0.5f);
		Assert.Equal(coins + 120, Coins);
		Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton", Game.Screen);
		Assert.Contains("UI Root/Top/ActiveEventButton/StarterPackButton", Game.Screen);
		Assert.DoesNotContain("VideoAdButton", Game.Screen);
		// After the relaunch the free-coins button is still hidden, because the next claim time
		// was saved.
		Relaunch();
		Assert.DoesNotContain("FreeCoinsButton", Game.Screen);
	}

	[Fact]
	public void TheThirdChestOffersTheReminderAndYesSchedulesIt()
	{
		Game.Boot();
		// The claim count is reset once. Each pass then resets only the claim time and relaunches,
		// so the waits grow from 3 to 5 to 30 minutes. After the third claim the game offers the
		// reminder.
		Game.Type("click UI Root/MainMenu/DebugResetFreeCoinsCount");
		foreach (var wait in new[] { "3 minutes", "5 minutes", "30 minutes" })
		{
			Game.Type("click UI Root/MainMenu/DebugResetFreeCoinsTime");
			Relaunch();
			Game.Type("click UI Root/Top/ActiveEventButton/FreeCoinsButton");
			Assert.Contains("Free coins in " + wait + ".", Game.Screen);
			Game.Type("click UI Root/MessageBox/Small/ConfirmButton");
		}
		Assert.Contains("UI Root/MessageBox/General/Title: Enable Reminder?", Game.Screen);
		Assert.Contains("Description: Remind for free coins in 30 minutes?", Game.Screen);
		Game.Type("click UI Root/MessageBox/General/ConfirmButton");
		Assert.True(NotificationLocalManager.isEnabled);
		// Accepting the reminder enables local notifications and records a notification entry with
		// the free-coins text.
		Assert.Contains(Engine.records, r => r.Key == "Notification" && r.Value.Contains("Come back to collect free coins!"));
		Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton", Game.Screen);
	}

	[Fact]
	public void SurvivalRewardsAreGivenStepByStepOnTheNoticeBoardAndKept()
	{
		NewLaunch();
		Game.Boot();
		// A best time of 26.5 s passes both the 15 s and the 25 s thresholds. The relaunch
		// therefore gives both rewards in order, 30 and then 40 coins, and hides the menu until
		// each is confirmed.
		ScoreManager.ReportScore(26.5f);
		GameManager.totalPlayedAllTime = 2;
		Relaunch();
		int coins = Coins;
		foreach (var step in new[] { new[] { 15, 30 }, new[] { 25, 40 } })
		{
			Assert.Contains("UI Root/NoticeBoard/Text: Wow! You suvived more than " + step[0] + " seconds! Well done and here's " + step[1] + " coins for you.", Game.Screen);
			Assert.DoesNotContain("UI Root/MainMenu/", Game.Screen);
			Game.Type("click UI Root/NoticeBoard/ConfirmButton");
			Assert.Contains("Small/Description: Received " + step[1] + "G", Game.Screen);
			coins += step[1];
			Assert.Equal(coins, Coins);
			Game.Type("click UI Root/MessageBox/Small/ConfirmButton");
		}
		Assert.DoesNotContain("NoticeBoard/Text", Game.Screen);
		// Storing 25 as the highest rewarded threshold keeps the next relaunch from showing the
		// notices again.
		Assert.Equal(25, GameSaveManager.GetInt("rewardedSurvivalSeconds"));
		Relaunch();
		Assert.DoesNotContain("NoticeBoard/Text", Game.Screen);
	}

	[Fact]
	public void TheUpgradeRewardIsGivenOnceForANewerVersion()
	{
		NewLaunch();
		Game.Boot();
		Assert.DoesNotContain("Thank you for upgrading", Game.Screen);
		// With a saved rewarded version the game treats as older, the relaunch counts as an
		// upgrade. The upgrade pays 50 coins, and the second relaunch shows no notice.
		GameSaveManager.SetString("rewardedUpgradeVersion", "5.0.2");
		GameManager.totalPlayedAllTime = 2;
		Relaunch();
		int coins = Coins;
		Assert.Contains("UI Root/NoticeBoard/Text: Thank you for upgrading to version " + TrackedBundleVersion.Current.version, Game.Screen);
		Game.Type("click UI Root/NoticeBoard/ConfirmButton");
		Assert.Equal(coins + 50, Coins);
		Game.Type("click UI Root/MessageBox/Small/ConfirmButton");
		Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton", Game.Screen);
		Relaunch();
		Assert.DoesNotContain("Thank you for upgrading", Game.Screen);
	}
}
