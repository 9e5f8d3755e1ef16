// The main scene ("NewMain"): its managers, the camera and the UI root with every menu screen.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Builds the main scene from empty objects: the camera, the manager objects, then the UI root,
	/// whose screens each part method fills.
	/// </summary>
	static void NewMain()
	{
		var camera = Go("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		var managers = Go("GameManager");
		managers.AddComponent<GameManager>();
		// GameModeManager gets an object of its own carrying DontDestroyOnLoad, apart from the
		// GameManager object that holds the other managers.
		Go("GameModeManager").AddComponent<GameModeManager>().gameObject.AddComponent<DontDestroyOnLoad>();
		managers.AddComponent<RewardManager>();
		managers.AddComponent<StatsManager>();
		managers.AddComponent<NetworkChecker>();
		managers.AddComponent<ShareManager>();
		Go("TutorialManager").AddComponent<TutorialManager>();

		// The UI root carries UIRoot and UIPanel, and its child camera carries UICamera.
		var root = Go("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<UIPanel>();
		Child<Camera>(root, "Camera").gameObject.AddComponent<UICamera>();
		// The order matters, because later parts look up objects that earlier ones made:
		// SingleGame finds MainMenu/Buttons, and TutorialsAndEvents finds NoticeBoard (from
		// Dialogs), the menu buttons and ClawMachine/ClawButton (from WorldsAndClaw).
		MainMenu(root);
		Dialogs(root);
		// SingleGame reads the prefab fields that GamePrefabs fills, so GamePrefabs must have run
		// before this.
		SingleGame(managers, root);
		Shops(root);
		WorldsAndClaw(root);
		TutorialsAndEvents(managers, root);
		SettingsAndLeaderboards(managers, root);
		AdsAndSharing(managers, root);
		Online(managers, root);
	}

	// Each part of the scene is built in its own file (NewMain.<Part>.cs).
	static partial void SingleGame(GameObject managers, GameObject root);
	/// <summary>
	/// In C#, a partial method with no implementing part is dropped together with every call to it,
	/// so NewMain still compiles if a part has no body.
	/// </summary>
	static partial void Shops(GameObject root);
	static partial void WorldsAndClaw(GameObject root);
	static partial void TutorialsAndEvents(GameObject managers, GameObject root);
	static partial void SettingsAndLeaderboards(GameObject managers, GameObject root);
	static partial void AdsAndSharing(GameObject managers, GameObject root);
	static partial void Online(GameObject managers, GameObject root);

	static void MainMenu(GameObject root)
	{
		var menu = Go("MainMenu", root).AddComponent<UIMainMenu>();
		var buttons = Go("Buttons", menu.gameObject);
		var menuButtons = buttons.AddComponent<UIMainMenuButtons>();
		// Button names start with a digit giving the button's place in the row. The buttons whose
		// GameObject is needed later are kept in locals.
		Button(buttons, "1PlayButton", menu, "OnStartGameClick", "Play");
		Button(buttons, "3ShipShopButton", menu, "OnFlyerShopClick", "Ships");
		var weapons = Button(buttons, "4WeaponShopButton", menu, "OnWeaponShopClick", "Weapons");
		var worlds = Button(buttons, "7ExpansionShopButton", menu, "OnExpansionShopClick", "Worlds");
		var claw = Button(buttons, "5ClawMachineButton", menu, "OnClawMachineClick", "Claw Machine");
		var settings = Button(buttons, "6SettingsButton", menu, "OnSettingsClick", "Settings");
		Button(buttons, "8MultiplayerButton", menu, "OnMultiplayerClick", "Multiplayer");
		Button(buttons, "9LeaderboardsButton", menu, "OnLeaderboardsClick", "Leaderboards");
		// The two debug buttons sit on the menu itself, outside the Buttons row, and call
		// UIMainMenuButtons instead of UIMainMenu.
		Button(menu.gameObject, "DebugResetFreeCoinsTime", menuButtons, "OnDebugClick", "Debug: free coins time");
		Button(menu.gameObject, "DebugResetFreeCoinsCount", menuButtons, "OnDebugClick2", "Debug: free coins count");
		Set(menuButtons, "_weaponShopGO", weapons);
		Set(menuButtons, "_expansionShopTF", worlds.transform);
		// The ship shop button was not kept in a local, so it is found by name. Each NEW badge is
		// a label child of its button and is stored as a GameObject.
		Set(menuButtons, "_shipShopNewGO", Label(buttons.transform.Find("3ShipShopButton").gameObject, "New", "NEW").gameObject);
		Set(menuButtons, "_weaponShopNewGO", Label(weapons, "New", "NEW").gameObject);
		Set(menuButtons, "_expansionShopNewGO", Label(worlds, "New", "NEW").gameObject);
		// _clawMachineGO receives the claw button's NEW badge, not the button itself.
		Set(menuButtons, "_clawMachineGO", Label(claw, "New", "NEW").gameObject);
		Set(menuButtons, "_settingsNewGO", Label(settings, "New", "NEW").gameObject);

		var top = Go("Top", root).AddComponent<UITop>();
		Set(top, "_coinsValueLabel", Label(top.gameObject, "Coins"));
		Button(top.gameObject, "CoinShopButton", top, "OnCoinShopClick", "+");
		var active = Go("ActiveEventButton", top.gameObject).AddComponent<UIActiveEventButton>();
		// This button is wired with an EventDelegate directly instead of through the Button
		// helper, and it gets no caption.
		active.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(active, "ClickActiveEventButton"));
		Set(top, "_activeEventButton", active);
		var events = Go("EventButtons", top.gameObject).AddComponent<UIEventButtons>();
		// UITop and UIEventButtons share this one active-event button instance.
		Set(events, "_activeEventButton", active);
		// Each entry pairs a button with its EventManager.EventType and with the UIEventButtons
		// method its click calls.
		Set(events, "_eventButtons", new[]
		{
			EventButton(events, "VideoAdButton", EventManager.EventType.VideoAd, "OnWatchVideoClick", "Watch a video"),
			EventButton(events, "StarterPackButton", EventManager.EventType.StarterPack, "OnNewbiePackClick", "Starter pack"),
			EventButton(events, "FreeCoinsButton", EventManager.EventType.FreeCoins, "OnFreeCoinsClick", "Free coins"),
		});
	}

	/// <summary>
	/// Builds a button through the Button helper, then adds an EventButton component to that same
	/// GameObject and sets its event type.
	/// </summary>
	static EventButton EventButton(UIEventButtons events, string name, EventManager.EventType type, string method, string caption)
	{
		var button = Button(events.gameObject, name, events, method, caption).AddComponent<EventButton>();
		button.eventType = type;
		return button;
	}

	static void Dialogs(GameObject root)
	{
		var confirm = Go("Confirm", root).AddComponent<UIConfirm>();
		Set(confirm, "_textLabel", Label(confirm.gameObject, "Text"));
		// The OK button gets no caption; its Label child is stored so its text can change, while
		// Cancel keeps the fixed caption "Cancel".
		var ok = Button(confirm.gameObject, "OKButton", confirm, "OnOKClick");
		Set(confirm, "_okLabel", Label(ok, "Label"));
		Set(confirm, "_okButtonTF", ok.transform);
		Set(confirm, "_cancelButtonTF", Button(confirm.gameObject, "CancelButton", confirm, "OnCancelClick", "Cancel").transform);

		// One UIMessageBox drives four layouts: General, Small, Decision and Reward. Each layout's
		// root transform is stored next to its labels.
		var box = Go("MessageBox", root).AddComponent<UIMessageBox>();
		var general = Go("General", box.gameObject);
		Set(box, "_generalMessageBoxTF", general.transform);
		Set(box, "_titleLabel", Label(general, "Title"));
		Set(box, "_descriptionlabel", Label(general, "Description"));
		Set(box, "_confirmLabel", Label(Button(general, "ConfirmButton", box, "OnGeneralMessageBoxConfirmClick"), "Label"));
		var cancel = Button(general, "CancelButton", box, "OnGeneralMessageBoxCancelClick");
		Set(box, "_cancelTF", cancel.transform);
		Set(box, "_cancelLabel", Label(cancel, "Label"));
		var small = Go("Small", box.gameObject);
		Set(box, "_smallMessageBoxTF", small.transform);
		Set(box, "_smallMessageDescLabel", Label(small, "Description"));
		Button(small, "ConfirmButton", box, "OnSmallMessageBoxConfirmClick", "OK");
		var decision = Go("Decision", box.gameObject);
		Set(box, "_decisionMessageBoxTF", decision.transform);
		Set(box, "_decisionMessageDescLabel", Label(decision, "Description"));
		Set(box, "_decisionConfirmLabel", Label(Button(decision, "ConfirmButton", box, "OnDecisionMessageBoxConfirmClick"), "Label"));
		Set(box, "_decisionCancelLabel", Label(Button(decision, "CancelButton", box, "OnDecisionMessageBoxCancelClick"), "Label"));
		var reward = Go("Reward", box.gameObject);
		// The reward layout gets an Animation with no clips added here.
		reward.AddComponent<Animation>();
		Set(box, "_rewardBoxTF", reward.transform);
		Set(box, "_rewardTitleLabel", Label(reward, "Title"));
		Set(box, "_rewardDescLabel", Label(reward, "Description"));
		Set(box, "_rewardConfirmButtonTF", Button(reward, "ConfirmButton", box, "OnRewardBoxConfirmClick", "OK").transform);
		Set(box, "_rewardEquipButtonGO", Button(reward, "EquipButton", box, "OnRewardBoxUseRewardClick", "Use it"));

		// TutorialsAndEvents later finds this board by the name NoticeBoard and adds its confirm
		// button.
		var notice = Go("NoticeBoard", root).AddComponent<UINoticeBoard>();
		Set(notice, "textLabel", Label(notice.gameObject, "Text"));

		var gamePlay = Go("GamePlay", root).AddComponent<UIGamePlay>();
		// The gameplay screen holds only the score label of the round.
		Set(gamePlay, "_gamePlayScoreLabel", Label(gamePlay.gameObject, "Score"));
	}
}
