/*
 * Renders one leaderboard entry: rank, a display name and either a timed or a whole-number score.
 * A null entry hides the row.
 */
using UnityEngine;

public class UILeaderboardRow : MonoBehaviour
{
    public UILabel scorerName=null;
    public UILabel scorerRank=null;
    public UILabel scorerScore=null;
    public bool isFloatScore = true;

    #region Update

    public void UpdateScore(LeaderboardScore le)
    {
        // The row is hidden when no score exists at this rank.
        Toggle(le != null);

        if (le == null) return;

        
        // Your own entry reads as a localized "You". Other names are shown raw when signed in and
        // passed through localization otherwise.
        if(le.name==ScoreManager.myName)
        {
            scorerName.text = StringHelper.Localize("You");
        }
        else if (GameCenterPlayGamesManager.isAuthenticated)
        {
            scorerName.text = le.name;
        }
        else
        {
            scorerName.text = StringHelper.Localize(le.name);
        }

        scorerRank.text = le.rank.ToString();
        // With "0.00", a timeScore of 12.5 prints as "12.50".
        if (isFloatScore)
            scorerScore.text = le.timeScore.ToString("0.00");
        else
            scorerScore.text = le.score.ToString("0");
    }
    #endregion Update

    #region Methos

    private void Toggle(bool isShown = true)
    {
        try
        {
            gameObject.SetActive(isShown);
        }
        catch(System.Exception e)
        {
            Debug.LogWarning(string.Format("UILeaderboardRow:Toogle({0}) - {1}", isShown,e));
        }
    }
    #endregion Methods
}
