/*
 * Game mode menu whose buttons route to GameModeManager, with static Show and Hide acting on the
 * last instance to wake. Single mode and multiplayer menu clicks are ignored until a second after
 * Start, while the multi and master server handlers act at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIGameMode : MonoBehaviour {

	#region Public Inspectors
	#endregion
	
	#region Getters:
	static UIGameMode _instance;
	#endregion
	
	
	#region Private Inspectors
	/// <summary>
	/// Static, so once any instance has waited its second, the flag stays true for later instances.
	/// </summary>
	static bool _allowButtonControl = false;
	#endregion
	
	#region Unity Methods:
	
	#region Loops:
	void Awake() {
		_instance = this;
	}
	#endregion

	IEnumerator Start() {
		yield return new WaitForSeconds(1.0f);
		_allowButtonControl = true;
	}
	#endregion
	
	#region Game Buttons
	
	public void OnSingleModeClick() {
		if (_allowButtonControl == false) return;
		
		Hide();
		GameModeManager.GoToSingleMode();
	}
	
	public void OnMultiModeClick() {
		GameModeManager.GoToMultiMode();
	}
	
	public void OnMasterServerModeClick() {
		GameModeManager.GoToMasterServerMode();
	}

    public void OnMultiMenuClick() {
		if (_allowButtonControl == false) return;
		
        UIMultiplayerMenu.instance.ToggleMenu(true);
		Hide();
    }
    #endregion
    
    #region Methods
    public static void Hide() {
		if (_instance != null) {
			_instance.gameObject.SetActive(false);
		}
	}
	
	public static void Show() {
		if (_instance != null) {
			_instance.gameObject.SetActive(true);
		}
	}
	#endregion
}
