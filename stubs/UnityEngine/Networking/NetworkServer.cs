// Stand-in for UNet's NetworkServer, NetworkClient and NetworkConnection: TCP between processes, handled on the frame thread.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.Networking.NetworkSystem;

namespace UnityEngine.Networking
{
	/// <summary>A link between the server and one client: a socket, or none for a host's own client.</summary>
	public class NetworkConnection
	{
		readonly TcpClient tcp;
		readonly NetworkStream stream;
		internal bool isReady;

		internal NetworkConnection(TcpClient tcp)
		{
			this.tcp = tcp;
			if (tcp != null) stream = tcp.GetStream();
		}

		internal void Send(byte[] frame)
		{
			if (tcp == null) return;
			try { lock (stream) stream.Write(frame, 0, frame.Length); }
			catch (Exception) { } // the reading thread reports the broken link
		}

		/// <summary>Reads frames on a thread and hands each body (kind and payload) to the frame thread; null when the link ends.</summary>
		internal void StartReading(Action<NetworkConnection, byte[]> received)
		{
			var thread = new Thread(() =>
			{
				try
				{
					var head = new byte[4];
					while (true)
					{
						stream.ReadExactly(head);
						var body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
						stream.ReadExactly(body);
						Transport.Post(() => received(this, body));
					}
				}
				catch (Exception) { Transport.Post(() => received(this, null)); }
			});
			thread.IsBackground = true;
			thread.Start();
		}

		internal void Close() { tcp?.Close(); }
	}

	/// <summary>Runs what the socket threads queued at the start of each frame, then sends the changed SyncVars.</summary>
	internal static class Transport
	{
		static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();

		static bool hooked;

		internal static void Hook()
		{
			if (hooked) return;
			hooked = true;
			Engine.frameStarted += Pump;
			Engine.sceneLoaded += scene =>
			{
				NetworkServer.SceneLoaded();
				NetworkClient.SceneLoaded();
			};
		}

		internal static void Post(Action action) { inbox.Enqueue(action); }

		static void Pump()
		{
			Action action;
			while (inbox.TryDequeue(out action)) Engine.Guard(action);
			// Changed SyncVars go out every frame here, unlike UNet, which sends a behaviour's
			// changes at most once per its send interval (0.1 s by default).
			NetworkServer.SendChanges();
		}

		internal static BinaryReader Reader(byte[] body) { return new BinaryReader(new MemoryStream(body, 1, body.Length - 1)); }

		/// <summary>Numbers the scene's network objects in creation order, as the other process numbers the same scene.</summary>
		internal static void NumberSceneObjects()
		{
			int n = 0;
			foreach (var go in Engine.LiveObjects())
			{
				var id = go.GetComponent<NetworkIdentity>();
				if (id != null && id.netId == 0 && !go.transform.root.gameObject.dontDestroyOnLoad) id.sceneId = ++n;
			}
		}

		internal static void Drop(NetworkIdentity id)
		{
			if (id.sceneId == 0) Object.Destroy(id.gameObject);
			else id.Reset();
		}
	}

	public static class NetworkServer
	{
		public static bool active { get; private set; }
		internal static bool localClientActive;
		internal static NetworkConnection localConnection;
		static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
		static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
		static uint nextNetId = 1;
		static TcpListener listener;
		static NetworkManager manager;
		static bool changingScene;

		/// <summary>Starts a host: the server listens on loopback and the host's own client is connected at once.</summary>
		internal static void StartHost(NetworkManager m, int port)
		{
			Transport.Hook();
			manager = m;
			// The listener binds to loopback only, so only clients on the same machine can
			// connect, unlike UNet, which listens on every address unless it is set to bind one.
			var l = listener = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			var thread = new Thread(() =>
			{
				try
				{
					while (true)
					{
						var conn = new NetworkConnection(l.AcceptTcpClient());
						Transport.Post(() => Connected(conn, l));
						conn.StartReading(Received);
					}
				}
				catch (Exception) { }
			});
			thread.IsBackground = true;
			thread.Start();
			active = true;
			localClientActive = true;
			localConnection = new NetworkConnection(null);
			SpawnSceneObjects();
		}

		internal static void Shutdown()
		{
			if (!active) return;
			active = localClientActive = false;
			listener.Stop();
			foreach (var c in connections) c.Close();
			connections.Clear();
			foreach (var id in spawned.Values) if (id != null) Transport.Drop(id);
			spawned.Clear();
		}

		static void Connected(NetworkConnection conn, TcpListener from)
		{
			if (!active || from != listener)
			{
				conn.Close();
				return;
			}
			connections.Add(conn);
			var w = Wire.Begin(MsgType.Scene);
			w.Write(Engine.currentScene);
			w.Write(false);
			conn.Send(Wire.Frame(w));
		}

