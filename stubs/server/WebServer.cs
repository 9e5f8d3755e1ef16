// Stand-in for the game's web server (ServerSettings.DOMAIN): answers the game's calls on 127.0.0.1 in the shapes its code parses.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace StandInServers
{
	public class WebServer
	{
		const int MasterServerPort = 23466;
		const string ImageFolder = "house_ads/";
		HttpListener listener;

		public static string Domain(int port)
		{
			return "http://127.0.0.1:" + port + "/api/";
		}

		public void Start(int port)
		{
			listener = new HttpListener();
			listener.Prefixes.Add(Domain(port));
			listener.Start();
			Task.Run(Serve);
		}

		public void Stop()
		{
			listener.Close();
		}

		async Task Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Answer(context));
			}
		}

		static void Answer(HttpListenerContext context)
		{
			var response = context.Response;
			try
			{
				object reply = Reply(context.Request.Url.AbsolutePath.Substring("/api/".Length), context.Request.QueryString);
				byte[] body = reply as byte[] ?? (reply is string text ? Encoding.UTF8.GetBytes(text) : null);
				if (reply is Hashtable) body = Encoding.UTF8.GetBytes(MiniJSON.jsonEncode(reply));
				if (body == null) response.StatusCode = 404;
				else
				{
					response.ContentType = reply is byte[] ? "image/png" : reply is string ? "text/plain" : "application/json";
					response.OutputStream.Write(body, 0, body.Length);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("WebServer: " + e);
				response.StatusCode = 500;
			}
			response.Close();
		}

		/// <summary>A string or PNG bytes as they are, a Hashtable as JSON; null for an unknown path.</summary>
		static object Reply(string path, NameValueCollection query)
		{
			switch (path)
			{
				case "check_hack":
					return "1";
				case "version/1":
					return new Hashtable { { "status", "success" }, { "android", TrackedBundleVersion.CurrentAndroidBundleVersionCode } };
				case "servers/1":
					return new Hashtable { { "status", "success" }, { "ip", "127.0.0.1" }, { "port", MasterServerPort } };
				case "ping":
					return Indexed(new ArrayList());
				case "getadratios":
					return Indexed(new ArrayList { Ratio("admob", 90), Ratio("chartboost", 9), Ratio("unityads", 1) });
				case "gethouseads":
					return Indexed(HouseAds());
				case "posthouseadclicked":
					Engine.Record("WebServer", "house ad " + query["house_ads_id"] + " clicked, ok_clicked=" + query["ok_clicked"]);
					return Indexed(new ArrayList());
				case "redeem":
					Engine.Record("WebServer", "redeem code '" + query["code"] + "' refused");
					return new Hashtable { { "result", 0 }, { "message", "Invalid code" } };
			}
			if (path.StartsWith(ImageFolder))
			{
				string image = path.Substring(ImageFolder.Length);
				foreach (Hashtable ad in HouseAds())
					if (image == (string)ad["image_portrait"] || image == (string)ad["image_landscape"]) return Texture2D.BlankPng(1, 1);
			}
			return null;
		}

		/// <summary>The server's reply shape for lists: "status" and the items under "0", "1", ...</summary>
		static Hashtable Indexed(ArrayList items)
		{
			var reply = new Hashtable { { "status", "success" } };
			for (int i = 0; i < items.Count; i++) reply[i.ToString()] = items[i];
			return reply;
		}

		static Hashtable Ratio(string name, int ratio)
		{
			return new Hashtable { { "name", name }, { "ratio", ratio } };
		}

		static ArrayList HouseAds()
		{
			return (ArrayList)MiniJSON.jsonDecode(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server", "house_ads.json")));
		}
	}
}
