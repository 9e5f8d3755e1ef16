/*
 * Keeps the player's coin balance in the game save and sends every change through one update that
 * also refreshes the top bar. AddCoins accepts only non-negative amounts and SpendCoins only what
 * the balance covers. Coins picked up in game also raise a server-saved lifetime total, which is
 * reported to leaderboards, achievements and analytics. A one-time starting bonus is granted on
 * the first start of a new install.
 */
using UnityEngine;

public class MoneyManager : MonoBehaviour {
	
	private const string GAMESAVE_COINS = "coins";
	private const string GAMESAVE_TOTAL_COINS_COLLECTED = "totalCoinsCollected";
	private const string PREF_START_BONUS_GIVEN = "StartBonusGiven";
    
    /// <summary>
    /// Each access reads or writes the game save directly, with 0 returned when nothing is stored.
    /// </summary>
    public static int coins {
        get { return GameSaveManager.GetInt(GAMESAVE_COINS, 0, false); }
        set { GameSaveManager.SetInt(GAMESAVE_COINS, value, false); }
    }
	private static int totalCoinsCollected {
		get { return GameSaveManager.GetInt(GAMESAVE_TOTAL_COINS_COLLECTED, 0, isServerGameSave: true); }
		set { GameSaveManager.SetInt(GAMESAVE_TOTAL_COINS_COLLECTED, value, isServerGameSave: true); }
	}
        
    int _offlineCoins = 0;
    
    void Start(){
        Init();
    }
    
    void Init() {
        // New installs start with 50 coins, once.
        if (GameManager.isNewInstall && PlayerPrefs.GetInt(PREF_START_BONUS_GIVEN) == 0) {
            PlayerPrefs.SetInt(PREF_START_BONUS_GIVEN, 1);
            AddCoins(Constants.STARTING_COINS);
            GameAnalytics.CoinsStartBonus(Constants.STARTING_COINS);
        }
    }
    
    public static void AddCoins(int amount, bool isInGameCoins = false) {
        if (amount < 0) {
            Debug.Log(string.Format("{0}:AddCoins - amount ({1}) should always be positive.", typeof(MoneyManager), amount));
            return;
        }
        
        UpdateCoins (amount);
		
		if (isInGameCoins) {
			// The lifetime total grows only with in-game coins; rewards and bonuses change the
			// balance but not this count.
			totalCoinsCollected += amount;
            GameCenterPlayGamesManager.ReportCoinsScore(totalCoinsCollected);
            GameCenterPlayGamesManager.ReportCollectedCoinsAchievements(totalCoinsCollected);
            GameAnalytics.CoinsCollectedBonus(amount);
        }
    }
    
    public static bool CheckCoins(int cost) {
        return coins >= cost;
    }
            
    /// <summary>
    /// An unaffordable cost is logged and ignored, so callers that must know the outcome should
    /// call CheckCoins first; for example, a cost of 50 against 30 coins leaves the balance at 30.
    /// </summary>
    public static void SpendCoins(int cost) {
        if (!CheckCoins(cost)) {
            Debug.Log(string.Format("{0}.SpendCoins - Not enough coins. You only have {1} but it cost {2}", typeof(MoneyManager), coins, cost));
            return;
        }
        
        UpdateCoins(-cost);
    }
    
    private static void UpdateCoins (int amount) {
        coins += amount;
        UITop.UpdateCoins();
    }
    
    void OnDestroy () {
    
    }

    private static MoneyManager _instance;
    /// <summary>
    /// Found in the scene on first access and then cached; stays null if no MoneyManager exists.
    /// </summary>
    public static MoneyManager instance {
        get {
            if (_instance == null) _instance = FindObjectOfType<MoneyManager>();
            
            return _instance;
        }
    }
} // class
