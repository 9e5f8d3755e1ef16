/*
 * Persistent singleton that decides which tutorial runs. Awake either loads the NewMain scene,
 * when the control tutorial is complete, or makes the control tutorial current and loads it. After
 * that, CheckTutorialTriggers runs every second and, while nothing is current, picks the first
 * incomplete tutorial whose validator passes. Completion is stored in PlayerPrefs under the prefix
 * plus the tutorial id and is written by EndCurrentTutorial when an instance finishes. Clearing
 * the current tutorial there lets the next check choose another.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour 
{
	public static TutorialManager instance;

	/// <summary>
	/// Combined with the id to form the key, so id 2 is stored as "Tutorial_2".
	/// </summary>
	const string PREF_PREFX_TUTORIAL_COMPLETED = "Tutorial_";

	/// <summary>
	/// The control tutorial is never loaded by CheckTutorialTriggers; Awake loads it and makes it
	/// current until EndCurrentTutorial.
	/// </summary>
	private static Tutorial _tutorial_Control = new Tutorial(0, "TutorialControl", typeof(TutValidatorControl));
	private static Tutorial _tutorial_TokenRedeem = new Tutorial(1, "TutorialTokenRedeem", typeof(TutValidatorTokenRedeem));
	private static Tutorial _tutorial_ClawMachine = new Tutorial(2, "TutorialClawMachine", typeof(TutValidatorClawMachine));
	private static Tutorial _tutorial_ComboUnlock = new Tutorial(3, "TutorialComboUnlock", typeof(TutValidatorComboUnlock));
	public static Tutorial tutorial_Control{ get { return _tutorial_Control;}}
	public static Tutorial tutorial_TokenRedeem { get { return _tutorial_TokenRedeem;}}
	public static Tutorial tutorial_ClawMachine { get { return _tutorial_ClawMachine;}}
	public static Tutorial tutorial_ComboUnlock { get { return _tutorial_ComboUnlock;}}
	
	static Tutorial[] _tutorials;

	static Tutorial _currentTutorial;

	void Awake ()
	{
		// A second copy destroys itself and returns early, so the event subscription below happens
		// only once.
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		// Array order sets trigger priority; the control tutorial is left out because Awake
		// handles it.
		_tutorials = new Tutorial[]{_tutorial_TokenRedeem, _tutorial_ClawMachine, _tutorial_ComboUnlock};

		if (tutorial_Control.isCompleted)
		{
			LoadNewMainScene();
		}
		else
		{
			DatabaseManager.Init();
			_currentTutorial = _tutorial_Control;
			_currentTutorial.LoadTutorial();
		}

		GameSaveManager.onDownloadedServerGameSaveOnNewInstallEvent += CheckSkipTutorialsForOldPlayers;
    }

    /// <summary>
    /// After a new install downloads a server save, this marks tutorials complete for progress the
    /// player already has, passing false so no analytics event is sent.
    /// </summary>
    void CheckSkipTutorialsForOldPlayers()
    {
    	DatabaseManager.Init();

    	if (!GetIsTutorialCompleted(tutorial_ClawMachine.id) && EventManager.freeCoinsCount > 0)
    	{
    		Debug.Log("TutorialManager:CheckSkipTutorialsForOldPlayers - Mark claw machine tutorial completed for old players");

    		SetIsTutorialCompleted(tutorial_ClawMachine.id, false);
    	}

    	if (!GetIsTutorialCompleted(tutorial_TokenRedeem.id) && FlyerDatabase.GetItem(FlyerID.Token).isOwned)
    	{
    		Debug.Log("TutorialManager:CheckSkipTutorialsForOldPlayers - Mark token unlock tutorial completed for old players");

    		SetIsTutorialCompleted(tutorial_TokenRedeem.id, false);
    	}

    	if (!GetIsTutorialCompleted(tutorial_ComboUnlock.id) && (FlyerDatabase.GetItem(FlyerID.PaperPlane).isComboAvaliable))
    	{
    		Debug.Log("TutorialManager:CheckSkipTutorialsForOldPlayers - Mark combo tutorial completed for old players");

    		SetIsTutorialCompleted(tutorial_ComboUnlock.id, false);
    	}
	}

	void Start ()
	{
		InvokeRepeating("CheckTutorialTriggers", 1f, 1f);
	}

	void CheckTutorialTriggers ()
	{
		// No new tutorial is picked while one is current.
		if (_currentTutorial != null) { return; }

		if (isAllTutorialsCompleted) 
		{
			Destroy(gameObject);
		}

		for (int i = 0; i < _tutorials.Length; i++)
		{
			Tutorial tutorial = _tutorials[i];
			
			if (tutorial.isCompleted) { continue; }

			if (tutorial.isValidated)
			{
				_currentTutorial = tutorial;
				break;
			}
		}

		// The control tutorial is skipped here because Awake has already loaded it.
		if (_currentTutorial != null && _currentTutorial != _tutorial_Control)
		{
			bool loaded = _currentTutorial.LoadTutorial();

			if (!loaded)
			{
				Debug.LogError("TutorialManager:CheckTutorialTriggers - Fail to load tutorial: "+_currentTutorial.fileName);
			}
		}
	}

	public static bool CheckTutorialCompleted (int id)
	{
		// Counts any nonzero value as complete, while GetIsTutorialCompleted needs exactly 1;
		// SetIsTutorialCompleted writes 1, so both agree for the values it writes.
		return PlayerPrefs.GetInt(PREF_PREFX_TUTORIAL_COMPLETED+id) != 0;
	}

	public static void EndCurrentTutorial ()
	{
		if (instance == null) { return; }

		if (_currentTutorial == null)
		{
			Debug.LogError("TutorialManager:EndCurrentTutorial() - Current tutorial is null.");
			return;
		}

		// The order is: mark completion, notify the validator, reset the tutorial, then clear it
		// for CheckTutorialTriggers.
		SetIsTutorialCompleted(_currentTutorial.id);

		if (_currentTutorial.validator != null)
		{
			_currentTutorial.validator.OnTutorialComplete();
		}

		_currentTutorial.Reset();
		_currentTutorial = null;
	}

	public static void LoadNewMainScene()
	{
		// Also reloads NewMain while it is already active, but only right after the control
		// tutorial has finished.
		if (SceneManager.GetActiveScene().name != "NewMain" || GameManager.isJustFinishedControlTutorial)
		{
			SceneManager.LoadScene("NewMain");
		}
	}

	public static bool GetIsTutorialCompleted(int id)
	{
		return PlayerPrefs.GetInt(PREF_PREFX_TUTORIAL_COMPLETED + id) == 1;
	}

	public static void SetIsTutorialCompleted(int id, bool sendGameAnalyticsEent = true)
	{
		PlayerPrefs.SetInt(PREF_PREFX_TUTORIAL_COMPLETED + id, 1);

		if (sendGameAnalyticsEent) { GameAnalytics.CompleteTutorialEvent(id); }
	}

	public static bool IsTutorialRunning (int id)
	{
		return _currentTutorial != null && _currentTutorial.id == id && _currentTutorial.isRunning;
	}

	static bool IsTutorialRunning (Tutorial tutorial)
	{
		return _currentTutorial == tutorial && _currentTutorial.isRunning;
	}

	public static void RegisterCurrentTutorialInstance (TutorialInstance current)
	{
		if (_currentTutorial == null)
		{
			Debug.LogError("TutorialManager:RegisterCurrentTutorialInstance - currentTutorial is null.");
			return;
		}

		_currentTutorial.RegisterCurrentInstance(current);
	}

	bool isAllTutorialsCompleted
	{
		get 
		{ 
			return tutorial_Control.isCompleted &&
				tutorial_TokenRedeem.isCompleted &&
				tutorial_ClawMachine.isCompleted &&
				tutorial_ComboUnlock.isCompleted;
		}
	}

	public static void SendTriggersToCurrentTutorial (TutorialAssistant.Trigger trigger)
	{
		if (instance != null && _currentTutorial != null)
		{
			// Without the include-inactive flag, only active assistants under the tutorial object
			// get the trigger. Each one receives it as a start, end and skip trigger.
			TutorialAssistant[] tas = _currentTutorial.tutorialGO.GetComponentsInChildren<TutorialAssistant>();

			if (tas != null && tas.Length > 0)
			{
				for (int i = 0; i < tas.Length; i++)
				{
					tas[i].ReceiveStartTrigger(trigger);
					tas[i].ReceiveEndTrigger(trigger);
					tas[i].ReceiveSkipTrigger(trigger);
				}
			}
		}
	}

	public static void SetTokenRedeemCompleted()
	{
		// These flags use their own enum-named keys, separate from the prefix plus id completion
		// keys.
		PlayerPrefs.SetInt(TutorialAssistant.TutorialEventKey.TOKEN_REDEEM_COMPLETED.ToString(),1);
	}

	public static void SetClawMachinCompleted()
	{
		PlayerPrefs.SetInt(TutorialAssistant.TutorialEventKey.CLAW_MACHINE_COMPLETED.ToString(),1);
	}

	public static void SetComboUnlockCompleted()
	{
		PlayerPrefs.SetInt(TutorialAssistant.TutorialEventKey.COMBO_UNLOCK_COMPLETED.ToString(),1);
	}

	public static void HideFlyerShopInfoPanel()
	{
		UIShopsController.instance.QuickHideFlyerShop();
	}

	public static void ShowFlyerShopInfoPanel()
	{
		UIShopsController.instance.QuickShowFlyerShop();
	}
}
