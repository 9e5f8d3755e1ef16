/*
 * Uses TVOSInputHandler's navigation unchanged, but drops every swipe and button press while
 * _targetInactiveGO is active. Both overrides log first in debug mode. Both also read
 * _targetInactiveGO without a null check, so it must be assigned.
 */
using UnityEngine;
using EasyInput.Core;

// Somewhere between TVOSInputHandler and TVOSInputShopHandler
public class TVOSInputLanEndingHandler : TVOSInputHandler
{
    #region Serialized Variables

    [SerializeField] private GameObject _targetInactiveGO;

    #endregion
    #region Swipe Events
    protected override void SwipeEventHandler(InputTouch inputTouch)
    {
        if (_debugMode)
        {
            Debug.Log(string.Format("{0} TVOSInputLanEndingHandler.SwipeEventHandler - targetInactiveGO:{1} activeState:{2}",
                                    name,
                                    _targetInactiveGO.name,
                                    _targetInactiveGO.activeSelf));
        }

        // The base OnTouch still updates its reference point after this returns, so the swipe
        // origin keeps moving while swipes are being dropped.
        if (_targetInactiveGO.activeSelf)
            return;

        base.SwipeEventHandler(inputTouch);
    }
    #endregion
    #region Button Events
    protected override void ButtonEventHandler(ButtonClick inputClick)
    {
        if (_debugMode)
        {
            Debug.Log(string.Format("{0} TVOSInputLanEndingHandler.ButtonEventHandler - targetInactiveGO:{1} activeState:{2}",
                                    name,
                                    _targetInactiveGO.name,
                                    _targetInactiveGO.activeSelf));
        }

        if (_targetInactiveGO.activeSelf)
            return;

        base.ButtonEventHandler(inputClick);
    }
    #endregion
}
