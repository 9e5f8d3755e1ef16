/*
 * Runs the server's match loop and relays its match state to clients over one NetworkView, mostly
 * as RPCs to the other peers. StartMSGame clears the clients, resets every plane and spawns a
 * fresh enemy spawner. EndMSGame tears that spawner down and starts a coroutine that awards the
 * round, shows the ending panel, counts down and then calls CheckRestartGame, which starts the
 * next round if any plane remains. The static start and end times feed gameTime and gameScore on
 * both the server and the clients, and the static instance points at the most recently awoken
 * manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DSGameManager : MonoBehaviour
{
    //******************************** static property ********************************
    public static DSGameManager instance = null;





    //******************************** instance property ********************************
    private const float DELAY_ENDING_PANEL_SHOW = 1.2f;
    /// <summary>
    /// StartMSGame sets this from the plane count. Start clears it on a peer that does not own the
    /// view, and the ending coroutine clears it after each countdown.
    /// </summary>
    public bool isSingleGame = true;
    /// <summary>
    /// True from EndMSGame until the next StartMSGame or StopMSGame. DedicateServer reads it so
    /// that one round is not ended twice.
    /// </summary>
    [SerializeField]
    private bool _isInEndingPanel;
    /// <summary>
    /// Every RPC this class sends goes through this view, so Start must run before any round
    /// starts.
    /// </summary>
    private NetworkView _myNetworkView;
    public GameObject enemySpawnerPrefab;
    /// <summary>
    /// The spawner of the current round. It is null after StopMSGame or EndMSGame until StartMSGame
    /// spawns the next one.
    /// </summary>
    public GameObject myEnemySpawner;
    public bool isInSingleEndingPanel = false;  //Ending panel for single mode
    public bool isInEndingPanel                 //Ending panel for multiplayer
    {
        get { return _isInEndingPanel; }
        private set { _isInEndingPanel = value; }
    }
    /// <summary>
    /// Holds the plane count sent at round start. A value of exactly 1 makes clients show the
    /// waiting message and spawn robots.
    /// </summary>
    public int gameRoundPlayerCount = 0;
    public int serverFlyerItemId;
    public int serverWorldIndex;
    private bool isWorldSetted = false;



    //******************************** static property ********************************
    public static MSOnlinePlane lastWinner
    {
        get
        {
            if (MSOnlinePlane.allPlanes == null || MSOnlinePlane.allPlanes.Count < 1) return null;

            // Strict greater-than keeps the earlier plane on a tie. For scores 5, 7 and 7, the
            // second plane wins.
            _lastWinner = MSOnlinePlane.allPlanes[0];

            foreach (MSOnlinePlane opc in MSOnlinePlane.allPlanes)
            {
                if (opc.score > _lastWinner.score)
                {
                    _lastWinner = opc;
                }
            }

            return _lastWinner;
        }
    }
    private static MSOnlinePlane _lastWinner = null;
    /// <summary>
    /// Elapsed time since startTime, which StartMSGame sets on the server and PrepareRestartLanGame
    /// sets on clients.
    /// </summary>
    public static float gameTime { get { return Time.time - startTime; } }
    /// <summary>
    /// Length of the last round. For example, a start at 10 s and an end at 55 s give 45.
    /// </summary>
    public static float gameScore { get { return endTime - startTime; } }
    [SerializeField]
    private bool _debugMode = false;
    /// <summary>
    /// Static, so the times are shared across instances and survive a respawned manager.
    /// </summary>
    private static float startTime;
    private static float endTime;
     
    //**************************************************** instance method ****************************************************
    void Awake()
    {
        instance = this;
    }

    //**************************************************** instance method ****************************************************
    void Start()
    {
        _myNetworkView = GetComponent<NetworkView>();
        if (_myNetworkView == null) Debug.LogError("DSGameManager:Start() -> Cannot get NetworkView, check prefab for the missing component.");
       
        // Clients do not own this view, because DedicateServer spawns it with Network.Instantiate
        // on the server, so each client starts in multiplayer mode.
        if (_myNetworkView.isMine == false) 
        {
            isSingleGame = false;
        }
    }

    //**************************************************** instance method ****************************************************
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // QuitGame runs only when the player confirms.
            UIConfirm.ShowAsk(StringHelper.Localize("Are you sure to quit the current game?"), QuickOnlineGameManager.instance.QuitGame, null);
        }

        // S and R are hotkeys that work only on the server. R goes through CheckRestartGame, so it
        // does nothing when no planes exist.
        if (Network.isServer && Input.GetKeyUp(KeyCode.S))
        {
            StartMSGame();
        }

        if (Network.isServer && Input.GetKeyUp(KeyCode.R))
        {
            RestartLanGame();
        }
    }

    //**************************************************** instance method ****************************************************
    public void StartMSGame()
    {
        if (_debugMode) Debug.Log("DSGameManager:StartMSGame()");

        // Clients clear enemies and close the old ending panel before the restart RPC resets their
        // scene.
        _myNetworkView.RPC("RPCDespawnAllEnemy", RPCMode.Others);
        _myNetworkView.RPC("RPCHideEndingPanel", RPCMode.Others);

        // Plane numbers are reset before each plane is reset below.
        MSOnlinePlane.ResetPlaneNumber();

        // Only clients act on this, because PrepareRestartLanGame returns at once on the server.
        _myNetworkView.RPC("RPCPrepareRestartLanGame", RPCMode.Others);

        startTime = Time.time;

        // Win counts are kept across rounds unless a player connected since the last start. In
        // that case every count is reset once and the flag is cleared.
        if (DedicateServer.hasNewPlayer)
        {
            ResetRounds();
            DedicateServer.hasNewPlayer = false;
        }

        foreach (MSOnlinePlane opc in MSOnlinePlane.allPlanes)
        {
            opc.ServerResetOnlinePlane();
        }

        // A restart during a running round first takes away that round's spawner and its loot.
        if (myEnemySpawner != null)
        {
            myEnemySpawner.GetComponent<MSOnlineEnemySpawner>().DestroyWeaponLoot();
            Network.Destroy(myEnemySpawner);
        }
        // Group 0 spawns a new spawner for this round on every peer.
        myEnemySpawner = Network.Instantiate(enemySpawnerPrefab, Vector3.zero, Quaternion.identity, 0) as GameObject;
        // One plane means single mode, in which the ending coroutine awards no win. Two or more
        // planes mean multiplayer.
        if (MSOnlinePlane.allPlanes.Count > 1)
        {
            isSingleGame = false;
        }
        else
        {
            isSingleGame = true;
        }


        // RPCMode.All also runs this on the server, so its own gameRoundPlayerCount matches the
        // clients.
        _myNetworkView.RPC("RPCSetPlayerCount", RPCMode.All, MSOnlinePlane.allPlanes.Count);
        _myNetworkView.RPC("RPCToggleEmotion", RPCMode.Others, true);

        // Clearing the flag last lets DedicateServer's end check act on the new round.
        isInEndingPanel = false;
    }

    //**************************************************** instance method ****************************************************
    public void StopMSGame()
    {
        if (_debugMode) Debug.Log("DSGameManager:StopMSGame()");

        // Stops the ending coroutine so that no countdown or restart follows after the last player
        // has left.
        StopAllCoroutines();

        if (myEnemySpawner != null)
        {
            myEnemySpawner.GetComponent<MSOnlineEnemySpawner>().DestroyWeaponLoot();

            Network.Destroy(myEnemySpawner);
            myEnemySpawner = null;
        }

        isInSingleEndingPanel = false;
        isInEndingPanel = false;
    }

    //**************************************************** instance method ****************************************************
    public void EndMSGame()
    {
        if (_debugMode) Debug.Log("DSGameManager:EndMSGame()");
        // Set first so that repeated end checks during teardown see the round as ended.
        isInEndingPanel = true;

        if (myEnemySpawner != null)
        {
            myEnemySpawner.GetComponent<MSOnlineEnemySpawner>().DestroyWeaponLoot();

            // Destroy RPCs from spawner as well before destroying spawner
            NetworkView spawnerNetView = myEnemySpawner.GetComponent<NetworkView>();
            // Unity removes the buffered RPCs of the spawner's view so that players who join later
            // do not replay them.
            if (spawnerNetView != null) Network.RemoveRPCs(spawnerNetView.viewID);

            Network.Destroy(myEnemySpawner);
            myEnemySpawner = null;
        }
        // Clients stop the action music and despawn coins.
        _myNetworkView.RPC("RPCPrepareEndMSGame", RPCMode.Others);

        StartCoroutine(ServerEndLanGameCoroutine());
    }

    //**************************************************** instance method ****************************************************
    private IEnumerator ServerEndLanGameCoroutine()
    {
        // A win is counted only in multiplayer. A winner with 2 wins is set to 3.
        if (!isSingleGame && lastWinner != null)
        {
            int winCounts = lastWinner.totalWinCount + 1;
            lastWinner.RPCSetWinRounds(winCounts);
        }

        MSOnlinePlane.CleanAllPlaneList();
        foreach (MSOnlinePlane opc in MSOnlinePlane.allPlanes)
        {
            opc.ServerHideAllPlane();
            opc.RPCCleanAllPlaneList();
        }

        _myNetworkView.RPC("RPCSetEndTimer", RPCMode.Others);
        endTime = Time.time;


        _myNetworkView.RPC("RPCToggleEmotion", RPCMode.Others, false);
        // The panel appears 1.2 s after the end, and the countdown then adds 3 s.
        yield return new WaitForSeconds(DELAY_ENDING_PANEL_SHOW);

        _myNetworkView.RPC("RPCShowEndingPanel", RPCMode.Others);


        // Sends 3, 2 and 1, one per second, and then an empty text to clear the label.
        for (int i = 3; i > 0; i--)
        {
            _myNetworkView.RPC("RPCShowBottomText", RPCMode.Others, "Game restarts in {0}s", i);
            yield return new WaitForSeconds(1f);
        }
        _myNetworkView.RPC("RPCShowBottomText", RPCMode.Others, string.Empty, 0);
        // Reset here because StartMSGame decides the mode again from the plane count.
        isSingleGame = false;

        CheckRestartGame();
    }

    //**************************************************** instance method ****************************************************
    public void CheckRestartGame()
    {
        if (_debugMode) Debug.Log("QOGameManager:CheckRestartGame()");

        // With no planes left, no round is started.
        if (MSOnlinePlane.allPlanes.Count < 1) return;

        StartMSGame();
    }

    //**************************************************** instance method ****************************************************
    public void ResetRounds()
    {
        if (_debugMode) Debug.Log("DSGameManager:ResetRounds()");

        foreach (MSOnlinePlane opc in MSOnlinePlane.allPlanes)
        {
            // Each plane resets its own win count through its RPC.
            opc.RPCResetWinRounds();
        }
    }

    //**************************************************** instance method ****************************************************
    private void PrepareRestartLanGame()
    {
        // Runs only on clients, for the client side of a restart.
        if (Network.isServer) return;
        AudioManager.PlayActionMusic();

        ObjectsGenerator.Reset();
        startTime = Time.time;

        GameManager.SetStart(true);

        UISingleEnding.Toggle(false);

        StateManager.Set(State.LanGame);
        UIMiddleText.Hide();
    }

    #region RPC instance method
    //This RPC function cannot be called as a routy function. Use as a client RPC to restart the game.
    [RPC]
    public void RPCPrepareRestartLanGame()
    {
        PrepareRestartLanGame();
    }

    [RPC]
    public void RPCPrepareEndMSGame()
    {
        AudioManager.StopActionMusic();
        CoinsGenerator.DespawnAllCoins();
    }

    //Remote clientRPC to despawn all enemies.
    [RPC]
    public void RPCDespawnAllEnemy()
    {
        ObjectsGenerator.ClearScreen();
    }

    //Remote clientRPC to show unique game ending panel.
    [RPC]
    public void RPCShowEndingPanel()
    {
        UIMultiEnding.Show();
    }

    //Remote clientRPC to hide unique game ending panel.
    [RPC]
    public void RPCHideEndingPanel()
    {
        UIMultiEnding.Hide();

        // Hiding the panel also removes every robot, including robots from the single-player
        // waiting mode.
        RobotMaker.DestroyAllRobots();
    }

    /// <summary>
    /// /Remote clientRPC to setup game ending time.
    /// This gives client a notification of gameending start.
    /// </summary>
    [RPC]
    public void RPCSetEndTimer()
    {
        StateManager.Set(State.LanGameEnding);
        endTime = Time.time;
    }

    //RPC call to setup flyer and world info between server and client
    [RPC]
    public void RPCSetGameWorld(int flyerID, int worldID)
    {
        serverFlyerItemId = flyerID;
        serverWorldIndex = worldID;

        FlyerItem fi = FlyerDatabase.GetItem(serverFlyerItemId);
        // If the flyer is missing, the method returns before it changes the world or forwards the
        // RPC to clients.
        if (fi == null)
        {
            Debug.LogWarning(string.Format("QOGameManager:OnStartClient - Flyer item not found for serverFlyerItemId={0}", serverFlyerItemId));
            return;
        }
        else
        {
            FlyerManager.SetFlyer(FlyerDatabase.GetItem(serverFlyerItemId), false);

            if (UnityStandardAssets.Network.LobbyManager.isTVOSConnection == true)
            {
                TVOSClientController.SetFlyerSprite(FlyerManager.currentFlyerItem.sprite);
            }
        }

        ExpansionManager.ChangeWorld(serverWorldIndex, false);

        // Only the server forwards this, and it buffers the call so later joiners get the same
        // flyer and world. Clients do not forward it, so the call does not loop.
        if (Network.isServer) _myNetworkView.RPC("RPCSetGameWorld", RPCMode.OthersBuffered, flyerID, worldID);
    }

    //RPC call to show bottom text info
    [RPC]
    public void RPCShowBottomText(string txt, int i)
    {
        // The localized text is wrapped in NGUI colour markup for white.
        UIBottomText.Set(string.Format("[FFFFFF]{0}[-]", StringHelper.Localize(txt, i)));
    }

    //RPC call to show bottom text info for duration
    [RPC]
    public void RPCShowBottomTextPeriod(string txt, float duration)
    {
        UIBottomText.SetDuration(txt, duration);
    }

    public void BroadcastBottomText(string txt, float duration)
    {
        // Sent only to others, so the server does not show the text itself.
        _myNetworkView.RPC("RPCShowBottomTextPeriod", RPCMode.Others, txt, duration);
    }

    //RPC call to show top text info for duration
    [RPC]
    public void RPCShowTopTextDuration(string info, float duration)
    {
        UITopText.SetDuration(info, duration);
    }

    public void BroadcastTopText(string info, float duration)
    {
        // Like BroadcastBottomText, this is sent only to the other peers.
        _myNetworkView.RPC("RPCShowTopTextDuration", RPCMode.Others, info, duration);
    }

    //RPC call to toggle front page in single player mode
    [RPC]
    public void RPCToggleFrontPage()
    {
        UISingleEnding.Toggle(true);
    }

    //RPC call to toggle the online emotion panel
    [RPC]
    public void RPCToggleEmotion(bool isShown)
    {
        if (isShown)
        {
            UIEmotions.Show();
        }
        else
        {
            UIEmotions.Hide();
        }
    }

    //RPC call to set the playercount
    [RPC]
    public void RPCSetPlayerCount(int num)
    {
        gameRoundPlayerCount = num;
        // Called directly, so it runs locally on whichever peer received the player count.
        RPCTriggerSinglePlayer();
    }

    //RPC call to update the messages and RobotMaker state for different playercounts in round
    [RPC]
    public void RPCTriggerSinglePlayer()
    {
        // The server has no UI, so only clients react to the count.
        if (Network.isServer == false)
        {
            if (gameRoundPlayerCount == 1)
            {
                UITopText.Set(string.Format("[000000]{0}[-]", StringHelper.Localize("Other players will join shortly.")));
                // Spawns robots so that a lone player has opponents until others join.
                RobotMaker.GenerateSingleGameRobot(3);
            }
            else
            {
                UITopText.Hide();
            }
        }
    }
    #endregion

    /// <summary>
    /// These entries let a round be started, ended or restarted from the Inspector's context menu.
    /// </summary>
    [ContextMenu("StartMSGameTrigger")]
    public void StartMSGameTrigger()
    {
        StartMSGame();
    }

    [ContextMenu("EndMSGameTrigger")]
    public void EndMSGameTrigger()
    {
        EndMSGame();
    }

    [ContextMenu("RestartLanGame")]
    public void RestartLanGame()
    {
        // Goes through CheckRestartGame, so it does nothing when no planes exist.
        CheckRestartGame();
    }
}
