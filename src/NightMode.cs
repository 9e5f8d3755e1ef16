/*
 * Keeps a night overlay sprite and a static isNight flag in step: Awake hides the overlay, Toggle
 * shows or hides it through the scene's NightMode, and Switch flips the current state.
 */
using UnityEngine;

public class NightMode : MonoBehaviour {
	
	public static bool isNight = false;
	static NightMode _instance;

	public static NightMode instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<NightMode>();
			}
			return _instance;
		}
	}
	
	void Awake() {
		Toggle(false);
	}
	
	public static void Toggle(bool isShown = true) {
		if (instance == null) return;
		instance.GetComponent<SpriteRenderer>().enabled = isShown;
		isNight = isShown;
	}
	
	public static void Switch() {
		if (isNight) {
			Toggle(false);
		} else {
			Toggle(true);
		}
	}
	
}
