using UnityEngine;

/// <summary>
/// One shop grid cell; selectedSlot is shared so only one slot is highlighted at a time.
/// </summary>
public class UIWeaponShopSlot : UIShopSlot
{
	public static UIWeaponShopSlot selectedSlot;

	[SerializeField] private SpriteRenderer _iconSR;
	[SerializeField] private GameObject _selectGO;

	[SerializeField] private GameObject _newGO;

	private UIWeaponShop _weaponShop;

	public WeaponItem item { get; private set; }
	public string itemName { get { return item.name; } }
	public string itemDesc { get { return item.description; } }
	public bool hasItemOwned { get { return item.isOwned; } }
	/// <summary>
	/// Compares references, unlike the id check the shop uses.
	/// </summary>
	public bool isEquipped { get { return WeaponManager.currentWeaponItem == item; } }
	public bool isSelected { get { return selectedSlot == this; } }

	/// <summary>
	/// Refreshes ownership tint and new badge each time the slot is re-enabled, skipped before Init
	/// assigns an item.
	/// </summary>
	void OnEnable()
	{
		if( item != null )
		{
			UpdateSlotIcon();
		}
	}

	public void Init( WeaponItem weaponItem, UIWeaponShop myshop )
	{
		item = weaponItem;
		_weaponShop = myshop;

		UpdateSlotIcon();

		// The equipped weapon's slot starts selected and fills the description.
		if( isEquipped )
		{
			selectedSlot = this;
			_weaponShop.FeedDescription( itemName, itemDesc );
		}
	
		ToggleSelected( isSelected );
	}

	public void UpdateSlotIcon()
	{
		if( _iconSR != null )
		{
			_iconSR.sprite = item.sprite;

			//	Not yet owned
			if( !item.isOwned )
			{
				// Unowned weapons are drawn grey at half alpha; owned ones fully opaque white.
				Color color = Color.grey;
				color.a = 0.5f;
				_iconSR.color = color;
			}
			else
			{
				Color color = Color.white;
				color.a = 1f;
				_iconSR.color = color;
			}
		}
		else
		{
			Debug.LogError("UIWeaponShopSlot:UpdateSlot - Variable activedIcon is null. Please check WeaponShopSlot.prefab.");
		}

		//	Show new item hint
		if( item.isNew )
		{
			_newGO.SetActive(true);
		}
		else
		{
			_newGO.SetActive(false);
		}
	}


	public override void OnClick()
	{
		_weaponShop.FeedDescription( itemName, itemDesc );
		ToggleSelected( true );

		// Clicking an owned weapon equips it at once; unowned ones only select so the buy button
		// appears.
		if( item.isOwned )
		{
			EquipWeapon();
		}

		//	if new item, tell it's no longer new 
		if( item.isNew )
		{
			item.isNew = false;
			_newGO.SetActive(false);
		}
		UIWeaponShop.CenterOn( transform );
	}

	/// <summary>
	/// Makes slot to be selected or not.
	/// 	If so, all other selected slot will be changed to normal state.
	/// </summary>
	/// <param name="isSelected">If set to <c>true</c> is selected or dis-selected.</param>
	public override void ToggleSelected( bool isSelected=true )
	{
		//----- Null check -----
		if( _selectGO == null )
		{
			Debug.LogError("UIWeaponShopSlot:ToggleSelected - Select object is null. Please check WeaponShopSlot.prefab.");
			return;
		}
		//----------------------
		
		_selectGO.SetActive( isSelected );

		// Skipped during shop Init, before hasInited is true.
		if( isSelected && UIWeaponShop.hasInited )
		{
			SoulWeaponShopDisplay.DisplaySoulWeapon(item.level);
		}

		//	If not being selected, the follwing code is not executed
		if( !isSelected ) return;

		//----- De-select other slot -----
		if( selectedSlot != null && selectedSlot != this )
		{
			selectedSlot.ToggleSelected( false );
		}
		//--------------------------------

		//	If already Selected, the following code is not exrecuted 
		if( selectedSlot == this ) return;
		
		selectedSlot = this;
		_weaponShop.ToggleBuyBtn( item );
	}


	public void EquipWeapon()
	{
		WeaponManager.SetCurrentWeapon(item);			
	}
	
	public void BuyWeapon()
	{
		// Coins are spent only after the check passes; otherwise a dialog offers the coin shop.
		if( MoneyManager.CheckCoins(item.coinsCost) )
		{
			MoneyManager.SpendCoins( item.coinsCost );
			OnBuyWeaponSucceed();
		}
		else
		{
			UIMessageBox.ShowDecisionMessageBox( StringHelper.Localize("You need {0} coins to buy the weapon!", item.coinsCost ), StringHelper.Localize("Coin Shop"), UITop.ShowCoinShop, StringHelper.Localize("Done"), null);
		}
	}

	/// <summary>
	/// Unlock comes before ToggleBuyBtn so the button reads the item as owned.
	/// </summary>
	public void OnBuyWeaponSucceed()
	{
		item.Unlock();
		_weaponShop.ToggleBuyBtn(item);
		EquipWeapon();
		UpdateSlotIcon();
	}
}
