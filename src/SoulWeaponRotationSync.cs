using UnityEngine;

/// <summary>
/// Resets rotation whenever the linked plane returns to the Gaming state.
/// </summary>
public class SoulWeaponRotationSync : RotationSyn
{
	public MSOnlinePlane myPlaneModel = null;

	/// <summary>
	/// Without a plane set in the inspector no handler is hooked.
	/// </summary>
	protected void Awake () 
	{
		if(myPlaneModel != null)
		{
			myPlaneModel.ChangeStateDispatcher += ChangeInSwitchState; 
		}
	}
	
	protected void OnDestroy ()
	{
		if(myPlaneModel != null)
		{
			myPlaneModel.ChangeStateDispatcher -= ChangeInSwitchState; 
		}
	}
	
	public void ChangeInSwitchState (object obj, System.EventArgs e)
	{
		if(myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Gaming)
		{
			Reset();
		}
	}
}
