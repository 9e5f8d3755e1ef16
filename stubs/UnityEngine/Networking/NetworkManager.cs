// Stand-in for UNet's NetworkManager: starts a host or a client on loopback, survives scene loads, and calls the callbacks a manager overrides.
namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		internal static NetworkManager singleton;

		public string networkAddress = "localhost";
		public int networkPort = 7777;

		void Awake()
		{
			if (singleton != null && singleton != this)
			{
				Destroy(gameObject);
				return;
			}
			singleton = this;
			DontDestroyOnLoad(gameObject);
		}

		public void StartHost()
		{
			NetworkServer.StartHost(this, networkPort);
			OnStartHost();
			OnClientConnect(NetworkServer.localConnection);
			NetworkServer.Ready(NetworkServer.localConnection);
		}

		public void StartClient() { NetworkClient.Connect(this, networkAddress, networkPort); }
		public void StopHost() { NetworkServer.Shutdown(); }
		public void StopClient() { NetworkClient.Stop(); }
		public void ServerChangeScene(string newSceneName) { NetworkServer.ChangeScene(newSceneName); }

		/// <summary>Unity's matchmaking service is not rebuilt: the call is recorded and no match is ever listed.</summary>
		public void StartMatchMaker() { Engine.Record("UNet", "StartMatchMaker"); }

		public virtual void OnStartHost() { }
		public virtual void OnClientConnect(NetworkConnection conn) { }
		public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
		/// <summary>A client (a host's own too) finished loading the scene the server changed to.</summary>
		public virtual void OnClientSceneChanged(NetworkConnection conn) { }

		internal virtual void OnServerReady(NetworkConnection conn) { }
		internal virtual GameObject FindPrefab(string assetName) { return Engine.FindPrefab(assetName); }
	}
}
