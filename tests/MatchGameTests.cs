// Custom rooms (J26): this launch creates a room in the "MatchGame" scene, a second start finds and joins it, both ready up, rounds end
// and restart as the round manager says, and leaving returns to the main menu.
using UnityEngine;
using Xunit;

public class MatchGameTests
{
	const string Lobby = "Canvas/Lobby/", Ending = "Canvas/EndingPanel/RoundEnding/";

	[Fact]
	public void CreateListJoinReadyUpPlayTwoRoundsAndLeave()
	{
		using (var other = new Start(Game.PartyMode, live: true))
		{
			// This launch in practice mode, the other in party mode.
			Game.Boot();
			try
			{
				Game.Type("click UI Root/GameMode/MasterServerButton");
				Game.Type("set " + Lobby + "MatchmakerPanel/RoomName Sky");
				Game.Type("click " + Lobby + "MatchmakerPanel/CreateButton");
				Assert.True(Game.Live(3f, () => Game.Screen.Contains(Lobby + "LobbyPanel/PlayerList/MatchPlayerInfo(Clone)/Name: PlayerX")));
				// Alone in the room, ready is refused.
				Game.Type("click " + Lobby + "LobbyPanel/ReadyButton");
				Assert.Contains("Canvas/InfoPanel/Info: Need 1 more player", Game.Screen);
				Game.Type("click Canvas/InfoPanel/Button");

				other.Type("click UI Root/GameMode/MasterServerButton");
				other.Type("wait 1");
				other.Type("click " + Lobby + "MatchmakerPanel/FindButton");
				Assert.True(other.WaitFor("ServerInfoSlot(Clone)/Name: Sky"));
				Assert.Contains("ServerInfoSlot(Clone)/Players: 01/04", other.Shown);
				other.Type("click " + Lobby + "ServerListPanel/ServerList/ServerInfoSlot(Clone)");
				Assert.True(Game.Live(10f, () => Game.Screen.Contains("MatchPlayerInfo(Clone)#2/Name: PlayerX")));
				Assert.True(other.WaitFor("LobbyPanel/RoundsPlusButton (button, disabled)"));

				// Another color: the round's win goes to the last plane's team only.
				Game.Type("click " + Lobby + "LobbyPanel/ColorButton");
				Game.Type("click " + Lobby + "LobbyPanel/ReadyButton");
				other.Type("click " + Lobby + "LobbyPanel/ReadyButton");
				Assert.True(Game.Live(10f, () => Game.Screen.Contains("Canvas/Timer: Timer:")));
				// The hazards end the round when both planes have died.
				Assert.True(Game.Live(60f, () => Game.Screen.Contains(Ending + "Score:")));
				Assert.Matches("myTotalWins: 1[\\s\\S]*myTotalWins: 0|myTotalWins: 0[\\s\\S]*myTotalWins: 1", Game.Screen);
				Assert.True(other.WaitFor(Ending + "Score:"));

				Game.Type("click " + Ending + "ReadyButton");
				other.Type("click " + Ending + "ReadyButton");
				Assert.True(Game.Live(10f, () => Game.Screen.Contains("Canvas/Timer: Timer:") && !Game.Screen.Contains(Ending)));
				Assert.Empty(Engine.exceptions);

				// The host leaves on the second round's ending; the other's Ready then fails in the game's code, is logged, and its start goes on.
				Assert.True(Game.Live(60f, () => Game.Screen.Contains(Ending + "Score:")));
				Assert.True(other.WaitFor(Ending + "ReadyButton"));
				Game.Type("key Escape");
				Assert.True(Game.Live(5f, () => Game.Screen.Contains(Lobby + "MatchmakerPanel/CreateButton")));
				Assert.True(other.WaitFor("One of players disconnected"));
				other.Type("click " + Ending + "ReadyButton");
				Assert.True(other.WaitFor(Lobby + "MatchmakerPanel/FindButton"));
				Game.Type("click " + Lobby + "MatchmakerPanel/BackButton");
				Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton", Game.Screen);
			}
			finally { Network.Disconnect(); }
		}
	}
}
