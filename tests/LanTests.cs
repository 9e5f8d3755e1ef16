// The LAN game (J28): this process hosts, a second start on this machine joins by discovery and by IP; rounds to the winner.
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
			client = new Start();
			// A first game, joined by discovery (the host's address comes from a datagram on port 11005): one round.
			HostAndJoinByDiscovery(client, "Broadcast");
			ReadyUp(client);
			Assert.True(Game.Until(() => Game.Screen.Contains(Ending + "ReadyButton"), 30f));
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
				Assert.True(round <= 5 && Game.Until(() => Game.Screen.Contains("FinalEnding/WinnerName: Player") || Game.Screen.Contains(Ending + "ReadyButton"), 30f));
				if (Game.Screen.Contains("FinalEnding")) break;
				Assert.True(client.WaitFor(Ending + "ReadyButton"));
				Game.Type("click " + Ending + "ReadyButton");
				client.Type("click " + Ending + "ReadyButton");
				Assert.True(Game.Until(() => Game.Screen.Contains("Canvas/Timer: Timer:"), 20f));
			}
			Assert.True(Game.WaitFor(Ending + "BackButton"));
			Assert.Empty(Engine.exceptions);

			Game.Type("click " + Ending + "BackButton");
			Assert.True(Game.WaitFor(Menu + "HostButton"));
			Game.Type("click " + Menu + "BackButton");
			Assert.True(Game.Until(() => Game.Screen.Contains("UI Root/MainMenu/Buttons/1PlayButton") && !Game.Screen.Contains("LobbyManager/"), 10f));
		}
		finally
		{
			client?.Dispose();
			Stop();
		}
	}

	[Fact]
	public void OnATvHostsGameTheClientsPhoneIsAJoystickWithItsShip()
	{
		Game.Boot();
		Start client = null;
		try
		{
			client = new Start();
			HostAndJoinByDiscovery(client, "TVOS");
			Assert.True(client.WaitFor("LanLobbyPlayer(Clone): [ You ] Not Ready"));
			client.Type("click " + Lobby + "ReadyButton");
			Assert.True(Game.Until(() => Game.Screen.Contains("[ Player ] Ready"), 20f));
			Game.Type("click " + Lobby + "ReadyButton");
			const string Ship = "TVOSClientController/Joystick/Pad/Ship [sprite ";
			Assert.True(client.WaitFor(Ship + FlyerManager.currentFlyerItem.sprite.name + " at 360,640]"));
			// 240 px right of the ring's middle is 2.4 units: the pad stops at the ring, 1.8.
			client.Type("drag 600 640");
			Assert.True(client.WaitFor(Ship + FlyerManager.currentFlyerItem.sprite.name + " at 540,640]"));
			Assert.Empty(Engine.exceptions);
		}
		finally
		{
			client?.Dispose();
			Stop();
		}
	}

	/// <summary>
	/// Both starts open the LAN menu, this launch hosts, and the other joins on a host device's datagram to the discovery port
	/// (its text says what the host is), sent until the joining start shows in this lobby.
	/// </summary>
	static void HostAndJoinByDiscovery(Start client, string text)
	{
		Game.Type("click UI Root/GameMode/MultiButton");
		Assert.True(Game.WaitFor(Menu + "HostButton"));
		Assert.True(client.WaitFor("UI Root/GameMode/MultiButton"));
		client.Type("click UI Root/GameMode/MultiButton");
		Assert.True(client.WaitFor(Menu + "JoinButton"));
		Host();
		client.Type("click " + Menu + "JoinButton");
		using (var device = new UdpClient())
		{
			var datagram = Encoding.ASCII.GetBytes(text);
			Assert.True(Game.Until(() => { device.Send(datagram, datagram.Length, "127.0.0.1", Broadcast.listenPort); return Game.Screen.Contains("[ Player ]"); }, 20f));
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
		Assert.True(Game.Until(() => Game.Screen.Contains("[ Player ] Ready"), 20f));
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
			// In real time, as the listener thread has it.
			Game.Live(5f);
			Assert.Contains("InfoPanel/Info: No host found", Game.Screen);
			Assert.Empty(Engine.exceptions);

			// The socket closed at the timeout ends the receive, which may return with nothing from no one: no address then.
			var listener = new GameObject("Listener").AddComponent<BroadcastListener>();
			for (int i = 0; i < 5; i++)
			{
				var thread = new Thread(listener.StartListener);
				thread.Start();
				Thread.Sleep(200);
				listener.CloseListener();
				thread.Join();
				Assert.Null(listener.GetHostAddress());
			}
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
}
