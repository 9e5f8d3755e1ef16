// The custom rooms' scene "MatchGame": the master server match with its lobby (create a room, the room list, the players' rows with
// color, ready and rounds), the play area, the round's timer and the round and final ending panels; its assets: the lobby row, the
// room list's slot and the round's manager.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Network;
using static Build;

public static partial class Scenes
{
	static GameObject matchPlayerInfoPrefab, serverInfoSlotPrefab, msGameManagerPrefab;

	static partial void MatchScenes()
	{
		matchPlayerInfoPrefab = Engine.Prefab("Match/MatchPlayerInfo", go =>
		{
			go.AddComponent<NetworkView>();
			go.AddComponent<Image>();
			var row = go.AddComponent<MatchPlayerInfo>();
			row.nameInput = Child<InputField>(go, "Name");
			row.readyInfo = LanText(go, "Ready");
		});
		// The row's buttons are the lobby's, handed over when the row is the local player's.
		Unset(matchPlayerInfoPrefab.GetComponent<MatchPlayerInfo>(), "colorButton", "readyButton", "gameRoundsMinusButton", "gameRoundsPlusButton");
		serverInfoSlotPrefab = Engine.Prefab("Match/ServerInfoSlot", go =>
		{
			var slot = go.AddComponent<ServerInfoSlot>();
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(slot, "JoinHost"));
			slot.serverInfoText = LanText(go, "Name");
			slot.slotInfo = LanText(go, "Players");
			slot.pingText = LanText(go, "Ping");
		});
		Unset(serverInfoSlotPrefab.GetComponent<ServerInfoSlot>(), "joinButton");
		msGameManagerPrefab = Engine.Prefab("Match/MSGameManager", go =>
		{
			go.AddComponent<NetworkView>();
			go.AddComponent<MSGameManager>().enemySpawnerPrefab = onlineSpawnerPrefab;
		});
		Engine.RegisterScene("MatchGame", MatchGame);
	}

	static void MatchGame()
	{
		PlayArea();
		// A death in practice mode takes the screenshot of the plane.
		var screenshot = Go("ScreenshotCamera");
		screenshot.AddComponent<Camera>().targetTexture = new RenderTexture(Screen.width, Screen.width, 24);
		screenshot.AddComponent<ScreenshotCamera>();
		var coins = Go("CoinsGenerator").AddComponent<CoinsGenerator>();
		coins.coinTF = coinPrefab.transform;
		coins.nightcoinTF = nightCoinPrefab.transform;

		var match = Go("MasterServerMatch").AddComponent<MasterServerMatch>();
		match.lobbyPlayerInfoPrefab = matchPlayerInfoPrefab;
		match.playerPrefab = planePrefab;
		match.serverInfoSlotPrefab = serverInfoSlotPrefab;
		match.msGameManagerPrefab = msGameManagerPrefab;
		var canvas = Go("Canvas");
		canvas.AddComponent<Canvas>();

		var holder = Go("Lobby", canvas);
		var lobby = match.uiMatchLobby = holder.AddComponent<UIMatchLobby>();
		lobby.panelHolder = holder;
		var maker = lobby.matchmakerSubPanel = LanPanel(holder, "MatchmakerPanel", true);
		match.roomName = Child<InputField>(maker.gameObject, "RoomName");
		LanButton(maker.gameObject, "CreateButton", match.OnClickCreateGame, "Create a room");
		LanButton(maker.gameObject, "FindButton", match.ShowHostList, "Find a room");
		LanButton(maker.gameObject, "BackButton", lobby.BackToSingle, "Back");
		var rooms = lobby.serverListPanel = LanPanel(holder, "ServerListPanel", false);
		match.serverList = Go("ServerList", rooms.gameObject).AddComponent<UIGrid>().transform;
		lobby.noHostHint = LanText(rooms.gameObject, "NoHostHint", "No room found").gameObject;
		LanButton(rooms.gameObject, "RefreshButton", match.OnClickRefreshHostList, "Refresh");

		var players = lobby.lobbyPanel = LanPanel(holder, "LobbyPanel", false);
		var list = players.gameObject.AddComponent<LobbyPlayerList>();
		// The rows the match adds and the list the ready check reads are one object.
		match.playerInfoList = list.playerListContentTransform = LanPanel(players.gameObject, "PlayerList", true);
		list.colorButton = LanButton(players.gameObject, "ColorButton", null, "Color");
		list.colorButton.gameObject.AddComponent<Image>();
		list.readyButton = LanButton(players.gameObject, "ReadyButton", null, "Ready");
		LanText(players.gameObject, "RoundsCaption", "Rounds");
		list.gameRoundsMinusButton = LanButton(players.gameObject, "RoundsMinusButton", null, "-");
		list.gameRoundsText = LanText(players.gameObject, "Rounds", list.gameRounds.ToString());
		list.gameRoundsPlusButton = LanButton(players.gameObject, "RoundsPlusButton", null, "+");
		lobby.backBtn = LanButton(holder, "BackButton", match.GoBackButton, "Back").gameObject.AddComponent<RectTransform>();

		var info = match.infoPanel = Go("InfoPanel", canvas, false).AddComponent<LobbyInfoPanel>();
		info.infoText = LanText(info.gameObject, "Info");
		info.singleButton = LanButton(info.gameObject, "Button", null, "");
		info.buttonText = info.singleButton.GetComponentInChildren<Text>(true);

		var timer = LanText(canvas, "Timer");
		match.msTimer = timer.gameObject.AddComponent<MSTimer>();
		match.msTimer.timer = timer;
		timer.gameObject.SetActive(false);
		Go("GeneralLabel", canvas).AddComponent<GeneralLabel>();

		match.myEndingPanel = EndingPanel(canvas, ending => match.GoBackButton);
	}
}
