/*
 * Wraps the Umeng analytics SDK behind static calls that the game makes at gameplay, shop and
 * purchase moments. Most events attach a dictionary of player context read live through getters:
 * total games played bucketed into ranges, ships owned, and best survival time bucketed into
 * seconds ranges. Game starts and ends are paired through GA.StartLevel and GA.FinishLevel, with
 * level names built from the current ship count. Milestone events fire only when a counter lands
 * exactly on a listed threshold. Coin flow is reported through GA.Bonus and GA.Use, and real-money
 * purchases through GA.Pay with prices chosen in code.
 */
using UnityEngine;
using System.Collections.Generic;
using Umeng;

/// <summary>
/// Use This Class To handle everything about Analytics
/// </summary>
public class GameAnalytics : MonoBehaviour
{
	#region Public Constants
	private const string APP_KEY = "YOUR_UMENG_APP_KEY";
	#endregion
	
	#region Getter (private)
	/// <summary>
	/// Fixed channel identifier passed to Analytics.StartWithAppKeyAndChannelId in Init.
	/// </summary>
	private static string myChannel { get { return "GooglePlay"; } }
	/// <summary>
	/// Payment source reported with every GA.Pay call below.
	/// </summary>
	private static Umeng.GA.PaySource paySource
	{
		get
		{
			return Umeng.GA.PaySource.Source9;
		}
	}
	#endregion
	
	#region Number Play Categories
	/// <summary>
	/// Ascending thresholds: TotalPlayedToString buckets against them, while StartGameEvent fires a
	/// milestone only on an exact match.
	/// </summary>
	private static readonly int[] NUM_TOTAL_GAME_CATEGORIES = new int[] { 5, 10, 20, 50, 100, 150, 200, 300, 400, 500, 750, 1000, 1500, 2000 };
	/// <summary>
	/// Ship-count milestones, checked in RedeemShipSkinEvent by exact equality with totalShips.
	/// </summary>
	private static readonly int[] NUM_TOTAL_SHIPS_CATEGORIES = new int[] { 2, 5, 10, 15, 20, 30, 40, 50, 60, 70, 80, 90, 100, 120, 140, 160, 180, 200 };
	/// <summary>
	/// Ascending seconds thresholds, used for the survival bucket string and, multiplied by 100,
	/// for EndGameEvent's score category.
	/// </summary>
	private static readonly int[] SURVIVAL_SECONDS_CATEGORIES = new int[] { 15, 25, 35, 45, 55 };
	#endregion
	
	#region Private Functions
	private static int totalGames { get { return GameManager.totalPlayedAllTime; } }
	private static string totalGamesString { get { return TotalPlayedToString(totalGames); } }
	/// <summary>
	/// Returns the range [last, step) that i falls in: 7 gives "5-10", 5 gives "5-10", 3 gives
	/// "0-5", and anything at or above the last threshold gives "2000+". The thresholds must stay
	/// ascending for the ranges to be correct.
	/// </summary>
	private static string TotalPlayedToString(int i)
	{
		int last = 0;
		foreach(int step in NUM_TOTAL_GAME_CATEGORIES)
		{
			if(i < step)
			{ return string.Format("{0}-{1}", last, step); }
			last = step;
		}
		return string.Format("{0}+", last);
	}
	
	private static int totalShips { get { return FlyerManager.numOwned; } }
	private static string totalShipsString { get { return totalShips.ToString(); } }
	
	private static float survivalSeconds { get { return ScoreManager.highestTimeScore; } }
	/// <summary>
	/// Best survival time times 100, rounded, so 37.456 seconds becomes 3746; milestone events use
	/// it as their numeric value.
	/// </summary>
	private static int survivalSecondsInt { get { return Mathf.RoundToInt(ScoreManager.highestTimeScore * 100); } }
	private static string survivalSecondsString { get { return SurvivalSecondsToString(survivalSeconds); } }
	/// <summary>
	/// Uses the same bucketing as TotalPlayedToString, with an "s" suffix: 30.2 gives "25-35s" and
	/// 60 gives "55s+".
	/// </summary>
	private static string SurvivalSecondsToString(float f)
	{
		int last = 0;
		foreach(int sec in SURVIVAL_SECONDS_CATEGORIES)
		{
			if(f < sec)
			{ return string.Format("{0}-{1}s", last, sec); }
			last = sec;
		}
		return string.Format("{0}s+", last);
	}
	#endregion
		
