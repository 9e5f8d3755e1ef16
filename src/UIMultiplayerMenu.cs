/*
 * Multiplayer menu panel that routes its buttons to LAN, online and quick games, shops, the main
 * menu and host selection. A static instance lets other code show or hide it. isInfoShowing tracks
 * the help overlay, whose objects and icon color are switched together.
 */
using UnityEngine;

public class UIMultiplayerMenu : MonoBehaviour {

	public static UIMultiplayerMenu instance;
	public SpriteRenderer FlyerSprite;
	public SpriteRenderer WeaponSprite;
	public GameObject FlyerSelect;
	public GameObject WeaponSelect;

	bool isInfoShowing;
    [SerializeField]
    GameObject[] InfoGOList;
    [SerializeField]
    UISprite helpInfoBtnIcon;

	void Start()
	{
		// The instance is set in Start rather than Awake, so Show and Hide called before Start do
		// nothing. The menu then hides itself at once.
		instance = this;
        ToggleMenu(false);
	}

	public static void Show()
	{
		if( instance!=null ) 
		{
            instance.ToggleMenu();
		}
	}

	public static void Hide()
	{
		if( instance!=null ) 
		{
			instance.ToggleMenu(false);
		}
	}

    public void ToggleMenu(bool isShow = true)
    {
        // Each toggle, even a hide, resets the flyer selector position, activates the weapon
        // selector and refreshes both sprites from the current items.
        gameObject.SetActive(isShow);
        FlyerSelect.transform.localPosition = new Vector3(-100f, 281f, 0f);
        WeaponSelect.SetActive(true);

        UpdatePlayer();
    }

	public void UpdatePlayer()
	{
		FlyerSprite.sprite = FlyerManager.currentFlyerItem.sprite;
		WeaponSprite.sprite = WeaponManager.currentWeaponItem.sprite;
	}

	public void OnClickLanGame () {
        GameModeManager.GoToMultiMode();
	}

    public void OnClickOnlineGame()
    {
        // The help overlay is closed before leaving, so isInfoShowing is false when the menu next
        // opens.
        if (isInfoShowing)
        {
            HideHelpInfo();
        }

        ToggleMenu(false);

        UIHostSelection.Show();
    }

    public void OnClickQuickOnlineGame()
    {
        GameModeManager.StartQuickOnlineGame();
    }

	public void OnClickShop () {}

    public void OnClickBack () {
        if (isInfoShowing)
        {
            HideHelpInfo();
        }
        ToggleMenu(false);
		UIMainMenu.Show();
	}

	public void ShowFlyerShop()
	{
        UIShopsController.ToggleFlyerShop();
    }

	public void ShowWeaponShop()
	{
		ToggleMenu(false);
		UIShopsController.ToggleWeaponShop(Show);
	}

	public void ShowHelpInfo()
	{
        isInfoShowing = true;
        // The icon is white while help is shown and black while it is hidden.
        helpInfoBtnIcon.color = Color.white;
        foreach (GameObject go in InfoGOList)
            go.SetActive(true);
	}

	public void HideHelpInfo()
	{
        isInfoShowing = false;
        helpInfoBtnIcon.color = Color.black;
        foreach (GameObject go in InfoGOList)
            go.SetActive(false);
    }

    public void OnClickInfoBtn()
    {
        if (isInfoShowing)
        {
            HideHelpInfo();
        }
        else
        {
            ShowHelpInfo();
        }
    }
}
