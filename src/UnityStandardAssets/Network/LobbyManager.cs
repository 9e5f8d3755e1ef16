/*
 * ChangeTo keeps at most one lobby panel active, and on entering lobbyPanel it sets the LanLobby
 * state and rewires the ready button. Back actions go through backDelegate, which hosting points
 * at StopHostClbk. Both stop callbacks stop networking and return to the main menu panel, loading
 * lobbyScene first when the game is in another scene. Network callbacks drive the panels: hosting
 * opens the lobby, a connected client closes the connecting notice, a disconnect returns to the
 * menu with a notice, and reaching playScene hides all lobby UI.
 */
namespace UnityStandardAssets.Network
{
    using UnityEngine;
    using UnityEngine.Networking;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    /// <summary>
    /// The LAN lobby: hosts or joins a game on the local network, switches the lobby panels, and
    /// gives each lobby player a plane (its slot's number and colour) when the play scene loads.
    /// The lobby's UI sits under this object, so it lives through scene loads with it.
    /// </summary>
    public class LobbyManager : NetworkLobbyManager
    {
        /// <summary>
        /// This is set in Start, not Awake, so ToggleLobby or SetConnection called before then
        /// meets a null reference.
        /// </summary>
        public static LobbyManager s_Singleton;

        /// <summary>
        /// Set by the broadcast listener when the host found is a TV box.
        /// </summary>
        public static bool isTVOSConnection;

        public LobbyTopPanel topPanel;
        public LobbyInfoPanel infoPanel;
        public RectTransform mainMenuPanel;
        public RectTransform lobbyPanel;
        public Text statusInfo;
        public Text hostInfo;

        public delegate void BackButtonDelegate();
        public BackButtonDelegate backDelegate;

        /// <summary>
        /// This is null while no panel is shown, as after the play scene loads or after
        /// ToggleLobby(false).
        /// </summary>
        private RectTransform currentPanel;

        void Start()
        {
            s_Singleton = this;
            currentPanel = mainMenuPanel;
        }

        public static void ToggleLobby(bool show)
        {
            s_Singleton.topPanel.ToggleVisibility(show);
            s_Singleton.ChangeTo(show ? s_Singleton.mainMenuPanel : null);
        }

        /// <summary>
        /// Joining a TV box: the phone is its pad, so the lobby's top panel is hidden.
        /// </summary>
        public static void SetConnection()
        {
            s_Singleton.topPanel.ToggleVisibility(false);
        }

        public void ChangeTo(RectTransform newPanel)
        {
            // The old panel is hidden before the new one is shown, so passing the current panel
            // again leaves it active.
            if (currentPanel != null)
            {
                currentPanel.gameObject.SetActive(false);
            }
            if (newPanel != null)
            {
                newPanel.gameObject.SetActive(true);
            }
            currentPanel = newPanel;

            if (newPanel != null && newPanel == lobbyPanel)
            {
                StateManager.Set(State.LanLobby);
                Button readyButton = LobbyPlayerList.instance.readyButton;
                // Listeners are cleared first so that entering the lobby panel again does not
                // stack OnClickReady, which would send the ready message once per added listener
                // on each click.
                readyButton.onClick.RemoveAllListeners();
                readyButton.onClick.AddListener(OnClickReady);
            }
        }

        public void ChangeToLobbyPanel()
        {
            ChangeTo(lobbyPanel);
        }

        public void DisplayIsConnecting()
        {
            // The Cancel button runs GoBackButton, so it does whatever backDelegate holds at that
            // moment, and nothing when it is null.
            infoPanel.Show("Connecting...", "Cancel", GoBackButton);
        }

        public void SetServerInfo(string status, string host)
        {
            statusInfo.text = status;
            hostInfo.text = host;
        }

        public void ShowNoHost()
        {
            infoPanel.Show("No host found", "OK", GoBackButton);
        }

        public void GoBackButton()
        {
            if (backDelegate != null)
            {
                backDelegate();
            }
        }

        public void SimpleBackClbk()
        {
            ChangeTo(mainMenuPanel);
        }

        public void StopClientClbk()
        {
            StopClient();
            BackToMainMenu();
        }

        private void StopHostClbk()
        {
            StopHost();
            BackToMainMenu();
        }

        private void BackToMainMenu()
        {
            // The scene changes only when the current one is not lobbyScene; the top panel and
            // main menu are shown either way.
            if (SceneManager.GetActiveScene().name != lobbyScene)
            {
                SceneManager.LoadScene(lobbyScene);
            }
            topPanel.ToggleVisibility(true);
            ChangeTo(mainMenuPanel);
        }

        private void OnClickReady()
        {
            foreach (NetworkLobbyPlayer player in FindObjectsOfType<NetworkLobbyPlayer>())
            {
                // Only local lobby players send the ready message; the others belong to other
                // peers.
                if (player.isLocalPlayer)
                {
                    player.SendReadyToBeginMessage();
                }
            }
        }

        // -------------------------- network callbacks ------------------------------

        public override void OnStartHost()
        {
            backDelegate = StopHostClbk;
            SetServerInfo("Hosting", networkAddress);
            ChangeTo(lobbyPanel);
        }

        public override void OnClientConnect(NetworkConnection conn)
        {
            infoPanel.gameObject.SetActive(false);
            // A host gets this callback for its own local client too; this check keeps its Hosting
            // status from being overwritten.
            if (!NetworkServer.active)
            {
                SetServerInfo("Client", networkAddress);
            }
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            base.OnClientDisconnect(conn);
            BackToMainMenu();
            // The notice is shown after BackToMainMenu so it appears over the main menu.
            infoPanel.Show("Disconnected from the host", "OK", null);
        }

        public override void OnClientSceneChanged(NetworkConnection conn)
        {
            if (SceneManager.GetActiveScene().name == playScene)
            {
                topPanel.ToggleVisibility(false);
                ChangeTo(null);
            }
        }

        public override void OnLobbyServerPlayersReady()
        {
            // Only filled slots are counted, because empty entries in lobbySlots are null: four
            // slots with three joined players report 3.
            int players = 0;
            foreach (NetworkLobbyPlayer player in lobbySlots)
            {
                if (player != null)
                {
                    players++;
                }
            }
            GameAnalytics.StartLanGameEvent(LobbyPlayerList.instance.gameRounds, players);
            // The base call comes last, so the analytics event is recorded before the base class
            // goes on to start the game.
            base.OnLobbyServerPlayersReady();
        }

        /// <summary>
        /// Every plane flies the host's ship (the clients switch to it too) in its slot's colour.
        /// </summary>
        public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
        {
            // slot is zero-based: slot 0 gets CIRCLE_COLORS[0] and the name "Player 1", so
            // CIRCLE_COLORS needs an entry for every slot index in use.
            byte slot = lobbyPlayer.GetComponent<NetworkLobbyPlayer>().slot;
            OnlinePlaneController plane = gamePlayer.GetComponent<OnlinePlaneController>();
            plane.number = slot;
            plane.color = MatchPlayerInfo.CIRCLE_COLORS[slot];
            plane.playerName = "Player " + (slot + 1);
            // The ship id is read from the server's FlyerManager, not from the joining player.
            plane.planeSpriteID = FlyerManager.currentFlyerItem.id;
            // Returning true lets the base class go on and put the game player in place of the
            // lobby player.
            return true;
        }
    }
}
