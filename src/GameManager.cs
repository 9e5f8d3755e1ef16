/*
 * Drives the main scene. Awake initialises shared managers and singleton prefabs, and Start
 * branches on whether this is the launch's first main scene, then shows the menu and runs rewards,
 * offers, an update check and a copy check. Static fields hold the game clock and play counters
 * across scenes. SetStart, SetGameOver and the End methods must run in that order for
 * finalGameTime and the scores to be right. The lifetime play count is cached and invalidated when
 * a server save is downloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
  const string PREFS_SENSITIVITY = "SensivitySetting";

  const string PREF_ASKED_FOR_REVIEW = "AskedForReview";

  const int NUM_TOTAL_GRAMES_START_SHOW_AD = 25;
  const int NUM_TOKENS_USED_ASK_FOR_REVIEW = 3;


  public static GameManager instance;

  public static bool askedForReview {
    get { return PlayerPrefs.GetInt(PREF_ASKED_FOR_REVIEW) == 1; }
    set { PlayerPrefs.SetInt(PREF_ASKED_FOR_REVIEW, value ? 1 : 0); }
  }


  const string GAMESAVE_TOTAL_GAMES_PLAYED = "totalGamesPlayed";


  public static int totalPlayedThisLaunch;
  /// <summary>
  /// -1 marks the cache as stale. UpdateTotalPlayedAllTime resets it after a server save arrives,
  /// so the next read reloads it.
  /// </summary>
  static int _totalPlayedAllTime = -1;
  public static int totalPlayedAllTime {
    get {
      if (_totalPlayedAllTime == -1) {
        _totalPlayedAllTime = GameSaveManager.GetInt(GAMESAVE_TOTAL_GAMES_PLAYED, 0, true);
      }
      return _totalPlayedAllTime;
    }
    set {
      _totalPlayedAllTime = value;
      GameSaveManager.SetInt(GAMESAVE_TOTAL_GAMES_PLAYED, value, true);
    }
  }
  public static bool isNewInstall { get { return totalPlayedAllTime <= 1; } }

  public static bool isGameStarted;
  public static bool isJustFinishedControlTutorial;


  static float startTime;
  static float gameOverTime;
  /// <summary>
  /// gameTime stays 0 while the intro plays. For example, a start at 10.0 s and game over at 42.567
  /// s give finalGameTime 32.57 and finalScore 3257, the score being in hundredths of a second.
  /// </summary>
  public static float gameTime { get { return (UIIntro.isIntroPlaying) ? 0f : Time.time - startTime; } }
  public static float finalGameTime { get { return Mathf.Round((gameOverTime - startTime) * 100) / 100; } }
  public static int finalScore { get { return Mathf.RoundToInt((gameOverTime - startTime) * 100); } }

  public static float sensitivity {
    get {
      return PlayerPrefs.GetFloat(PREFS_SENSITIVITY, 0.5f);
    }
    set {
      PlayerPrefs.SetFloat(PREFS_SENSITIVITY, value);
    }
  }

  /// <summary>
  /// Static, so it outlives scene reloads; Start uses it to tell the first visit from later
  /// returns.
  /// </summary>
  static bool isMainSceneShownBefore;

  void Awake() {
    instance = this;

    Application.targetFrameRate = 60;

    DatabaseManager.Init();
    ScreenHelper.Init();

    RewardManager.Init();
    GameAnalytics.Init();

    RandomHelper.Init();

    // These prefabs are spawned only when their singleton is absent, so re-entering the scene does
    // not create duplicates.
    if (AudioManager.instance == null) {
      Instantiate(Resources.Load("AudioManager"));
    }

    if (PermanentsManager.instance == null) {
      Instantiate(Resources.Load("Permanents"));
    }

    if (isJustFinishedControlTutorial) {
      GameObject go = Resources.Load("Tutorials/BlackSplashFadeOut") as GameObject;
      NGUITools.AddChild(gameObject, go);
    }

    // OnDestroy removes this handler, so reloaded scenes do not stack subscriptions.
    GameSaveManager.onDownloadedServerGameSaveEvent += UpdateTotalPlayedAllTime;
  }

  void OnDestroy() {
    GameSaveManager.onDownloadedServerGameSaveEvent -= UpdateTotalPlayedAllTime;
  }

  void Start() {
    if (!isMainSceneShownBefore) {
      isMainSceneShownBefore = true;

      OnMainSceneEnterFirstTime();
    }
    else {
      OnMainSceneEnterFromOtherScenes();
    }

    OnMainSceneEnter();
  }

  void OnMainSceneEnterFirstTime() {
    // Subscribed once per launch, guarded by isMainSceneShownBefore, so the handler does not pile
    // up across scene reloads.
    GameSaveManager.onDownloadedServerGameSaveEvent += FlyerManager.UpdateAllFlyerItemGroups;
  }

  void OnMainSceneEnterFromOtherScenes() {
    // Asks only once, remembered in PlayerPrefs, and only when the used-token count is exactly 3.
    if (!askedForReview && TokenManager.numTokensUsed == NUM_TOKENS_USED_ASK_FOR_REVIEW) {
      askedForReview = true;
      EtceteraComboManager.AskForReview();
    }

    // Interstitials begin once lifetime games reach 25.
    if (totalPlayedAllTime >= NUM_TOTAL_GRAMES_START_SHOW_AD) {
      AdsManager.ShowInterstitialAd();
    }
  }

  void OnMainSceneEnter() {
    // During the tutorial or intro the menu stays hidden and none of the checks run.
    if (isJustFinishedControlTutorial || UIIntro.isIntroPlaying) {
      UIMainMenu.Hide();
    }
    else {
      UIMainMenu.Show();
      RewardManager.CheckRewards();

      EventManager.CheckPossibleEvents();

      CheckUpdate();

      StartCoroutine(CheckHackCoroutine());
    }
  }

  void UpdateTotalPlayedAllTime() {
    _totalPlayedAllTime = -1;
  }



  IEnumerator CheckHackCoroutine() {
    WWW www = new WWW(ServerSettings.DOMAIN + "check_hack");

    yield return www;


    // Stops when the server answered with anything other than "1". A "1" or a failed request falls
    // through to comparing the app signature hash with a fixed value.
    if (www.error == null && www.text != "1") {
      yield break;
    }

    if (SignatureVerifier.signatureHash != 2107050924) {
      GameAnalytics.OnQuit();
      ShowHackWarning();
    }
  }

  void ShowHackWarning() {
    UIConfirm.Show(
        "This is an illegal game copy, please support us by downloading the official version from Google Play and enjoy the fastest and best update.",
      OnShowHackWarningConfirmClick, "OK");
  }

  /// <summary>
  /// Opening the store page and then re-showing the warning after 0.5 seconds keeps it on screen
  /// after every confirm.
  /// </summary>
  void OnShowHackWarningConfirmClick() {
    EtceteraComboManager.ShowReviewpage();

    StartCoroutine(OnShowHackWarningConfirmClickCoroutine());
  }

  IEnumerator OnShowHackWarningConfirmClickCoroutine() {
    yield return new WaitForSeconds(0.5f);

    ShowHackWarning();
  }


  void CheckUpdate() {
    ServerManager.Get("version/1", OnCheckUpdateComplete);
  }

  void OnCheckUpdateComplete(Hashtable ht) {
    if (ht == null) {
      return;
    }

    // The "android" entry holds the newest version code. A zero or unreadable value skips the
    // warning.
    string newestVersionText = ht["android"].ToString();
    var newestVersion = DatabaseHelper.GetInt(newestVersionText, 0);

    // Compared against the installed bundle version code.
    if (newestVersion > 0 && TrackedBundleVersion.CurrentAndroidBundleVersionCode < newestVersion) {
      ShowUpdateWarning();
    }
  }

  void ShowUpdateWarning() {
    var marketName = "Google Play";
    UIConfirm.Show(StringHelper.Localize("A new update is available in {0}, go download now and unlock the new features!", marketName), OnShowUpdateWarningConfirmClick);
  }

  /// <summary>
  /// As with the copy warning, the prompt reappears 0.5 seconds after each confirm.
  /// </summary>
  void OnShowUpdateWarningConfirmClick() {
    EtceteraComboManager.ShowReviewpage();

    StartCoroutine(OnShowUpdateWarningConfirmClickCoroutine());
  }

  IEnumerator OnShowUpdateWarningConfirmClickCoroutine() {
    yield return new WaitForSeconds(0.5f);

    ShowUpdateWarning();
  }

  public static void StartGame() {
    QuickOnlineGameManager.instance.StartQuickGame();
  }

  /// <summary>
  /// Marks the game as running and starts the clock. Passing false restarts timing without counting
  /// another play.
  /// </summary>
  public static void SetStart(bool addTotalPlayed = true) {
    isGameStarted = true;
    startTime = Time.time;

    if (addTotalPlayed) {
      AddTotalPlayed();
    }
  }

  /// <summary>
  /// The lifetime setter also writes the new count to the game save.
  /// </summary>
  static void AddTotalPlayed() {
    totalPlayedThisLaunch++;
    totalPlayedAllTime++;

    GameCenterPlayGamesManager.ReportPlayedGamesAchievements(totalPlayedAllTime);
  }

  public static void StartSingleGame() {
    UISidePanels.Reset(ScoreManager.myTimeScore);
    GameAnalytics.StartShipEvent(FlyerManager.currentFlyerName);
    GameAnalytics.StartSingleGameEvent(QuickOnlineGameManager.isPracticeMode);

    if (EveryplayManager.isEnabled) {
      EveryplayManager.StartRecord();
    }
  }

  public static void StartMultiGame() {
    GameAnalytics.StartShipEvent(FlyerManager.currentFlyerName);
    GameAnalytics.StartMultiGameEvent(MSOnlinePlane.allPlanes.Count);
  }

  public static void SetGameOver() {
    isGameStarted = false;
    gameOverTime = Time.time;
  }

  /// <summary>
  /// Needs SetGameOver first; analytics receive the time in hundredths of a second.
  /// </summary>
  public static void EndSingleGame() {
    if (EveryplayManager.isRecording) {
      EveryplayManager.StopRecord();
    }

    var finalTime = finalGameTime;
    ScoreManager.ReportScore(finalTime);
    UISingleEnding.SetHighScore(ScoreManager.myTimeScore);
    UISidePanels.UpdateSlider(finalTime, ScoreManager.myTimeScore);

    GameCenterPlayGamesManager.ReportSurvivedSecondsAchievements(finalTime);

    GameAnalytics.EndSingleGameEvent(ExpansionManager.curActiveWorld.ToString(), Mathf.RoundToInt(finalTime * 100), ObjectsGenerator.eventsCount);
  }

  public static void EndMultiGame() {
    GameAnalytics.EndMultiGameEvent(ExpansionManager.curActiveWorld.ToString(), Mathf.RoundToInt(finalGameTime * 100));
  }


  /// <summary>
  /// On pause the session count is reported and reset to 0. EventManager's video gap reads this
  /// counter.
  /// </summary>
  void OnApplicationPause(bool paused) {
    if (paused) {
      GameAnalytics.PlayCountEvent(totalPlayedThisLaunch);
      totalPlayedThisLaunch = 0;
    }
  }

  void OnApplicationQuit() {
    GameAnalytics.OnQuit();
  }
}
