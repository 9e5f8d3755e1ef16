/*
 * Presents a controller-driven debug menu whose rows edit token counts per tier and one
 * invulnerable-time value. Toggle switches the game into the menu's target state and resets the
 * rows from stored values. Swipes move an enlarged selection through the rows and a done/cancel
 * button group, or change the selected row's value. The A button fires the selected element's
 * click handler, X closes without applying, and ApplyDebug writes each row back before closing.
 */
using UnityEngine;
using System.Collections;
using EasyInput.Core;
using System.Collections.Generic;

public class TVOSDebugMenu : MonoBehaviour 
{
	[SerializeField] private State _targetState;
	[SerializeField] private List<DebugItem> _tierLists = new List<DebugItem>();

	[SerializeField] private ButtonGroup _doneCancelButtonGroup;

	[SerializeField] private Transform _currentSelectedTF;
	private Vector3 _previousButtonScale = Vector3.one;

	private int _currentIndex;

	//	GO for UI Container
	[SerializeField] private GameObject _debugGO;	

	//======================================//

	private static TVOSDebugMenu _instance;

	public static TVOSDebugMenu instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType<TVOSDebugMenu>();
			}

			return _instance;
		}
	}

	void Awake()
	{
		Destroy (this);
	}

	//======================================//

	public static void Toggle( bool isShown=true )
	{
		if ( isShown ) 
		{
			// The swipe and click handlers ignore input unless the game is in this state, so it
			// must be set before the menu can respond.
			StateManager.Set( instance._targetState );
			UIMainMenu.Hide();

			instance.InitDebugItems();
		}
		else
		{
			UIMainMenu.Show();
		}

		Debug.Log( "TVOSDebugMenu.Toggle() "+isShown+" debugGO.name?"+instance._debugGO.name );
		instance._debugGO.SetActive( isShown );
	}



	void OnEnable()
	{
		// Input handlers are attached after the end of the frame and detached again in OnDisable.
		StartCoroutine( SetEventListenerCoroutine() );

		if( _tierLists.Count <= 0 )
		{
			return;
		}

		_currentIndex = 0;
		SetCurrentButton( _tierLists[_currentIndex].label.transform );
	}

	IEnumerator SetEventListenerCoroutine()
	{
		yield return new WaitForEndOfFrame();

		EasyInputHelper.On_SwipeDetected += SwipeEventHandler;
		EasyInputHelper.On_ClickEnd += ButtonEventHandler;

		InitDebugItems();
	}

	//============================================================//

	private void SwipeEventHandler( InputTouch inputTouch )
	{
		if( _targetState == State.None || !StateManager.Compare(_targetState) || !gameObject.activeSelf )
		{
			return;
		}

		if( inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Right || inputTouch.swipeType == EasyInputConstants.SWIPE_TYPE.Left )
		{
			HorizontalSwipeEventHandler( inputTouch.swipeType );
		}
		else
		{
			VerticalSwipeEventHandler( inputTouch.swipeType );
		}
	}

	private void VerticalSwipeEventHandler( EasyInputConstants.SWIPE_TYPE swipeDirection )
	{
		if( swipeDirection == EasyInputConstants.SWIPE_TYPE.Up )
		{
			// Moving up past the first row selects the button group and parks the index at Count,
			// so the next Up lands on the last row; moving down past the last row parks it at -1,
			// so the next Down lands on row 0. Example with 3 rows: Down goes 0, 1, 2, then the
			// buttons, then 0 again.
			_currentIndex--;
			if( _currentIndex < 0 )
			{
				SetCurrentButton( _doneCancelButtonGroup.GetCurrentButton(false) );
				_currentIndex = _tierLists.Count;
				return;
			}

			SetCurrentButton( _tierLists[_currentIndex].label.transform );
		}
		else
		{
			_currentIndex++;
			if( _currentIndex >= _tierLists.Count )
			{
				SetCurrentButton( _doneCancelButtonGroup.GetCurrentButton(false) );
				_currentIndex = -1;
				return;
			}

			SetCurrentButton( _tierLists[_currentIndex].label.transform );
		}
	}

	private void HorizontalSwipeEventHandler( EasyInputConstants.SWIPE_TYPE swipeDirection )
	{
		if( _currentSelectedTF == null )
		{
			return;
		}

		// On the button group, left and right step between its buttons; on a row they change that
		// row's value.
		if( swipeDirection == EasyInputConstants.SWIPE_TYPE.Right )
		{
			if( _doneCancelButtonGroup.IsMember( _currentSelectedTF ) )
			{
				SetCurrentButton( _doneCancelButtonGroup.GetNextButton() );
			}
			else
			{
				_tierLists[_currentIndex].IncreaseValue();
			}
		}
		else
		{
			if( _doneCancelButtonGroup.IsMember( _currentSelectedTF ) )
			{
				SetCurrentButton( _doneCancelButtonGroup.GetPreviousButton() );
			}
			else
			{
				_tierLists[_currentIndex].DecreaseValue();
			}
		}
	}

	private void ButtonEventHandler( ButtonClick inputClick )
	{
		if( _targetState == State.None || !StateManager.Compare(_targetState) || !gameObject.activeSelf || _currentSelectedTF == null )
		{
			return;
		}

		if( inputClick.button == EasyInputConstants.CONTROLLER_BUTTON.XButton )
		{
			CloseDebug();
			return;
		}

		if( inputClick.button == EasyInputConstants.CONTROLLER_BUTTON.AButton )
		{
			UIEventTrigger eventTrigger = _currentSelectedTF.GetComponent<UIEventTrigger>();
			if( eventTrigger != null )
			{
				EventDelegate.Execute(eventTrigger.onClick);
				return;
			}
		}
	}

	private void SetCurrentButton( Transform newButtonTF )
	{
		if( newButtonTF == null ) return;

		// The enlarged scale is undone before the new selection is recorded, so the previous
		// element gets its own scale back. Example: a button at scale 1 becomes 1.25 and returns
		// to 1 when the selection moves on.
		if( _currentSelectedTF != null )
		{
			_currentSelectedTF.localScale = _previousButtonScale;
		}

		_currentSelectedTF = newButtonTF;
		_previousButtonScale = _currentSelectedTF.localScale;
		_currentSelectedTF.localScale = _previousButtonScale*1.25f;
	}

	//============================================================//

	public void ApplyDebug()
	{
		//	Apply the value settings here
		Debug.Log("TVOSDebugMenu.ApplyDebug()");

		foreach( DebugItem ti in _tierLists )
		{
			ti.Apply();
		}

		Toggle(false);
	}

	public void CloseDebug()
	{
		//	Close the debug menu without applying anything
		Debug.Log("TVOSDebugMenu.CloseDebug()");

		// Reloading the rows from stored values discards any edits before the menu hides.
		InitDebugItems();

		Toggle(false);
	}

	//============================================================//

	private void InitDebugItems()
	{
		foreach( DebugItem ti in _tierLists )
		{
			ti.Init();
		}
	}

	void OnDisable()
	{
		EasyInputHelper.On_SwipeDetected -= SwipeEventHandler;
		EasyInputHelper.On_ClickEnd -= ButtonEventHandler;
	}
}


