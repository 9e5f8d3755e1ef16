/*
 * Turns remote input from EasyInputHelper touch and click events into focus movement and clicks
 * over on-screen buttons, which are arranged as a list of ButtonGroup rows. Touch drags become Up,
 * Down, Left or Right swipes: vertical swipes switch the current group, and horizontal swipes step
 * through that group's buttons. Every focus change goes through SetCurrentButton, which restores
 * the old button and then highlights the new one by animation or by scaling. A quick press of the
 * A button clicks whatever has focus, while Menu and X run actions chosen by the target state.
 * Input is ignored unless the game state matches, the watched object is active and no
 * TVOSInputPopUpHandler is open.
 */
using EasyInput.Core;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TVOSInputHandler : MonoBehaviour
{
    #region Serialized Variables

    [SerializeField] protected bool _debugMode;
    /// <summary>
    /// Game state this handler serves. Input is accepted only while StateManager.Compare matches
    /// it, and never while it is State.None; it also picks which action the Menu button runs.
    /// </summary>
    [SerializeField] protected State _targetState;
    [SerializeField] protected int _startingButtonGroupIndex;
    /// <summary>
    /// Minimum finger travel on either axis, measured from the last swipe or the touch start,
    /// before a drag counts as a swipe. OnTouch traces a worked case.
    /// </summary>
    [SerializeField] protected float _maxDragDistance = 0.4f;
    [SerializeField] protected List<ButtonGroup> _buttonGroups = new List<ButtonGroup>();
    /// <summary>
    /// Group that horizontal swipes move within. A subclass can point it at a group outside
    /// _buttonGroups, as the shop handler does with its done/redeem group.
    /// </summary>
    [SerializeField] protected ButtonGroup _currentButtonGroup;
    /// <summary>
    /// Button that has focus and receives A-button clicks. It is normally changed through
    /// SetCurrentButton, which restores the previous button before replacing it.
    /// </summary>
    [SerializeField] protected Transform _currentSelectedTF;
    /// <summary>
    /// Object whose active state gates input. When it is unassigned, this component's own
    /// GameObject is checked instead.
    /// </summary>
    [SerializeField] private GameObject _targetGO;

    #endregion

    #region Non-Serialized Variables

    protected GameObject _myGO;
    /// <summary>
    /// Scale the focused button had before SetCurrentButton enlarged it. There is a single value,
    /// so it describes just the most recently scaled button.
    /// </summary>
    protected Vector3 _previousButtonScale = Vector3.one;
    /// <summary>
    /// Index into _buttonGroups of the current row; vertical swipes wrap it at both ends.
    /// </summary>
    [SerializeField] protected int _currentButtonGroupIndex;

    // Touch Handler variables
    private Vector2 _lastTouchPos = Vector2.zero;

    #endregion
    #region Properties

    public Transform getSelectedButton{
        get { return _currentSelectedTF; }
    }

    private bool _allowInput
    {
        get
        {
            // All four conditions must hold: a real target state, a matching game state, an active
            // watched object and an empty pop-up stack. _myGO is set in Awake, so this must not be
            // read before Awake has run.
            return _targetState != State.None
                   && StateManager.Compare(_targetState)
                   && (_targetGO != null ? _targetGO.activeSelf : _myGO.activeSelf)
                   && !TVOSInputPopUpHandler.activePopUp;
        }
    }

    #endregion

    #region Main Functions

    // Check values in the Inspector before setting
    protected virtual void Awake()
    {
        Destroy(this);
        _myGO = gameObject;
        // A missing target state only logs a message; _allowInput then stays false, so the handler
        // never reacts.
        if (_targetState == State.None)
            Debug.Log(name + " TVOSInputHandler component's _targetState was not set!");

        // Validate current button group
        if (_startingButtonGroupIndex <0 ||
            _startingButtonGroupIndex >= _buttonGroups.Count)
        {
            // Out-of-range indices fall back to the first group. With an empty list the index is
            // reset to 0 as well.
            _startingButtonGroupIndex = 0;
        }

        _currentButtonGroupIndex = _startingButtonGroupIndex;
        
    }

    protected virtual void OnEnable()
    {
        // Subscription waits for the end of the frame, so events raised earlier in the frame that
        // enabled this object do not reach it.
        StartCoroutine(SetEventListenerCoroutine());
        // With no groups nothing gets focus, but the coroutine started above still attaches the
        // listeners.
        if (_buttonGroups.Count <= 0)
        {
            return;
        }
        
        // Set the default button
        _currentButtonGroupIndex = 0;
        // Each enable starts from the first group. That group keeps its own remembered button,
        // which GetCurrentButton returns.
        _currentButtonGroup = _buttonGroups[_currentButtonGroupIndex];

        if (_currentButtonGroup != null)
        {
            SetCurrentButton(_currentButtonGroup.GetCurrentButton());
        }

    }

    private IEnumerator SetEventListenerCoroutine()
    {
        yield return new WaitForEndOfFrame();
        
        // Set controller button event listener
        EasyInputHelper.On_ClickEnd += ButtonEventHandler;
        
        // Set touch event listener
        EasyInputHelper.On_TouchStart += OnTouchStart;
        EasyInputHelper.On_Touch += OnTouch;
        EasyInputHelper.On_TouchEnd += OnTouchEnd;
    }
    


    /// <summary>
    /// Unlike OnEnable, this also rewinds the first group to its first button through
    /// GetCurrentButton(true). It needs a non-empty group list.
    /// </summary>
    public void ResetDefaultActiveButton()
    {
        _currentButtonGroupIndex = 0;
        _currentButtonGroup = _buttonGroups[_currentButtonGroupIndex];
        SetCurrentButton(_currentButtonGroup.GetCurrentButton(true));
    }

    /// <summary>
    /// Subclasses override this to change the threshold, as the shop handler does for its
    /// done/redeem group.
    /// </summary>
    protected virtual float GetMaxDragDistance()
    {
        return _maxDragDistance;
    }


    // Did user touch on the TV screen?
    private void OnTouchStart(InputTouch touch)
    {
        if (!_allowInput)
            return;

        // Records where the finger landed, so the first drag is measured from here.
        _lastTouchPos = touch.currentTouchPosition;
    }

    // Did user drag on the TV screen?
    private void OnTouch(InputTouch touch)
    {

        if (!_allowInput)
            return;

        // NOT_TOUCHING is what OnTouchEnd leaves behind. A drag seen in that state restarts
        // measurement from the current point without producing a swipe.
        if (_lastTouchPos == EasyInputConstants.NOT_TOUCHING)
        {
            _lastTouchPos = touch.currentTouchPosition;
            return;
        }

        Vector2 currentTouchPos = touch.currentTouchPosition;
        // Example with threshold 0.4: moving from (0,0) to (0.1,0.5) gives x 0.1 and y 0.5. Since
        // y reaches the threshold and x <= y with y rising, this becomes an Up swipe. Moving from
        // (0,0) to (0.3,0.3) keeps both distances under 0.4, so nothing happens.
        float xDistance = Mathf.Abs(currentTouchPos.x - _lastTouchPos.x);
        float yDistance = Mathf.Abs(currentTouchPos.y - _lastTouchPos.y);

        // Err on the side of swipe instead of horizontal-move-finger
        if (xDistance < GetMaxDragDistance() && 
            yDistance < GetMaxDragDistance())
        {
            return;
        }
        
        // Vertical Swipe
        if (xDistance <= yDistance)
        {
            // Equal distances count as vertical because the test is <=. A rising y is Up; anything
            // else is Down.
            if (currentTouchPos.y > _lastTouchPos.y)
                touch.swipeType = EasyInputConstants.SWIPE_TYPE.Up;
            else
                touch.swipeType = EasyInputConstants.SWIPE_TYPE.Down;

            SwipeEventHandler(touch);
        }
        // Horizontal swipe
        else
        {
            // A rising x is Right; otherwise the swipe is Left.
            if (currentTouchPos.x > _lastTouchPos.x)
                touch.swipeType = EasyInputConstants.SWIPE_TYPE.Right;
            else
                touch.swipeType = EasyInputConstants.SWIPE_TYPE.Left;

            SwipeEventHandler(touch);
        }

        // The reference point moves only after a swipe. Small movements therefore add up until
        // they pass the threshold, and a long drag yields one swipe each time it travels that far
        // again.
        _lastTouchPos = touch.currentTouchPosition;
    }

    // Stopped touching screen
    private void OnTouchEnd(InputTouch touch)
    {
        // Marks that no finger is down, so the next OnTouch re-seeds the start point instead of
        // comparing against a stale one.
        _lastTouchPos = EasyInputConstants.NOT_TOUCHING;
    }
    #endregion
    #region Swipe Events

    protected virtual void SwipeEventHandler(InputTouch inputTouch)
    {
        if (!_allowInput)
            return;

        // Only Right and Left go to the horizontal handler. Every other swipe type, not just Up
        // and Down, goes to the vertical one.
        if (inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Right ||
            inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Left)
        {
            HorizontalSwipeEventHandler(inputTouch);
        }
        else
        {
            VerticalSwipeEventHandler(inputTouch);
        }
    }

    protected virtual void VerticalSwipeEventHandler(InputTouch inputTouch)
    {
        // check if there are at least 2 button groups
        if (_buttonGroups.Count <= 1)
            return;

        // Switch Button Group Order
        // Update next button index
        if (inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Up)
        {
            // Example with 3 groups: Up from index 0 gives -1, which wraps to 2. Down from index 2
            // gives 3, which wraps to 0.
            _currentButtonGroupIndex--;
            if (_currentButtonGroupIndex < 0)
            {
                _currentButtonGroupIndex = _buttonGroups.Count - 1;
            }
        }
        else
        {
            _currentButtonGroupIndex++;
            if (_currentButtonGroupIndex >= _buttonGroups.Count)
            {
                _currentButtonGroupIndex = 0;
            }
        }

        

        // Get the button group which will become the current button group
        ButtonGroup nextButtonGroup = _buttonGroups[_currentButtonGroupIndex];
        // The index has already moved when this returns, so a group listed twice in a row leaves
        // focus unchanged while the index still advances.
        if (nextButtonGroup == _currentButtonGroup)
        {
            return;
        }

        // Update Current Selected Button, reset scale back to original of previous one
        _currentButtonGroup = nextButtonGroup;
        // Each group remembers its own last button, so returning to a group restores the button
        // that had focus there before.
        SetCurrentButton(nextButtonGroup.GetCurrentButton());

        if (_debugMode)
        {
            Debug.Log(string.Format("{0}.TVOSInputHandler.VerticalSwipeHandler - targetState:{1} gameState:{2} activeBtn:{3}",
                             name,
                             _targetState,
                             StateManager.curState,
                             _currentButtonGroup != null ? _currentButtonGroup.GetCurrentButton().name : "None"));
        }

    }

    protected virtual void HorizontalSwipeEventHandler(InputTouch inputTouch)
    {
        if (_currentButtonGroup == null)
            return;

        Transform nextButtonTF = null;
        if (inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Right)
        {
            // GetNextButton and GetPreviousButton wrap around and skip inactive buttons. A null
            // result, as from an empty group, leaves focus unchanged.
            nextButtonTF = _currentButtonGroup.GetNextButton();
        }
        else
        {
            nextButtonTF = _currentButtonGroup.GetPreviousButton();
        }

        if (nextButtonTF == null)
            return;

        SetCurrentButton(nextButtonTF);
    }

    #endregion

    #region Button Pressed

    protected virtual void ButtonEventHandler(ButtonClick inputClick)
    {
        // This is logged before the input gate, so blocked presses still show up in the trace.
        if (_debugMode)
        {
            Debug.Log(
            string.Format("{0}.TVOSInputHandler.ButtonEventHandler - allowInput?{1} targetState:{2} gameState:{3} activeBtn:{4}",
                          name,
                          (_allowInput ? "YES" : "NO"),
                          _targetState,
                          StateManager.curState,
                          _currentButtonGroup != null ? _currentButtonGroup.GetCurrentButton().name : "None"));
        }

        if (!_allowInput)
            return;

        // Check if it's just a QuickPress
        if (inputClick.clickType != EasyInputConstants.CLICK_TYPE.QuickPress)
        {
            return;
        }

        // Check which button did user press - A Button
        if (inputClick.button == EasyInputConstants.CONTROLLER_BUTTON.AButton && _currentSelectedTF != null)    
        {
            // Check which type of button (UIEventTrigger, UIButton or unity button) for the current button
            UIEventTrigger buttonET = _currentSelectedTF.GetComponent<UIEventTrigger>();
            UIButton button = _currentSelectedTF.GetComponent<UIButton>();
            UnityEngine.UI.Button unityBtn = _currentSelectedTF.GetComponent<UnityEngine.UI.Button>();
            // Only the first component found in this order is fired: UIEventTrigger, then
            // UIButton, then the Unity UI Button. A transform with none of these is passed to
            // ToggleSelectFlyerButton, which acts only if it carries a UIFlyerShopSlot.
            if (buttonET != null)
            {
                EventDelegate.Execute(buttonET.onClick);
            }
            else if (button != null)
            {
                EventDelegate.Execute(button.onClick);
            }
            else if (unityBtn != null)
            {
                unityBtn.onClick.Invoke();
            }
            else
            {
                //Start or RESUME
                ToggleSelectFlyerButton(_currentSelectedTF, true, true);
            }
        }

        // Check which button did user press - Menu Button to Go Back
        else if (inputClick.button == EasyInputConstants.CONTROLLER_BUTTON.MenuButton)
        {
            // The Menu action depends only on this handler's target state; states without a case
            // do nothing.
            switch (_targetState)
            {
                // From MainMenu, Menu sets the game state to GameMode and then calls
                // UIGameMode.Show and UISingleEnding.Toggle(false).
                case State.MainMenu:
                    // Toggle back into main menu
                    StateManager.Set(State.GameMode);
                    UIGameMode.Show();
                    UISingleEnding.Toggle(false);
                    break;

                case State.Setting:
                    UISettings.instance.Hide();
                    break;

                case State.Shop:
                    UIShopsController.instance.HideCurrentShop();
                    break;

                case State.LanMainMenu:
                    UnityStandardAssets.Network.LobbyMainMenu.instance.BackToSinglePlayer();
                    break;

                case State.LanLobby:
				    UnityStandardAssets.Network.LobbyManager.s_Singleton.GoBackButton();
                    break;
                case State.LanGameEnding:
                    UIEndingPanel.instance.LobbyManagerGoBack();
                    break;

            }
        }

        // Check which button did user press - X Button to start game
        else if (inputClick.button == EasyInputConstants.CONTROLLER_BUTTON.XButton &&
            _targetState == State.MainMenu)
        {
            // X starts the game only on a handler whose target is MainMenu; on other states it is
            // ignored.
            GameManager.StartGame();
        }
    }
    #endregion

    #region Focus/Unfocus Button

    /// <summary>
    /// Does nothing for null or for the button that already has focus. Otherwise it restores the
    /// old button's look and deactivates its slider, then highlights the new button. Finally it
    /// either activates the new button's slider or marks it as a selected flyer slot.
    /// </summary>
    protected void SetCurrentButton(Transform newButtonTF)
    {
        if (newButtonTF == null || _currentSelectedTF == newButtonTF)
            return;

        TVOSInputSliderHandler sliderHandler = null;

        // Unfocus previous button
        if (_currentSelectedTF != null)
        {
            Animation currAnimation = _currentSelectedTF.GetComponent<Animation>();
            if (currAnimation != null)  // Flyer Shop
            {
                // Rewinding every state to its first frame at full weight and then sampling writes
                // the starting pose onto the object before the animation is stopped.
                foreach (AnimationState state in currAnimation)
                {
                    state.enabled = true;
                    state.weight = 1;
                    state.normalizedTime = 0.0f;
                }
                currAnimation.Sample();
                currAnimation.Stop();
            }
            else        // Hero and Bird Selection
            {
                // Restores the scale saved when this button gained focus. The result is exact as
                // long as nothing else rescaled the button in the meantime.
                _currentSelectedTF.localScale = _previousButtonScale;
                ToggleSelectFlyerButton(_currentSelectedTF, false, false);
            }

            sliderHandler = _currentSelectedTF.GetComponent<TVOSInputSliderHandler>();
            if (sliderHandler != null)
                sliderHandler.ToggleActive(false);
        }


        // Focus new button
        _currentSelectedTF = newButtonTF;
        Animation nextAnimation = _currentSelectedTF.GetComponent<Animation>();
        if (nextAnimation != null)  // Flyer Shop
        {
            nextAnimation.Play();
        }
        else // Hero and Bird Selection
        {
            // The scale is saved before enlarging so the restore on unfocus is exact.
            _previousButtonScale = _currentSelectedTF.localScale;
            // Example: a button at scale (1,1,1) grows to (1.25,1.25,1.25) and returns to (1,1,1)
            // when it loses focus.
            _currentSelectedTF.localScale = _previousButtonScale * 1.25f;
        }

        // If new button is a slider, activate it
        sliderHandler = newButtonTF.GetComponent<TVOSInputSliderHandler>();
        // A slider takes over the focused state. Other buttons go to ToggleSelectFlyerButton,
        // which acts only when a UIFlyerShopSlot is on the focused transform.
        if (sliderHandler != null)
        {
            sliderHandler.ToggleActive(true);
        }
        else
        {
            ToggleSelectFlyerButton(newButtonTF, true, false);
        }
    }

    /// <summary>
    /// Selects the flyer slot on the focused transform and, when clickEvent is set, also clicks it.
    /// A false isSelected never deselects, so a call with both flags false has no effect.
    /// </summary>
    protected virtual void ToggleSelectFlyerButton(Transform newButtonTF, bool isSelected = true, bool clickEvent = false)
    {
        // If it's not a flyer shop button, there's nothing to do here
        UIFlyerShopSlot flyer = _currentSelectedTF.GetComponent<UIFlyerShopSlot>();
        if (flyer == null)
            return;

        if (isSelected)
            flyer.ToggleSelected(true);

        if (clickEvent)
            flyer.OnClick();
    }

    #endregion

    #region Disable

    protected virtual void OnDisable()
    {
        // Unsubscribe events
        EasyInputHelper.On_ClickEnd -= ButtonEventHandler;
        EasyInputHelper.On_TouchStart -= OnTouchStart;
        EasyInputHelper.On_Touch -= OnTouch;
        EasyInputHelper.On_TouchEnd -= OnTouchEnd;

    }
    #endregion
}

