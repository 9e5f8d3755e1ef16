/*
 * Shows one event button for a given event type by handing it to the active-button slot, after
 * first moving every button back under this object and hiding it. Each click handler tells
 * EventManager which event was chosen.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIEventButtons : MonoBehaviour {
	
	#region Inspectors:
	[SerializeField] UIActiveEventButton	_activeEventButton;
	[SerializeField] EventButton[]			_eventButtons;
	#endregion
	
	#region Getters:
	static UIEventButtons _instance;
	public static UIEventButtons instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<UIEventButtons>();
			}
			return _instance;
		}
	}
	#endregion
	
	#region Methods:
	#region Loops:
	void Awake() {
		_instance = this;

		if( _eventButtons == null || _eventButtons.Length == 0 )
			Debug.Log( "UIEventButtons:Awake - Please drag all event buttons in" );
	}
	#endregion
	
	public static void Show(EventManager.EventType eventType) {
		if (instance == null) return;
		HideAll();
		
		// The first button whose eventType matches is shown, and with no match all stay hidden.
		// For example, Show(FreeCoins) hides every button, then moves the first one typed
		// FreeCoins into the slot.
		foreach(EventButton button in instance._eventButtons) {
			if (button.eventType != eventType) continue;
			instance._activeEventButton.SetActiveEventButton(button);
			break;
		}
	}
	
	public static void HideAll() {
		if (instance == null) return;
		foreach(EventButton button in instance._eventButtons) {
			button.myTF.parent = instance.transform;
			button.Toggle(false);
		}
	}
	
	#region For OnClick():
	
	public void OnWatchVideoClick() {
		EventManager.SetEvent(EventManager.EventType.VideoAd);
	}
	
	public void OnNewbiePackClick() {
		EventManager.SetEvent(EventManager.EventType.StarterPack);
	}
	
	public void OnFreeCoinsClick() {
		EventManager.SetEvent(EventManager.EventType.FreeCoins);
	}
	
	#endregion
	#endregion
}
