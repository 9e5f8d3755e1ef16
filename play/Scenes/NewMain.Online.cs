// The online part of the main scene: the multiplayer menu, the room browser, the round's text lines, emotes, the killing-spree
// banner, the round results and the robot maker.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Each Button call below wires its click to the named method on the target through an NGUI
	/// EventDelegate, which finds the method by name, so every string must match a method on that
	/// component.
	/// </summary>
	static partial void Online(GameObject managers, GameObject root)
	{
		var menu = Go("MultiplayerMenu", root).AddComponent<UIMultiplayerMenu>();
		Button(menu.gameObject, "QuickOnlineButton", menu, "OnClickQuickOnlineGame", "Quick Online");
		Button(menu.gameObject, "OnlineButton", menu, "OnClickOnlineGame", "Online Rooms");
		Button(menu.gameObject, "LanButton", menu, "OnClickLanGame", "LAN");
		Button(menu.gameObject, "FlyerShopButton", menu, "ShowFlyerShop", "Ships");
		Button(menu.gameObject, "WeaponShopButton", menu, "ShowWeaponShop", "Weapons");
		// Button returns the button's GameObject, so the "Icon" sprite becomes a child of the info
		// button itself.
		var info = Button(menu.gameObject, "InfoButton", menu, "OnClickInfoBtn", "?");
		// Set writes the field or writable property through reflection, searching up the class
		// chain, and throws MissingMemberException when no class in that chain has the name.
		Set(menu, "helpInfoBtnIcon", Child<UISprite>(info, "Icon"));
		Button(menu.gameObject, "BackButton", menu, "OnClickBack", "Back");

		var rooms = Go("HostSelection", root).AddComponent<UIHostSelection>();
		// The grid lives on a child "Grid". The slot prefab is read from the shared
		// hostInfoSlotPrefab field at this moment, so a later change to that field does not reach
		// rooms.
		rooms.gridHolderGO = Child<UIGrid>(rooms.gameObject, "Grid").gameObject;
		rooms.hostInfoSlotPrefab = hostInfoSlotPrefab;
		Button(rooms.gameObject, "RefreshButton", rooms, "PollHostList", "Refresh");
		Button(rooms.gameObject, "QuickGameButton", rooms, "StartQuickGame", "Quick Game");
		Button(rooms.gameObject, "BackButton", rooms, "BackToMultiplayerMenu", "Back");

		// Each text line gets its component plus a "Label" child, which becomes its myLabel (see
		// TextLine).
		TextLine<UITopText>(root, "TopText");
		TextLine<UIMiddleText>(root, "MiddleText");
		TextLine<UIBottomText>(root, "BottomText");
		var general = Go("GeneralLabel", root).AddComponent<GeneralLabel>();
		general.label = Label(general.gameObject, "Label");
		var cancel = Go("ConnectingCancel", root).AddComponent<ConnectingCancel>();
		Button(cancel.gameObject, "CancelButton", cancel, "CancelConnection", "Cancel");

		// The array length fixes the number of emote buttons. With 6 there are Emotion0 to
		// Emotion5, wired to OnEmotion0Click to OnEmotion5Click, so the component needs one
		// handler per index.
		var emotions = Go("Emotions", root).AddComponent<UIEmotions>();
		emotions.emotionSprites = new Sprite[6];
		// The stored field holds the button's GameObject, not its UIButton.
		Set(emotions, "_emotionButtonGO", Button(emotions.gameObject, "EmotionButton", emotions, "OnEmotionButtonClick", "Emotes"));
		var panel = Go("Panel", emotions.gameObject);
		Set(emotions, "_emotionPanelGO", panel);
		for (int i = 0; i < emotions.emotionSprites.Length; i++)
		{
			// Sprite i and the button icon's spriteName share the name "emotion" + i, which ties
			// each button to its sprite.
			emotions.emotionSprites[i] = new Sprite { name = "emotion" + i };
			Child<UISprite>(Button(panel, "Emotion" + i, emotions, "OnEmotion" + i + "Click"), "Icon").spriteName = "emotion" + i;
		}

		var spree = Go("KillingSpree", root);
		spree.AddComponent<UILabel>();
		spree.AddComponent<UIKillingSpree>();
		// The empty path makes the curve target the UILabel on spree itself, animating its enabled
		// flag over the clip.
		Clip(spree, "KillingSpree", 2f, true).SetCurve("", typeof(UILabel), "m_Enabled", Step(0f, 1f, 2f, 0f));
		// The Animation read here must be the one Clip left on spree. With playAutomatically off,
		// the clip plays only when something starts it.
		spree.GetComponent<Animation>().playAutomatically = false;

		var ending = Go("MultiEnding", root).AddComponent<UIMultiEnding>();
		var winner = Go("Winner", ending.gameObject);
		Set(ending, "winnerSprite", Child<SpriteRenderer>(winner, "Ship"));
		Set(ending, "winnerComboIconHolderTF", Go("Combo", winner).transform);
		// All four rows are siblings named "Player". Every list below is built from this one
		// array, so index i in each list refers to the same row.
		var rows = new GameObject[4];
		for (int i = 0; i < rows.Length; i++) rows[i] = Go("Player", ending.gameObject);
		Set(ending, "playerPlaneSpriteList", Row(rows, row => Child<SpriteRenderer>(row, "Ship")));
		Set(ending, "playerComboIconHolderTFList", Row(rows, row => Go("Combo", row).transform));
		Set(ending, "playerTotalKillLabelList", Row(rows, row => Label(row, "Kills")));
		Set(ending, "playerWincountLabelList", Row(rows, row => Label(row, "Wins")));
		Set(ending, "playerScoreLabelList", Row(rows, row => Label(row, "Score")));
		// The coin count label sits one level deeper, under a "Coins" object in the row.
		Set(ending, "playerCoinsGainLabelList", Row(rows, row => Label(Go("Coins", row), "Count")));
		Button(ending.gameObject, "HomeButton", ending, "OnHomeClick", "Leave");

		// With no parent, RobotMaker becomes a top-level scene object outside root.
		Go("RobotMaker").AddComponent<RobotMaker>().robotPrefab = robotPrefab;
	}

	/// <summary>
	/// The constraint gives access to myLabel, so any UITextLabel subclass can be built the same
	/// way.
	/// </summary>
	static void TextLine<T>(GameObject root, string name) where T : UITextLabel
	{
		var line = Go(name, root).AddComponent<T>();
		line.myLabel = Label(line.gameObject, "Label");
	}

	/// <summary>
	/// Array.ConvertAll keeps length and order, so a four-row input gives a four-element result,
	/// and an empty input gives an empty one.
	/// </summary>
	static T[] Row<T>(GameObject[] rows, System.Func<GameObject, T> part)
	{
		return System.Array.ConvertAll(rows, row => part(row));
	}
}
