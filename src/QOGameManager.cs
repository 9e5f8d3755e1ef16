/*
 * Runs the round cycle of a networked game over Unity's legacy NetworkView RPCs. StartMSGame
 * resets the planes, picks solo or multiplayer mode from the plane count and starts the matching
 * GameManager flow. EndMSGame tears down the enemy spawner and starts a coroutine that credits the
 * winner, shows an ending panel, counts down and loops back through CheckRestartGame and
 * StartLanGame into StartMSGame. Most RPC methods do their local work first and then, on the
 * view's owner or the server, send the same call to the other peers, so one call reaches every
 * peer. Static startTime and endTime feed gameTime and gameScore.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityStandardAssets.Network;


//the script manage all logic of online game.
public class QOGameManager : MonoBehaviour {
	public static bool noMonster = false;
	/// <summary>
	/// Assigned in Awake, so the most recently awakened manager is the one others reach.
	/// </summary>
	public static QOGameManager instance;


	public GameObject enemySpawnerPrefab;
	/// <summary>
	/// Network-instantiated in each multiplayer round, then destroyed and nulled in EndMSGame; solo
	/// rounds leave it null.
	/// </summary>
	public GameObject myEnemySpawner;
	
	public bool isInSingleEndingPanel = false;
	/// <summary>
	/// True from EndMSGame until the next StartMSGame completes.
	/// </summary>
	private bool _isInEndingPanel = false;
	public bool isInEndingPanel {
		get {return _isInEndingPanel;}
	}

	/// <summary>
	/// Defaults to true, is set false on a non-owning peer in Start, and is recomputed every round;
	/// listeners of the event below are notified after each of these changes.
	/// </summary>
	public static bool isSingleGame = true;
	public static event UnityAction decidedIsSingleGameEvent;
	
	/// <summary>
	/// Filled by RPCSetPlayerCount, which StartMSGame sends with RPCMode.All so the caller gets it
	/// too.
	/// </summary>
	public int gameRoundPlayerCount = 0;

	public int serverFlyerItemId;
	public int serverWorldIndex;

	/// <summary>
	/// Makes the server send its flyer and world only in the first round this manager starts; later
	/// rounds keep that world.
	/// </summary>
	bool isWorldSetted = false;

	/// <summary>
	/// With weapons on, the first plane still in the Gaming state counts as winner; when none
	/// is alive, the one that survived longest. The stored value is used only when weapons are off.
	/// </summary>
	public static MSOnlinePlane lastWinner {
		get {
			if(MSOnlinePlane.useWeapon){
				
				foreach(MSOnlinePlane plane in MSOnlinePlane.allPlanes){
					if(plane.myStats == MSOnlinePlane.PlaneStats.Gaming)
						return plane;
				}
				// FirstOrDefault yields null when the list is empty, which is why callers check
				// lastWinner for null.
				return MSOnlinePlane.allPlanes.OrderByDescending(plane => plane.score).FirstOrDefault();
			}
			else{
				return _lastWinner;
			}
		}
		set {_lastWinner = value;}
	}
	
	static MSOnlinePlane _lastWinner;

	[SerializeField]
	private bool _debugMode = false;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// A peer that does not own the view is always in a multiplayer session, so listeners hear
		// this before any round starts.
		if(!GetComponent<NetworkView>().isMine)
		{
			isSingleGame = false;
			if (decidedIsSingleGameEvent != null)
			{
				decidedIsSingleGameEvent();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp (KeyCode.Escape))
		{
			// QuitGame is passed as the callback of the confirmation dialog.
			UIConfirm.ShowAsk(
				StringHelper.Localize("Are you sure to quit the current game?"),
				QuickOnlineGameManager.instance.QuitGame);
		}
	}

	//start a online game
	public void StartMSGame(){
		if(_debugMode)
			Debug.Log("StartQOGame()");
		// Runs first so music, object reset, startTime and game state are set on all peers before
		// the planes are reset.
		RPCPrepareRestartLanGame();


		// Win counts are zeroed only when a player has joined, and the flag is cleared so this
		// happens once per join.
		if(QuickOnlineGameManager.instance.hasNewPlayer){
			ResetRounds();
			QuickOnlineGameManager.instance.hasNewPlayer = false;
		}

		if(isWorldSetted == false)
		{
			if(Network.isServer)
			{
				// set world on server
				serverFlyerItemId = FlyerManager.currentFlyerItem.id;
				serverWorldIndex = ExpansionManager.curActiveWorldIndex;
				RPCSetGameWorld(serverFlyerItemId, serverWorldIndex);
			}
			
			isWorldSetted = true;			
		}
		
		//reset planes
		foreach(MSOnlinePlane one in MSOnlinePlane.allPlanes){
			one.RPCResetOnlinePlane();
		}
		
		// Computed after the planes are reset and before the event and the branch below: one plane
		// gives a solo round, three give a multiplayer round.
		isSingleGame = MSOnlinePlane.allPlanes.Count <= 1;
		
		if (decidedIsSingleGameEvent != null)
		{
			decidedIsSingleGameEvent();
		}
		
		GetComponent<NetworkView>().RPC("RPCSetPlayerCount",RPCMode.All, MSOnlinePlane.allPlanes.Count);
		if(isSingleGame){
			UIEmotions.Hide();
			ObjectsGenerator.instance.SetBulletTarget(QuickOnlineGameManager.instance.myPlane.transform);
			UIGamePlay.Toggle(true);
			GameManager.StartSingleGame();
		}else{
			RPCToggleEmotion(true);
			// Network.Instantiate spawns the spawner on every peer; the reference is kept so
			// EndMSGame can destroy it.
			myEnemySpawner = Network.Instantiate(enemySpawnerPrefab, Vector3.zero, Quaternion.identity, 0) as GameObject;
			GameManager.StartMultiGame();
		}
		
		TokenManager.Reset();
		_isInEndingPanel = false;
	}

	//end the online games
	public void EndMSGame()
	{
		if(_debugMode) 
			Debug.Log("QOGameManager:EndMSGame()");

		_isInEndingPanel = true;

		//destroy the weapon slots
		if(myEnemySpawner != null)
		{
			// The loot is removed through the component while the object still exists, before the
			// networked destroy.
			myEnemySpawner.GetComponent<MSOnlineEnemySpawner>().DestroyWeaponLoot();
			Network.Destroy(myEnemySpawner);
			myEnemySpawner = null;
		}

		RPCPrepareEndMSGame();
		UIGamePlay.Toggle(false);

		StartCoroutine(ServerEndLanGameCoroutine());
	}
	
	//display the end-game panel
	IEnumerator ServerEndLanGameCoroutine()
	{
		// Only a multiplayer round credits a winner; a winner with totalWinCount 2 is sent 3.
		if (!isSingleGame && lastWinner != null)
		{
			int winCounts = lastWinner.totalWinCount + 1;
			lastWinner.RPCSetWinRounds(winCounts);
		}

		// Runs after the credit above, because lastWinner reads allPlanes when weapons are on.
		MSOnlinePlane.CleanAllPlaneList();

		foreach(MSOnlinePlane opc in MSOnlinePlane.allPlanes)
		{
			opc.HideAllPlane();
		}

		// Freezes endTime, so gameScore becomes endTime minus startTime: a round started at 10s
		// and ended at 70s scores 60.
		RPCSetEndTimer();
		
		if(isSingleGame)
		{
			GameManager.EndSingleGame();
			
			// A solo round whose plane list now holds several planes rolls into a new round, which
			// StartMSGame recomputes as multiplayer.
			if(MSOnlinePlane.allPlanes.Count > 1)
			{
				//Show front page
				RPCToggleFrontPage();

				// Shows 3, 2 and 1 at one-second steps, then clears the text before restarting.
				for(int i=3; i>0; --i)
				{
					RPCShowBottomText(StringHelper.Localize("Game restarts in {0}s",i));
					yield return new WaitForSeconds(1);
				}

				RPCShowBottomText(string.Empty);
				
				CheckRestartGame();
			}
			else{
				// A solo player with no one else stays on the single ending panel; no restart is
				// started here.
				yield return new WaitForSeconds(0.5f);
				isInSingleEndingPanel = true;
				UISingleEnding.Toggle(true);
			}
		}
		else
		{
			GameManager.EndMultiGame();
			MSOnlinePlane.ResetReady();

			RPCShowEndingPanel(GameManager.finalGameTime);
			
			for(int i=3; i>0; --i)
			{
				RPCShowBottomText(StringHelper.Localize("Game restarts in {0}s",i));
				yield return new WaitForSeconds(1);
			}
			
			RPCShowBottomText(string.Empty);
			
			// Set before the restart so StartLanGame hides the multiplayer ending panel instead of
			// the solo one.
			isSingleGame = false;
			CheckRestartGame();
		}
	}

	/// <summary>
	/// The Rpc-prefixed helpers apply the change locally, then send it to the others;
	/// OthersBuffered stores the call so peers joining later also receive it.
	/// </summary>
	public void RpcShowGeneralInfo(string info)
	{
		GeneralLabel.SetInfo(info, false);
		GetComponent<NetworkView>().RPC("RPCShowGeneralInfo", RPCMode.OthersBuffered, info);
	}

	//RPC to show label information
	[RPC]
	public void RPCShowGeneralInfo(string info)
	{
		GeneralLabel.SetInfo(info, false);
	}

	public void RpcHideGenralLabel()
	{
		GeneralLabel.HideText();
		// Buffered too, so a late joiner replays the hide after the buffered show call.
		GetComponent<NetworkView>().RPC("RPCHideGeneralLable", RPCMode.OthersBuffered);
	}

	//RPC to hide label information
	[RPC]
	public void RPCHideGeneralLable()
	{
		GeneralLabel.HideText();
	}

	/// <summary>
	/// Sent unbuffered, so only peers already connected see the page; each peer resolves lastWinner
	/// from its own plane list.
	/// </summary>
	public void RpcShowFinalWinnerPage()
	{
		// local
		UIEndingPanel.instance.ShowFinalWinnerPage(lastWinner);
		
		// rpc
		GetComponent<NetworkView>().RPC("RPCShowFinalWinnerPage", RPCMode.Others);
	}
	
	// entirely RPC
	[RPC]
	public void RPCShowFinalWinnerPage()
	{
		UIEndingPanel.instance.ShowFinalWinnerPage(lastWinner);
	}

	public void RpcHideRoundWinnerPanel()
	{
		// local
		UIEndingPanel.instance.HideFinalWinnerPage();
		
		// rpc
		GetComponent<NetworkView>().RPC("RPCHideRoundWinnerPanel", RPCMode.Others);
	}
	
	// entirely RPC
	[RPC]
	public void RPCHideRoundWinnerPanel()
	{
		UIEndingPanel.instance.HideFinalWinnerPage();
	}


	//check if the current game should be restarted
	public void CheckRestartGame()
	{
		if(_debugMode) 
			Debug.Log("QOGameManager:CheckRestartGame()");
		// Goes straight to StartLanGame with no further condition.
		StartLanGame();
	}
	
	//start a the game
	public void StartLanGame()
	{
		if(_debugMode) 
			Debug.Log("QOGgameManager:StartLanGame()");
		// Enemies are cleared and the panel is hidden on all peers before plane numbers are reset
		// and the next round starts.
		RPCDespawnAllEnemy();

		if(isSingleGame){
			UISingleEnding.Toggle(false);
			isInSingleEndingPanel = false;
		}else{
			RPCHideEndingPanel();

		}

		MSOnlinePlane.ResetPlaneNumber();

		StartMSGame();
	}

	//method to prepare begining a new round
	[RPC]
	public void RPCPrepareRestartLanGame()
	{
		PrepareRestartLanGame();
		
		// Only the owner forwards, so receiving peers run the local part without sending the call
		// again.
		if(GetComponent<NetworkView>().isMine)
			GetComponent<NetworkView>().RPC("RPCPrepareRestartLanGame",RPCMode.Others);
	}
	
	private void PrepareRestartLanGame()
	{
		AudioManager.PlayActionMusic();

		ObjectsGenerator.Reset();

		// Static base for gameTime and gameScore.
		startTime = Time.time;
		
		GameManager.SetStart(true);
		
		UISingleEnding.Toggle(false);
		
		StateManager.Set (State.LanGame);
	}
	
	//method to prepare ending the current new round
	[RPC]
	public void RPCPrepareEndMSGame()
	{
		AudioManager.StopActionMusic();

		CoinsGenerator.DespawnAllCoins();
		
		// Here the server, not the view owner, forwards to the others.
		if(Network.isServer)
		{
			GetComponent<NetworkView>().RPC("RPCPrepareEndMSGame", RPCMode.Others);
		}
	}
	
	//remove all enemies currently in the game
	[RPC]
	public void RPCDespawnAllEnemy()
	{
		ObjectsGenerator.ClearScreen();
		
		if(GetComponent<NetworkView>().isMine)
			GetComponent<NetworkView>().RPC("RPCDespawnAllEnemy",RPCMode.Others);
	}
	
	//hide the ending panel
	[RPC]
	public void RPCHideEndingPanel()
	{
		UIMultiEnding.Hide();
		
		if(GetComponent<NetworkView>().isMine)
			GetComponent<NetworkView>().RPC("RPCHideEndingPanel",RPCMode.Others);
	}
	
	//show the ending panel
	[RPC]
	public void RPCShowEndingPanel(float winnerScore)
	{
		MSOnlinePlane.ResetReady();
		
		UIEmotions.Hide();

		UIMultiEnding.Show();
		
		if(GetComponent<NetworkView>().isMine)
			GetComponent<NetworkView>().RPC("RPCShowEndingPanel",RPCMode.Others,winnerScore);
	}

	//show the rest time of the current round
	[RPC]
	public void RPCShowTimer(){
		MasterServerMatch.instance.msTimer.ShowTimer();
		
		if(GetComponent<NetworkView>().isMine)
			GetComponent<NetworkView>().RPC("RPCShowTimer",RPCMode.Others);
	}
	
	//method to set the end-timer of the current game
	[RPC]
	public void RPCSetEndTimer(){
		StateManager.Set (State.LanGameEnding);
		endTime = Time.time;
		if(GetComponent<NetworkView>().isMine)
			GetComponent<NetworkView>().RPC("RPCSetEndTimer",RPCMode.Others);
	}
	
	/// <summary>
	/// Applies the server's flyer and world choice; the server forwards it buffered so peers
	/// joining later get the same world.
	/// </summary>
	[RPC]
	public void RPCSetGameWorld(int flyerID, int worldID)
	{
		serverFlyerItemId = flyerID;
		serverWorldIndex = worldID;
		
		FlyerItem flyer = FlyerDatabase.GetItem(
			serverFlyerItemId);
		
		// An unknown id returns before the flyer or world changes, and the server does not forward
		// it in that case.
		if (flyer == null)
		{
			Debug.LogWarning(string.Format(
				"QOGameManager:OnStartClient - Flyer item not found for serverFlyerItemId={0}",
				serverFlyerItemId));
			return;
		}
		
		FlyerManager.SetFlyer(FlyerDatabase.GetItem(serverFlyerItemId), false);
		if (LobbyManager.isTVOSConnection)
			TVOSClientController.SetFlyerSprite(FlyerManager.currentFlyerItem.sprite);
		
		ExpansionManager.ChangeWorld(serverWorldIndex, false);
		
		if(Network.isServer)
		{
			GetComponent<NetworkView>().RPC("RPCSetGameWorld",RPCMode.OthersBuffered,flyerID, worldID);
		}
	}
	
	[RPC]
	public void RPCShowBottomText(string info)
	{
		UIBottomText.Set(info);
		
		if(Network.isServer)
		{
			GetComponent<NetworkView>().RPC("RPCShowBottomText",RPCMode.Others,info);
		}
	}
	
	[RPC]
	public void RPCShowBottomTextPeriod(string info, float duration)
	{
		UIBottomText.SetDuration(info,duration);
		
		if(Network.isServer)
		{
			GetComponent<NetworkView>().RPC("RPCShowBottomTextPeriod",RPCMode.Others,info,duration);
		}
	}
	
	public void ResetRounds()
	{
		foreach(MSOnlinePlane one in MSOnlinePlane.allPlanes){
			// Each plane zeroes its own win count through its own RPC.
			one.RPCResetWinRounds();
		}
	}
	
	[RPC]
	//method to show the front page (single-player mode)
	public void RPCToggleFrontPage(){
		UISingleEnding.Toggle(true);
		
		if(Network.isServer){
			GetComponent<NetworkView>().RPC("RPCToggleFrontPage",RPCMode.Others);
		}
	}
	
	[RPC]
	public void RPCToggleEmotion(bool isShown){
		if(isShown)
			UIEmotions.Show();
		else
			UIEmotions.Hide();
		
		if(Network.isServer){
			GetComponent<NetworkView>().RPC("RPCToggleEmotion",RPCMode.Others,isShown);
		}
	}
	
	int _lanGameRounds = 3;
	
	static float startTime;
	static float endTime;
	
	[RPC]
	public void RPCSetPlayerCount(int num){
		gameRoundPlayerCount = num;
	}

	public static float gameTime {
		// Live elapsed time since the round's prepare step, unlike gameScore, which is fixed once
		// the end timer is set.
		get {return Time.time - startTime;}
	}
	public static float gameScore {
		get {return endTime - startTime;}
	}

	int _roundsPlayed = 0;
}
