using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The player's best survival score per world and the leaderboard rows last downloaded. A score is
/// the survival time in hundredths of a second; the best one per world is kept in PlayerPrefs.
/// </summary>
public static class ScoreManager
{
	const string PREF_MY_NAME = "ScoreManagerMyName";
	const string PREF_MY_SCORE = "ScoreManagerMyScore";

	static Dictionary<string, List<LeaderboardScore>> _topScores = new Dictionary<string, List<LeaderboardScore>>();

	/// <summary>
	/// "You" until the leaderboard service reports the player's name.
	/// </summary>
	public static string myName { get { return PlayerPrefs.GetString(PREF_MY_NAME, "You"); } }

	/// <summary>
	/// The best score in the active world.
	/// </summary>
	public static int myScore { get { return GetMyScore(ExpansionManager.curActiveWorld); } }

	public static float myTimeScore { get { return myScore / 100f; } }

	/// <summary>
	/// The best survival time over all survival worlds.
	/// </summary>
	public static float highestTimeScore
	{
		get
		{
			int best = 0;
			for (World w = World.Original; w < World.Kills; w++)
			{
				best = Mathf.Max(best, GetMyScore(w));
			}
			return best / 100f;
		}
	}

	public static int GetMyScore(World world)
	{
		return PlayerPrefs.GetInt(PREF_MY_SCORE + world);
	}

	/// <summary>
	/// Keeps the time as the active world's best if it beats it, and submits it to the leaderboard.
	/// </summary>
	public static void ReportScore(float timeScore)
	{
		World world = ExpansionManager.curActiveWorld;
		int score = Mathf.RoundToInt(timeScore * 100);
		if (score > GetMyScore(world))
		{
			PlayerPrefs.SetInt(PREF_MY_SCORE + world, score);
		}
		GameCenterPlayGamesManager.ReportSurvivalScore(world, score);
	}

	/// <summary>
	/// Takes the player's name and score in a world from the leaderboard service.
	/// </summary>
	public static void SetMyLeaderboardScore(World world, LeaderboardScore score)
	{
		PlayerPrefs.SetString(PREF_MY_NAME, score.name);
		PlayerPrefs.SetInt(PREF_MY_SCORE + world, score.score);
	}

	public static void SetTopScores(World world, TimeScope timeScope, List<LeaderboardScore> scores)
	{
		_topScores[world + "/" + timeScope] = scores;
	}

	/// <summary>
	/// The row at index of the last download for the world and scope, or null if there is none.
	/// </summary>
	public static LeaderboardScore GetTopScore(World world, TimeScope timeScope, int index)
	{
		List<LeaderboardScore> scores;
		if (_topScores.TryGetValue(world + "/" + timeScope, out scores) && index < scores.Count)
		{
			return scores[index];
		}
		return null;
	}
}
