/*
 * Holds compile-time text and numbers shared across the game: message and shop-title strings,
 * unlock keys, key names, and coin, timing and threshold values. Because they are const, each
 * value is copied into the code that uses it when that code is compiled, so a changed value only
 * takes effect where the referencing code is rebuilt. None of the members holds state, and the
 * class has no methods.
 */
using UnityEngine;

public class Constants
{
	public const string TUTORIAL_PANEL_DEFAULT_PARENT = "UI Root";
	
	// Message
	public const string MSG_DEFAULT_DESC_RANK_SHIPS = "Try to unlock a ship by surviving required seconds.";
	public const string MSG_DEFAULT_DESC_LIMITED_EDITION_SHIPS = "Limited edition ships that can only be obtained through the Claw Machine mini game.";
	public const string MSG_DEFAULT_DESC_EXTRA_SHIPS = "Extra ships that can only be obtained through the Claw Machine mini game.";
	public const string MSG_DEFAULT_DESC_SELECT_SHIP = "Click to select a ship.";
	
	public const string MSG_HINT_GET_LIKE_SHIP = "Click on me. Like us on facebook to unlock double size ship.";
	public const string MSG_HINT_GET_RATE_SHIP = "Click on me. Rate us to unlock double size star ship. Get wild life in 2x bullet speed.";
	public const string MSG_HINT_GET_RANK_SHIPS = "Collect survival ticket to redeem this ship, or check out if it's in Claw Machine to obtain it.";
	public const string MSG_HINT_GET_UNLOCK_KEY_SHIPS = "Play the Claw Machine minigame to get a chance in getting this ship.";
	
	//	Shop type title
	public const string TITLE_SHOP_DEFAULT = "SHOP";
	public const string TITLE_SHOP_MYSTERY_BOX = "Locked";
	public const string TITLE_SHOP_PAGE_UNLOCK_BY_TOKEN = "Survive";
	public const string TITLE_SHOP_PAGE_UNLOCK_BY_LIKE_US = "Like Us";
	public const string TITLE_SHOP_PAGE_UNLOCK_BY_RATE_US = "Rate Us";
	public const string TITLE_SHOP_PAGE_UNLOCK_BY_CLAW_MACHINE = "Limited Edition";
	
	public const string FLYER_UNLOCK_KEY_LIKE = "LIKE";
	public const string FLYER_UNLOCK_KEY_RATE = "RATE";
	public const string FLYER_UNLOCK_KEY_CLAW = "CLAW";
	
	public const string LANGUAGE_SYS = "System Language";
	
	/// <summary>
	/// These strings are named as stored-preference keys; if they are used that way, changing the
	/// text stops earlier saved values from being found.
	/// </summary>
	public const string PREF_TUTORIAL_CONTROL_STARTED = "RanTutorialKey";
	public const string PREF_TUTORIAL_CONTROL_COMPLETED = "TutorialDoneKey";
	public const string PREF_COMBO_UNLOCK_COMPLETED = "GotFirstComboUnlockKey";
	public const string PREF_NUM_COMBOS_UNLOCKED = "ComboUnlockCountKey";
	
	/// <summary>
	/// The coin values are plain counts with no shared unit, for example a 150-coin first combo
	/// reward against a 300-coin newbie pack.
	/// </summary>
	public const int FIRST_COMBO_UNLOCK_REWARD_COINS = 150;
	public const int COINS_BONUS_TIER_5 = 200;
	public const int NEWBIE_PACK_COINS = 300;
	public const int COINS_COST_EXPANSION_TIER_1 = 500;
	public const int COINS_COST_EXPANSION_TIER_2 = 1000;
	
	/// <summary>
	/// The tier rewards grow unevenly, 1, 2, 3, 5 and then 10, so they cannot be worked out from
	/// the tier number.
	/// </summary>
	public const int COINS_REWARD_FULL_TOKEN_TIER_1 = 1;
	public const int COINS_REWARD_FULL_TOKEN_TIER_2 = 2;
	public const int COINS_REWARD_FULL_TOKEN_TIER_3 = 3;
	public const int COINS_REWARD_FULL_TOKEN_TIER_4 = 5;
	public const int COINS_REWARD_FULL_TOKEN_TIER_5 = 10;
	
	/// <summary>
	/// This is a float, unlike the neighbouring int coin counts, so any division using it keeps its
	/// fractional part.
	/// </summary>
	public const float OFFLINE_SECONDS_PER_COIN = 360;
	
	public const int MAX_COIN_COUNT = 30;
	public const int STARTING_COINS = 50;
	public const int CHEST_COST = 100;
	
	public const int VIDEO_REWARD_COINS = 20;
	public const int MAX_VIDEO_REWARD = 25;
	public const int REWARD_VIDEO_TOTAL_GAMES_TO_SHOW = 7;
	public const int REWARD_VIDEO_TOTAL_GAMES_TO_HIDE = 3;
	/// <summary>
	/// These two are floats as well, 10 and 3600, so they can be compared with fractional timers
	/// without a cast.
	/// </summary>
	public const float TIME_VIDEOREWARD_AVAILABILITY = 10f;
	public const float TIME_OFFLINE_VIDEOREWARD_AVAILABILITY = 3600f;
	
	public const float ENIGMA_DURATION = 50f;
	/// <summary>
	/// The product is worked out at compile time: 20 * 6 * 10 = 1200.
	/// </summary>
	public const float ENIGMA_APPEAR = 20f * 6f * 10f;
	
	public const float SENSITIVITY_MODIFIER = 2f;
	
	/// <summary>
	/// UIClawMachine charges this for each new round and shows it on the claw button as "100G".
	/// </summary>
	public const int CLAW_GAME_COST = 100;
	public const int CLAW_GAME_DEFAULT_COIN_PRIZE = 50;
	/// <summary>
	/// UIClawMachine charges this for the load-new-prizes button and writes it on that label as
	/// "200G".
	/// </summary>
	public const int CLAW_GAME_NEW_PRIZES_COST = 200;
	
	/// <summary>
	/// Kept as a float between 0 and 1, here 0.95.
	/// </summary>
	public const float CLAW_GAME_LIMITED_EDITION_CHANCE = 0.95f;
	
	/// <summary>
	/// These thresholds are counts of games, seconds and owned ships; they are all ints and have no
	/// cross-checks between them.
	/// </summary>
	public const int NUM_GAMES_SHOW_ENDING_BUTTONS = 2;
	public const int SURVIVAL_SECONDS_SHOW_ENDING_REPLAY_SHARE = 15;
	
	public const int OWNED_SHIPS_SHOW_MENU_PARTY = 5;
	public const int OWNED_SHIPS_SHOW_MENU_EXPANSION = 10;
	public const int OWNED_SHIPS_SHOW_HOUSE_ADS = 10;
	public const int OWNED_SHIPS_SHOW_ADS = 10;
}
