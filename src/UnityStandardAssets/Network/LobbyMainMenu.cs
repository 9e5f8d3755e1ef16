/*
 * Drives the LAN main menu: hosting, joining a host found by UDP broadcast, joining a typed IP,
 * opening the matchmaker server list and returning to single-player. Joining locally is a
 * coroutine that waits for BroadcastListener.GetHostIP, then either shows the no-host message or
 * points LobbyManager at the found address and starts the client. Escape returns to single-player
 * unless the info panel is open. A lazily found static instance lets other code reach the menu.
 */
namespace UnityStandardAssets.Network
{
    using UnityEngine;
    using UnityEngine.Networking;
    using UnityEngine.UI;
    using UnityEngine.Networking.Match;
    using System.Collections.Generic;
    using System.Collections;

    public class LobbyMainMenu : MonoBehaviour
    {
        public LobbyManager lobbyManager;

        public RectTransform lobbyServerList;
        public RectTransform lobbyPanel;

        public RectTransform matchmakerSubPanel;
        public RectTransform DirectPlaySubPanel;

        public InputField ipInput;
        public InputField matchNameInput;

        private BroadcastListener bListener;
        private IEnumerator joinLocalGameRoutine;

        void Awake()
        {
            // The listener must sit on the same GameObject; without it, joining a local game
            // fails.
            bListener = this.gameObject.GetComponent<BroadcastListener>();
        }

        public void OnEnable()
        {
            lobbyManager.topPanel.ToggleVisibility(true);
			StateManager.Set ( State.LanMainMenu );            
        }

		void Update(){
			// back to single player menu
			if ( Input.GetKeyUp(KeyCode.Escape) ) {
                if (LobbyManager.s_Singleton.infoPanel.isShown)
                {
                    return;
                }

                BackToSinglePlayer();
            }
		}

        public void OnClickHost()
        {
            lobbyManager.StartHost();
        }

        public void OnClickJoin()
        {            
            // Kept so StopJoinLocalGameRoutine can stop this exact run.
            joinLocalGameRoutine = JoinLocalGame();
            StartCoroutine(joinLocalGameRoutine);
        }

		private IEnumerator JoinLocalGame() {
			lobbyManager.backDelegate = lobbyManager.StopClientClbk;

            lobbyManager.DisplayIsConnecting();
            lobbyManager.SetServerInfo(StringHelper.Localize("Connecting..."), lobbyManager.networkAddress);
            // Returns when an address arrives or after GetHostIP's 3-second timeout closes the
            // listener.
            yield return StartCoroutine (bListener.GetHostIP ());

            // With this extra second, a search that finds nothing takes about 4 seconds before the
            // no-host message.
            yield return new WaitForSeconds (1.0f);

            // no host detected, give error
            if (bListener.GetHostAddress ()==null) {
                lobbyManager.backDelegate = lobbyManager.StopClientClbk;
                lobbyManager.ShowNoHost ();
            } else {
                // The address is the sender of the broadcast datagram the listener caught.
                lobbyManager.networkAddress = bListener.GetHostAddress ();
                lobbyManager.StartClient();
                lobbyManager.ChangeToLobbyPanel();
            }
        }

        public void StopJoinLocalGameRoutine()
        {
            // Closing the socket ends the listener thread's blocking receive, which stopping the
            // coroutine alone does not do.
            bListener.CloseListener();
            StopCoroutine(joinLocalGameRoutine);
        }

        public void OnClickJoinIP()
        {
            lobbyManager.ChangeTo(lobbyPanel);

            lobbyManager.networkAddress = ipInput.text;
            lobbyManager.StartClient();

			lobbyManager.backDelegate = lobbyManager.StopClientClbk;

            lobbyManager.DisplayIsConnecting();
            lobbyManager.SetServerInfo("Connecting...", lobbyManager.networkAddress);
        }

        public void OnClickOpenServerList()
        {
            lobbyManager.StartMatchMaker();
            lobbyManager.backDelegate = lobbyManager.SimpleBackClbk;
            lobbyManager.ChangeTo(lobbyServerList);
        }

        public void BackToSinglePlayer()
        {
            StartCoroutine(BackToSingleCoroutine());
        }
        
        private IEnumerator BackToSingleCoroutine()
        {
            // The lobby is hidden only after the NewMain scene has finished loading.
            AsyncOperation async = Application.LoadLevelAsync("NewMain");
            yield return async;
            LobbyManager.ToggleLobby(false);
        }

        public void ShowMatchPanel()
        {
            matchmakerSubPanel.gameObject.SetActive(true);
            DirectPlaySubPanel.gameObject.SetActive(false);
        }

        public void ShowLanPanel()
        {
            matchmakerSubPanel.gameObject.SetActive(false);
            DirectPlaySubPanel.gameObject.SetActive(true);
        }


        // -------------------------- static functions etc ------------------------------

        static LobbyMainMenu _instance = null;
        public static LobbyMainMenu instance
        {
            get
            {
                // Searched on first access, and again whenever the cached object has been
                // destroyed, since Unity reports destroyed objects as null; stays null if no menu
                // exists.
                if (_instance == null )
                {
                    _instance = FindObjectOfType<LobbyMainMenu>();
                }

                   return _instance;
                
            }
        }


        [SerializeField]
        private GameObject helpInfoGO;
        public void ToggleHelpInfo()
        {
            // Flips the help panel's active state on each call.
            if (helpInfoGO.activeSelf)
            {
                helpInfoGO.SetActive(false);
            }
            else
            {
                helpInfoGO.SetActive(true);
            }
        }


    }
}
