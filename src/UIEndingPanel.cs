/*
 * Runs the end-of-round and final-winner screens for two kinds of online game: one driven by UNet
 * ClientRpc calls with OnlinePlaneController players, the other with MSOnlinePlane players whose
 * ownership comes from NetworkView. The RPCs carry a player number, and each client resolves it to
 * an index in OnlinePlaneController.allPlanes before showing a page. Showing the round page fills
 * in the winner's picture, color and score, groups the players by color with the winner's color
 * first, and rebuilds one score slot per player. It also binds the ready button to the local
 * player's slot. Two coroutines count down for three seconds and then close a game.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityStandardAssets.Network;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class UIEndingPanel : NetworkBehaviour {
	public RectTransform playerListScoreTransform;
	public GameObject playerScoreSlotPrefab;

    /// <summary>
    /// Set in Awake, so the last panel to wake owns it. ToggleAppleBackButton does nothing while it
    /// is null.
    /// </summary>
    public static UIEndingPanel instance;

    /// <summary>
    /// Rebuilt by each ShowEndingPanel call. UpdateAllReadyInfo skips entries whose objects are
    /// gone.
    /// </summary>
    public List<UIOnlinePlayerScoreSlot> playerScoreSlots = new List<UIOnlinePlayerScoreSlot>();

    public GameObject roundEndingPageGO;
    public GameObject finalEndingPageGO;

    public Image roundWinnerPlaneImage;
    public Image roundWinnerTeamColorImage;
    public Text roundWinnerScoreText;

    public Image finalWinnerPlaneImage;
    public Text finalWinnerNameText;

    public Button readyBtn;
    public GameObject appleBackBtn;

	void Awake()
	{
		instance = this;
	}

    // Use this for initialization
    void Start() 
	{
		GetComponent<RectTransform>().localPosition = Vector3.zero;
        ToggleAppleBackButton();
	}

    /// <summary>
    /// Whatever isShown holds, the back button is set inactive.
    /// </summary>
    public static void ToggleAppleBackButton(bool isShown = true)
    {
        if(instance == null) return;

        instance.appleBackBtn.SetActive(false);
    }

	// Update is called once per frame
	void Update () 
	{
        VerticalLayoutGroup vlg = playerListScoreTransform.GetComponent<VerticalLayoutGroup>();
        if (vlg)
        {
            // Even frames use UpperCenter and odd frames use UpperLeft, so the alignment changes
            // every frame. Nothing happens if the list has no VerticalLayoutGroup.
            vlg.childAlignment = Time.frameCount % 2 == 0 ? TextAnchor.UpperCenter : TextAnchor.UpperLeft;
        }
	}

    [ClientRpc]
    public void RpcShowEndingPanel(int winnerNum)
    {
        // Finds the index of the plane whose number matches. For example, with numbers [5, 2, 7]
        // and winnerNum 2, num becomes 2 at i = 1 and is then replaced by 1, so allPlanes[1] is
        // shown. allPlanes must be non-empty and hold that number.
        int num = 0;
        for (int i = 0; i < OnlinePlaneController.allPlanes.Count; ++i)
        {
            num = OnlinePlaneController.allPlanes[i].number;
            if (num == winnerNum)
            {
                num = i;
                break;
            }
        }
        ShowEndingPanel(OnlinePlaneController.allPlanes[num]);
    }

	public IEnumerator StopMSGameCoroutine()
	{
		// Shows the message for 3, 2 and 1 seconds, one second each, and then stops the match.
		for(var i=3; i>0; i--)
		{
			GeneralLabel.SetInfo(StringHelper.Localize(StringHelper.Localize("One of players disconnected, game will be closed in {0}s.", i)),true);
			yield return new WaitForSeconds(1f);
		}
		MasterServerMatch.instance.StopMatchGame();
	}

    public IEnumerator QuickGameLostServerCoroutine()
    {
        for (var i = 3; i > 0; i--)
        {
            GeneralLabel.SetInfo(StringHelper.Localize(StringHelper.Localize("Host closed, game will be closed in {0}s", i)), true);
            yield return new WaitForSeconds(1f);
        }
        // Same three-second countdown, but it ends by quitting through QuickOnlineGameManager.
        QuickOnlineGameManager.instance.QuitGame();
    }

    public void ShowEndingPanel(OnlinePlaneController winnerPlayer)
    {
        List<OnlinePlaneController> playerList = OnlinePlaneController.allPlanes;

        // This check only logs and does not return. winnerPlayer must be non-null, because its
        // fields are read just below.
        if (playerList == null || playerList.Count <= 0 || winnerPlayer == null)
        {
            Debug.LogError("UIEndingPanel:ShowEndingPanel - playerList is null or empty");
            Debug.Log(string.Format("playerList null ? {0} winnerPlayer null ? {1}", playerList == null ? "is null" : "not null", winnerPlayer == null?"is null" :"not null" ));
        }

        roundEndingPageGO.SetActive(true);

        roundWinnerPlaneImage.sprite = winnerPlayer.shipSprite.sprite;
        roundWinnerTeamColorImage.color = winnerPlayer.color;
        roundWinnerScoreText.text = StringHelper.Localize("Score: {0}", LangameManger.gameScore.ToString());

        // Colors are collected winner first, then in list order, and players are appended color by
        // color. For example, with colors [red, blue, red, green] and a blue winner, colorList is
        // [blue, red, green], so the order is the blue player, both reds, then green.
        List<Color> colorList = new List<Color>();
        List<OnlinePlaneController> sortedPlayerList = new List<OnlinePlaneController>();
        colorList.Add(winnerPlayer.color);

        for (int i = 0; i < playerList.Count; i++)
        {
            if (!colorList.Exists(x => x == playerList[i].color))
            {
                colorList.Add(playerList[i].color);
            }
        }

        for (int j = 0; j < colorList.Count; j++)
        {
            for (int i = 0; i < playerList.Count; i++)
            {
                if (playerList[i].color == colorList[j])
                {
                    sortedPlayerList.Add(playerList[i]);
                }
            }
        }

        // Clears the shared list and the local slot list before making one slot per sorted player.
        OnlinePlayerScoreList.instance.ClearPlayer();
        playerScoreSlots.Clear();
        for (int i = 0; i < sortedPlayerList.Count; i++)
        {
            GameObject go = Instantiate(playerScoreSlotPrefab) as GameObject;

            UIOnlinePlayerScoreSlot mySlot = go.GetComponent<UIOnlinePlayerScoreSlot>();
            if(LobbyManager.isTVOSConnection)
            {
                // On tvOS connections, slots are drawn at 75% scale.
                go.transform.localScale = Vector3.one * .75f;
            }
            playerScoreSlots.Add(mySlot);
            mySlot.UpdateSlot(sortedPlayerList[i]);

            if (sortedPlayerList[i].isLocalPlayer)
            {
                SetReadyBtn(mySlot);
            }

            OnlinePlayerScoreList.instance.AddPlayer(go.transform);
        }

        if(LobbyManager.isTVOSConnection)
        {
            TVOSClientController.Toggle(false);
        }

        ToggleAppleBackButton();
    }

    /// <summary>
    /// The MS version hides the ready button when QOGameManager.instance exists and shows it
    /// otherwise. Unlike the other overload, it also activates the whole panel and skips the tvOS
    /// handling.
    /// </summary>
    public void ShowEndingPanel(MSOnlinePlane winnerPlayer)
    {
        if (QOGameManager.instance != null)
        {
            readyBtn.gameObject.SetActive(false);
        } else 
        {
            readyBtn.gameObject.SetActive(true);
        }
        gameObject.SetActive(true);

        List<MSOnlinePlane> playerList = MSOnlinePlane.allPlanes;

        if (playerList == null || playerList.Count <= 0 || winnerPlayer == null)
        {
            Debug.LogError("UIEndingPanel:ShowEndingPanel - playerList is null or empty");
        }

        roundEndingPageGO.SetActive(true);

        roundWinnerPlaneImage.sprite = winnerPlayer.flyerItemSprite;
        roundWinnerTeamColorImage.color = winnerPlayer.color;
        roundWinnerScoreText.text = StringHelper.Localize("Score: {0}", MSGameManager.gameScore.ToString());

        List<Color> colorList = new List<Color>();
        List<MSOnlinePlane> sortedPlayerList = new List<MSOnlinePlane>();
        colorList.Add(winnerPlayer.color);

        for (int i = 0; i < playerList.Count; i++)
        {
            if (!colorList.Exists(x => x == playerList[i].color))
            {
                colorList.Add(playerList[i].color);
            }
        }

        for (int j = 0; j < colorList.Count; j++)
        {
            for (int i = 0; i < playerList.Count; i++)
            {
                if (playerList[i].color == colorList[j])
                {
                    sortedPlayerList.Add(playerList[i]);
                }
            }
        }

        OnlinePlayerScoreList.instance.ClearPlayer();
        playerScoreSlots.Clear();
        for (int i = 0; i < sortedPlayerList.Count; i++)
        {
            GameObject go = Instantiate(playerScoreSlotPrefab) as GameObject;

            UIOnlinePlayerScoreSlot mySlot = go.GetComponent<UIOnlinePlayerScoreSlot>();
            playerScoreSlots.Add(mySlot);
            mySlot.UpdateSlot(sortedPlayerList[i]);

            // Ownership is read from NetworkView.isMine instead of isLocalPlayer.
            if (sortedPlayerList[i].GetComponent<NetworkView>().isMine)
            {
                SetReadyBtn(mySlot);
            }

            OnlinePlayerScoreList.instance.AddPlayer(go.transform);
        }
    }



    public void ShowMSEndingPanel()
    {
        ShowEndingPanel(MSGameManager.lastWinner);
    }

    public void SetReadyBtn(UIOnlinePlayerScoreSlot slot)
    {
        // Old listeners are removed first, so a click readies only the slot bound most recently.
        readyBtn.onClick.RemoveAllListeners();
        readyBtn.onClick.AddListener(()=>{
            slot.ClickReady();
        });
    }

    public void HideEndingPanel()
    {
        // Hides only the round page. The final page has its own hide method.
        roundEndingPageGO.SetActive(false);
    }

    [ClientRpc]
    public void RpcHideEndingPanel()
    {
        HideEndingPanel();
    }

    [ClientRpc]
    public void RpcShowRoundWinnerPanel(int roundWinnerNum)
    {
        // Resolves the number the same way as RpcShowEndingPanel, but the result goes to the
        // final-winner page.
        int num = 0;
        for (int i = 0; i < OnlinePlaneController.allPlanes.Count; ++i)
        {
            num = OnlinePlaneController.allPlanes[i].number;
            if (num == roundWinnerNum)
            {
                num = i;
                break;
            }
        }
        ShowFinalWinnerPage(OnlinePlaneController.allPlanes[num]);
    }

    public void ShowFinalWinnerPage(OnlinePlaneController myInfo)
    {
        finalEndingPageGO.SetActive(true);

        finalWinnerNameText.text = myInfo.playerName;
        finalWinnerPlaneImage.sprite = myInfo.shipSprite.sprite;
    }

    public void ShowFinalWinnerPage(MSOnlinePlane myInfo)
    {
        finalEndingPageGO.SetActive(true);

        finalWinnerNameText.text = myInfo.playerName;
        finalWinnerPlaneImage.sprite = myInfo.flyerItemSprite;
    }

    public void HideFinalWinnerPage()
    {
        // Win rounds are reset on every hide, including hides that come through
        // RpcHideRoundWinnerPanel.
        OnlinePlaneController.ResetWinRounds();
        finalEndingPageGO.SetActive(false);
    }

    [ClientRpc]
    public void RpcHideRoundWinnerPanel()
    {
        HideFinalWinnerPage();
    }

    public void UpdateAllReadyInfo()
    {
        for(int i = 0; i < playerScoreSlots.Count; i++)
        {
            if(playerScoreSlots[i] != null)
            {
                playerScoreSlots[i].UpdateReadyBtnText();
            }
        }
    }

    public void LobbyManagerGoBack()
    {
        LobbyManager.s_Singleton.GoBackButton();
    }
}
