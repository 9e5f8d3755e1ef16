/*
 * Drives the shop screens with typed commands, mostly clicks on paths under UI Root, then checks
 * the printed screen and the saved coins, owned ships, tickets and current flyer and weapon. Most
 * tests boot one game with Game.Boot and shape the save with Own or manager calls. The first test
 * instead writes a save into a fresh folder and runs two separate starts of the game on it with
 * Start.Run, so what it checks must survive a restart. OpenShipPage rewinds the ship shop before
 * stepping forward, so page indexes count from the first page whatever page was left open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Path prefixes joined to child names, both in typed clicks and in screen checks: the ship
	/// pager, the info page that InfoButton opens, and the weapon shop panel.
	/// </summary>
	const string Ships = "UI Root/Shops/FlyerShop/Panel/Main/";
	const string Info = "UI Root/Shops/FlyerShop/Panel/InfoPage/";
	const string Weapons = "UI Root/Shops/WeaponShop/Panel/";

	/// <summary>Opens the ship shop on a page: 0 is the 15 seconds page, 1 the 25 seconds page and so on (LIKE is 5, RATE 6).</summary>
	static void OpenShipPage(int index)
	{
		Game.Type("click UI Root/MainMenu/Buttons/3ShipShopButton");
		// Eight Prev clicks reach page 0 from any page up to RATE (6) before stepping forward, so
		// index is absolute; OpenShipPage(3) lands on the 45 page used by the night mode test.
		for (int i = 0; i < 8; i++) Game.Type("click " + Ships + "PrevButton");
		for (int i = 0; i < index; i++) Game.Type("click " + Ships + "NextButton");
	}

	static void Own(params int[] shipIds)
	{
		// Writes the whole owned-ship list, so each call names every ship the test wants owned:
		// Own(8, 1) after Own(8) leaves ships 8 and 1 owned.
		GameSaveManager.SetIntList(FlyerItem.GAME_SAVE_OWNED_SHIPS, shipIds.ToList(), true, SyncBehaviour.NoSync);
	}

	[Fact]
	public void CoinsShipAndWeaponOutlastTheStartAndTheStartBonusComesOnce()
	{
		// A new folder under the temp path for each run keeps this save apart from other runs;
		// both starts below read and write it.
		var data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Application.SetPersistentDataPath(data);
		// Both save scopes are loaded on the empty folder first, so the values set below land in
		// loaded saves and Save writes them into this folder.
		GameSaveManager.Load(true);
		GameSaveManager.Load(false);
		GameSaveManager.SetInt("coins", 400, false);
		GameSaveManager.SetInt("totalCoinsCollected", 30, true, SyncBehaviour.NoSync);
		GameSaveManager.SetIntList("ownedTokens", new List<int> { 1, 0, 0, 0, 0 }, false);
		Game.PartyMode();
		GameSaveManager.Save();

		// The first start buys weapon slot #2 and then redeems ship slot 2 on the 15 page, with a
		// show before and after.
		var first = Start.Run(data, "wait 3", "show",
			"click UI Root/MainMenu/Buttons/4WeaponShopButton", "wait 0.2", "click " + Weapons + "Grid/WeaponShopSlot(Clone)#2", "click " + Weapons + "BuyButton",
			"click " + Weapons + "BackButton", "wait 0.2", "click UI Root/MainMenu/Buttons/3ShipShopButton", "wait 0.2",
			"click " + Ships + "PrevButton", "click " + Ships + "PrevButton", "click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)2", "click " + Ships + "RedeemButton", "wait 0.5", "show");
		// 400 saved coins plus the start bonus of 50 on the first start.
		Assert.Contains("UI Root/Top/Coins: 450", first);
		// 450 less the 300G weapon; the ship costs no coins, because it is redeemed with the
		// single ticket in the first ownedTokens entry.
		Assert.Contains("UI Root/Top/Coins: 150", first);

		// The second start on the same folder must show 150 again, not 200, so the bonus is not
		// paid twice; the redeemed ship stays selected and the Twin Gun stays equipped.
		var second = Start.Run(data, "wait 3", "show", "click UI Root/MainMenu/Buttons/3ShipShopButton", "wait 0.5", "show",
			"click " + Ships + "BackButton", "wait 0.2", "click UI Root/MainMenu/Buttons/4WeaponShopButton", "wait 0.5", "show");
		Assert.Contains("UI Root/Top/Coins: 150", second);
		Assert.Contains(Ships + "Pages/15/Grid/FlyerShopSlot(Clone)2/Select/Frame [sprite selected]", second);
		Assert.Contains(Weapons + "ItemName: Twin Gun", second);
		// Reloads the true-scope save that the starts wrote: totalCoinsCollected still at 30 means
		// neither the bonus nor the purchases counted toward it.
		GameSaveManager.Load(true);
		Assert.Equal(30, GameSaveManager.GetInt("totalCoinsCollected", 0, true));
	}

	[Fact]
	public void ShipShopPreviewsEquipsAndRedeemsWithATicketOfTheRank()
	{
		Game.Boot();
		// Read before EarnToken(1), so the equality after the redeem shows the earned ticket paid
		// for it: tickets + 1 - 1.
		int tickets = TokenManager.GetTokenAmount(15);
		TokenManager.EarnToken(1);
		Assert.Contains("UI Root/MainMenu/Buttons/3ShipShopButton/New: NEW", Game.Screen);

		OpenShipPage(0);
		// Clicking a slot only previews it: the frame turns selected, but the stored current flyer
		// does not change to that ship.
		Game.Type("click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)3");
		Assert.Contains(Ships + "Pages/15/Grid/FlyerShopSlot(Clone)3/Select/Frame [sprite selected]", Game.Screen);
		Assert.NotEqual(2, PlayerPrefs.GetInt(FlyerManager.PREF_CURRENT_FLYER_ID));
		Game.Type("click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)2");
		Assert.Contains(Ships + "RedeemButton/Label: Redeem", Game.Screen);
		// Redeem both spends the ticket and equips: the slot icon turns to the comet texture and
		// flyer 1 becomes current.
		Game.Type("click " + Ships + "RedeemButton");
		Assert.Contains(Ships + "Pages/15/Grid/FlyerShopSlot(Clone)2/Icon [texture comet]", Game.Screen);
		Assert.Equal(tickets, TokenManager.GetTokenAmount(15));
		Assert.Equal(1, PlayerPrefs.GetInt(FlyerManager.PREF_CURRENT_FLYER_ID));

		// Clicking slot 1 makes flyer 3 current, which is checked while its info page is open.
		Game.Type("click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)1");
		Game.Type("click " + Ships + "InfoButton");
		Assert.Contains(Info + "Name: SSMRG-2", Game.Screen);
		Assert.Equal(3, PlayerPrefs.GetInt(FlyerManager.PREF_CURRENT_FLYER_ID));
		Game.Type("click " + Info + "BackButton");
		Game.Type("click " + Ships + "BackButton");
		// Leaving the shop clears the NEW badge that the earned ticket put on the shop button.
		Assert.DoesNotContain("3ShipShopButton/New", Game.Screen);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AShipOnlyPreviewedStaysUnequippedWhenItsPageShowsAgain()
	{
		Game.Boot();
		int current = FlyerManager.currentFlyerItem.id;
		OpenShipPage(0);
		Game.Type("click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)2");
		// Leaving the page and coming back drops the preview: the selection returns to slot 1.
		Game.Type("click " + Ships + "NextButton");
		Game.Type("click " + Ships + "PrevButton");
		Assert.Contains(Ships + "Pages/15/Grid/FlyerShopSlot(Clone)1/Select/Frame [sprite selected]", Game.Screen);
		Assert.False(FlyerDatabase.GetItem(1).isOwned);
		// Both the in-memory current flyer and the stored preference are checked, since either
		// could have taken the previewed ship.
		Assert.Equal(current, FlyerManager.currentFlyerItem.id);
		Assert.Equal(current, PlayerPrefs.GetInt(FlyerManager.PREF_CURRENT_FLYER_ID));
	}

	[Fact]
	public void AShopShownWithoutAHideCallbackDoesNotRunAnEarlierShopsCallback()
	{
		Game.Boot();
		Game.Run(1.5f);
		// First opening is from the main menu, whose Back returns there.
		Game.Type("click UI Root/MainMenu/Buttons/3ShipShopButton");
		Game.Type("click " + Ships + "BackButton");
		Assert.Contains("UI Root/MainMenu/Buttons/8MultiplayerButton", Game.Screen);
		Game.Type("click UI Root/MainMenu/Buttons/8MultiplayerButton");
		// Second opening is from the multiplayer menu; its Back must land there with no main menu
		// path shown, so the hide callback of the first opening does not run again.
		Game.Type("click UI Root/MultiplayerMenu/FlyerShopButton");
		Game.Type("click " + Ships + "BackButton");
		var screen = Game.Screen;
		Assert.Contains("UI Root/MultiplayerMenu/BackButton", screen);
		Assert.DoesNotContain("UI Root/MainMenu/", screen);
	}

	[Fact]
	public void LikeAndRateShipsOpenTheirPageAndNightShipsToggleNightMode()
	{
		Game.Boot();
		// Own(6) replaces the owned list with ship 6; the night button is absent until slot 1 of
		// the 45 page is clicked.
		Own(6);
		OpenShipPage(3);
		Assert.DoesNotContain("NightModeButton", Game.Screen);
		Game.Type("click " + Ships + "Pages/45/Grid/FlyerShopSlot(Clone)1");
		Game.Type("click " + Ships + "NightModeButton");
		Game.Run(0.5f);
		Assert.True(NightMode.isNight);
		Assert.Contains(Ships + "NightModeButton/State: Night", Game.Screen);
		Game.Type("click " + Ships + "NightModeButton");
		Assert.False(NightMode.isNight);

		// Two Next clicks from page 3 reach the LIKE page (5).
		Game.Type("click " + Ships + "NextButton");
		Game.Type("click " + Ships + "NextButton");
		Assert.Contains(Ships + "SpecDescription/Text: Click on me. Like us on facebook", Game.Screen);
		// The big LIKE and RATE slots each give a ship, 10 and 11, and each records an OpenURL, so
		// at least two are counted below.
		Game.Type("click " + Ships + "Pages/LIKE/Grid/FlyerShopSlotBig(Clone)1");
		Game.Type("click " + Ships + "NextButton");
		Game.Type("click " + Ships + "Pages/RATE/Grid/FlyerShopSlotBig(Clone)1");
		Assert.True(FlyerDatabase.GetItem(10).isOwned && FlyerDatabase.GetItem(11).isOwned);
		Assert.Contains(Ships + "Pages/RATE/Grid/FlyerShopSlotBig(Clone)1/Icon [texture fivestars]", Game.Screen);
		// The night button belongs to the night ship's page and is gone on RATE.
		Assert.DoesNotContain("NightModeButton", Game.Screen);
		lock (Engine.records) Assert.True(Engine.records.Count(r => r.Key == "OpenURL") >= 2);
	}

	[Fact]
	public void ComboShowsItsShipsAndUnlocksForCoinsOnceTheyAreOwnedWithTheFirstComboReward()
	{
		Game.Boot();
		// With only ship 8 owned, one required ship (comet, ship 1) shows dark, so Unlock is
		// disabled and a click takes no coins.
		Own(8);
		MoneyManager.AddCoins(500);
		int coins = MoneyManager.coins;
		OpenShipPage(1);
		Game.Type("click " + Ships + "Pages/25/Grid/FlyerShopSlot(Clone)2");
		Assert.Contains(Ships + "InfoButton/Label: Upgrade", Game.Screen);
		Game.Type("click " + Ships + "InfoButton");
		var screen = Game.Screen;
		Assert.Contains(Info + "Name: Paper Plane", screen);
		Assert.Contains(Info + "ComboPanel/Combo/Required/Ship1/Bundle/Texture [texture ssmrg2]", screen);
		Assert.Contains(Info + "ComboPanel/Combo/Required/Ship2/Bundle/Texture [texture comet, dark]", screen);
		Assert.Contains(Info + "UnlockButton (button, disabled)", screen);
		Game.Type("click " + Info + "UnlockButton");
		Assert.Equal(coins, MoneyManager.coins);

		// Now ship 1 is owned too; Back and Info again rebuild the info page so it reads the new
		// owned list.
		Own(8, 1);
		Game.Type("click " + Info + "BackButton");
		Game.Type("click " + Ships + "InfoButton");
		Assert.Contains(Info + "UnlockButton/Label: 500G", Game.Screen);
		Game.Type("click " + Info + "UnlockButton");
		Assert.True(FlyerDatabase.GetItem(8).combo.isUnlocked);
		// Unlock costs 500 and the first-combo reward pays 150; with coins = 1000 the balance ends
		// at 650.
		Assert.Equal(coins - 500 + 150, MoneyManager.coins);
		Assert.Contains("Received 150G for unlocking first combo", Game.Screen);
		// An unlocked combo shows under its combo name, and comet is no longer dark.
		Assert.Contains(Info + "Name: Mega Paper Plane", Game.Screen);
		Assert.Contains(Info + "ComboPanel/Combo/Required/Ship2/Bundle/Texture [texture comet]", Game.Screen);
	}

	[Fact]
	public void TheFirstComboRewardIsGivenOnce()
	{
		Game.Boot();
		Own(8, 1);
		MoneyManager.AddCoins(500);
		OpenShipPage(1);
		Game.Type("click " + Ships + "Pages/25/Grid/FlyerShopSlot(Clone)2");
		Game.Type("click " + Ships + "InfoButton");
		Game.Type("click " + Info + "UnlockButton");
		Assert.Contains("Received 150G for unlocking first combo", Game.Screen);
		// With the popup confirmed, a second CheckFirstComboReward must leave the balance as it
		// is: the 150 is paid once.
		Game.Type("click UI Root/MessageBox/Small/ConfirmButton");
		int coins = MoneyManager.coins;
		RewardManager.CheckFirstComboReward();
		Assert.Equal(coins, MoneyManager.coins);
	}

	[Fact]
	public void AComboShipsInfoAfterAShipWithNoComboShowsTheRequiredShips()
	{
		Game.Boot();
		Own(8);
		OpenShipPage(0);
		// Slot 1 on the 15 page opens an info page for a ship with no combo before the combo
		// ship's page is opened.
		Game.Type("click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)1");
		Game.Type("click " + Ships + "InfoButton");
		Game.Type("click " + Info + "BackButton");
		Game.Type("click " + Ships + "NextButton");
		Game.Type("click " + Ships + "Pages/25/Grid/FlyerShopSlot(Clone)2");
		Game.Type("click " + Ships + "InfoButton");
		var screen = Game.Screen;
		Assert.Contains(Info + "Name: Paper Plane", screen);
		Assert.Contains(Info + "ComboPanel/Combo/Required/Ship1/Bundle/Texture [texture ssmrg2]", screen);
		Assert.Contains(Info + "ComboPanel/Combo/Required/Ship2/Bundle/Texture [texture comet, dark]", screen);
		Game.Type("click " + Info + "BackButton");
	}

	[Fact]
	public void TheInfoPageShowsAnotherShipFedWhileItIsOpen()
	{
		Game.Boot();
		OpenShipPage(0);
		Game.Type("click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)1");
		Game.Type("click " + Ships + "InfoButton");
		Assert.Contains(Info + "Name: SSMRG-2", Game.Screen);
		((UIFlyerShop)UIShopsController.GetUIShopByType(ShopType.FlyerShop)).FeedTargetItemToInformationPage(FlyerDatabase.GetItem(8));
		// Lets frames run before the screen is read.
		Game.Run(0.1f);
		var screen = Game.Screen;
		Assert.Contains(Info + "Name: Paper Plane", screen);
		Assert.Contains(Info + "ComboPanel/Combo/Required/Ship1/Bundle/Texture [texture ssmrg2]", screen);
		Game.Type("click " + Info + "BackButton");
	}

	[Fact]
	public void WeaponShopSendsAPoorPlayerToTheCoinShopThenBuysAndEquipsWithTheSoulLevelShown()
	{
		Game.Boot(prepare: Game.PartyMode);
		// 45 kills show as LV4 with 45/60 in the soul level panel.
		GameSaveManager.SetInt("totalKills", 45, true, SyncBehaviour.NoSync);
		Game.Type("click UI Root/MainMenu/Buttons/4WeaponShopButton");
		Assert.Contains(Weapons + "SoulLevel/Level: LV4", Game.Screen);
		Assert.Contains(Weapons + "SoulLevel/Kills: 45/60", Game.Screen);
		Game.Type("click " + Weapons + "Grid/WeaponShopSlot(Clone)#2");
		Assert.Contains(Weapons + "BuyButton/Price: 300G", Game.Screen);
		Game.Type("click " + Weapons + "BuyButton");
		// Too few coins for the 300G weapon brings up a decision box whose confirm opens the coin
		// shop.
		Assert.Contains("UI Root/MessageBox/Decision/Description: You need 300 coins to buy the weapon!", Game.Screen);
		Game.Type("click UI Root/MessageBox/Decision/ConfirmButton");
		Assert.Contains("UI Root/Shops/CoinShop/Panel/Pack1/Coins: 500 coins", Game.Screen);
		Game.Type("click UI Root/Shops/CoinShop/Panel/BackButton");

		// Tops the balance up to exactly 300, whatever it was, so the purchase must leave 0 coins.
		MoneyManager.AddCoins(300 - MoneyManager.coins);
		Game.Type("click " + Weapons + "BuyButton");
		Assert.Equal(0, MoneyManager.coins);
		Assert.Equal(1, WeaponManager.currentWeaponItem.id);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentWeaponId"));
		Assert.Contains(Weapons + "BackButton (button)", Game.Screen);
		// Once bought and equipped, only Back remains; the weapon shop button then shows NEW.
		Assert.DoesNotContain(Weapons + "BuyButton", Game.Screen);
		Game.Type("click " + Weapons + "BackButton");
		Assert.Contains("UI Root/MainMenu/Buttons/4WeaponShopButton/New: NEW", Game.Screen);
	}

	[Fact]
	public void PurchasesFailUnpaidAndDeliverWithAdsRemovedWhenPaid()
	{
		Game.Boot();
		int coins = MoneyManager.coins;
		Game.Type("click UI Root/Top/CoinShopButton");
		// Pack1 with no payment must add no coins.
		Game.Type("click UI Root/Shops/CoinShop/Panel/Pack1");
		Game.Type("click UI Root/Shops/CoinShop/Panel/BackButton");
		OpenShipPage(0);
		Game.Type("click " + Ships + "Pages/15/Grid/FlyerShopSlot(Clone)2");
		Assert.Contains(Ships + "RedeemButton/Label: $0.99", Game.Screen);
		// The unpaid ticket purchase gives no ship, no coins and no ad removal, and leaves an
		// unpaid Billing record.
		Game.Type("click " + Ships + "RedeemButton");
		Assert.Equal(coins, MoneyManager.coins);
		Assert.False(FlyerDatabase.GetItem(1).isOwned);
		Assert.False(GameSaveManager.GetBool("removedAd"));
		lock (Engine.records) Assert.Contains(new KeyValuePair<string, string>("Billing", "purchaseConsumableProduct ticket_15 unpaid"), Engine.records);

		// While StandInPaid is true, purchases are paid; finally sets it back so later tests see
		// unpaid purchases again.
		IAP.StandInPaid = true;
		try
		{
			Game.Type("click " + Ships + "RedeemButton");
			Game.Type("click " + Ships + "BackButton");
			Game.Type("click UI Root/Top/CoinShopButton");
			Game.Type("click UI Root/Shops/CoinShop/Panel/Pack1");
		}
		finally { IAP.StandInPaid = false; }
		Assert.True(FlyerDatabase.GetItem(1).isOwned);
		// Pack1 adds 500 coins, and a paid purchase removes ads.
		Assert.Equal(coins + 500, MoneyManager.coins);
		Assert.Contains("UI Root/MessageBox/Small/Description: Received 500G", Game.Screen);
		Assert.True(GameSaveManager.GetBool("removedAd"));
	}
}
