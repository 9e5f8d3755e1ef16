// The LAN game (J28): this process hosts, a second start on this machine joins by discovery and by IP; rounds to the winner.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityStandardAssets.Network;
using Xunit;

public class LanTests
{
	const string Menu = "LobbyManager/Canvas/MainPanel/", Lobby = "LobbyManager/Canvas/LobbyPanel/", Ending = "Canvas/EndingPanel/RoundEnding/";

	[Fact]
	public void HostJoinByDiscoveryThenByIpPlayRoundsToTheWinnerAndLeave()
	{
		Game.Boot();
		Start client = null;
		try
		{
			Game.Type("click UI Root/GameMode/MultiButton");
			Assert.True(Game.WaitFor(Menu + "HostButton"));
			client = new Start();
			Assert.True(client.WaitFor("UI Root/GameMode/MultiButton"));
			client.Type("click UI Root/GameMode/MultiButton");
			Assert.True(client.WaitFor(Menu + "JoinButton"));

			// A first game, joined by discovery (the host's address comes from a datagram on port 11005): one round.
			Host();
			client.Type("click " + Menu + "JoinButton");
			using (var tv = new UdpClient())
			{
				var datagram = Encoding.ASCII.GetBytes("Broadcast");
				Assert.True(Until(() => { tv.Send(datagram, datagram.Length, "127.0.0.1", Broadcast.listenPort); return Game.Screen.Contains("[ Player ]"); }, 20f));
			}
			ReadyUp(client);
			Assert.True(Until(() => Game.Screen.Contains(Ending + "ReadyButton"), 30f));
			Assert.True(client.WaitFor(Ending + "ReadyButton"));
			Assert.Matches("myTotalWins: 1[\\s\\S]*myTotalWins: 0", client.Shown);
			Game.Type("click " + Ending + "BackButton");
			Assert.True(Game.WaitFor(Menu + "HostButton"));
			Assert.True(client.WaitFor("InfoPanel/Info: Disconnected from the host"));
			client.Type("click LobbyManager/Canvas/InfoPanel/Button");

			// A second game in the same launch, joined by IP: rounds until a plane has won three.
			Host();
			client.Type("set " + Menu + "IPInput 127.0.0.1");
			client.Type("click " + Menu + "JoinIPButton");
			ReadyUp(client);
			for (int round = 1; ; round++)
			{
				Assert.True(round <= 5 && Until(() => Game.Screen.Contains("FinalEnding/WinnerName: Player") || Game.Screen.Contains(Ending + "ReadyButton"), 30f));
				if (Game.Screen.Contains("FinalEnding")) break;
				Assert.True(client.WaitFor(Ending + "ReadyButton"));
				Game.Type("click " + Ending + "ReadyButton");
				client.Type("click " + Ending + "ReadyButton");
				Assert.True(Until(() => Game.Screen.Contains("Canvas/Timer: Timer:"), 20f));
			}
			Assert.True(Game.WaitFor(Ending + "BackButton"));
			Assert.Empty(Engine.exceptions);

			Game.Type("click " + Ending + "BackButton");
			Assert.True(Game.WaitFor(Menu + "HostButton"));
			Game.Type("click " + Menu + "BackButton");
			Assert.True(Until(() => Game.Screen.Contains("UI Root/MainMenu/Buttons/1PlayButton") && !Game.Screen.Contains("LobbyManager/"), 10f));
		}
		finally
		{
			client?.Dispose();
			Stop();
		}
	}

	static void Host()
	{
		Game.Type("click " + Menu + "HostButton");
		Assert.Contains("TopPanel/Status: Hosting", Game.Screen);
		Assert.Contains("LanLobbyPlayer(Clone): [ You ] Not Ready", Game.Screen);
	}

	/// <summary>Both starts show both lobby players and the rounds; both get ready and the round begins.</summary>
	static void ReadyUp(Start client)
	{
		Assert.True(client.WaitFor("LanLobbyPlayer(Clone): [ You ] Not Ready"));
		Assert.Contains("LanLobbyPlayer(Clone): [ Player ] Not Ready", client.Shown);
		Assert.Contains("TopPanel/Host: 127.0.0.1", client.Shown);
		Assert.Contains("LanLobbyPlayer(Clone): [ Player ] Not Ready", Game.Screen);
		Assert.Contains(Lobby + "Rounds: 3", Game.Screen);
		client.Type("click " + Lobby + "ReadyButton");
		Assert.True(Until(() => Game.Screen.Contains("[ Player ] Ready"), 20f));
		Game.Type("click " + Lobby + "ReadyButton");
		Assert.True(Game.WaitFor("Canvas/Timer: Timer:"));
	}

	[Fact]
	public void JoinWithoutAHostOnTheNetworkSaysNoHostFound()
	{
		Game.Boot();
		try
		{
			Game.Type("click UI Root/GameMode/MultiButton");
			Assert.True(Game.WaitFor(Menu + "JoinButton"));
			Game.Type("click " + Menu + "JoinButton");
			Game.Run(5f);
			Assert.Contains("InfoPanel/Info: No host found", Game.Screen);
			Assert.Empty(Engine.exceptions);
		}
		finally { Stop(); }
	}

	static void Stop()
	{
		if (LobbyManager.s_Singleton == null) return;
		LobbyManager.s_Singleton.StopHost();
		LobbyManager.s_Singleton.StopClient();
		UnityEngine.Object.DestroyImmediate(LobbyManager.s_Singleton.gameObject);
	}

	/// <summary>Runs this process's frames until the condition holds or the seconds of real time run out.</summary>
	static bool Until(Func<bool> condition, float seconds)
	{
		var clock = Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Game.Run(0.05f);
		}
		return true;
	}

	/// <summary>A second start of the game (its own data folder), fed typed lines; its screen is what its `show` printed.</summary>
	sealed class Start : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();
		public string Shown { get; private set; } = "";

		public Start()
		{
			var info = new ProcessStartInfo("dotnet", "play.dll") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			info.Environment["GAME_DATA"] = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			info.Environment["GAME_WEB_PORT"] = Game.WebPort.ToString();
			info.Environment["GAME_KEEP"] = "1";
			process = Process.Start(info);
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (s, e) => { };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		public void Type(string line) { process.StandardInput.WriteLine(line); }

		/// <summary>Types `show` until the start prints the text, while this process's frames run.</summary>
		public bool WaitFor(string text, float seconds = 30f)
		{
			int from = Ask();
			return Until(() =>
			{
				lock (output)
				{
					int end = output.ToString().IndexOf("> #", from);
					if (end < 0) return false;
					Shown = output.ToString(from, end - from);
				}
				if (Shown.Contains(text)) return true;
				from = Ask();
				return false;
			}, seconds);
		}

		int Ask()
		{
			int from;
			lock (output) from = output.Length;
			Type("show");
			Type("#");
			return from;
		}

		public void Dispose()
		{
			try { Type("quit"); } catch (IOException) { }
			if (!process.WaitForExit(5000)) process.Kill(true);
			process.Dispose();
		}
	}
}