		static void Received(NetworkConnection conn, byte[] body)
		{
			if (!connections.Contains(conn)) return;
			if (body == null)
			{
				connections.Remove(conn);
				foreach (var id in spawned.Values.ToList()) if (id != null && id.owner == conn) Destroy(id);
				return;
			}
			var r = Transport.Reader(body);
			if ((MsgType)body[0] == MsgType.Ready) Ready(conn);
			else if ((MsgType)body[0] == MsgType.Command)
			{
				NetworkIdentity id;
				if (!spawned.TryGetValue(r.ReadUInt32(), out id) || id == null || id.owner != conn) return;
				var b = id.behaviours[r.ReadByte()];
				string name = r.ReadString();
				Messages.CallArgs(b, name, Wire.ReadArgs(r));
			}
		}

		/// <summary>A client has the server's scene: it gets every spawned object, then the manager may give it a player.</summary>
		internal static void Ready(NetworkConnection conn)
		{
			conn.isReady = true;
			if (conn != localConnection)
			{
				SendChanges();
				foreach (var id in spawned.Values.OrderBy(i => i.netId).ToList()) if (id != null) conn.Send(SpawnFrame(id, conn));
			}
			manager.OnServerReady(conn);
		}

		internal static void SendToReady(byte[] frame)
		{
			foreach (var c in connections) if (c.isReady) c.Send(frame);
		}

		static byte[] SpawnFrame(NetworkIdentity id, NetworkConnection to)
		{
			var w = Wire.Begin(MsgType.Spawn);
			w.Write(id.netId);
			w.Write(id.sceneId);
			w.Write(id.assetName);
			w.Write(id.owner == to);
			Wire.WriteValue(w, id.transform.position);
			id.WriteState(w);
			return Wire.Frame(w);
		}

		/// <summary>Gives an object a net id and creates it on every ready client; prefab is null for a scene object.</summary>
		internal static void Spawn(GameObject go, GameObject prefab, NetworkConnection owner)
		{
			SendChanges();
			var id = go.GetComponent<NetworkIdentity>();
			id.netId = nextNetId++;
			id.assetName = prefab == null ? "" : prefab.name;
			id.owner = owner;
			id.isServer = true;
			spawned[id.netId] = id;
			foreach (var b in id.behaviours) b.OnStartServer();
			id.MarkSent();
			foreach (var c in connections) if (c.isReady) c.Send(SpawnFrame(id, c));
			if (!localClientActive) return;
			id.isLocalPlayer = owner == localConnection;
			foreach (var b in id.behaviours) b.OnStartClient();
		}

		/// <summary>Creates an object instantiated from a registered prefab on every ready client.</summary>
		public static void Spawn(GameObject obj) { Spawn(obj, obj.prefab, null); }

		public static void Destroy(GameObject obj) { Destroy(obj.GetComponent<NetworkIdentity>()); }

		static void Destroy(NetworkIdentity id)
		{
			spawned.Remove(id.netId);
			var w = Wire.Begin(MsgType.Destroy);
			w.Write(id.netId);
			SendToReady(Wire.Frame(w));
			Object.Destroy(id.gameObject);
		}

		static void SpawnSceneObjects()
		{
			Transport.NumberSceneObjects();
			foreach (var go in Engine.LiveObjects())
			{
				var id = go.GetComponent<NetworkIdentity>();
				if (id != null && id.sceneId != 0 && id.netId == 0) Spawn(go, null, null);
			}
		}

		/// <summary>Server and clients load the scene; each client is ready again once it has loaded it.</summary>
		internal static void ChangeScene(string scene)
		{
			var w = Wire.Begin(MsgType.Scene);
			w.Write(scene);
			w.Write(true);
			var frame = Wire.Frame(w);
			foreach (var c in connections)
			{
				c.isReady = false;
				c.Send(frame);
			}
			localConnection.isReady = false;
			changingScene = true;
			Engine.LoadScene(scene);
		}

		internal static void SceneLoaded()
		{
			if (!active || !changingScene) return;
			changingScene = false;
			foreach (var key in spawned.Where(p => p.Value == null).Select(p => p.Key).ToList()) spawned.Remove(key);
			SpawnSceneObjects();
			manager.OnClientSceneChanged(localConnection);
			Ready(localConnection);
		}

		/// <summary>Sends each spawned object's changed SyncVars to the ready clients.</summary>
		internal static void SendChanges()
		{
			if (!active) return;
			foreach (var id in spawned.Values.ToList())
			{
				if (id == null) continue;
				var w = Wire.Begin(MsgType.SyncVars);
				w.Write(id.netId);
				if (id.WriteChanges(w, localClientActive)) SendToReady(Wire.Frame(w));
			}
		}
	}