	#region Static Private Variables
	/// <summary>
	/// Set by Init once the SDK is started, so later calls skip the setup.
	/// </summary>
	private static bool _isInitialized = false;
	#endregion
	
	#region Static Public Functions
	/// <summary>
	/// Starts the SDK with the key and channel, turns SDK logging off and signs in a profile keyed
	/// by the device's unique identifier; only the first call does this.
	/// </summary>
	public static void Init()
	{ 
		if(!_isInitialized)
		{
			Analytics.StartWithAppKeyAndChannelId(APP_KEY, myChannel);
			Analytics.SetLogEnabled(false);
			GA.ProfileSignIn(SystemInfo.deviceUniqueIdentifier);			
			_isInitialized = true;
		}
	}

	public static void OnQuit()
	{ 
		Analytics.onKillProcess();
	}

	#region Page session
	/// <summary>
	/// Page names are the State enum names, so EndPage must receive the same State that BeginPage
	/// got for the two to match.
	/// </summary>
	public static void EndPage(State state)
	{ Analytics.PageEnd(state.ToString()); }
	
	public static void BeginPage(State state)
	{ Analytics.PageBegin(state.ToString()); }
	#endregion
	#endregion
	
	#region Static Public Game Functions
	public static void CompleteTutorialEvent(int tutorialId)
	{
		// The event id carries the tutorial number, so id 3 becomes "tutorial_3"; the attributes
		// hold the player's context at that moment.
		Dictionary<string, string> attributes = new Dictionary<string, string> { { "total_games", string.Empty + totalGamesString }, { "total_ships", string.Empty + totalShipsString }, { "survival", string.Empty + survivalSecondsString } };
		
		Analytics.Event ("tutorial_" + tutorialId, attributes);
	}
	
	public static void StartShipEvent(string shipName)
	{
		// string.Empty + shipName stores an empty string rather than null when shipName is null.
		Dictionary<string, string> attributes = new Dictionary<string, string> {
			{ "total_ships", totalShipsString },
			{ "start_ship", string.Empty + shipName }
		};
		
		Analytics.Event ("start_ship", attributes);
	}
		
	/// <summary>
	/// Logs the start context, then the shared game_start and milestone events, then opens a level
	/// named after the current ship count. EndSingleGameEvent closes that level by rebuilding the
	/// same name, so the ship count must not change in between for the pair to match.
	/// </summary>
	public static void StartSingleGameEvent(bool isPracticeMode)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{
			{ "total_games", string.Empty + totalGamesString },
			{ "total_ships", string.Empty + totalShipsString },
			{ "survival", string.Empty + survivalSecondsString },
			{ "practic_mode", string.Empty + isPracticeMode }
		};
		
