// Stand-in for Unity's legacy MasterServer client and HostData: registers this host with the master server stand-in and fetches host lists, over HTTP on loopback.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
	public sealed class HostData
	{
		public string gameName;
		public string comment;
		public int connectedPlayers;
		public int playerLimit;
		public string[] ip;
		/// <summary>
		/// Internal in this stub, whereas Unity's HostData exposes port as a public field beside
		/// ip.
		/// </summary>
		internal int port;
	}

	/// <summary>
	/// Unity's enum also has registration failure values; here only these two exist, and a failed
	/// register raises no event.
	/// </summary>
	public enum MasterServerEvent { RegistrationSucceeded, HostListReceived }

	public static class MasterServer
	{
		const int RefreshMilliseconds = 3000;
		static readonly string guid = Guid.NewGuid().ToString("N");
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
		/// <summary>Requests go out one at a time, in the order they were made.</summary>
		static readonly BlockingCollection<Action> requests = new BlockingCollection<Action>();
		static readonly Timer refresher;
		static HostData[] hosts = new HostData[0];
		static string[] registration;
		static volatile string registered;
		static bool failing;

		public static string ipAddress { get; set; } = "127.0.0.1";
		public static int port { get; set; } = 23466;
		/// <summary>The host is not a player: it is left out of connectedPlayers and playerLimit.</summary>
		public static bool dedicatedServer { get; set; }

		static MasterServer()
		{
			new Thread(() => { foreach (var request in requests.GetConsumingEnumerable()) request(); }) { IsBackground = true }.Start();
			refresher = new Timer(_ => requests.Add(() =>
			{
				var body = registered;
				if (body != null) Call("register", body);
			}), null, RefreshMilliseconds, RefreshMilliseconds);
		}

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			if (!Network.isServer)
			{
				Debug.LogError("It's not possible to register a host until it is running.");
				return;
			}
			registration = new[] { gameTypeName, gameName, comment };
			Refresh(true);
		}

		public static void UnregisterHost()
		{
			registration = null;
			registered = null;
			string body = JsonSerializer.Serialize(new { guid });
			requests.Add(() => Call("unregister", body));
		}

		public static void RequestHostList(string gameTypeName)
		{
			requests.Add(() =>
			{
				string json = Call("hosts?gameType=" + Uri.EscapeDataString(gameTypeName), null);
				if (json == null) return;
				HostData[] list;
				using (var doc = JsonDocument.Parse(json))
					list = doc.RootElement.EnumerateArray().Select(e => new HostData
					{
						gameName = e.GetProperty("gameName").GetString(),
						comment = e.GetProperty("comment").GetString(),
						connectedPlayers = e.GetProperty("connectedPlayers").GetInt32(),
						playerLimit = e.GetProperty("playerLimit").GetInt32(),
						ip = e.GetProperty("ip").EnumerateArray().Select(a => a.GetString()).ToArray(),
						port = e.GetProperty("port").GetInt32(),
					}).ToArray();
				Network.OnFrame(() =>
				{
					hosts = list;
					Network.SendToScripts("OnMasterServerEvent", MasterServerEvent.HostListReceived);
				});
			});
		}

		public static HostData[] PollHostList() { return hosts; }
		public static void ClearHostList() { hosts = new HostData[0]; }

		/// <summary>Sends this host's entry again with the current player count (players joined or left, the limit changed).</summary>
		internal static void Refresh(bool announce)
		{
			if (registration == null) return;
			int self = dedicatedServer ? 0 : 1;
			string body = registered = JsonSerializer.Serialize(new
			{
				guid,
				gameType = registration[0],
				gameName = registration[1],
				comment = registration[2],
				connectedPlayers = Network.connections.Length + self,
				playerLimit = Math.Max(0, Network.maxConnections + self),
				port = Network.listenPort,
			});
			requests.Add(() =>
			{
				if (Call("register", body) != null && announce)
					Network.OnFrame(() => Network.SendToScripts("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
			});
		}

		/// <summary>The server stopped: its entry goes.</summary>
		internal static void Forget()
		{
			if (registration != null) UnregisterHost();
		}

		/// <summary>One request to the master server stand-in; its answer, or null when it failed (logged once until one succeeds).</summary>
		static string Call(string path, string body)
		{
			try
			{
				string address = ipAddress;
				// Unlike Unity's client, which contacts a master server at any address set in
				// ipAddress, this stub refuses any address that is not loopback, so every request
				// then gives null.
				if (!Network.IsLoopback(address)) throw new IOException("only loopback is reachable: " + address);
				var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, "http://" + address + ":" + port + "/" + path);
				if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
				using (var response = http.Send(request))
				{
					response.EnsureSuccessStatusCode();
					failing = false;
					using (var reader = new StreamReader(response.Content.ReadAsStream())) return reader.ReadToEnd();
				}
			}
			catch (Exception e)
			{
				if (!failing) Debug.LogWarning("MasterServer: " + path + " failed: " + e.Message);
				failing = true;
				return null;
			}
		}
	}
}
