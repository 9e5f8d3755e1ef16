using UnityEngine;

// Base Class for TutorialAssistant
// - check parameters for 'dependent initialization'
//   - non-editor variable initialization
//   - dependent objects existance
// - wait for 'start Trigger event'
// - trigger 'end Trigger event'
//
// BSA - Base pattern
//       startTrigger is null
//       In Start(), BSA will excute DoLogic()
// Sample is the first Input tutorial experience
//
// BSA_MouseClick - Second pattern
//                  startTrigger will be double click event of a simulated render texture
//                  In Update(), BSA will check startTrigger is changed to execute DoLogic()
//                  The 'ClickCenterCircle' sub-class call ReceiveStartTrigger() & call EndLogic()
// Sample is the second Input tutorial experience and the second Machine Difficulty Tutorial
//
// Here are some sample cases:
// 1 of the time needs to trigger LogicUpdate()
//   - commonly used in sequential trigger inputs 
//   - tutorial animation will be disppear under long duration
// 2 of the time needs to trigger EndLogic()
//   - commonly used to wait the trigger event to determine when to trigger LogicEnd()
// 3 of the time needs to work at the same time
//   - LogicUpdate() and determinition for EndLogic() will be executed immediatelly.
public class TutorialAssistant : MonoBehaviour {

    public enum Trigger {
        NONE = 0,
        MouseClick,        // Sample Project's ClickCenterCircle.cs: asst's LgcUpdt called triggeringEvents' cntrl to call ReceiveStartTrigger
        MouseDrag,            // Sample Project's ContinuousClickObj.cs: asst's LgcUpdt called triggeringEvents' cntrl to call ReceiveStartTrigger
        GrabBtnReady,        // Machine Difficulty Tutorial's GrabBtnReady.cs: SetActive_Btn() in !BtnReady state called ReceiveStartTrigger
        GiftPickerReady,    // Machine Difficulty Tutorial's GiftPickerReady.cs: SetActive_Box() in !BoxReady state called ReceiveStartTrigger, the box stays which need to grab manually
        GrabNewItem,        // Machine Difficulty Tutorial's GrabNewItem.cs: indirectly called by MiceBox.OnGiftIn() (but the animation still not be handled yet)
        EnterManimenuState, // airhockey: the no-breakable tut object that only shows once
    };

    public enum CarryMessage
    {
        NONE = 0,
    };

    public Trigger startTrigger; // trigger for delayed triggering of this tutorial
    public Trigger endTrigger; // req'd trigger event for thta knows when this tutorial is done

    protected Trigger gotStartTrigger; // this is my internal 'trigger has been found'
    protected Trigger gotEndTrigger; // this is my internal 'trigger has been found'
    protected Trigger gotSkipTrigger; // this is my internal 'skip has been found'

    protected TutorialInstance tutorialInstance;

    public State skipState;
    public Trigger skipTrigger; // used to skip t this tutorial if perf is not good in lawl (eg: trigger lots of skipTuorials when menu-dwelling, etc)

    protected bool isLogicStart = false;                  // LogicUpdate() should be executed after LogicStart()
    protected bool hasLogicUpdateDone = false;            // Turn on by a triggering event to check LogicEnd()
    protected bool hasLogicDone = false;                  // LogicUpdate() and determinition for EndLogic() all need to check

    //  Set cached states for if check fails during application; Keep some flags as false
    protected bool isEssentialsOk = false;                // start init after checking essentials' existance

    public enum TutorialEventKey
    {
        NONE = 0,
        CLAW_MACHINE_COMPLETED,
        TOKEN_REDEEM_COMPLETED,
        COMBO_UNLOCK_COMPLETED,
        HIDE_FLYER_SHOP_INFO_PANEL,
        SHOW_FLYER_SHOP_INFO_PANEL,

    };

	public TutorialEventKey eventKeyAtLogicStart;
	public TutorialEventKey eventKeyAtLogicDone;

    /// <summary>
    /// Registers with the TutorialInstance on the same object and disables itself. Update only runs
    /// after something enables this component.
    /// </summary>
    void Awake()
    {
        tutorialInstance = GetComponent<TutorialInstance>();
        if (tutorialInstance != null)
        { // should have a tutorial-instance on this game obj
            tutorialInstance.RegisterAssistant(this);
        }
        else
        {
            Debug.LogError("TutorialAssistant::Awake() >> Can't find TutorialInstance.cs on " + gameObject.name);
        }

        if ( enabled != false )
        {
            enabled = false; // don't want 'enabled'
        }
    }

    /// <summary>
    /// Init runs before CheckEssentials so that subclasses can prepare what the check inspects.
    /// </summary>
    void Start ()
    {
        Init();
        isEssentialsOk = CheckEssentials();
        if ( !isEssentialsOk ) {
            OnEssentialsFail();
        }
        // monitor triggers so we know when it's time to run
        else if ( startTrigger == Trigger.NONE ) {
            // With no start trigger, the logic begins during Start. Otherwise Update waits for a
            // matching ReceiveStartTrigger.
            DoLogic();              // if my trigger is none, then go on startup right away
        }

        // Being in skipState at startup marks the step done straight away, even if the logic never
        // started.
        if ( skipState != State.None )
        {
            if ( StateManager.Compare(skipState) )
            {
                OnLogicDone();
            }
        }
    }

    protected virtual void Init() {}
    /// <summary>
    /// Returns false by default, so a subclass that does not override this fails its check and
    /// never runs.
    /// </summary>
    protected virtual bool CheckEssentials() { return false; }
    protected virtual void OnEssentialsFail() {
        Debug.Log("TutorialAssistant::OnEssentialsFail() >> Essentials check fails: " + this.name);
        if ( tutorialInstance != null ) {
            tutorialInstance.AssistantFail();
        }
    }


