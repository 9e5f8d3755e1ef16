using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace UnityStandardAssets.Network {

	public partial class LangameManger : NetworkBehaviour {
		public static LangameManger instance;
		public static OnlinePlaneController lastWinner;

		//timer related
		static float startTime = 0;
		static float endTime = 0;
		/// <summary>
		/// Measured on each machine from its own startTime and Time.time; with startTime 10 and
		/// Time.time 25.5 the timer shows 15.50.
		/// </summary>
		public static float gameTime {
			get {
				return Time.time - startTime;
			}
		}
		/// <summary>
		/// Fixed once endTime is set at round end; startTime 12 and endTime 45.5 give "33.50".
		/// </summary>
		public static string gameScore {
			get {
				return (endTime - startTime).ToString("0.00");
			}
		}
		//timer related

		[SerializeField]
		OnlineEnemySpawner _onlineEnemySpawner;

		/// <summary>
		/// This is only the default; RestartLanGame replaces it with the lobby's gameRounds on the
		/// server.
		/// </summary>
		int _lanGameRounds = 3;
		int _roundsPlayed;

		#region LIFE CYCLE
		void Awake() {
			instance = this;
		}
		[SerializeField]
		bool _debugMode;

		public override void OnStartServer () {
if (_debugMode) Debug.Log("LangameManager:OnStartServer()");
			base.OnStartServer();

			// The rpc reaches the clients and the direct call prepares the server itself; a host
			// runs it again from OnStartClient.
			RestartLanGame();
			PrepareRestartLanGame();

			// Set through the Network setters so the SyncVars reach clients, which read them in
			// OnStartClient.
			NetworkserverFlyerItemId = FlyerManager.currentFlyerItem.id;
			NetworkserverWorldIndex = ExpansionManager.curActiveWorldIndex;
		}
		[SyncVar] int serverFlyerItemId;
		[SyncVar] int serverWorldIndex;

		public override void OnStartClient () {

if (_debugMode) Debug.Log(string.Format("LangameManager:OnStartClient()", name));
			base.OnStartClient();

			// set the active planes flyer
			// as this is a clientRpc call, the host this will be triggered as well
			// so lets just skip the event trigger
			var flyerItem = FlyerDatabase.GetItem(serverFlyerItemId);
			if (flyerItem == null) {
				Debug.LogWarning(string.Format("LangameManager:OnStartClient - Flyer item not found for serverFlyerItemId={0}", serverFlyerItemId));
				// Returning here also skips the world change and PrepareRestartLanGame on this
				// client.
				return;
			}
			FlyerManager.SetFlyer(FlyerDatabase.GetItem(serverFlyerItemId), false);

			// set the pickup sprite if we are tvos
			if (LobbyManager.isTVOSConnection)
			{
				TVOSClientController.SetFlyerSprite (FlyerManager.currentFlyerItem.sprite);
			}

			// set the active worldIndex as initilaized serveral times, but just to be
			// extra sure that the client is on the correct world index
			ExpansionManager.ChangeWorld (serverWorldIndex, false);

			// run the start of the lan game
			PrepareRestartLanGame ();
		}
		#endregion

		#region GAME LOGIC
		#region EndGameMethods
		public void EndLanGame() {
if (_debugMode) Debug.Log("LangameManager:EndLanGame()");
			// set the flag
			_isInEndGameMenu = true;
			// stop the music
			AudioManager.StopActionMusic ();

			// only the host is allowed to call a few of these functions
			// to avoid some weird null reference errors
			if (_onlineEnemySpawner != null)
			{
				// stop enemies from spawning
				_onlineEnemySpawner.DestroyEnemyGenGO ();
			} else {
				Debug.LogError ("LanGameManger:EndLanGame - _onlineEnemySpawner is NULL");
			}

			// hide the joystick if we are tvos
			if (LobbyManager.isTVOSConnection)
			{
				TVOSClientController.ToggleJoyStick (false, true);
			}
		}

		private bool _isInEndGameMenu = false;
		IEnumerator ServerEndLanGameCoroutine() {
if (_debugMode) Debug.Log("LangameManager:ServerEndLanGameCoroutine()");
			// lastWinner must be set before this runs, because its color and win count are read
			// without a check.
			_roundsPlayed++;
			foreach (var plane in OnlinePlaneController.allPlanes) {
					if (plane.color == LangameManger.lastWinner.color) {
						// Planes are matched by color, so every plane with the winner's color gets
						// the win.
						plane.NetworktotalWinCount = plane.totalWinCount + 1;
					}
			}

			CallRpcShowGeneralInfo(string.Empty);
			CallRpcHideGenralLabel();
			yield return new WaitForSeconds(1f);

			CallRpcShowGeneralInfo(string.Empty);
			CallRpcHideGenralLabel();

			foreach (var plane in OnlinePlaneController.allPlanes) {
				plane.CallRpcHidePlane();
			}

			// The match winner page stays up for two seconds; the win counts are cleared later by
			// RestartLanGame, not here.
			if (LangameManger.lastWinner.totalWinCount >= _lanGameRounds) {
				Debug.Log("LastGameWinner " + LangameManger.lastWinner.shipSprite.sprite.name);
				// show the final winner who allready got the most rounds won
				UIEndingPanel.instance.ShowFinalWinnerPage(LangameManger.lastWinner);
				UIEndingPanel.instance.CallRpcShowRoundWinnerPanel(LangameManger.lastWinner.number);
				yield return new WaitForSeconds(2f);
				UIEndingPanel.instance.HideFinalWinnerPage();
				UIEndingPanel.instance.CallRpcHideRoundWinnerPanel();
			}

			// Clearing readiness makes CheckRestartGame wait until every plane is ready again.
			OnlinePlaneController.ResetReady();

Debug.Log("ServerEndLanGameCoroutine() before ShowEndingPanel");
			UIEndingPanel.instance.ShowEndingPanel(LangameManger.lastWinner);
			UIEndingPanel.instance.CallRpcShowEndingPanel(LangameManger.lastWinner.number);
		}
		#endregion

		#region LangameStartMethods
		[Server]
		public void CheckRestartGame() {
if (_debugMode) Debug.Log("LangameManager:CheckRestartGame()");
			// Any plane that is not ready stops the restart; with no planes the game starts at
			// once.
			foreach (var plane in OnlinePlaneController.allPlanes) {
				if (!plane.isReadyToPlay) {
					return;
				}
			}

			StartLanGame();
		}

		[Server]
		public void StartLanGame() {
if (_debugMode) Debug.Log("LangameManager:StartLanGame()");
			// clean up no more needed objects
			CallRpcDespawnAllEnemy();
			UIEndingPanel.instance.HideEndingPanel();
			UIEndingPanel.instance.CallRpcHideEndingPanel();

			foreach (var plane in OnlinePlaneController.allPlanes) {
				plane.CallRpcShowPlane();
				plane.CallRpcResetLanGamePos();
			}

			// restart the game
			RestartLanGame();

			// localize text
			CallRpcShowGeneralInfo(string.Empty);
			CallRpcHideGenralLabel();
		}
		#endregion

		#region RoundResetMethods
		[Server]
		public void RestartLanGame() {
if (_debugMode) Debug.Log("LangameManager:RestartLanGame()");
			CallRpcPrepareRestartLanGame();
			CallRpcResetStartTime();
			CallRpcShowTimer();

			// set a new number of rounds on the server only
			// this will be the value for the whole round, and will trigger a EndLanGame as soon
			// as one plane has collected this amount of rounds
			_lanGameRounds = LobbyPlayerList.instance.gameRounds;
			// we are on a new beginning, so reset the entire game first
			if (lastWinner != null && lastWinner.totalWinCount >= _lanGameRounds) {
				ResetRounds();
			}

			foreach (var plane in OnlinePlaneController.allPlanes) {
				plane.CallRpcResetOnlinePlane();
			}

			_onlineEnemySpawner.CreateEnemyGenGO();
			_isInEndGameMenu = false;
		}

		public void ResetRounds() {
if (_debugMode) Debug.Log("LangameManager:ResetRounds()");
			_roundsPlayed = 0;
			foreach (var plane in OnlinePlaneController.allPlanes) {
				plane.NetworktotalWinCount = 0;
			}
		}

		/// <summary>
		/// Runs on the server directly and on clients via RpcPrepareRestartLanGame; startTime is
		/// local to each machine.
		/// </summary>
		void PrepareRestartLanGame() {
			// start the music
			AudioManager.PlayActionMusic();
			// handle the infinite screen
			ObjectsGenerator.Reset();
			// show timer logic
			LangameTimer.instance.ShowTimer();
			// timer start
			startTime = Time.time;
			// set the statemanager
			StateManager.Set(State.LanGame);
		}
		#endregion

		void PrepareEndLanGame() {
			LangameTimer.instance.HideTimer();
			endTime = Time.time;

			// EndLanGame also arrives through RpcTriggerEndLanGame, so it runs twice per client
			// and must stay repeatable.
			EndLanGame();
			StateManager.Set(State.LanGameEnding);
		}

		/// <summary>
		/// Null planes are skipped, and an empty plane list counts as all died.
		/// </summary>
		public bool isAllPlanesDied {
			get {
				foreach (var plane in OnlinePlaneController.allPlanes) {
					if (plane != null && plane.myStats == OnlinePlaneController.PlaneStats.Gaming) {
						return false;
					}
				}
				return true;
			}
		}

		[Server]
		public void CheckAndEndGame() {
if (_debugMode) Debug.Log("LangameManager:CheckAndEndGame()");
			// The flag keeps repeated calls from starting a second end coroutine.
			if (isAllPlanesDied && !_isInEndGameMenu) {
				// the server sets the flag at once; the rpcs below set it on the clients when they arrive
				_isInEndGameMenu = true;
				CallRpcPrepareEndLanGame ();
				CallRpcHideTimer ();
				CallRpcSetEndTime ();
				CallRpcTriggerEndLanGame ();
				StartCoroutine(ServerEndLanGameCoroutine());
			}
		}
		#endregion

		#region RPC METHODS

		// TIMER
		[ClientRpc]
		public void RpcPrepareRestartLanGame() {
			PrepareRestartLanGame();
		}
		[ClientRpc]
		public void RpcPrepareEndLanGame() {
			PrepareEndLanGame();
		}
		// INFOTEXT
		[ClientRpc]
		public void RpcShowGeneralInfo(string s) {
			GeneralLabel.SetInfo(s, false);
		}
		[ClientRpc]
		public void RpcHideGenralLabel() {
			GeneralLabel.HideText();
		}
		[ClientRpc]
		public void RpcDespawnAllEnemy() {
			ObjectsGenerator.ClearScreen();
		}
		[ClientRpc]
		public void RpcTriggerEndLanGame() {
			EndLanGame();
		}
		[ClientRpc]
		public void RpcShowTimer() {
			LangameTimer.instance.ShowTimer();
		}
		[ClientRpc]
		public void RpcHideTimer() {
			LangameTimer.instance.HideTimer();
		}
		[ClientRpc]
		public void RpcResetStartTime() {
			startTime = Time.time;
		}
		[ClientRpc]
		public void RpcSetEndTime() {
			endTime = Time.time;
		}
		#endregion
	}
}
