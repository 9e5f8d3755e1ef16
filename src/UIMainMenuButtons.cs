/*
 * Holds the main menu buttons and their "new" markers, which are all hidden in Awake and turned on
 * through the static toggles. Each time the menu is enabled, the expansion shop button dims unless
 * enough ships are owned. The grid is then told to lay its buttons out again.
 */
using UnityEngine;

[RequireComponent (typeof (UIGrid))]
public class UIMainMenuButtons : MonoBehaviour {

	[SerializeField] private GameObject _weaponShopGO;
	[SerializeField] private GameObject _settingsNewGO;
	[SerializeField] private GameObject _expansionShopNewGO;
	[SerializeField] private GameObject _shipShopNewGO;
	[SerializeField] private GameObject _clawMachineGO;
	[SerializeField] private GameObject _weaponShopNewGO;

	[SerializeField] private Transform	_expansionShopTF;

	private static UIMainMenuButtons _instance;

	void Awake() {
		_instance = this;
		ToggleSettingsNew(false);
		ToggleExpansionShopNew(false);
		ToggleShopNew(false);
		ToggleClawMachineNew(false);
		ToggleWeaponShopNew(false);
	}

	void		OnEnable() {
		// At or above Constants.OWNED_SHIPS_SHOW_MENU_EXPANSION owned ships the widgets get alpha
		// 1; below it they get 0.5.
		bool	openShop = FlyerManager.numOwned >= Constants.OWNED_SHIPS_SHOW_MENU_EXPANSION;
		UIWidget[]	widgets = _expansionShopTF.GetComponentsInChildren<UIWidget>();

		foreach (UIWidget widget in widgets) {
			widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, openShop ? 1.0f : 0.5f);		
		}

		// Only the leading digit changes, 2 when open and 7 when not, which moves the button if
		// the grid orders its children by name.
		_expansionShopTF.name = string.Empty + (openShop ? 2 : 7) + "ExpansionShopButton";
		_instance.GetComponent<UIGrid>().repositionNow = true;
	}
	
	public static void ToggleWeaponShop(bool isShown = true) {
		_instance._weaponShopGO.SetActive(isShown);
		// Lays the grid out again so the other buttons shift when the shop button is shown or
		// hidden.
		_instance.GetComponent<UIGrid>().repositionNow = true;
	}

	public static void ToggleSettingsNew(bool isShown = true) {
		_instance._settingsNewGO.SetActive(isShown);
	}

	public static void ToggleExpansionShopNew(bool isShown = true) {
		_instance._expansionShopNewGO.SetActive(isShown);
	}

	public static void ToggleShopNew(bool isShown = true) {
		_instance._shipShopNewGO.SetActive(isShown);
	}

	public static void ToggleClawMachineNew(bool isShown = true) {
		_instance._clawMachineGO.SetActive(isShown);
	}

	public static void ToggleWeaponShopNew(bool isShown = true) {
		_instance._weaponShopNewGO.SetActive(isShown);
	}

	/// <summary>
	/// Debug hooks that reset the free coins event's timer and its count.
	/// </summary>
	public void OnDebugClick() {
		EventManager.instance.ResetFreeCoinsEventTime();
	}
	public void OnDebugClick2() {
		EventManager.instance.ResetFreeCoinsEventCount();
	}
}