    // [Note:DoLogic()]
    // Those processes must work before sending "CheckIfBeginTriggered" to other assistance
    // Send "CheckIfBeginTriggered" to other assistance at the last line.
    //
    // [Note:LogicUpdate()]
    // System needs to check all assistance are done LogicDone() before finishes this tutorial progress
    // Because of this reason, isLogicStart && !hasLogicUpdateDone need to be running all the time until LogicDone()
    protected virtual void DoLogic()
    {
        // This flag makes Update call OnLogicUpdate every frame from now on.
        isLogicStart = true;
        
		// these events have to be nec in this particular timing to give as much time for reaction
		// eventKeyAtLogicStart events are better kept at DoLogic() to keep some tutorials being skippped immediately.
		if ( eventKeyAtLogicStart != TutorialEventKey.NONE )
		{
			// Events set here fire as soon as the logic starts, not when the step completes.
			switch ( eventKeyAtLogicStart )
			{
			case TutorialEventKey.CLAW_MACHINE_COMPLETED:
				TutorialManager.SetClawMachinCompleted();
				break;
			case TutorialEventKey.TOKEN_REDEEM_COMPLETED:
				TutorialManager.SetTokenRedeemCompleted();
				break;
            case TutorialEventKey.COMBO_UNLOCK_COMPLETED:
                TutorialManager.SetComboUnlockCompleted();
                break;
			case TutorialEventKey.HIDE_FLYER_SHOP_INFO_PANEL:
				TutorialManager.HideFlyerShopInfoPanel();
				break;
			case TutorialEventKey.SHOW_FLYER_SHOP_INFO_PANEL:
				TutorialManager.ShowFlyerShopInfoPanel();
				break;
			default:
				break;
			}
		}
    }

    /// <summary>
    /// hasLogicDone is set only when a TutorialInstance exists. Without one, Update keeps calling
    /// this method.
    /// </summary>
    protected virtual void OnLogicDone()
    {
        if ( tutorialInstance != null ) {
            hasLogicDone = true;
            tutorialInstance.ProgressIncreament();
        }

		// these events can be delayed; when we're pretty sure the tutorial is done - note, we can 
		//  check hasLogicDone == true to override for certain times during the tutorial progress,
		//  but the base should be able to call this to shut down the events
		// eventKeyAtLogicDone events are better kept at LogicDone() to prevent tutorials fall into a race condition.
		if ( eventKeyAtLogicDone != TutorialEventKey.NONE )
		{
			switch ( eventKeyAtLogicDone )
			{
			case TutorialEventKey.CLAW_MACHINE_COMPLETED:
				TutorialManager.SetClawMachinCompleted();
				break;
			case TutorialEventKey.TOKEN_REDEEM_COMPLETED:
				TutorialManager.SetTokenRedeemCompleted();
				break;
			case TutorialEventKey.COMBO_UNLOCK_COMPLETED:
				TutorialManager.SetComboUnlockCompleted();
				break;
			case TutorialEventKey.HIDE_FLYER_SHOP_INFO_PANEL:
				TutorialManager.HideFlyerShopInfoPanel();
				break;
			case TutorialEventKey.SHOW_FLYER_SHOP_INFO_PANEL:
				TutorialManager.ShowFlyerShopInfoPanel();
				break;
			default:
				break;
			}
		}
    }

	virtual protected void OnLogicUpdate() {} // implement on child script

	protected virtual void Update()
	{
        // Nothing runs after the essentials check fails or once the step is done.
        if ( !isEssentialsOk || hasLogicDone ) return;

        // trigger ready for this tutorial, following its logic
        // DoLogic() will be only executed when this tutorial starts and self's logic hasn't done in the last frame
        // WaitForHidePanel -> WaitForGrabBtnReady
        // WaitForFirst -> WaitForGrabNewItem
        if ( !isLogicStart && !hasLogicDone && startTrigger != Trigger.NONE && gotStartTrigger == startTrigger) {
            DoLogic();
        }

        // For some tutorials, I even need to execute LogicUpdate() before LogicEnd().
        // Because I need to use other functions to give a guild line at same time.
        // ex: BSA_MouseClick.cs
        if ( isLogicStart ) {
            OnLogicUpdate();
        }

        // Determine when LogicEnd() should be executed.
        // Need assistant's LogicUpdate() & the endTrigger release to make sure LogicDone() will success.
        // If a tutorial has the endTrigger, hasLogicUpdateDone will be determined by logicUpdateCheckCallback();
        // Otherwise it'll be executed right after the LogicUpdate() is finished.
        if ( hasLogicUpdateDone )
        {
            if ( endTrigger == Trigger.NONE ) {
                OnLogicDone();
            }
            else if ( endTrigger == gotEndTrigger ) {
                OnLogicDone();
            }
        }

        // A matching skip trigger finishes the step at any time, whether or not it started.
        if ( skipTrigger != Trigger.NONE && skipTrigger == gotSkipTrigger ) {
            OnLogicDone();
        }
    }

    /// <summary>
    /// These only record the trigger value. The comparison happens in the next Update.
    /// </summary>
    virtual public void ReceiveStartTrigger( Trigger trigger ) {
        gotStartTrigger = trigger;
    }

    virtual public void ReceiveEndTrigger( Trigger trigger ) {
        gotEndTrigger = trigger;
    }

    virtual public void ReceiveSkipTrigger( Trigger trigger ) {
        gotSkipTrigger = trigger;
    }

    virtual public void Reset() {}
}
