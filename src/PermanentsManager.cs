/*
 * Keeps its GameObject alive across scene loads and exposes it statically.
 */
using UnityEngine;

public class PermanentsManager : MonoBehaviour {
	
	public static PermanentsManager instance;
	
	void Awake(){
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
