/*
 * Grants one-off coin rewards: a bonus after upgrading the app, bonuses when survival time passes
 * fixed thresholds, and a bonus for the first unlocked combo. Init decides once per run whether an
 * upgrade reward is owed, and CheckRewards shows at most one pending reward as a notice. The
 * notice's callback pays the coins, records the reward and opens a message box whose callback
 * returns to the main menu and calls CheckRewards again, so pending rewards appear one after
 * another.
 */
using UnityEngine;

public class RewardManager : MonoBehaviour {
	
	private const string GAMESAVE_REWARDED_UPGRADE_VERSION = "rewardedUpgradeVersion";
	private const string GAMESAVE_REWARDED_SURVIVAL_SECONDS = "rewardedSurvivalSeconds";
	private const string GET_FIRST_COMBO_UNLOCK_REWARD_KEY = "getFirstComboUnlockReward";
	
	private const int VERSION_UPGRADE_REWARD_COINS = 50;
	
    private static RewardManager _instance;
	
    /// <summary>
    /// Parallel tables: reaching SURVIVAL_REWARD_REQUIRES[i] seconds pays SURVIVAL_REWARD_COINS[i]
    /// coins, for example 35 seconds pays 50.
    /// </summary>
    private static readonly int[] SURVIVAL_REWARD_REQUIRES = new int[5] {15, 25, 35, 45, 55};
    private static readonly int[] SURVIVAL_REWARD_COINS = new int[5] {30, 40, 50, 50, 50};

    private static bool _isInitialized = false;
    private static bool _hasVersionUpgradeReward = false;
    /// <summary>
    /// -2 means not yet loaded from the save, -1 means no survival reward paid yet, and 0 to 4 is
    /// the index of the last threshold paid.
    /// </summary>
    private static int _rewardedSuvivalRewardIndex = -2;
    private static int rewardedSuvivalRewardIndex {
        get { 
            // The save holds the seconds value, not the index, so the index is recovered by
            // searching the thresholds; a saved 25 gives index 1.
            if (_rewardedSuvivalRewardIndex == -2) {
                int seconds = GameSaveManager.GetInt(GAMESAVE_REWARDED_SURVIVAL_SECONDS, 0, isServerGameSave: true);
                
                if (seconds <= 0)
                    _rewardedSuvivalRewardIndex = -1;
                else {
                    for (int i = 0, length = SURVIVAL_REWARD_REQUIRES.Length; i < length; i++) {
                        if (seconds == SURVIVAL_REWARD_REQUIRES[i]) {
                            _rewardedSuvivalRewardIndex = i;
                            break;
                        }
                    }
                }
                
            }
            
            return _rewardedSuvivalRewardIndex;
        }
        
        set { 
            _rewardedSuvivalRewardIndex = value;
            // Stores the threshold seconds for the new index, so value must be 0 to 4 or the array
            // access throws.
            GameSaveManager.SetInt(GAMESAVE_REWARDED_SURVIVAL_SECONDS, SURVIVAL_REWARD_REQUIRES[value], isServerGameSave: true);
        }
    }
    
    private static int nextSuvivalRewardIndex {
        get {
            // After the last threshold (index 4) nothing remains, so -1 is returned; otherwise the
            // next index, for example -1 becomes 0 (15 seconds).
            if (rewardedSuvivalRewardIndex >= SURVIVAL_REWARD_REQUIRES.Length - 1)
                return -1;
            else
                return rewardedSuvivalRewardIndex + 1;
        }
    }
	
    void Awake() {
        _instance = this;
    }
    
    public static void Init() {
        if (!_isInitialized) {
            // A new install records the current version as already rewarded, so no upgrade reward
            // is offered on first launch.
            if (GameManager.isNewInstall) {
                GameSaveManager.SetString(GAMESAVE_REWARDED_UPGRADE_VERSION, TrackedBundleVersion.Current.version, isServerGameSave: true);
            } else {
                string versionString = GameSaveManager.GetString(GAMESAVE_REWARDED_UPGRADE_VERSION, string.Empty, isServerGameSave: true);
                
                if (string.IsNullOrEmpty(versionString))
                    _hasVersionUpgradeReward = false;
                else {
                    // Dots are removed so a saved "1.2.3" becomes "123" before being turned into a
                    // number and compared with the current Android bundle version code; a lower
                    // saved code means an upgrade reward is owed.
                    int savedVersionCode = DatabaseHelper.GetInt( versionString.Replace(".", string.Empty), 0);
                    _hasVersionUpgradeReward = savedVersionCode < TrackedBundleVersion.CurrentAndroidBundleVersionCode;               
                }
            }
            
            _isInitialized = true;   
        }
    }
    
