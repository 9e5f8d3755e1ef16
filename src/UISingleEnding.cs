/*
 * Drives the single-player ending screen. The singleton hides itself in Awake and is shown through
 * Toggle, which also sets the SingleEnding state. Each time it is enabled it chooses which share,
 * replay and home buttons to show. Replay is turned on by a coroutine that initialises the
 * recorder with a three-second timeout and saves unsupported devices in PlayerPrefs. While that
 * runs, isInitializingReplay blocks the restart, share and home clicks. Restarts go through one
 * delayed coroutine handle that the server can cut short.
 */
using System.Collections;
using UnityEngine;
using I2.Loc;

public class UISingleEnding : MonoBehaviour
{
	static UISingleEnding _instance;

	#region SERIALIZED_FIELDS
	[SerializeField] UIShareBoard _shareBoard;
	[SerializeField] UILabel _highScoreValueLabel;
	[SerializeField] Localize _currentWorldLoalize;

	[SerializeField] GameObject _replayButtonsHolderGO;			//Holder of Enable Replay && Show Replay

	[SerializeField] GameObject _shareButtonGO;
	[SerializeField] GameObject _enableReplayButtonGO;
	[SerializeField] GameObject _showReplayButtonGO;
	[SerializeField] GameObject _homeButtonGO;

	[SerializeField] GameObject _everyplayIconGO;

	[SerializeField] UIGrid _buttonsGrid;
	#endregion

	#region PROPERTIES
	public static UISingleEnding instance
	{
		get { return _instance; }
	}
	#endregion

	private void Awake()
	{
		_instance = this;

		// Paired with the unsubscribe in OnDestroy, so a destroyed screen stops getting
		// world-change calls.
		ExpansionManager.changeActiveWorldEvent += SetWorld;
		
		_instance.gameObject.SetActive( false );
		// UIShareBoard has no Awake of its own, so its static instance is registered only through
		// this call.
		_shareBoard.Init();
	}

	void OnEnable()
	{
		// Both conditions must hold. With two or more games played and a 15.0 s time score the
		// replay and share buttons show; at 14.9 s they stay hidden, while home still shows once
		// two games are played.
		bool showReplayIconsFlag = ( GameManager.totalPlayedAllTime >= 2 && ScoreManager.myTimeScore >= 15 );

		if (_replayButtonsHolderGO != null)
			_replayButtonsHolderGO.SetActive( showReplayIconsFlag );

		_shareButtonGO.SetActive( showReplayIconsFlag );
		_homeButtonGO.SetActive( GameManager.totalPlayedAllTime >= 2 );

		// The visible buttons may have changed, so the grid is told to lay out its children again.
		_buttonsGrid.repositionNow = true;
	}
	
	void Start()
	{
		SetHighScore( ScoreManager.myTimeScore );
		SetWorld();
		UpdateReplayIcon();
	}

	void OnDestroy()
	{
		ExpansionManager.changeActiveWorldEvent -= SetWorld;
	}
	
	public static void Show()
	{
		Toggle();
	}

	public static void Toggle(bool isShown = true)
	{
		// Toggle(false) only hides the screen; the state changes only when showing.
		if (isShown)
			StateManager.Set( State.SingleEnding );
		
		_instance.gameObject.SetActive( isShown );
	}
	
	public IEnumerator restartGameIEnumerator;
	
	public void WaitAndRestartGame()
	{
		// Only one delayed restart at a time; the handle is cleared when it runs or is cancelled.
		if (restartGameIEnumerator != null)
			return;
		
		restartGameIEnumerator = RestartGameCoroutine();
		StartCoroutine( restartGameIEnumerator );
	}
	
	public IEnumerator RestartGameCoroutine()
	{
		yield return new WaitForSeconds( 2.5f );
		
		// The handle is cleared before restarting, so a later WaitAndRestartGame can schedule
		// again.
		restartGameIEnumerator = null;
		QuickOnlineGameManager.CheckRestartGame();
	}

	/// <summary>
	/// A negative score, as with the default -1, blanks the label. Otherwise "F" gives two
	/// decimals, so 12.5 becomes "12.50s".
	/// </summary>
	public static void SetHighScore(float score = -1)
	{
		if (score < 0)
			_instance._highScoreValueLabel.text = string.Empty;
		else
			_instance._highScoreValueLabel.text = score.ToString( "F" ) +"s";
	}

	public static void ToggleHighScore(bool isShown = true)
	{
		_instance._highScoreValueLabel.gameObject.SetActive( isShown );
	}

