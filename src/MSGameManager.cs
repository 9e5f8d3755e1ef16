/*
 * Runs one networked round of the sea-battle mode. StartMSGame resets shared state on every peer,
 * sends the server's flyer item and world to clients, resets all planes and network-instantiates
 * the enemy spawner. EndMSGame destroys the spawner, stops the timer and starts a coroutine that
 * credits the winner, shows the final-winner page once the round target is reached, and opens the
 * ending panel. Most RPC-prefixed methods act locally and, when this NetworkView is owned locally,
 * resend themselves buffered to the other peers, so one call on the owner reaches everyone,
 * including peers that connect later. CheckRestartGame waits until every plane is ready, then
 * StartLanGame starts the next round.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Network;

/// <summary>
/// 海戰SERVER端遊戲主邏輯.
/// </summary>
public class MSGameManager : MonoBehaviour
{
	//singleton instance
	public static MSGameManager instance;

	//物件
	public GameObject enemySpawnerPrefab;

	//私人物件
	private GameObject myEnemySpawner;

	//大海戰私人變數
	public int serverFlyerItemId;
	/// <summary>
	/// Set with serverFlyerItemId from the server's current choice in StartMSGame, and overwritten
	/// on clients by RPCSetGameWorld.
	/// </summary>
	public int serverWorldIndex;

	//靜態變數
	private static MSOnlinePlane _lastWinner;
	public static bool noMonster = false;

	/// <summary>
	/// When weapons are on, a plane still in the Gaming state wins over the stored value; with
	/// none found, or weapons off, the last assigned winner is returned.
	/// </summary>
	public static MSOnlinePlane lastWinner
	{
		get
		{
			if (MSOnlinePlane.useWeapon)
			{
				// Returns the first Gaming plane in allPlanes order, so with several Gaming planes
				// the earliest listed one counts as winner.
				foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
				{
					if (plane.myStats == MSOnlinePlane.PlaneStats.Gaming)
					{
						return plane;
					}
				}
				return _lastWinner;
			}
			else
			{
				return _lastWinner;
			}
		}
		set
		{
			_lastWinner = value;
		}
	}

	[SerializeField]
	private bool _debugMode;

	//遊戲計時
	private static float startTime;
	private static float endTime;
	/// <summary>
	/// Seconds since the last start stamp; startTime 10 and Time.time 42.5 give 32.5. The enemy
	/// spawner reads this to scale bullet counts.
	/// </summary>
	public static float gameTime
	{
		get
		{
			return Time.time - startTime;
		}
	}
	/// <summary>
	/// Round length frozen by RPCHideTimer and formatted to two decimals; startTime 10 and endTime
	/// 42.456 give "32.46".
	/// </summary>
	public static string gameScore
	{
		get
		{
			return (endTime - startTime).ToString("0.00");
		}
	}

	//區域網路
	/// <summary>
	/// The total round count.
	/// </summary>
	private int _roundsPlayed = 0;
	/// <summary>
	/// Wins needed to take the match; defaults to 3 and is replaced from the lobby setting on every
	/// StartMSGame.
	/// </summary>
	private int _lanGameRounds = 3;

	void Start()
	{
		// Assigned in Start, so scripts that read instance before this Start runs get the previous
		// value or null.
		instance = this;
	}
	#region START / END GAME
	//--------------------------------------------------------------------------------
	public void StartMSGame()
	{
		if (_debugMode)
		{
			Debug.Log("StartMSGame()");
		}

		//Start Game后重置下操作序
		RPCPrepareRestartLanGame();
		RPCResetStartTime();
		RPCShowTimer();

		// A remembered winner that already reached the target means a new match, so all win counts
		// reset; with target 3, a winner on 3 wins triggers the reset, and one on 2 does not.
		_lanGameRounds = LobbyPlayerList.instance.gameRounds;
		if (lastWinner != null && lastWinner.totalWinCount >= _lanGameRounds)
		{
			ResetRounds();
		}

		//進入LAN遊戲Server端傳送數據到各終端
		if (Network.isServer)
		{
			// Only the server reads its own flyer and world; RPCSetGameWorld applies them there
			// and rebroadcasts buffered.
			serverFlyerItemId = FlyerManager.currentFlyerItem.id;
			serverWorldIndex = ExpansionManager.curActiveWorldIndex;
			RPCSetGameWorld(serverFlyerItemId, serverWorldIndex);
		}

		//生成的Prefab要先reset
		foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
		{
			plane.RPCResetOnlinePlane();
		}

		//Client-Server都要生成EnemySpawner
		myEnemySpawner = Network.Instantiate(
			enemySpawnerPrefab,
			Vector3.zero,
			Quaternion.identity,
			0
			) as GameObject;
	}

	/// <summary>
	/// RPCHideTimer stamps endTime on every peer before the results coroutine runs.
	/// </summary>
	public void EndMSGame()
	{
		if (myEnemySpawner != null)
		{
			Network.Destroy(myEnemySpawner);
		}
		RPCHideTimer();

		//結算完成後開始下一輪遊戲
		StartCoroutine(ServerEndLanGameCoroutine());
	}

	private IEnumerator ServerEndLanGameCoroutine()
	{
		//update rounds
		foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
		{
			// Every plane sharing the winner's color gets one more win, sent through
			// RPCSetWinRounds rather than written locally.
			if (plane.color == lastWinner.color)
			{
				int winCounts = plane.totalWinCount;
				winCounts += 1;
				plane.RPCSetWinRounds(winCounts);
			 } 
		}

		RpcShowGeneralInfo(string.Empty);
		RpcHideGenralLabel();

		yield return new WaitForSeconds(1f);

		RpcShowGeneralInfo(string.Empty);
		RpcHideGenralLabel();

		foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
		{
			plane.HideAllPlane();
		}

		// The final-winner page shows for two seconds only once the winner's count reaches the
		// target, e.g. 3 of 3; otherwise the ending panel follows at once.
		if (lastWinner.totalWinCount >= _lanGameRounds)
		{
			RpcShowFinalWinnerPage();

			yield return new WaitForSeconds(2f);

			RpcHideRoundWinnerPanel();
		}

		//Reset Ready flags
		MSOnlinePlane.ResetReady();

		RPCShowEndingPanel();
	}

	/// <summary>
	/// These Rpc helpers act locally and always send to others buffered, whatever the ownership;
	/// the matching RPC receivers only act locally.
	/// </summary>
	public void RpcShowGeneralInfo(string info)
	{
		GeneralLabel.SetInfo(info, false);
		GetComponent<NetworkView>().RPC("RPCShowGeneralInfo", RPCMode.OthersBuffered, info);
	}
	public void CheckRestartGame()
	{
		if (_debugMode)
		{
			Debug.Log("LangameManager:CheckRestartGame()");
		}

		// Returns at the first plane that isn't ready; with no planes the loop passes and the game
		// restarts immediately.
		foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
		{
			if (!plane.isReadyToPlay)
			{
				return;
			}
		}

		StartLanGame();
	}

	public void StartLanGame()
	{
		if (_debugMode)
		{
			Debug.Log("LangameManager:StartLanGame()");
		}
		RPCDespawnAllEnemy();
		RPCHideEndingPanel();
		//Restart
		StartMSGame();
		RpcShowGeneralInfo(string.Empty);
		RpcHideGenralLabel();
	}

	/// <summary>
	/// Also stamps startTime, which RPCResetStartTime stamps again right after within StartMSGame.
	/// </summary>
	private void PrepareRestartLanGame()
	{
		ObjectsGenerator.Reset();
		startTime = Time.time;
		StateManager.Set(State.LanGame);
	}

	public void ResetRounds()
	{
		//reset Rounds
		foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
		{
			plane.RPCResetWinRounds();
		}
	}

	[RPC]
	public void RPCShowGeneralInfo(string info)
	{
		GeneralLabel.SetInfo(info, false);
	}
	public void RpcHideGenralLabel()
	{
		GeneralLabel.HideText();
		GetComponent<NetworkView>().RPC("RPCHideGeneralLable", RPCMode.OthersBuffered);
	}
	[RPC]
	public void RPCHideGeneralLable()
	{
		GeneralLabel.HideText();
	}

	public void RpcShowFinalWinnerPage()
	{

		UIEndingPanel.instance.ShowFinalWinnerPage(lastWinner);
		GetComponent<NetworkView>().RPC("RPCShowFinalWinnerPage", RPCMode.OthersBuffered);
	}
	[RPC]
	public void RPCShowFinalWinnerPage()
	{
		// Each peer passes its own lastWinner, resolved from its local planes.
		UIEndingPanel.instance.ShowFinalWinnerPage(lastWinner);
	}

	public void RpcHideRoundWinnerPanel()
	{
		UIEndingPanel.instance.HideFinalWinnerPage();
		GetComponent<NetworkView>().RPC("RPCHideRoundWinnerPanel", RPCMode.OthersBuffered);
	}
	[RPC]
	public void RPCHideRoundWinnerPanel()
	{
		UIEndingPanel.instance.HideFinalWinnerPage();
	}

	[RPC]
	public void RPCPrepareRestartLanGame()
	{
		PrepareRestartLanGame();
		//當自身是Server端時，向其他遊戲端發送相同訊號
		if (GetComponent<NetworkView>().isMine)
		{
			GetComponent<NetworkView>().RPC("RPCPrepareRestartLanGame", RPCMode.OthersBuffered);
		}
	}

	[RPC]
	public void RPCDespawnAllEnemy()
	{
		ObjectsGenerator.ClearScreen();
		if (GetComponent<NetworkView>().isMine)
		{
			GetComponent<NetworkView>().RPC("RPCDespawnAllEnemy", RPCMode.OthersBuffered);
		}
	}

	[RPC]
	public void RPCHideEndingPanel()
	{
		UIEndingPanel.instance.HideEndingPanel();

		if (GetComponent<NetworkView>().isMine)
		{
			GetComponent<NetworkView>().RPC("RPCHideEndingPanel", RPCMode.OthersBuffered);
		}
	}

	[RPC]
	public void RPCShowEndingPanel()
	{
		if (MasterServerMatch.instance.myEndingPanel == null)
		{
			Debug.LogError("MasterServerMatch.instance.myEndingPanel == null");
		}
		//Reset Ready flags
		MSOnlinePlane.ResetReady();

		MasterServerMatch.instance.myEndingPanel.ShowMSEndingPanel();

		if (GetComponent<NetworkView>().isMine)
		{
			GetComponent<NetworkView>().RPC("RPCShowEndingPanel", RPCMode.OthersBuffered);
		}
	}

	[RPC]
	public void RPCResetStartTime()
	{
		startTime = Time.time;
		if (GetComponent<NetworkView>().isMine)
		{
			GetComponent<NetworkView>().RPC("RPCResetStartTime", RPCMode.OthersBuffered);
		}
	}

	[RPC]
	public void RPCShowTimer()
	{
		MasterServerMatch.instance.msTimer.ShowTimer();
		if (GetComponent<NetworkView>().isMine)
		{
			GetComponent<NetworkView>().RPC("RPCShowTimer", RPCMode.OthersBuffered);
		}
	}

	[RPC]
	public void RPCHideTimer()
	{
		// Stamps endTime on every peer that runs it, which gameScore then uses.
		endTime = Time.time;
		MasterServerMatch.instance.msTimer.HideTimer();
		if (GetComponent<NetworkView>().isMine)
		{
			GetComponent<NetworkView>().RPC("RPCHideTimer", RPCMode.OthersBuffered);
		}
	}

	#endregion

	#region SHARED DATA
	//--------------------------------------------------------------------------------
	[RPC]
	public void RPCSetGameWorld(int flyerID, int worldID)
	{
		//載入資源的方法更改為一律由 FlyerDatabase 拿取道具
		//設定 flyerID 的變數並罐取道具，沒有拿到便直接 return
		//因為原本是生成道具後換取球拍圖片，所以下面再接著 SetFlyer 重設。
		serverFlyerItemId = flyerID;
		serverWorldIndex = worldID;
		// An unknown id stops here without changing the world or rebroadcasting, so clients keep
		// their previous flyer and world.
		FlyerItem flyerItem = FlyerDatabase.GetItem(serverFlyerItemId);
		if (flyerItem == null)
		{
			Debug.LogWarning(string.Format("LangameManager:OnStartClient - Flyer item not found for serverFlyerItemId={0}", serverFlyerItemId));
			return;
		}

		FlyerManager.SetFlyer(FlyerDatabase.GetItem(serverFlyerItemId), false);
		if (LobbyManager.isTVOSConnection)
		{
			TVOSClientController.SetFlyerSprite(FlyerManager.currentFlyerItem.sprite);
		}
		ExpansionManager.ChangeWorld(serverWorldIndex, false);

		//即時將SERVER端的遊戲海域傳送給各終端
		if (Network.isServer)
		{
			GetComponent<NetworkView>().RPC("RPCSetGameWorld", RPCMode.OthersBuffered, flyerID, worldID);
		}
	}
	#endregion
	}
