/*
 * Draws one ship in the shop grid and handles clicking it. Init binds a FlyerItem, draws either
 * its flat icon or a live instance of its unlocked combo ship, and sets the selected, locked and
 * new-badge states. Selection is one static selectedSlot shared by every slot, so selecting a slot
 * deselects the previous one and previews its ship through FlyerManager; owned ships are then
 * equipped. Redeem unlocks the ship by token purchase or by unlock key and equips it on success.
 * CheckRedeemable tells the shop which redeem or buy button to offer. Re-enabling a slot repeats
 * the state refresh and attaches a combo instance if the combo was unlocked since Init.
 */
using UnityEngine;

public class UIFlyerShopSlot : UIShopSlot
{
    /// <summary>
    /// Static and shared by slots on every page, so at most one slot is selected at a time; pages
    /// find their selection by comparing slots against it.
    /// </summary>
    public static UIFlyerShopSlot selectedSlot;

    [SerializeField]
    private SpriteRenderer _iconSR;

    [SerializeField]
    private UITexture _iconSprite;

    [SerializeField]
    private UISprite _chestSprite;

    [SerializeField]
    private GameObject _selectGO;

    [SerializeField]
    private GameObject _newIconGO;

    [SerializeField]
    private Transform _comboIconHolderTrans;

    private Transform _myTransform;

    private UIFlyerShop _flyerShop;

    /// <summary>
    /// NGUI sprites under _selectGO, inactive ones included, gathered in Init; ToggleSelected
    /// switches all of them together.
    /// </summary>
    private UISprite[] _selectSprits;

    public FlyerItem item
    {
        get;
        private set;
    }

    private bool isTicked
    {
        get;
        set;
    }

    public string itemName
    {
        get
        {
            return item.name;
        }
    }

    public string itemDesc
    {
        get
        {
            return item.description;
        }
    }

    public bool hasItemOwned
    {
        get
        {
            return item.isOwned;
        }
    }

    public bool isEquipped
    {
        get
        {
            // Compares by reference with the item FlyerManager currently holds.
            return FlyerManager.currentFlyerItem == item;
        }
    }

    public bool isSelected
    {
        get
        {
            return selectedSlot == this;
        }
    }

    public bool hasAttachedComboIcon
    {
        get
        {
            // True once a combo instance is parented under the holder; TryUpdateInfo uses it to
            // avoid attaching a second one.
            return _comboIconHolderTrans != null && _comboIconHolderTrans.childCount > 0;
        }
    }

    public void Init(FlyerItem flyerItem, UIFlyerShop flyerShop)
    {
        // Must run before the OnEnable refresh does anything, since OnEnable returns while item is
        // null.
        item = flyerItem;
        _flyerShop = flyerShop;
        bool hasComboIcon = false;
        // An unlocked combo shows a live ship instance in place of the flat icon; hasComboIcon is
        // true when that instance was attached.
        if (flyerItem.combo != null && flyerItem.combo.isUnlocked)
        {
            GameObject comboIconGO = GetComboIconGO();
            if (comboIconGO != null && _comboIconHolderTrans != null)
            {
                comboIconGO.transform.parent = _comboIconHolderTrans;
                comboIconGO.transform.localPosition = Vector3.zero;
                comboIconGO.transform.localScale = Vector3.one;
                comboIconGO.transform.localRotation = Quaternion.identity;
                hasComboIcon = true;
            }
        }
        if (!hasComboIcon)
        {
            // Without a combo instance, the UITexture is used when it exists and is enabled;
            // otherwise the SpriteRenderer gets the sprite.
            if (_iconSprite != null && _iconSprite.enabled)
            {
                _iconSprite.mainTexture = flyerItem.sprite.texture;
                _iconSprite.MakePixelPerfect();
            }
            else
            {
                _iconSR.sprite = flyerItem.sprite;
            }
        }
        else
        {
            // With a combo instance the flat icon is emptied so only the instance shows.
            if (_iconSprite != null)
            {
                _iconSprite.mainTexture = null;
            }
            else
            {
                _iconSR.sprite = null;
            }
        }
        if (_selectGO != null)
        {
            _selectSprits = _selectGO.GetComponentsInChildren<UISprite>(true);
        }
        // The equipped ship claims the selection first, so ToggleSelected finds itself already
        // selected and only refreshes the buttons, with no Preview that would set the flyer again.
        if (isEquipped)
        {
            selectedSlot = this;
        }
        ToggleSelected(isSelected);
        // The override reads item.isOwned directly, not the argument.
        ToggleLock(hasItemOwned);
        ToggleNew(flyerItem.isNew);
    }

