/*
 * Builds the flyer shop from the database. Init groups each non-null FlyerItem into pages: one
 * page per rank for rank ships, and one per unlock key for everything else. Each item adds a slot
 * to its page. The pages sit in a static list, and the current page index is cached in a static
 * field and saved to PlayerPrefs, so the static update methods can refresh pages from anywhere.
 * The next and previous buttons hide one page and show its neighbour. The redeem button either
 * spends a rank token, opens the claw machine, starts a billing purchase, or shares a screenshot
 * when the selected ship is already owned.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFlyerShop : UIShop
{
	/// <summary>
	/// These three actions are invoked by the matching button handlers at the end of the class;
	/// when no listener is assigned, a click does nothing.
	/// </summary>
	public UnityEngine.Events.UnityAction onInfomationBtnClick;

	public UnityEngine.Events.UnityAction onCancleBtnClick;
	public UnityEngine.Events.UnityAction onQuickStartBtnClick;

	// Components
	[SerializeField] private GameObject pageGridHodlerGO;
	[SerializeField] private GameObject pagePrefab;
	[SerializeField] private GameObject slotPrefab;
	[SerializeField] private GameObject slotPrefabBig; // Bigger prefab with smaller ship size for rateship and likeship item.

	// Red Btn
	[SerializeField] private UISprite _redeemButtonSprite;
	[SerializeField] private UILabel _redeemButtonLabel;
	[SerializeField] private GameObject _redeemBonusGO;
	[SerializeField] private Animation _redeemButtonAnim;
	[SerializeField] private GameObject _redeemButtonGO;

	// Play Btn
	[SerializeField] private GameObject _quickPlayButtonGO;

	// Info Btn
	[SerializeField] private GameObject _infomationButtonGO;
	[SerializeField] private UILabel _infomationButtonLabel;

	// Button Sorter
	[SerializeField] private UIGrid _redeemAndInfoBtnSorter;

	[SerializeField] private GameObject _infoPageGO;
	[SerializeField] private GameObject _shopPanelGO;
	[SerializeField] private UIFlyerShopInfoPage _uiInfoPage;
	[SerializeField] private GameObject _nightModeTogglerGO;
	[SerializeField] private UITweener _nightModeTogglerTweener;

	[SerializeField] private GameObject _specDescriptionGO;
	[SerializeField] private UILabel _specDescriptionLabel;

	/// <summary>
	/// Set when a billing purchase starts and cleared by both the success and failure callbacks, so
	/// redeem clicks during a purchase never start a second one.
	/// </summary>
	private bool _isProcessingIAP;


	// Dicts
	private Dictionary<int, UIFlyerShopSlot> _slotDictByRank = new Dictionary<int, UIFlyerShopSlot>();
	private Dictionary<int, GameObject> _pageGODictByRank = new Dictionary<int, GameObject>();
	private Dictionary<string, UIFlyerShopSlot> _slotDictByUnlockKey = new Dictionary<string, UIFlyerShopSlot>();
	private Dictionary<string, GameObject> _pageGODictByUnlockKey = new Dictionary<string, GameObject>();

	#region PageController

	/// <summary>
	/// Static, so it is shared by all instances and reachable from the static update methods. Page
	/// order follows the database position of the first item of each rank or unlock key.
	/// </summary>
	private static List<UIFlyerShopPage> _pages = new List<UIFlyerShopPage>();
	private const string PREF_CURRENT_PAGE_INDEX = "FlyerShopCurrentPageIndex";
	private static int _currentPageIndexRaw = -1; // Because current page get called when scene has not been initialized, load pref value from PlayerPref directly will cause loading pref too early.
	                                              // Should give value back when component has been initialized.
	private static int _currentPageIndex
	{
		get
		{
			// -1 marks the value as not yet read. The first read loads the pref, falling back to 2
			// when nothing is saved, and later reads use the cached value.
			if (_currentPageIndexRaw == -1)
			{
				_currentPageIndexRaw = PlayerPrefs.GetInt(PREF_CURRENT_PAGE_INDEX, 2); // Hard code first page index to 2
			}

			return _currentPageIndexRaw;
		}

		set
		{
			_currentPageIndexRaw = value;
			// Every assignment is written through to PlayerPrefs, so the chosen page is restored
			// on the next run.
			PlayerPrefs.SetInt(PREF_CURRENT_PAGE_INDEX, value);
		}
	}

	/// <summary>
	/// Return the current display page. Null if error.
	/// </summary>
	/// <value>The current display page.</value>
	private static UIFlyerShopPage _currentPage
	{
		get
		{
			// A saved index past the end, for example 5 when Init built only 4 pages, yields null
			// instead of throwing.
			if (_currentPageIndex >= _pages.Count)
			{
				return null;
			}

			return _pages[_currentPageIndex];
		}
	}
	private static FlyerItemGroup _currentFlyerItemGroup
	{
		get
		{
			return _currentPage.itemGroup;
		}
	}

	#endregion



	/// <summary>
	/// Written by ShareManager.TakeFullScreenshot and then passed to ShareManager.Share in
	/// ShareShop.
	/// </summary>
	private const string FILENAME_SCREENSHOT = "NoHumanityShop.png";
	/// <summary>
	/// Localized, then filled with the ship name, the owned percentage and the group name, in that
	/// order.
	/// </summary>
	private const string SHARE_CONTENT = "Just unlocked {0}, I have collected {1} of {2} spaceships!";


	protected override void Awake()
	{
		base.Awake();

		// When _infoPageGO is set, its component replaces the serialized _uiInfoPage reference.
		if (_infoPageGO != null)
		{
			_uiInfoPage = _infoPageGO.GetComponent<UIFlyerShopInfoPage>();
		}

		// Clear selectedItem.
		FeedTargetItemToInformationPage(null);
	}


	protected override bool Init()
	{
		List<FlyerItem> flyerItemList = DatabaseManager.GetItems<FlyerItem>();
		// Clearing the static list first means page indices count only the pages built by this
		// call.
		_pages.Clear();

		if (flyerItemList == null || flyerItemList.Count == 0)
		{
			Debug.LogError("UIFlyerShop:Init - Can't get flyer list from database");
			return false;
		}

		for (int i = 0, rawItemlistCount = flyerItemList.Count; i < rawItemlistCount; i++)
		{
			FlyerItem rawFlyerItem = flyerItemList[i];

			if (rawFlyerItem == null)
			{
				Debug.LogError("UIFlyerShop:Init - Find a null item at index: " + i);
				continue;
			}
			else
			{
				// Rank ships are grouped by rank; every other item is grouped by its unlock key.
				if (rawFlyerItem.isRankShip == true)
				{
					// A rank already seen: the item gets one more slot on that rank's existing
					// page.
					if (_slotDictByRank.ContainsKey(rawFlyerItem.rank) == true)
					{
						UIFlyerShopPage uiPage = _pageGODictByRank[rawFlyerItem.rank].GetComponent<UIFlyerShopPage>();
						UIFlyerShopSlot uiSlot = uiPage.AddSlot(slotPrefab);
						uiSlot.Init(rawFlyerItem, this);

						// refresh slot dict: rank - slot
						_slotDictByRank[rawFlyerItem.rank] = uiSlot;
					}
					else
					{
						// First item of a new rank: a page named after the rank is created and
						// appended to _pages. It is bound to the item group for this rank and
						// unlock key, given its first slot, and hidden.
						GameObject pageGO = AddPage(rawFlyerItem.rank.ToString());
						_pageGODictByRank.Add(rawFlyerItem.rank, pageGO);

						// Init page items

						UIFlyerShopPage uiPage = pageGO.GetComponent<UIFlyerShopPage>();
						_pages.Add(uiPage);
						uiPage.Init(FlyerDatabase.GetFlyerItemGroup(rawFlyerItem.rank, rawFlyerItem.unlockKey), this);

						UIFlyerShopSlot uiSlot = uiPage.AddSlot(slotPrefab);
						uiSlot.Init(rawFlyerItem, this);

						// Cache rank dict
						_slotDictByRank.Add(rawFlyerItem.rank, uiSlot);

						// Close the page
						TogglePage(uiPage, false);
					}
				}
				else
				{
					if (_slotDictByUnlockKey.ContainsKey(rawFlyerItem.unlockKey) == true)
					{
						UIFlyerShopPage uiPage = _pageGODictByUnlockKey[rawFlyerItem.unlockKey].GetComponent<UIFlyerShopPage>();
						// Like and rate ships use the bigger slot prefab; all others use the
						// normal one.
						UIFlyerShopSlot uiSlot = uiPage.AddSlot(rawFlyerItem.isLikeOrRateShip? slotPrefabBig : slotPrefab);
						uiSlot.Init(rawFlyerItem, this);

						// refresh slot dict: rank - slot
						_slotDictByUnlockKey[rawFlyerItem.unlockKey] = uiSlot;

						// Close the page
						TogglePage(uiPage, false);
					}
					else
					{
						// First item of a new unlock key: same sequence as for a new rank, but the
						// page is named and keyed by the unlock key.
						GameObject pageGO = AddPage(rawFlyerItem.unlockKey);
						_pageGODictByUnlockKey.Add(rawFlyerItem.unlockKey, pageGO);

						// Init page items

						UIFlyerShopPage uiPage = pageGO.GetComponent<UIFlyerShopPage>();
						_pages.Add(uiPage);
						uiPage.Init(FlyerDatabase.GetFlyerItemGroup(rawFlyerItem.rank, rawFlyerItem.unlockKey), this);

						UIFlyerShopSlot uiSlot = uiPage.AddSlot(rawFlyerItem.isLikeOrRateShip ? slotPrefabBig : slotPrefab);
						uiSlot.Init(rawFlyerItem, this);

						// Cache rank dict
						_slotDictByUnlockKey.Add(rawFlyerItem.unlockKey, uiSlot);

						// Close the page
						TogglePage(uiPage, false);
					}
				}
			}
		}
		// Every page is hidden at this point, so only the saved current page becomes visible. Then
		// the current page and all pages refresh their information.
		TogglePage(_currentPageIndex, true);
		UpdateCurrentPage();
		UpdateAllPages();
		return true;
	}


	public override void Show()
	{
		base.Show();
		UITop.Toggle(true, true);
	}


	public override void Hide()
	{
		base.Hide();

	}


	// Instantiate page
	private GameObject AddPage(string pageName)
	{
		// NGUITools.AddChild instantiates the prefab as a child of the grid holder.
		GameObject pageGO = NGUITools.AddChild(pageGridHodlerGO, pagePrefab);
		pageGO.name = pageName;

		return pageGO;
	}


	/// <summary>
	/// Static, so other code can refresh every page without a shop reference. It walks _pages as
	/// last built by Init.
	/// </summary>
	public static void UpdateAllPages()
	{
		foreach (var page in _pages)
		{
			page.UpdateInfomation();
		}
	}

	/// <summary>
	/// Update target data in current page
	/// </summary>
	public static void UpdateCurrentPage()
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:UpdateCurrentPage - Have nont create page list");
			return;
		}

		if (_currentPage == null)
		{
			Debug.LogError("UIFlyerShop:UpdateCurrentPage - Index is over range. Given index is " + _currentPageIndex + ". Page count is " + _pages.Count);
			return;
		}

		_currentPage.UpdateInfomation();
	}


	public void FeedTargetItemToInformationPage(FlyerItem item)
	{
		if (_uiInfoPage == null)
		{
			Debug.LogError(this.GetType() + ":FeedInformationPage() - Can't fill data into info page. _uiInfoPage is null.");
			return;
		}

		_uiInfoPage.UpdateTargetItem(item);
	}


	public void FeedSpecDescription(string desc)
	{
		_specDescriptionLabel.text = desc.Localize();
	}


	public void ToggleSpecDescriptionObj(bool isShown)
	{
		if (_specDescriptionGO != null)
		{
			// SetActive is called only when the state actually changes.
			if (_specDescriptionGO.activeSelf != isShown)
			{
				_specDescriptionGO.SetActive(isShown);
			}
		}
	}

	#region PageContorller

	private void TogglePage(UIFlyerShopPage page, bool isShown)
	{
		if (page.gameObject.activeSelf != isShown)
		{
			page.gameObject.SetActive(isShown);
		}
	}



	/// <summary>
	/// Show or hide target page
	/// </summary>
	/// <param name="index">Index.</param>
	private void TogglePage(int index, bool isShown = true)
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:TogglePage - Have nont create page list");
			return;
		}

		// Only the upper bound is checked. Init passes the saved index here, and that index can
		// exceed the page count.
		if (index >= _pages.Count)
		{
			Debug.LogError("UIFlyerShop:TogglePage - Index is over range. Given index is " + index + ". Page count is " + _pages.Count);
			return;
		}

		TogglePage(_pages[index], isShown);
	}

	public static void ResetToFirstPage()
	{
		// Goes through the property setter, so the index is also saved to PlayerPrefs. Which page
		// is visible does not change until TogglePage runs.
		_currentPageIndex = 2; // Hard code first page index to 2
	}

	#endregion


	/// <summary>
	/// Three states. Neither owned nor token shows the redeem button disabled and hides quick play.
	/// Owned hides redeem and enables quick play and the info button. Token without ownership shows
	/// an enabled redeem button. With no arguments the call falls into the first state and stops
	/// the animation.
	/// </summary>
	public void SetRedeemButton(bool isOwned = false, bool hasToken = false)
	{
		_redeemButtonLabel.text = "Redeem".Localize();
		if (!isOwned && !hasToken)
		{
			ToggleButtonObject(_redeemButtonGO, true);
			ToggleButtonWorkable(_redeemButtonGO, false);
			ToggleButtonObject(_quickPlayButtonGO, false);
			ToggleButtonWorkable(_infomationButtonGO, false);
		}

		if (isOwned == true)
		{
			ToggleButtonObject(_redeemButtonGO, false);
			ToggleButtonObject(_quickPlayButtonGO, true);
			ToggleButtonWorkable(_quickPlayButtonGO, true);

			ToggleButtonWorkable(_infomationButtonGO, true);

			if (_infomationButtonLabel != null)
			{
				// The label reads Upgrade when the selected slot's item has a locked combo. It
				// reads Info otherwise, including when no slot is selected.
				FlyerItem selectedItem = null;

				if (UIFlyerShopSlot.selectedSlot != null)
				{
					selectedItem = UIFlyerShopSlot.selectedSlot.item;
				}

				if (selectedItem != null && selectedItem.hasLockedCombo)
				{
					_infomationButtonLabel.text = "Upgrade".Localize();
				}
				else
				{
					_infomationButtonLabel.text = "Info".Localize();
				}
			}

		}
		else if (hasToken == true)
		{
			ToggleButtonObject(_redeemButtonGO, true);
			ToggleButtonWorkable(_redeemButtonGO, true);
			ToggleButtonObject(_quickPlayButtonGO, false);

			ToggleButtonWorkable(_infomationButtonGO, false);
		}

		// The animation plays only for an unowned ship with a token. Otherwise Sample applies the
		// current animation state before Stop halts it.
		if (isOwned == false && hasToken == true)
		{
			_redeemButtonAnim.Play();
		}
		else
		{
			_redeemButtonAnim.Sample();
			_redeemButtonAnim.Stop();
		}

		if (_redeemAndInfoBtnSorter != null)
		{
			// repositionNow makes the UIGrid lay out its buttons again, since their active states
			// may have just changed.
			_redeemAndInfoBtnSorter.repositionNow = true;
		}
	}


	/// <summary>
	/// An unowned ship without a ticket is bought through billing when the store lists a price for it.
	/// </summary>
	public void SetBuyButton(string price)
	{
		// The price text replaces the Redeem label; a null or empty price leaves the button
		// disabled.
		_redeemButtonLabel.text = price;
		ToggleButtonWorkable(_redeemButtonGO, !string.IsNullOrEmpty(price));
	}


	private void ToggleButtonWorkable(GameObject go, bool isWorkable)
	{
		if (go == null)
		{
			return;
		}

		// The UIButton may sit on a child object. The first one found is switched; objects without
		// one are left alone.
		var btn = go.GetComponentInChildren<UIButton>();
		if (btn != null)
		{
			btn.isEnabled = isWorkable;
		}
	}


	private void ToggleButtonObject(GameObject go, bool isActivated)
	{
		if (go == null || go.activeSelf == isActivated)
		{
			return;
		}

		go.SetActive(isActivated);
	}


	/// <summary>
	/// Toggles the redeem bonus button icon.
	/// </summary>
	/// <param name="isShown">If set to <c>true</c> is shown.</param>
	private void ToggleRedeemBonusButton(bool isShown = true)
	{
		_redeemBonusGO.SetActive(isShown);
	}


	public void ToggleNightToggleButton(bool isShown)
	{
		if (_nightModeTogglerGO == null)
		{
			return;
		}

		if (_nightModeTogglerGO.activeSelf != isShown)
		{
			_nightModeTogglerGO.SetActive(isShown);
		}

		// Shown with a tweener: the tweener plays in reverse at night and forward otherwise.
		// Hidden, or shown without a tweener, calls NightMode.Toggle(false).
		if (isShown == true && _nightModeTogglerTweener != null)
		{
			if (NightMode.isNight == true)
			{
				_nightModeTogglerTweener.PlayReverse();
			}
			else
			{
				_nightModeTogglerTweener.PlayForward();
			}
		}
		else
		{
			NightMode.Toggle(false);
		}
	}

	#region EventMethods

	public void OnNextPageButtonClick()
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:PreButtonOnClick - Have nont create page list");
			return;
		}

		// Moves only while a next page exists. The buttons are reset first, then the old page is
		// hidden, the index (and pref) advanced, and the new page shown.
		if (_currentPageIndex < _pages.Count-1)
		{
			SetRedeemButton();
			TogglePage(_currentPageIndex, false);
			_currentPageIndex++;
			TogglePage(_currentPageIndex, true);
		}
	}


	public void OnPrevPageButtonClick()
	{
		if (_pages == null)
		{
			Debug.LogError("UIFlyerShop:PreButtonOnClick - Have nont create page list");
			return;
		}

		// Same sequence as the next button, stopping at index 0.
		if (_currentPageIndex > 0)
		{
			SetRedeemButton();
			TogglePage(_currentPageIndex, false);
			_currentPageIndex--;
			TogglePage(_currentPageIndex, true);
		}
	}


	/// <summary>
	/// Swaps the info page and the shop panel, so only one of them is visible.
	/// </summary>
	public void ShowInformationPage()
	{
		if (_infoPageGO != null)
		{
			_infoPageGO.SetActive(true);
		}

		if (_shopPanelGO != null)
		{
			_shopPanelGO.SetActive(false);
		}
	}


	public void HideInformationPage()
	{
		if (_infoPageGO != null)
		{
			_infoPageGO.SetActive(false);
		}

		if (_shopPanelGO != null)
		{
			_shopPanelGO.SetActive(true);
		}
	}


	public void OnRedeemButtonClick()
	{
		// Nothing happens without a selected slot or a current item group.
		if (UIFlyerShopSlot.selectedSlot == null || _currentFlyerItemGroup == null)
		{
			return;
		}

		if (UIFlyerShopSlot.selectedSlot.item.isOwned == false)
		{
			// Unowned ship, three routes by group type. A rank prize spends a held token or buys
			// one through billing. A claw prize leaves the shop for the claw machine, with
			// UIMainMenu.Show as its callback. An extra prize is bought through billing by its
			// unlock key.
			if (_currentFlyerItemGroup.isRankPrize == true)
			{
				if (TokenManager.GetTokenAmount(_currentFlyerItemGroup.rank) > 0)
				{
					UIFlyerShopSlot.selectedSlot.Redeem();
					// The no-argument call resets every button first; the owned state then shows
					// quick play and the info button.
					SetRedeemButton();
					SetRedeemButton(true, false);
					
					if (_currentPage != null)
					{
						_currentPage.CheckHideTokenIcon();
					}
					UpdateCurrentPage();
				}
				else if (!_isProcessingIAP)
				{
					// Set before the purchase starts, so repeat clicks are ignored until a
					// callback clears it.
					_isProcessingIAP = true;
					BillingManager.Purchase(TokenManager.GetIAPProductId(_currentFlyerItemGroup.rank), OnIAPTokenRedeemSucceed, OnIAPRedeemFailed);
				}
			}
			else if (_currentFlyerItemGroup.isClawPrize == true)
			{
				UIShopsController.instance.HideCurrentShopNoCallback();
				UIClawMachine.Show(UIMainMenu.Show);
			}
			else if (_currentFlyerItemGroup.isExtraPrize && !_isProcessingIAP)
			{
				_isProcessingIAP = true;
				BillingManager.Purchase(_currentFlyerItemGroup.unlockKey, OnIAPExtraShipRedeemSucceed, OnIAPRedeemFailed);
			}
		}
		else
		{
			// Owned ship: a full screenshot is taken, and ShareShop runs as its callback.
			ShareManager.TakeFullScreenshot(FILENAME_SCREENSHOT, ShareShop);

			// Track Event
			GameAnalytics.ShowShareShopEvent(UIFlyerShopSlot.selectedSlot.itemName);
		}
	}


	public void OnNightModeToggelBtnClick()
	{
		if (_nightModeTogglerTweener != null)
		{
			// The tween direction is the opposite of ToggleNightToggleButton because it is chosen
			// before NightMode.Switch flips the mode.
			if (NightMode.isNight == true)
			{
				_nightModeTogglerTweener.PlayForward();
			}
			else
			{
				_nightModeTogglerTweener.PlayReverse();
			}
		}

		NightMode.Switch();
	}


	private void ShareShop()
	{
		if (UIFlyerShopSlot.selectedSlot == null)
		{
			Debug.LogWarning("UIFlyerShop:ShareShop - Cannot find selectedSlot");
			return;
		}

		if (_currentPage == null || _currentPage.itemGroup == null)
		{
			Debug.LogWarning("UIFlyerShop:ShareShop - Cannot find _currentPage");
			return;
		}

		// Float division before rounding; for example 3 owned of 8 members gives 300 / 8 = 37.5,
		// which rounds to 38.
		int percent = Mathf.RoundToInt((100f * _currentPage.itemGroup.ownedCount) / _currentPage.itemGroup.memberCount);
		// Share.
		ShareManager.Share(FILENAME_SCREENSHOT,
				SHARE_CONTENT.Localize(UIFlyerShopSlot.selectedSlot.itemName.Localize(), string.Format("{0}%", percent), _currentPage.itemGroup.name.Localize()));
	}

	#endregion

	#region IAP

	private void OnIAPTokenRedeemSucceed()
	{
		// Cleared first so another purchase can start.
		_isProcessingIAP = false;

		// The purchased token is credited to the current group's rank before the shared success
		// path redeems the selected slot.
		TokenItem tokenItem = TokenManager.GetTokenItemByRank(_currentFlyerItemGroup.rank);
		tokenItem.EarnToken();

		// Give 200 coins for this rank
		if (tokenItem.rank == 55)
		{
			MoneyManager.AddCoins(Constants.COINS_BONUS_TIER_5, false);
		}
		OnIAPRedeemSucceed();

		// Track Event
		GameAnalytics.IAPTicket(tokenItem.rank, UIFlyerShopSlot.selectedSlot.itemName);
	}


	private void OnIAPRedeemFailed()
	{
		// Failure only re-enables purchasing; the UI is left unchanged.
		_isProcessingIAP = false;
	}


	private void OnIAPExtraShipRedeemSucceed()
	{
		_isProcessingIAP = false;

		OnIAPRedeemSucceed();

		// Track Event
		GameAnalytics.IAPExtraShip(UIFlyerShopSlot.selectedSlot.itemName);
	}


	private void OnIAPRedeemSucceed()
	{
		// Update ui.
		UIFlyerShopSlot.selectedSlot.Redeem();
		UpdateCurrentPage();
		// The reset-then-owned sequence matches the token redeem path in OnRedeemButtonClick.
		SetRedeemButton();
		SetRedeemButton(true, false);

		// Make sure we remove ads after user gets a flyer.
		AdsManager.RemoveAds();
	}

	#endregion

	/// <summary>
	/// Does not call base.Reset; it only turns demo mode off.
	/// </summary>
	public override void Reset()
	{
		ObjectsGenerator.ToggleDemoMode(false);
	}


	private void OnDisable()
	{
		SetRedeemButton(); // Clear redeem button feedback.
	}


	#region Button action

	public void OnQuickStartBtnClick()
	{
		if (onQuickStartBtnClick != null)
		{
			onQuickStartBtnClick();
		}
	}

	public void OnInfomationBtnClick()
	{
		if (onInfomationBtnClick != null)
		{
			onInfomationBtnClick();
		}
	}
	#endregion


	#region Shops controller Part

	public void OnCancelBtnClick()
	{
		if (onCancleBtnClick != null)
		{
			onCancleBtnClick();
		}
	}

	#endregion
}
