/*
 * Connects the game to Google Play Games leaderboards and achievements through one component. Its
 * static methods read the serialized leaderboard IDs of the instance stored in Awake. Awake
 * subscribes to plugin events and sizes the per-world arrays at seven, and Start tries a silent
 * sign-in. A successful sign-in marks the player authenticated, fetches every world's all-time,
 * then weekly, then daily leaderboard, loads the player's own scores and submits survival scores
 * cached while offline. Achievement reports run only once authenticated, and loaded achievement
 * metadata triggers catch-up checks.
 */
using Prime31;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class GameCenterPlayGamesManager : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key for the player id taken from the last own-score result.
	/// </summary>
	const string							PREF_MY_PLAYER_ID				= "GameCenterPlayGamesCachedMyPlayerId";
	/// <summary>
	/// Prefix only: the world's enum name is appended, so each world keeps its own cached score
	/// key.
	/// </summary>
	const string							PREF_CACHED_SCORE				= "GameCenterPlayGamesCachedScore";
	static GameCenterPlayGamesManager		_instance;
	/// <summary>
	/// Per-world flags indexed by (int)World, sized seven in Awake; the three scope arrays mark
	/// which leaderboard fetches have completed.
	/// </summary>
	static bool[]							_isAllTimeLeaderboardRetrivedArray;
	static bool[]							_isWeekLeaderboardRetrivedArray;
	static bool[]							_isTodayLeaderboardRetrivedArray;
	/// <summary>
	/// Set once a world's own score has been applied, so later own-score results for that world are
	/// ignored.
	/// </summary>
	static bool[]							_isMyScoreRetrivedArray;
	/// <summary>
	/// Scope last requested for each world; a score response is filed under whatever scope is
	/// stored here when it arrives, so a second request for the same world before the first returns
	/// changes where that first result lands.
	/// </summary>
	static TimeScope[]						_curRetrivingTimeScope;

	[SerializeField] string[]				_survivalLeaderboardIdIOSArray;
	[SerializeField] string[]				_survivalLeaderboardIdAndroidArray;
	[SerializeField] string					_coinsLeaderbardIdIOS			= "YOUR_COINS_LEADERBOARD_ID_IOS";
	[SerializeField] string					_coinsLeaderbardIdAndroid		= "YOUR_COINS_LEADERBOARD_ID_ANDROID";
	[SerializeField] string					_killsLeaderbardIdIOS			= "YOUR_KILLS_LEADERBOARD_ID_IOS";
	[SerializeField] string					_killsLeaderbardIdAndroid		= "YOUR_KILLS_LEADERBOARD_ID_ANDROID";
	[SerializeField] bool					_debugMode;

	/// <summary>
	/// Set by DoPlayerAuthenticated; gates every achievement report, the coins and kills submits,
	/// and the retry in OnApplicationPause.
	/// </summary>
	public static bool						isAuthenticated					= false;
	/// <summary>
	/// Unscaled time of the last sign-in attempt, used to space forced retries at least 60 seconds
	/// apart.
	/// </summary>
	static float							lastTryAutheticationTime;
	static bool								_initialized					= false;



	/// <summary>
	/// Each threshold array has the same length as its achievement ID array below;
	/// KEYS_SURVIVED_SECONDS is compared against durations, and KEYS_PLAYED_GAMES gives the loop
	/// length for the played-games IDs.
	/// </summary>
	static readonly int[]					KEYS_PLAYED_GAMES				= new int[] { 10, 50, 100, 500, 1000, 5000 };
	static readonly int[]					KEYS_SURVIVED_SECONDS			= new int[] { 15, 25, 35, 45, 55 };
	static readonly int[]					KEYS_UNLOCKED_SPACESHIPS		= new int[] { 1, 5, 10, 20, 25, 30, 40, 50 };
	static readonly int[]					KEYS_RECORDED_VIDEOS			= new int[] { 1, 5, 10, 20, 50 };
	static readonly int[]					KEYS_COLLECTED_COINS			= new int[] { 10, 100, 1000, 10000 };
	static readonly int[]					KEYS_KILLS						= new int[] { 1, 10, 50, 100, 500, 1000 };

	static readonly string[]				ACHIEVEMENT_IDS_PLAYED_GAMES	= new string[] { "YOUR_ACHIEVEMENT_ID_PLAYED_GAMES_1", "YOUR_ACHIEVEMENT_ID_PLAYED_GAMES_2", "YOUR_ACHIEVEMENT_ID_PLAYED_GAMES_3", "YOUR_ACHIEVEMENT_ID_PLAYED_GAMES_4", "YOUR_ACHIEVEMENT_ID_PLAYED_GAMES_5", "YOUR_ACHIEVEMENT_ID_PLAYED_GAMES_6" };
	static readonly string[]				ACHIEVEMENT_IDS_SURVIVED_SECONDS= new string[] { "YOUR_ACHIEVEMENT_ID_SURVIVED_SECONDS_1", "YOUR_ACHIEVEMENT_ID_SURVIVED_SECONDS_2", "YOUR_ACHIEVEMENT_ID_SURVIVED_SECONDS_3", "YOUR_ACHIEVEMENT_ID_SURVIVED_SECONDS_4", "YOUR_ACHIEVEMENT_ID_SURVIVED_SECONDS_5" };
	static readonly string[]				ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS= new string[] { "YOUR_ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_1", "YOUR_ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_2", "YOUR_ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_3", "YOUR_ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_4", "YOUR_ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_5", "YOUR_ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_6", "YOUR_ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_7", "YOUR_ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_8" };
	static readonly string[]				ACHIEVEMENT_IDS_RECORDED_VIDEOS	= new string[] { "YOUR_ACHIEVEMENT_ID_RECORDED_VIDEOS_1", "YOUR_ACHIEVEMENT_ID_RECORDED_VIDEOS_2", "YOUR_ACHIEVEMENT_ID_RECORDED_VIDEOS_3", "YOUR_ACHIEVEMENT_ID_RECORDED_VIDEOS_4", "YOUR_ACHIEVEMENT_ID_RECORDED_VIDEOS_5" };
	static readonly string[]				ACHIEVEMENT_IDS_COLLECTED_COINS = new string[] { "YOUR_ACHIEVEMENT_ID_COLLECTED_COINS_1", "YOUR_ACHIEVEMENT_ID_COLLECTED_COINS_2", "YOUR_ACHIEVEMENT_ID_COLLECTED_COINS_3", "YOUR_ACHIEVEMENT_ID_COLLECTED_COINS_4" };
	static readonly string[]				ACHIEVEMENT_IDS_KILLS			= new string[] { "YOUR_ACHIEVEMENT_ID_KILLS_1", "YOUR_ACHIEVEMENT_ID_KILLS_2", "YOUR_ACHIEVEMENT_ID_KILLS_3", "YOUR_ACHIEVEMENT_ID_KILLS_4", "YOUR_ACHIEVEMENT_ID_KILLS_5", "YOUR_ACHIEVEMENT_ID_KILLS_6" };

	/// <summary>
	/// PlayerPrefs.GetString returns an empty string when no id has been stored yet.
	/// </summary>
	static string myPlayerId
	{
		get { return PlayerPrefs.GetString(PREF_MY_PLAYER_ID); }
		set { PlayerPrefs.SetString(PREF_MY_PLAYER_ID, value); }
	}



	/// <summary>
	/// Every static method here reads _instance, so the component must have run Awake before any of
	/// them is called.
	/// </summary>
	void Awake ()
	{
		_instance = this;

		// Handlers are static and receive results for all worlds; they tell worlds apart by
		// leaderboard id.
		GPGManager.authenticationSucceededEvent += PlayerAuthenticated;
		GPGManager.loadScoresSucceededEvent += ScoresLoaded;
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += CurrentPlayerScoreLoaded;
		GPGManager.reloadDataForKeySucceededEvent += CheckOfflineAchievements;

		_isAllTimeLeaderboardRetrivedArray = new bool[7];
		_isWeekLeaderboardRetrivedArray = new bool[7];
		_isTodayLeaderboardRetrivedArray = new bool[7];
		_isMyScoreRetrivedArray = new bool[7];
		_curRetrivingTimeScope = new TimeScope[7];
		// Every world starts expecting an all-time result, which matches the first fetch issued
		// after sign-in.
		for (int i = 0, length = _curRetrivingTimeScope.Length; i < length; i++)
		{
			_curRetrivingTimeScope[i] = TimeScope.AllTime;
		}
	}

	void Start ()
	{
		// Silent attempt only; the interactive prompt is used from OnApplicationPause after a
		// delay.
		DoAuthentication();

		_initialized = true;
	}

	/// <summary>
	/// Unity's TimeScope has exactly these three members, so the default branch only catches
	/// out-of-range casts.
	/// </summary>
	static bool GetLeaderboardRetrived (World w, TimeScope ts)
	{
		switch (ts)
		{
			case TimeScope.AllTime:
				return _isAllTimeLeaderboardRetrivedArray[(int)w];
			case TimeScope.Week:
				return _isWeekLeaderboardRetrivedArray[(int)w];
			case TimeScope.Today:
				return _isTodayLeaderboardRetrivedArray[(int)w];
			default:
				return false;
		}
	}

	static void SetLeaderboardRetrived (World w, TimeScope ts, bool value)
	{
		switch (ts)
		{
			case TimeScope.AllTime:
				_isAllTimeLeaderboardRetrivedArray[(int)w] = value;
				break;
			case TimeScope.Week:
				_isWeekLeaderboardRetrivedArray[(int)w] = value;
				break;
			case TimeScope.Today:
				_isTodayLeaderboardRetrivedArray[(int)w] = value;
				break;			
		}
	}

	/// <summary>
	/// Bounds-checked variant: any index of seven or more returns false instead of throwing.
	/// </summary>
	static bool GetLeaderboardRetrived (World w)
	{
		if ((int)w >= _isAllTimeLeaderboardRetrivedArray.Length)
		{
			return false;
		}
		return _isAllTimeLeaderboardRetrivedArray[(int)w];
	}

	/// <summary>
	/// True only when all three scopes of the world have been stored, which ends its fetch chain.
	/// </summary>
	static bool CheckAllLeaderboardsRetrived (World w)
	{
		return GetLeaderboardRetrived(w, TimeScope.AllTime) && GetLeaderboardRetrived(w, TimeScope.Week) && GetLeaderboardRetrived(w, TimeScope.Today);
	}

	static int GetCachedScore (World w)
	{
		return PlayerPrefs.GetInt(PREF_CACHED_SCORE + w.ToString());
	}

	/// <summary>
	/// Keeps the highest offline score: with 120 cached, a report of 90 is dropped and 150 replaces
	/// it.
	/// </summary>
	static void SetCachedScore (World w, int value)
	{
		if (value > GetCachedScore(w))
		{
			PlayerPrefs.SetInt(PREF_CACHED_SCORE + w.ToString(), value);
		}
	}
	
	/// <summary>
	/// forceMode switches from the silent attempt to the interactive sign-in; both record the
	/// attempt time for the retry delay.
	/// </summary>
	public static void DoAuthentication (bool forceMode = false)
	{
		lastTryAutheticationTime = Time.unscaledTime;
		if (!forceMode)
		{
			PlayGameServices.attemptSilentAuthentication();
		} else
		{
			PlayGameServices.authenticate();
		}
	}

	static void PlayerAuthenticated (string param)
	{
		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:PlayerAuthenticated({0}) - _isAuthenticated:{1}", param, isAuthenticated));

		// Later success events are ignored, so leaderboards and own scores are not fetched twice
		// in one session.
		if (isAuthenticated)
		{
			return;
		}

		DoPlayerAuthenticated();

		// Requests each of the seven worlds' own all-time score; results arrive in
		// CurrentPlayerScoreLoaded.
		for (int i = 0, length = 7; i < length; i++)
		{
			PlayGameServices.loadCurrentPlayerLeaderboardScore(GetLeaderboardId((World)i), GPGLeaderboardTimeScope.AllTime, false);
		}

		// Submits scores cached while offline now that a signed-in session exists.
		CheckOfflineHighscores();
	}

	static void DoPlayerAuthenticated ()
	{
		// Set before the downloads so the flag is already true when responses start arriving.
		isAuthenticated = true;

		for (int i = 0, length = 7; i < length; i++)
		{
			DownloadLeaderboard((World)i, TimeScope.AllTime);
		}
	}

	/// <summary>
	/// Receives every leaderboard page and routes it by the leaderboard id of its first entry.
	/// </summary>
	static void ScoresLoaded (List<GPGScore> scores)
	{
		if (_instance._debugMode)
		{
			Debug.Log(string.Format("GameCenterPlayGameManager:ScoresLoaded({0})", scores.Count));
			Utils.logObject(scores);
		}

		// With an empty list, or an id of no world, the world cannot be found from scores[0]. The
		// fetch chain for that world then stops, with the scope left unmarked.
		if (scores.Count <= 0 || GPGScore2World(scores[0]) == World._LastDoNotUse)
		{
			return;
		}

		DoScoresLoaded(GPGScore2World(scores[0]), GPGScores2LeaderboardScores(scores));
	}

	static TimeScope GetCurrentRetrivingTimeScope (World w)
	{
		return _curRetrivingTimeScope[(int)w];
	}

	static void SetCurrentRetrivingTimeScope (World w, TimeScope value)
	{
		_curRetrivingTimeScope[(int)w] = value;
	}

	/// <summary>
	/// Advances one world's fetch chain: all-time, then week, then today, each step requested only
	/// after the previous scope's result is stored. The scores are stored under the scope recorded
	/// at request time, not one read from the response.
	/// </summary>
	static void DoScoresLoaded (World world, List<LeaderboardScore> leaderboardScores)
	{
		TimeScope timeScope = GetCurrentRetrivingTimeScope(world);
		ScoreManager.SetTopScores(world, timeScope, leaderboardScores);
        switch (timeScope)
		{
			case TimeScope.AllTime:
				SetLeaderboardRetrived(world, TimeScope.AllTime, true);
				if (!CheckAllLeaderboardsRetrived(world))
				{
					DownloadLeaderboard(world, TimeScope.Week);
				}
				break;
			case TimeScope.Week:
				SetLeaderboardRetrived(world, TimeScope.Week, true);
				if (!CheckAllLeaderboardsRetrived(world))
				{
					DownloadLeaderboard(world, TimeScope.Today);
				}
				break;
			case TimeScope.Today:
				SetLeaderboardRetrived(world, TimeScope.Today, true);
				break;
		}
	}

	/// <summary>
	/// The world is resolved from the score's leaderboard id; an unknown id gives
	/// World._LastDoNotUse, which the next method rejects.
	/// </summary>
	static void CurrentPlayerScoreLoaded (GPGScore score)
	{
		if (_instance._debugMode)
		{
			Debug.Log("GameCenterPlayGamesManager:CurrentPlayerScoreLoaded()");
			Utils.logObject(score);
		}

		DoCurrentPlayerScoreLoaded(GPGScore2World(score), new LeaderboardScore(score));

		// Stored after the world check, so even an unmatched score updates the cached player id.
		myPlayerId = score.playerId;
	}

	/// <summary>
	/// Applies the server score once per world: it replaces the local score when the stored name
	/// differs or the server value is higher, e.g. local 40 and server 55 gives 55.
	/// </summary>
	static void DoCurrentPlayerScoreLoaded (World world, LeaderboardScore myServerLeaderboardScore)
	{
		if (world == World._LastDoNotUse || _isMyScoreRetrivedArray[(int)world])
		{
			return;
		}
		_isMyScoreRetrivedArray[(int)world] = true;

		if (ScoreManager.myName != myServerLeaderboardScore.name || ScoreManager.GetMyScore(world) < myServerLeaderboardScore.score)
		{
			ScoreManager.SetMyLeaderboardScore(world, myServerLeaderboardScore);
		}
        
		// Wipe bugged scores
		if (!PlayerPrefs.HasKey("ResetOriginalScore"))
		{
			if (world == World.Original && ScoreManager.GetMyScore(world) > myServerLeaderboardScore.score)
			{
				ScoreManager.SetMyLeaderboardScore(world, myServerLeaderboardScore);
			}
		}
		// The key is written after every call, so the block above runs only while it is absent.
		PlayerPrefs.SetInt("ResetOriginalScore", 1);
	}

	/// <summary>
	/// Each cached score above zero is reported and its key deleted, so it is reported once; with
	/// no key PlayerPrefs.GetInt gives 0 and the world is skipped.
	/// </summary>
	static void CheckOfflineHighscores ()
	{
		for (int i = 0, length = 7; i < length; i++)
		{
			World w = (World)i;
			int curCachedScore = GetCachedScore(w);
			if (curCachedScore > 0)
			{
				Debug.Log(string.Format("GameCenterPlayGamesManager:CheckOfflineHighscores - Report a offline {0} score: {1}", w, curCachedScore));
				ReportSurvivalScore(w, curCachedScore);
				PlayerPrefs.DeleteKey(PREF_CACHED_SCORE + w.ToString());
			}
		}
	}

	/// <summary>
	/// Records the scope before the request so the response can be filed under it in
	/// DoScoresLoaded.
	/// </summary>
	public static void DownloadLeaderboard (World world = World.Original, TimeScope timeScope = TimeScope.AllTime)
	{
		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:DownloadLeaderboard({0},{1})", world, timeScope));

		SetCurrentRetrivingTimeScope(world, timeScope);
		PlayGameServices.loadScoresForLeaderboard(GetLeaderboardId(world), TimeScope2GPGLeaderboardTimeScope(timeScope));
	}

	/// <summary>
	/// Kills uses its own id; every other world indexes the Android survival id array by its enum
	/// value, so that array needs an entry for each such world.
	/// </summary>
	static string GetLeaderboardId (World world)
	{
		if (world == World.Kills)
		{
			return _instance._killsLeaderbardIdAndroid;
		}
		return _instance._survivalLeaderboardIdAndroidArray[(int)world];
	}

	/// <summary>
	/// Caches the score when not signed in, so CheckOfflineHighscores can resend it after the next
	/// sign-in; the submit call runs either way.
	/// </summary>
	public static void ReportSurvivalScore (World world, int score)
	{
		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGameManager:ReportSurvivalScore({0},{1})", world, score));

		if (!PlayGameServices.isSignedIn())
		{
			SetCachedScore(world, score);
		}

		// Send high score to Google Play
		PlayGameServices.submitScore(GetLeaderboardId(world), score); 
	}

	/// <summary>
	/// Ignored entirely when not authenticated; unlike survival scores, nothing is cached for
	/// later.
	/// </summary>
	public static void ReportCoinsScore (long score)
	{
		if (!isAuthenticated)
		{
			return;
		}

		PlayGameServices.submitScore(_instance._coinsLeaderbardIdAndroid, score);
	}

	public static void ReportKillsScore (long score)
	{
		if (!isAuthenticated)
		{
			return;
		}

		PlayGameServices.submitScore(_instance._killsLeaderbardIdAndroid, score);
	}

	/// <summary>
	/// Runs on every data reload event, but acts only on the all-achievement metadata key; each
	/// achievement's metadata is then checked against local progress.
	/// </summary>
	static void CheckOfflineAchievements (string key)
	{
		if (key != "GPGModelAllAchievementMetadataKey")
		{
			return;
		}

		if (_instance._debugMode)
			Debug.Log("GameCenterPlayGamesManager:CheckOfflineAchievements()");
		List<GPGAchievementMetadata> achievementMetadatas = PlayGameServices.getAllAchievementMetadata();

		if (_instance._debugMode)
		{
			Debug.Log(string.Format("GameCenterPlayGamesManager:CheckOfflineAchievements - achievementMetadatas.Count={0}:", achievementMetadatas.Count));
			Utils.logObject(achievementMetadatas);
		}

		foreach (GPGAchievementMetadata achievementMetadata in achievementMetadatas)
		{
			CheckSurvivedSecondsAchievements(achievementMetadata);
			CheckUnlockedSpaceshipsAchievements(achievementMetadata);
		}
	}
	
	/// <summary>
	/// Each played-games achievement is incremented by one step per call.
	/// </summary>
	public static void ReportPlayedGamesAchievements (int totalGamesPlayed)
	{
		if (!isAuthenticated)
		{
			return;
		}

		if (_instance._debugMode)
		{
			Debug.Log(string.Format("GameCenterPlayGamesManager:ReportPlayedGamesAchievements({0})", totalGamesPlayed));
		}

		for (int i = 0, length = KEYS_PLAYED_GAMES.Length; i < length; i++)
		{
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_PLAYED_GAMES[i], 1);
		}
	}
	
	/// <summary>
	/// Thresholds are strict: a 30-second run unlocks the 15 and 25 entries, while exactly 25
	/// seconds unlocks only the 15 entry.
	/// </summary>
	public static void ReportSurvivedSecondsAchievements (float duration)
	{
		if (!isAuthenticated)
		{
			return;
		}

		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:ReportSurvivedSecondsAchievements({0})", duration));

		for (int i = 0, length = KEYS_SURVIVED_SECONDS.Length; i < length; i++)
		{
			if (duration > KEYS_SURVIVED_SECONDS[i])
			{
				PlayGameServices.unlockAchievement(ACHIEVEMENT_IDS_SURVIVED_SECONDS[i], true);
			}
		}
	}
	
	/// <summary>
	/// Catch-up for one metadata entry: if its id is a survived-seconds achievement, it is unlocked
	/// when the best recorded time beats that entry's threshold.
	/// </summary>
	public static void CheckSurvivedSecondsAchievements (GPGAchievementMetadata achievementMetadata)
	{
		if (!isAuthenticated)
		{
			return;
		}

		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:CheckSurvivedSecondsAchievements({0})", achievementMetadata));

		for (int i = 0, length = ACHIEVEMENT_IDS_SURVIVED_SECONDS.Length; i < length; i++)
		{
			if (achievementMetadata.achievementId == ACHIEVEMENT_IDS_SURVIVED_SECONDS[i])
			{
				if (_instance._debugMode)
					Debug.Log(string.Format("GameCenterPlayGamesManager:CheckSurvivedSecondsAchievements - ScoreManager.highestTimeScore={0}, KEYS_SURVIVED_SECONDS [i]={1}", ScoreManager.highestTimeScore, KEYS_SURVIVED_SECONDS[i]));

				if (ScoreManager.highestTimeScore > KEYS_SURVIVED_SECONDS[i])
				{
					PlayGameServices.unlockAchievement(ACHIEVEMENT_IDS_SURVIVED_SECONDS[i], true);
				}
			}
		}
	}

	/// <summary>
	/// Index 0 is unlocked outright; the remaining spaceship achievements advance one step per
	/// call.
	/// </summary>
	public static void ReportUnlockedSpaceshipsAchievements (int numSpaceshipsUnlocked)
	{
		if (!isAuthenticated)
		{
			return;
		}

		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:ReportUnlockedSpaceshipsAchievements({0})", numSpaceshipsUnlocked));

		PlayGameServices.unlockAchievement(ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS[0], true);

		for (int i = 1, length = ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS.Length; i < length; i++)
		{
			// Incrementals don't decrease. GooglePlay will ignore numbers lower than currently achievement steps
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS[i], 1);
		}
	}

	/// <summary>
	/// Starts at index 1 because index 0 is an unlock, not an incremental achievement.
	/// </summary>
	public static void CheckUnlockedSpaceshipsAchievements (GPGAchievementMetadata achievementMetadata)
	{
		if (!isAuthenticated)
		{
			return;
		}

		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:CheckUnlockedSpaceshipsAchievements({0})", achievementMetadata));

		for (int i = 1, length = ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS.Length; i < length; i++)
		{
			if (achievementMetadata.achievementId == ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS[i])
			{
				if (_instance._debugMode)
					Debug.Log(string.Format("GameCenterPlayGamesManager:CheckUnlockedSpaceshipsAchievements - FlyerManager.numUnlocked={0}, achievementMetadata.completedSteps={1}", FlyerManager.numUnlocked, achievementMetadata.completedSteps));

				// Incrementals don't decrease. GooglePlay will ignore numbers lower than currently achievement steps
				if (FlyerManager.numUnlocked > achievementMetadata.completedSteps)
				{
					// Adds only the gap, e.g. 12 ships unlocked and 5 steps completed sends 7.
					PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_UNLOCKED_SPACESHIPS[i], FlyerManager.numUnlocked - achievementMetadata.completedSteps);
				}
			}
		}
	}

	/// <summary>
	/// Same pattern as spaceships: the first video achievement is unlocked, the rest advance one
	/// step.
	/// </summary>
	public static void ReportRecordedVideosAchievements (int numVideosRecorded)
	{
		if (!isAuthenticated)
		{
			return;
		}

		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:ReportRecordedVideosAchievements({0})", numVideosRecorded));

		PlayGameServices.unlockAchievement(ACHIEVEMENT_IDS_RECORDED_VIDEOS[0], true);

		for (int i = 1, length = ACHIEVEMENT_IDS_RECORDED_VIDEOS.Length; i < length; i++)
		{
			// Incrementals don't decrease. GooglePlay will ignore numbers lower than currently achievement steps
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_RECORDED_VIDEOS[i], 1);
		}
	}
	
	/// <summary>
	/// No unlock here: all four coin achievements are incremental and advance one step per call.
	/// </summary>
	public static void ReportCollectedCoinsAchievements (int numCollectedCoins)
	{
		if (!isAuthenticated)
		{
			return;
		}

		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:ReportCollectedCoinsAchievements({0})", numCollectedCoins));

		for (int i = 0, length = ACHIEVEMENT_IDS_COLLECTED_COINS.Length; i < length; i++)
		{
			// Incrementals don't decrease. GooglePlay will ignore numbers lower than currently achievement steps
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_COLLECTED_COINS[i], 1);
		}
	}

	/// <summary>
	/// The first kills achievement is unlocked outright; the rest advance one step per call.
	/// </summary>
	public static void ReportKillsAchievements (int numKills)
	{
		if (!isAuthenticated)
		{
			return;
		}

		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGamesManager:ReportKillsAchievements({0})", numKills));

		PlayGameServices.unlockAchievement(ACHIEVEMENT_IDS_KILLS[0], true);

		for (int i = 1, length = ACHIEVEMENT_IDS_KILLS.Length; i < length; i++)
		{
			// Incrementals don't decrease. GooglePlay will ignore numbers lower than currently achievement steps
			PlayGameServices.incrementAchievement(ACHIEVEMENT_IDS_KILLS[i], 1);
		}
	}

	/// <summary>
	/// Opens the native view for the active world, then refreshes that world's scores for the scope
	/// the leaderboard UI shows.
	/// </summary>
	public static void ShowLeaderboard ()
	{
		if (_instance._debugMode)
			Debug.Log(string.Format("GameCenterPlayGameManager:ShowLeaderboard - ExpansionManager.curActiveWorld={0}, UILeaderboard.curTimeScope={1}", ExpansionManager.curActiveWorld, UILeaderboard.curTimeScope)); 

		PlayGameServices.showLeaderboard(GetLeaderboardId(ExpansionManager.curActiveWorld));
		DownloadLeaderboard(ExpansionManager.curActiveWorld, UILeaderboard.curTimeScope);
	}

	public static void ShowAchievements ()
	{
		if (_instance._debugMode)
			Debug.Log("GameCenterPlayGameManager:ShowAchievements()");
		PlayGameServices.showAchievements();
	}

	public static void ShowCustomNotificationBanner (string title, string message, float duration)
	{
	
	}

	static List<LeaderboardScore> GPGScores2LeaderboardScores (List<GPGScore> scores)
	{
		List<LeaderboardScore> leaderboardScores = new List<LeaderboardScore>();
		foreach (GPGScore score in scores)
		{
			leaderboardScores.Add(new LeaderboardScore(score));
		}
		return leaderboardScores;
	}

	static GPGLeaderboardTimeScope TimeScope2GPGLeaderboardTimeScope (TimeScope timeScope)
	{
		// Shifts the enum number by one, so the two enums' member order must stay aligned.
		return (GPGLeaderboardTimeScope)((int)timeScope + 1);
	}

	/// <summary>
	/// Matches the survival ids in array order first, so an id that appears twice resolves to the
	/// lower world index; the kills id is checked last.
	/// </summary>
	static World GPGScore2World (GPGScore score)
	{
		for (int i = 0, length = _instance._survivalLeaderboardIdAndroidArray.Length; i < length; i++)
		{
			if (score.leaderboardId == _instance._survivalLeaderboardIdAndroidArray[i])
			{
				return (World)i;
			}
		}
		if (score.leaderboardId == _instance._killsLeaderbardIdAndroid)
		{
			return World.Kills;
		}
		Debug.LogWarning("GameCenterPlayGames:GPGScore2World - Cannot find world with leaderboard id=" + score.leaderboardId); 
		// Callers skip this result rather than index the size-7 arrays with it.
		return World._LastDoNotUse;
	}

	void OnApplicationPause (bool isPaused)
	{
		if (isPaused)
		{
			
		} else
		{
			// On resume, a forced sign-in runs only after Start, while unauthenticated, and more
			// than 60 s after the last attempt: an attempt at 100 s skips a resume at 130 s but
			// retries at 170 s.
			if (_initialized && !isAuthenticated && Time.unscaledTime - lastTryAutheticationTime > 60)
			{
				DoAuthentication(true);
			}
		}
	}
}
