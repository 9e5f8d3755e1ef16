/*
 * Coin shop screen and its purchase slots. UICoinShop opens through the shops controller and shows
 * the top bar along with itself. Each UICoinShopSlot sells one store product and shows its price
 * from BillingManager when billing is available. After a successful purchase it grants coinsValue
 * coins, removes ads and reports the sale.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Coin shop.
/// </summary>
public class UICoinShop : UIShop
{
    public static void DoShow(UnityAction onHide = null)
    {
        UIShopsController.instance.ShowShopByType(ShopType.CoinShop, onHide);
    }

    #region Overrides of UIShop

    /// <summary>
    /// Empty override, so the base class Awake logic does not run for this shop.
    /// </summary>
    protected override void Awake()
    {
    }

    protected override bool Init()
    {
        return true;
    }

    public override void Show()
    {
        base.Show();
        UITop.Toggle(true, true);
    }

    #endregion
}

/// <summary>
/// Coin shop slot.
/// </summary>
public class UICoinShopSlot : UIShopSlot
{
    public string productId;
    public int coinsValue;
    [SerializeField]
    private UILabel _priceLabel;

    private bool _isProcessingIAP = false;

    private void OnEnable()
    {
        if (BillingManager.isAvailable)
        {
            _priceLabel.text = BillingManager.GetProductPriceString(productId);
        }
    }

    #region Overrides of UIShopSlot

    public override void OnClick()
    {
        // Clicks are ignored while a purchase is pending; either callback clears the flag.
        if (_isProcessingIAP)
            return;

        _isProcessingIAP = true;
        BillingManager.Purchase(productId, OnIAPCoinsSucceed, OnIAPCoinsFailed);
    }

    #endregion

    private void OnIAPCoinsSucceed()
    {
        _isProcessingIAP = false;
        
        // coinsAmount uses integer division, so 250 coins gives 25 and values under 10 give 0.
        UIMessageBox.ShowSmallMessageBox(StringHelper.Localize("Received {0}", "" + coinsValue + "G"), isReward: true, coinsAmount: (coinsValue / 10));

        MoneyManager.AddCoins(coinsValue);

        AdsManager.RemoveAds();

        GameAnalytics.IAPCoins(coinsValue);
    }

    private void OnIAPCoinsFailed()
    {
        _isProcessingIAP = false;
    }
}