/// <summary>
/// A serializable row of button transforms that remembers a position. Next and previous navigation
/// move that position, and GetCurrentButton can reset it.
/// </summary>
[System.Serializable]
public class ButtonGroup{

    [SerializeField] private List<Transform> _buttons = new List<Transform>();
    /// <summary>
    /// -1 means no button has been chosen yet.
    /// </summary>
    private int _currentIndex = -1;

    public bool IsMember(Transform tf){ return _buttons.Contains(tf); }
    public int memberCount { get { return _buttons.Count; } }

    public void AddButtonMember(Transform newButton)
    {
        _buttons.Add(newButton);
    }

    /// <summary>
    /// The first call, or any call with firstButton true, moves to index 0. Later calls return the
    /// remembered button without moving. An empty group gives null.
    /// </summary>
    public Transform GetCurrentButton(bool firstButton = false)
    {
        if (_currentIndex < 0 || firstButton)
            _currentIndex = 0;
        return GetButtonByIndex(_currentIndex);
    }

    public Transform GetNextButton()
    {
        SetNextIndex();

        //Prevent infinite while loop
        Transform nextButton = null;
        // maxLoop counts steps from the start index. It wraps to 0 once and stops on its second
        // pass, which caps the search at about two rounds. A group with no active button therefore
        // ends on whatever the last index holds instead of looping forever.
        int maxLoop = _currentIndex;
        bool hitMaxLoopOnce = false;
        while (true)
        {
            nextButton = GetButtonByIndex(_currentIndex);
            // Example with [A active, B inactive, C active] at index 0: the first step lands on B,
            // which is inactive, so the index moves to 2 and C is returned.
            if (nextButton != null && nextButton.gameObject.activeSelf)
                break;

            SetNextIndex();
            
            nextButton = GetButtonByIndex(_currentIndex);
            maxLoop++;

            if (maxLoop >= _buttons.Count)
            {
                if (hitMaxLoopOnce)
                {
                    break;
                }
                maxLoop = 0;
                hitMaxLoopOnce = true;
            }
        }

        return nextButton;
    }
    public Transform GetPreviousButton()
    {
        SetPreviousIndex();

        Transform prevButton = null;
        // Mirrors GetNextButton: maxLoop counts down and is reset to the last index once before
        // the search gives up.
        int maxLoop = _currentIndex;
        bool hitMaxLoopOnce = false;
        while (true)
        {
            prevButton = GetButtonByIndex(_currentIndex);
            if (prevButton != null && prevButton.gameObject.activeSelf)
                break;

            SetPreviousIndex();

            prevButton = GetButtonByIndex(_currentIndex);
            maxLoop--;

            if (maxLoop < 0)
            {
                if (hitMaxLoopOnce)
                {
                    break;
                }
                maxLoop = _buttons.Count-1;
                hitMaxLoopOnce = true;
            }
        }

        return prevButton;
    }

    /// <summary>
    /// Wraps past the end to 0; on an empty list the index stays at 0.
    /// </summary>
    private void SetNextIndex()
    {
        ++_currentIndex;
        if (_currentIndex >= _buttons.Count)
        {
            _currentIndex = 0;
        }
    }
    /// <summary>
    /// Wraps below 0 to the last index. On an empty list that is -1, which GetButtonByIndex turns
    /// into null.
    /// </summary>
    private void SetPreviousIndex()
    {
        --_currentIndex;
        if (_currentIndex < 0)
        {
            _currentIndex = _buttons.Count - 1;
        }
    }

    /// <summary>
    /// Negative indices and an empty list give null. Callers must keep the index below the count,
    /// because the upper bound is not checked.
    /// </summary>
    public Transform GetButtonByIndex(int index)
    {
        if (index < 0 || _buttons.Count <= 0)
            return null;

        return _buttons[index];
    }
}
