/*
 * Runs one page of the ship shop for a single FlyerItemGroup. Init stores the group and the owning
 * shop, then UpdateInfomation fills the title, the token count and the collection progress. Each
 * later enable refreshes those labels and looks for the selected slot among the grid's children.
 * When it finds one, it feeds that slot's item to the shop's information page and to FlyerManager;
 * when it finds none, it sets a locked description. AddSlot creates slots under the grid, and the
 * selection itself lives in UIFlyerShopSlot's static selectedSlot, which this page only reads.
 * Groups with rank -1 take their title and layout from unlockKey; other groups use rank for the
 * title, the token count and the ticket texture.
 */
using UnityEngine;

public class UIFlyerShopPage : MonoBehaviour
{
    [SerializeField]
    private Texture[] _ticketTextures; // color: red, purple, green, blue, rainbow

    [SerializeField]
    private GameObject _slotGridGO;

    [SerializeField]
    private GameObject _tokenGO;

    [SerializeField]
    private GameObject _coinsBonusGO;

    [SerializeField]
    private GameObject _collectProgressBarGO;

    [SerializeField]
    private GameObject _collectCompletedGO;

    [SerializeField]
    private Transform _collectProgressTF;

    [SerializeField]
    private UILabel _titleLable;

    [SerializeField]
    private UILabel _subtitleLable;

    [SerializeField]
    private UILabel _numTokensLable;

    [SerializeField]
    private UILabel _numCoinsBonusLabel;

    [SerializeField]
    private UILabel _collectProgressLabel;

    [SerializeField]
    private UITexture _tokenTexture;

    [SerializeField]
    private UISprite _collectProgressSprite;

    [SerializeField]
    private Animation _tokenAnim;

    /// <summary>
    /// Shop that created this page, set in Init; it receives the selected item, the spec
    /// description and the night-mode toggle.
    /// </summary>
    private UIFlyerShop _flyerShop;

    /// <summary>
    /// Guards OnEnable and UpdateInfomation: Unity can enable the page before Init has supplied
    /// itemGroup, and both methods read it.
    /// </summary>
    private bool _isInitialized = false;

    /// <summary>
    /// Running count of slots added, appended to each new slot's name so siblings get distinct
    /// names; it is never reset.
    /// </summary>
    private int _count = 0;

    public FlyerItemGroup itemGroup
    {
        get;
        private set;
    }

    /// <summary>
    /// -1 marks a group unlocked by key instead of by survival time; any other value appears as
    /// seconds in the title and is the token rank.
    /// </summary>
    public int rank
    {
        get
        {
            return itemGroup.rank;
        }
    }

    public string unlockKey
    {
        get
        {
            return itemGroup.unlockKey;
        }
    }

    private void OnEnable()
    {
        // Before Init this does nothing; after it, every activation redraws labels, selection and
        // ticket art so they reflect token or ownership changes made while the page was hidden.
        if (!_isInitialized)
        {
            return;
        }
        UpdateInfomation();
        // find the selected ship of group
        UIFlyerShopSlot selectedSlot = GetSelectedSlot();
        string collectsInfoStr = string.Empty;
        string detailInfoStr = string.Empty;
        if (selectedSlot != null)
        {
            collectsInfoStr = selectedSlot.itemName;
            // Sets the shop's redeem and buy buttons for the selected item before its ship is
            // shown.
            selectedSlot.CheckRedeemable();
            _flyerShop.FeedTargetItemToInformationPage(selectedSlot.item);
            // Re-enabling the page equips the selected ship again when it is owned; an unowned one
            // is only previewed, as its slot does.
            FlyerManager.SetFlyer(selectedSlot.item, selectedSlot.hasItemOwned);
        }
        // shows the page with no ship selected
        else
        {
            if (itemGroup.ownedCount > 0)
            {
                UIShopsController.ToggleNightModeToggleButton(false);
            }
            else
            {
                UIShopsController.ToggleNightModeToggleButton(false);
                collectsInfoStr = "Locked";
                // Only key-unlocked groups get a hint: LIKE and RATE have text, and any other key
                // leaves detailInfoStr empty so the description object is hidden.
                if (rank == -1)
                {
                    switch (unlockKey)
                    {
                        case "LIKE":
                            detailInfoStr = "Click on me. Like us on facebook to unlock double size ship.";
                            break;
                        case "RATE":
                            detailInfoStr = "Click on me. Rate us to unlock double size star ship. Get wild life in 2x bullet speed.";
                            break;
                    }
                }
            }
        }
        // An empty string hides the description object, but it is still fed so earlier text is
        // replaced.
        _flyerShop.ToggleSpecDescriptionObj(!string.IsNullOrEmpty(detailInfoStr));
        _flyerShop.FeedSpecDescription(detailInfoStr);
        // skip ticket and replace token icon to new
        if (rank == -1 && !string.IsNullOrEmpty(unlockKey))
        {
            Vector3 position = _slotGridGO.transform.localPosition;
            if (FlyerItem.CheckLikeOrRateKey(unlockKey))
            {
                // Like/rate pages show no ticket, so the grid moves to y = -45 in the freed space
                // while x and z are kept.
                _slotGridGO.transform.localPosition = new Vector3(position.x, -45f, position.z);
            }
        }
        else
        {
            // Ticket art by rank: 15 takes index 0, 25 index 1, up to 55 index 4; any other rank
            // keeps the texture already set. _ticketTextures needs five entries for these cases.
            switch (rank)
            {
                case 15:
                    _tokenTexture.mainTexture = _ticketTextures[0];
                    break;
                case 25:
                    _tokenTexture.mainTexture = _ticketTextures[1];
                    break;
                case 35:
                    _tokenTexture.mainTexture = _ticketTextures[2];
                    break;
                case 45:
                    _tokenTexture.mainTexture = _ticketTextures[3];
                    break;
                case 55:
                    _tokenTexture.mainTexture = _ticketTextures[4];
                    break;
            }
        }
        // Registers the grid's slots with TVOSInputShopHandler on every activation, after the grid
        // position above is final.
        TVOSInputShopHandler.AddShopItemsFromGrid(_slotGridGO);
    }

