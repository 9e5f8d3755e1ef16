/*
 * Lists quick-match hosts from the master server so the player can pick one to join. Show
 * activates the panel and starts PollHostCoroutine. That coroutine clears the old slots, polls for
 * up to five seconds, adds one slot per listed host and then sets the empty-list text. The panel
 * hides itself once a connection succeeds, and a failed connection shows a notice instead. The
 * static instance is set in Awake, so Show and Hide need Awake to have run.
 */
using UnityEngine;
using System.Collections;

public class UIHostSelection : MonoBehaviour {
	
	const string serverTypeName = "NoHumanityQuickMatch";
	public static UIHostSelection instance;
	public GameObject gridHolderGO;
	public GameObject hostInfoSlotPrefab;
	
	/// <summary>
	/// Kept so the Cancel button on the connecting notice can stop the poll that is running.
	/// </summary>
	IEnumerator pollHostCoroutine;


	void Awake() {
		instance = this;
	}
	
	void Start() {
		Hide();
	}
	
	void OnConnectedToServer() {
		UIConfirm.Hide();
		Hide();
	}
	
	void OnFailedToConnect(NetworkConnectionError error) {
		UIConfirm.Show("Failed connecting to selected host. Try refresh list and reconnect.", null, "OK");
	}
	
	public void PollHostList() {
		pollHostCoroutine = PollHostCoroutine();
		StartCoroutine(pollHostCoroutine);
	}
	
	/// <summary>
	/// Does nothing when no poll has been started yet.
	/// </summary>
	public void StopPollHostList() {
		if (pollHostCoroutine != null) {
			StopCoroutine(pollHostCoroutine);
		}
	}

	public IEnumerator PollHostCoroutine() {
		UIConfirm.Show("Connecting...", StopPollHostList, "Cancel");
		foreach (Transform child in gridHolderGO.transform) {
			Destroy(child.gameObject);							
		}
		MasterServer.RequestHostList(serverTypeName);
		HostData[] hostList = MasterServer.PollHostList();

		float timeoutTime = Time.unscaledTime + 5f;
		float secondLeft = 5;
		// Polls once per frame until a list arrives or five unscaled seconds pass, so a time scale
		// of zero does not stop the timeout.
		while (hostList.Length == 0 && (secondLeft = timeoutTime - Time.unscaledTime) > 0) {
			yield return null;
			hostList = MasterServer.PollHostList();
		}
				
		if (hostList.Length > 0) {
			for (int i = 0; i < hostList.Length; i++) {
				// Hosts whose comment is "Close" are left out of the grid.
				if (hostList[i].comment != "Close") {
					GameObject newSlot = NGUITools.AddChild(gridHolderGO, hostInfoSlotPrefab);
					HostInfoSlot newHost = newSlot.GetComponent<HostInfoSlot>();
					newHost.SetData(hostList[i]);
				}
			}		
		}
		// Counts the grid's children, so an empty list or one where every host is closed shows the
		// no-room text.
		if (gridHolderGO.transform.childCount <1) {
			UIMiddleText.Set("No room is avaliable.");
		} else {
			UIMiddleText.Hide();
		}
		
		// Clears the cached list so the next poll waits for a fresh reply instead of reading this
		// one.
		MasterServer.ClearHostList();
		UIConfirm.Hide();
		gridHolderGO.GetComponent<UIGrid>().Reposition();
	}

	
	public static void Show() {
		instance.gameObject.SetActive(true);
		instance.PollHostList();
	}
	
	public static void Hide() {
		instance.gameObject.SetActive(false);
		UIMiddleText.Hide();
	}
	
	public void BackToMultiplayerMenu() {
		Hide();
		UIMultiplayerMenu.Show();
	}
	
	
	public void StartQuickGame() {
		Hide();
		UIMainMenu.DoStartGameClick();
	}

	/// <summary>
	/// Runs from the component's context menu; it waits a fixed 3.5 seconds instead of polling,
	/// then logs every host with its player count and comment.
	/// </summary>
	[ContextMenu("PrintHosts")]
	public void PrintHosts() {
		StartCoroutine (PrintHostListCoroutine());
	}

	public IEnumerator PrintHostListCoroutine() {
		MasterServer.RequestHostList(serverTypeName);
		yield return new WaitForSeconds(3.5f);
		HostData[] hostList = MasterServer.PollHostList();

		string hostListText = string.Empty;
		hostListText += "Current avaliable host: \n";
		if (hostList != null && hostList.Length > 0) {
			for (int i = 0 ; i < hostList.Length ; i++) {
				hostListText += "Name: " + hostList[i].gameName +" Players: " + hostList[i].connectedPlayers +"/" + hostList[i].playerLimit + " comment: " +hostList[i].comment+ "\n";
			}	
		} else {
			 hostListText += "Host list is EMPTY!";
		}
		
		Debug.LogError(hostListText);
		MasterServer.ClearHostList();

	}

}
