// The main scene's shops: the controller with the ship shop (pages, info page with its combo), the weapon shop and the coin shop; the night overlay.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// The shops array is ordered flyer, weapon, coin. Each builder creates its shop under the
	/// controller's object before the array is filled.
	/// </summary>
	static partial void Shops(GameObject root)
	{
		var controller = Child<UIShopsController>(root, "Shops");
		controller.shops = new UIShop[] { FlyerShop(controller), WeaponShop(controller), CoinShop(controller) };

		// NightMode is a top-level object with a SpriteRenderer, outside root.
		var night = Go("NightMode");
		night.AddComponent<SpriteRenderer>();
		night.AddComponent<NightMode>();
		// ShopBackdrop runs after the shops are built and adds only what no active object already
		// provides.
		ShopBackdrop();
	}

	static UIShop FlyerShop(UIShopsController controller)
	{
		// The public shopPanelGO is the inactive "Panel". The private _shopPanelGO below is its
		// "Main" child, and the info page goes beside Main.
		var shop = Child<UIFlyerShop>(controller.gameObject, "FlyerShop");
		shop.shopType = ShopType.FlyerShop;
		shop.shopPanelGO = Go("Panel", shop.gameObject, false);
		var main = Go("Main", shop.shopPanelGO);
		Set(shop, "_shopPanelGO", main);
		Set(shop, "pageGridHodlerGO", Go("Pages", main));
		// Resources.Load returns null when no asset exists at a path, and Set then stores that
		// null without complaint.
		Set(shop, "pagePrefab", Resources.Load("Shop/FlyerShopPage"));
		Set(shop, "slotPrefab", Resources.Load("Shop/FlyerShopSlot"));
		Set(shop, "slotPrefabBig", Resources.Load("Shop/FlyerShopSlotBig"));
		Button(main, "PrevButton", shop, "OnPrevPageButtonClick", "<");
		Button(main, "NextButton", shop, "OnNextPageButtonClick", ">");
		// The redeem button gets no caption, so the "Redeem" label added below is its only "Label"
		// child.
		var redeem = Button(main, "RedeemButton", shop, "OnRedeemButtonClick");
		redeem.AddComponent<Collider>();
		Set(shop, "_redeemButtonGO", redeem);
		Set(shop, "_redeemButtonLabel", Label(redeem, "Label", "Redeem"));
		Set(shop, "_redeemButtonAnim", redeem.AddComponent<Animation>());
		Set(shop, "_quickPlayButtonGO", Button(main, "PlayButton", shop, "OnQuickStartBtnClick", "Play"));
		var info = Button(main, "InfoButton", shop, "OnInfomationBtnClick");
		info.AddComponent<Collider>();
		Set(shop, "_infomationButtonGO", info);
		Set(shop, "_infomationButtonLabel", Label(info, "Label", "Info"));
		Button(main, "BackButton", shop, "OnCancelBtnClick", "Back");
		// The night-mode toggle starts inactive.
		var nightToggle = Button(main, "NightModeButton", shop, "OnNightModeToggelBtnClick", "Night mode", false);
		var moon = Label(nightToggle, "State", "Night");
		// The "Night" label starts white but fully transparent. The tween runs from opaque white
		// to that transparent color over 0.3 s and stays disabled until played.
		moon.color = new Color(1f, 1f, 1f, 0f);
		var tween = moon.gameObject.AddComponent<TweenColor>();
		tween.from = Color.white;
		tween.to = moon.color;
		tween.duration = 0.3f;
		tween.enabled = false;
		Set(shop, "_nightModeTogglerGO", nightToggle);
		Set(shop, "_nightModeTogglerTweener", tween);
		// The spec description starts inactive, and the stored label is its "Text" child.
		var spec = Go("SpecDescription", main, false);
		Set(shop, "_specDescriptionGO", spec);
		Set(shop, "_specDescriptionLabel", Label(spec, "Text"));
		Set(shop, "_infoPageGO", FlyerInfoPage(shop));
		return shop;
	}

	static GameObject FlyerInfoPage(UIFlyerShop shop)
	{
		// The info page is a sibling of Main under the inactive Panel and starts inactive itself.
		var info = Go("InfoPage", shop.shopPanelGO, false);
		var page = info.AddComponent<UIFlyerShopInfoPage>();
		info.AddComponent<Animation>();
		Set(page, "itemNameLabel", Label(info, "Name"));
		Set(page, "descriptLabel", Label(info, "Description"));
		Set(page, "shipIcon", Child<UITexture>(info, "ShipIcon"));
		var unlock = Button(info, "UnlockButton", page, "OnRedeemButtonClick");
		unlock.AddComponent<Collider>();
		Set(page, "_redeemButtonGO", unlock);
		Set(page, "_redeemButtonLabel", Label(unlock, "Label"));
		Set(page, "_redeemButtonAnim", unlock.AddComponent<Animation>());
		// Both play buttons on the info page call the shop's OnQuickStartBtnClick, not the page's.
		Set(page, "_playButtonOutComboPanelGO", Button(info, "PlayButton", shop, "OnQuickStartBtnClick", "Play"));
		Button(info, "BackButton", page, "OnCancelBtnClick", "Back");
		var comboPanel = Go("ComboPanel", info);
		Set(page, "_comboPanelGO", comboPanel);
		Set(page, "_playButtonInComboPanelGO", Button(comboPanel, "PlayButton", shop, "OnQuickStartBtnClick", "Play"));
		var combo = Child<UICombo>(comboPanel, "Combo");
		Set(page, "uiCombo1", combo);
		Label(combo.gameObject, "Title", "Combo: own these ships");
		var required = Go("Required", combo.gameObject);
		Set(page, "_gridHelper", required.AddComponent<GridHelper>());
		// Six required-ship slots are made, Ship1 to Ship6, each inactive. Each holds a Bundle
		// with a "Texture" and a "ComboIconHolder", and array index 0 is Ship1.
		var icons = new GameObject[6];
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i] = Go("Ship" + (i + 1), required, false);
			var bundle = Go("Bundle", icons[i]);
			Child<UITexture>(bundle, "Texture");
			Go("ComboIconHolder", bundle);
		}
		Set(combo, "reqireIconGO", icons);
		Set(combo, "comboIconHolder", Go("ComboIcon", combo.gameObject).transform);
		return info;
	}

	static UIShop WeaponShop(UIShopsController controller)
	{
		var shop = Child<UIWeaponShop>(controller.gameObject, "WeaponShop");
		shop.shopType = ShopType.WeaponShop;
		// The chained assignment makes panel and shop.shopPanelGO the same inactive object.
		var panel = shop.shopPanelGO = Go("Panel", shop.gameObject, false);
		var grid = Child<UIGrid>(panel, "Grid");
		grid.gameObject.AddComponent<UICenterOnChild>();
		Set(shop, "_gridHoldGO", grid.gameObject);
		Set(shop, "_weaponSlotPrefab", Resources.Load("Shop/WeaponShopSlot"));
		Set(shop, "_itemNameLabel", Label(panel, "ItemName"));
		// Back closes through the controller's HideCurrentShop rather than a method on the shop.
		Set(shop, "_backBtnGO", Button(panel, "BackButton", controller, "HideCurrentShop", "Back"));
		// The buy button and the not-for-sale hint both start inactive.
		var buy = Button(panel, "BuyButton", shop, "OnBuyWeaponClicked", "Buy", false);
		Set(shop, "_buyBtnGO", buy);
		Set(shop, "_buyBtnPriceLabel", Label(buy, "Price"));
		Set(shop, "_notForSaleHintGO", Label(panel, "NotForSaleHint", "Own every other weapon to unlock this one", false).gameObject);
		var soul = Go("SoulLevel", panel);
		Set(shop, "levelLabel", Label(soul, "Level"));
		Set(shop, "soulExpLabel", Label(soul, "Kills"));
		Set(shop, "soulExpBar", ShopSprite(soul, "Bar", "soul_bar"));
		return shop;
	}

	static UIShop CoinShop(UIShopsController controller)
	{
		var shop = Child<UICoinShop>(controller.gameObject, "CoinShop");
		shop.shopType = ShopType.CoinShop;
		var panel = shop.shopPanelGO = Go("Panel", shop.gameObject, false);
		// ShopCoinPacks entries are (productId, coinsValue) pairs. Entry i becomes "Pack" + (i +
		// 1), so entry 0 is Pack1, and a value of 500 shows "500 coins".
		for (int i = 0; i < ShopCoinPacks.Length; i++)
		{
			var slot = Child<UICoinShopSlot>(panel, "Pack" + (i + 1));
			// The UIButton added here has no click delegate. Its price label starts empty.
			slot.gameObject.AddComponent<UIButton>();
			(slot.productId, slot.coinsValue) = ShopCoinPacks[i];
			Label(slot.gameObject, "Coins", slot.coinsValue + " coins");
			Set(slot, "_priceLabel", Label(slot.gameObject, "Price"));
		}
		Button(panel, "BackButton", controller, "HideCurrentShop", "Back");
		return shop;
	}

	/// <summary>
	/// What a ship's preview in the shop uses from the single game's part of the scene (the background it swaps, the
	/// hazard generator its demo toggles), added only while that part builds none; the generator stays idle here.
	/// </summary>
	static void ShopBackdrop()
	{
		if (Object.FindObjectOfType<BackgroundChanger>() == null) Go("Background").AddComponent<BackgroundChanger>();
		if (Object.FindObjectOfType<ObjectsGenerator>() == null) Go("ObjectsGenerator").AddComponent<ObjectsGenerator>().enabled = false;
	}
}
