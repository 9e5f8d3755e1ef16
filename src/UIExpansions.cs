/*
 * Drives the expansion-world picker panel, where a static index selects the world shown and the
 * previous and next buttons move it with wraparound. UpdateUI shows either the locked page with
 * the coin price or the enter button, and switches the active world as soon as an owned world is
 * browsed to. Unlocking goes through coins or an in-app purchase, and both paths call
 * ExpansionManager.DoUnlock and GameAnalytics. The static methods work through instance, which
 * Awake sets, so that Awake must run before any of them.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using I2.Loc;

public class UIExpansions : MonoBehaviour
{
	#region Constants
	private const string PREFIX_PRODUCT_ID_EXPANSION = "com.calririo.lastofhumanity.expansion";
	#endregion

	#region Static Public Variables
	public static UIExpansions instance = null;
	/// <summary>
	/// Assumes uiWorldInfos is ordered by World value, since the same index is used here and cast
	/// to World in curWorld.
	/// </summary>
	public static UIWorldInfo curUIWorldInfo { get { return instance.uiWorldInfos[_curWorldIndex]; } }
	public static World curWorld { get { return (World)_curWorldIndex; } }
	#endregion
	
	#region Static Private Variables
	private static int _curWorldIndex = 0;
	#endregion
	
	#region UI Variables
	public GameObject lockedPageGO;
	public GameObject goBtnGO;
	public Localize worldTagLocalize;
	public UILabel coinsPriceLabel;
	public UILabel iapPriceLabel;

	[SerializeField] private GameObject _infoButtonGO;
	[SerializeField] private GameObject _infoPanelGO;
	public UIWorldInfo[] uiWorldInfos;
	public GameObject[] difficultyStarGOs;
	#endregion

	#region Other Private Variables
	private static UnityAction _onHideAction;
	[SerializeField] private bool _debugMode = false;
	private bool _isProcessingIAP = false;
	#endregion
	
	#region MonoBehaviour
	/// <summary>
	/// Registers the singleton, hides the panel and starts on the world that is already active.
	/// </summary>
	private void Awake()
	{
		instance = this;
		transform.localPosition = Vector3.zero;
		base.gameObject.SetActive(false);

		_curWorldIndex = ExpansionManager.curActiveWorldIndex;
		ToggleInfo(false);
	}
	
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
			Hide();
	}
	#endregion
	
	#region Static Public Methods
	public static void Show()
	{ Toggle(); }
	
	/// <summary>
	/// The callback stays stored after Hide, so later calls to Show() without an argument reuse it.
	/// </summary>
	public static void Show(UnityAction onHide)
	{
		if (instance._debugMode)
			Debug.Log(string.Format("{0}:{1}()", "UIExpansions", "Show"));

		_onHideAction = onHide;
		Toggle();
	}
	
	public static void Hide()
	{
		Toggle(false);
		if(_onHideAction != null)
			_onHideAction();
	}
	
	/// <summary>
	/// Showing refreshes the page, shows the top bar and sets the game state; hiding only
	/// deactivates the panel.
	/// </summary>
	public static void Toggle(bool isShown = true)
	{
		if (instance._debugMode)
			Debug.Log(string.Format("{0}:{1}({2})", "UIExpansions", "Toggle", isShown));

		instance.gameObject.SetActive(isShown);
		if(isShown == true)
		{
			UpdateUI();
			UITop.Toggle (true, true);
			StateManager.Set(State.Expansion);
		}
	}
	#endregion
	
	#region OnClick Functions
	public void EnterWorld()
	{
		ChangeWorldToCurrent();
		OnHideClick();
	}
	
	private void ChangeWorldToCurrent()
	{
		ExpansionManager.ChangeWorld(curWorld, true);
	}
	
	public void OnShowInfoClick()
	{ ToggleInfo(true); }
	
	public void OnHideInfoClick()
	{ ToggleInfo(false); }
	
	/// <summary>
	/// Coins are spent before the world is unlocked. When the player is short, the panel and top
	/// bar are hidden and a message box offers the coin shop or Show, which reopens this panel.
	/// </summary>
	public void OnCoinUnlockClick()
	{
		int coinCost = WorldInfo.GetCoinCost(curWorld);
		if(MoneyManager.CheckCoins(coinCost))
		{
			MoneyManager.SpendCoins(coinCost);
			GameAnalytics.UnlockExpansionCoinsEvent(curWorld.ToString(), coinCost);
			ExpansionManager.DoUnlock(curWorld);
		}
		else
		{
			UITop.Toggle(false, false);
			instance.gameObject.SetActive(false);
			UIMessageBox.ShowDecisionMessageBox(
				StringHelper.Localize("You need {0} coins to unlock this world", coinCost),
				StringHelper.Localize("Coin Shop"), UITop.ShowCoinShop, StringHelper.Localize("OK"), Show);
		}
	}

	/// <summary>
	/// Hides the current page before moving. Going back from index 0 wraps to the last world, so
	/// with 4 worlds 0 becomes 3.
	/// </summary>
	public void OnPrevWorldClick()
	{
		if (_isProcessingIAP) { return; }
		uiWorldInfos[(int)curWorld].Toggle(false);
		_curWorldIndex--;
		if(_curWorldIndex == -1)	
			_curWorldIndex = uiWorldInfos.Length - 1;
		UpdateUI();
	}
	
	public void OnNextWorldClick()
	{
		if (_isProcessingIAP) { return; }
		uiWorldInfos[_curWorldIndex].Toggle(false);
		_curWorldIndex++;
		// Moving forward from the last index wraps to 0.
		if(_curWorldIndex == uiWorldInfos.Length)	
			_curWorldIndex = 0;
		UpdateUI();
	}

	public void OnHideClick()
	{
		if (_isProcessingIAP) { return; }
		Hide();
	}
	
	private void ToggleInfo(bool isShown = true)
	{
		_infoPanelGO.SetActive(isShown);
		_infoButtonGO.SetActive(!isShown);
	}
	#endregion
	
	#region IAP
	public void OnIAPUnlockClick()
	{
		if (_isProcessingIAP) { return; }
		// The flag blocks a second purchase, world navigation and closing by button until one of
		// the two callbacks clears it.
		_isProcessingIAP = true;

		// The product id is the prefix plus the lower-cased world name, so World.BigBang appends
		// "bigbang".
		BillingManager.Purchase(
			PREFIX_PRODUCT_ID_EXPANSION + curWorld.ToString().ToLower(),
			OnIAPUnlockSucceed, OnIAPUnlockFailed);
	}
	
	private void OnIAPUnlockSucceed()
	{
		_isProcessingIAP = false;

		ExpansionManager.DoUnlock(curWorld);
		AdsManager.RemoveAds();
		
		GameAnalytics.IAPExpansion(UIExpansions.curWorld.ToString(), WorldInfo.GetCoinCost(curWorld));
	}
	
	private void OnIAPUnlockFailed()
	{
		_isProcessingIAP = false;
	}
	#endregion
	
	#region UI
	public static void UpdateUI()
	{
		WorldInfo curWorldInfo = ExpansionManager.GetWorldInfo(curWorld);
		
		ToggleLockedUI(!curWorldInfo.isOwned);
		// Browsing to an owned world switches the active world here already, not only through
		// EnterWorld.
		if (curWorldInfo.isOwned && curWorldInfo.world != ExpansionManager.curActiveWorld)
			ExpansionManager.ChangeWorld(curWorldInfo.world, true);
	
		curUIWorldInfo.Toggle(true);
		instance.worldTagLocalize.SetTerm(StringHelper.CamelCase2Space(curUIWorldInfo.world.ToString()));
		
		// Lights the first difficultyRating stars: with a rating of 3 and five stars, indices 0 to
		// 2 turn on.
		for (int i = 0; i < instance.difficultyStarGOs.Length; i++)
			instance.difficultyStarGOs[i].SetActive(i < curWorldInfo.difficultyRating);
	}
	
	private static void ToggleLockedUI(bool isShown)
	{
		instance.lockedPageGO.SetActive(isShown);
		instance.goBtnGO.SetActive(!isShown);
		if(isShown == true)
		{
			instance.coinsPriceLabel.text = WorldInfo.GetCoinCost(curWorld) + "G";
		}
	}
	#endregion
}
