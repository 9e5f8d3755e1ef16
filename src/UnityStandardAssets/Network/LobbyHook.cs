/*
 * Abstract base whose one virtual hook receives the manager, lobby player and game player once the
 * server scene loads for that player; its default does nothing.
 */
namespace UnityStandardAssets.Network
{
    using UnityEngine;
    using UnityEngine.Networking;
    using UnityEngine.Networking.Match;
    using UnityEngine.EventSystems;
    using UnityEngine.Networking.NetworkSystem;
    using UnityEngine.UI;


    public abstract class LobbyHook : MonoBehaviour
    {
        public virtual void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer) { }
    }
}
