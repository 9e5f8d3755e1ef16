// Stand-in for the small types of Unity's legacy networking: players, view ids, RPC modes, errors, BitStream and Ping.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	public struct NetworkPlayer
	{
		internal int index;

		internal NetworkPlayer(int index) { this.index = index; }

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object other) { return other is NetworkPlayer p && p.index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkViewID
	{
		internal int id;

		internal NetworkViewID(int id) { this.id = id; }
	}

	public struct NetworkMessageInfo { }

	public enum RPCMode { Others, All, OthersBuffered }

	public enum NetworkConnectionError { NoError, CreateSocketOrThreadFailure, ConnectionFailed, TooManyConnectedPlayers }

	public enum NetworkDisconnection { LostConnection, Disconnected }

	/// <summary>What OnSerializeNetworkView reads or writes: the observed script's state, sent by the view's owner.</summary>
	public sealed class BitStream
	{
		readonly BinaryWriter writer;
		readonly BinaryReader reader;

		internal BitStream(BinaryWriter writer) { this.writer = writer; }
		internal BitStream(BinaryReader reader) { this.reader = reader; }

		public bool isWriting { get { return writer != null; } }

		public void Serialize(ref Quaternion value)
		{
			if (isWriting) { writer.Write(value.x); writer.Write(value.y); writer.Write(value.z); writer.Write(value.w); }
			else value = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		}

		internal void Serialize(ref Vector3 value)
		{
			if (isWriting) { writer.Write(value.x); writer.Write(value.y); writer.Write(value.z); }
			else value = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		}
	}

	/// <summary>Times a TCP round trip to the address (an answer or a refusal both count); only loopback is ever tried.</summary>
	public sealed class Ping
	{
		volatile bool done;
		int ms = -1;

		public Ping(string address)
		{
			if (!Network.IsLoopback(address)) return;
			Task.Run(() =>
			{
				var watch = Stopwatch.StartNew();
				try
				{
					using (var tcp = new TcpClient()) tcp.Connect(address, 7);
				}
				catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionRefused) { }
				catch (Exception) { return; }
				ms = (int)watch.ElapsedMilliseconds;
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public int time { get { return done ? ms : -1; } }
		/// <summary>Holds nothing to release here: the round trip's task ends on its own.</summary>
		public void DestroyPing() { }
	}
}
