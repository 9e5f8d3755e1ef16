/*
 * Attaches a generated soul weapon to a robot plane and shows or hides it from the plane model's
 * soul-weapon state. The event hooks are made only when the model is assigned.
 */
using System;
using UnityEngine;

public class RobotSoulWeaponView : MonoBehaviour
{
	// robot plane model
    [SerializeField]
    private RobotPlane myPlaneModel;

	// weapon 
	private GameObject soulWeapon;

	void Awake()
	{
		if (myPlaneModel != null)
		{
			myPlaneModel.InitDispatcher += SetSoulWeapon;
			myPlaneModel.ChangeSoulWeaponStateDispatcher += ChangeInSoulWeaponState;
		}
	}
	
	void OnDestroy()
	{
		if (myPlaneModel != null)
		{
			myPlaneModel.InitDispatcher -= SetSoulWeapon;
			myPlaneModel.ChangeSoulWeaponStateDispatcher -= ChangeInSoulWeaponState;
		}
	}

    public void SetSoulWeapon(object obj, EventArgs e)
    {		
		// Random.Range with int bounds excludes the upper one, so the second argument is 1, 2 or
		// 3. The first argument is the level of the model's weapon.
		Transform soulWeaponTransform = SoulManager.GenerateSoulTran(WeaponDatabase.GetItem(myPlaneModel.weaponID).level, UnityEngine.Random.Range(1, 4));

		if (soulWeaponTransform != null)
		{
			soulWeapon = soulWeaponTransform.gameObject;
			soulWeaponTransform.SetParent(this.transform);
			soulWeaponTransform.localPosition = Vector3.zero;
		}
		else
		{
			Debug.LogError("SoulWeaponView:SetSoulWeapon() -> cannot generate soul weapon.");
		}
    }
    
    /// <summary>
    /// Any state other than Show hides the weapon. Without a weapon it only logs.
    /// </summary>
    public void ChangeInSoulWeaponState(object obj, EventArgs e)
    {
		if (soulWeapon != null)
		{
			if (myPlaneModel.mySoulWeaponState == MSOnlinePlane.WeaponState.Show)
			{
				soulWeapon.SetActive(true);
			}
			else 
			{
				soulWeapon.SetActive(false);
			}
		}
		else 
		{
			Debug.Log("SoulWeaponView:ChangeInSoulWeaponState() -> soulWeapon is NULL.");
		}
    }
}
