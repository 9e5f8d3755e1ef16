// The shops' prefabs: the ship shop's page and slots, the weapon shop's slot, the ships the shop previews; and the billing product ids.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>Every product the game sells: coin packs, tickets (as the ticket table names them), the starter pack and the worlds, by the code's own constants.</summary>
	static string[] ShopProductIds()
	{
		// The field is private and static, so it is read by reflection with a null target; if it
		// is renamed, GetField returns null and this line throws before any product list is built.
		var starterPack = (string)typeof(EventManager).GetField("PRODUCT_ID_NEWBIE_PACK", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var worldPrefix = (string)typeof(UIExpansions).GetField("PREFIX_PRODUCT_ID_EXPANSION", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// World members whose names start with "_" are skipped, and each remaining name is
		// lower-cased after the prefix, so a member Abc gives the prefix followed by "abc".
		var worlds = Enum.GetNames(typeof(World)).Where(w => !w.StartsWith("_")).Select(w => worldPrefix + w.ToLower());
		// Ranks 15 to 55 give the five ids "ticket_15" through "ticket_55".
		var tickets = new[] { 15, 25, 35, 45, 55 }.Select(rank => "ticket_" + rank);
		// The order is coin packs, the five tickets, the worlds, the starter pack, then
		// "extra_ship_1"; only each pack's id (Item1) is used here.
		return ShopCoinPacks.Select(p => p.Item1).Concat(tickets).Concat(worlds).Append(starterPack).Append("extra_ship_1").ToArray();
	}

	/// <summary>
	/// Each pack pairs its product id with the number of coins it is worth.
	/// </summary>
	static readonly (string, int)[] ShopCoinPacks = { ("coins_pack_1", 500), ("coins_pack_2", 1500), ("coins_pack_3", 5000) };

	/// <summary>
	/// Each name is a ship prefab under Prefabs/Ships that the shop previews.
	/// </summary>
	static readonly string[] ShopShipNames = { "SSMRG-2", "Comet", "Arrow", "Falcon", "Paper Plane", "Hornet", "Raven", "Titan", "Thumbs Up", "Five Stars", "Claw Cat", "Claw Dog", "Star Courier" };

	static partial void ShopPrefabs()
	{
		Engine.Prefab("Shop/FlyerShopPage", go =>
		{
			var page = go.AddComponent<UIFlyerShopPage>();
			// Five 1x1 textures are made, one per ticket color, named "ticket_" plus the color, in
			// the order red, purple, green, blue, rainbow.
			Set(page, "_ticketTextures", new[] { "red", "purple", "green", "blue", "rainbow" }.Select(c => (Texture)new Texture2D(1, 1) { name = "ticket_" + c }).ToArray());
			Set(page, "_titleLable", Label(go, "Title"));
			Set(page, "_subtitleLable", Label(go, "Subtitle"));
			var ticket = Go("Ticket", go);
			Set(page, "_tokenGO", ticket);
			Set(page, "_tokenTexture", Child<UITexture>(ticket, "Icon"));
			Set(page, "_numTokensLable", Label(ticket, "Count"));
			Set(page, "_tokenAnim", ticket.AddComponent<Animation>());
			var bonus = Go("CoinsBonus", go, false);
			Set(page, "_coinsBonusGO", bonus);
			Set(page, "_numCoinsBonusLabel", Label(bonus, "Coins"));
			var progress = Go("Progress", go);
			Set(page, "_collectProgressBarGO", progress);
			Set(page, "_collectProgressTF", progress.transform);
			Set(page, "_collectProgressLabel", Label(progress, "Percent"));
			var bar = Child<UISprite>(progress, "Bar");
			bar.spriteName = "progress_bar";
			Set(page, "_collectProgressSprite", bar);
			// The page holds the label's GameObject rather than the label itself.
			Set(page, "_collectCompletedGO", Label(go, "Completed", "All collected").gameObject);
			Set(page, "_slotGridGO", Child<UIGrid>(go, "Grid").gameObject);
		});
		// The normal and big slots use the same builder, so they differ only in path.
		Engine.Prefab("Shop/FlyerShopSlot", FlyerShopSlot);
		Engine.Prefab("Shop/FlyerShopSlotBig", FlyerShopSlot);
		Engine.Prefab("Shop/WeaponShopSlot", go =>
		{
			var slot = go.AddComponent<UIWeaponShopSlot>();
			go.AddComponent<UIButton>();
			Set(slot, "_iconSR", Child<SpriteRenderer>(go, "Icon"));
			Set(slot, "_selectGO", ShopSprite(go, "Select", "selected").gameObject);
			Set(slot, "_newGO", Label(go, "New", "NEW").gameObject);
		});
		// The ships the shop previews (the single game's part may register them first, with what play needs).
		foreach (var name in ShopShipNames)
			if (Resources.Load("Prefabs/Ships/" + name) == null)
				Engine.Prefab("Prefabs/Ships/" + name, go => Set(go.AddComponent<SpaceShip>(), "_nightmode", name == "Raven"));
	}

	/// <summary>
	/// Adds the slot, its button, the icon, the chest sprite, the selection frame and the "NEW"
	/// label.
	/// </summary>
	static void FlyerShopSlot(GameObject go)
	{
		var slot = go.AddComponent<UIFlyerShopSlot>();
		go.AddComponent<UIButton>();
		Set(slot, "_iconSprite", Child<UITexture>(go, "Icon"));
		Set(slot, "_chestSprite", ShopSprite(go, "Chest", "chest"));
		var select = Go("Select", go);
		// The frame sits under Select, so switching _selectGO on or off shows or hides it.
		ShopSprite(select, "Frame", "selected");
		Set(slot, "_selectGO", select);
		Set(slot, "_newIconGO", Label(go, "New", "NEW").gameObject);
	}

	/// <summary>
	/// Adds a named UISprite child, sets its sprite and returns it so callers can store it or take
	/// its GameObject.
	/// </summary>
	static UISprite ShopSprite(GameObject parent, string name, string spriteName)
	{
		var sprite = Child<UISprite>(parent, name);
		sprite.spriteName = spriteName;
		return sprite;
	}
}
