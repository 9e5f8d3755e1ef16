// Stand-in for UNet's NetworkLobbyManager and NetworkLobbyPlayer: a lobby player per connection, ready-up, then a game player each in the play scene.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	public class NetworkLobbyManager : NetworkManager
	{
		public NetworkLobbyPlayer lobbyPlayerPrefab;
		public GameObject gamePlayerPrefab;
		public string lobbyScene = "";
		public string playScene = "";
		public int minPlayers = 1;
		public int maxPlayers = 4;
		[NonSerialized] public NetworkLobbyPlayer[] lobbySlots = new NetworkLobbyPlayer[0];

		/// <summary>Called on the server for each player when the play scene has loaded; false keeps the lobby player only.</summary>
		public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) { return true; }
		public virtual void OnLobbyServerPlayersReady() { ServerChangeScene(playScene); }

		internal override void OnServerReady(NetworkConnection conn)
		{
			var lobbyPlayer = Array.Find(lobbySlots, p => p != null && p.identity.owner == conn);
			string scene = SceneManager.GetActiveScene().name;
			if (scene == lobbyScene && lobbyPlayer == null)
			{
				if (lobbySlots.Length != maxPlayers) Array.Resize(ref lobbySlots, maxPlayers);
				int slot = Array.FindIndex(lobbySlots, p => p == null);
				if (slot < 0) return;
				var player = Instantiate(lobbyPlayerPrefab);
				player.slot = (byte)slot;
				lobbySlots[slot] = player;
				NetworkServer.Spawn(player.gameObject, lobbyPlayerPrefab.gameObject, conn);
			}
			else if (scene == playScene && lobbyPlayer != null)
			{
				var gamePlayer = Instantiate(gamePlayerPrefab);
				if (OnLobbyServerSceneLoadedForPlayer(lobbyPlayer.gameObject, gamePlayer)) NetworkServer.Spawn(gamePlayer, gamePlayerPrefab, conn);
				else Destroy(gamePlayer);
			}
		}

		internal void CheckReadyToBegin()
		{
			int ready = 0;
			foreach (var p in lobbySlots)
			{
				if (p == null) continue;
				if (!p.readyToBegin) return;
				ready++;
			}
			if (ready >= minPlayers) OnLobbyServerPlayersReady();
		}

		internal override GameObject FindPrefab(string assetName)
		{
			if (lobbyPlayerPrefab != null && lobbyPlayerPrefab.name == assetName) return lobbyPlayerPrefab.gameObject;
			return gamePlayerPrefab != null && gamePlayerPrefab.name == assetName ? gamePlayerPrefab : base.FindPrefab(assetName);
		}
	}

	/// <summary>Kept across scene loads, so the server still knows each connection's slot in the play scene.</summary>
	public class NetworkLobbyPlayer : NetworkBehaviour
	{
		[SyncVar] public byte slot;
		[SyncVar] public bool readyToBegin;
		/// <summary>Unity draws each lobby player and whether it is ready in the lobby scene; here that goes in a text `show` prints.</summary>
		public bool ShowLobbyGUI = true;
		UI.Text gui;

		void Start()
		{
			DontDestroyOnLoad(gameObject);
			if (ShowLobbyGUI) gui = gameObject.AddComponent<UI.Text>();
		}

		void Update()
		{
			if (gui == null) return;
			bool inLobby = SceneManager.GetActiveScene().name == ((NetworkLobbyManager)NetworkManager.singleton).lobbyScene;
			gui.text = !inLobby ? "" : (isLocalPlayer ? "[ You ]" : "[ Player ]") + (readyToBegin ? " Ready" : " Not Ready");
		}

		public void SendReadyToBeginMessage() { SendCommandInternal("ServerReadyToBegin"); }

		void ServerReadyToBegin()
		{
			readyToBegin = true;
			((NetworkLobbyManager)NetworkManager.singleton).CheckReadyToBegin();
		}
	}
}
