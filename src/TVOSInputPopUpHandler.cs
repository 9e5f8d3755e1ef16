/*
 * Handles one pop-up's button. While the pop-up is open its handler sits on a static stack, and
 * only the most recently opened handler reacts to a quick press. On that press it clicks every
 * supported button component on its target and then leaves the stack. A non-empty stack makes
 * activePopUp true, which blocks every TVOSInputHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyInput.Core;

public class TVOSInputPopUpHandler : MonoBehaviour
{
    #region Serialized Variables
    [SerializeField] private GameObject _targetGO;
    #endregion
    #region Static Variables
    /// <summary>
    /// The last entry is the topmost pop-up. Entries are added in OnEnable and removed on a press
    /// or on disable.
    /// </summary>
    public static List<TVOSInputPopUpHandler> _popHandlers = new List<TVOSInputPopUpHandler>();
    #endregion
    #region Properties
    public static bool activePopUp { get { return _popHandlers.Count >= 1; } }

    protected static TVOSInputPopUpHandler _lastPopUpHandler
    {
        get 
        {
            return _popHandlers.Count <= 0 ? null : _popHandlers[_popHandlers.Count - 1];
        }
    }
    #endregion


    private void OnEnable()
    {
        _popHandlers.Add(this);
        EasyInputHelper.On_ClickEnd += ButtonEventHandler;
    }

    protected virtual void ButtonEventHandler(ButtonClick inputClick)
    {
        // Any quick press counts, whichever remote button it came from.
        if (_targetGO == null || !_targetGO.activeSelf  || 
            inputClick.clickType != EasyInputConstants.CLICK_TYPE.QuickPress ||
            _lastPopUpHandler == null || _lastPopUpHandler != this)
            return;

        UIEventTrigger buttonET = _targetGO.GetComponent<UIEventTrigger>();
        UIButton button = _targetGO.GetComponent<UIButton>();
        UnityEngine.UI.Button unityBtn = _targetGO.GetComponent<UnityEngine.UI.Button>();
        // Unlike TVOSInputHandler, this fires each component that is present, not only the first
        // one found.
        if (buttonET != null)
        {
            EventDelegate.Execute(buttonET.onClick);
        }

        if (button != null)
        {
            EventDelegate.Execute(button.onClick);
        }

        if (unityBtn != null)
        {
            unityBtn.onClick.Invoke();
        }

        // After leaving the stack the handler stays subscribed but ignores presses, because it is
        // no longer last. Removing an entry that is already gone, as after OnDisable, does
        // nothing.
        _popHandlers.Remove(this);

    }

    private void OnDisable()
    {
        // The list entry goes with the event subscription; OnEnable adds both again.
        _popHandlers.Remove(this);
        EasyInputHelper.On_ClickEnd -= ButtonEventHandler;
    }
}
