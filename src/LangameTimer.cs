/*
 * Shows the running lan game time each frame as localized text, read from the game manager's
 * static clock; ShowTimer and HideTimer toggle the object, which tvOS connections keep hidden.
 */
using UnityEngine;
using UnityStandardAssets.Network;

public class LangameTimer : MonoBehaviour {

	public static LangameTimer instance;

	public UnityEngine.UI.Text timer;
	
	void Awake() {
		if (LobbyManager.isTVOSConnection)
		{
			gameObject.SetActive (false);
		}
		// Set even when deactivated, so callers can still reach ShowTimer, which stays hidden on
		// tvOS.
		instance = this;
	}
	
	void Update(){

		// update the timer
		timer.text = StringHelper.Localize("Timer: {0}", LangameManger.gameTime.ToString("0.00"));
	}
	
	public void HideTimer() {
		this.gameObject.SetActive(false);
	}
	
	public void ShowTimer() {
		if (LobbyManager.isTVOSConnection)
		{
			return;
		}

		this.gameObject.SetActive(true);
		timer.text = StringHelper.Localize("Timer: {0}", "0.00");
	}
}
