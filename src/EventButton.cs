/*
 * Caches its own GameObject and Transform and starts hidden.
 */
using UnityEngine;

public class EventButton : MonoBehaviour
{
	public EventManager.EventType eventType;

	private GameObject _myGO;
	[HideInInspector]
	public Transform myTF;
	
	void Awake()
	{
		_myGO = gameObject;
		myTF = transform;
		
		Toggle(false);
	}
	
	public void Toggle(bool isShown = true)
	{
		_myGO.SetActive(isShown);
		// Each toggle also snaps the button back to its parent's origin.
		myTF.localPosition = Vector3.zero;
	}
}
