using UnityEngine;

[RequireComponent(typeof(EventExample))]
public class TestEventExample : MonoBehaviour {
	private EventExample ee; //..some reference to another class that sends events
	
	/// <summary>
	/// Registers in Awake so listeners exist before any trigger; static events are never
	/// unsubscribed here.
	/// </summary>
	void Awake()
	{
		EventExample.onTestEvent += TestFunc; //register as listener
		EventExample.onTestEvent2 += TestFunc2;
	}
	
	void Start()
	{		
		// The sender is the EventExample this component requires on its object.
		ee = GetComponent<EventExample>();
		ee.Show(OnHideCallback);
	}
	
	private void TestFunc()
	{
	}
	
	private void TestFunc2(int i, string s)
	{
	}
	
	private void OnHideCallback()
	{
	}
}
