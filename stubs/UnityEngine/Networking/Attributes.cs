// Stand-in for UNet's script attributes: markers the weaver reads (its generated members are written by hand beside the classes).
using System;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SyncVarAttribute : Attribute
	{
		/// <summary>A method called on clients with the new value instead of setting the field.</summary>
		public string hook;
	}

	[AttributeUsage(AttributeTargets.Method)] public sealed class CommandAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ClientRpcAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ServerAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ServerCallbackAttribute : Attribute { }
}

// UNet's matchmaking namespace: Unity's matchmaking service is not rebuilt, so nothing lives here.
namespace UnityEngine.Networking.Match { }
