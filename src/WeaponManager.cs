/*
 * Keeps the equipped weapon as static state over the database's weapon items. When none was set,
 * it falls back to the first weapon owned by default. It also records whether every weapon for
 * sale is owned.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Linq;

public class WeaponManager {

	// data member
	static WeaponItem _currentWeaponItem = null;


	// public
	public static bool ownedAllBuyable = true;

	// properties
	static List<WeaponItem> _weapons{get{return DatabaseManager.GetItems<WeaponItem>();}}
	public static WeaponItem currentWeaponItem{
		get{
			// The fallback is not stored, so each read searches again until a weapon is set; the
			// result is null when no weapon is owned by default.
			if( _currentWeaponItem == null ){
				WeaponItem item = _weapons.FirstOrDefault(i => i.isOwnedOnDefault );
				if( item == null ){
					Debug.LogError("WeaponManager:currentWeaponItem - Can't find defaultly owned weapon in csv colum \"Owned on Default\". retrun null." );
				}
				return item;
			}
			return _currentWeaponItem; 
		}
		set{ _currentWeaponItem = value; }
	}
	public static string currentWeaponName{
		get{ 
			if( currentWeaponItem != null ){
				return currentWeaponItem.name;
			}
			return string.Empty;
		}
	}
		
	// methods
	public static bool GetWeapon( WeaponItem item ){
		
		// Returns false only for a null item; otherwise the item is unlocked.
		if( item == null ){
			Debug.LogError("WeaponManager:GetWeaponSkin - Given weapon item is null.");
			return false;
		}
		
		item.Unlock();

		return true;
	} 

	public static void SetCurrentWeapon(WeaponItem item){
		currentWeaponItem = item;
		// The static is set first, then the item marks itself as current.
		item.SetAsCurrent();
	}

	public static void CheckOwnedAllBuyable(){

		// Starts true and stops at the first weapon that is for sale and not owned; an empty list
		// leaves it true.
		ownedAllBuyable = true;
		foreach (var item in _weapons) {
			if (!item.isOwned && !item.isNotForSale) {
				ownedAllBuyable = false;
				return;
			}
		}
	}
}
