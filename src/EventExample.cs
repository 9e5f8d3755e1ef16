/*
 * Shows static UnityAction events raised on trigger entry, and a per-instance hide callback stored
 * by SetCallback or Show.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventExample : MonoBehaviour {
	private UnityAction onHideCallback;
	
    public static event UnityAction	onTestEvent;
	public static event UnityAction<int,string> onTestEvent2;
	
	public void SetCallback(UnityAction callback)
	{
		onHideCallback = callback;
	}
	
	void OnTriggerEnter()
	{
	    // The null checks skip raising events that have no subscribers.
	    if (onTestEvent != null)
			onTestEvent();
		if (onTestEvent2 != null)
			onTestEvent2(1,"abc");
	}
	
	public void Show(UnityAction callback)
	{
		onHideCallback = callback;
	}
	
	private void Hide()
	{
		if (onHideCallback != null)
			onHideCallback(); 	
	}
}
