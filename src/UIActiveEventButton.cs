/*
 * Acts as a slot that hosts one event button at a time and can press it from code.
 * SetActiveEventButton reparents the chosen button under the slot and shows both, and
 * ClickActiveEventButton forwards a click to that button.
 */
using UnityEngine;

public class UIActiveEventButton : MonoBehaviour {
	
	public EventButton activeEventButton;
	
	// Private member data
	Transform _myTF;
	GameObject _myGO;
	
	void Awake() {
		_myTF = transform;
		_myGO = gameObject;
	}
	
	public void SetActiveEventButton(EventButton eventButton) {
		this.activeEventButton = eventButton;
		this.activeEventButton.myTF.parent = this._myTF;
		this.activeEventButton.Toggle(true);
		
		Toggle();
	}
	
	public void ClickActiveEventButton() {
		if (this.activeEventButton == null || !this.activeEventButton.gameObject.activeSelf) return;
		
		// Handlers are tried in order: NGUI event trigger, then NGUI button, then a uGUI Button,
		// and only the first one found runs.
		UIEventTrigger eventTrigger = this.activeEventButton.GetComponent<UIEventTrigger>();
		if (eventTrigger != null) {
			EventDelegate.Execute(eventTrigger.onClick);
		} else {
			UIButton button = this.activeEventButton.GetComponent<UIButton>();
			if (button != null) {
				EventDelegate.Execute(button.onClick);
			} else {
				UnityEngine.UI.Button uGUIButton = this.activeEventButton.GetComponent<UnityEngine.UI.Button>();
				if (uGUIButton != null) {
					uGUIButton.onClick.Invoke();
				}
			}
		}
	}
	
	public void Toggle(bool isShown = true) {
		_myGO.SetActive(isShown);
	}
		
}
