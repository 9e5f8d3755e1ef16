// Stand-in for Unity's master server: keeps the registered hosts per game type and answers host lists, over HTTP+JSON on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace StandInServers
{
	public static class MasterServerStandIn
	{
		public const int DefaultPort = 23466;
		/// <summary>A host that has not re-registered for this long has stopped.</summary>
		static readonly TimeSpan expiry = TimeSpan.FromSeconds(10);

		sealed class Host
		{
			public string guid { get; set; }
			public string gameType { get; set; }
			public string gameName { get; set; }
			public string comment { get; set; }
			public int connectedPlayers { get; set; }
			public int playerLimit { get; set; }
			public int port { get; set; }
			public string[] ip { get; set; }
			public DateTime seen;
		}

		static readonly Dictionary<string, Host> hosts = new Dictionary<string, Host>();
		static HttpListener listener;

		public static void Start(int port)
		{
			var l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + port + "/");
			l.Start();
			listener = l;
			new Thread(() => Serve(l)) { IsBackground = true }.Start();
		}

		public static void Stop()
		{
			listener?.Close();
			listener = null;
			lock (hosts) hosts.Clear();
		}

		static void Serve(HttpListener l)
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = l.GetContext(); }
				catch (Exception) { return; }
				var response = context.Response;
				try
				{
					try
					{
						var answer = Encoding.UTF8.GetBytes(Answer(context.Request));
						response.ContentType = "application/json";
						response.OutputStream.Write(answer, 0, answer.Length);
					}
					catch (Exception) { response.StatusCode = 400; }
					finally { response.Close(); }
				}
				catch (ObjectDisposedException) { return; } // stopped while answering
			}
		}

		/// <summary>POST /register (a host entry, keyed by guid: registering again updates it), POST /unregister {guid}, GET /hosts?gameType=...</summary>
		static string Answer(HttpListenerRequest request)
		{
			string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			lock (hosts)
			{
				var now = DateTime.UtcNow;
				foreach (var old in hosts.Values.Where(h => now - h.seen > expiry).ToList()) hosts.Remove(old.guid);
				switch (request.Url.AbsolutePath)
				{
					case "/register":
						var host = JsonSerializer.Deserialize<Host>(body);
						host.ip = new[] { request.RemoteEndPoint.Address.ToString() };
						host.seen = now;
						hosts[host.guid] = host;
						return "{}";
					case "/unregister":
						hosts.Remove(JsonSerializer.Deserialize<Host>(body).guid);
						return "{}";
					case "/hosts":
						string gameType = request.QueryString["gameType"];
						return JsonSerializer.Serialize(hosts.Values.Where(h => h.gameType == gameType).ToArray());
					default:
						throw new InvalidOperationException("unknown request " + request.Url.AbsolutePath);
				}
			}
		}
	}
}
