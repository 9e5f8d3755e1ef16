using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the headless server: it registers a room with the master server, follows joins and leaves,
/// and starts or ends rounds through DSGameManager.
/// </summary>
public class DedicateServer : MonoBehaviour
{
    //******************************** static property ********************************
    public static DedicateServer instance = null;


    //******************************** instance property ********************************
    private const string serverTypeName = "NoHumanityQuickMatch"; //Unity Master Server Compatible Type 
    public ServerStat myStat
    {
        get { return _myStat; }
        private set { _myStat = value; }
    }
    private ServerStat _myStat = ServerStat.Idle;
    [HideInInspector]
    public static bool hasNewPlayer;  //Registered by OnPlayerConnected and OnPlayerDisconnected. Used by DSGameManager.StartMSGame and DSGameManager.ResetRounds
    private string _roomName;
    public GameObject dsGameManagerPrefab;
    public DSGameManager dsGameManager;
    private GameObject myDSGamemanagerObj;
    public
        Dictionary<NetworkPlayer, MSOnlinePlane>
            playersInfo =
                new Dictionary<NetworkPlayer, MSOnlinePlane>(); //keep a record of online players and their MSOnlinePlane component.

    [SerializeField]
    private bool _useDevelopServer = true; //determine if we use our develop server

    public string roomName //Randomly generated when server starts.
    {
        get { return _roomName; }
        private set { _roomName = value; }
    }
    public bool useDevelopServer
    {
        get { return _useDevelopServer; }
    }


    //**************************************************** instance method ****************************************************
    void Awake()
    {
        instance = this;
    }

