/*
 * Shows one world's top-ten scores as a row of UILeaderboardRow widgets, with All Time, Week and
 * Today buttons that choose the time scope. Each time it is enabled, CheckOnlineMode picks the
 * scope from the sign-in state and the stored preference, then restyles the buttons. A scope
 * change from a button persists the choice, restyles the buttons and refills the rows from
 * ScoreManager for the world last set through UpdateLeaderboard(World). The scope is static, so
 * every board shares it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms; // used to get to TimeScope Enum

public class UILeaderboard : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key holding the chosen scope as an int, so it survives between sessions; it is
    /// read back only while signed in.
    /// </summary>
    private const string PREF_TIME_SCOPE_SHOWN = "TimeScopeShown";

    /// <summary>
    /// Rows filled per board. uiScoreRows is indexed directly up to this count, so it must hold at
    /// least ten rows.
    /// </summary>
    public const int NUM_TOP_SCORES = 10;

    [SerializeField]
    private GameObject                 hintGameCenterGO = null;
    [SerializeField]
    private GameObject                 hintGooglePlayGamesGO = null;
    [SerializeField]
    private Transform                  _allTimeScoresButtonTF = null;
    [SerializeField]
    private Transform                  _weekScoresButtonTF = null;
    [SerializeField]
    private Transform                  _todayScoresButtonTF = null;
    [SerializeField]
    private UILeaderboardRow[]         uiScoreRows = null;
    private World                      _curWorld;
    [SerializeField]
    private bool                       _debugMode;
    /// <summary>
    /// Shared by all instances. A scope picked on one page is used by the other pages the next time
    /// they refresh or are re-enabled.
    /// </summary>
    public static TimeScope            curTimeScope = TimeScope.AllTime;



    #region Events

    protected void Awake()
    {

    }

    private void OnEnable()
    {
        CheckOnlineMode();
    }

    #endregion Events



    #region Public Methods


    /// <summary>
    /// Float boards print timeScore with two decimals, and the others print the whole-number score.
    /// The flag is pushed into each of the ten rows.
    /// </summary>
    public void SetIsFloatScore(bool isFloatScore = true)
    {
        for(int i=0; i<NUM_TOP_SCORES;++i)
        {
            UILeaderboardRow row = uiScoreRows[i];
            row.isFloatScore = isFloatScore;
        }
    }

    public void UpdateLeaderboard()
    {
        UpdateLeaderboard(curTimeScope);
    }

    public void UpdateLeaderboard(World w, TimeScope timeScope)
    {
        SetCurWorld(w);
        UpdateLeaderboard(timeScope);
    }

    public void UpdateLeaderboard(World w)
    {
        SetCurWorld(w);
        UpdateLeaderboard(curTimeScope);
    }

    #endregion Public Methods

    #region Methods

    private void SetCurWorld(World w)
    {
        _curWorld = w;
    }

    /// <summary>
    /// Rank i from 0 to 9 is looked up for _curWorld in the given scope. A row receiving null hides
    /// itself, so a world with three scores shows three rows.
    /// </summary>
    private void UpdateLeaderboard(TimeScope timeScope)
    {
        if(_debugMode) Debug.Log(string.Format("UILeaderboard:UpdateLeaderboard({0}) - curTimeScope:{1}",timeScope, curTimeScope));
        for (int i = 0; i < NUM_TOP_SCORES; ++i)
        {
            UILeaderboardRow row = uiScoreRows[i];
            row.UpdateScore(ScoreManager.GetTopScore(_curWorld, timeScope, i));
        }
    }

    public void CheckOnlineMode()
    {
        if (GameCenterPlayGamesManager.isAuthenticated)
        {
            // An unset key reads as All Time, the scope shown when signed out.
            curTimeScope = (TimeScope)PlayerPrefs.GetInt(PREF_TIME_SCOPE_SHOWN, (int)TimeScope.AllTime);
            ToggleLogginHintBox(false);
        }
        else
        {
            curTimeScope = TimeScope.AllTime;
            // When signed out, the login hint comes up on about half of the enables, chosen at
            // random.
            ToggleLogginHintBox(Random.value > 0.5f);
        }
        ToggleScoresButtons();
    }

    /// <summary>
    /// All three buttons are dimmed to half opacity, then the selected one is restored to full. A
    /// scope other than these three leaves every button dimmed.
    /// </summary>
    private void ToggleScoresButtons()
    {
        UIHelper.SetAllWidgetTransparency(_allTimeScoresButtonTF,.5f);
        UIHelper.SetAllWidgetTransparency(_weekScoresButtonTF,   .5f);
        UIHelper.SetAllWidgetTransparency(_todayScoresButtonTF,  .5f);
        switch(curTimeScope)
        {
            case TimeScope.AllTime  : UIHelper.SetAllWidgetTransparency(_allTimeScoresButtonTF, 1);break;
            case TimeScope.Week     : UIHelper.SetAllWidgetTransparency(_weekScoresButtonTF, 1);break;
            case TimeScope.Today    : UIHelper.SetAllWidgetTransparency(_todayScoresButtonTF, 1);break;
        }
    }

    /// <summary>
    /// Only the Google Play hint object is driven. Asking to show a box that is already visible
    /// replays its Animation, while a hidden box is just activated. If the Animation component is
    /// missing, the method returns before SetActive, which leaves the box visible.
    /// </summary>
    private void ToggleLogginHintBox(bool isShown=true)
    {
        GameObject boxGO = hintGooglePlayGamesGO;
        if (boxGO == null)
        {
            Debug.LogWarning("boxGO=null");
            return;
        }

        if (boxGO.activeSelf && isShown)
        {
            if (boxGO.GetComponent<Animation>() == null)
            {
                Debug.LogWarning("boxGO.GetComponent<Animation> ()=null");
                return;
            }
            boxGO.GetComponent<Animation>().Play();
        }
        boxGO.SetActive(isShown);
    }

    #endregion Methods

    #region OnClicks

    /// <summary>
    /// All Time needs no sign-in. Each handler stores, restyles and reloads only when the scope
    /// actually changes.
    /// </summary>
    public void ShowAllTimeScores()
    {
        if(curTimeScope!=TimeScope.AllTime)
        {
            curTimeScope = TimeScope.AllTime;
            SetCurTimeScope();
            ToggleScoresButtons();
            UpdateLeaderboard();
        }
    }

    /// <summary>
    /// Week and Today need sign-in. When signed out they only show the login hint and leave the
    /// scope unchanged.
    /// </summary>
    public void ShowWeekScores()
    {
        if(GameCenterPlayGamesManager.isAuthenticated)
        {
            if (curTimeScope != TimeScope.Week)
            {
                curTimeScope = TimeScope.Week;
                SetCurTimeScope();
                ToggleScoresButtons();
                UpdateLeaderboard();
            }
        }
        else
        {
            ToggleLogginHintBox(true);
        }
    }

    public void ShowTodayScores()
    {
        if (GameCenterPlayGamesManager.isAuthenticated)
        {
            if (curTimeScope != TimeScope.Today)
            {
                curTimeScope = TimeScope.Today;
                SetCurTimeScope();
                ToggleScoresButtons();
                UpdateLeaderboard();
            }
        }
        else
        {
            ToggleLogginHintBox(true);
        }
    }

    public void TryLoginGameCenterPlayGames()
    {
        GameCenterPlayGamesManager.DoAuthentication(true);
    }

    private static void SetCurTimeScope()
    {
        PlayerPrefs.SetInt(PREF_TIME_SCOPE_SHOWN, (int)curTimeScope);
    }


    #endregion OnClicks
}
