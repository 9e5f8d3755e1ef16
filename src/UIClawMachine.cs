/*
 * Runs the claw-machine screen through one instance that static methods reach via _instance. Awake
 * registers that instance and hides the panel; Show and DoHide toggle it and switch the main menu,
 * and Show also sets StateManager. A static ClawState goes from Idle to Hover on the first paid
 * press and to Grab on the second press. WaitForPickUp moves it to Wait and ItemPickedUp back to
 * Idle; if no Wait was set, MoveToDropPositionCoroutine returns it to Idle itself. Prize timing
 * comes from ClawRewardManager. Hiding is refused until GiftPickUp reports all prizes claimed and
 * the claw is idle.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class UIClawMachine : MonoBehaviour
{
    /// <summary>
    /// Wait marks a grabbed prize waiting for pickup; it stops the drop coroutine from forcing
    /// Idle.
    /// </summary>
    private enum ClawState
    {
        Idle,
        Hover,
        Grab,
        Wait
    }

    /// <summary>
    /// Counts rounds started since the panel was last hidden; Toggle(false) sets it back to 0.
    /// </summary>
    static int playCounter = 0;

    /// <summary>
    /// Set in Awake; the static methods use it without null checks, so they depend on Awake having
    /// run.
    /// </summary>
    public static UIClawMachine _instance;

    /// <summary>
    /// Set only by Show(UnityAction) and run by OnHideClick; plain Show leaves any earlier callback
    /// in place.
    /// </summary>
    private static UnityAction callbackAction;

    //  Animations -------------------------------------------------
    [SerializeField]
    Animation _hoverAnim;

    [SerializeField]
    Animation _grabAnim;

    [SerializeField]
    Animation _lightsAnim;

    [SerializeField]
    Animation _buttonAnim;

    [SerializeField]
    Animation _resetPrizeButtonAnim;

    //  Labels -------------------------------------------------

    [SerializeField]
    UILabel _timerLabel;

    [SerializeField]
    UILabel _buttonLabel;

    [SerializeField]
    UILabel _newPrizesLabel;

    //  GameObject -------------------------------------------------

    [SerializeField]
    GameObject _hideButtonGO;

    [SerializeField]
    GameObject _infoButtonGO;

    [SerializeField]
    GameObject _infoPanelGO;

    //  Others -------------------------------------------------

    bool _isCheckingMoney = false;

    /// <summary>
    /// Set true by SetButtonsToReady; Show uses it to decide whether the hide button and top bar
    /// appear.
    /// </summary>
    bool _isPrizesGenerated = false;

    /// <summary>
    /// Static, so the state lasts while the panel is hidden, and the static hide methods can check
    /// it.
    /// </summary>
    static ClawState state = ClawState.Idle;

    //  Properties -------------------------------------------------
    static string PREF_FIRST_TIME_OPEN_CLAW_MACHINE = "FirstTimeClawMachine";

    public static bool didEverOpenedClawMachine
    {
        get
        {
			return PlayerPrefs.GetInt(PREF_FIRST_TIME_OPEN_CLAW_MACHINE) != 0;
        }
    }

    static bool _firstTimeOpenClawMachine
    {
        get
        {
			return PlayerPrefs.GetInt(PREF_FIRST_TIME_OPEN_CLAW_MACHINE) < 1;
        }
        set
        {
			// Stored inverted: false writes 1 and true writes 0. After SetButtonsToReady writes 1,
			// didEverOpenedClawMachine reads 1 != 0 and returns true.
			PlayerPrefs.SetInt(PREF_FIRST_TIME_OPEN_CLAW_MACHINE, (value ? 0 : 1));
        }
    }

    public static bool isClawMachineIdle
    {
        get
        {
            return state == ClawState.Idle;
        }
    }

    //  Monobehaviour -------------------------------------------------

    void Awake()
    {
        _instance = this;

        _newPrizesLabel.text = Constants.CLAW_GAME_NEW_PRIZES_COST + "G";

        transform.localPosition = Vector3.zero;

        // Deactivates the panel at once, which also zeroes playCounter.
        Toggle(false);

        ToggleInfo(false);

        SetButtonLabelToPrice();
    }

    void OnEnable()
    {
        UpdateResetTime();
        // Runs once now so the label is right immediately, then every second after a one-second
        // delay.
        InvokeRepeating("UpdateResetTime", 1, 1);
    }

    void Start()
    {
        CheckHideClawNew();
    }

    void Update()
    {
        // Escape works only on this screen and not during a refill; OnHideClick then applies its
        // own guards.
        if (StateManager.curState == State.ClawMachine &&
            !ClawRewardManager.isRefillingPrizes)
        {
            if (Input.GetKeyUp(KeyCode.Escape)) // hide claw machine on escape
            {
                OnHideClick();
            }
        }
    }

    private void UpdateResetTime()
    {
        int secondsToReset = ClawRewardManager.secondsToReset;

        // For example, at -5 s the prizes load if the claw is idle and the label is clamped to
        // 00:00:00. When the claw is busy, the load waits for a later tick while the label stays
        // at zero.
        if (secondsToReset <= 0) // reset timer is zero; load new prizes
        {
            if (isClawMachineIdle)
            {
                ClawRewardManager.DoLoadNewPrizes();
            }

            secondsToReset = 0;
        }

        UIClawMachine.UpdateTimer(System.TimeSpan.FromSeconds((double)secondsToReset));
    }

    public static void CheckHideClawNew()
    {
        // The menu badge follows hasNewPrizes, which Show clears first, so opening the machine
        // removes the badge.
        UIMainMenuButtons.ToggleClawMachineNew(ClawRewardManager.hasNewPrizes);
    }

    static void SetButtonLabelToPrice()
    {
        _instance._buttonLabel.text = Constants.CLAW_GAME_COST + "G";
    }

    void SetButtonLabelToGrab()
    {
        _buttonLabel.text = StringHelper.Localize("Grab");
        SendTriggersToTutorial(TutorialAssistant.Trigger.GrabBtnReady);
    }

    public static void Show()
    {
        UIMainMenu.Hide();

        Toggle(true);

        StateManager.Set(State.ClawMachine);

        // Both the hide button and the top bar wait until prizes exist; SetButtonsToReady turns
        // them on later.
        _instance._hideButtonGO.SetActive(_instance._isPrizesGenerated); // only show hide button when prizes are generated

        UITop.Toggle(_instance._isPrizesGenerated, true); // Show top label only when prizes are generated

        ClawRewardManager.hasNewPrizes = false; // claw machine is shown, no more new notification

        CheckHideClawNew();
    }

    public static void Show(UnityAction clkAction)
    {
        callbackAction = clkAction;
        Show();
    }

    void ToggleInfo(bool isShown = true)
    {
        _infoPanelGO.SetActive(isShown);
        _infoButtonGO.SetActive(!isShown);
    }

    //  UI -------------------------------------------------
    public void OnHideClick()
    {
        // The hide request is ignored until every prize is claimed and the claw is idle.
        if (!GiftPickUp.allPrizesClaimed ||
            state != ClawState.Idle)
        {
            return;
        }

        UITop.Toggle(false, false);
        // False keeps the main menu hidden here; callbackAction, when set, runs after the panel is
        // hidden.
        DoHide(false);

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public void OnShowInfoClick()
    {
        ToggleInfo(true);
    }

    public void OnHideInfoClick()
    {
        ToggleInfo(false);
    }

    public void OnClawClick()
    {
        if (ClawRewardManager.isRefillingPrizes) { return; }

		if (!_isCheckingMoney && state == ClawState.Idle)
		{
			// && binds tighter than ||, so a running claw tutorial skips the coin check from the
			// second round on, and SpendCoins is still called. For example, with 150 coins the
			// first press spends 100, leaving 50, and moves to Hover.
			if (MoneyManager.CheckCoins(Constants.CLAW_GAME_COST) ||
			    TutorialManager.tutorial_ClawMachine != null && TutorialManager.tutorial_ClawMachine.isRunning &&
			    playCounter > 0)
			{
				MoneyManager.SpendCoins(Constants.CLAW_GAME_COST);
				GameAnalytics.PlayClawMachineEvent(MoneyManager.coins, Constants.CLAW_GAME_COST);
				playCounter++;
				StartClawGame();

				_isCheckingMoney = false;
			}
			else
			{
				// Further presses are ignored until a message-box button runs ShowCoinShop or
				// ResetCheckingMoney.
				_isCheckingMoney = true;
                UIMessageBox.ShowDecisionMessageBox(StringHelper.Localize("You need {0} coins to play!", Constants.CLAW_GAME_COST),
                                                    StringHelper.Localize("Coin Shop"),
                                                    ShowCoinShop, StringHelper.Localize("Done"), ResetCheckingMoney);
			}
		}
		else if (state == ClawState.Hover)
		{
			// The second press grabs and costs nothing extra; a press in Grab or Wait does
			// nothing.
			StartClawGame();
		}
    }

    public void OnResetPrizesClick()
    {
        // Same guards as a claw press, plus idle, so prizes cannot be swapped mid-round.
        if (_isCheckingMoney || state != ClawState.Idle ||
            ClawRewardManager.isRefillingPrizes)
        {
            return;
        }

		if (MoneyManager.CheckCoins(Constants.CLAW_GAME_NEW_PRIZES_COST))
		{
			MoneyManager.SpendCoins(Constants.CLAW_GAME_NEW_PRIZES_COST);
			
			ClawRewardManager.DoLoadNewPrizes();
			
			// Hidden until SetButtonsToReady turns them back on after the new prizes are
			// generated.
			_hideButtonGO.SetActive(false);
			UITop.Toggle(false, false);
			
			_buttonAnim.Play("CMachineButtonPressed");
			_resetPrizeButtonAnim.Play("CMachineButtonPressed");
			
			_isCheckingMoney = false;
			
			GameAnalytics.ResetClawMachineEvent(MoneyManager.coins, Constants.CLAW_GAME_NEW_PRIZES_COST);
		}
		else
		{
			_isCheckingMoney = true;
            UIMessageBox.ShowDecisionMessageBox(StringHelper.Localize("You need {0} coins to load new prizes!", Constants.CLAW_GAME_NEW_PRIZES_COST),
                                                StringHelper.Localize("Coin Shop"),
                                                ShowCoinShop, StringHelper.Localize("Done"), ResetCheckingMoney);
		}
    }

    public static void DoHide(bool doShowFrontpage)
    {
        if (!GiftPickUp.allPrizesClaimed ||
            state != ClawState.Idle)
        {
            return;
        }

        UIClawMachine.Toggle(false);

        if (doShowFrontpage)
        {
            UIMainMenu.Show();
        }
    }

    /// <summary>
    /// Checks once per frame and waits as long as it takes; it must be driven through
    /// StartCoroutine by a caller.
    /// </summary>
    public static IEnumerator TryHideAndStartGameCoroutine()
    {
        while (!GiftPickUp.allPrizesClaimed ||
               state != ClawState.Idle)
        {
            yield return null;
        }

        UIClawMachine.Toggle(false);

        UIMainMenu.DoStartGameClick();
    }

    //  Methods -------------------------------------------------
    private static void Toggle(bool isShown = true)
    {
        _instance.gameObject.SetActive(isShown);
        // Zeroing here means the tutorial coin bypass needs a fresh round each time the panel is
        // opened.
        if (!isShown) { playCounter = 0; }
    }

    public void ShowCoinShop()
    {
        UITop.ShowCoinShop();
        ResetCheckingMoney();
    }

    public static void SetButtonsToReady()
    {
        // The info panel opens on the first ever call and the flag is stored, and it opens again
        // whenever the claw tutorial is running.
        if(_firstTimeOpenClawMachine)
        {
            _instance.ToggleInfo(true);
            _firstTimeOpenClawMachine = false;
        }
        else if (TutorialManager.tutorial_ClawMachine != null && TutorialManager.tutorial_ClawMachine.isRunning)
        {
            _instance.ToggleInfo(true);
        }

        _instance._buttonAnim.Play("CMachineButtonReady");
        _instance._resetPrizeButtonAnim.Play("CMachineButtonReady");
        _instance._isPrizesGenerated = true;
        _instance._hideButtonGO.SetActive(true);
        UITop.Toggle(true, true);
    }

    void ResetCheckingMoney()
    {
        _isCheckingMoney = false;
    }

    void StartClawGame()
    {
        switch (state)
        {
            case ClawState.Idle:
                StartMachine();
                break;
            case ClawState.Hover:
                Grab();
                break;
            default:
                break;
        }
    }

    //  Control Methods -------------------------------------------------
    public static void MoveToDropPosition()
    {
        _instance.StartCoroutine(_instance.MoveToDropPositionCoroutine());
    }

    /// <summary>
    /// Timeline: the first 1 s tween starts at t=0, the second starts at t=2 and the state check
    /// comes at t=3. Only when WaitForPickUp has not set Wait does the machine return to Idle with
    /// the lose lights.
    /// </summary>
    IEnumerator MoveToDropPositionCoroutine()
    {
        _lightsAnim.Play("CMachineLightsProcessing");

        TweenPosition.Begin(_hoverAnim.gameObject, 1f, new Vector3(20, 100, 0));

        yield return new WaitForSeconds(2);

        TweenPosition.Begin(_hoverAnim.gameObject, 1f, new Vector3(200, 100, 0));

        yield return new WaitForSeconds(1);

		if(state != ClawState.Wait)
		{
	        state = ClawState.Idle;
	        _buttonAnim.Play("CMachineButtonReady");
	        _resetPrizeButtonAnim.Play("CMachineButtonReady");
	        _lightsAnim.Play("CMachineLightsLose");
	        // Queue starts the idle lights after the lose clip finishes.
	        _lightsAnim.Play("CMachineLightsIdle", AnimationPlayMode.Queue);
	        SetButtonLabelToPrice();
		}
    }

    void StartMachine()
    {
        SetButtonLabelToGrab();

        _hoverAnim.CrossFade("hanger_hover");
        state = ClawState.Hover;

        _lightsAnim.Play("CMachineLightsProcessing");
        // Once lets the queued ready clip follow the press; Grab later sets ClampForever so the
        // button holds its pressed pose, and this line sets Once again on the next round.
        _buttonAnim["CMachineButtonPressed"].wrapMode = WrapMode.Once;
        _buttonAnim.Play("CMachineButtonPressed");
        _buttonAnim.Play("CMachineButtonReady", AnimationPlayMode.Queue);
        _resetPrizeButtonAnim.Play("CMachineButtonPressed");
    }

    void Grab()
    {
        // Stopping the hover freezes the claw where it is, and that spot is where the drop is
        // aimed.
        _hoverAnim.Stop();
        _grabAnim.Play();
        _buttonAnim["CMachineButtonPressed"].wrapMode = WrapMode.ClampForever;
        _buttonAnim.Play("CMachineButtonPressed");
        _resetPrizeButtonAnim["CMachineButtonPressed"].wrapMode = WrapMode.ClampForever;
        _resetPrizeButtonAnim.Play("CMachineButtonPressed");
        _lightsAnim.Play("CMachineLightsIdle");
        state = ClawState.Grab;

        StartCoroutine(GrabLanding());
    }

    IEnumerator GrabLanding()
    {
        // Casts 40 units straight down from the claw. On a hit the claw moves in world space to
        // 0.1 above the hit object's position, keeping its own x so the move is vertical only. On
        // a miss it moves to local (0, -300, 0).
        RaycastHit2D hit = Physics2D.Raycast(_grabAnim.transform.position, Vector2.down, 40f);
        if (hit.collider != null)
        {
            var pos = hit.collider.transform.position + 0.1f * Vector3.up;
            pos.x = _grabAnim.transform.position.x;
            TweenPosition.Begin(_grabAnim.gameObject, 1f, pos, true);
        }
        else
        {
            TweenPosition.Begin(_grabAnim.gameObject, 1f, Vector3.down * 300);
        }

        yield return new WaitForSeconds(2);

        // After 2 s the claw is pulled back up to local (0, -80, 0).
        TweenPosition.Begin(_grabAnim.gameObject, 1f, Vector3.down * 80, false);
    }

    //  Outside callable methods ----------------------------
    public static void WaitForPickUp()
    {
        // Wait stops MoveToDropPositionCoroutine from forcing Idle, leaving that to ItemPickedUp.
        state = ClawState.Wait;
        _instance._lightsAnim.Play("CMachineLightsWinNormal");

        SendTriggersToTutorial(TutorialAssistant.Trigger.GiftPickerReady);
    }

    public static void ItemPickedUp()
    {
        SetButtonLabelToPrice();

        state = ClawState.Idle;

        _instance._buttonAnim.Play("CMachineButtonReady");
        _instance._resetPrizeButtonAnim.Play("CMachineButtonReady");

        // Reads the AudioPlay on the lights object without a null check and stops its SFX1 and
        // SFX3 channels.
        var sound = _instance._lightsAnim.GetComponent<AudioPlay>();
        sound.Stop((int)AudioPlay.Channel.SFX1);
        sound.Stop((int)AudioPlay.Channel.SFX3);
    }

    public static void UpdateTimer(System.TimeSpan timeSpan)
    {
        // Only the hours part is shown and days are dropped: 90000 s is 1 day and 1 hour, which
        // displays as 01:00:00.
        _instance._timerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

	static void SendTriggersToTutorial(TutorialAssistant.Trigger trigger)
	{
        if(TutorialManager.instance != null &&
           TutorialManager.tutorial_ClawMachine != null)
		{
			// Each assistant gets the trigger as both a start and an end trigger, in child order.
			TutorialAssistant[] assistants = TutorialManager.tutorial_ClawMachine.tutorialGO.GetComponentsInChildren<TutorialAssistant>();
			if(assistants != null && assistants.Length > 0)
			{
				for(int i = 0; i < assistants.Length; i++)
				{
					assistants[i].ReceiveStartTrigger(trigger);
					assistants[i].ReceiveEndTrigger(trigger);
				}
			}
		}
	}
}
