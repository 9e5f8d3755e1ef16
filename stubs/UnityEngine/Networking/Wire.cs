// Stand-in for UNet's system messages: the frames the server and clients exchange (a length, a kind, then tagged values).
using System;
using System.Buffers.Binary;
using System.IO;

namespace UnityEngine.Networking.NetworkSystem
{
	internal enum MsgType : byte { Scene = 1, Ready, Spawn, SyncVars, Rpc, Command, Destroy }

	internal static class Wire
	{
		internal static BinaryWriter Begin(MsgType type)
		{
			var w = new BinaryWriter(new MemoryStream());
			w.Write(0);
			w.Write((byte)type);
			return w;
		}

		/// <summary>The finished frame: its first four bytes hold the length of the rest.</summary>
		internal static byte[] Frame(BinaryWriter w)
		{
			var bytes = ((MemoryStream)w.BaseStream).ToArray();
			BinaryPrimitives.WriteInt32LittleEndian(bytes, bytes.Length - 4);
			return bytes;
		}

		internal static void WriteValue(BinaryWriter w, object value)
		{
			switch (value)
			{
				case null: w.Write((byte)0); break;
				case bool b: w.Write((byte)1); w.Write(b); break;
				case byte b: w.Write((byte)2); w.Write(b); break;
				case int i: w.Write((byte)3); w.Write(i); break;
				case uint u: w.Write((byte)4); w.Write(u); break;
				case float f: w.Write((byte)5); w.Write(f); break;
				case string s: w.Write((byte)6); w.Write(s); break;
				case Vector2 v: w.Write((byte)7); w.Write(v.x); w.Write(v.y); break;
				case Vector3 v: w.Write((byte)8); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
				case Color c: w.Write((byte)9); w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a); break;
				// Only these types can go in a SyncVar, command or RPC here, and any other type
				// throws; UNet's writer also handles others, such as double, long and Quaternion.
				default: throw new ArgumentException("UNet cannot send a value of type " + value.GetType().Name);
			}
		}

		internal static object ReadValue(BinaryReader r)
		{
			switch (r.ReadByte())
			{
				case 1: return r.ReadBoolean();
				case 2: return r.ReadByte();
				case 3: return r.ReadInt32();
				case 4: return r.ReadUInt32();
				case 5: return r.ReadSingle();
				case 6: return r.ReadString();
				case 7: return new Vector2(r.ReadSingle(), r.ReadSingle());
				case 8: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 9: return new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				default: return null;
			}
		}

		internal static void WriteArgs(BinaryWriter w, object[] args)
		{
			w.Write((byte)args.Length);
			foreach (var a in args) WriteValue(w, a);
		}

		internal static object[] ReadArgs(BinaryReader r)
		{
			var args = new object[r.ReadByte()];
			for (int i = 0; i < args.Length; i++) args[i] = ReadValue(r);
			return args;
		}
	}
}
