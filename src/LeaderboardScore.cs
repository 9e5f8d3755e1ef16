using Prime31;

/// <summary>
/// One leaderboard row: the player's name, rank and score (hundredths of a second for survival).
/// </summary>
public class LeaderboardScore
{
	public string name;
	public int rank;
	public int score;

	public float timeScore { get { return score / 100f; } }

	public LeaderboardScore(GPGScore gpgScore)
	{
		name = gpgScore.displayName;
		rank = gpgScore.rank;
		score = (int)gpgScore.value;
	}
}
