/*
 * Plays the intro animation and reports isIntroPlaying as true until AnimSetStartGame clears it
 * and calls GameManager.SetStart(false).
 */
using UnityEngine;

public class UIIntro : MonoBehaviour {

	private static UIIntro _instance;

	private Animation _myAnim;

	void Awake() {
		_instance = this;
		_myAnim = GetComponent<Animation>();
	}

	public static bool isIntroPlaying { get; private set; }

	public static void PlayIntro() {
		isIntroPlaying = true;
		StateManager.Set(State.Intro);
		_instance._myAnim.Play();
	}

	public void AnimSetStartGame() {
		GameManager.SetStart(false);
		isIntroPlaying = false;
	}

	/// <summary>
	/// After this the static instance is destroyed, so PlayIntro must not be called again.
	/// </summary>
	public static void DestroyMe() {
		Destroy(_instance.gameObject);
	}
}
