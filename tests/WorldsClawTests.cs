/*
 * Claw machine and worlds tests. OpenClaw can write a saved prize list and a reset time before
 * boot, sets an exact coin balance, and opens the machine past its info panel. Play pays with its
 * first click, grabs with its second, and runs 7 s for the claw to finish. OpenWorlds boots on the
 * first world, unlocks up to nine more ships and opens the worlds screen. Tests then check coins,
 * saved prizes, ownership and screen text after each play or unlock.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldsClawTests
{
	const string Claw = "UI Root/ClawMachine/";

	/// <summary>Boots with the coins and, when given, a machine already stocked (one saved prize per object, top first).</summary>
	static void OpenClaw(int coins, string stock = null, double secondsToReset = 3600)
	{
		Game.Boot(prepare: () =>
		{
			if (stock == null) return;
			// The stock is a comma list with one entry per slot, top first. An empty entry is an
			// empty slot, so ",,,,," gives six empty slots.
			PlayerPrefs.SetString("ClawPrizes", stock);
			// The reset time is saved as DateTime ticks, secondsToReset seconds from now. The
			// default of one hour shows on the timer as 00:59:5x.
			PlayerPrefs.SetString("ClawPrizesResetTime", DateTime.Now.AddSeconds(secondsToReset).Ticks.ToString());
		});
		// Math.Max makes one of the two amounts zero, so the balance ends at exactly coins. For
		// example, 300 wanted with 120 held adds 180 and spends 0.
		MoneyManager.AddCoins(Math.Max(0, coins - MoneyManager.coins));
		MoneyManager.SpendCoins(Math.Max(0, MoneyManager.coins - coins));
		Game.Type("click UI Root/MainMenu/Buttons/5ClawMachineButton");
		Game.Type("click " + Claw + "InfoPanel/CloseButton");
	}

	/// <summary>Pays, grabs, and lets the claw's clip and its way to the gift box run.</summary>
	static void Play(int? seed = null)
	{
		Game.Type("click " + Claw + "ClawButton");
		// Seeding after the pay click and before the grab makes what follows the grab repeat for a
		// given seed.
		if (seed != null) UnityEngine.Random.InitState(seed.Value);
		Game.Type("click " + Claw + "ClawButton");
		Game.Run(7f);
	}

	[Fact]
	public void ClawPlayForCoinsWinsTheShipItGrabsAndLeavesToTheMenu()
	{
		OpenClaw(300, "ship:12,coins:50,ticket:15,coins:50,coins:50,coins:50");
		PlayerPrefs.SetInt("NEXTLUCKCOUNTER", 0);
		Assert.Contains(Claw + "Timer: 00:59:5", Game.Screen);
		Assert.Contains(Claw + "Machine/Prizes/Prize0: Claw Cat", Game.Screen);
		Game.Type("click " + Claw + "ClawButton");
		Assert.Contains(Claw + "ClawButton/Label: Grab", Game.Screen);
		// The first click charges 100 (300 to 200) and turns the button into Grab. The 100G label
		// shown later is the price of the next play.
		Assert.Equal(200, MoneyManager.coins);
		Game.Type("click " + Claw + "ClawButton");
		Game.Run(7f);
		Assert.Contains(Claw + "Machine/GiftPickUp/Prize0: Claw Cat", Game.Screen);
		Game.Type("click " + Claw + "BackButton");
		Assert.True(StateManager.Compare(State.ClawMachine));
		Game.Type("click " + Claw + "Machine/GiftPickUp");
		Assert.Contains("UI Root/MessageBox/Reward/Description: Claw Cat", Game.Screen);
		Assert.True(FlyerDatabase.GetItem(12).isOwned);
		// Once the reward dialog's own line is removed, no Claw Cat is left on screen, so the
		// prize has left both the machine and the pickup.
		Assert.DoesNotContain("Claw Cat", Game.Screen.Replace("UI Root/MessageBox/Reward/Description: Claw Cat", ""));
		Game.Type("click UI Root/MessageBox/Reward/EquipButton");
		Assert.Equal(12, FlyerManager.currentFlyerItem.id);
		Assert.Contains(Claw + "ClawButton/Label: 100G", Game.Screen);
		Game.Type("click " + Claw + "BackButton");
		Assert.True(StateManager.Compare(State.MainMenu));
		Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton/Label: Play", Game.Screen);
		Assert.Contains(Engine.records, r => r.Value.StartsWith("Event claw_machine_play") && r.Value.EndsWith("value=200"));
		Assert.Empty(Engine.exceptions);
		// Ship 3 is made current again so the equip does not carry into other tests.
		FlyerManager.currentFlyerItem = FlyerDatabase.GetItem(3);
	}

	[Fact]
	public void GripOddsLetUnluckyTicketsSlipButHoldCoinsLuckyGamesAndPayCoinsForAnOwnedShip()
	{
		OpenClaw(1000, "ticket:15,coins:50,ship:13,,,");
		FlyerManager.UnlockFlyer(FlyerDatabase.GetItem(13));
		var ticket = TokenManager.GetTokenItemByRank(15);
		int tickets = ticket.numOwned;

		// Two plays with the same fixed seed let the top ticket slip both times. It is still
		// Prize0, and 200 coins are spent (1000 to 800).
		Play(seed: 1874);
		Play(seed: 1874);
		Assert.Contains(Claw + "Machine/Prizes/Prize0: 15 seconds", Game.Screen);
		Assert.Contains(Claw + "ClawButton/Label: 100G", Game.Screen);
		Assert.Equal(800, MoneyManager.coins);

		// A third, unseeded play holds the ticket, which adds one to the rank-15 ticket count.
		Play();
		Assert.Contains(Claw + "Machine/GiftPickUp/Prize0: 15 seconds", Game.Screen);
		Game.Type("click " + Claw + "Machine/GiftPickUp");
		Assert.Equal(tickets + 1, ticket.numOwned);
		Game.Type("click UI Root/MessageBox/Reward/ConfirmButton");

		// The 50G prize is held. The balance runs 800 - 100 for the third play - 100 for this one
		// + 50 = 650.
		Play();
		Assert.Contains(Claw + "Machine/GiftPickUp/Prize1: 50G", Game.Screen);
		Game.Type("click " + Claw + "Machine/GiftPickUp");
		Game.Type("click UI Root/MessageBox/Reward/ConfirmButton");
		Assert.Equal(650, MoneyManager.coins);

		// _fullLuck is forced on the claw. The prize left is ship 13, already owned, so it pays
		// 50G instead: 650 - 100 + 50 = 600. The five plays are counted in TotalClawGame.
		Build.Set(GameObject.Find("/UI Root/ClawMachine/Machine/Hanger/Claw").GetComponent<ClawHelper>(), "_fullLuck", true);
		Play();
		Game.Type("click " + Claw + "Machine/GiftPickUp");
		Assert.Contains("UI Root/MessageBox/Reward/Description: 50G", Game.Screen);
		Assert.Equal(600, MoneyManager.coins);
		Assert.Equal(5, PlayerPrefs.GetInt("TotalClawGame"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AClawGroupWhoseShipsAreAllOwnedHasNoUnownedShipToDraw()
	{
		Game.Boot();
		FlyerItemGroup clawGroup = FlyerDatabase.GetFlyerItemGroupByUnlockKey("CLAW");
		foreach (var ship in clawGroup.members) FlyerManager.UnlockFlyer(ship);
		// With every member owned, GetRandomUnownedItem returns null rather than an owned ship.
		Assert.Null(clawGroup.GetRandomUnownedItem());
	}

	[Fact]
	public void PlayAndRestockAreRefusedWithoutTheCoins()
	{
		// 150 coins is below the 200 restock price, so the restock is refused. One play at 100
		// leaves 50, and a second play is then refused with the coins unchanged.
		OpenClaw(150, ",,,,,");
		Game.Type("click " + Claw + "NewPrizesButton");
		Assert.Contains("UI Root/MessageBox/Decision/Description: You need 200 coins to load new prizes!", Game.Screen);
		Game.Type("click UI Root/MessageBox/Decision/CancelButton");
		Game.Type("click " + Claw + "ClawButton");
		Game.Type("click " + Claw + "ClawButton");
		Game.Run(7f);
		Assert.Equal(50, MoneyManager.coins);
		Game.Type("click " + Claw + "ClawButton");
		Assert.Contains("UI Root/MessageBox/Decision/Description: You need 100 coins to play!", Game.Screen);
		Assert.Equal(50, MoneyManager.coins);
	}

	[Fact]
	public void TheResetTimerCountsDownAndRefillsAndRestockingRefillsForTwoHundred()
	{
		// The reset is due in 2 s with every slot empty. Within 5 s the timer refills six prizes
		// and restarts at six hours, and two of the prizes show a seconds label.
		OpenClaw(450, ",,,,,", secondsToReset: 2);
		Assert.Contains(Claw + "Timer: 00:00:0", Game.Screen);
		Assert.DoesNotContain("Machine/Prizes/", Game.Screen);
		Assert.True(Game.WaitFor(Claw + "Timer: 05:59:5", 5f));
		Assert.Equal(6, Game.Screen.Split("Machine/Prizes/").Length - 1);
		Assert.Equal(2, Game.Screen.Split(" seconds\n").Length - 1);

		// The saved stock is emptied again, so the six entries counted afterwards come only from
		// NewPrizesButton, which costs 200 (450 to 250).
		PlayerPrefs.SetString("ClawPrizes", ",,,,,");
		Game.Type("click " + Claw + "NewPrizesButton");
		Assert.Equal(250, MoneyManager.coins);
		Assert.Contains(Claw + "BackButton (button)", Game.Screen);
		Assert.Equal(6, PlayerPrefs.GetString("ClawPrizes").Split(',', StringSplitOptions.RemoveEmptyEntries).Length);
	}

	const string Worlds = "UI Root/Expansions/";

	/// <summary>Boots a player of ten ships (the worlds open at ten) with the coins, on the worlds screen of the first world.</summary>
	static void OpenWorlds(int coins)
	{
		Game.Boot(prepare: () => ExpansionManager.curActiveWorldIndex = 0);
		// Up to nine unowned ships are unlocked on top of those already owned, reaching the ten
		// ships the worlds need.
		foreach (var ship in DatabaseManager.GetItems<FlyerItem>().Where(s => !s.isOwned).Take(9)) FlyerManager.UnlockFlyer(ship);
		MoneyManager.AddCoins(coins - MoneyManager.coins);
		Game.Type("click UI Root/MainMenu/Buttons/7ExpansionShopButton");
	}

	[Fact]
	public void AWorldUnlockedWithCoinsIsEnteredAndTheNextGamePlaysItsHazards()
	{
		OpenWorlds(600);
		Assert.Contains(Worlds + "WorldTag: Original", Game.Screen);
		Assert.Contains(Worlds + "GoButton", Game.Screen);
		Game.Type("click " + Worlds + "NextButton");
		Assert.Contains(Worlds + "WorldTag: Ocean", Game.Screen);
		Assert.Contains(Worlds + "LockedPage/CoinUnlockButton/Price: 500G", Game.Screen);
		Assert.DoesNotContain(Worlds + "GoButton", Game.Screen);
		Game.Type("click " + Worlds + "LockedPage/CoinUnlockButton");
		Assert.Equal(100, MoneyManager.coins);
		// The unlock at 500G takes the balance from 600 to 100 and adds Ocean to ownedExpansions.
		// Go then saves Ocean as CurrentExpansion and returns to the menu.
		Assert.Contains((int)World.Ocean, GameSaveManager.GetIntList("ownedExpansions"));
		Game.Type("click " + Worlds + "GoButton");
		Assert.Equal((int)World.Ocean, PlayerPrefs.GetInt("CurrentExpansion"));
		Assert.True(StateManager.Compare(State.MainMenu));

		Game.Type("wait 2");
		Game.Type("click UI Root/MainMenu/Buttons/1PlayButton");
		try
		{
			// The next round must use Ocean's laser spawner and its event animations. The finally
			// block ends the round and puts the first world back.
			Assert.True(Game.RunUntil(() => QuickOnlineGameManager.instance.qoGameManager != null, 10f));
			Assert.Equal(World.Ocean, ExpansionManager.curWorldInfo.world);
			Assert.IsType<OceanLaserSpawner>(ObjectsGenerator.instance.laserSpawner);
			Assert.Same(ExpansionManager.curWorldInfo.eventsAnimations, ObjectsGenerator.instance.eventsAnimations);
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			GameManager.SetGameOver();
			ExpansionManager.curActiveWorldIndex = 0;
		}
	}

	[Fact]
	public void TooFewCoinsAreRefusedForAWorldAndItsPropsToggle()
	{
		// 999 is one coin short of the 1000G price three pages on. The refusal leaves the coins
		// unchanged and hides the worlds screen until Cancel brings it back, and one more coin
		// then unlocks the world.
		OpenWorlds(999);
		for (int i = 0; i < 3; i++) Game.Type("click " + Worlds + "NextButton");
		Assert.Contains(Worlds + "LockedPage/CoinUnlockButton/Price: 1000G", Game.Screen);
		Game.Type("click " + Worlds + "LockedPage/CoinUnlockButton");
		Assert.Contains("UI Root/MessageBox/Decision/Description: You need 1000 coins to unlock this world", Game.Screen);
		Assert.DoesNotContain(Worlds, Game.Screen);
		Assert.Equal(999, MoneyManager.coins);
		Game.Type("click UI Root/MessageBox/Decision/CancelButton");
		Assert.Contains(Worlds + "WorldTag: Big Bang", Game.Screen);

		MoneyManager.AddCoins(1);
		Game.Type("click " + Worlds + "LockedPage/CoinUnlockButton");
		Assert.Contains(Worlds + "BigBang/PropsButton/On: ON", Game.Screen);
		Assert.NotNull(ObjectsGenerator.instance.transform.Find("Props"));
		// Turning the props off removes the Props child from ObjectsGenerator and saves 0 under
		// ExpansionPropsEnabledBigBang.
		Game.Type("click " + Worlds + "BigBang/PropsButton");
		Assert.DoesNotContain(Worlds + "BigBang/PropsButton/On", Game.Screen);
		Assert.Null(ObjectsGenerator.instance.transform.Find("Props"));
		Assert.Equal(0, PlayerPrefs.GetInt("ExpansionPropsEnabledBigBang"));
		ExpansionManager.curActiveWorldIndex = 0;
	}
}