/// <summary>
/// A row with a positive _rank edits the token count of that tier; a zero or negative _rank makes
/// it the invulnerable-time row, whose value only has a floor of zero.
/// </summary>
[System.Serializable]
public class DebugItem
{
	[SerializeField]
	private int _rank;
	public UILabel label;

	[SerializeField]
	private int _currentValue;
	private int _id;

	///			 	///
	///	Public Func	///
	///				///
	public void Init()
	{
		if( _rank > 0 )
		{
			_currentValue = TokenManager.GetTokenAmount( _rank );
			// The token id is the rank divided by ten with integer division, e.g. rank 25 gives id
			// 2.
			_id = _rank/10;
		}

		UpdateLabel();
	}

	public void Apply()
	{
		if( _rank > 0 )
		{
			// Only the increase over the stored amount is earned, one token per step; e.g. stored
			// 3 and edited to 5 earns 2 tokens.
			_currentValue -= TokenManager.GetTokenAmount( _rank );

			for( int i=0; i<_currentValue; i++ )
			{
				TokenManager.EarnToken( _id );
			}
		}
		else
		{
			if( _currentValue < 0 ) _currentValue = 0;		
		}
	}

	public void IncreaseValue()
	{
		_currentValue++;

		UpdateLabel();
	}

	public void DecreaseValue()
	{
		if( _rank > 0 )
		{
			// A tier row can't be lowered below the amount already stored, so edits can only add
			// tokens.
			if( _currentValue > TokenManager.GetTokenAmount(_rank) )
			{
				_currentValue--;
			}
		}
		else
		{
			_currentValue--;
			if( _currentValue < 0 ) _currentValue = 0;
		}

		UpdateLabel();
	}

	public void UpdateLabel()
	{
		if( _rank <= 0 )
		{
			label.text = "Invulnerable Time: " + _currentValue;
		}
		else
		{
			label.text = "Tier" + _rank + ": " + _currentValue;
		}
	}
}
