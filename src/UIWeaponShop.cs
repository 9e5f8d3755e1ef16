/*
 * Runs the weapon shop screen: fills a grid with one slot per database weapon, keeps the grid
 * centred on a weapon of interest, shows the soul experience bar, and controls the buy and back
 * buttons. Slots reach the shop through the static instance and its public methods, and the
 * selection lives in UIWeaponShopSlot.selectedSlot, which the buy and soul display methods read.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using EasyInput.Core;

public class UIWeaponShop : UIShop
{
	public static UIWeaponShop instance;

	[SerializeField] private GameObject _gridHoldGO;
	[SerializeField] private GameObject _weaponSlotPrefab;

	[SerializeField] private GameObject _backBtnGO;
	[SerializeField] private GameObject _buyBtnGO;
	[SerializeField] private UILabel _buyBtnPriceLabel;

	[SerializeField] private GameObject _notForSaleHintGO;
	[SerializeField] private GameObject _notForSaleHintTriggerGO;

	[SerializeField] private UILabel _itemNameLabel;

	[SerializeField] private UISprite soulExpBar;
	[SerializeField] private UILabel soulExpLabel;
	[SerializeField] private UILabel levelLabel;

	private Transform curWeaponTF = null;
	private Transform newWeaponTF = null;

	public static bool hasInited { get { return instance.hasInit; } }

	protected override void Awake()
	{
		base.Awake();

		instance = this;
	}

	/// <summary>
	/// Returns false without building slots when the list is missing or empty or the prefab lacks a
	/// UIWeaponShopSlot; null entries are logged and skipped.
	/// </summary>
	protected override bool Init()
	{
		var weaponList = DatabaseManager.GetItems<WeaponItem>();
		if( weaponList == null || weaponList.Count == 0 )
		{
			Debug.LogError("UIWeaponShop:Init - Can't get weapon list from database");
			return false;
		}

		if( _weaponSlotPrefab == null )
		{
			Debug.LogError("UIWeaponShop:Init - weaponSlotPrefab is null");
			return false;
		}

		if( _weaponSlotPrefab.GetComponent<UIWeaponShopSlot>() == null )
		{
			Debug.LogError("UIWeaponShop:Init - weaponSlotPrefab dosen has UIWeaponShopSlot");
			return false;
		}

		for( int i=0; i<weaponList.Count; i++ )
		{
			WeaponItem item = weaponList[i];
			if( item == null )
			{
				Debug.LogError("UIWeaponShop:Init - Find a null item at index: "+i);
				continue;
			}

			GameObject go = NGUITools.AddChild(_gridHoldGO, _weaponSlotPrefab);
			var slot = go.GetComponent<UIWeaponShopSlot>();
			slot.Init(item, this);

			// The equipped weapon's slot is kept as the fallback centring target.
			if( item.id == WeaponManager.currentWeaponItem.id )
			{
				curWeaponTF = go.transform;
			}
		}

		_gridHoldGO.GetComponent<UIGrid>().Reposition();

		RepositionGrid();

		return true;
	}

	public override void Show()
	{
		base.Show();

		UITop.Toggle( true, true );

		RepositionGrid();
		
		SetSoulExpBar();
	}

	public void RepositionGrid()
	{
		StartCoroutine( RepositionCoroutine() );
	}

	IEnumerator RepositionCoroutine()
	{
		// Centring waits until the shop object is active and then one frame more before reading
		// the slots.
		while( !gameObject.activeSelf )
		{
			yield return null;
		}

		yield return null;

		newWeaponTF = null;
		foreach( Transform child in _gridHoldGO.transform )
		{
			UIWeaponShopSlot slot = child.GetComponent<UIWeaponShopSlot>();

			if( slot.item.id == WeaponManager.currentWeaponItem.id )
			{
				curWeaponTF = child;
			}

			// The scan stops at the first new weapon, which then wins over the equipped one; the
			// equipped slot is only refreshed when it comes earlier in the grid.
			if( slot.item.isNew )
			{
				newWeaponTF = child;
				break;
			}
		}

		yield return null;

		if( newWeaponTF != null )
		{
			_gridHoldGO.transform.GetComponent<UICenterOnChild>().CenterOn( newWeaponTF );
		}
		else if( curWeaponTF != null )
		{
			_gridHoldGO.transform.GetComponent<UICenterOnChild>().CenterOn( curWeaponTF );
		}

		yield break;
	}

	public override void Hide()
	{
		base.Hide();

		SoulWeaponShopDisplay.ClearDisplay();
	}

	public static void CenterOn( Transform centerTran )
	{
		if( instance != null )
		{
			instance._gridHoldGO.transform.GetComponent<UICenterOnChild>().CenterOn( centerTran );
		}
	}

	public static void ShowSelectedSoulWeapon()
	{
		if( UIWeaponShopSlot.selectedSlot == null || UIWeaponShopSlot.selectedSlot.item == null )
		{
			return;
		}

		SoulWeaponShopDisplay.DisplaySoulWeapon( UIWeaponShopSlot.selectedSlot.item.level );
	}

	public void FeedDescription( string itemName, string desc )
	{
		_itemNameLabel.text = StringHelper.Localize(itemName);
	}

	public void SetSoulExpBar()
	{
		int lv = SoulManager.CurrentSoulLevel(KillManager.totalKill);

		// Levels are shown one-based, so level index 0 reads LV1.
		levelLabel.text = "LV"+(lv+1);

		//-----------------------------------------------
		int barHeight = 45;         //Height of exp bar

		// Width is the kill total's share of the current level's requirement scaled to 240 with
		// integer division, then floored at 24; e.g. 50 kills of a 100 requirement gives 120, and
		// 5 kills gives 12, shown as 24.
		int barWidth = KillManager.totalKill*240 / SoulManager.SOUL_LEVEL_REQUIREMENT[lv]; //Width of exp bar
		barWidth = (barWidth<24) ? 24 : barWidth;
		soulExpBar.SetDimensions(barWidth, barHeight);
		
		//-----------------------------------------------
		soulExpLabel.text = (lv>=9) ? 
						"max" : 
						KillManager.totalKill+"/"+SoulManager.SOUL_LEVEL_REQUIREMENT[lv];
	}

	public void ToggleBuyBtn( WeaponItem selectedItem )
	{
		// Owned items show only the back button; other items show the buy button with their price
		// and, when not for sale, the trigger for the not-for-sale hint. The hint itself starts
		// hidden either way.
		if( selectedItem.isOwned )
		{
			_buyBtnGO.SetActive(false);
			_backBtnGO.SetActive(true);
		}
		else
		{
			_backBtnGO.SetActive(false);
			_buyBtnGO.SetActive(true);
			_buyBtnPriceLabel.text = selectedItem.coinsCostString;

			_notForSaleHintTriggerGO.SetActive( selectedItem.isNotForSale );
		}

		ToggleNotForSaleHint(false);
	}

	public void ToggleNotForSaleHint( bool isShown = true )
	{
		_notForSaleHintGO.SetActive(isShown);
	}

	public void OnBuyWeaponClicked()
	{
		if( UIWeaponShopSlot.selectedSlot == null || UIWeaponShopSlot.selectedSlot.item == null )
		{
			return;
		}

		//	Already owned
		if( UIWeaponShopSlot.selectedSlot.item.isOwned )
		{
			return;
		}

		// A not-for-sale weapon is granted without spending coins once WeaponManager reports every
		// buyable weapon owned; otherwise the hint is shown.
		if( UIWeaponShopSlot.selectedSlot.item.isNotForSale )
		{
			//	Someone has already bought all the weapons
			if( WeaponManager.ownedAllBuyable )
			{
				UIWeaponShopSlot.selectedSlot.OnBuyWeaponSucceed();
			}
			else
			{
				//	Not for sale now
				ToggleNotForSaleHint( true );
			}
		}
		else if( UIWeaponShopSlot.selectedSlot != null )
		{
			UIWeaponShopSlot.selectedSlot.BuyWeapon();
		}
	}

}
