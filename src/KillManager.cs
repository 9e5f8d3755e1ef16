/*
 * Counts kills two ways: a spree kept in a static property for the running session, and a lifetime
 * total kept through GameSaveManager under one key. Each AddKill raises both, shows the spree, and
 * reports the stored total as a score and for achievements.
 */
using UnityEngine;

public class KillManager {
    private const string GAME_SAVE_TOTAL_KILLS = "totalKills";
    public static int killingSpree { get; private set; }

    public static int totalKill
    {
        get
        {
            return GameSaveManager.GetInt(GAME_SAVE_TOTAL_KILLS, 0, true);
        }
    }

    public static void AddKill()
    {
        killingSpree += 1;
        UIKillingSpree.Set(killingSpree);
        GameSaveManager.IncrementInt(GAME_SAVE_TOTAL_KILLS, 1, true, SyncBehaviour.AutoSync);
        // The total is read back after the increment, so the reported value already includes this
        // kill.
        int totalKill = GameSaveManager.GetInt(GAME_SAVE_TOTAL_KILLS, 0, true);
        GameCenterPlayGamesManager.ReportKillsScore(totalKill);
        GameCenterPlayGamesManager.ReportKillsAchievements(totalKill);
    }

    public static void ResetKillingSpree()
    {
        killingSpree = 0;
    }
}
