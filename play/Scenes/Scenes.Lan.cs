// The LAN scenes: "NetworkLobby" (the lobby manager with its panels, kept through the game) and "LanGame", the lobby manager's play scene
// (the round's manager, the hazard generator's spawner, the timer and the round and ending panels; the joystick on a TV host's game).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Network;
using static Build;

public static partial class Scenes
{
	static partial void LanScenes()
	{
		LanPrefabs();
		Engine.RegisterScene("NetworkLobby", NetworkLobby);
		Engine.RegisterScene("LanGame", LanGame);
	}

	static void NetworkLobby()
	{
		var manager = Go("LobbyManager").AddComponent<LobbyManager>();
		manager.lobbyScene = "NetworkLobby";
		manager.playScene = "LanGame";
		manager.lobbyPlayerPrefab = lanLobbyPlayerPrefab.GetComponent<UnityEngine.Networking.NetworkLobbyPlayer>();
		manager.gamePlayerPrefab = lanPlanePrefab;
		manager.minPlayers = 2;
		manager.gameObject.AddComponent<Broadcast>();
		var canvas = Go("Canvas", manager.gameObject);
		canvas.AddComponent<Canvas>();

		manager.topPanel = Go("TopPanel", canvas).AddComponent<LobbyTopPanel>();
		var top = manager.topPanel.gameObject;
		manager.statusInfo = UiText(top, "Status");
		manager.hostInfo = UiText(top, "Host");
		UiButton(top, "BackButton", manager.GoBackButton, "Back");

		var main = UiPanel(canvas, "MainPanel", true);
		main.gameObject.AddComponent<BroadcastListener>();
		var menu = main.gameObject.AddComponent<LobbyMainMenu>();
		menu.lobbyManager = manager;
		manager.mainMenuPanel = main;
		UiButton(main.gameObject, "HostButton", menu.OnClickHost, "Host");
		UiButton(main.gameObject, "JoinButton", menu.OnClickJoin, "Join a local game");
		menu.ipInput = Child<InputField>(main.gameObject, "IPInput");
		UiButton(main.gameObject, "JoinIPButton", menu.OnClickJoinIP, "Join by IP");
		UiButton(main.gameObject, "BackButton", menu.BackToSinglePlayer, "Back");

		var lobby = UiPanel(canvas, "LobbyPanel", false);
		var list = lobby.gameObject.AddComponent<LobbyPlayerList>();
		menu.lobbyPanel = manager.lobbyPanel = lobby;
		list.readyButton = UiButton(lobby.gameObject, "ReadyButton", null, "Ready");
		UiText(lobby.gameObject, "RoundsCaption", "Rounds");
		list.gameRoundsMinusButton = UiButton(lobby.gameObject, "RoundsMinusButton", null, "-");
		list.gameRoundsText = UiText(lobby.gameObject, "Rounds", list.gameRounds.ToString());
		list.gameRoundsPlusButton = UiButton(lobby.gameObject, "RoundsPlusButton", null, "+");

		var info = Go("InfoPanel", canvas, false).AddComponent<LobbyInfoPanel>();
		manager.infoPanel = info;
		info.infoText = UiText(info.gameObject, "Info");
		info.singleButton = UiButton(info.gameObject, "Button", null, "");
		info.buttonText = info.singleButton.GetComponentInChildren<Text>(true);
	}

	static void LanGame()
	{
		PlayArea();

		var game = Go("LangameManager");
		var spawner = game.AddComponent<OnlineEnemySpawner>();
		Set(spawner, "_enemyGenPrefab", lanLaserGenPrefab);
		Set(game.AddComponent<LangameManger>(), "_onlineEnemySpawner", spawner);

		var canvas = Go("Canvas");
		canvas.AddComponent<Canvas>();
		var timer = UiText(canvas, "Timer");
		timer.gameObject.AddComponent<LangameTimer>().timer = timer;
		Go("GeneralLabel", canvas).AddComponent<GeneralLabel>();
		EndingPanel(canvas, ending => ending.LobbyManagerGoBack);
		if (LobbyManager.isTVOSConnection) TVJoystick();
	}

	/// <summary>On a TV host's game the phone is a joystick: a ring at the middle whose pad, with the ship on it, follows the finger.</summary>
	static void TVJoystick()
	{
		var controller = Go("TVOSClientController").AddComponent<TVOSClientController>();
		var joystick = Go("Joystick", controller.gameObject);
		joystick.AddComponent<SpriteRenderer>();
		var pad = Go("Pad", joystick);
		Set(controller, "_joystickGO", joystick);
		Set(controller, "_myCenterPadTF", pad.transform);
		Set(controller, "_shipRenderer", Child<SpriteRenderer>(pad, "Ship"));
	}

	/// <summary>The camera, the hazard generator and the background of a networked round's scene.</summary>
	static void PlayArea()
	{
		var camera = Go("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		var generator = Go("ObjectsGenerator").AddComponent<ObjectsGenerator>();
		Set(generator, "_defaultBullets", bulletPrefab.transform);
		Set(generator, "_defaultLaser", laserPrefab.transform);
		var background = Go("Background");
		var defaultBackground = Go("DefaultBackground", background);
		// Its art, which a TV host's game widens.
		Go("BG", defaultBackground);
		Set(background.AddComponent<BackgroundChanger>(), "_defaultBackgroundGO", defaultBackground);
	}

	/// <summary>The round's ending page (score, the players' rows, ready and back) and the final winner's page.</summary>
	static UIEndingPanel EndingPanel(GameObject canvas, System.Func<UIEndingPanel, UnityAction> back)
	{
		var ending = UiPanel(canvas, "EndingPanel", true).gameObject.AddComponent<UIEndingPanel>();
		var round = Go("RoundEnding", ending.gameObject, false);
		ending.roundEndingPageGO = round;
		ending.roundWinnerScoreText = UiText(round, "Score");
		var rows = UiPanel(round, "PlayerList", true);
		rows.gameObject.AddComponent<VerticalLayoutGroup>();
		rows.gameObject.AddComponent<OnlinePlayerScoreList>();
		ending.playerListScoreTransform = rows;
		ending.playerScoreSlotPrefab = lanScoreSlotPrefab;
		ending.readyBtn = UiButton(round, "ReadyButton", null, "Ready");
		UiButton(round, "BackButton", back(ending), "Back");
		var final = Go("FinalEnding", ending.gameObject, false);
		ending.finalEndingPageGO = final;
		UiText(final, "Caption", "Winner");
		ending.finalWinnerNameText = UiText(final, "WinnerName");
		return ending;
	}
}
