/*
 * Builds a random weapon under a robot plane and keeps the weapon's visibility and the plane's
 * physics in step with the model. Weapon-state events show or hide the weapon, and plane-state
 * events switch the Rigidbody2D between kinematic and simulated.
 */
using UnityEngine;
using System;

public class RobotWeaponView : MonoBehaviour
{
	[SerializeField]
	private RobotPlane myPlaneModel;

	private GameObject weaponGO;

	[SerializeField]
	private Rigidbody2D myRigidbody2D;

	public bool isDebugMode = false;

	void Awake()
	{
		myPlaneModel.InitDispatcher += SetWeapon;
		myPlaneModel.ChangeWeaponStateDispatcher += ChangeInWeaponState;
		myPlaneModel.ChangeStateDispatcher += ChangeInSwitchState;
	}
	
	void OnDestroy()
	{
		myPlaneModel.InitDispatcher -= SetWeapon;
		myPlaneModel.ChangeWeaponStateDispatcher -= ChangeInWeaponState;
		myPlaneModel.ChangeStateDispatcher -= ChangeInSwitchState;
	}
    
    public void SetWeapon(object obj, EventArgs e)
    {
		// Int Random.Range excludes its maximum, so high-level robots get IDs 9 to 15 and others
		// get 1 to 7.
		int weaponID = myPlaneModel.isHighLevelRobot ? UnityEngine.Random.Range(9, 16) : UnityEngine.Random.Range(1, 8);

		weaponGO = Instantiate(Resources.Load(WeaponDatabase.GetItem(weaponID).prefabPath, typeof(GameObject))) as GameObject;
		weaponGO.transform.SetParent(this.transform );
		weaponGO.transform.localScale = Vector3.one;
		weaponGO.transform.localPosition = Vector3.zero;
    }
    
    public void ChangeInWeaponState(object obj, EventArgs e)
    {
		// Showing needs both Show and Gaming, while hiding needs only Hide. Other combinations
		// leave the weapon as it is.
		if (myPlaneModel.myWeaponState == MSOnlinePlane.WeaponState.Show && myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Gaming)
		{	
			if (weaponGO != null)
			{
				weaponGO.SetActive(true);
			}
		}
		
		if (myPlaneModel.myWeaponState == MSOnlinePlane.WeaponState.Hide)
		{
			if (weaponGO != null)
			{
				weaponGO.SetActive(false);
			}
		}
    }
    
	public void ChangeInSwitchState(object obj, EventArgs e)
	{
		if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Died)
		{
			// The body is kinematic while dead, so physics forces no longer move it. Gaming
			// restores simulation, and Hide changes nothing.
			myRigidbody2D.isKinematic = true;
		}
		
		if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Hide)
		{	

		}
		
		if (myPlaneModel.myStats == MSOnlinePlane.PlaneStats.Gaming)
		{	
			myRigidbody2D.isKinematic = false;
		}
	}
}
