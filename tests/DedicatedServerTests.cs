// The dedicated server: a start run with the master server's address, a port and a room prefix on its command line hosts the rounds of
// client starts that meet in its room through quick online.
using System.Net.Http;
using UnityEngine;
using Xunit;

public class DedicatedServerTests
{
	static string Rooms()
	{
		using (var http = new HttpClient())
			return http.GetStringAsync("http://127.0.0.1:" + StandInServers.MasterServerStandIn.DefaultPort + "/hosts?gameType=NoHumanityQuickMatch").Result;
	}

	static bool Ending { get { return Commands.Find("UI Root/MultiEnding") != null; } }

	[Fact]
	public void TwoClientsMeetInTheDedicatedServersRoomAndPlayRoundAfterRound()
	{
		Network.Disconnect();
		StandInServers.MasterServerStandIn.Stop();
		using (var other = new Start(Game.PartyMode, live: true))
		{
			Game.Boot(prepare: Game.PartyMode);
			using (var server = new Start(live: true, args: "127.0.0.1 25001 Room-"))
			{
				try
				{
					// The room is named after the port; the server is no player of its room for four.
					Assert.True(Game.Live(15f, () => Rooms().Contains("\"gameName\":\"Room-1\"")));
					Assert.Contains("\"comment\":\"0\",\"connectedPlayers\":0,\"playerLimit\":4", Rooms());
					Game.Live(2f);
					Game.Type("click UI Root/MainMenu/Buttons/1PlayButton");
					// The first client starts the first round, alone with robots.
					Assert.True(Game.Live(15f, () => Game.Screen.Contains("UI Root/TopText/Label: [000000]Other players will join shortly.")));
					Assert.True(Network.isClient);
					other.Type("click UI Root/MainMenu/Buttons/1PlayButton");

					// A round ends when every plane has died; the next one starts after the countdown, with both clients.
					Assert.True(Game.Live(40f, () => !Ending && DSGameManager.instance.gameRoundPlayerCount == 2));
					Assert.True(Game.Live(40f, () => Ending));
					Assert.True(Game.Live(3f, () => Game.Screen.Contains("UI Root/BottomText/Label: [FFFFFF]Game restarts in ")));
					// The best score wins the round.
					Assert.Contains("/Wins: Wins: 1", Game.Screen);
					Assert.Contains("/Wins: Wins: 0", Game.Screen);
					Assert.True(other.WaitFor("/Wins: Wins: 1", 5f));
					Assert.True(Game.Live(6f, () => !Ending && StateManager.Compare(State.LanGame)));
					Assert.Equal(2, DSGameManager.instance.gameRoundPlayerCount);
					Assert.Empty(Engine.exceptions);
				}
				finally { Game.EndRound(); }
			}
		}
	}

	[Fact]
	public void AClientsRestartKeysRestartNoRound()
	{
		Network.Disconnect();
		StandInServers.MasterServerStandIn.Stop();
		Game.Boot(prepare: Game.PartyMode);
		using (var server = new Start(live: true, args: "127.0.0.1 25001 Room-"))
		{
			try
			{
				Assert.True(Game.Live(15f, () => Rooms().Contains("\"gameName\":\"Room-1\"")));
				Game.Live(2f);
				Game.Type("click UI Root/MainMenu/Buttons/1PlayButton");
				Assert.True(Game.Live(15f, () => Game.Screen.Contains("UI Root/TopText/Label: [000000]Other players will join shortly.")));
				Assert.Equal(3, RobotMaker.instance.allRobots.Count);
				// Only the server restarts rounds: on a client the keys bring no new round, robots or spawner.
				Game.Type("key S");
				Game.Type("key R");
				Game.Live(1f);
				Assert.Equal(3, RobotMaker.instance.allRobots.Count);
				Assert.Null(DSGameManager.instance.myEnemySpawner);
				Assert.Empty(Engine.exceptions);
			}
			finally { Game.EndRound(); }
		}
	}
}