	/// <summary>A client in its own process: the link to the server and the copies of the server's objects.</summary>
	internal static class NetworkClient
	{
		static NetworkConnection connection;
		static bool active, awaitingScene;
		static NetworkManager manager;
		static readonly Dictionary<uint, NetworkIdentity> objects = new Dictionary<uint, NetworkIdentity>();

		internal static void Connect(NetworkManager m, string address, int port)
		{
			Transport.Hook();
			Stop();
			manager = m;
			active = true;
			var thread = new Thread(() =>
			{
				var tcp = new TcpClient();
				try { tcp.Connect(address, port); }
				catch (Exception)
				{
					tcp.Dispose();
					Transport.Post(() => Lost(null));
					return;
				}
				var conn = new NetworkConnection(tcp);
				Transport.Post(() => Connected(conn));
				conn.StartReading(Received);
			});
			thread.IsBackground = true;
			thread.Start();
		}

		static void Connected(NetworkConnection conn)
		{
			if (!active || connection != null)
			{
				conn.Close();
				return;
			}
			connection = conn;
			manager.OnClientConnect(conn);
		}

		static void Lost(NetworkConnection conn)
		{
			if (!active || conn != connection) return;
			Stop();
			manager.OnClientDisconnect(conn);
		}

		internal static void Stop()
		{
			active = awaitingScene = false;
			connection?.Close();
			connection = null;
			foreach (var id in objects.Values) if (id != null) Transport.Drop(id);
			objects.Clear();
		}

		internal static void Send(byte[] frame) { connection?.Send(frame); }

		static void SendReady()
		{
			Transport.NumberSceneObjects();
			Send(Wire.Frame(Wire.Begin(MsgType.Ready)));
		}

		internal static void SceneLoaded()
		{
			if (!active || !awaitingScene) return;
			awaitingScene = false;
			foreach (var key in objects.Where(p => p.Value == null).Select(p => p.Key).ToList()) objects.Remove(key);
			manager.OnClientSceneChanged(connection);
			SendReady();
		}

		static void Received(NetworkConnection conn, byte[] body)
		{
			if (conn != connection) return;
			if (body == null)
			{
				Lost(conn);
				return;
			}
			var r = Transport.Reader(body);
			NetworkIdentity id;
			switch ((MsgType)body[0])
			{
				case MsgType.Scene:
					string scene = r.ReadString();
					if (r.ReadBoolean() || scene != Engine.currentScene)
					{
						awaitingScene = true;
						Engine.LoadScene(scene);
					}
					else SendReady();
					break;
				case MsgType.Spawn:
					Spawn(r);
					break;
				case MsgType.SyncVars:
					if (objects.TryGetValue(r.ReadUInt32(), out id) && id != null) id.ReadChanges(r);
					break;
				case MsgType.Rpc:
					if (!objects.TryGetValue(r.ReadUInt32(), out id) || id == null) break;
					var b = id.behaviours[r.ReadByte()];
					string name = r.ReadString();
					Messages.CallArgs(b, name, Wire.ReadArgs(r));
					break;
				case MsgType.Destroy:
					if (objects.TryGetValue(r.ReadUInt32(), out id) && id != null) Object.Destroy(id.gameObject);
					break;
			}
		}

		static void Spawn(BinaryReader r)
		{
			uint netId = r.ReadUInt32();
			int sceneId = r.ReadInt32();
			string asset = r.ReadString();
			bool own = r.ReadBoolean();
			var position = (Vector3)Wire.ReadValue(r);
			NetworkIdentity id;
			if (objects.TryGetValue(netId, out id) && id != null)
			{
				id.ReadState(r);
				return;
			}
			if (sceneId != 0)
				id = Engine.LiveObjects().Select(g => g.GetComponent<NetworkIdentity>()).FirstOrDefault(i => i != null && i.sceneId == sceneId && i.netId == 0);
			else
			{
				var prefab = manager.FindPrefab(asset);
				if (prefab != null) id = ((GameObject)Object.Instantiate(prefab, position, Quaternion.identity)).GetComponent<NetworkIdentity>();
			}
			if (id == null)
			{
				Debug.LogError("UNet: nothing to spawn for net id " + netId + " (" + (sceneId != 0 ? "scene object " + sceneId : asset) + ")");
				return;
			}
			id.netId = netId;
			id.isLocalPlayer = own;
			objects[netId] = id;
			id.ReadState(r);
			foreach (var b in id.behaviours) b.OnStartClient();
		}
	}
}
