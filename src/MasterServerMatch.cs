/*
 * Runs the online match flow over Unity's legacy networking and master server. A host opens a
 * server and registers it as "Open". Other players list the registered hosts and connect, and each
 * side spawns a networked lobby entry. When the host starts the match, the listing is
 * re-registered as "Closed" and each player spawns a plane, with only the host spawning the game
 * manager. The backDelegate field holds what the back button and Escape key do on the current
 * screen and is reassigned as the player moves between host list, lobby and game.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Network;

public class MasterServerMatch : MonoBehaviour {

	/// <summary>
	/// Set in Start, so it stays null until this component's Start has run.
	/// </summary>
	public static MasterServerMatch instance;

	public UIMatchLobby uiMatchLobby;
	public LobbyInfoPanel infoPanel;

	/// <summary>
	/// The same game type is used to register and to request hosts, so only servers of this game
	/// appear in the list.
	/// </summary>
	const string typeName = "NoHumanityMasterServer";

	[SerializeField] bool isRefreshingHostList = false;
	[SerializeField] bool isRefreshServerList = false;

	/// <summary>
	/// Filled by polling two seconds after each host-list request; it can be null when nothing was
	/// polled.
	/// </summary>
	HostData[] hostList;

	public GameObject lobbyPlayerInfoPrefab;
	public GameObject playerPrefab;
	public GameObject serverInfoSlotPrefab;
	public GameObject msGameManagerPrefab;


	public RectTransform playerInfoList;
	public Transform serverList;


	public MatchPlayerInfo mylobbyInfo;
	public MSOnlinePlane myPlane;

	public UnityEngine.UI.InputField roomName;
	public string roomNameUse;

	GameObject myMSGamemanagerObj;
	public bool isInGaming = false;
	public MSGameManager msGameManager;

	public UIEndingPanel myEndingPanel;

	public MSTimer msTimer;

    void Start()
    {
        instance = this;

        // The master server and the NAT facilitator share one address, read from an environment
        // variable with a fixed fallback; only their ports differ.
        MasterServer.ipAddress = System.Environment.GetEnvironmentVariable("GAME_MASTER_SERVER") ?? "203.0.113.10";
        MasterServer.port = 23466;

        Network.natFacilitatorIP = System.Environment.GetEnvironmentVariable("GAME_MASTER_SERVER") ?? "203.0.113.10";
        Network.natFacilitatorPort = 50005;

        FlyerManager.SetFlyer(FlyerDatabase.GetItem(FlyerManager.currentFlyerItem.id), true);
        ExpansionManager.ChangeWorld(ExpansionManager.curActiveWorldIndex, false);

    }


	void Update(){
		if( Input.GetKeyUp( KeyCode.Escape ) ){
			GoBackButton();
		}
	}

	void OnDisconnectedFromServer(NetworkDisconnection info) {
		// Only clients run the end-of-game coroutine when their own connection drops.
		if( !Network.isServer ){
			StartCoroutine(UIEndingPanel.instance.StopMSGameCoroutine());
		} 
	}

	void OnPlayerDisconnected(NetworkPlayer player) {
		// disconnect server
		if ( Network.isServer ) {
			// Drops the leaving player's buffered RPCs so later joiners don't replay them, then
			// removes the objects that player instantiated.
			Network.RemoveRPCs(player);

			// destroy planes
			Network.DestroyPlayerObjects(player);

			// back to matchmaker
			if( isInGaming ){
				StartCoroutine(UIEndingPanel.instance.StopMSGameCoroutine());
			} 
		}
	}

	public void OnClickCreateGame(){
		StartServer();
	}
		

	public void StartServer(){

		// Allows three incoming connections; InitializeServer listens on port 25000 with NAT
		// punchthrough enabled.
		Network.maxConnections = 3;

		Network.InitializeServer(  Network.maxConnections, 25000, true);

		// An empty field registers the room as "New Game". The "Open" comment matters because the
		// host list hides hosts marked "Closed".
		roomNameUse = string.IsNullOrEmpty( roomName.text ) ? "New Game" : roomName.text;
		MasterServer.RegisterHost(typeName, roomNameUse, "Open");
	}

	void OnServerInitialized(){
		uiMatchLobby.ShowLobbyPanel();
		// From the lobby, back tears down the connection and returns to the matchmaker panel.
		backDelegate = BackToMainMenu;
		SpawnLobbyPlayerInfo();
	}
		
	void SpawnLobbyPlayerInfo(){
		// Network-instantiated, so connected peers get a copy of this entry; SpawnPlayer later
		// reads mylobbyInfo, so this must run first.
		GameObject myLobbyInfoGO = Network.Instantiate( lobbyPlayerInfoPrefab, Vector3.zero, Quaternion.identity, 0 ) as GameObject;
		mylobbyInfo = myLobbyInfoGO.GetComponent<MatchPlayerInfo>();
		if( mylobbyInfo == null ){
			Debug.LogError( "mylobbyInfo == null" );
		}
	}
		
	/// <summary>
	/// Goes the back button.
	/// </summary>
	public void GoBackButton(){
		// Does nothing until some screen has assigned backDelegate.
		if( backDelegate != null ){
			backDelegate();
		}
	}

	public void BackToMainMenu(){
		
		LobbyPlayerList.CheckAndHideHelpInfo();

		ClearPlayerInfoList();
		DisconnectMasterServer();
		isInGaming = false;
	}

	public void DisconnectMasterServer(){
		
		// Both sides disconnect; only a host also removes its listing from the master server.
		if( Network.isServer ){
			Network.Disconnect();
			MasterServer.UnregisterHost();
		}
		else{
			Network.Disconnect();
		}

		uiMatchLobby.ShowMatchmakerSubPanel();
	}

	public void StopMatchGame(){

		DisconnectMasterServer();

		// Static state survives the scene reload, so the plane list and player counter are reset
		// before reloading the current level.
		MSOnlinePlane.allPlanes.Clear();
		MatchPlayerInfo.playerCounter = 0;
		Application.LoadLevel( Application.loadedLevel );
	}


	public void ShowHostList(){
		uiMatchLobby.ShowServerListPanel();

		// From the host list, back only switches panels, since no connection exists yet.
		backDelegate = uiMatchLobby.ShowMatchmakerSubPanel;

		OnClickRefreshHostList();
	}

	public void OnClickRefreshHostList(){
		// The handle is kept so the loading panel's Cancel button can stop this exact coroutine
		// through StopRefreshHost.
		refreshHostListCoroutine = RefreshHostListCoroutine();
		StartCoroutine(refreshHostListCoroutine);
	}

	IEnumerator refreshHostListCoroutine;

	public void StopRefreshHost(){
		if( refreshHostListCoroutine != null ){
			StopCoroutine(refreshHostListCoroutine);
		}
	}

	public IEnumerator RefreshHostListCoroutine(){
		
		// The reply comes in asynchronously; this waits a fixed two seconds and then polls, so
		// hosts that answer later appear only on the next refresh.
		MasterServer.RequestHostList(typeName);

		// clear list
		foreach (Transform child in serverList) {
			// Destroy is deferred to the end of the frame, so removing children while iterating
			// the transform works.
			Destroy(child.gameObject);
		}

		// show loading panel
		infoPanel.Show("Connecting...", "Cancel", StopRefreshHost);
		
		yield return new WaitForSeconds(2.0f);
		hostList = MasterServer.PollHostList();
		infoPanel.gameObject.SetActive(false); // close after complete
		
		int avaliableHostCount = 0;

		if( hostList != null ){
			
			for(int i = 0; i < hostList.Length; i++){
				// Hosts that have started a match re-register as "Closed" and are left out of the
				// list.
				if( hostList[i].comment == "Closed" ){ continue; }

				GameObject serverInfo = Instantiate(serverInfoSlotPrefab, Vector3.zero, Quaternion.identity);
				serverInfo.GetComponent<ServerInfoSlot>().SetData(hostList[i]);

				serverList.GetComponent<UIGrid>().AddChild( serverInfo.transform );

				// Unit scale is set again after the slot is parented to the grid.
				serverInfo.transform.localScale = Vector3.one;


				avaliableHostCount ++;
			}
		}


		if( avaliableHostCount == 0 ){
			uiMatchLobby.ToggleNoHostHint(true);
		}
		else{
			uiMatchLobby.ToggleNoHostHint(false);
		}
	}

	public void JoinServer(HostData hostData){
		// Success arrives in OnConnectedToServer and failure in OnFailedToConnect.
		Network.Connect(hostData);
	}

	void OnConnectedToServer(){

		// Remove host info panel
		infoPanel.gameObject.SetActive(false);

		// Swithc to lobby panel
		uiMatchLobby.ShowLobbyPanel();

		SpawnLobbyPlayerInfo();

		// for client, back will lead to match maker
		backDelegate = BackToMainMenu;
	}

	void OnFailedToConnect(NetworkConnectionError error) {
		infoPanel.Show("Connection failed", "OK", null);
	}

	public void AddPlayerInfoToList( Transform newPlayer ){
		newPlayer.SetParent( playerInfoList );
	}

	public void ClearPlayerInfoList(){
		
		// destroy all player info in the list
		// server owns all player objects, so just call destroy, it will be destroyed for all clients 
		if( Network.isServer ){
			foreach (Transform child in playerInfoList) {
				Network.Destroy(child.gameObject);
			}
		}
		else{
			foreach (Transform child in playerInfoList) {
				if(child.GetComponent<NetworkView>().isMine){      // if the app don't own the objects, use Destroy, which will destroy it locally.
					Network.Destroy(child.gameObject);
				}
				else{
					Destroy(child.gameObject);
				}
				
			} 
		}
	}


	// Called when host player enter the game
	public void LobbyEnterGame(){

		// set bool
		uiMatchLobby.ToggleLobby(false);

		// only spawn planes,
		SpawnPlayer();

		// set back as stop game
		backDelegate = StopMatchGame;

		// only host spawns manager
		if( Network.isServer ){
			// Only the host creates the manager, which starts the countdown; it is
			// network-instantiated, so the other peers get a copy.
			SpawnMSGameManager();
		}

		// enable end panel
		if( UIEndingPanel.instance != null ){
			UIEndingPanel.instance.gameObject.SetActive(true);
		}
			
		// OnPlayerDisconnected checks this flag to end the match instead of only removing the
		// player.
		isInGaming = true;
	}

	void SpawnPlayer(){
		// Uses mylobbyInfo from SpawnLobbyPlayerInfo for colour, sprite, name and number, and adds
		// the equipped weapon and total kills.
		GameObject newPlaneGO = Network.Instantiate( playerPrefab, Vector3.zero, Quaternion.identity, 0 ) as GameObject;
		ScreenshotCamera.SetTarget( newPlaneGO.transform );
		myPlane = newPlaneGO.GetComponent<MSOnlinePlane>();
		myPlane.RPCSetUpAttributes( 

			mylobbyInfo.myColorIndex,
			mylobbyInfo.myPlaneSpriteId,
			mylobbyInfo.myPlayerName,
			mylobbyInfo.myNumber,
			WeaponManager.currentWeaponItem.id,
			KillManager.totalKill,
			false
		
		); 
	}
		
	void SpawnMSGameManager(){
		myMSGamemanagerObj = Network.Instantiate( msGameManagerPrefab, Vector3.zero, Quaternion.identity, 0 ) as GameObject;
		msGameManager = myMSGamemanagerObj.GetComponent<MSGameManager>();
		msGameManager.StartMSGame(); // go start ms game, countdown and enable widgets
	}
		
	public void ServerStartLanGame(){
		// -1 caps connections at those already open, so nobody new joins once the match starts;
		// the "Closed" listing hides the host for the same reason.
		Network.maxConnections = -1;
		MasterServer.RegisterHost(typeName, roomNameUse, "Closed");
		GameAnalytics.StartOnlineGameEvent(LobbyPlayerList.instance.gameRounds, LobbyPlayerList.instance.playerListContentTransform.childCount);
		mylobbyInfo.RPCLobbyEnterGame();
	}


	// comes from MSGameManager
	public void CheckAndEndGame(){
		if( isAllPlanesDied ){
			msGameManager.EndMSGame();
		}
	}


	public bool isAllPlanesDied{
		get{
			foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes) {
				// Null or destroyed entries are skipped. The result is true when no plane is in
				// the Gaming state, which includes an empty list.
				if( plane == null ) continue; // didn't find this plane, is null
				if( plane.myStats == MSOnlinePlane.PlaneStats.Gaming ){                               // still alive
					return false;
				}
			}

			return true;
		}
	}

	//Delegate for back button on MS
	public BackButtonDelegate backDelegate;
	/// <summary>
	/// Signature for backDelegate: no arguments and no result. It is assigned BackToMainMenu,
	/// ShowMatchmakerSubPanel or StopMatchGame depending on the screen.
	/// </summary>
	public delegate void BackButtonDelegate();
}
