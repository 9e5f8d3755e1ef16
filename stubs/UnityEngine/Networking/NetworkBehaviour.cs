// Stand-in for UNet's NetworkIdentity and NetworkBehaviour: net ids, who owns an object, SyncVar state, commands and client RPCs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Networking.NetworkSystem;

namespace UnityEngine.Networking
{
	[DisallowMultipleComponent]
	public sealed class NetworkIdentity : MonoBehaviour
	{
		internal uint netId;
		/// <summary>Scene objects are matched between processes by their order in the scene (both build the same scene).</summary>
		internal int sceneId;
		internal string assetName = "";
		internal NetworkConnection owner;
		internal bool isServer, isLocalPlayer;
		object[][] sent;

		internal NetworkBehaviour[] behaviours { get { return GetComponents<NetworkBehaviour>(); } }

		internal void Reset()
		{
			netId = 0;
			owner = null;
			isServer = isLocalPlayer = false;
			sent = null;
		}

		internal void WriteState(BinaryWriter w)
		{
			foreach (var b in behaviours)
				foreach (var f in NetworkBehaviour.SyncVars(b.GetType())) Wire.WriteValue(w, f.GetValue(b));
		}

		internal void ReadState(BinaryReader r)
		{
			foreach (var b in behaviours)
				foreach (var f in NetworkBehaviour.SyncVars(b.GetType())) f.SetValue(b, Wire.ReadValue(r));
		}

		/// <summary>Takes the current SyncVar values as the ones every client has (they went out whole in the spawn).</summary>
		internal void MarkSent()
		{
			var bs = behaviours;
			sent = new object[bs.Length][];
			for (int i = 0; i < bs.Length; i++)
			{
				var fields = NetworkBehaviour.SyncVars(bs[i].GetType());
				sent[i] = new object[fields.Length];
				for (int j = 0; j < fields.Length; j++) sent[i][j] = fields[j].GetValue(bs[i]);
			}
		}

		/// <summary>Writes the SyncVars changed since they were last sent (index pairs and values, then 255); on a host their hooks run here.</summary>
		internal bool WriteChanges(BinaryWriter w, bool runHooks)
		{
			if (sent == null) return false;
			var bs = behaviours;
			bool changed = false;
			for (int i = 0; i < bs.Length; i++)
			{
				var fields = NetworkBehaviour.SyncVars(bs[i].GetType());
				for (int j = 0; j < fields.Length; j++)
				{
					var value = fields[j].GetValue(bs[i]);
					if (Equals(value, sent[i][j])) continue;
					sent[i][j] = value;
					changed = true;
					w.Write((byte)i);
					w.Write((byte)j);
					Wire.WriteValue(w, value);
					string hook = fields[j].GetCustomAttribute<SyncVarAttribute>().hook;
					if (runHooks && hook != null) Messages.CallArgs(bs[i], hook, new[] { value });
				}
			}
			w.Write((byte)255);
			return changed;
		}

		internal void ReadChanges(BinaryReader r)
		{
			var bs = behaviours;
			for (int i = r.ReadByte(); i != 255; i = r.ReadByte())
			{
				var field = NetworkBehaviour.SyncVars(bs[i].GetType())[r.ReadByte()];
				var value = Wire.ReadValue(r);
				string hook = field.GetCustomAttribute<SyncVarAttribute>().hook;
				if (hook != null) Messages.CallArgs(bs[i], hook, new[] { value });
				else field.SetValue(bs[i], value);
			}
		}
	}

	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		static readonly Dictionary<Type, FieldInfo[]> syncVarCache = new Dictionary<Type, FieldInfo[]>();
		NetworkIdentity myIdentity;

		internal NetworkIdentity identity { get { return myIdentity != null ? myIdentity : (myIdentity = GetComponent<NetworkIdentity>()); } }
		internal int index { get { return Array.IndexOf(identity.behaviours, this); } }

		public bool isServer { get { return identity.isServer && NetworkServer.active; } }
		public bool isLocalPlayer { get { return identity.isLocalPlayer; } }

		public virtual void OnStartServer() { }
		public virtual void OnStartClient() { }

		/// <summary>What the weaver's CallRpcX does: runs the RPC on every client's copy (a host's own client runs it here).</summary>
		protected void SendRPCInternal(string rpcName, params object[] args)
		{
			if (!isServer)
			{
				Debug.LogError("ClientRpc " + rpcName + " called on a client.");
				return;
			}
			NetworkServer.SendChanges();
			NetworkServer.SendToReady(Call(MsgType.Rpc, rpcName, args));
			if (NetworkServer.localClientActive) Messages.CallArgs(this, rpcName, args);
		}

		/// <summary>A call of a method of this behaviour by name, with its arguments, as a frame.</summary>
		byte[] Call(MsgType kind, string name, object[] args)
		{
			var w = Wire.Begin(kind);
			w.Write(identity.netId);
			w.Write((byte)index);
			w.Write(name);
			Wire.WriteArgs(w, args);
			return Wire.Frame(w);
		}

		/// <summary>What the weaver's CallCmdX does: runs the command on the server's copy (directly on a host).</summary>
		protected void SendCommandInternal(string cmdName, params object[] args)
		{
			if (isServer)
			{
				Messages.CallArgs(this, cmdName, args);
				return;
			}
			if (!identity.isLocalPlayer)
			{
				Debug.LogWarning("Command " + cmdName + " sent for an object without authority.");
				return;
			}
			NetworkClient.Send(Call(MsgType.Command, cmdName, args));
		}

		/// <summary>The [SyncVar] fields of a behaviour type, base classes first.</summary>
		internal static FieldInfo[] SyncVars(Type type)
		{
			lock (syncVarCache)
			{
				FieldInfo[] found;
				if (syncVarCache.TryGetValue(type, out found)) return found;
				var list = new List<FieldInfo>();
				for (var t = type; t != typeof(NetworkBehaviour); t = t.BaseType)
				{
					var level = new List<FieldInfo>();
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.IsDefined(typeof(SyncVarAttribute), false)) level.Add(f);
					list.InsertRange(0, level);
				}
				return syncVarCache[type] = list.ToArray();
			}
		}
	}
}
