// Stand-in for Unity's legacy Network: a server and its clients over TCP on loopback, RPCs, buffered calls, Network.Instantiate/Destroy and state sync, all delivered on the frame thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Network
	{
		enum Msg : byte { Welcome, Refuse, Bye, Instantiate, Rpc, Destroy, Sync }

		sealed class Peer
		{
			public TcpClient tcp;
			public BinaryWriter writer;
			public NetworkPlayer player;
			public bool closed;

			public void Attach(TcpClient client)
			{
				lock (this)
				{
					if (closed) { client.Close(); throw new IOException("connection cancelled"); }
					client.NoDelay = true;
					tcp = client;
					writer = new BinaryWriter(client.GetStream());
				}
			}

			public void Send(byte[] data)
			{
				lock (this)
				{
					if (closed || writer == null) return;
					try { writer.Write(data.Length); writer.Write(data); writer.Flush(); }
					catch (Exception) { }
				}
			}

			public void Close()
			{
				lock (this)
				{
					closed = true;
					if (tcp == null) return;
					try { tcp.Client.Shutdown(SocketShutdown.Both); }
					catch (Exception) { }
					tcp.Close();
				}
			}
		}

		sealed class Buffered { public int sender, viewId; public byte[] data; }

		const int IdsPerPlayer = 1000000;
		const float SyncInterval = 0.07f;
		static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		/// <summary>On the server its clients; on a client the server alone.</summary>
		static readonly List<Peer> peers = new List<Peer>();
		static readonly List<Buffered> buffer = new List<Buffered>();
		static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
		/// <summary>First view id of each Network.Instantiate, for DestroyPlayerObjects.</summary>
		static readonly HashSet<int> spawned = new HashSet<int>();
		static TcpListener listener;
		static Peer connecting;
		static int maxPlayers, nextPlayer, nextSerial, sceneSerial, allocOwner, allocNext;
		static bool allocating, closing;
		static float nextSync;

		internal static NetworkPlayer player;
		internal static int listenPort;

		static Network()
		{
			Engine.frameStarted += Tick;
			Engine.sceneLoaded += scene => sceneSerial = 0;
		}

		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		public static string natFacilitatorIP { get; set; }
		public static int natFacilitatorPort { get; set; }
		public static NetworkPlayer[] connections { get { return peers.Select(p => p.player).ToArray(); } }
		/// <summary>Further clients allowed; -1 refuses every new one.</summary>
		public static int maxConnections
		{
			get { return maxPlayers; }
			set { maxPlayers = value; MasterServer.Refresh(false); }
		}

		// ---------- server and client ----------
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			TcpListener l = null;
			try
			{
				if (isServer || isClient || connecting != null || listenPort <= 0) throw new InvalidOperationException();
				// Listens on loopback only and ignores useNat, while Unity's server accepts
				// players from other machines and can use NAT punchthrough.
				l = new TcpListener(IPAddress.Loopback, listenPort);
				l.Start();
			}
			catch (Exception)
			{
				Debug.LogError("Failed to initialize network interface. Is the listen port already in use?");
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			listener = l;
			Network.listenPort = listenPort;
			maxPlayers = connections;
			nextPlayer = 1;
			player = new NetworkPlayer(0);
			isServer = true;
			new Thread(() => AcceptLoop(l)) { IsBackground = true }.Start();
			inbox.Enqueue(() => { if (listener == l) SendToScripts("OnServerInitialized", null); });
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData host)
		{
			if (isServer || isClient || connecting != null)
			{
				Debug.LogError("Network.Connect: a connection is already running.");
				return NetworkConnectionError.ConnectionFailed;
			}
			var peer = connecting = new Peer();
			string address = host.ip != null && host.ip.Length > 0 ? host.ip[0] : "";
			int port = host.port;
			new Thread(() =>
			{
				try
				{
					// Only the first address in host.ip is used, and only a loopback address is
					// reachable, while Unity connects to hosts on other machines.
					if (!IsLoopback(address)) throw new IOException("only loopback is reachable: " + address);
					var tcp = new TcpClient();
					tcp.Connect(address, port);
					peer.Attach(tcp);
				}
				catch (Exception)
				{
					inbox.Enqueue(() => Lost(peer));
					return;
				}
				Read(peer);
			}) { IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			if (connecting != null)
			{
				connecting.Close();
				connecting = null;
			}
			if ((isServer || isClient) && !closing) Shutdown(NetworkDisconnection.Disconnected);
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			var peer = peers.FirstOrDefault(p => p.player == target);
			if (!isServer || peer == null) return;
			if (sendDisconnectionNotification) peer.Send(Pack(Msg.Bye, null));
			peer.Close();
		}

		static void Shutdown(NetworkDisconnection reason)
		{
			closing = true;
			var bye = Pack(Msg.Bye, null);
			foreach (var p in peers)
			{
				if (isServer) p.Send(bye);
				p.Close();
			}
			if (listener != null) listener.Stop();
			listener = null;
			if (isServer) MasterServer.Forget();
			try { SendToScripts("OnDisconnectedFromServer", reason); }
			finally
			{
				peers.Clear();
				buffer.Clear();
				spawned.Clear();
				isServer = isClient = false;
				player = default(NetworkPlayer);
				closing = false;
			}
		}

		static void AcceptLoop(TcpListener l)
		{
			try
			{
				while (true)
				{
					var peer = new Peer();
					peer.Attach(l.AcceptTcpClient());
					inbox.Enqueue(() => Accept(l, peer));
				}
			}
			catch (Exception) { }
		}

		static void Accept(TcpListener l, Peer peer)
		{
			if (l != listener || peers.Count >= maxPlayers)
			{
				peer.Send(Pack(Msg.Refuse, w => w.Write((int)NetworkConnectionError.TooManyConnectedPlayers)));
				peer.Close();
				return;
			}
			peer.player = new NetworkPlayer(nextPlayer++);
			peers.Add(peer);
			peer.Send(Pack(Msg.Welcome, w => w.Write(peer.player.index)));
			foreach (var b in buffer) peer.Send(b.data);
			new Thread(() => Read(peer)) { IsBackground = true }.Start();
			MasterServer.Refresh(false);
			SendToScripts("OnPlayerConnected", peer.player);
		}

		/// <summary>The socket thread: queues each message that arrives, then the loss of the connection.</summary>
		static void Read(Peer peer)
		{
			try
			{
				var reader = new BinaryReader(peer.tcp.GetStream());
				while (true)
				{
					int length = reader.ReadInt32();
					var data = reader.ReadBytes(length);
					if (data.Length < length) break;
					inbox.Enqueue(() => Receive(peer, data));
				}
			}
			catch (Exception) { }
			inbox.Enqueue(() => Lost(peer));
		}

		static void Lost(Peer peer)
		{
			if (peer == connecting)
			{
				connecting = null;
				peer.Close();
				SendToScripts("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			}
			else if (!peers.Contains(peer)) peer.Close();
			else if (isClient) Shutdown(NetworkDisconnection.LostConnection);
			else
			{
				peer.Close();
				SendToScripts("OnPlayerDisconnected", peer.player);
				peers.Remove(peer);
				MasterServer.Refresh(false);
			}
		}

		static void Tick()
		{
			Action action;
			while (inbox.TryDequeue(out action)) Engine.Guard(action);
			if (peers.Count == 0 || Time.unscaledTime < nextSync) return;
			// State goes out at a fixed pace of one round per 0.07 seconds of unscaled time, about
			// 14 a second, while Unity's pace follows Network.sendRate.
			nextSync = Time.unscaledTime + SyncInterval;
			foreach (var view in views.Values.ToList())
			{
				if (view == null || view.observed == null || !view.isMine || !view.gameObject.activeInHierarchy) continue;
				var data = Pack(Msg.Sync, w =>
				{
					w.Write(view.id);
					Serialize(view, new BitStream(w));
				});
				Send(data, false, view.id);
			}
		}

		// ---------- what goes over the wire ----------
		static byte[] Pack(Msg type, Action<BinaryWriter> body)
		{
			var stream = new MemoryStream();
			var w = new BinaryWriter(stream);
			w.Write((byte)type);
			body?.Invoke(w);
			w.Flush();
			return stream.ToArray();
		}

		/// <summary>Sends a message made here: a client to the server; the server to every client, keeping it for later joiners if buffered.</summary>
		static void Send(byte[] data, bool buffered, int viewId)
		{
			if (isClient) peers[0].Send(data);
			else Relay(null, data, buffered, player.index, viewId);
		}

		static void Relay(Peer from, byte[] data, bool buffered, int sender, int viewId)
		{
			if (!isServer) return;
			foreach (var p in peers)
				if (p != from) p.Send(data);
			if (buffered) buffer.Add(new Buffered { sender = sender, viewId = viewId, data = data });
		}

		static void Receive(Peer peer, byte[] data)
		{
			var r = new BinaryReader(new MemoryStream(data));
			var type = (Msg)r.ReadByte();
			if (peer == connecting)
			{
				connecting = null;
				if (type == Msg.Welcome)
				{
					player = new NetworkPlayer(r.ReadInt32());
					peers.Add(peer);
					isClient = true;
					SendToScripts("OnConnectedToServer", null);
				}
				else
				{
					peer.Close();
					SendToScripts("OnFailedToConnect", (NetworkConnectionError)r.ReadInt32());
				}
				return;
			}
			if (!peers.Contains(peer))
			{
				peer.Close();
				return;
			}
			NetworkView view;
			switch (type)
			{
				case Msg.Bye:
					if (isClient) Shutdown(NetworkDisconnection.Disconnected);
					break;
				case Msg.Instantiate:
				{
					string name = r.ReadString();
					int owner = r.ReadInt32(), first = r.ReadInt32();
					var position = Vector3.zero;
					var rotation = Quaternion.identity;
					var stream = new BitStream(r);
					stream.Serialize(ref position);
					stream.Serialize(ref rotation);
					Relay(peer, data, true, owner, first);
					Spawn(Engine.FindPrefab(name), name, owner, first, position, rotation);
					break;
				}
				case Msg.Rpc:
				{
					int id = r.ReadInt32();
					string name = r.ReadString();
					var mode = (RPCMode)r.ReadByte();
					int sender = r.ReadInt32();
					var args = ReadArgs(r);
					Relay(peer, data, mode == RPCMode.OthersBuffered, sender, id);
					if (views.TryGetValue(id, out view) && view != null) Invoke(view, name, args);
					else Debug.LogWarning("Could not invoke RPC '" + name + "': network view " + id + " does not exist");
					break;
				}
				case Msg.Destroy:
				{
					int id = r.ReadInt32();
					Relay(peer, data, false, 0, id);
					DestroyLocal(id);
					break;
				}
				case Msg.Sync:
				{
					int id = r.ReadInt32();
					Relay(peer, data, false, 0, id);
					if (views.TryGetValue(id, out view) && view != null && !view.isMine) Serialize(view, new BitStream(r));
					break;
				}
			}
		}

		static void WriteArgs(BinaryWriter w, object[] args)
		{
			w.Write(args.Length);
			foreach (var a in args)
			{
				// Int, float, bool, string and Vector3 arguments are accepted. Any other type
				// throws ArgumentException, including the Quaternion, NetworkPlayer and
				// NetworkViewID arguments that Unity's RPCs accept.
				if (a is int i) { w.Write('i'); w.Write(i); }
				else if (a is float f) { w.Write('f'); w.Write(f); }
				else if (a is bool b) { w.Write('b'); w.Write(b); }
				else if (a is string s) { w.Write('s'); w.Write(s); }
				else if (a is Vector3 v) { w.Write('v'); new BitStream(w).Serialize(ref v); }
				else throw new ArgumentException("RPC argument of type " + (a == null ? "null" : a.GetType().Name) + " is not supported");
			}
		}

		static object[] ReadArgs(BinaryReader r)
		{
			var args = new object[r.ReadInt32()];
			for (int i = 0; i < args.Length; i++)
			{
				switch (r.ReadChar())
				{
					case 'i': args[i] = r.ReadInt32(); break;
					case 'f': args[i] = r.ReadSingle(); break;
					case 'b': args[i] = r.ReadBoolean(); break;
					case 's': args[i] = r.ReadString(); break;
					default:
						var v = Vector3.zero;
						new BitStream(r).Serialize(ref v);
						args[i] = v;
						break;
				}
			}
			return args;
		}

		// ---------- views, RPCs, instantiation and state ----------
		internal static void Claim(NetworkView view)
		{
			if (allocating)
			{
				view.id = allocNext++;
				view.ownerPlayer = new NetworkPlayer(allocOwner);
			}
			else if (Engine.loading && !Engine.buildingAsset) view.id = ++sceneSerial;
			else return;
			views[view.id] = view;
		}

		internal static void SendRpc(NetworkView view, string name, RPCMode mode, object[] args)
		{
			if (!isServer && !isClient)
			{
				Debug.LogError("Can't send RPC function since no connection was started.");
				return;
			}
			args = args ?? new object[0];
			Send(Pack(Msg.Rpc, w =>
			{
				w.Write(view.id);
				w.Write(name);
				w.Write((byte)mode);
				w.Write(player.index);
				WriteArgs(w, args);
			}), mode == RPCMode.OthersBuffered, view.id);
			if (mode == RPCMode.All) Invoke(view, name, args);
		}

		/// <summary>Calls the [RPC] method of that name on every script of the view's object, converting the arguments to its parameters.</summary>
		static void Invoke(NetworkView view, string name, object[] args)
		{
			bool found = false;
			foreach (var mb in view.GetComponents<MonoBehaviour>())
			{
				var method = FindRpc(mb.GetType(), name, args.Length);
				if (method == null) continue;
				found = true;
				try
				{
					var ps = method.GetParameters();
					var values = new object[ps.Length];
					for (int i = 0; i < ps.Length; i++)
					{
						var t = ps[i].ParameterType;
						if (i < args.Length) values[i] = args[i] == null || t.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
						else if (ps[i].IsOptional) values[i] = ps[i].DefaultValue;
						else if (t.IsValueType) values[i] = Activator.CreateInstance(t);
					}
					method.Invoke(mb, values);
				}
				catch (Exception e) { Engine.LogException(e); }
			}
			if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + view.name + "'");
		}

		static MethodInfo FindRpc(Type type, string name, int argCount)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(flags))
					if (m.Name == name && m.IsDefined(typeof(RPC), true) && m.GetParameters().Length >= argCount) return m;
			return null;
		}

		/// <summary>
		/// The group argument is ignored, while Unity tags the instantiation with that
		/// communication group.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			if (!isServer && !isClient)
			{
				Debug.LogError("Failed Network.Instantiate because we are not connected.");
				return null;
			}
			var go = prefab as GameObject ?? ((Component)prefab).gameObject;
			int first = (player.index + 1) * IdsPerPlayer + nextSerial;
			nextSerial += go.GetComponentsInChildren<NetworkView>(true).Length;
			Send(Pack(Msg.Instantiate, w =>
			{
				w.Write(go.name);
				w.Write(player.index);
				w.Write(first);
				var stream = new BitStream(w);
				stream.Serialize(ref position);
				stream.Serialize(ref rotation);
			}), true, first);
			return Spawn(prefab, go.name, player.index, first, position, rotation);
		}

		/// <summary>Instantiates with the views' ids and owner set before any script wakes (the views take them as they are created).</summary>
		static Object Spawn(Object prefab, string name, int owner, int first, Vector3 position, Quaternion rotation)
		{
			if (prefab == null)
			{
				Debug.LogError("Network.Instantiate: no prefab named '" + name + "' is registered");
				return null;
			}
			spawned.Add(first);
			allocating = true;
			allocOwner = owner;
			allocNext = first;
			try { return Object.Instantiate(prefab, position, rotation); }
			finally { allocating = false; }
		}

		public static void Destroy(GameObject gameObject)
		{
			var view = gameObject == null ? null : gameObject.GetComponent<NetworkView>();
			if (view == null || view.id == 0)
			{
				Debug.LogError("Couldn't destroy game object because no network view is attached to it.");
				return;
			}
			Send(Pack(Msg.Destroy, w => w.Write(view.id)), false, view.id);
			DestroyLocal(view.id);
		}

		static void DestroyLocal(int id)
		{
			NetworkView view;
			if (!views.TryGetValue(id, out view) || view == null) return;
			var ids = new HashSet<int>(view.GetComponentsInChildren<NetworkView>(true).Select(v => v.id));
			buffer.RemoveAll(b => ids.Contains(b.viewId));
			foreach (int i in ids)
			{
				views.Remove(i);
				spawned.Remove(i);
			}
			Object.Destroy(view.gameObject);
		}

		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			NetworkView view;
			foreach (int id in spawned.ToList())
				if (views.TryGetValue(id, out view) && view != null && view.owner == playerID) Destroy(view.gameObject);
		}

		public static void RemoveRPCs(NetworkPlayer playerID) { buffer.RemoveAll(b => b.sender == playerID.index); }
		public static void RemoveRPCs(NetworkViewID viewID) { buffer.RemoveAll(b => b.viewId == viewID.id); }

		static void Serialize(NetworkView view, BitStream stream)
		{
			if (view.observed is MonoBehaviour mb)
			{
				// The NetworkMessageInfo passed here is empty, without the sender, timestamp and
				// view that Unity fills in.
				Messages.CallArgs(mb, "OnSerializeNetworkView", new object[] { stream, new NetworkMessageInfo() });
				return;
			}
			var t = view.observed.transform;
			var position = t.position;
			var rotation = t.rotation;
			stream.Serialize(ref position);
			stream.Serialize(ref rotation);
			if (stream.isWriting) return;
			t.position = position;
			t.rotation = rotation;
		}

		// ---------- helpers for the master server client ----------
		internal static void SendToScripts(string message, object arg)
		{
			foreach (var go in Engine.LiveObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Call(mb, message, arg);
		}

		internal static void OnFrame(Action action) { inbox.Enqueue(action); }

		internal static bool IsLoopback(string address)
		{
			IPAddress ip;
			return address == "localhost" || IPAddress.TryParse(address, out ip) && IPAddress.IsLoopback(ip);
		}
	}
}
