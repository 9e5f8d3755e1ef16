/*
 * Static entry points for switching game modes: single mode opens the ending panel, and the other
 * modes load a scene. Multiplayer then waits for the lobby before showing it.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Network;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GameModeManager : MonoBehaviour {

	public static GameModeManager instance;
	
	void Awake(){
		instance = this;
	}

	public static void GoToSingleMode(){
		UISingleEnding.Toggle(true);
	}
	
	public static void GoToMultiMode(){
		instance.StartCoroutine(instance.GoToMultiModeCoroutine());
	}
	
	/// <summary>
	/// Polls once per frame because the lobby singleton exists only after the newly loaded scene
	/// has started up.
	/// </summary>
	IEnumerator GoToMultiModeCoroutine(){
		SceneManager.LoadScene("NetworkLobby");
		
		while(LobbyManager.s_Singleton == null){
			yield return null;
		}
		
		LobbyManager.ToggleLobby(true);
	}
	
	public static void GoToMasterServerMode(){
		SceneManager.LoadScene ("MatchGame");
	}
	
	public static void StartQuickOnlineGame() {
		SceneManager.LoadScene ("QuickOnlineGame");
	}
}
