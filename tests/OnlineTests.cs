// Online play between starts: quick online between this launch and a start run as a process, the room browser, the internet check.
using System;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	/// <summary>Leaves the round; the master server forgets the rooms of starts that were killed.</summary>
	static void Leave()
	{
		Game.EndRound();
		StandInServers.MasterServerStandIn.Stop();
	}

	static MSOnlinePlane Plane(bool mine) { return MSOnlinePlane.allPlanes.Find(p => p != null && p.isMine == mine); }

	/// <summary>Screen pixels of a world point (the fixed orthographic view, 100 pixels a unit).</summary>
	static string At(Vector3 world) { var p = Camera.main.WorldToScreenPoint(world); return (int)p.x + " " + (int)p.y; }

	/// <summary>A room as another start registers it with the master server stand-in.</summary>
	static void Register(string name, string comment, int players, int limit)
	{
		string body = System.Text.Json.JsonSerializer.Serialize(new { guid = name, gameType = "NoHumanityQuickMatch", gameName = name, comment, connectedPlayers = players, playerLimit = limit, port = 25001 });
		using (var http = new System.Net.Http.HttpClient())
			http.PostAsync("http://127.0.0.1:" + StandInServers.MasterServerStandIn.DefaultPort + "/register", new System.Net.Http.StringContent(body)).Result.EnsureSuccessStatusCode();
	}

	[Fact]
	public void TwoStartsMeetInAQuickOnlineRoundWithSeededHazardsKillsEmotesAndResults()
	{
		Leave();
		using (var other = new Start(Game.PartyMode, live: true))
		{
			Game.Boot(prepare: Game.PartyMode);
			try
			{
				Game.Live(2f);
				Game.Type("click UI Root/MainMenu/Buttons/1PlayButton");
				Assert.Contains("UI Root/MiddleText/Label: Game starts in", Game.Screen);
				// No room on the master server: this start hosts one.
				Assert.True(Game.Live(8f, () => Network.isServer));
				other.Type("wait 2.5");
				other.Type("click UI Root/MainMenu/Buttons/1PlayButton");
				Assert.True(Game.Live(12f, () => Network.connections.Length == 1));
				// A group round: the hosting player generates the seeded hazards too.
				Assert.True(Game.Live(8f, () => !QOGameManager.isSingleGame && StateManager.Compare(State.LanGame) && ObjectsGenerator.instance.enablelocalBulletGen));
				var mine = Plane(true);
				var theirs = Plane(false);
				// What this plane earned before the round's results: the last plane's death ends the round at any time from here.
				int earned = 0;
				Func<bool> ended = () => { bool end = Commands.Find("UI Root/MultiEnding") != null; if (!end) earned = mine.totalCoinEarned; return end; };
				other.Type("click UI Root/Emotions/EmotionButton");
				other.Type("click UI Root/Emotions/Panel/Emotion2");
				Assert.True(Game.Live(1f, () => theirs.msEmotion.emotionGO.activeSelf));
				Assert.Equal("emotion2", theirs.msEmotion.emotionSprite.sprite.name);
				Assert.Contains("/Emotion/Bubble [sprite emotion_bubble]", Game.Screen);

				// Armed by the spawner's weapon loot, dropped on this plane before the hazards begin, it flies into the other one.
				var spawner = QuickOnlineGameManager.instance.qoGameManager.myEnemySpawner.GetComponent<MSOnlineEnemySpawner>();
				Network.Instantiate((GameObject)Build.Get(spawner, "weaponLootPrefab"), mine.transform.position, Quaternion.identity, 0);
				Assert.True(Game.Live(1f, () => mine.isWeaponEquipped));
				// The finger moves the plane twice its own way (the default sensitivity): below the other plane, then up into it weapon first.
				Vector3 from = mine.transform.position, below = theirs.transform.position + Vector3.down * 2f;
				Game.Type("drag " + At(from));
				Game.Type("drag " + At(from + (below - from) / (1f + GameManager.sensitivity * 2f)));
				Assert.True(Game.Live(1f, () => Vector3.Distance(mine.transform.position, below) < 0.05f));
				Game.Type("drag " + At(from + (theirs.transform.position - from) / (1f + GameManager.sensitivity * 2f)));
				Assert.True(Game.Live(3f, () => ended() | theirs.myStats == MSOnlinePlane.PlaneStats.Died));
				Game.Type("release");
				Assert.Contains("UI Root/KillingSpree: First Blood", Game.Screen);
				Assert.Contains("GainCoinPopUp(Clone)/CoinInfo/Amount: x3", Game.Screen);
				Assert.True(other.WaitFor(" killed ", 5f));
				Assert.Matches(@"TopText/Label: \S+ killed ", other.Shown);

				Assert.True(Game.Live(2.5f, () => ended() | !theirs.msEmotion.emotionGO.activeSelf));

				// The round ends when the last plane dies: the longest survivor wins and gets the rank reward of a two-player round.
				Assert.True(Game.Live(20f, ended));
				Assert.Equal(earned + 2, mine.totalCoinEarned);
				Assert.Contains("UI Root/MultiEnding/Player/Wins: Wins: 1", Game.Screen);
				Assert.Contains("UI Root/MultiEnding/Player/Coins/Count: x " + mine.totalCoinEarned, Game.Screen);
				Assert.True(other.WaitFor("/Wins: Wins: 1", 5f));
				Assert.Empty(Engine.exceptions);
			}
			finally { Leave(); }
		}
	}

	[Fact]
	public void TheRoomBrowserListsOpenRoomsButNotClosedOnesAndJoinsTheOneTapped()
	{
		Leave();
		using (var host = new Start(Game.PartyMode, live: true))
		{
			Game.Boot(prepare: Game.PartyMode);
			try
			{
				host.Type("wait 2.5");
				host.Type("click UI Root/MainMenu/Buttons/1PlayButton");
				Assert.True(host.WaitFor("UI Root/SingleEnding/", 15f));
				Register("practice-Closed", "Close", 1, 4);
				Game.Type("click UI Root/MainMenu/Buttons/8MultiplayerButton");
				Game.Type("click UI Root/MultiplayerMenu/OnlineButton");
				Assert.True(Game.Live(6f, () => !Game.Screen.Contains("Connecting...")));
				const string Slot = "UI Root/HostSelection/Grid/HostInfoSlot(Clone)";
				Assert.Matches(System.Text.RegularExpressions.Regex.Escape(Slot) + @"/Name: Player\d+'s Room", Game.Screen);
				Assert.Contains(Slot + "/Players: 01/04", Game.Screen);
				Assert.DoesNotContain("Closed", Game.Screen);
				Assert.DoesNotContain(Slot + "#2", Game.Screen);

				Game.Type("click " + Slot);
				Assert.True(Game.Live(5f, () => Network.isClient && Plane(true) != null));
				Assert.DoesNotContain("UI Root/HostSelection/", Game.Screen);
				Assert.True(Game.Live(8f, () => !QOGameManager.isSingleGame && StateManager.Compare(State.LanGame)));
				Assert.Equal(2, MSOnlinePlane.allPlanes.Count);
			}
			finally { Leave(); }
		}
	}

	[Fact]
	public void QuickMatchAmongFullRoomsSaysSoInsteadOfHosting()
	{
		Leave();
		Game.Boot(prepare: Game.PartyMode);
		Register("full-Room", "0", 4, 4);
		Game.Run(2f);
		Game.Type("click UI Root/MainMenu/Buttons/1PlayButton");
		Assert.True(Game.Live(8f, () => Game.Screen.Contains("UI Root/MiddleText/Label: All rooms are currently full, please try again later.")));
		Assert.False(Network.isServer);
		Game.Run(2.5f);
		Assert.Contains("UI Root/MainMenu/Buttons/1PlayButton", Game.Screen);
	}

	[Fact]
	public void AFailedPingToTheWebServerShowsTheNoInternetMessage()
	{
		Leave();
		Game.Boot();
		ServerSettings.DOMAIN = "http://127.0.0.1:" + Game.FreePort() + "/api/";
		NetworkChecker.StaticReset();
		Engine.LoadScene("NewMain");
		Assert.True(Game.WaitFor("UI Root/MiddleText/Label: Connection to server failed, please check your internet connection."));
		Assert.False(NetworkChecker.isConnectedToInternet);
	}

	[Fact]
	public void AfterAFailedPingTheNextCheckPingsAgain()
	{
		Leave();
		Game.Boot();
		string domain = ServerSettings.DOMAIN;
		ServerSettings.DOMAIN = "http://127.0.0.1:" + Game.FreePort() + "/api/";
		NetworkChecker.StaticReset();
		Engine.LoadScene("NewMain");
		Assert.True(Game.WaitFor("UI Root/MiddleText/Label: Connection to server failed, please check your internet connection."));
		// Back online and back in the main menu at once: a failure grants no period without checks.
		ServerSettings.DOMAIN = domain;
		Engine.LoadScene("NewMain");
		Assert.True(Game.Until(() => NetworkChecker.isConnectedToInternet, 5f));
	}

	[Fact]
	public void TheRoundResultsShownAfterADelayAppearThen()
	{
		Leave();
		Game.Boot();
		Game.Run(1.5f);
		Game.Type("click UI Root/MainMenu/Buttons/1PlayButton");
		Assert.True(Game.RunUntil(() => QuickOnlineGameManager.instance.qoGameManager != null, 2f));
		try
		{
			Plane(true).GetComponent<Collider2D>().enabled = false;
			UIMultiEnding.ShowAfterTime(1f);
			Assert.DoesNotContain("UI Root/MultiEnding", Game.Screen);
			Game.Run(1.2f);
			Assert.Contains("UI Root/MultiEnding/Player/Wins: Wins: 0", Game.Screen);
		}
		finally { Leave(); }
	}

	[Fact]
	public void RoundResultsWithNoPlaneLeftShowNoRowsInsteadOfFailing()
	{
		Leave();
		Game.Boot();
		var manager = new GameObject("QOGameManager");
		manager.AddComponent<NetworkView>();
		manager.AddComponent<QOGameManager>().gameRoundPlayerCount = 2;
		// The results of a round of two whose planes have all left: the panel shows no winner, no rows and no reward.
		UIMultiEnding.Show();
		Assert.Contains("UI Root/MultiEnding", Game.Screen);
		Assert.DoesNotContain("/Wins: ", Game.Screen);
		UnityEngine.Object.Destroy(manager);
	}
}