    [SerializeField] private bool _debugMode;
    private static bool _hasSurvivialReward {
        get {
            if (_instance != null && _instance._debugMode) {
                Debug.Log("nextSuvivalRewardIndex=" + nextSuvivalRewardIndex);
                Debug.Log("ScoreManager.myTimeScore=" + ScoreManager.myTimeScore);
                if (nextSuvivalRewardIndex >= 0)
                    Debug.Log("SURVIVAL_REWARD_REQUIRES [nextSuvivalRewardIndex]=" + SURVIVAL_REWARD_REQUIRES[nextSuvivalRewardIndex]);
            }
            
            // True when another threshold remains and the time score has reached it; with nothing
            // paid yet and a score of 20, the 15-second threshold qualifies.
            return nextSuvivalRewardIndex >= 0 && ScoreManager.myTimeScore >= SURVIVAL_REWARD_REQUIRES[nextSuvivalRewardIndex];                    
        }
    }
    
    /// <summary>
    /// The upgrade reward takes precedence; the survival reward is offered only when no upgrade
    /// reward is pending.
    /// </summary>
    public static void CheckRewards() {     
        if (_hasVersionUpgradeReward) {
            UIMainMenu.Hide();
            UINoticeBoard.Show(StringHelper.Localize("Thank you for upgrading to version {0} and for your continuing support. Here's {1} coins for you!", TrackedBundleVersion.Current.version, VERSION_UPGRADE_REWARD_COINS), ShowVersionUpgradeReward);
        }
        else if (_hasSurvivialReward) {
            UIMainMenu.Hide();
            UINoticeBoard.Show(StringHelper.Localize("Wow! You suvived more than {0} seconds! Well done and here's {1} coins for you.", SURVIVAL_REWARD_REQUIRES[nextSuvivalRewardIndex], SURVIVAL_REWARD_COINS[nextSuvivalRewardIndex]), ShowSurvivalReward);
        }
    }
    
    private static void ShowVersionUpgradeReward() {
        MoneyManager.AddCoins(VERSION_UPGRADE_REWARD_COINS);
        GameAnalytics.GetCoinsRewardEvent(VERSION_UPGRADE_REWARD_COINS, "version_upgrade_" + TrackedBundleVersion.Current.version);
        UIMessageBox.ShowSmallMessageBox(StringHelper.Localize("Received {0}", "" + VERSION_UPGRADE_REWARD_COINS + "G"), OnRewardFinish, true, VERSION_UPGRADE_REWARD_COINS);
        // Clearing the flag and saving the current version stop the same reward from being offered
        // again when OnRewardFinish calls CheckRewards.
        _hasVersionUpgradeReward = false;
        GameSaveManager.SetString(GAMESAVE_REWARDED_UPGRADE_VERSION, TrackedBundleVersion.Current.version, isServerGameSave: true);
    }
    
    private static void ShowSurvivalReward() {
        MoneyManager.AddCoins(SURVIVAL_REWARD_COINS [nextSuvivalRewardIndex]);
        GameAnalytics.GetCoinsRewardEvent(SURVIVAL_REWARD_COINS [nextSuvivalRewardIndex], "survival_" + SURVIVAL_REWARD_REQUIRES [nextSuvivalRewardIndex]);

        UIMessageBox.ShowSmallMessageBox(StringHelper.Localize("Received {0}", "" + SURVIVAL_REWARD_COINS[nextSuvivalRewardIndex] + "G"), OnRewardFinish, true, SURVIVAL_REWARD_COINS [nextSuvivalRewardIndex]);
        // Must stay after the payout lines, because they all read nextSuvivalRewardIndex, which
        // moves forward when this increments; with a score of 40, the chain pays the 15, 25 and 35
        // second rewards in turn and stops at 45.
        rewardedSuvivalRewardIndex++;
    }
    
    private static bool _hasComboReward {
        // True only while exactly one combo is unlocked and its reward has not been collected.
        get { return FlyerManager.numCombosUnlocked == 1 && PlayerPrefs.GetInt(Constants.PREF_COMBO_UNLOCK_COMPLETED) == 0; }
    }
    
    public static void CheckFirstComboReward() {
        if (_hasComboReward)
        {
            ShowFirstComboUnlockReward();
        }
    }
    
    private static void ShowFirstComboUnlockReward() {
        int rewardCoins = Constants.FIRST_COMBO_UNLOCK_REWARD_COINS;
        MoneyManager.AddCoins(rewardCoins);
        GameAnalytics.GetCoinsRewardEvent(rewardCoins, "first_combo_unlock");
        UIMessageBox.ShowSmallMessageBox(StringHelper.Localize("Received {0}G for unlocking first combo", ""+rewardCoins), OnCollectedFirstComboUnlockReward, true, rewardCoins);
    }
    
    private static void OnCollectedFirstComboUnlockReward()
    {
        PlayerPrefs.SetInt("GotFirstComboUnlockKey", 1);
    }
        
    private static void OnRewardFinish() {
        UIMainMenu.Show();
        CheckRewards();
    }
    
}