    private void OnEnable()
    {
        if (item == null)
        {
            return;
        }
        // Re-claims the selection when the equipped ship changed while this slot was inactive.
        if (isEquipped)
        {
            selectedSlot = this;
        }
        ToggleSelected(isSelected);
        ToggleLock(hasItemOwned);
        ToggleNew(item.isNew);
        TryUpdateInfo();
    }

    public override void OnClick()
    {
        // Selecting first previews the ship. Like/rate ships are redeemed immediately and the page
        // redrawn, and any ship owned at that point is equipped.
        ToggleSelected(true);
        if (item.isLikeOrRateShip)
        {
            Redeem();
            UIFlyerShop.UpdateCurrentPage();
            UIShopsController.ToggleSpecDescriptionGO(false);
        }
        if (item.isOwned)
        {
            EquipShip();
        }
    }

    public void Redeem()
    {
        // Owned ships return at once. Ranked ships are bought through FlyerManager.BuyFlyerSkin;
        // LIKE and RATE open their page or prompt and then unlock; other keys unlock directly,
        // except claw ships, which stay locked here.
        if (hasItemOwned)
        {
            return;
        }
        bool succeed = false;
        if (item.rank > 0)
        {
            succeed = FlyerManager.BuyFlyerSkin(item);
        }
        else if (!string.IsNullOrEmpty(item.unlockKey))
        {
            if (item.unlockKey == "LIKE")
            {
                UISettings.ShowFacebookPage();
                succeed = FlyerManager.UnlockFlyer(item);
            }
            else if (item.unlockKey == "RATE")
            {
                UISettings.ShowRankUs();
                succeed = FlyerManager.UnlockFlyer(item);
            }
            else if (!item.isClawShip)
            {
                succeed = FlyerManager.UnlockFlyer(item);
            }
        }
        if (succeed)
        {
            // On success the new unlock count is reported, then the slot is shown unlocked and
            // selected, and its ship is equipped.
            GameCenterPlayGamesManager.ReportUnlockedSpaceshipsAchievements(FlyerManager.numUnlocked);
            ToggleLock(true);
            ToggleSelected(true);
            EquipShip();
        }
    }

    public void OnRateUsPrizeReceived()
    {
        // Reopens the flyer shop through the controller's static toggle, with no hide callback
        // stored.
        UIShopsController.ToggleFlyerShop(true);
        // wait for 1s, we can ask for review
        EtceteraComboManager.WaitAndAskForReview(1f);
    }

