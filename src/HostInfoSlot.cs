/*
 * Shows one server-list entry: the room name, the player count and the ping, with a join action.
 * SetData stores the host data, fills the labels and starts a ping that waits up to 2 seconds.
 * Update refreshes the count every frame. JoinHost refuses full rooms and otherwise connects.
 */
using System.Collections;
using UnityEngine;

public class HostInfoSlot : MonoBehaviour 
{
    public UILabel serverInfoText;
    public UILabel slotInfo;
    public UILabel pingText;
    public HostData myHostData;

    void Update()
    {
        if(myHostData != null)
        {
            // D2 pads to two digits, so 3 of 4 players shows "03/04".
            slotInfo.text = myHostData.connectedPlayers.ToString("D2") + "/" + myHostData.playerLimit.ToString("D2");
        }

        // The scale is forced back to one every frame.
        this.transform.localScale = Vector3.one;
    }

    public void SetData(HostData data)
    {
        myHostData = data;
        
        string[] nameParts = data.gameName.Split('-');
        // A name of the form prefix-owner shows as "owner's Room". A name without a dash is shown
        // as it is.
        if(nameParts != null && nameParts.Length > 1)
        {
            serverInfoText.text = nameParts[1] + "'s Room";
        }
        else
        {
            serverInfoText.text = data.gameName;
        }
        
        slotInfo.text = data.connectedPlayers.ToString("D2") + "/" + data.playerLimit.ToString("D2");
        pingText.text = string.Empty;
        StartCoroutine(GetLatency());
    }

    private IEnumerator GetLatency()
    {
        string ip = string.Empty;
        // The host data can list several addresses, e.g. public and private; the first one is
        // pinged.
        for (int i = 0; i < myHostData.ip.Length && ip.Length == 0; i++)
        {
            // Stops at the first entry that is not empty.
            ip += myHostData.ip[i];
        }
        Ping ping = new Ping(ip);

        float startTime = Time.time;
        while (!ping.isDone && Time.time - startTime < 2f)
        {
            yield return null;
        }

        // If the ping takes longer than 2 seconds, the label stays blank.
        if (ping.isDone)
        {
            pingText.text = ping.time + "ms";
        }
        ping.DestroyPing();
    }

    public void JoinHost()
    {
        // Checks the counts held in the host data, so the room may have changed since it was
        // listed.
        if (myHostData.connectedPlayers >= myHostData.playerLimit)
        {
            UIConfirm.Show("This room is currently full, please try another room.", null, "OK");
        }
        else
        {
            UIConfirm.Show("Connecting...", Network.Disconnect, "Cancel");
            QuickOnlineGameManager.isPracticeMode = false;

            ExpansionManager.ChangeWorld(0, false);
            Network.Connect(myHostData);
        }
    }
}
