// Test helpers: boot the game through the start's own scene builders, on a fresh data folder, and type input as a player would.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	/// <summary>A free port per test run, so test runs side by side don't share a web server.</summary>
	public static readonly int WebPort = FreePort();

	public static int FreePort()
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>
	/// Loads the scene on an empty data folder with the saves loaded from it, the servers on loopback. The tests share
	/// one launch: what the game keeps across scene loads (the permanent managers) stays, as when a player returns to a
	/// scene; what it reads from the save once a launch is read again, as a new install has it. prepare runs on the new
	/// data folder before the scene loads (e.g. a saved setting).
	/// </summary>
	public static void Boot(string scene = "NewMain", Action prepare = null)
	{
		UnityEngine.Debug.enabled = Environment.GetEnvironmentVariable("GAME_TEST_LOG") == "1";
		Engine.printRecords = false;
		Engine.exceptions.Clear();
		Engine.quitRequested = false;
		lock (Engine.records) Engine.records.Clear();
		Commands.Run("release");
		Network.Disconnect();
		MSOnlinePlane.allPlanes.Clear();
		if (PathologicalGames.PoolManager.Pools.ContainsKey("Coin")) CoinsGenerator.DespawnAllCoins();
		Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		GameSaveManager.Load(true);
		GameSaveManager.Load(false);
		ForgetLaunchCaches();
		prepare?.Invoke();
		Host.StartServers(WebPort, StandInServers.MasterServerStandIn.DefaultPort);
		Scenes.Register();
		Engine.LoadScene(scene);
		Run(1f);
	}

	/// <summary>What the game reads from the save and PlayerPrefs once a launch and keeps: games played, tickets, new ships, the ship and world in use, ship groups, ads removed.</summary>
	static void ForgetLaunchCaches()
	{
		const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		typeof(GameManager).GetField("_totalPlayedAllTime", hidden).SetValue(null, -1);
		typeof(FlyerManager).GetField("_unequippedNewShips", hidden).SetValue(null, null);
		typeof(FlyerManager).GetField("_currentFlyerId", hidden).SetValue(null, -1);
		typeof(ExpansionManager).GetField("_curActiveWorldIndex", hidden).SetValue(null, -1);
		DatabaseManager.Init();
		foreach (var token in DatabaseManager.GetItems<TokenItem>()) typeof(TokenItem).GetField("_numOwned", hidden).SetValue(token, -1);
		FlyerManager.UpdateAllFlyerItemGroups();
		typeof(AdsManager).GetProperty("removedAd").SetValue(null, false);
	}

	/// <summary>Runs the frames of the given game seconds, a little slower than real time allows, so replies from the servers on loopback arrive as they would.</summary>
	public static void Run(float seconds)
	{
		RunUntil(() => false, seconds);
	}

	public static bool RunUntil(Func<bool> condition, float seconds)
	{
		float end = Time.unscaledTime + seconds;
		while (!condition())
		{
			if (Time.unscaledTime >= end - 1e-4f || Engine.quitRequested) return false;
			Engine.Step();
			Thread.Sleep(1);
		}
		return true;
	}

	/// <summary>Runs frames until the condition holds or the seconds of real time run out.</summary>
	public static bool Until(Func<bool> condition, float seconds)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Run(0.05f);
		}
		return true;
	}

	/// <summary>Runs the frames in real time, as the start does, until the condition holds or the seconds run out.</summary>
	public static bool Live(float seconds, Func<bool> until = null)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		double next = 0;
		while (clock.Elapsed.TotalSeconds < seconds)
		{
			if (until != null && until()) return true;
			Engine.Step();
			next += Engine.frameStep;
			double sleep = next - clock.Elapsed.TotalSeconds;
			if (sleep > 0) Thread.Sleep((int)(sleep * 1000));
		}
		return until != null && until();
	}

	/// <summary>Leaves the round: the local server, the held finger and the planes outlive a scene.</summary>
	public static void EndRound()
	{
		Commands.Run("release");
		Network.Disconnect();
		MSOnlinePlane.allPlanes.Clear();
		GameManager.SetGameOver();
	}

	/// <summary>Party mode, which five ships give (practice mode hides the weapon shop and plays alone).</summary>
	public static void PartyMode()
	{
		GameSaveManager.SetIntList("ownedShips", new System.Collections.Generic.List<int> { 2, 4, 5, 6 }, true, SyncBehaviour.NoSync);
		QuickOnlineGameManager.isPracticeMode = false;
	}

	/// <summary>Types one line into the start, then lets its wait (if any) and a few frames pass.</summary>
	public static void Type(string line)
	{
		Run(Commands.Run(line) + 0.1f);
	}

	public static string Screen { get { return Commands.Show(); } }

	/// <summary>Runs frames until the screen shows the text, or the seconds of real time run out (replies from loopback servers).</summary>
	public static bool WaitFor(string text, float seconds = 10f)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!Screen.Contains(text))
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Engine.Step();
			Thread.Sleep(2);
		}
		return true;
	}
}
