// Stand-in for UNet's NetworkTransform: the owner's position goes to the server a few times a second, and the server passes it on to every client.
namespace UnityEngine.Networking
{
	public class NetworkTransform : NetworkBehaviour
	{
		public float sendInterval = 0.1f;
		[SyncVar(hook = "OnSyncPosition")] Vector3 syncPosition;
		float lastSent;

		void Update()
		{
			if (!isLocalPlayer || Time.time - lastSent < sendInterval || transform.position == syncPosition) return;
			lastSent = Time.time;
			syncPosition = transform.position;
			if (!isServer) SendCommandInternal("CmdSyncPosition", syncPosition);
		}

		void CmdSyncPosition(Vector3 position)
		{
			transform.position = position;
			syncPosition = position;
		}

		void OnSyncPosition(Vector3 position)
		{
			syncPosition = position;
			if (!isLocalPlayer) transform.position = position;
		}
	}
}
