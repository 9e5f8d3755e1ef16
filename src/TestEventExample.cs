using UnityEngine;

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
		// ee is never assigned here, so this call needs the reference set first.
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
