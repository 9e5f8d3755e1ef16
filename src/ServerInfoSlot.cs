/*
 * Shows one master-server host as a list row and connects to it on request. SetData stores the
 * HostData, fills the name and player count and starts a ping; Update refreshes the count from the
 * stored HostData and resets the scale every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ServerInfoSlot : MonoBehaviour {
	public Text serverInfoText;
	public Text slotInfo;
	public Text pingText;
	public Button joinButton;
    public HostData myHostData;
	
	// Update is called once per frame
	void Update () {
        if (myHostData!=null)
		    slotInfo.text = myHostData.connectedPlayers.ToString("D2") +"/"+ myHostData.playerLimit.ToString("D2");
        
        // ui scale issue
        transform.localScale = Vector3.one;
    }

	public void SetData (HostData data)
	{
        myHostData = data;
		serverInfoText.text = data.gameName;
        slotInfo.text = data.connectedPlayers.ToString("D2") +"/"+ data.playerLimit.ToString("D2");
		pingText.text = string.Empty;
		StartCoroutine (GetLatency());
	}

	IEnumerator GetLatency()
	{
		string ip = string.Empty;

		// translate the ip from byte to string
		for (int i=0; i<myHostData.ip.Length ;i++)
			ip += myHostData.ip[i];

		Ping ping = new Ping (ip);
		float startTime = Time.time;

		// Waits at most 2 seconds of game time; an unfinished ping leaves the ping text empty.
		while (!ping.isDone && Time.time - startTime < 2.0f)
			yield return null;

		if (ping.isDone)
			pingText.text = ping.time + "ms";
	}

	public void JoinHost()
	{
		MasterServerMatch.instance.infoPanel.Show("Connecting...","Cancel",null);
		Network.Connect (myHostData);
	}
}
