/*
 * Main menu panel reached through a static singleton. Show and Hide toggle it together with the
 * top bar, and Show also sets the MainMenu state. Most button handlers hide the menu and pass Show
 * as the callback for coming back. The start and multiplayer buttons ignore clicks for the first 2
 * seconds after Start.
 */
using UnityEngine;

public class UIMainMenu : MonoBehaviour
{
	public static UIMainMenu _instance;
	
	private float startTime;

	void Awake()
	{
		_instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		startTime = Time.unscaledTime;
	}
	
	void Update()
	{
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			// Escape offers to quit only while the state is MainMenu.
			if( StateManager.curState == State.MainMenu )
			{
				UIConfirm.ShowAsk( StringHelper.Localize( "Quit game?" ), Application.Quit );
			}
		}
	}

	public static void Show()
	{
		Toggle();
		
		UITop.Toggle( true, false );
		
		StateManager.Set( State.MainMenu );
	}
	
	public static void Hide()
	{
		UITop.Toggle( false, false );
		
		Toggle( false );
	}
	
	static void Toggle( bool isShown = true )
	{
		// The shop's "new" marker appears only when the menu is shown and there is an unequipped
		// new ship or an owned token.
		UIMainMenuButtons.ToggleShopNew( isShown && ( FlyerManager.hasUneqippedNewShip || TokenManager.hasOwnedTokens ) );
		
		_instance.gameObject.SetActive( isShown );
	}
	
	public static void DoStartGameClick()
	{
		// Does nothing when no menu exists; AutoStartGame reaches the start button through this.
		if( _instance != null )
		{
			_instance.OnStartGameClick();
		}
	}
	
	#region NGUI Events Listener
	public void OnStartGameClick()
	{
		// Clicks within 2 s of Start are ignored; for example, with Start at 10.0, a click at 11.5
		// does nothing.
		if( Time.unscaledTime < startTime + 2.0f )
			return;
		
		Hide();
		
		UIGamePlay.Toggle( true );

		QuickOnlineGameManager.instance.StartQuickGame();
	}
	
	public void OnMultiplayerClick()
	{
		if( Time.unscaledTime < startTime + 2.0f )
			return;
		
		UIMultiplayerMenu.Show();
		
		Hide();
	}
	
	public void OnSettingsClick()
	{
		Hide();
		
		UISettings.Show( Show );
	}
	
	public void OnFlyerShopClick()
	{
		Hide();
		UIShopsController.ToggleFlyerShop( Show );
	}
	
	public void OnWeaponShopClick()
	{
		Hide();
		UIMainMenuButtons.ToggleWeaponShopNew( false );
		UIShopsController.ToggleWeaponShop( Show );
		UIWeaponShop.ShowSelectedSoulWeapon();
	}
	
	public void OnExpansionShopClick()
	{
		// The expansion screen opens only once enough ships are owned; otherwise a dialog states
		// the required count.
		if( FlyerManager.numOwned >= Constants.OWNED_SHIPS_SHOW_MENU_EXPANSION )
		{
			Hide();
			UIExpansions.Show( Show );
		}
		else
		{
			UIConfirm.Show( StringHelper.Localize( "We need a bigger crew to explore another "
				+ "Universe, obtain total {0} spaceships for that!",
				Constants.OWNED_SHIPS_SHOW_MENU_EXPANSION ) );
		}
	}
	
	public void OnClawMachineClick()
	{
		Hide();
		
		UIClawMachine.Show( Show );
	}

	public void OnLeaderboardsClick()
	{
		Hide();
		UILeaderboards.Show( Show );
	}
	#endregion
}
