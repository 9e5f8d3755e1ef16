using UnityEngine;
using System.Collections;
using EasyInput.Core;

/// <summary>
/// Drives the rows of a UIPopupListTVOS with up and down swipes; it registers as a pop-up only
/// after the list is opened through OnClick.
/// </summary>
public class TVOSInputPopUpSliderHandler : TVOSInputPopUpHandler
{
    #region Non-Serialized Variables
    private UIPopupListTVOS _popupList;
    private int _currentIndex;
    #endregion

    private void Awake()
    {
        _popupList = GetComponent<UIPopupListTVOS>();
    }

    /// <summary>
    /// Hides the base OnEnable, so enabling this object neither registers it nor subscribes it;
    /// OnClick does both.
    /// </summary>
    void OnEnable()
    {
        
    }

    public void OnClick()
    {
        StartCoroutine(OnClickCoroutine());
    }

    private IEnumerator OnClickCoroutine()
    {
        _popupList.DoOnClick();
        
        // Need to wait so the popuplist have time to initalize its list variables
        yield return new WaitForEndOfFrame();
        
        // Set controller button event listener
        EasyInputHelper.On_ClickEnd += ButtonEventHandler;
        EasyInputHelper.On_SwipeDetected += SwipeEventHandler;

        TVOSInputPopUpHandler._popHandlers.Add(this);
    }

    void SwipeEventHandler(InputTouch inputTouch)
    {
        if (_lastPopUpHandler == null || _lastPopUpHandler != this)
            return;

        if (inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Up || 
            inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Down)
        {
            VerticalSwipeEventHandler(inputTouch);
        }

    }

    private void VerticalSwipeEventHandler(InputTouch inputTouch)
    {
        // No options to pick from, stop listening
        if (_popupList.labelList.Count <= 0)
        {
            // An empty list has nothing to pick from, so the handler unregisters itself and input
            // returns to the screens behind it.
            _popHandlers.Remove(this);
            EasyInputHelper.On_ClickEnd -= ButtonEventHandler;
            EasyInputHelper.On_SwipeDetected -= SwipeEventHandler;
            return;
        }

        // Get next option and exclude the first option because we don't wnat a user to pick that option
        if (inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Up)
        {
            --_currentIndex;
            if (_currentIndex <= 0)
            {
                _currentIndex = _popupList.labelList.Count - 1;
            }
        }
        else
        {
            ++_currentIndex;
            if (_currentIndex >= _popupList.labelList.Count)
            {
                _currentIndex = 1;
            }
        }

        // Get next Option Button
        _popupList.DoOnItemHover(_popupList.labelList[_currentIndex].gameObject, true);

    }

    protected override void ButtonEventHandler(ButtonClick inputClick)
    {
        if (inputClick.clickType != EasyInputConstants.CLICK_TYPE.QuickPress || 
            _lastPopUpHandler == null || _lastPopUpHandler != this)
            return;

        // Before any swipe _currentIndex is 0, so a press then picks the first label; with no label
        // at the index (none, or fewer than at an earlier opening) the press only closes the handler.
        if (_currentIndex < _popupList.labelList.Count)
            _popupList.DoOnItemPress(_popupList.labelList[_currentIndex].gameObject, true);
        StartCoroutine(ButtonUpdateCoroutine());
    }

    IEnumerator ButtonUpdateCoroutine()
    {
        // Listeners are removed a frame later so the press finishes on the popup list first.
        yield return new WaitForEndOfFrame();
        
        // Remove slider controller button event listener
        TVOSInputPopUpHandler._popHandlers.Remove(this);
        EasyInputHelper.On_ClickEnd -= ButtonEventHandler;
        EasyInputHelper.On_SwipeDetected -= SwipeEventHandler;
    }

    // Closing the object with its list still open gives up its place and its listeners too.
    void OnDisable()
    {
        TVOSInputPopUpHandler._popHandlers.Remove(this);
        EasyInputHelper.On_ClickEnd -= ButtonEventHandler;
        EasyInputHelper.On_SwipeDetected -= SwipeEventHandler;
    }

}
