/*
 * One row of the ending panel's score list, filled from either an OnlinePlaneController or an
 * MSOnlinePlane. isMSGame selects which stored controller ClickReady and UpdateReadyBtnText use.
 * The ready button can be pressed only on the local player's row. Labels start as not ready and
 * are localized by SetReadyText.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Network;

public class UIOnlinePlayerScoreSlot : MonoBehaviour {
    private readonly string READY_TEXT = "READY";
    private readonly string NOT_READY_TEXT = "Waiting...";


    public Image myPlane;
    public Image teamColor;
    public Text myName;
    public Text myTotalWins;
	public Button readyBtn;
    public Text readyBtnText;

    private OnlinePlaneController myPlaneController;

    public bool isMSGame;
    private MSOnlinePlane myMSPlaneController;

    public void UpdateSlot(OnlinePlaneController myInfo)
    {
        // This overload does not set isMSGame, so the field keeps whatever value it already holds.
        myPlaneController = myInfo;
        myPlane.sprite = myInfo.shipSprite.sprite;
        teamColor.color = myInfo.color;
        myName.text = myInfo.playerName;
        myTotalWins.text = myInfo.totalWinCount.ToString();
        readyBtn.interactable = myInfo.isLocalPlayer;

        SetReadyText(NOT_READY_TEXT);
    }

    public void UpdateSlot(MSOnlinePlane myInfo)
    {
        myMSPlaneController = myInfo;
        myPlane.sprite = myInfo.flyerItemSprite;
        teamColor.color = myInfo.color;
        myName.text = myInfo.playerName;
        myTotalWins.text = myInfo.totalWinCount.ToString();
        readyBtn.interactable = myInfo.GetComponent<NetworkView>().isMine;

        SetReadyText(NOT_READY_TEXT);

        // Marks the row as MS, so later ready calls go to the stored MSOnlinePlane. The button is
        // hidden when QOGameManager.instance exists.
        isMSGame = true;
        if (QOGameManager.instance != null)
        {
            readyBtn.gameObject.SetActive(false);
        }
    }

    public void ClickReady()
    {
        if(!isMSGame)
        {
            myPlaneController.SetReadyToPlay();
        } else
        {
            myMSPlaneController.RPCSetReadyToPlay();
        }
        // Refreshes this row's label from the controller's isReadyToPlay right after the request.
        UpdateReadyBtnText();
    }

    public void UpdateReadyBtnText()
    {
        if(!isMSGame)
        {
            if (myPlaneController.isReadyToPlay)
            {
                SetReadyText(READY_TEXT);
            } else
            {
                SetReadyText(NOT_READY_TEXT);
            }
        } else
        {
            if(myMSPlaneController.isReadyToPlay)
            {
                SetReadyText(READY_TEXT);
            } else
            {
                SetReadyText(NOT_READY_TEXT);
            }
        }
    }

    public void SetReadyText(string s)
    {
        // With no text component, the call does nothing.
        if(readyBtnText != null)
        {
            readyBtnText.text = StringHelper.Localize(s);
        }
    }
}
