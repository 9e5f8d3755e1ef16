/*
 * Holds a debug invulnerability time that each Awake resets to zero, and finds the scene's UIDebug
 * lazily.
 */
using UnityEngine;

public class UIDebug : MonoBehaviour {
	
	public static int invulnerableTime = 0;
	
	void Awake() {
		invulnerableTime = 0;
	}
	
	static UIDebug _instance;
	public static UIDebug instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<UIDebug>();
			}
			return _instance;
		}
	}
}
