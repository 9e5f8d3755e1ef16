// The LAN scenes: "NetworkLobby" (the lobby manager with its panels, kept through the game) and "LanGame", the lobby manager's play scene
// (the round's manager, the hazard generator's spawner, the timer and the round and ending panels).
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
		manager.statusInfo = LanText(top, "Status");
		manager.hostInfo = LanText(top, "Host");
		LanButton(top, "BackButton", manager.GoBackButton, "Back");

		var main = LanPanel(canvas, "MainPanel", true);
		main.gameObject.AddComponent<BroadcastListener>();
		var menu = main.gameObject.AddComponent<LobbyMainMenu>();
		menu.lobbyManager = manager;
		manager.mainMenuPanel = main;
		LanButton(main.gameObject, "HostButton", menu.OnClickHost, "Host");
		LanButton(main.gameObject, "JoinButton", menu.OnClickJoin, "Join a local game");
		menu.ipInput = Child<InputField>(main.gameObject, "IPInput");
		LanButton(main.gameObject, "JoinIPButton", menu.OnClickJoinIP, "Join by IP");
		LanButton(main.gameObject, "BackButton", menu.BackToSinglePlayer, "Back");

		var lobby = LanPanel(canvas, "LobbyPanel", false);
		var list = lobby.gameObject.AddComponent<LobbyPlayerList>();
		menu.lobbyPanel = manager.lobbyPanel = lobby;
		list.readyButton = LanButton(lobby.gameObject, "ReadyButton", null, "Ready");
		LanText(lobby.gameObject, "RoundsCaption", "Rounds");
		list.gameRoundsMinusButton = LanButton(lobby.gameObject, "RoundsMinusButton", null, "-");
		list.gameRoundsText = LanText(lobby.gameObject, "Rounds", list.gameRounds.ToString());
		list.gameRoundsPlusButton = LanButton(lobby.gameObject, "RoundsPlusButton", null, "+");

		var info = Go("InfoPanel", canvas, false).AddComponent<LobbyInfoPanel>();
		manager.infoPanel = info;
		info.infoText = LanText(info.gameObject, "Info");
		info.singleButton = LanButton(info.gameObject, "Button", null, "");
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
		var timer = LanText(canvas, "Timer");
		timer.gameObject.AddComponent<LangameTimer>().timer = timer;
		Go("GeneralLabel", canvas).AddComponent<GeneralLabel>();
		EndingPanel(canvas, ending => ending.LobbyManagerGoBack);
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
		Go("Background").AddComponent<BackgroundChanger>();
	}

	/// <summary>The round's ending page (score, the players' rows, ready and back) and the final winner's page.</summary>
	static UIEndingPanel EndingPanel(GameObject canvas, System.Func<UIEndingPanel, UnityAction> back)
	{
		var ending = LanPanel(canvas, "EndingPanel", true).gameObject.AddComponent<UIEndingPanel>();
		var round = Go("RoundEnding", ending.gameObject, false);
		ending.roundEndingPageGO = round;
		ending.roundWinnerScoreText = LanText(round, "Score");
		var rows = LanPanel(round, "PlayerList", true);
		rows.gameObject.AddComponent<VerticalLayoutGroup>();
		rows.gameObject.AddComponent<OnlinePlayerScoreList>();
		ending.playerListScoreTransform = rows;
		ending.playerScoreSlotPrefab = lanScoreSlotPrefab;
		ending.readyBtn = LanButton(round, "ReadyButton", null, "Ready");
		LanButton(round, "BackButton", back(ending), "Back");
		var final = Go("FinalEnding", ending.gameObject, false);
		ending.finalEndingPageGO = final;
		LanText(final, "Caption", "Winner");
		ending.finalWinnerNameText = LanText(final, "WinnerName");
		return ending;
	}

	static RectTransform LanPanel(GameObject parent, string name, bool active)
	{
		return Go(name, parent, active).AddComponent<RectTransform>();
	}

	static Text LanText(GameObject parent, string name, string text = "")
	{
		var label = Child<Text>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>A uGUI button whose click calls the action, with a caption.</summary>
	static Button LanButton(GameObject parent, string name, UnityAction click, string caption)
	{
		var button = Child<Button>(parent, name);
		if (click != null) button.onClick.AddListener(click);
		LanText(button.gameObject, "Text", caption);
		return button;
	}
}