		Analytics.Event ("game_single", attributes);
		StartGameEvent();
		GA.StartLevel(totalShipsString);
	}
	

	public static void EndSingleGameEvent(string worldName, int score, int eventCounts)
	{
		GA.FinishLevel(totalShipsString);
		// Score and death wave are sent under per-world event ids as numeric values, with no
		// attributes.
		Analytics.Event ("score_" + worldName, null, score);
		Analytics.Event ("die_wave_" + worldName, null, eventCounts);
		EndGameEvent(score);
	}
	
	/// <summary>
	/// Follows the same flow as StartSingleGameEvent, but prefixes the level name with "party" so
	/// multiplayer sessions are counted apart from single ones. EndMultiGameEvent must build the
	/// same name.
	/// </summary>
	public static void StartMultiGameEvent(int numPlayers)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{
			{ "total_games", totalGamesString },
			{ "total_ships", totalShipsString },
			{ "survival", survivalSecondsString },
			{ "num_players", string.Empty + numPlayers }
		};
		
		Analytics.Event ("game_multi", attributes);
		StartGameEvent();
		GA.StartLevel("party" + totalShipsString);
	}
	
	public static void EndMultiGameEvent(string worldName, int score)
	{
		GA.FinishLevel("party" + totalShipsString);
		Analytics.Event ("score_" + worldName, null, score);
		EndGameEvent(score);
	}
	
	/// <summary>
	/// Picks the largest survival threshold whose value times 100 the score strictly exceeds. For
	/// example, a score of 3600 passes 15, 25 and 35 (3500) but not 45, giving "survival_35". A
	/// score of 4500 also gives 35 because the test is strict, and scores of 1500 or less send
	/// nothing.
	/// </summary>
	private static void EndGameEvent(int score)
	{
		int survivalSecondsCategory = 0;
		
		foreach(int sec in SURVIVAL_SECONDS_CATEGORIES)
		{
			if(score > sec * 100)
				survivalSecondsCategory = sec;
		}
		
		if(survivalSecondsCategory != 0)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>
			{ { "total_games", string.Empty + totalGamesString }, { "total_ships", totalShipsString } };
			// The event's numeric value is the all-time games count, not the score.
			Analytics.Event ("survival_" + survivalSecondsCategory, attributes, totalGames);
		}
	}
	
	/// <summary>
	/// Always logs game_start with the games count. The total_games_N milestone fires only when
	/// totalGames equals a threshold exactly, such as 10 or 50 but not 11, and it carries best
	/// survival time times 100 as its value.
	/// </summary>
	private static void StartGameEvent()
	{
		Analytics.Event ("game_start", null, totalGames);

		foreach(int playCategory in NUM_TOTAL_GAME_CATEGORIES)
		{		
			if(playCategory == totalGames)
			{
				Dictionary<string, string> attributes = new Dictionary<string, string>
				{ { "total_ships", totalShipsString }, { "survival", survivalSecondsString } };

				Analytics.Event ("total_games_" + playCategory, attributes, survivalSecondsInt);
				break;
			}
		}
	}

	public static void HighScoreEvent(string worldName, int score)
	{ 
		Analytics.Event ("high_score_" + worldName, null, score);
	}

	public static void PlayCountEvent(int totalPlay)
	{
		Analytics.Event ("play_count", null, totalPlay);
	}

	/// <summary>
	/// Per-world event whose second argument is the enemy name after StringHelper.StripParenthesis.
	/// </summary>
	public static void DieEnemyEvent(string worldName, string enemyName)
	{
		Analytics.Event ("die_enemy_" + worldName, StringHelper.StripParenthesis(enemyName));
	}

	public static void DieWeaponEvent(string weaponName)
	{
		Analytics.Event ("die_weapon", StringHelper.StripParenthesis(weaponName));
	}
	
	public static void StartLanGameEvent(int gameRounds, int numPlayers)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "num_games", string.Empty + gameRounds }, { "num_players", string.Empty + numPlayers } };
		
		Analytics.Event ("lan_game", attributes);
	}
	
	[System.Obsolete]
	public static void StartOnlineGameEvent(int gameRounds, int numPlayers)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "num_games", string.Empty + gameRounds }, { "num_players", string.Empty + numPlayers } };
		
		Analytics.Event ("online_game", attributes);
	}
	#endregion
	
	#region Static Public Event Functions
	/// <summary>
	/// Uses totalShips directly rather than totalShipsString; both produce the same digits.
	/// </summary>
	public static void ShowRewardedVideoAdEvent()
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", string.Empty + totalGamesString }, { "total_ships", string.Empty + totalShips }, { "survival", string.Empty + survivalSecondsString } };		
		Analytics.Event ("show_rewarded_video_ad", attributes, totalGames);
	}
	
	public static void ShowBuyStarterPackEvent()
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", string.Empty + totalGamesString }, { "total_ships", string.Empty + totalShips }, { "survival", string.Empty + survivalSecondsString } };
		Analytics.Event ("show_newbie_pack", attributes, totalGames);
	}
		
	/// <summary>
	/// The numeric value is the caller-supplied freeCoinsEventCount.
	/// </summary>
	public static void ShowFreeCoinsEvent(int freeCoinsEventCount)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString } };
		Analytics.Event ("show_free_coins", attributes, freeCoinsEventCount);
	}
		
	/// <summary>
	/// Logs the play with the player's current coins as the value, then records cost through
	/// GA.Use.
	/// </summary>
	public static void PlayClawMachineEvent(int curCoins, int cost)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString } };
		Analytics.Event ("claw_machine_play", attributes, curCoins);
		UseCoinsClawMachinePlay(cost);
	}

	public static void ResetClawMachineEvent(int curCoins, int cost)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString } };
		Analytics.Event ("claw_machine_reset", attributes, curCoins);
		UseCoinsClawMachineReset(cost);
	}
	
	public static void ShowShareEndingEvent(int score)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString } };
		Analytics.Event ("show_share", attributes, score);
	}
	
	public static void ShowShareShopEvent(string itemName)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString }, { "name", string.Empty + itemName } };
		Analytics.Event ("show_share_shop", attributes);
	}
	
	/// <summary>
	/// After logging the redeem, checks whether the ship count now exactly matches an entry in
	/// NUM_TOTAL_SHIPS_CATEGORIES. If it does, sends total_ships_N with best survival time times
	/// 100. totalShips is read live, so the ship must already count as owned for the milestone to
	/// include it.
	/// </summary>
	public static void RedeemShipSkinEvent(string shipName)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString }, { "name", shipName } };
		Analytics.Event ("redeem_ship", attributes);
		
		// event for total ships unlocked
		foreach(int numShips in NUM_TOTAL_SHIPS_CATEGORIES)
		{
			if(totalShips == numShips)
			{
				attributes = new Dictionary<string, string>
				{ { "total_games", totalGamesString }, { "survival", survivalSecondsString } };
				Analytics.Event ("total_ships_" + numShips, attributes, survivalSecondsInt);
				break;
			}
		}
	}
	
	/// <summary>
	/// The event id uses the lower-cased world name, while the GA.Use item keeps the original
	/// casing. For example, "BigBang" gives buy_expansion_bigbang and ExpansionBigBang.
	/// </summary>
	public static void UnlockExpansionCoinsEvent(string worldName, int coins)
	{
		Analytics.Event ("buy_expansion_" + worldName.ToLower());
		
		UseCoinsExpansion(worldName, coins);
	}
	
	public static void PlayLastEveryplayRecordingEvent(int score)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString } };
		Analytics.Event ("everyplay_play", attributes, score);
	}
	
	public static void UploadEveryplayRecordingEvent(int score)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString } };
		Analytics.Event ("everyplay_upload", attributes, score);
	}
	#endregion
	
	#region Static Public Coins Functions
	#region Get Coins
	/// <summary>
	/// Logs the reward source and amount, then credits the coins as a bonus through
	/// CoinsRewardBonus.
	/// </summary>
	public static void GetCoinsRewardEvent(int coins, string type)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "type", string.Empty + type }, { "coins", string.Empty + coins } };
		Analytics.Event ("reward_coins", attributes);
		
		CoinsRewardBonus(coins);
	}

	public static void CoinsStartBonus(int coins)
	{ GA.Bonus(coins, GA.BonusSource.玩家赠送); }			// Gift by others (or developer) interms of errors
	
	public static void CoinsCollectedBonus(int coins)
	{ GA.Bonus(coins, GA.BonusSource.Source2); } 			// Collected
	
	public static void CoinsVideoAdBonus(int coins)
	{ GA.Bonus(coins, GA.BonusSource.Source3); } 			// Video Ad
	
	public static void CoinsClawMachineBonus(int coins)
	{ GA.Bonus(coins, GA.BonusSource.Source4); } 			// Claw Machine
	
	public static void CoinsFreeChestBonus(int coins)
	{ GA.Bonus(coins, GA.BonusSource.Source5); } 			// Free Chest
	
	public static void CoinsNewbiePackBonus(int coins)			// Newbie Pack (we don't use BonusSource.Source6 @_@)
	{ GA.Bonus(coins, GA.BonusSource.Source7); }

	private static void CoinsRewardBonus(int coins)
	{ GA.Bonus(coins, GA.BonusSource.Source8); } 			// Reward Video

	/// <summary>
	/// Each GA.Use call records one unit of the named item, costing the given coins.
	/// </summary>
	private static void UseCoinsClawMachinePlay(int coins)
	{ GA.Use("ClawMachinePlay", 1, coins); }

	private static void UseCoinsClawMachineReset(int coins)
	{ GA.Use("ClawMachineReset", 1, coins); }
	
	private static void UseCoinsExpansion(string worldName, int coins)
	{ GA.Use("Expansion" + worldName, 1, coins); }
	
	#endregion
	
	#region BUY IAP

	/// <summary>
	/// Rank 55 is priced 1.99 and every other rank 0.99; shipName is not part of the event.
	/// </summary>
	public static void IAPTicket(int ticketRank, string shipName)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString }, { "rank", string.Empty + ticketRank } };
		Analytics.Event ("buy_ticket", attributes);
		
		float price = ticketRank == 55 ? 1.99f : 0.99f;
		GA.Pay (price, paySource,"Ticket", 1, 0);
	}
	
	public static void IAPExtraShip(string shipName)
	{
		// Analytics.Event
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString }, { "name", string.Empty + shipName } };
		Analytics.Event ("buy_extra_ship", attributes);
		
		// GA.Pay
		float price = 0.99f;
		GA.Pay (price, paySource, "Ship", 1, 0);
	}
	
	// real money to coins
	public static void IAPCoins(int numCoins)
	{
		// Analytics.Event
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString }, { "num_coins", string.Empty + numCoins } };
		Analytics.Event ("buy_coins", attributes);
		
		// GA.Pay
		float price = 3.99f;
		// The price comes from the pack size: 1200 gives 9.99, 3000 gives 11.99 and 20000 gives
		// 59.99, while any other count keeps the 3.99 default. This GA.Pay overload takes numCoins
		// as its third argument instead of an item name.
		switch(numCoins)
		{
		case 1200:
			price = 9.99f;
			break;
		case 3000:
			price = 11.99f;
			break;
		case 20000:
			price = 59.99f;
			break;
		}
		
		GA.Pay (price, paySource, (double)numCoins);
	}
	
	public static void IAPNewbiePack()
	{
		// Anaylytics.Event
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString } };
		Analytics.Event ("buy_newbie_pack", attributes);
		
		// GA.Pay
		GA.Pay (0.99f, paySource, "NewbiePack", 1, 0);
	}
	
	/// <summary>
	/// Logs the same buy_expansion_&lt;world&gt; id as the coin unlock, then reports a real-money
	/// payment. BigBang costs 2.99 and every other world 1.99, matching the two-tier split in
	/// WorldInfo.GetCoinCost; the coin cost is passed as the last GA.Pay argument.
	/// </summary>
	public static void IAPExpansion(string worldName, int coins)
	{
		// 2015/01/26 Unlock expansion should be log as IAP event
		Analytics.Event("buy_expansion_" + worldName.ToLower());
		
		float price = worldName == World.BigBang.ToString() ? 2.99f : 1.99f;
		GA.Pay (price, paySource, "Expansion" + worldName, 1, coins);
	}
	
	public static void IAPWeapon(int weaponLevel)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>
		{ { "total_games", totalGamesString }, { "total_ships", totalShipsString } };
		Analytics.Event ("buy_weapon", attributes);
		
		float price = 0.99f;
		// Level 2 gives 1.99, 5 gives 4.99 and 10 gives 9.99; every other level keeps 0.99.
		switch(weaponLevel)
		{
		case 2:
			price = 1.99f;
			break;
		case 5:
			price = 4.99f;
			break;
		case 10:
			price = 9.99f;
			break;
		}
		GA.Pay (price, paySource, "Weapon", 1, 0);
	}
	#endregion
	#endregion
}
