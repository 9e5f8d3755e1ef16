/*
 * Top-bar singleton that shows the coin count, animates the event button in or out, and routes
 * coin-shop clicks by the current state. Each route hides the current screen and opens the coin
 * shop with a callback that brings that screen back. Static methods assume Awake has already set
 * instance.
 */
using UnityEngine;

using System.Collections;

public class UITop : MonoBehaviour 
{
	public static UITop instance;

	[SerializeField] Animation _topLeftAnimation;
	[SerializeField] UILabel _coinsValueLabel;
	[SerializeField] UIActiveEventButton _activeEventButton;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		UpdateCoins();
	}

	public static void UpdateCoins()
	{
		instance._coinsValueLabel.text = MoneyManager.coins.ToString();
	}

	public static void ToggleEventButton(bool forceHideEventButton = false)
	{
		bool toggle = 	!forceHideEventButton &&
						EventManager.currentEvent != EventManager.EventType.None && 
						instance._activeEventButton.activeEventButton != null;

		bool currentlyNoEvent = EventManager.currentEvent == EventManager.EventType.None;
		bool isTurnedOn = instance._activeEventButton.gameObject.activeSelf;

		// Nothing to do when the button should stay hidden and already is.
		if (!toggle && !isTurnedOn)
			return;

		string ANIM_CLIP_NAME = "EventButtonIntro";

		AnimationState curAnimState = instance._topLeftAnimation[ANIM_CLIP_NAME];

		// Positive speed plays the intro and shows the button; negative speed plays it backward to
		// hide it.
		curAnimState.speed = toggle ? 1 : -1;

		// With no current event, toggle is always false, so the clip starts at 0 playing backward
		// and lands at once in its hidden pose instead of animating out.
		if (currentlyNoEvent)
			curAnimState.time = toggle ? curAnimState.length : 0;
		else
			curAnimState.time = toggle ? 0 : curAnimState.length;

		instance._topLeftAnimation.Play( ANIM_CLIP_NAME );

		instance._activeEventButton.Toggle( toggle );
	}

	public static void Toggle(bool isShown = true, bool hideEventButton = false)
	{
		instance.gameObject.SetActive( isShown );
		
		if (isShown)
			ToggleEventButton( hideEventButton );
	}

	//ON CLICK
	public static void ShowCoinShop()
	{
		instance.OnCoinShopClick();
	}

	public void OnCoinShopClick()
	{
		switch (StateManager.curState)
		{
			case State.MainMenu:

				UIMainMenu.Hide();
				UICoinShop.DoShow( UIMainMenu.Show );

				break;

			case State.ClawMachine:

				UIClawMachine.DoHide(false);
				UICoinShop.DoShow( UIClawMachine.Show );
				//Next state again after closing coin shop

				break;

			case State.Expansion:

				UIExpansions.Toggle(false);
				UICoinShop.DoShow( UIExpansions.Show );

				break;

			case State.Shop:

				// The coin shop is already open, so there is nothing to switch.
				if (UIShopsController.curentShopType == ShopType.CoinShop)
					return;
				
				// The shop type is saved before hiding, so the callback reopens that same shop.
				ShopType curShop = UIShopsController.curentShopType;
				UIShopsController.instance.HideCurrentShopNoCallback();

				switch (curShop)
				{
					case ShopType.WeaponShop:
						UICoinShop.DoShow( WaitAndShowWeaponShop );
						break;

					case ShopType.FlyerShop:
						UIShopsController.instance.HideInformationPage();
						UICoinShop.DoShow( WaitAndShowFlyerShop );
						break;
				}
				
				break;

			default:
				break;
		}
	}

	void WaitAndShowWeaponShop()
	{
		StartCoroutine( WaitAndShowShopCoroutine( ShopType.WeaponShop ) );
	}

	void WaitAndShowFlyerShop()
	{
		StartCoroutine( WaitAndShowShopCoroutine( ShopType.FlyerShop ) ); 
	}

	IEnumerator WaitAndShowShopCoroutine(ShopType shopType)
	{
		// Reopening waits one frame, and the reopened shop gets UIMainMenu.Show as its close
		// callback.
		yield return null;

		UIShopsController.instance.ShowShopByType( shopType, UIMainMenu.Show );
	}

}