    private string GetDescription()
    {
        // timer type
        if (rank != -1)
        {
            return "Try to unlock a ship by surviving required seconds.";
        }
        // claw machine ships
        else if (unlockKey == "CLAW")
        {
            return "Limited edition ships that can only be obtained through the Claw Machine mini game.";
        }
        else
        {
            return "Extra ships that can only be obtained through the Claw Machine mini game.";
        }
    }

    public void Init(FlyerItemGroup itemGroup, UIFlyerShop flyerShop)
    {
        // A null group is only logged; the page is still marked ready, and the first read of rank
        // will throw.
        if (itemGroup == null)
        {
            Debug.LogWarning("UIFlyerShopPage:Init - itemGroup is null");
        }
        this.itemGroup = itemGroup;
        _flyerShop = flyerShop;
        _isInitialized = true;
        UpdateInfomation();
    }

    // we need the slot prefab instance
    public UIFlyerShopSlot AddSlot(GameObject slotPrefab)
    {
        // NGUITools.AddChild instantiates the prefab under the grid; the returned component is
        // null if the prefab has no UIFlyerShopSlot, though the counter still advances.
        GameObject slotGO = NGUITools.AddChild(_slotGridGO, slotPrefab);
        UIFlyerShopSlot slotItem = slotGO.GetComponent<UIFlyerShopSlot>();
        _count++;
        slotGO.name += _count;
        return slotItem;
    }

    public void UpdateInfomation()
    {
        if (!_isInitialized)
        {
            return;
        }
        // Ranked groups show "<rank> seconds" over "Survive" plus the token count; keyed groups
        // get a title from their key, lifted to y 280, with the progress bar centred on x and the
        // token icon hidden.
        if (rank != -1)
        {
            _titleLable.text = StringHelper.Localize("{0} seconds", rank.ToString());
            _subtitleLable.text = StringHelper.Localize("Survive");
            int tokenAmount = TokenManager.GetTokenAmount(rank);
            // True only for a ranked group that is not fully owned; for a fully owned one the call
            // itself swaps the token icon for the coin bonus, and the count is not written.
            if (CheckHideTokenIcon())
            {
                if (tokenAmount <= 0)
                {
                    // With no tokens the animation is sampled and then stopped, so the icon rests
                    // on its current pose instead of playing.
                    _tokenAnim.Sample();
                    _tokenAnim.Stop();
                }
                else
                {
                    _tokenAnim.Play();
                }
                _numTokensLable.text = string.Format("x{0}", tokenAmount);
            }
        }
        else
        {
            _titleLable.transform.localPosition = Vector3.up * 280f;
            _collectProgressTF.localPosition = new Vector3(0f, _collectProgressTF.localPosition.y, 0f);
            switch (unlockKey)
            {
                case "LIKE":
                    _titleLable.text = StringHelper.Localize("Like Us");
                    break;
                case "RATE":
                    _titleLable.text = StringHelper.Localize("Rate Us");
                    break;
                case "CLAW":
                    _titleLable.text = StringHelper.Localize("Limited Edition");
                    break;
                default:
                    _titleLable.text = StringHelper.Localize(unlockKey);
                    break;
            }
            _subtitleLable.text = string.Empty;
            _tokenGO.SetActive(false);
        }
        // With memberCount 0 and ownedCount 0, ownAll is true, so the division below is skipped.
        bool ownAll = itemGroup.ownedCount >= itemGroup.memberCount;
        _collectProgressBarGO.SetActive(!ownAll);
        _collectCompletedGO.SetActive(ownAll);
        if (!ownAll)
        {
            // The 1f makes this floating-point division, otherwise it would give 0 until the group
            // is complete. Example: 1 of 4 owned gives 0.25, label "25%", and a bar width of
            // RoundToInt(41.25) = 41 out of 165.
            float progress = 1f * itemGroup.ownedCount / itemGroup.memberCount;
            _collectProgressLabel.text = string.Format("{0}%", Mathf.RoundToInt(100f * progress));
            _collectProgressSprite.width = Mathf.RoundToInt(165f * progress);
        }
    }

    public bool CheckHideTokenIcon()
    {
        // Keyed groups return false and change nothing.
        if (rank != -1)
        {
            if (itemGroup.ownedAll)
            {
                _tokenGO.SetActive(false);
                _coinsBonusGO.SetActive(true);
                _numCoinsBonusLabel.text = string.Format("+{0}", TokenManager.GetNumCoinsRewardFullToken(rank));
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    private UIFlyerShopSlot GetSelectedSlot()
    {
        // Returns the first child slot that equals the static selection, or null when the selected
        // slot belongs to another page or no slot is selected. Inactive children are left out by
        // default.
        UIFlyerShopSlot[] slotArray = _slotGridGO.GetComponentsInChildren<UIFlyerShopSlot>();
        if (slotArray != null && slotArray.Length > 0)
        {
            for (int i = 0; i < slotArray.Length; i++)
            {
                if (slotArray[i].isSelected)
                {
                    return slotArray[i];
                }
            }
        }
        return null;
    }
}
