/*
 * Lets a game controller drive the buttons of stacked message boxes. Each initialised handler
 * pushes itself onto a shared static list, and only the top entry accepts input, and only while
 * its button group has members. Left and right swipes move focus between buttons and enlarge the
 * focused one. An A-button quick press fires that button's click handlers. After a click the
 * handler removes itself and unsubscribes, so the box below receives input next.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyInput.Core;


public class TVOSMessageBoxInputHandler : MonoBehaviour 
{
	[SerializeField]
	private ButtonGroup 	_buttonGroup;

	private Transform 		_currentButton;

	private Vector3 		_currentButtonPreviousScale = Vector3.one;

	/// <summary>
	/// Used as a stack, so the order of Init calls decides which box is on top.
	/// </summary>
	protected static List<TVOSMessageBoxInputHandler> _messageBoxHandlers = new List<TVOSMessageBoxInputHandler>();

	protected static TVOSMessageBoxInputHandler _lastMessageBoxHandler
	{
		get {
			if( _messageBoxHandlers.Count <= 0 ) return null;
			return _messageBoxHandlers[ _messageBoxHandlers.Count - 1 ];
		}
	}

	// Current MessageBox should
	// - be the last handler in _messageBoxHandlers
	// - contains at least 1 button
	protected bool _allowInput
	{
		get {
            return ( _lastMessageBoxHandler == this && _buttonGroup.memberCount > 0 );
		}
	}


	void Awake()
	{
		Destroy( this );
	}


	public virtual void Init()
	{
        // A missing or empty group means the box never registers or listens for input.
        if ( _buttonGroup == null || _buttonGroup.memberCount <= 0 ) {
            return;
        }
		_messageBoxHandlers.Add( this );

		_currentButton = _buttonGroup.GetCurrentButton( firstButton: true );
		EasyInputHelper.On_ClickEnd += ButtonEventHandler;
		EasyInputHelper.On_SwipeDetected += SwipeEventHandler;
	}

	protected virtual void SwipeEventHandler( InputTouch inputTouch )
	{
		if( !_allowInput ) {
			// The top handler drops itself here only when its group has no members, so the box
			// beneath takes over on the next event.
			if( _lastMessageBoxHandler == this ) 
				_messageBoxHandlers.Remove( this );
			return;
		}

		if( inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Right || inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Left )
		{
			HorizontalSwipeEventHandler( inputTouch );
		}
	}

	protected void HorizontalSwipeEventHandler( InputTouch inputTouch )
	{
		Transform newButton = null;
		if( inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Right ) {
			newButton = _buttonGroup.GetNextButton();
		}
		else {
			newButton = _buttonGroup.GetPreviousButton();
		}

		SetCurrentButton( newButton );
	}

	protected virtual void SetCurrentButton( Transform newButton )
	{
		if( newButton == null ) return;
		if( _currentButton != null ) {
			_currentButton.localScale = _currentButtonPreviousScale;
		}

		_currentButton = newButton;
		// Saves the scale before enlarging it: 1 becomes 1.25 and is set back to 1 when focus
		// moves on.
		_currentButtonPreviousScale = _currentButton.localScale;
		_currentButton.localScale = _currentButtonPreviousScale * 1.25f;
	}

	protected virtual void ButtonEventHandler( ButtonClick inputClick )
	{
		// Only quick presses of the A button that have a focused button are acted on.
		if( inputClick.clickType != EasyInputConstants.CLICK_TYPE.QuickPress || inputClick.button != EasyInputConstants.CONTROLLER_BUTTON.AButton || _currentButton == null ) return;

		if( !_allowInput ) {
			if( _lastMessageBoxHandler == this ) 
				_messageBoxHandlers.Remove( this );
			return;
		}

		// Each of the three click component kinds found on the button is invoked, so a button
		// carrying several of them fires each one.
		UIEventTrigger tvosEventTrigger = _currentButton.GetComponent<UIEventTrigger>();
		if( tvosEventTrigger != null ) {
			EventDelegate.Execute( tvosEventTrigger.onClick );
		}

		UIButton tvosNGUIButton = _currentButton.GetComponent<UIButton>();
		if( tvosNGUIButton != null ) {
			EventDelegate.Execute( tvosNGUIButton.onClick );
		}

		UnityEngine.UI.Button tvosUIButton = _currentButton.GetComponent<UnityEngine.UI.Button>();
		if( tvosUIButton != null )
			tvosUIButton.onClick.Invoke();

		_messageBoxHandlers.Remove( this );
		EasyInputHelper.On_ClickEnd 		-= ButtonEventHandler;
		EasyInputHelper.On_SwipeDetected 	-= SwipeEventHandler;
	}
}
