/*
 * Runs quick-match online play on Unity's legacy networking. Start sets the master server and NAT
 * facilitator addresses once per process, and StartQuickGame then runs QuickMatchCoroutine. In
 * practice mode that coroutine hosts a private server; otherwise it polls the master server's host
 * list, pings the rooms and tries them in order of latency, and it hosts a new room when there is
 * nothing to join. Joining reaches SpawnPlayer through OnConnectedToServer, and hosting reaches it
 * through OnServerInitialized and StartGameLogic, which also spawns a QOGameManager. The host then
 * checks every frame whether any plane is still playing, so it can end the round. isConnectingFlag
 * and isConnectingSuccess form the handshake that QuickMatchCoroutine, TimeOutCoroutine and
 * OnConnectedToServer share for each join attempt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class QuickOnlineGameManager : MonoBehaviour
{
	private const string PREF_FIRST_PARTY_GAME_PLAYED = "FirstPartyGamePlayed";

	/// <summary>
	/// Seconds a join attempt waits before TimeOutCoroutine abandons it; the abandon step adds a
	/// further 0.2 s pause.
	/// </summary>
	private const float CON_DEDICATESERVER_TIMEOUT = 8f;
	/// <summary>
	/// Once this many join attempts have timed out, the match loop stops trying further rooms and
	/// reports a connection failure instead of hosting.
	/// </summary>
	private const int MAX_FAIL_DS_CONNECTION_COUNT = 2;

	#region Nested Enum
	public enum ServerRegion
	{
		SIN,
		HK,
		US,
		CN,
		Test,
	}
	#endregion

	#region Static Variable
	/// <summary>
	/// Set in Awake; static callers such as CheckRestartGame and UIEmotions reach the manager
	/// through it.
	/// </summary>
	public static QuickOnlineGameManager instance = null;

	/// <summary>
	/// Static, so it survives scene reloads and the network addresses are configured only on the
	/// first Start in the process.
	/// </summary>
	public static bool hasSetNetwork = false;

	/// <summary>
	/// The same type name is used to register hosts and to request the host list, so only rooms
	/// registered under it are matched.
	/// </summary>
	private const string serverTypeName = "NoHumanityQuickMatch";

	private const string PREFS_PRACTICE_MODE				= "PracticeMode";
	#endregion

	public ServerRegion myRegion = ServerRegion.SIN;

	private string _roomName;
	public string roomName
	{
		get
		{
			return _roomName;
		}
		private set
		{
			_roomName = value;
		}
	}

	private IEnumerator connectingTimeOutCoroutine;

	/// <summary>
	/// Persisted in PlayerPrefs; when the key has never been written, the default of 1 means
	/// practice mode.
	/// </summary>
	public static bool isPracticeMode
	{
		get
		{
			return PlayerPrefs.GetInt( PREFS_PRACTICE_MODE, 1 ) == 1;
		}

		set
		{
			PlayerPrefs.SetInt( PREFS_PRACTICE_MODE, value ? 1 : 0 );
		}
	}
	
	/// <summary>
	/// True from RequestHostList until HostListReceived arrives; while it is set,
	/// DisconnectMasterServer skips Network.Disconnect.
	/// </summary>
	private bool isRequestingHostList = false;
	
	[HideInInspector]
	public bool hasNewPlayer = false;
	private bool isQuitingGame = false;
	
	public GameObject playerPrefab;
	public GameObject qoGameManagerPrefab;
	
	[HideInInspector]
	public MSOnlinePlane myPlane;
	[HideInInspector]
	public QOGameManager qoGameManager;
	private GameObject myQOGamemanagerObj;

	/// <summary>
	/// Armed right after each JoinServer call; TimeOutCoroutine abandons the attempt only while
	/// this is set, and it clears it.
	/// </summary>
	private bool enableStartServerOnFailedConnect = false;
	private bool isConnectingFlag = false;
	private bool isConnectingSuccess = false;

	public bool autoStartGame = false;

	/// <summary>
	/// Static, so once ServerManager has returned a valid address, later GetMasterServerIp calls
	/// send no request.
	/// </summary>
	private static bool isServerIpObtained = false;

	public Dictionary<NetworkPlayer, MSOnlinePlane> playerInfo = new Dictionary<NetworkPlayer, MSOnlinePlane>();
	
	[SerializeField]
	private bool _useDevelopServer = true;
	public bool useDevelopServer
	{
		get
		{
			return _useDevelopServer;
		}
	}

	public bool startDedicateServer = true;
	
	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		// With the develop server, the region switch points the master server and the facilitator
		// at the same address with fixed ports; otherwise GetMasterServerIp may replace them once
		// its reply arrives.
		if( !hasSetNetwork )
		{
			//Set Nat ip
			if( useDevelopServer )
			{
				switch( myRegion )
				{
				case ServerRegion.SIN:
					MasterServer.ipAddress = "203.0.113.1";
					Network.natFacilitatorIP = "203.0.113.1";
					break;
				case ServerRegion.HK:
					MasterServer.ipAddress = "203.0.113.2";
					Network.natFacilitatorIP = "203.0.113.2";
					break;
				case ServerRegion.US:
					MasterServer.ipAddress = "203.0.113.3";
					Network.natFacilitatorIP = "203.0.113.3";
					break;
				case ServerRegion.CN:
					MasterServer.ipAddress = "203.0.113.4";
					Network.natFacilitatorIP = "203.0.113.4";
					break;
				case ServerRegion.Test:
					MasterServer.ipAddress = "203.0.113.5";
					Network.natFacilitatorIP = "203.0.113.5";
					break;
				//Dev
				default:
					MasterServer.ipAddress = "203.0.113.6";
					Network.natFacilitatorIP = "203.0.113.6";
					break;
				}
				
				MasterServer.port = 23466;
				Network.natFacilitatorPort = 50005;
			}

			GetMasterServerIp();

			hasSetNetwork = true;
		}
		
		// The device id becomes the room name; StartServer registers the game as
		// "<id>-<hostName>", which the join loop later splits on '-'.
		roomName = SystemInfo.deviceUniqueIdentifier;
		
		
		ExpansionManager.ChangeWorld( ExpansionManager.curActiveWorldIndex, false );
		
		//Handle game manager first party online
		if( GameManager.isJustFinishedControlTutorial )
		{
			// The flag is cleared before StartFirstGame, so a later load of this scene takes the
			// UIIntro.DestroyMe branch instead.
			GameManager.isJustFinishedControlTutorial = false;
			StartFirstGame();
		}
		else
		{
			UIIntro.DestroyMe();
		}
		
		if( startDedicateServer )
			Application.LoadLevel( "dedicateServer" );
		
		
		if( autoStartGame )
			AutoStartGame();
	}

	void Update()
	{
		if( Network.isServer )
		{
			CheckAndEndGame();
		}
	}

	/// <summary>
	/// Sends the request only when no address has been obtained yet and the develop server is off;
	/// the query carries the Android bundle version code.
	/// </summary>
	private void GetMasterServerIp()
	{
		if( !isServerIpObtained && !useDevelopServer )
		{
			ServerManager.Get( "servers/1?version=" + TrackedBundleVersion.CurrentAndroidBundleVersionCode, OnGetServerIpComplete );
		}
	}
	
	/// <summary>
	/// A null table, a missing "ip" key, or an empty or invalid address leaves the addresses
	/// unchanged and isServerIpObtained false, so the next StartQuickGame asks again.
	/// </summary>
	private void OnGetServerIpComplete( Hashtable ht )
	{
		if( ht != null )
		{
			if( ht.ContainsKey( "ip" ) )
			{
				string ipAddress = ht[ "ip" ] as string;
				
				if( !string.IsNullOrEmpty( ipAddress ) && ipAddress.IsValidIP() )
				{
					Debug.Log( "QuickOnlineGameManager:OnGetServerIpComplete - IP obained as " + ipAddress );

					MasterServer.ipAddress = ipAddress;
					Network.natFacilitatorIP = ipAddress;
					
					MasterServer.port = 23466;
					Network.natFacilitatorPort = 50005;

					isServerIpObtained = true;
				}
			}
		}
	}
	
	/// <summary>
	/// A pause in multiplayer while hosting or connected quits to the main scene; practice sessions
	/// are left running.
	/// </summary>
	void OnApplicationPause()
	{
		if( !isPracticeMode )//in multiplayer
		{
			if( Network.isServer || Network.isClient )
			{
				QuitGame();
			}
		}
	}
	
	void OnDisconnectedFromServer( NetworkDisconnection info ) 
	{
		// Only clients react, and not while their own QuitGame is tearing down the connection; the
		// OK button of either dialog calls QuitGame.
		if( !Network.isServer && !isQuitingGame )
		{
			if( info == NetworkDisconnection.Disconnected )
			{
				UIConfirm.Show( StringHelper.Localize( "Connection to server lost, please check your internet connection." ), QuitGame, "OK" );
			}
			else
			{
				UIConfirm.Show( StringHelper.Localize( "Connection to server lost." ), QuitGame, "OK" );
			}
		}
	}
	
	void OnPlayerConnected( NetworkPlayer player )
	{
		if( Network.isServer )
		{
			// On the host, each new arrival resets plane numbering, and a host sitting on the
			// single ending panel restarts the round.
			MSOnlinePlane.ResetPlaneNumber();

			hasNewPlayer = true;
			
			//If in single ending panel
			if( qoGameManager.isInSingleEndingPanel )
			{
				UISingleEnding.instance.WaitAndRestartGame();
			}
		}
	}
	
	void OnPlayerDisconnected( NetworkPlayer player )
	{
		if( Network.isServer )
		{
			// Drops the departed player's buffered RPCs and network objects so later joiners do
			// not receive them, then re-checks after a delay whether the round should end.
			Network.RemoveRPCs( player );
			Network.DestroyPlayerObjects( player );
			
			if( !qoGameManager.isInEndingPanel )
			{
				StartCoroutine( CheckAndEndGameCoroutine() );
			}
		}
	}
	
	void OnMasterServerEvent( MasterServerEvent msEvent )
	{
		switch( msEvent )
		{
		case MasterServerEvent.HostListReceived:
			isRequestingHostList = false;
			break;
		}
	}
	
	/// <summary>
	/// In multiplayer the address lookup is retried before matching starts.
	/// </summary>
	public void StartQuickGame()
	{
		if( !isPracticeMode )//in multiplayer
		{
			GetMasterServerIp();
		}

		StartCoroutine( QuickMatchCoroutine() );
	}
	
	void StartFirstGame()
	{
		// Forces practice mode, so the first game after the control tutorial runs offline through
		// the normal start-button path.
		isPracticeMode = true;
		
		UIIntro.PlayIntro();
		
		UIMainMenu._instance.OnStartGameClick();
	}

	/// <summary>
	/// Outcomes of a multiplayer search: a successful join ends the coroutine; no hosts, or only
	/// closed rooms with no failed attempts, makes this player host; otherwise a message is shown
	/// and the main menu returns after 2 s.
	/// </summary>
	IEnumerator QuickMatchCoroutine()
	{
		UITop.Toggle( false, false );
		
		if( !isPracticeMode )//in multiplayer
		{
			string hint = StringHelper.Localize( "Human are the worst monsters after all..." );
			// The first party game ever shows the fixed hint and records that it was played; later
			// games use LoadingHintManager.hint.
			if( PlayerPrefs.GetInt( PREF_FIRST_PARTY_GAME_PLAYED ) == 0 )
			{
				PlayerPrefs.SetInt( PREF_FIRST_PARTY_GAME_PLAYED, 1 );
			}
			else
			{
				hint = LoadingHintManager.hint;
			}
			
			UITopText.Set( string.Format( "[000000]{0}[-]", hint ) );
			StateManager.Set( State.Gaming );
			
			ConnectingCancel.Show();
			
			UIMiddleText.Set( StringHelper.Localize( "Game starts in {0}s", 5 ) );
			const float timeout = 5f;
			
			// Clearing before the request keeps PollHostList from returning a list left over from
			// an earlier search.
			MasterServer.ClearHostList();
			MasterServerRequestHostList();
			HostData[] hostList = MasterServer.PollHostList();
			
			float timeoutTime = Time.unscaledTime + timeout;
			
			float secondLeft = timeout;
			//Wait for search
			while( hostList.Length == 0 && ( secondLeft = ( timeoutTime - Time.unscaledTime ) ) > 0f )
			{
				// Unscaled time keeps the countdown independent of timeScale; for example, 3.2 s
				// left is shown as 4 by CeilToInt.
				UIMiddleText.Set( StringHelper.Localize( "Game starts in {0}s", Mathf.CeilToInt( secondLeft ) ) );
				yield return null;
				
				hostList = MasterServer.PollHostList();
			}

			// failConCount counts timed-out joins; together with isAllRoomFull it decides which
			// outcome follows the loop.
			int failConCount = 0;
			bool isAllRoomFull = false;

			if( hostList.Length > 0 )
			{
				//Check if all room is full
				isAllRoomFull = IsAllRoomFull( hostList );

				if( !isAllRoomFull )
				{
					//Compute ping on each room and sort by ping
					UIMiddleText.Set( StringHelper.Localize( "A room is found, entering the party..." ) );
					
					List<HostDataPlus> hosts = new List<HostDataPlus>();
					
					foreach( HostData h in hostList )
					{
						HostDataPlus hp = new HostDataPlus( h );
						hosts.Add( hp );
						hp.PingHost();
					}
					
					// Ping is asynchronous; a host that has not answered within these 2 s gets
					// int.MaxValue as its lag and sorts last.
					yield return new WaitForSeconds( 2.0f );
					
					foreach( HostDataPlus hp in hosts )
					{
						hp.SetLatency();
					}
				
					hosts = hosts.OrderBy( item => item.lag ).ToList();
					
					for( int i = 0; i < hosts.Count; ++i )
					{
						// Capacity is checked again for each host, and rooms registered with the
						// comment "Close" are skipped.
						if( hosts[ i ].myHostData.connectedPlayers < hosts[ i ].myHostData.playerLimit
							&& hosts[ i ].myHostData.comment != "Close" )
						{
							string hostUDID = string.Empty;
							
							string[] subStrings = hosts[ i ].myHostData.gameName.Split( '-' );
							if( subStrings != null && subStrings.Length > 0 )
							{
								hostUDID = subStrings[0];
							}
							
							
							// The timeout ends the wait below. If OnConnectedToServer fires first,
							// it stops the timeout and clears isConnectingFlag itself, which ends
							// the wait.
							connectingTimeOutCoroutine = TimeOutCoroutine( CON_DEDICATESERVER_TIMEOUT );
							StartCoroutine( connectingTimeOutCoroutine );
							
							UIMiddleText.Set( StringHelper.Localize( "A room is found, entering the party..." ) );

							JoinServer( hosts[ i ].myHostData );
							
							enableStartServerOnFailedConnect = true;
							
							isConnectingFlag = true;
							isConnectingSuccess = false;
							
							while( isConnectingFlag )
							{
								yield return null;
							}

							// Only OnConnectedToServer sets success; the timeout path leaves it
							// false.
							if( isConnectingSuccess )
							{
								//Done, starting the game
								yield break;
							}
							else
							{
								failConCount++;
								// With a limit of 2, the second timeout ends the loop even when
								// untried rooms remain, and the "connection failed" message
								// follows.
								if( failConCount >= MAX_FAIL_DS_CONNECTION_COUNT )
								{
									break;
								}
								
								UIMiddleText.Set( StringHelper.Localize( "Connection timed out, trying another room." ) );
								
								yield return new WaitForSeconds( 1.0f );
							}
						}
					}
				}
			}
			
			ConnectingCancel.Hide();            
			MasterServer.ClearHostList();

			// No free room to join: this player hosts one.
			if( !isAllRoomFull && failConCount == 0 )
			{
				StartServer();
				yield break;
			}

			// Reached only when every room is full or at least one join timed out; a single
			// timeout with no rooms left gives the "No room is available" message.
			if( isAllRoomFull )
			{
				UIMiddleText.Set( StringHelper.Localize( "All rooms are currently full, please try again later." ) );
			}
			else
			{
				if( failConCount >= MAX_FAIL_DS_CONNECTION_COUNT )
				{
					UIMiddleText.Set( StringHelper.Localize( "Connection to server failed, please check your internet connection." ) );
				}
				else
				{
					UIMiddleText.Set( StringHelper.Localize( "No room is available, please try again later." ) );
				}
			}
			failConCount = 0;
			
			yield return new WaitForSeconds( 2f );
			
			UITopText.Hide();
			UIMiddleText.Hide();
			
			UIMainMenu.Show();
		}
		else//practice mode
		{
			// Practice needs no master server lookup; StartPractice hosts a private server.
			StateManager.Set( State.Gaming );
			StartPractice();
		}
	}

	public void MasterServerRequestHostList()
	{
		MasterServer.RequestHostList( serverTypeName );
		isRequestingHostList = true;
	}
	
	/// <summary>
	/// Stopping a pending join timeout keeps it from later calling DisconnectMasterServer on the
	/// new server.
	/// </summary>
	public void StartServer()
	{
		if( connectingTimeOutCoroutine != null )
			StopCoroutine( connectingTimeOutCoroutine );
		
		Network.maxConnections = 3;
		// Allows 3 remote connections on port 25000 with NAT punchthrough; the world index is
		// registered as the comment, so this room is never seen as "Close".
		Network.InitializeServer( 3, 25000, true );
		
		int curActiveWorldIndex = ExpansionManager.curActiveWorldIndex;
		string hostName;
		if( !string.IsNullOrEmpty( ScoreManager.myName )
			&& ScoreManager.myName != "You" )
		{
			hostName = ScoreManager.myName;
		}
		else
		{
			// Random.Range with int arguments excludes the upper bound, so the fallback names run
			// from Player1 to Player98.
			hostName = "Player" + UnityEngine.Random.Range( 1, 99 ).ToString();
		}
	
		MasterServer.RegisterHost( serverTypeName, roomName + "-" + hostName, curActiveWorldIndex.ToString() );
	}
	
	public void StartPractice()
	{
		ExpansionManager.ChangeWorld( ExpansionManager.curActiveWorldIndex, false );
		
		Network.maxConnections = -1;
		Network.InitializeServer( 0, 25000, false );
		
		// Registered under the bare room name with the comment "Close", so the join loop never
		// picks a practice server.
		MasterServer.RegisterHost( serverTypeName, roomName, "Close" );
	}
	
	/// <summary>
	/// Called both for a hosted room and for a practice server.
	/// </summary>
	void OnServerInitialized()
	{
		UIMiddleText.Hide();

		StartCoroutine( StartGameLogic() );
	}

	IEnumerator StartGameLogic()
	{
		SpawnPlayer();
		// Waits frame by frame until allPlanes is non-empty before spawning the QOGameManager;
		// CheckAndEndGame also returns early while that list is empty.
		while( MSOnlinePlane.allPlanes.Count <= 0 )
		{
			yield return null;
		}

		SpawnQOGameManager();
	}
	
	public void JoinServer( HostData hostData )
	{
		// Switches to world 0 before connecting; the result comes back through OnConnectedToServer
		// or TimeOutCoroutine.
		ExpansionManager.ChangeWorld( 0, false );
		
		Network.Connect( hostData );
	}
	
	void OnConnectedToServer()
	{
		ConnectingCancel.Hide();
		
		// Clearing the flag with success set ends QuickMatchCoroutine's wait loop through its
		// yield break.
		isConnectingSuccess = true;
		isConnectingFlag = false;
		
		UIMiddleText.Hide();

		if( connectingTimeOutCoroutine != null )
			StopCoroutine( connectingTimeOutCoroutine );
		
		SpawnPlayer();
	}
	
	/// <summary>
	/// If the attempt is still armed when the wait ends, this disconnects, pauses 0.2 s, then
	/// clears the flags as a failure; OnConnectedToServer stops it on success.
	/// </summary>
	IEnumerator TimeOutCoroutine( float duration )
	{
		yield return new WaitForSeconds( duration );
		
		if( enableStartServerOnFailedConnect )
		{
			DisconnectMasterServer();
			yield return new WaitForSeconds( 0.2f );
			
			enableStartServerOnFailedConnect = false;
			isConnectingSuccess = false;
			isConnectingFlag = false;
		}
	}
	
	void SpawnPlayer()
	{
		// Group 0 Network.Instantiate creates the plane on every peer.
		GameObject thisPlayerGO = Network.Instantiate( playerPrefab, Vector3.zero, Quaternion.identity, 0 ) as GameObject;
		
		ScreenshotCamera.SetTarget( thisPlayerGO.transform );
		
		myPlane = thisPlayerGO.GetComponent<MSOnlinePlane>();
		
		string myPlaneName = string.Empty;
		
		// Uses the player's name unless it is empty or the default "You"; otherwise it uses the
		// current flyer's localized name.
		if( !string.IsNullOrEmpty( ScoreManager.myName )
			&& ScoreManager.myName != "You" )
		{
			myPlaneName = ScoreManager.myName;
		}
		else
		{
			myPlaneName = FlyerManager.currentFlyerItem.localizedName;
		}
		
		myPlane.RPCSetUpAttributes( 0, FlyerManager.currentFlyerItem.id, 
                                   myPlaneName, myPlane.number, WeaponManager.currentWeaponItem.id, KillManager.totalKill,FlyerManager.currentFlyerItem.isComboAvaliable );
	}
	
	void SpawnQOGameManager()
	{
		// Only the host reaches this, through StartGameLogic.
		myQOGamemanagerObj = Network.Instantiate( qoGameManagerPrefab, Vector3.zero, Quaternion.identity, 0 ) as GameObject;
		qoGameManager = myQOGamemanagerObj.GetComponent<QOGameManager>();
		
		qoGameManager.StartMSGame();
	}
	
	
	/// <summary>
	/// Because isAllPlanesDied broadcasts an RPC each time it is read, the host sends one per frame
	/// while any plane is listed.
	/// </summary>
	public void CheckAndEndGame()
	{
		if( MSOnlinePlane.allPlanes.Count < 1 )
		{

			return;
		}
		
		if( isAllPlanesDied )
		{
			if( qoGameManager != null && !qoGameManager.isInEndingPanel )
			{
				qoGameManager.EndMSGame();
			}
		}
	}
	
	/// <summary>
	/// Waits 0.5 s before checking, and skips EndMSGame when the ending panel is already showing.
	/// </summary>
	public IEnumerator CheckAndEndGameCoroutine()
	{
		yield return new WaitForSeconds( 0.5f );
		
		if( !qoGameManager.isInEndingPanel && isAllPlanesDied )
		{
			if( !qoGameManager.isInEndingPanel )
				qoGameManager.EndMSGame();
		}
	}

	/// <summary>
	/// Broadcasts RPCCleanAllPlaneList to every peer, including this one, then returns false at the
	/// first non-null plane still in Gaming; an empty list or one with only null entries gives
	/// true.
	/// </summary>
	public bool isAllPlanesDied
	{
		get
		{
			myPlane.GetComponent<NetworkView>().RPC( "RPCCleanAllPlaneList", RPCMode.All );
			
			foreach( MSOnlinePlane p in MSOnlinePlane.allPlanes )
			{
				if( p != null )
				{
					if( p.myStats == MSOnlinePlane.PlaneStats.Gaming )
					{
						return false;
					}
				}
			}
			
			return true;
		}
	}

	/// <summary>
	/// Counts the same planes that isAllPlanesDied tests, but sends no RPC.
	/// </summary>
	public int PlaneAliveNum
	{
		get
		{
			int num = 0;
			
			foreach( MSOnlinePlane p in MSOnlinePlane.allPlanes )
			{
				if( p != null )
				{
					if( p.myStats == MSOnlinePlane.PlaneStats.Gaming )
					{
						num++;
					}
				}
			}
			
			return num;
		}
	}
	
	/// <summary>
	/// Returns true on an empty array. For example, rooms with 4/4 and 3/4 players give false.
	/// </summary>
	private bool IsAllRoomFull( HostData[] hostList )
	{
		for( int i = 0; i < hostList.Length; ++i )
		{
			if( hostList[ i ].connectedPlayers < hostList[ i ].playerLimit )
			{
				return false;
			}
		}
		
		return true;
	}
	
	public void UpdateCoinsGained( int num )
	{
		myPlane.UpdateTotalCoinsAward( num );
	}

	/// <summary>
	/// Logs an error and does nothing when the manager or its QOGameManager does not exist yet.
	/// </summary>
	public static void CheckRestartGame()
	{
		if( instance == null )
		{
			Debug.LogError( "QuickOnlineGameManager:CheckRestartGame - instance == null" );
			return;
		}

		if( instance.qoGameManager == null )
		{
			Debug.LogError( "QuickOnlineGameManager:CheckRestartGame - instance.qoGameManager == null" );
			return;
		}

		instance.qoGameManager.CheckRestartGame();
	}

	public void QuitGame()
	{
		// The guard means a pause, a disconnect dialog and repeated calls all lead to a single
		// teardown; the static plane list is cleared because it outlives the scene.
		if( !isQuitingGame )
		{
			isQuitingGame = true;
			
			DisconnectMasterServer();
			
			MSOnlinePlane.allPlanes.Clear();
			AudioManager.StopActionMusic();

			UnityEngine.SceneManagement.SceneManager.LoadScene( "NewMain" );
		}
	}
	
	public void DisconnectMasterServer()
	{
		//Server left
		if( myPlane != null )
		{
			myPlane.RPCDoDying( false );
		}
		
		// The host blocks new connections, disconnects unless a host list request is pending, then
		// re-registers the room as "Close" and unregisters it.
		if( Network.isServer )
		{
			Network.maxConnections = -1;
			if( !isRequestingHostList )
				Network.Disconnect();
			
			// Registered as "Close" before unregistering, so any cached host list shows the room
			// as unjoinable.
			MasterServer.RegisterHost( serverTypeName, roomName, "Close" );
			MasterServer.UnregisterHost();
		}
		else
		{
			if( !isRequestingHostList )
				Network.Disconnect();
		}
	}

	public void AutoStartGame()
	{
		StartCoroutine( AutoStartGameCoroutine() );
	}

	private IEnumerator AutoStartGameCoroutine()
	{
		// The 3 s wait is longer than the main menu's 2 s startup guard, so the start click is not
		// ignored.
		yield return new WaitForSeconds( 3.0f );

		UIMainMenu.DoStartGameClick();
	}
}

/// <summary>
/// Pairs a HostData with a measured ping so the match loop can sort rooms by lag; PingHost must run
/// before SetLatency.
/// </summary>
public class HostDataPlus
{
	private HostData _myHostData;
	public HostData myHostData
	{
		get
		{
			return _myHostData;
		}
		
		set
		{
			_myHostData = value;
		}
	}
	
	private Ping myPing;

	private int _lag;
	public int lag
	{	
		get
		{
			return _lag;
		}
		
		private set
		{
			_lag = value;
		}
	}
	
	public HostDataPlus( HostData d )
	{
		myHostData = d;
	}
	
	public void PingHost()
	{
		string ipStr = string.Empty;
		
		// HostData.ip is an array of addresses, e.g. public and private; the first one is pinged.
		for( int i = 0; i < myHostData.ip.Length && ipStr.Length == 0; ++i )
		{
			ipStr += myHostData.ip[ i ];
		}
		
		myPing = new Ping( ipStr );
	}
	
	public void SetLatency()
	{
		// A ping still running gets int.MaxValue, so that host sorts after every host that
		// answered.
		if( myPing.isDone )
		{
			lag = myPing.time;
		}
		else
		{
			lag = int.MaxValue;
		}
	}
}
