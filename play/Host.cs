// The host's settings and start-up: the data folder, the server stand-ins on loopback, the scenes and prefabs.
using System;
using System.IO;
using System.Net.Sockets;
using StandInServers;
using UnityEngine;

public static class Host
{
	public const int WebPort = 8480;

	/// <summary>GAME_FAST=1 runs frames as fast as they go instead of in real time; game time then passes only during `wait` and after the input ends.</summary>
	public static bool fast = Environment.GetEnvironmentVariable("GAME_FAST") == "1";
	/// <summary>GAME_KEEP=1 keeps the start running after its typed input ends (a host or a server).</summary>
	public static bool keepRunning = Environment.GetEnvironmentVariable("GAME_KEEP") == "1";

	/// <summary>Settings: GAME_DATA (the data folder) and GAME_WEB_PORT (the web server stand-in's port).</summary>
	public static void Setup()
	{
		var data = Environment.GetEnvironmentVariable("GAME_DATA");
		if (!string.IsNullOrEmpty(data)) Application.SetPersistentDataPath(Path.GetFullPath(data));
		int webPort = int.TryParse(Environment.GetEnvironmentVariable("GAME_WEB_PORT"), out var p) ? p : WebPort;
		StartServers(webPort, MasterServerStandIn.DefaultPort);
		Scenes.Register();
	}

	/// <summary>Points the game at the server stand-ins on 127.0.0.1, starting them here when none answers; GAME_MASTER_SERVER is the master server's address where the code names a fixed one.</summary>
	public static void StartServers(int webPort, int masterPort)
	{
		if (!Answers(webPort)) Serve(() => new WebServer().Start(webPort));
		if (!Answers(masterPort)) Serve(() => MasterServerStandIn.Start(masterPort));
		ServerSettings.DOMAIN = WebServer.Domain(webPort);
		Environment.SetEnvironmentVariable("GAME_MASTER_SERVER", "127.0.0.1");
	}

	/// <summary>Starts a server stand-in; when another start took the port a moment before, that one serves.</summary>
	static void Serve(Action start)
	{
		try { start(); }
		catch (System.Net.HttpListenerException e) { Debug.LogWarning("A server stand-in was started by another start: " + e.Message); }
	}

	static bool Answers(int port)
	{
		try
		{
			using (var client = new TcpClient())
				return client.ConnectAsync("127.0.0.1", port).Wait(300) && client.Connected;
		}
		catch (Exception) { return false; }
	}

	/// <summary>The main scene; a command line (the master server's address, the port, the room prefix) makes this start a server build, whose main scene goes on to the dedicated server's.</summary>
	public static string FirstScene(string[] args)
	{
		Scenes.serverBuild = args.Length > 0;
		return "NewMain";
	}
}
