/*
 * Picks which optional main-menu offer to present (a rewarded video, the starter pack purchase or
 * a free coin chest) and runs the chosen one. All state is static, so the queue survives scene
 * changes, and the first entry of _eventsList is the offer whose button is shown.
 * CheckPossibleEvents drops the front entry, re-runs the three eligibility checks and shows the
 * button for the new front. SetEvent runs the chosen offer, and the offers' closing callbacks lead
 * to CancelEvent, which shows the menu and calls CheckPossibleEvents again. Free chest count and
 * timing persist through GameSaveManager, and the purchase flag through PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoBehaviour {
  public enum EventType {
    VideoAd,
    StarterPack,
    FreeCoins,
    None
  }

  const string PRODUCT_ID_NEWBIE_PACK = "com.calririo.lastofhumanity.newbiepack";

  const string PREF_NEWBIE_PACK_BOUGHT = "NewbiePackBought";

  const string GAMESAVE_FREE_COINS_COUNT = "freeCoinsCount";
  const string GAMESAVE_FREE_COINS_DATE_TIME = "freeCoinsDateTime";


  /// <summary>
  /// Created on first access when no component exists yet, on an object that survives scene loads.
  /// Awake overwrites it with whichever component awakes, so a scene copy replaces a lazily created
  /// one.
  /// </summary>
  static EventManager _instance;
  public static EventManager instance {
    get {
      if (_instance == null) {
        GameObject go = new GameObject("EventManager");
        _instance = go.AddComponent<EventManager>();
        DontDestroyOnLoad(go);
      }
      return _instance;
    }
  }

  static FlyerItem _receivedFlyerItem;

  [SerializeField]
  private bool _debugMode;

  bool isInitialized = false;

  /// <summary>
  /// Minutes until the next free chest, indexed by the number of chests already collected and
  /// clamped to the last entry. After the 2nd chest the wait is 5 minutes, and from the 5th chest
  /// on it is 360.
  /// </summary>
  static readonly int[] NEXT_FREE_COINS_EVENT_TIMES = new int[] { 0, 3, 5, 30, 60, 360 };

  static EventType _activeEvent = EventType.None;
  static List<EventType> _eventsList = new List<EventType>();

  static bool _isStarterPackBought = false;
  /// <summary>
  /// -1 means no video reward yet this session, so with totalPlayedThisLaunch at 0 the games-since
  /// gap in CheckVideoAdEvent starts at 1.
  /// </summary>
  static int _numGamesVideoLastShownAt = -1;
  /// <summary>
  /// Counts offers made since the last cooldown reset; CheckVideoAdEvent restarts the gap after
  /// three.
  /// </summary>
  static int _numVideoShow = 0;

  /// <summary>
  /// Returns None when the queue is empty.
  /// </summary>
  public static EventType currentEvent { get { return (_eventsList.Count > 0) ? _eventsList[0] : EventType.None; } }

  /// <summary>
  /// The subscriptions are made here, and isInitialized keeps OnApplicationPause from re-checking
  /// offers before this has run.
  /// </summary>
  void Awake() {
    _instance = this;

    _isStarterPackBought = PlayerPrefs.GetInt(PREF_NEWBIE_PACK_BOUGHT) == 1;

    AdsManager.didCompleteRewardedVideoEvent += GetVideoReward;
    NotificationLocalManager.scheduleNotificationsEvent += ScheudleFreeCoinsNotification;

    isInitialized = true;
  }

  /// <summary>
  /// Removes whatever is at the front first. The checks then run in the order starter pack, video,
  /// free coins. The last two insert at the front, so when all three qualify on an empty queue the
  /// order becomes FreeCoins, VideoAd, StarterPack.
  /// </summary>
  public static void CheckPossibleEvents() {
    if (instance._debugMode) Debug.Log("EventManager:CheckPossibleEvents()");

    if (currentEvent != EventType.None) {
      RemoveCurrentEvent();
    }

    CheckBuyStarterPackEvent();
    CheckVideoAdEvent();
    CheckFreeCoinsEvent();

    if (instance._debugMode) instance.PrintEventList();

    instance.StartCoroutine(instance.ShowEventButtonCoroutine());
  }

  /// <summary>
  /// None runs no offer but still switches to the Event state and hides the menu.
  /// </summary>
  public static void SetEvent(EventType aEvent) {
    if (instance._debugMode) Debug.Log(string.Format("EventManager:SetEvent({0})", aEvent));

    _activeEvent = aEvent;
    switch (_activeEvent) {
      case EventType.VideoAd: SetVideoAdEvent(); break;
      case EventType.StarterPack: SetStarterPackEvent(); break;
      case EventType.FreeCoins: SetFreeCoinsEvent(); break;
    }

    StateManager.Set(State.Event);
    UIMainMenu.Hide();
  }

  IEnumerator ShowEventButtonCoroutine() {
    UIEventButtons.Show(currentEvent);

    // Waits until the top bar exists and is active, plus one more frame, before toggling its event
    // button off.
    while (UITop.instance == null || !UITop.instance.gameObject.activeInHierarchy) {
      yield return null;
    }
    yield return null; // second frame needed for animate properly
    UITop.ToggleEventButton(false);
  }

  /// <summary>
  /// An event already queued is ignored and keeps its position, so a front insert does not move it
  /// forward.
  /// </summary>
  static void AddToEventList(EventType eventType, bool insertOnFront = false) {
    if (_eventsList.Contains(eventType)) {
      return;
    }

    if (insertOnFront) {
      _eventsList.Insert(0, eventType);
    }
    else {
      _eventsList.Add(eventType);
    }
  }

  static void RemoveFromEventList(EventType eventType) {
    if (!_eventsList.Contains(eventType)) {
      return;
    }

    // Checked before removal, so icons are hidden only when the removed entry was the one on
    // screen.
    bool currentEventRemoved = currentEvent == eventType;

    _eventsList.Remove(eventType);

    if (currentEventRemoved) {
      HideEventIcon();
    }
  }

  /// <summary>
  /// Unlike RemoveFromEventList this leaves the icons alone. On an empty queue currentEvent is None
  /// and nothing is removed.
  /// </summary>
  static void RemoveCurrentEvent() {
    _eventsList.Remove(currentEvent);
  }

  static void HideEventIcon() {
    UIEventButtons.HideAll();
  }


  /// <summary>
  /// Returns to the menu and re-evaluates, which also drops the current front entry.
  /// </summary>
  static void CancelEvent() {
    UIEventButtons.HideAll();
    UIMainMenu.Show();

    CheckPossibleEvents();
  }


  /// <summary>
  /// Chests collected so far, stored without sync. It drives the reward amount, the wait index and
  /// the reminder prompt.
  /// </summary>
  public static int freeCoinsCount { 
    get { return GameSaveManager.GetInt(GAMESAVE_FREE_COINS_COUNT, 0, true); } 
    set { GameSaveManager.SetInt(GAMESAVE_FREE_COINS_COUNT, value, true, SyncBehaviour.NoSync); }
  }

  /// <summary>
  /// An unset value reads as 100 seconds in the past, so a fresh save offers a chest at once. Times
  /// come from UnbiasedTime rather than the device clock.
  /// </summary>
  static System.DateTime _freeCoinsDateTime { 
    get {
      var tempDateTime = GameSaveManager.GetDateTime(GAMESAVE_FREE_COINS_DATE_TIME, default(System.DateTime), true);
      if (tempDateTime != default(System.DateTime)) return tempDateTime;

      return UnbiasedTime.Instance.Now().AddSeconds(-100);
    } 
    set { GameSaveManager.SetDateTime(GAMESAVE_FREE_COINS_DATE_TIME, value, true, SyncBehaviour.MannualSync); }
  }


  static void CheckFreeCoinsEvent() {
    if (instance._debugMode) Debug.Log(string.Format("EventManager:CheckFreeCoinsEvent - UnbiasedTime.Instance.Now={0}, _freeCoinsDateTime={1}",
      UnbiasedTime.Instance.Now(), _freeCoinsDateTime));

    if (UnbiasedTime.Instance.Now() > _freeCoinsDateTime) {
      AddToEventList(EventType.FreeCoins, true);
    }
  }

  static float _nextFreeCoinMinutes {
    get {
      if (freeCoinsCount >= NEXT_FREE_COINS_EVENT_TIMES.Length) return NEXT_FREE_COINS_EVENT_TIMES[NEXT_FREE_COINS_EVENT_TIMES.Length - 1];
      return NEXT_FREE_COINS_EVENT_TIMES[freeCoinsCount];
    }
  }

  /// <summary>
  /// Increments first, so the wait is looked up with the new count. For example, count 0 becomes 1
  /// and the next chest is due in 3 minutes.
  /// </summary>
  void WriteFreeCoinEvent() {
    freeCoinsCount++;
    _freeCoinsDateTime = UnbiasedTime.Instance.Now().AddMinutes(_nextFreeCoinMinutes);
  }

  /// <summary>
  /// The amount depends on the count before this chest. The first two chests give 120 and the 3rd
  /// and 4th give 100. Later ones give 20 to 60 with 70% chance, otherwise 70 to 120, because the
  /// int Random.Range excludes its max.
  /// </summary>
  static void SetFreeCoinsEvent() {
    var coins = 120;
    if (freeCoinsCount <= 3 && freeCoinsCount >= 2) {
      coins = 100;
    }
    else if (freeCoinsCount > 3) {
      var random = Random.value;
      if (random < 0.7f) {
        coins = Random.Range(2, 7) * 10;
      }
      else {
        coins = Random.Range(7, 13) * 10;
      }
    }

    // Recorded before the message is built so the text shows the next wait. The coins are credited
    // here, not when the box closes.
    instance.WriteFreeCoinEvent();

    // Counts up to 3 show minutes, higher counts show whole hours. For example, count 6 gives 360
    // minutes, shown as 6 hours.
    UIMessageBox.ShowSmallMessageBox(
      StringHelper.Localize("Received {0}", string.Empty + coins + "G") + "\n" +
      StringHelper.Localize("Free coins in {0}.", 
        (freeCoinsCount <= 3) ? StringHelper.Localize("{0} minutes", _nextFreeCoinMinutes) : StringHelper.Localize("{0} hours", Mathf.RoundToInt(_nextFreeCoinMinutes / 60f))),
      GetFreeCoins, true, coins);

    MoneyManager.AddCoins(coins, false);

    GameAnalytics.CoinsFreeChestBonus(coins);
    GameAnalytics.ShowFreeCoinsEvent(freeCoinsCount);
  }

  /// <summary>
  /// Runs when the reward box closes.
  /// </summary>
  static void GetFreeCoins() {
    CancelEvent();

    RemoveFromEventList(EventType.FreeCoins);

    // A reminder is offered only while notifications are off and from the 3rd chest on: always
    // right after the 3rd, afterwards with 15% chance.
    if (!NotificationLocalManager.isEnabled
      && freeCoinsCount >= 3
      && (freeCoinsCount == 3 || Random.value < 0.15f)) {
      UIMainMenu.Hide();

      UIMessageBox.ShowGeneralBox(
        StringHelper.Localize("Enable Reminder?"),
        "alarm",
        StringHelper.Localize("Remind for free coins in {0}?", (freeCoinsCount <= 3) ? 
          StringHelper.Localize("{0} minutes", _nextFreeCoinMinutes) : StringHelper.Localize("{0} hours", Mathf.RoundToInt(_nextFreeCoinMinutes / 60f))),
        StringHelper.Localize("Yes"),
        StringHelper.Localize("No"),
        EnableFreeCoinsNotification,
        UIMainMenu.Show);
    }
  }

  static void EnableFreeCoinsNotification() {
    NotificationLocalManager.Toggle();

    UIMainMenu.Show();
  }

  /// <summary>
  /// Handler for the notification scheduling event. The wait is measured on the unbiased clock and
  /// added to the device's DateTime.Now. A chest due in 30 unbiased minutes is therefore scheduled
  /// 30 minutes after the device's current time.
  /// </summary>
  void ScheudleFreeCoinsNotification() {
    if (_debugMode) Debug.Log("EventManager:ScheudleFreeCoinsNotification()");

    string[] titles = { "Free coins available NOW", "There is no FREE lunch, but you just got a FREE coin chest.", "Wow! Found a free coin chest in space! Come back collect it." };
    string alert = titles[Random.Range(0, 3)];
    string body = "Come back to collect free coins!";

    double waitingMinutes = (_freeCoinsDateTime - UnbiasedTime.Instance.Now()).TotalMinutes;
    System.DateTime notificationDateTime = System.DateTime.Now.AddMinutes(waitingMinutes);

    if (_instance._debugMode) Debug.Log(string.Format("EventManager:ScheduleFreeCoinsNotification - waitingMinutes={0}, DateTime.Now={1}, notificationDateTime={2}",
      waitingMinutes, System.DateTime.Now, notificationDateTime));

    // A chest that is already due gets a reminder one minute out with a different alert.
    if (waitingMinutes < 0) {
      notificationDateTime = System.DateTime.Now.AddMinutes(1);
      alert = "You forgot to collect free coins...";
    }

    NotificationLocalManager.ScheduleFixedTimeNotifications(StringHelper.Localize(alert), StringHelper.Localize(body), notificationDateTime, "SFX_Dinoeat.wav");
  }


  /// <summary>
  /// The chance falls with lifetime games: certain for 15 or fewer, half for 16 to 150, a quarter
  /// beyond that. Nothing is offered when billing is unavailable or the pack is already owned.
  /// </summary>
  private static void CheckBuyStarterPackEvent() {
    if (_eventsList.Contains(EventType.StarterPack)) {
      return;
    }

    bool canBuyStarterPack = BillingManager.isAvailable && !_isStarterPackBought;

    if (canBuyStarterPack) {
      float chance = 1;
      if (GameManager.totalPlayedAllTime > 15 && GameManager.totalPlayedAllTime <= 150) {
        chance = 0.5f;
      }
      else if (GameManager.totalPlayedAllTime > 150) {
        chance = 0.25f;
      }

      if (instance._debugMode) Debug.Log($"EventManager:CheckBuyStarterPackEvent - chance={chance}");

      // Random.value lies in [0,1], so a chance of 1 always passes.
      if (chance >= Random.value) {
        AddToEventList(EventType.StarterPack);
      }
    }
  }

  static void SetStarterPackEvent() {
    var removeAdsString = StringHelper.Localize("- Remove ads permanently");

    UIMessageBox.ShowGeneralBox(
    StringHelper.Localize("Starter Pack"),
    "basket",
    StringHelper.Localize("- A lv 4 ticket to redeem a night mode spaceship") + '\n' +
      StringHelper.Localize("- Extra {0} coins", Constants.NEWBIE_PACK_COINS)+ '\n' +
      removeAdsString,
    BillingManager.GetProductPriceString(PRODUCT_ID_NEWBIE_PACK),
    StringHelper.Localize("Cancel"),
    BuyStarterPack,
    CancelEvent);

    GameAnalytics.ShowBuyStarterPackEvent();
  }

  /// <summary>
  /// The entry is removed as soon as the purchase starts, before either result callback runs.
  /// </summary>
  static void BuyStarterPack() {
    BillingManager.Purchase(PRODUCT_ID_NEWBIE_PACK, OnIAPStarterPackSucceed, OnIAPStarterPackFailed);

    RemoveFromEventList(EventType.StarterPack);
  }

  /// <summary>
  /// Sets the PlayerPrefs flag and the static flag so CheckBuyStarterPackEvent stops offering the
  /// pack.
  /// </summary>
  public static void OnIAPStarterPackSucceed() {
    TokenManager.GetTokenItemByRank(45).EarnToken();
    MoneyManager.AddCoins(Constants.NEWBIE_PACK_COINS, false);

    GameAnalytics.CoinsNewbiePackBonus(Constants.NEWBIE_PACK_COINS);

    UIMessageBox.ShowSmallMessageBox(
      StringHelper.Localize("Received {0}", StringHelper.Localize("a lv {0} ticket", 4)) + '\n' +
      StringHelper.Localize("Received {0} {1}", Constants.NEWBIE_PACK_COINS, StringHelper.Localize("Coins")) + '\n' +
      StringHelper.Localize("Ads removed permanently"),
      CancelEvent, true, 20);

    PlayerPrefs.SetInt(PREF_NEWBIE_PACK_BOUGHT, 1);
    _isStarterPackBought = true;

    AdsManager.RemoveAds();

    GameAnalytics.IAPNewbiePack();
  }
  static void OnIAPStarterPackFailed() {
    CancelEvent();
  }


  /// <summary>
  /// After three offers the counter resets and the gap restarts from the previous game, and no
  /// offer is made on that call. Otherwise a video is offered once an ad is ready and
  /// REWARD_VIDEO_TOTAL_GAMES_TO_SHOW games have passed since the last reward.
  /// </summary>
  static void CheckVideoAdEvent() {
    if (_eventsList.Contains(EventType.VideoAd)) {
      return;
    }

    if (_numVideoShow >= 3) {
      _numVideoShow = 0;
      _numGamesVideoLastShownAt = GameManager.totalPlayedThisLaunch - 1;
    }
    else if (AdsManager.isRewardedVideoAvailable && (GameManager.totalPlayedThisLaunch - _numGamesVideoLastShownAt) >= Constants.REWARD_VIDEO_TOTAL_GAMES_TO_SHOW) {
      _numVideoShow++;
      AddToEventList(EventType.VideoAd, true);
    }
  }

  static void SetVideoAdEvent() {
    AdsManager.ShowRewardedVideoAd();

    GameAnalytics.ShowRewardedVideoAdEvent();
  }

  /// <summary>
  /// Handler for a completed rewarded video. It credits coins, shows a box whose close runs
  /// CancelEvent, and restarts the game gap from the current game.
  /// </summary>
  void GetVideoReward() {
    StateManager.Set(State.Event);
    MoneyManager.AddCoins(Constants.VIDEO_REWARD_COINS, false);
    GameAnalytics.CoinsVideoAdBonus(Constants.VIDEO_REWARD_COINS);

    UIMessageBox.ShowSmallMessageBox(
      StringHelper.Localize("Received {0}", string.Empty + Constants.VIDEO_REWARD_COINS + "G"),
      CancelEvent, true, Constants.VIDEO_REWARD_COINS);

    _numGamesVideoLastShownAt = GameManager.totalPlayedThisLaunch;
    RemoveFromEventList(EventType.VideoAd);
  }


  /// <summary>
  /// On resume in the main menu the offers are re-evaluated, so a chest that came due while paused
  /// can appear.
  /// </summary>
  void OnApplicationPause(bool paused) {
    if (!paused && isInitialized && StateManager.Compare(State.MainMenu)) {
      CheckPossibleEvents();
    }
  }


  [ContextMenu("Print Event List")]
  void PrintEventList() {
    if (!Application.isPlaying) {
      Debug.LogError("Please run this when the game is playing.");
      return;
    }

    Debug.Log(_eventsList.Count + " events:");
    foreach(EventType ev in _eventsList) {
      Debug.Log(ev.ToString());
    }

    Debug.Log("currentEvent=" + currentEvent);
  }

  /// <summary>
  /// Makes the next chest due immediately, for testing in the editor.
  /// </summary>
  [ContextMenu("Reset Free Coins Event Time")]
  public void ResetFreeCoinsEventTime() {
    if (!Application.isPlaying) {
      Debug.Log("Please run while game is playing");
      return;
    }
    _freeCoinsDateTime = UnbiasedTime.Instance.Now();
  }

  /// <summary>
  /// Clears the chest count and makes the next chest due now.
  /// </summary>
  [ContextMenu("Reset Free Coins Event Count")]
  public void ResetFreeCoinsEventCount() {
    if (!Application.isPlaying) {
      Debug.Log("Please run while game is playing");
      return;
    }
    freeCoinsCount = 0;
    ResetFreeCoinsEventTime();
  }
}