	static void SetWorld()
	{
		_instance._currentWorldLoalize.gameObject.SetActive( ExpansionManager.curActiveWorld != World.Original || ExpansionManager.hasUnlockedWorlds );			//Hide Expansion label if on the Earth and no unlocked worlds
		_instance._currentWorldLoalize.SetTerm( StringHelper.CamelCase2Space( ExpansionManager.curActiveWorld.ToString() ), null );
	}
	#region ON_CLICK
	public void OnRestartGame()
	{
		if (isInitializingReplay)
			return;

		// Only the server acts on restart. Any pending delayed restart is stopped first, so
		// CheckRestartGame does not run a second time when the coroutine wakes.
		if (Network.isServer)
		{
			if (restartGameIEnumerator != null)
			{
				StopCoroutine( restartGameIEnumerator );
				restartGameIEnumerator = null;
			}

			QuickOnlineGameManager.CheckRestartGame();
		}		
	}

	public void OnShareReplayClick()
	{
		Everyplay.ShowSharingModal();
	}

	public void OnShowReplayClick()
	{
		if (EveryplayManager.hasReplay)
		{
			Everyplay.PlayLastRecording();
			GameAnalytics.PlayLastEveryplayRecordingEvent( GameManager.finalScore * 100 );
		}
		else
		{
			//Show message box if there's no recent replay
			Toggle( false );
			// The notice board gets Show as its close callback, so this screen returns after the
			// message.
			UINoticeBoard.Show( "No recent replay. Record one game and come back to watch.", UISingleEnding.Show );
		}
		
	}

	public void OnEnableReplayClick()
	{
		StartCoroutine( EnableReplayCoroutine() ); 
	}

	public void OnDisableReplayClick()
	{
		EveryplayManager.Toggle( false );			//Disable replay

		_enableReplayButtonGO.SetActive( true );
		_showReplayButtonGO.SetActive( false );
		_everyplayIconGO.SetActive( false );
		UIGamePlay.SetEveryPlayIcon();
	}

	public void OnShareClick()
	{
		if (isInitializingReplay)
			return;

		ShareManager.TakeFullScreenshot(string.Empty, ShareManager.ShareDefault);
		GameAnalytics.ShowShareEndingEvent( ScoreManager.myScore );
	}

	public void OnHomeClick()
	{
		if (isInitializingReplay)
			return;

		QuickOnlineGameManager.instance.QuitGame();
	}
	#endregion

	bool isInitializingReplay = false;

	IEnumerator EnableReplayCoroutine()
	{
		//Check if device supports everyplay
		bool canShow = !( PlayerPrefs.GetInt( "DeviceNotSupportEveryplay" ) == 1 );			//If user device not support everyplay, don't need to check additional condition

		if (!canShow)
			canShow = Random.value < 0.5f;					//50% chance to show enable Replay option

		if (canShow)
		{
			// The deadline starts at now, so if the recorder is already initialised the loop below
			// is skipped. Otherwise it waits up to 3 unscaled seconds, which timeScale does not
			// affect.
			float timeoutTime = Time.unscaledTime;

			if (!EveryplayManager.isInitialized)
			{
				isInitializingReplay = true;
				Handheld.StartActivityIndicator();
				Everyplay.Initialize();
				
				timeoutTime = Time.unscaledTime + 3;
			}
			
			while ( !EveryplayManager.isInitialized && Time.unscaledTime < timeoutTime )
			{
				//Wait for timeout
				yield return null;
			}
			isInitializingReplay = false;
			Handheld.StopActivityIndicator();
			
			//Save to local that device not support Replay
			if (!EveryplayManager.isRecordingSupported)
			{
				PlayerPrefs.SetInt("DeviceNotSupportEveryplay", 1);
				canShow = false;
			}
		}
		
		if (canShow)
		{
			EveryplayManager.Toggle( true );			//Enable replay		
			UpdateReplayIcon();
		}
		else
		{
			//Show message box if device not support replay
			Toggle( false );
			UINoticeBoard.Show( "Gameplay recording is not supported on this device.", UISingleEnding.Show );
			// The holder is destroyed for good, which is why OnEnable null-checks
			// _replayButtonsHolderGO.
			Destroy( _replayButtonsHolderGO );
			_buttonsGrid.repositionNow = true;
		}
	}

	/// <summary>
	/// The enable button shows only when replay is off; the show button and icon show only when it
	/// is on.
	/// </summary>
	void UpdateReplayIcon()
	{
		_enableReplayButtonGO.SetActive( !EveryplayManager.isEnabled );
		_showReplayButtonGO.SetActive( EveryplayManager.isEnabled );
		_everyplayIconGO.SetActive( EveryplayManager.isEnabled );
		UIGamePlay.SetEveryPlayIcon();
	}

}
