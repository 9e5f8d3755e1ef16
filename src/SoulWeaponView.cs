/*
 * Builds and shows the soul weapon for one plane by listening to that plane's events between Awake
 * and OnDestroy. The init event creates the weapon once and keeps it in soulWeapon; later soul
 * weapon state events only switch that kept object on or off.
 */
using UnityEngine;

public class SoulWeaponView : MonoBehaviour 
{
	[SerializeField]
	private MSOnlinePlane myPlaneModel = null;

	private GameObject soulWeapon = null;

	void Awake () 
	{
		if(myPlaneModel != null)
		{
			myPlaneModel.InitDispatcher += SetSoulWeapon;
			myPlaneModel.ChangeSoulWeaponStateDispatcher += ChangeInSoulWeaponState;
		}
	}
	
	void OnDestroy ()
	{
		if(myPlaneModel != null)
		{
			myPlaneModel.InitDispatcher -= SetSoulWeapon;
			myPlaneModel.ChangeSoulWeaponStateDispatcher -= ChangeInSoulWeaponState;
		}
	}

	public void SetSoulWeapon (object obj, System.EventArgs e)
	{
		// The weapon is chosen from the equipped weapon's level and the plane's kill total, so
		// both must be set on the model before the init event fires.
		Transform soulWeaponTrans = SoulManager.GenerateSoulTran(WeaponDatabase.GetItem(myPlaneModel.weaponID).level, myPlaneModel.totalKilled);
		if(soulWeaponTrans != null)
		{
			soulWeapon = soulWeaponTrans.gameObject;
			soulWeaponTrans.SetParent(this.transform);
			soulWeaponTrans.localPosition = Vector3.zero;
			// Passing true includes inactive children, so makers under hidden parts also get the
			// plane as their shooter.
			PlayerRocketMaker[] makers = soulWeaponTrans.GetComponentsInChildren<PlayerRocketMaker>(true);
			foreach(PlayerRocketMaker maker in makers)
			{
				maker.playerShooter = myPlaneModel;
			}
		}
		else
		{
			Debug.LogError("SoulWeaponView:SetSoulWeapon() -> cannot generate soul weapon.");
		}
	}

	public void ChangeInSoulWeaponState (object obj, System.EventArgs e)
	{
		if(soulWeapon != null)
		{
			// Any state other than Show hides the weapon.
			if(myPlaneModel.mySoulWeaponState == MSOnlinePlane.WeaponState.Show)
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
