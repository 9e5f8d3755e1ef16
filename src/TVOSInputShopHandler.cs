/*
 * Lays out a shop grid for remote control. The grid's children are split into ButtonGroup rows of
 * maxPerLine each, and a separate done/redeem group sits logically above the first row and below
 * the last. Vertical swipes move between rows while keeping the column in _buttonIndex. Horizontal
 * swipes move along a row and, past either end, focus the next or previous navigation button and
 * simulate an A press on it. Clicking a flyer slot either hides the shop for an owned item or
 * moves focus to the done/redeem group.
 */
using EasyInput.Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TVOSInputShopHandler : TVOSInputHandler
{
    #region Serialized Variables

    [SerializeField] private ButtonGroup _doneRedeemButtonGroup;
    [SerializeField] private Transform _nextButtonTF;
    [SerializeField] private Transform _previousButtonTF;

    #endregion
    #region Non-Serialized Variables
    /// <summary>
    /// Column of the focus within the current row. While a navigation button has focus it is -1 or
    /// the row's member count.
    /// </summary>
    private int _buttonIndex;
    private int _gridWidth;

    private static TVOSInputShopHandler _instance;
    #endregion
    #region Properties

    private bool _currentButtonIsANavigationButton
    {
        get
        {
            return _currentSelectedTF == _nextButtonTF || _currentSelectedTF == _previousButtonTF;
        }
    }

    private bool _isDoneRedeemButtonGroup
    {
        get
        {
            return _currentButtonGroup == _doneRedeemButtonGroup;
        }
    }
    #endregion

    #region Main Functions


    // ======================================
    protected override void Awake()
    {
        base.Awake();

        // Registers this object as the singleton; the last shop handler to wake wins.
        _instance = this;
    }
    
    #endregion

    #region Build List

    // This function is called from UIGrid
    public static void AddShopItemsFromGrid(GameObject gridGO)
    {
        // Don't need this when device isn't tvos
        if (instance == null || !instance.gameObject.activeInHierarchy)
            return;

        // The coroutine runs on the instance, which must be active to start one; that is why
        // inactive handlers return above.
        instance.StartCoroutine(instance.AddShopItemsCoroutine(gridGO));
    }

    private IEnumerator AddShopItemsCoroutine(GameObject gridGO)
    {
        // Give grid sometimes to reposition 
        yield return new WaitForEndOfFrame();
        // Rows are cleared before the checks below, so a missing grid, or a grid with at most one
        // child, leaves no rows.
        instance._buttonGroups.Clear();

        // Guard Clause
        UIGrid grid = gridGO.GetComponent<UIGrid>();
        if (grid == null) { yield break; }
        
        // maxPerLine is the divisor below, so it has to be above zero.
        instance._gridWidth = grid.maxPerLine;

        List<Transform> children = grid.GetChildList();
        if (children.Count <= 1) { yield break; }

        // Loop through and split the grid into x lengths (x is based on the grid's maxPerLine)
        ButtonGroup buttonGroup = null;
        for(int i=0; i<children.Count; i++)
        {
            // Example with 7 children and width 3: indices 0, 3 and 6 open new rows, giving
            // [0,1,2], [3,4,5] and [6].
            if (i % instance._gridWidth == 0)
            {
                buttonGroup = new ButtonGroup();
                instance._buttonGroups.Add(buttonGroup);
            }

            buttonGroup.AddButtonMember(children[i]);
        }

        // Set the first button as the default button
        _currentButtonGroupIndex = 0;
        _buttonIndex = 0;
        _currentButtonGroup = _buttonGroups[_currentButtonGroupIndex];

        // Focus goes to the first row's first cell, with the column reset to 0.
        SetCurrentButton(_currentButtonGroup.GetButtonByIndex(_buttonIndex));
    }

    protected override float GetMaxDragDistance()
    {
        // Example: with the default 0.4, swipes in the done/redeem group need 0.8 of travel.
        if (_isDoneRedeemButtonGroup)
            return _maxDragDistance * 2;

        return base.GetMaxDragDistance();
    }
    #endregion 

    #region Swipe events
    protected override void VerticalSwipeEventHandler(InputTouch inputTouch)
    {
        // Only check if there's a least 1 option
        if (_buttonGroups.Count <= 0)
            return;

        // Index -1 marks the done/redeem group reached from above the first row, and Count marks
        // it reached from below the last row. Example with 3 rows: Up from row 0 reaches the done
        // group. From there, Down goes to row 0 and Up goes to row 2.
        bool isDoneRedeemButton = false;
        // Switch Button Group Order
        // Update next button index
        if (inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Up)
        {
            // A navigation button leaves _currentButtonGroup on its row, so this test must come
            // before the group test. Any vertical swipe from a navigation button goes to the done
            // group.
            if ( _currentButtonIsANavigationButton)
            {
                isDoneRedeemButton = true;
            }
            else if (_isDoneRedeemButtonGroup)
            {
                _currentButtonGroupIndex = _buttonGroups.Count - 1;
            }
            else
            {
                _currentButtonGroupIndex--;
                if (_currentButtonGroupIndex < 0)
                {
                    _currentButtonGroupIndex = -1;
                    isDoneRedeemButton = true;
                }
            }
        }
        else
        {
            if ( _currentButtonIsANavigationButton)
            {
                isDoneRedeemButton = true;
            }
            else if (_isDoneRedeemButtonGroup)
            {
                _currentButtonGroupIndex = 0;
            }
            else
            {
                _currentButtonGroupIndex++;
                if (_currentButtonGroupIndex >= _buttonGroups.Count)
                {
                    _currentButtonGroupIndex = _buttonGroups.Count;
                    isDoneRedeemButton = true;
                }
            }
        }

        if (isDoneRedeemButton)
        {
            _currentButtonGroup = _doneRedeemButtonGroup;
            // The done group keeps its own remembered button.
            SetCurrentButton(_doneRedeemButtonGroup.GetCurrentButton());
        }
        else
        {
            // Get the button group which will become the current button group
            ButtonGroup nextButtonGroup = _buttonGroups[_currentButtonGroupIndex];
            if (nextButtonGroup == _currentButtonGroup)
            {
                return;
            }

            // Update Current Selected Button, reset scale back to original of previous one
            _currentButtonGroup = nextButtonGroup;

            // Check if the current position of the button is out of range; if it is, then get the last button
            if (_buttonIndex >= _currentButtonGroup.memberCount)
                _buttonIndex = _currentButtonGroup.memberCount - 1;
            else if (_buttonIndex < 0)
                _buttonIndex = 0;

            // Example: column 2 moving into a last row of one button is clamped to 0. A column of
            // -1 or memberCount left by a navigation button is clamped into range the same way.
            SetCurrentButton(nextButtonGroup.GetButtonByIndex(_buttonIndex));
        }


    }

    protected override void HorizontalSwipeEventHandler(InputTouch inputTouch)
    {

        if (_currentButtonGroup == null)
            return;

        Transform nextButtonTF = null;
        if (inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Right)
        {

            if (_isDoneRedeemButtonGroup)
            {
                // In the done/redeem group, moves wrap and skip inactive buttons; elsewhere the
                // saved column drives the move.
                nextButtonTF = _currentButtonGroup.GetNextButton();
            }
            else
            {
                _buttonIndex++;
                if (_buttonIndex >= _currentButtonGroup.memberCount)
                {
                    // Example: in a row of 3 at column 2, Right gives 3, so focus jumps to the
                    // next navigation button and it is pressed, and nextButtonTF stays null.
                    // Another Right presses it again, and a Left returns to column 2.
                    _buttonIndex = _currentButtonGroup.memberCount;
                    SetCurrentButton(_nextButtonTF);
                    DoQuickButtonPress(_nextButtonTF, EasyInputConstants.CONTROLLER_BUTTON.AButton);

                }
                else
                {
                    nextButtonTF = _currentButtonGroup.GetButtonByIndex(_buttonIndex);
                }
            }
        }
        else
        {
            if (_isDoneRedeemButtonGroup)
            {
                nextButtonTF = _currentButtonGroup.GetPreviousButton();
            }
            else
            {
                _buttonIndex--;
                if (_buttonIndex < 0)
                {
                    // Mirror case: -1 marks the previous navigation button, and a Right from there
                    // returns to column 0.
                    _buttonIndex = -1;
                    SetCurrentButton(_previousButtonTF);
                    DoQuickButtonPress(_previousButtonTF, EasyInputConstants.CONTROLLER_BUTTON.AButton);
                }
                else
                {
                    nextButtonTF = _currentButtonGroup.GetButtonByIndex(_buttonIndex);
                }
            }

            
        }

        if (nextButtonTF == null)
            return;

        SetCurrentButton(nextButtonTF);
    }

    void DoQuickButtonPress(Transform targetButtonTF, EasyInputConstants.CONTROLLER_BUTTON buttonType)
    {
        // Focus is set directly as well, so the press acts on this button even when
        // SetCurrentButton returned early because it already had focus. The synthetic QuickPress
        // then goes through the full ButtonEventHandler, including its input gate.
        _currentSelectedTF = targetButtonTF;
        
        ButtonClick buttonClick = new ButtonClick();
        buttonClick.clickType = EasyInputConstants.CLICK_TYPE.QuickPress;
        buttonClick.button = buttonType;
        
        ButtonEventHandler(buttonClick);
    }

    protected override void ToggleSelectFlyerButton(Transform newButtonTF, bool isSelected = true, bool clickEvent = false)
    {
        // This is looked up before the base call runs flyer.OnClick, so the checks below refer to
        // the slot that had focus when the click began.
        UIFlyerShopSlot flyer = _currentSelectedTF.GetComponent<UIFlyerShopSlot>();

        base.ToggleSelectFlyerButton(newButtonTF, isSelected, clickEvent);

        if (clickEvent && flyer != null)
        {
            // The item's rank serves as the cost.
            int cost = flyer.item.rank;

            // Go back to the bird shop if user clicks on an owned bird
            if (flyer.hasItemOwned)
            {
                UIShopsController.instance.HideCurrentShop();
            }
            // okay not enough tokens, or not in done redeem button group; just return since there's nothing to do here
            else if (TokenManager.GetTokenAmount(cost) <= 0 && !BillingManager.isAvailable || cost <= 0)
            {
                return;
            }
            else
            {
                // Switch to done redeem button group, so user can choose wahtever to buy or not to buy
                _currentButtonGroup = _doneRedeemButtonGroup;
                // Focus moves to the done/redeem group's first button. The row index is left
                // unchanged, but Up or Down from that group still lands on the last or first row.
                SetCurrentButton(_currentButtonGroup.GetButtonByIndex(0));
            }
        }
    }

    /// <summary>
    /// Focuses the second member of the done/redeem group without switching _currentButtonGroup.
    /// The group needs at least two members, and an instance must exist.
    /// </summary>
    public static void SetDoneActiveButton()
    {
        // By Default _doneRedeemButtonGroup.buttons = [Retry Button,Done Button] respectively
        instance.SetCurrentButton(instance._doneRedeemButtonGroup.GetButtonByIndex(1));
    }
    #endregion
    
    public static TVOSInputShopHandler instance
    {
        get {
            if (_instance == null)
            {
                // Falls back to a scene search when no Awake has registered an instance.
                // FindObjectOfType skips inactive objects, so this can still return null.
                _instance = FindObjectOfType<TVOSInputShopHandler>();
            }
            return TVOSInputShopHandler._instance; 
        }
    }
}
