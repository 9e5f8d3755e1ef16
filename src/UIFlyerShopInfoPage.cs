/*
 * Shows the details of one flyer item: its name, description and ship or combo icon. When the item
 * has a combo, it also shows the combo panel with one icon per requirement and prerequirement,
 * plus a coin-priced redeem button. UpdateTargetItem clears old content, stores the item and marks
 * it for filling; the fill runs in OnEnable, at once if the page is active or else when it is next
 * shown. Combo icons instantiate the flyer on the UI layer and keep one sample per item name to
 * clone. Redeeming spends coins to unlock the combo; an unlocked or non-redeemable combo shares a
 * screenshot instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFlyerShopInfoPage : MonoBehaviour
{
	[SerializeField] private UILabel itemNameLabel;
	[SerializeField] private UILabel descriptLabel;
	[SerializeField] private UITexture shipIcon;
	[SerializeField] private Transform comboIconHolder;
	[SerializeField] private UISprite _redeemButtonSprite;
	[SerializeField] private UILabel _redeemButtonLabel;
	[SerializeField] private GameObject _redeemBonusGO;
	[SerializeField] private Animation _redeemButtonAnim;
	[SerializeField] private GameObject _redeemButtonGO;
	[SerializeField] private GameObject _playButtonOutComboPanelGO;
	[SerializeField] private GameObject _playButtonInComboPanelGO;
	[SerializeField] private GridHelper _gridHelper;
	[SerializeField] private GameObject _comboPanelGO;
	[SerializeField] private UICombo uiCombo1;

	// Info
	private FlyerItem targetItem;
	/// <summary>
	/// Taken from the target combo's requirement during the fill; while null, no requirement icons
	/// are filled.
	/// </summary>
	private ComboReqirement comboReqire;

	/// <summary>
	/// Every icon object this page made, samples and clones alike, so Reset can destroy them all.
	/// </summary>
	private List<GameObject> comboIcons = new List<GameObject>();
	/// <summary>
	/// The first instance made for each item name; later requests for that name clone it.
	/// </summary>
	private Dictionary<string, GameObject> sampleComboIconGOs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Set when SetRedeemButton asks for the animation while the page is inactive; OnEnable plays
	/// it once and clears the flag.
	/// </summary>
	private bool playAnimationOnEnable = false;
	/// <summary>
	/// The target item may arrive while this page is inactive. Filling is deferred to OnEnable so
	/// the labels and icons are built when the page is shown; an active page fills at once.
	/// </summary>
	private bool needToFillInformation = false; // Prevent hase not been enabled
	private const string FILENAME_SCREENSHOT = "NoHumanityCombo.png";
	private const string SHARE_CONTENT = "Just unlocked a new {0} combo!";


	#region EventActions

	public UnityEngine.Events.UnityAction onCancelBtnClick;
	public UnityEngine.Events.UnityAction<UICombo> onUnlockComboBtnClick;

	#endregion


	private bool hasInit = false;

	/// <summary>
	/// Shows or hides the combo panel, applies any deferred fill, then brings the buttons and
	/// animation state in line with the current target.
	/// </summary>
	private void OnEnable()
	{
		// The combo panel is shown first, so the fill finds its requirement icons.
		ToggleComboPanelAndSwitchPlayBtn();

		// Require to update redeem button's information
		if (needToFillInformation == true)
		{
			FillInformation();
			needToFillInformation = false;
		}

		// Runs after any fill, so the buttons match the current target even when no fill was
		// pending.
		SetRedeemButton();

		if (playAnimationOnEnable == true)
		{
			_redeemButtonAnim.Play();
			playAnimationOnEnable = false;
		}
		else
		{
			_redeemButtonAnim.Sample();
			_redeemButtonAnim.Stop();
		}

		if (_gridHelper != null)
		{
			_gridHelper.Relocate();
		}
	}


	/// <summary>
	/// Runs once; a missing combo object is only logged.
	/// </summary>
	private void Init()
	{
		if (hasInit == true)
		{
			return;
		}

		if (uiCombo1 == null)
		{
			Debug.LogError(this.GetType() + ":Awake() - Please assign combo 1 object.");
		}

		hasInit = true;
	}


	public void UpdateTargetItem(FlyerItem item)
	{
		if (hasInit == false)
		{
			Init();
		}

		// Reset info page
		if (item == null)
		{
			if (itemNameLabel != null)
			{
				itemNameLabel.text = "SHOP".Localize();
			}

			if (descriptLabel != null)
			{
				descriptLabel.text = "Collect survival ticket to redeem this ship, or check out if it's in Claw Machine to obtain it.".Localize();
			}

			return;
		}

		// The same item again rebuilds nothing.
		if (item == targetItem)
		{
			return;
		}

		Reset(); // Clear all information.
		targetItem = item;

		needToFillInformation = true;
		// An active page runs the fill now by calling OnEnable directly; an inactive page waits
		// for its real OnEnable.
		if (isActiveAndEnabled == true)
		{
			OnEnable();
		}
	}


	#region Combo panel

	private void FillInformation()
	{
		if (targetItem == null)
		{
			return;
		}

		if (itemNameLabel != null)
		{
			itemNameLabel.text = targetItem.localizedName;
		}

		if (descriptLabel != null)
		{
			descriptLabel.text = targetItem.description.Localize();
		}

		SetIconUnderTitle();

		// Use the integrated data in combo.
		if (targetItem.combo != null)
		{
			comboReqire = targetItem.combo.requirement;
		}

		if (comboReqire != null)
		{

			// Make the panel active
			if (uiCombo1 != null)
			{
				uiCombo1.Toggle(true);
			}
			else
			{
				return;
			}

			GameObject comboIconGO = GetComboIconGO(targetItem);
			uiCombo1.SetComboIcon(comboIconGO);

			// Icons fill uiCombo1 slots in order: each required item, then one per prerequirement.
			// Ids that are not found are skipped without leaving gaps; for example, 2 required
			// plus 1 prerequirement use slots 0, 1 and 2.
			int requirementCount = comboReqire.reqiredIDs.Count;
			int prereqirementCount = comboReqire.preReqirements == null ? 0 : comboReqire.preReqirements.Count;
			int iconIndex = 0;


			// Combo requirements.
			for (int i = 0; i < requirementCount; i++)
			{
				FlyerItem requiredItem = FlyerDatabase.GetItem(comboReqire.reqiredIDs[i]);

				if (requiredItem == null)
				{
					Debug.Log(this.GetType() + ":feedInfo - can't get item by id: " + comboReqire.reqiredIDs[i]);
					continue;
				}

				uiCombo1.UpdateIcons(iconIndex, requiredItem.isOwned, requiredItem.sprite.texture);
				iconIndex++;
			}

			// Combo prerequirements.
			for (int i = 0; i < prereqirementCount; i++)
			{
				// Only the first id of each prerequirement is looked up, and only to test that it
				// exists. The icon and its state come from the combo it belongs to.
				FlyerItem requiredItem = FlyerDatabase.GetItem(comboReqire.preReqirements[i].reqiredIDs[0]);

				if (requiredItem == null)
				{
					Debug.Log(this.GetType() + ":feedInfo - can't get item by id: " + comboReqire.preReqirements[i].reqiredIDs[0]);
					continue;
				}

				ShipComboData belongToCombo = comboReqire.preReqirements[i].belongToCombo;
				GameObject belongComboIconGO = GetComboIconGO(belongToCombo.flyerItem);

				uiCombo1.UpdateIcons(iconIndex, belongToCombo.isUnlocked, belongComboIconGO);
				iconIndex++;
			}
		}
		SetRedeemButton();
	}


	private void Reset()
	{
		// Clear comboIcon
		for (int i = 0; i < comboIcons.Count; i++)
		{
			// Entries can be null, because GetComboIconGO records its result even when
			// instantiation returns null.
			if (comboIcons[i] != null)
			{
				GameObject.Destroy(comboIcons[i]);
			}
		}

		comboIcons.Clear();
		sampleComboIconGOs.Clear();

		if (uiCombo1 != null)
		{
			uiCombo1.Toggle(false);
		}

		uiCombo1.HideAlIcons();

		targetItem = null;
		comboReqire = null;
	}

	#endregion


	private void SetIconUnderTitle()
	{
		if (targetItem == null)
		{
			return;
		}

		// An unlocked combo puts a combo model under the holder and clears the ship texture.
		// Otherwise the ship's sprite texture is shown at pixel-perfect size.
		if (targetItem.combo != null && targetItem.combo.isUnlocked == true)
		{
			GameObject comboIconGO = GetComboIconGO(targetItem);

			if (comboIconGO != null && comboIconHolder != null)
			{
				// Resetting the local rotation, scale and position places the model at the
				// holder's origin.
				comboIconGO.transform.parent = comboIconHolder;
				comboIconGO.transform.localRotation = Quaternion.identity;
				comboIconGO.transform.localScale = Vector3.one;
				comboIconGO.transform.localPosition = Vector3.zero;
				shipIcon.mainTexture = null;
			}
		}
		else
		{
			if (shipIcon != null)
			{
				shipIcon.mainTexture = targetItem.sprite.texture;
				shipIcon.MakePixelPerfect();
			}
		}
	}


	private GameObject GetComboIconGO(FlyerItem item)
	{
		if (item == null)
		{
			return null;
		}

		GameObject comboGO = null;

		// The first request for a name caches the new flyer as the sample and returns that same
		// object. Later requests return a fresh clone of the sample.
		if (sampleComboIconGOs.ContainsKey(item.name) == false)
		{
			comboGO = FlyerManager.InstantiateFlyer(item);
			if (comboGO != null)
			{
				ChangeToUILayerRecursively(comboGO);
				sampleComboIconGOs.Add(item.name, comboGO);
			}
		}
		else
		{
			comboGO = GameObject.Instantiate(sampleComboIconGOs[item.name]);
		}

		if (comboIcons.Contains(comboGO) == false)
		{
			comboIcons.Add(comboGO);
		}

		if (comboGO != null)
		{
			// Every ComboPart, inactive ones included, has its child named Root switched on when
			// it has one.
			ComboPart[] comboParts = comboGO.GetComponentsInChildren<ComboPart>(true);

			if (comboParts != null)
			{
				for (int i = 0; i < comboParts.Length; i++)
				{
					Transform rootTF = comboParts[i].transform.Find("Root");

					if (rootTF != null)
					{
						rootTF.gameObject.SetActive(true);
					}
				}
			}
		}

		return comboGO;
	}


	private void ChangeToUILayerRecursively(GameObject go)
	{
		if (go == null)
		{
			return;
		}

		Transform[] transforms = go.GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < transforms.Length; i++)
		{
			// Every descendant, inactive ones included, moves to the layer named UI.
			transforms[i].gameObject.layer = LayerMask.NameToLayer("UI");
		}
	}


	public void SetRedeemButton()
	{
		if (targetItem == null)
		{
			return;
		}

		// Without a combo, only play is shown. With one: unlocked shows play; requirements met
		// with enough coins shows an enabled redeem button; otherwise the same button is shown
		// disabled.
		bool hasCombo = targetItem.combo != null;
		int comboCost = 0;
		bool unlocked = false;
		bool reqiredConplete = false;
		bool isEnoughMoney = false;

		if (!hasCombo)
		{
			ToggleButtonObject(_redeemButtonGO, false);
			ToggleButtonObject(_playButtonOutComboPanelGO, true);
			return;
		}

		comboCost = targetItem.combo.cost;
		unlocked = targetItem.combo.isUnlocked;
		reqiredConplete = targetItem.combo.isRedeemable;
		isEnoughMoney = MoneyManager.CheckCoins(comboCost);

		if (unlocked)
		{
			ToggleButtonObject(_playButtonOutComboPanelGO, true);
			ToggleButtonObject(_redeemButtonGO, false);
		}
		else if (reqiredConplete && isEnoughMoney)
		{
			// The cost plus the localized currency suffix; for example, a cost of 500 gives 500
			// followed by the localized G.
			_redeemButtonLabel.text = comboCost.ToString() + "G".Localize();
			ToggleButtonObject(_playButtonOutComboPanelGO, false);
			ToggleButtonObject(_redeemButtonGO, true);

			ToggleButtonWorkable(_redeemButtonGO, true);
		}
		else
		{
			_redeemButtonLabel.text = comboCost.ToString() + "G".Localize();
			ToggleButtonObject(_playButtonOutComboPanelGO, false);
			ToggleButtonObject(_redeemButtonGO, true);

			ToggleButtonWorkable(_redeemButtonGO, false);
		}

		// The animation is wanted only for a locked combo whose requirements are met. An inactive
		// page defers it through playAnimationOnEnable.
		if (!unlocked && reqiredConplete)
		{
			if (isActiveAndEnabled == true)
			{
				_redeemButtonAnim.Play();
			}
			else
			{
				playAnimationOnEnable = true;
			}
		}
		else
		{
			if (isActiveAndEnabled == true)
			{
				_redeemButtonAnim.Sample();
				_redeemButtonAnim.Stop();
			}
			else
			{
				playAnimationOnEnable = false;
			}
		}
	}


	public void OnRedeemButtonClick()
	{
		if (targetItem == null)
		{
			return;
		}

		bool hasCombo = targetItem.combo != null;

		if (!hasCombo)
		{
			return;
		}

		if (targetItem.combo.isUnlocked == false && targetItem.combo.isRedeemable == true)
		{
			int comboCost = targetItem.combo.cost;

			// Coins are checked again because the balance may have changed since the button was
			// set.
			if (MoneyManager.CheckCoins(comboCost))
			{
				MoneyManager.SpendCoins(comboCost);
				targetItem.combo.Unlock();

				SetIconUnderTitle();
				SetRedeemButton();

				// Plays the Animation on this page's own object.
				GetComponent<Animation>().Play();

				RewardManager.CheckFirstComboReward();

				// Runs the fill again so the labels, icons and buttons reflect the unlock.
				FillInformation();
			}
		}
		else
		{
			// Share.
			ShareManager.TakeFullScreenshot(FILENAME_SCREENSHOT, ShareComboScreen);
		}
	}


	private void ShareComboScreen()
	{
		// Share.
		ShareManager.Share(FILENAME_SCREENSHOT,
				SHARE_CONTENT.Localize(targetItem.localizedName));

		// Track Event
		GameAnalytics.ShowShareShopEvent(targetItem.name);
	}


	private void ToggleComboPanelAndSwitchPlayBtn()
	{
		if (_comboPanelGO == null)
		{
			return;
		}

		// The panel shows only for a target with a combo. The in-panel play button is active
		// exactly when the panel is hidden.
		bool shouldShow = false;

		if (targetItem != null && targetItem.hasCombo == true)
		{
			shouldShow = true;
		}

		if (_comboPanelGO != null && _comboPanelGO.activeSelf != shouldShow)
		{
			_comboPanelGO.SetActive(shouldShow);
		}

		if (_playButtonOutComboPanelGO != null)
		{
			_playButtonInComboPanelGO.SetActive(!shouldShow);
		}
	}


	private void ToggleButtonWorkable(GameObject go, bool isWorkable)
	{
		if (go == null)
		{
			return;
		}

		var btn = go.GetComponentInChildren<UIButton>();
		// isEnabled is written only when its value changes.
		if (btn != null && btn.isEnabled != isWorkable)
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


	public void OnCancelBtnClick()
	{
		// Forwards to the assigned listener; when none is assigned, nothing happens.
		if (onCancelBtnClick != null)
		{
			onCancelBtnClick();
		}
	}
}