    public override void ToggleLock(bool isLocked = true)
    {
        // State comes from item.isOwned: owned shows the icon in white and hides the chest;
        // unowned shows the chest and hides the icon, dimmed to 0.5 grey at 0.3 alpha. The chest
        // is hidden only when the UITexture exists.
        if (item.isOwned)
        {
            if (_iconSprite != null)
            {
                _iconSprite.enabled = true;
                _chestSprite.enabled = false;
                _iconSprite.color = Color.white;
            }
        }
        else
        {
            _chestSprite.enabled = true;
            if (_iconSprite != null)
            {
                _iconSprite.enabled = false;
                _iconSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.3f);
            }
        }
    }

    public override void ToggleSelected(bool isSelected = true)
    {
        // Slots whose prefab lacks the highlight object or its sprites only log and change
        // nothing, not even the static selection.
        if (_selectGO == null)
        {
            Debug.LogError("UIFlyerShopSlot:ToggleSelected - Select object is null. Please check FlyerShopSlot.prefab.");
            return;
        }
        if (_selectSprits == null || _selectSprits.Length == 0)
        {
            Debug.LogError("UIFlyerShopSlot:ToggleSelected - Can't find select sprits on select object. Please check FlyerShopSlot.prefab.");
            return;
        }
        for (int i = 0; i < _selectSprits.Length; i++)
        {
            _selectSprits[i].enabled = isSelected;
        }
        if (!isSelected)
        {
            return;
        }
        // Deselecting the previous slot recurses once; that call stops at the !isSelected return.
        if (selectedSlot != null && selectedSlot != this)
        {
            selectedSlot.ToggleSelected(false);
        }
        // Re-selecting the same slot only refreshes the buttons, so a repeated click does not
        // preview again.
        if (selectedSlot == this)
        {
            CheckRedeemable();
            return;
        }
        selectedSlot = this;
        Preview();
        CheckRedeemable();
    }

    public void ToggleNew(bool isShown = true)
    {
        if (_newIconGO == null)
        {
            return;
        }
        // The argument is overridden: unowned like/rate ships always show the badge, while for
        // other ships a default or unowned one never does.
        if (item.isLikeOrRateShip)
        {
            if (!item.isOwned)
            {
                isShown = true;
            }
        }
        else
        {
            if (item.isOwnedOnDefault || !item.isOwned)
            {
                isShown = false;
            }
        }
        _newIconGO.SetActive(isShown);
    }

    private void EquipShip()
    {
        ToggleNew(false);
        // true to active weapons
        FlyerManager.SetFlyer(item, true);
        _flyerShop.FeedTargetItemToInformationPage(item);
    }

    private void Preview()
    {
        // false to not active weapons
        FlyerManager.SetFlyer(item, false);
        _flyerShop.FeedTargetItemToInformationPage(item);
    }

    /// <summary>
    /// Redeem is enabled for an unowned ranked ship with at least one token of its rank; without one
    /// (or for an extra ship) the button buys it through billing when the store lists its price.
    /// </summary>
    public void CheckRedeemable()
    {
        if (hasItemOwned)
        {
            _flyerShop.SetRedeemButton(true, false);
        }
        else
        {
            if (item.isClawShip)
            {
                // buy it from claw machine
                _flyerShop.SetRedeemButton(false, false);
            }
            else if (item.rank > 0)
            {
                // buy it with tokens
                _flyerShop.SetRedeemButton(false, TokenManager.GetTokenAmount(item.rank) > 0);
                // The buy button shows the rank's IAP price only when no token is held. Example:
                // rank 25 with 0 tokens disables redeem and shows the rank-25 price.
                if (TokenManager.GetTokenAmount(item.rank) <= 0) _flyerShop.SetBuyButton(TokenManager.GetIAPPriceString(item.rank));
            }
            else
            {
                _flyerShop.SetRedeemButton(false, false);
                // Keyed ships other than like/rate ships take their price string from
                // BillingManager using the unlock key.
                if (!item.isLikeOrRateShip) _flyerShop.SetBuyButton(BillingManager.GetProductPriceString(item.unlockKey));
            }
        }
    }

    public override string ToString()
    {
        return string.Format("[UIFlyerShopSlot: name={0}. isTicked={1}, item={2}]", name, isTicked, item);
    }

    // create combo icon
    private GameObject GetComboIconGO()
    {
        // Instantiates the whole ship through FlyerManager, moves it onto the UI layer, and
        // activates each ComboPart's "Root" child, inactive parts included, so every part appears
        // in the icon.
        if (item == null)
        {
            return null;
        }
        GameObject iconGO = FlyerManager.InstantiateFlyer(item);
        if (iconGO != null)
        {
            ChangeToUILayerRecursively(iconGO);
        }
        if (iconGO != null)
        {
            ComboPart[] comboPartArray = iconGO.GetComponentsInChildren<ComboPart>(true);
            if (comboPartArray != null)
            {
                for (int i = 0; i < comboPartArray.Length; i++)
                {
                    Transform root = comboPartArray[i].transform.Find("Root");
                    if (root != null)
                    {
                        root.gameObject.SetActive(true);
                    }
                }
            }
        }
        return iconGO;
    }

    private void ChangeToUILayerRecursively(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Inactive children are included so parts activated afterwards are already on the UI
        // layer.
        Transform[] transformArray = go.GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in transformArray)
        {
            trans.gameObject.layer = LayerMask.NameToLayer("UI");
        }
    }

    private void TryUpdateInfo()
    {
        // Covers a combo unlocked after Init. It is skipped when an instance is already attached,
        // so repeated enables add only one.
        if (item == null || hasAttachedComboIcon || item.combo == null || !item.combo.isUnlocked)
        {
            return;
        }
        GameObject comboIconGO = GetComboIconGO();
        if (comboIconGO != null && _comboIconHolderTrans != null)
        {
            comboIconGO.transform.parent = _comboIconHolderTrans;
            comboIconGO.transform.localPosition = Vector3.zero;
            comboIconGO.transform.localScale = Vector3.one;
            comboIconGO.transform.localRotation = Quaternion.identity;
            // The flat icon is cleared only once the instance has been parented.
            if (_iconSprite != null && _iconSprite.enabled)
            {
                _iconSprite.mainTexture = null;
            }
            else
            {
                _iconSR.sprite = null;
            }
        }
    }
}
