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
			row.readyInfo = UiText(go, "Ready");
		});
		// The row's buttons are the lobby's, handed over when the row is the local player's.
		Unset(matchPlayerInfoPrefab.GetComponent<MatchPlayerInfo>(), "colorButton", "readyButton", "gameRoundsMinusButton", "gameRoundsPlusButton");
		serverInfoSlotPrefab = Engine.Prefab("Match/ServerInfoSlot", go =>
		{
			var slot = go.AddComponent<ServerInfoSlot>();
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(slot, "JoinHost"));
			slot.serverInfoText = UiText(go, "Name");
			slot.slotInfo = UiText(go, "Players");
			slot.pingText = UiText(go, "Ping");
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
		var maker = lobby.matchmakerSubPanel = UiPanel(holder, "MatchmakerPanel", true);
		match.roomName = Child<InputField>(maker.gameObject, "RoomName");
		UiButton(maker.gameObject, "CreateButton", match.OnClickCreateGame, "Create a room");
		UiButton(maker.gameObject, "FindButton", match.ShowHostList, "Find a room");
		UiButton(maker.gameObject, "BackButton", lobby.BackToSingle, "Back");
		var rooms = lobby.serverListPanel = UiPanel(holder, "ServerListPanel", false);
		match.serverList = Go("ServerList", rooms.gameObject).AddComponent<UIGrid>().transform;
		lobby.noHostHint = UiText(rooms.gameObject, "NoHostHint", "No room found").gameObject;
		UiButton(rooms.gameObject, "RefreshButton", match.OnClickRefreshHostList, "Refresh");

		var players = lobby.lobbyPanel = UiPanel(holder, "LobbyPanel", false);
		var list = players.gameObject.AddComponent<LobbyPlayerList>();
		// The rows the match adds and the list the ready check reads are one object.
		match.playerInfoList = list.playerListContentTransform = UiPanel(players.gameObject, "PlayerList", true);
		list.colorButton = UiButton(players.gameObject, "ColorButton", null, "Color");
		list.colorButton.gameObject.AddComponent<Image>();
		list.readyButton = UiButton(players.gameObject, "ReadyButton", null, "Ready");
		UiText(players.gameObject, "RoundsCaption", "Rounds");
		list.gameRoundsMinusButton = UiButton(players.gameObject, "RoundsMinusButton", null, "-");
		list.gameRoundsText = UiText(players.gameObject, "Rounds", list.gameRounds.ToString());
		list.gameRoundsPlusButton = UiButton(players.gameObject, "RoundsPlusButton", null, "+");
		lobby.backBtn = UiButton(holder, "BackButton", match.GoBackButton, "Back").gameObject.AddComponent<RectTransform>();

		var info = match.infoPanel = Go("InfoPanel", canvas, false).AddComponent<LobbyInfoPanel>();
		info.infoText = UiText(info.gameObject, "Info");
		info.singleButton = UiButton(info.gameObject, "Button", null, "");
		info.buttonText = info.singleButton.GetComponentInChildren<Text>(true);

		var timer = UiText(canvas, "Timer");
		match.msTimer = timer.gameObject.AddComponent<MSTimer>();
		match.msTimer.timer = timer;
		timer.gameObject.SetActive(false);
		Go("GeneralLabel", canvas).AddComponent<GeneralLabel>();

		match.myEndingPanel = EndingPanel(canvas, ending => match.GoBackButton);
	}
}
