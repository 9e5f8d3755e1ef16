/*
 * Keeps one static instance that maps ShopType to the UIShop components in shops and keeps at most
 * one of them open. Awake builds the map, wires the flyer shop's button events and deactivates the
 * controller's own GameObject; showing a shop activates it again and hiding one deactivates it.
 * Showing hides the current shop, records the new one as _currentShop, sets the Shop state and may
 * store a hide callback. Hiding resets and hides the shop, clears _currentShop and runs that
 * callback once. Static helpers send common calls to the flyer, coin and weapon shops through
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIShopsController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; most static members use it without a null check, so they rely on Awake having
    /// run.
    /// </summary>
    public static UIShopsController instance;

    public UIShop[] shops;

    /// <summary>
    /// Filled once by CreateShopDict; null or duplicated entries of shops are logged and left out.
    /// </summary>
    private Dictionary<ShopType, UIShop> _shopDict = new Dictionary<ShopType, UIShop>();

    private UIShop _currentShop;

    /// <summary>
    /// Stored by the callback overload of ShowShopByType and cleared on every successful hide.
    /// </summary>
    private UnityEngine.Events.UnityAction _onHideCallback;

    public static ShopType curentShopType
    {
        get
        {
            // Reports None while no shop is open.
            if (instance._currentShop == null)
            {
                return ShopType.None;
            }
            return instance._currentShop.shopType;
        }
    }

    private void Awake()
    {
        instance = this;
        Init();
        // Deactivating right after setup means Update, and with it the Escape key, runs only while
        // a shop is shown.
        Toggle(false);
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape closes the open shop and runs its hide callback.
            HideCurrentShop();
        }
    }

    private bool Init()
    {
        CreateShopDict();
        SubscribEvents();
        return true;
    }

    private void Reset()
    {

    }

    private void OnDestroyed()
    {
        UnsubscribEvents();
    }

    private void Toggle(bool isShown = true)
    {
        gameObject.SetActive(isShown);
    }

    private void CreateShopDict()
    {
        // An empty array is logged and leaves the map empty.
        if (shops == null || shops.Length == 0)
        {
            Debug.LogError("UIShopsController:CreateShopDict - Haven't create shop dictionary.");
        }
        for (int i = 0, len = shops.Length; i < len; i++)
        {
            UIShop shop = shops[i];
            if (shop == null)
            {
                Debug.LogError("UIShopsController:CreateShopDict - Find null in shops array at index " + i);
            }
            else if (_shopDict.ContainsKey(shop.shopType))
            {
                Debug.LogError("UIShopsController:CreateShopDict - Find duplicated shop type at index " + i);
            }
            else if (_shopDict.ContainsValue(shop))
            {
                Debug.LogError("UIShopsController:CreateShopDict - Find duplicated UIShop instance at index " + i);
            }
            else
            {
                _shopDict.Add(shop.shopType, shop);
            }
        }
    }

    private void SubscribEvents()
    {
        for (int i = 0; i < shops.Length; i++)
        {
            // Only the FlyerShop type is wired; its entry is cast to UIFlyerShop, and its info
            // page is searched for among inactive children too.
            switch (shops[i].shopType)
            {
                case ShopType.FlyerShop:
                    {
                        UIFlyerShop flyerShop = shops[i] as UIFlyerShop;
                        flyerShop.onQuickStartBtnClick += QuickStartGame;
                        flyerShop.onCancleBtnClick += HideCurrentShop;
                        flyerShop.onInfomationBtnClick += ShowInformationPage;
                        UIFlyerShopInfoPage infoPage = flyerShop.GetComponentInChildren<UIFlyerShopInfoPage>(true);
                        if (infoPage != null)
                        {
                            infoPage.onCancelBtnClick += HideInformationPage;
                        }
                    }
                    break;
            }
        }
    }

    private void UnsubscribEvents()
    {
        for (int i = 0; i < shops.Length; i++)
        {
            switch (shops[i].shopType)
            {
                case ShopType.FlyerShop:
                    {
                        UIFlyerShop flyerShop = shops[i] as UIFlyerShop;
                        if (flyerShop.onQuickStartBtnClick != null)
                        {
                            flyerShop.onQuickStartBtnClick -= QuickStartGame;
                            flyerShop.onQuickStartBtnClick = null;
                        }
                        if (flyerShop.onCancleBtnClick != null)
                        {
                            flyerShop.onCancleBtnClick -= HideCurrentShop;
                            flyerShop.onCancleBtnClick = null;
                        }
                        if (flyerShop.onInfomationBtnClick != null)
                        {
                            flyerShop.onInfomationBtnClick -= ShowInformationPage;
                        }
                        UIFlyerShopInfoPage infoPage = flyerShop.GetComponentInChildren<UIFlyerShopInfoPage>(true);
                        if (infoPage != null && infoPage.onCancelBtnClick != null)
                        {
                            infoPage.onCancelBtnClick -= HideInformationPage;
                            flyerShop.onInfomationBtnClick = null;
                        }
                    }
                    break;
            }
        }
    }

    public static bool CheckShopShown(ShopType shopType)
    {
        // Returns false while the controller is inactive; otherwise it compares the open shop's
        // type.
        if (!instance.gameObject.activeInHierarchy)
        {
            return false;
        }
        return instance._currentShop.shopType == shopType;
    }

    public static UIShop GetUIShopByType(ShopType type)
    {
        // Returns null for None, for a missing instance or for an unmapped type, without logging.
        if (type == ShopType.None || instance == null || instance._shopDict == null)
        {
            return null;
        }
        if (!instance._shopDict.ContainsKey(type))
        {
            return null;
        }
        return instance._shopDict[type];
    }

    public bool ToggleShopByType(ShopType shopType, bool isShown = true)
    {
        if (isShown)
        {
            return ShowShopByType(shopType);
        }
        return HideShopByType(shopType, true);
    }

    public bool ToggleShopByType(ShopType shopType, UnityEngine.Events.UnityAction hideCallback, bool isShown = true)
    {
        if (isShown)
        {
            return ShowShopByType(shopType, hideCallback);
        }
        return HideShopByType(shopType, true);
    }

    public bool ShowShopByType(ShopType shopType, UnityEngine.Events.UnityAction hideCallback)
    {
        // Unlike the other overload, this leaves the main menu as it is, and it stores
        // hideCallback even when canShow is false, replacing any earlier callback.
        if (_shopDict.ContainsKey(shopType))
        {
            bool canShow = _shopDict[shopType].canShow;
            if (canShow)
            {
                if (_currentShop != null)
                {
                    _currentShop.Hide();
                }
                _currentShop = _shopDict[shopType];
                Toggle(true);
                _shopDict[shopType].Show();
                // The Shop state is set only when a shop actually opened.
                StateManager.Set(State.Shop);
            }
            _onHideCallback = hideCallback;
            return canShow;
        }
        Debug.LogError("UIShopsController:ShowShopUI - Can't find shop " + shopType + " in shop dictionary.");
        return false;
    }

    public bool ShowShopByType(ShopType shopType)
    {
        if (_shopDict.ContainsKey(shopType))
        {
            bool canShow = _shopDict[shopType].canShow;
            if (canShow)
            {
                if (_currentShop != null)
                {
                    _currentShop.Hide();
                }
                _currentShop = _shopDict[shopType];
                // Only this overload hides the main menu.
                UIMainMenu.Hide();
                Toggle(true);
                _shopDict[shopType].Show();
                StateManager.Set(State.Shop);
            }
            return canShow;
        }
        Debug.LogError("UIShopsController:ShowShopUI - Can't find shop " + shopType + " in shop dictionary.");
        return false;
    }

    public bool HideShopByType(ShopType shopType, bool doCallback = true)
    {
        if (_shopDict.ContainsKey(shopType))
        {
            // canHide is true only while the panel is active, so hiding a hidden shop returns
            // false and skips Reset and the callback.
            bool canHide = _shopDict[shopType].canHide;
            if (canHide)
            {
                // Reset runs while the panel is still active, before Hide.
                _shopDict[shopType].Reset();
                _currentShop = null;
                _shopDict[shopType].Hide();
                Toggle(false);
                // The callback is let go once the shop hides, so a later hide without a new one
                // does not fire it again.
                UnityEngine.Events.UnityAction onHideCallback = _onHideCallback;
                _onHideCallback = null;
                if (doCallback && onHideCallback != null)
                {
                    onHideCallback();
                }
            }
            return canHide;
        }
        Debug.LogError(string.Format("UIShopsController:HideShopByType - Can't find shop shopType{0} in shop dictionary.", shopType));
        return false;
    }

    public void HideCurrentShop()
    {
        if (_currentShop == null)
        {
            Debug.LogError("UIShopsController:HideCurrentShop - No shop open currently.");
            return;
        }
        HideShopByType(_currentShop.shopType);
    }

    public void HideCurrentShopNoCallback()
    {
        if (_currentShop == null)
        {
            Debug.LogError("UIShopsController:HideCurrentShop - No shop open currently.");
            return;
        }
        // The stored callback is still discarded by HideShopByType, not kept for a later hide.
        HideShopByType(_currentShop.shopType, false);
    }

    public void QuickStartGame()
    {
        // The info page is closed first, while _currentShop still names the flyer shop; after the
        // hide, HideInformationPage would return early.
        HideInformationPage();
        HideCurrentShopNoCallback();
        UIMainMenu.DoStartGameClick();
    }

    public void QuickHideFlyerShop()
    {
        HideInformationPage();
        HideCurrentShopNoCallback();
    }

    public void QuickShowFlyerShop()
    {
        // Opening the shop first sets _currentShop; without it ShowInformationPage would do
        // nothing.
        ToggleFlyerShop(true);
        ShowInformationPage();
    }

    // to get a details page for selected flyer, coin and score rank info
    public void ShowInformationPage()
    {
        if (_currentShop == null)
        {
            return;
        }
        if (_currentShop.shopType == ShopType.FlyerShop)
        {
            UIFlyerShop flyerShop = _currentShop as UIFlyerShop;
            flyerShop.ShowInformationPage();
        }
    }

    // to hide selected flyer's detail page
    public void HideInformationPage()
    {
        if (_currentShop == null)
        {
            return;
        }
        if (_currentShop.shopType == ShopType.FlyerShop)
        {
            UIFlyerShop flyerShop = _currentShop as UIFlyerShop;
            flyerShop.HideInformationPage();
        }
    }

    public static void ToggleFlyerShop(bool isShown)
    {
        // Showing through this overload stores no callback, so one from an earlier show stays.
        instance.ToggleShopByType(ShopType.FlyerShop, isShown);
    }

    public static void ToggleFlyerShop()
    {
        instance.ToggleShopByType(ShopType.FlyerShop, true);
    }

    public static void ToggleFlyerShop(UnityEngine.Events.UnityAction hideCallback, bool isShown = true)
    {
        // When hiding, hideCallback is ignored and the stored callback runs instead.
        instance.ToggleShopByType(ShopType.FlyerShop, hideCallback, isShown);
    }

    public static void ToggleCoinShop(bool isShown = true)
    {
        instance.ToggleShopByType(ShopType.CoinShop, isShown);
    }

    public static void ToggleCoinShop(UnityEngine.Events.UnityAction hideCallback, bool isShown = true)
    {
        instance.ToggleShopByType(ShopType.CoinShop, hideCallback, isShown);
    }

    public static void ShowCoinShop()
    {
        ToggleCoinShop(true);
    }

    public static void ToggleWeaponShop(UnityEngine.Events.UnityAction hideCallback = null, bool isShown = true)
    {
        // Showing with the default null clears any stored callback.
        instance.ToggleShopByType(ShopType.WeaponShop, hideCallback, isShown);
    }

    public static void ToggleNightModeToggleButton(bool isShown)
    {
        // Does nothing when no flyer shop is mapped.
        UIShop shop = GetUIShopByType(ShopType.FlyerShop);
        if (shop != null && shop is UIFlyerShop)
        {
            (shop as UIFlyerShop).ToggleNightToggleButton(isShown);
        }
    }

    public static void ToggleSpecDescriptionGO(bool isShown)
    {
        UIShop shop = GetUIShopByType(ShopType.FlyerShop);
        if (shop != null && shop is UIFlyerShop)
        {
            (shop as UIFlyerShop).ToggleSpecDescriptionObj(isShown);
        }
    }
}