    //**************************************************** instance method ****************************************************
    void Start()
    {
        // A headless server has nothing to draw, so the frame rate is kept as low as possible.
        // Update and the coroutines still run on these frames.
        QualitySettings.vSyncCount = 2;
        Application.targetFrameRate = 1;
        
        MasterServer.ipAddress = System.Environment.GetEnvironmentVariable("GAME_MASTER_SERVER") ?? "203.0.113.10"; //Master Server IP that host a master path 
        MasterServer.port = 23466; //Master server Port that host a master path

        Network.natFacilitatorIP = System.Environment.GetEnvironmentVariable("GAME_MASTER_SERVER") ?? "203.0.113.10"; //NAT punchthrough server IP used for clients to establish connection
        Network.natFacilitatorPort = 50005; //NAT punchthrough server port used for clients to establish connection

        MasterServer.dedicatedServer = true;

        string[] args = System.Environment.GetCommandLineArgs();

        // The first command-line argument, if given, replaces both the master server and NAT
        // facilitator addresses.
        if (args.Length > 1)
        {
            try
            {
                MasterServer.ipAddress = args[1];
                Network.natFacilitatorIP = args[1];
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }

        // Default room name, which StartServer replaces when the port and room arguments are
        // given.
        roomName = SystemInfo.deviceUniqueIdentifier;

        StartServer();
    }

    //**************************************************** instance method ****************************************************
    void Update()
    {
        if (MSOnlinePlane.allPlanes.Count < 1) return; //Make sure we have visual planes for game round.

        // Checks every frame for all planes dead, but only once the first round is running.
        if (Network.isServer && myStat == ServerStat.Gaming) CheckAndEndGame(); //The end condition check for multiplayer
    }

    //**************************************************** instance method ****************************************************
    //The server is configured for 4 players, with NAT use event if not connected to the internet. 
    //Clients will automatically connect if they get the connection info from Unity's Master Server.
    public void StartServer()
    {
        int port = 25000;
        string[] args = System.Environment.GetCommandLineArgs();

        // Expects the arguments as address, port, room prefix. With only one argument, args[2]
        // throws, the error is logged and the defaults stay. With port 25003 and prefix "Sky-",
        // the room is "Sky-3".
        if (args.Length > 1)
        {
            try
            {
                port = int.Parse(args[2]);
                roomName = args[3] + (port % 25000); //Port number will increase overtime to keep the uniqueness of the game room
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }
       
        Network.maxConnections = 4;
        // The room takes four clients. The third argument turns on NAT punchthrough.
        Network.InitializeServer(4, port, true);

        // The comment field is sent as "0".
        MasterServer.RegisterHost(serverTypeName, roomName, "0"); //Register this game server Racing Room to the master server.
    }

    //**************************************************** instance method ****************************************************
    void OnServerInitialized()
    {
        StartGameLogic();
    }

    //**************************************************** instance method ****************************************************
    //Track new connected players
    void OnPlayerConnected(NetworkPlayer player)
    {
        if (Network.isServer)
        {
            MSOnlinePlane.ResetPlaneNumber();
            hasNewPlayer = true;

            // The first client starts the first round. Later joiners watch in inspect mode until
            // the next round.
            if (Network.connections.Length == 1)
            {
                StartCoroutine(StartFirstGameCoroutine());
            }
            else 
            {
                StartCoroutine(SetNewPlayerInspectMode(player));
            }

            StartCoroutine(SetupNewPlayer(player));
        }
    }

    //**************************************************** instance coroutine ****************************************************
    private IEnumerator StartFirstGameCoroutine()
    {
        while (MSOnlinePlane.allPlanes.Count <= 0) yield return null;

        dsGameManager.StartMSGame();

        // Wait for the first game to complete
        while (dsGameManager.isInEndingPanel) yield return null;
        myStat = ServerStat.Gaming;
    }

    //**************************************************** instance coroutine ****************************************************
    private IEnumerator SetNewPlayerInspectMode(NetworkPlayer player)
    {
        MSOnlinePlane newPlane = null;
        // Waits until SetupNewPlayer has mapped this player's plane, then sends the inspect RPC
        // once; a player who left before that is no longer waited for.
        while (newPlane == null && System.Array.IndexOf(Network.connections, player) >= 0)
        {
            if (playersInfo.ContainsKey(player))
            {
                newPlane = playersInfo[player];
            }

            if (newPlane != null)
            {
                newPlane.GetComponent<NetworkView>().RPC("RPCInspectMode", RPCMode.Others);
            }
            yield return null;
        }
    }

    //**************************************************** instance coroutine ****************************************************
    //the client new player coroutine to bound the correct MSOnlinePlane objet to each NetworkPlayer
    private IEnumerator SetupNewPlayer(NetworkPlayer newPlayer)
    {
        MSOnlinePlane newPlane = null;
        while (newPlane == null && System.Array.IndexOf(Network.connections, newPlayer) >= 0)
        {
            // Polls every frame until the player's own plane has spawned, or the player has left.
            // Its view owner identifies it.
            for (int i = 0; i < MSOnlinePlane.allPlanes.Count; i++)
            {
                if (MSOnlinePlane.allPlanes[i].GetComponent<NetworkView>().owner == newPlayer)
                {
                    newPlane = MSOnlinePlane.allPlanes[i];
                    // Add throws on a player already present. The entry is removed in
                    // OnPlayerDisconnected.
                    playersInfo.Add(newPlayer, newPlane);
                    PlayerIdleDetector idleDetector = newPlane.gameObject.AddComponent<PlayerIdleDetector>();
                    idleDetector.Init(newPlayer, newPlane);
                    break;
                }
            }
            
            yield return null;
        }
    }

    //**************************************************** instance method ****************************************************
    //Track disconnected players
    void OnPlayerDisconnected(NetworkPlayer player)
    {
        if (Network.isServer)
        {
            Network.RemoveRPCs(player);
            Network.DestroyPlayerObjects(player);

            if (playersInfo.ContainsKey(player))
            {
                playersInfo.Remove(player);
            }

            // When no players remain, stop the game
            if (Network.connections.Length == 1)
            {
                dsGameManager.StopMSGame();
                myStat = ServerStat.Idle;
            }

            // This case of hitting only the NetworkPlayer who is in the process of leaving the game. So it's deemed to have a case that it might occur once.
            // Therefore, we put one exception condition as follows. In the EndMSGame that make sure all players are dead to call this function, there is a case that the system does not work properly
            // if it is called one more time, resulting in multiple game ending screens are displayed.
            else if (!dsGameManager.isInEndingPanel)
            {
                StartCoroutine(CheckAndEndGameCoroutine());
            }
            MSOnlinePlane.CleanAllPlaneList();
        }
    }


    #region RPC in server
    //Callback functions after server is started.
    private void StartGameLogic()
    {
        SpawnDSGameManager();
    }

    //Spawn dsGameManager and register it to dsGameManager instance.
    private void SpawnDSGameManager() 
    {
        myDSGamemanagerObj = Network.Instantiate(dsGameManagerPrefab, Vector3.zero, Quaternion.identity, 0) as GameObject;
        dsGameManager = myDSGamemanagerObj.GetComponent<DSGameManager>();
    }

    //This function checks all conditions needed to end the multiplayer game. And it triggers EndMSGame function.
    public void CheckAndEndGame()
    {
        if (MSOnlinePlane.isAllPlanesDied && !(dsGameManager.isInEndingPanel))
        {
            dsGameManager.EndMSGame();
        }
    }

    //This coroutine version of CheckAndEndGame is used when player leave the game.
    public IEnumerator CheckAndEndGameCoroutine()
    {
        // Half a second delay, so the departed player's objects are destroyed before deaths are
        // checked.
        yield return new WaitForSeconds(0.5f);
        if (!(dsGameManager.isInEndingPanel) && MSOnlinePlane.isAllPlanesDied && !(dsGameManager.isInEndingPanel))
        {
            dsGameManager.EndMSGame();
        }
    }
    #endregion




    public enum ServerStat
    {
        Idle, Gaming,
    }
}
