/*
 * Switches among three lobby sub-panels so that only the requested one is active, showing the back
 * button for the lobby and server list but hiding it on the matchmaker panel. Opening the lobby
 * panel turns the round buttons on only when this peer is the server. It also shows or hides the
 * whole panel holder and the no-host hint, and can leave for the NewMain scene.
 */
using UnityEngine;

public class UIMatchLobby : MonoBehaviour {

    #region Member Variables
    public GameObject panelHolder;
    public RectTransform matchmakerSubPanel;
    public RectTransform lobbyPanel;
    public RectTransform serverListPanel;

    public RectTransform backBtn;

    public GameObject noHostHint;
    #endregion


    #region Public Functions
    public void ShowLobbyPanel()
    {
        matchmakerSubPanel.gameObject.SetActive(false);
        lobbyPanel.gameObject.SetActive(true);
        serverListPanel.gameObject.SetActive(false);

        // toggle back button visibility
        ToggleBackBtn(true);

        // Only the host gets the round buttons turned on; every other peer gets them turned off.
        if (Network.isServer ) {
			UnityStandardAssets.Network.LobbyPlayerList.instance.ToggleRoundButtons(true);
		} else {
            UnityStandardAssets.Network.LobbyPlayerList.instance.ToggleRoundButtons(false);
        }
    }

    public void ShowMatchmakerSubPanel()
    {
        matchmakerSubPanel.gameObject.SetActive(true);
        lobbyPanel.gameObject.SetActive(false);
        serverListPanel.gameObject.SetActive(false);

        // toggle back button visibility
        ToggleBackBtn(false);
    }

    public void ShowServerListPanel()
    {
        matchmakerSubPanel.gameObject.SetActive(false);
        lobbyPanel.gameObject.SetActive(false);
        serverListPanel.gameObject.SetActive(true);

        // toggle back button visibility
        ToggleBackBtn(true);
    }

    public void ToggleLobby(bool enable)
    {
        if (enable) {
            panelHolder.SetActive(true);
        } else {
            panelHolder.SetActive(false);
        }
    }

    // BUTTON METHODS ---------------------------------------------------------------

    public void ToggleBackBtn(bool isShow = true)
    {
        if (backBtn.gameObject != null) {
            if (isShow) {
                backBtn.gameObject.SetActive(true);
            } else {
                backBtn.gameObject.SetActive(false);
            }
        } else {
            Debug.LogError("UIMatchLobby->ToggleBtn() backBtn.gameObjact is NULL!");
        }
    }


    public void ToggleNoHostHint(bool isShow = true)
	{
		if (isShow) {
			noHostHint.SetActive (true);
		} else {
			noHostHint.SetActive (false);
		}
	}

    public void BackToSingle()
    {
        // Loads the scene by name, replacing the current one, so the name must match a scene in
        // the build.
        Application.LoadLevel("NewMain");
    }
    #endregion

}
