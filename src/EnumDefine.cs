/// <summary>
/// Enums shared across the program for app and screen states, game worlds, combo levels and shop
/// kinds.
/// </summary>
public enum State
{
    None,
    MainMenu,
    Tutorial,
    GameMode,
    Intro,
    Gaming,
    SingleEnding,
    Setting,
    Expansion,
    Shop,
    ClawMachine,
    Leaderboards,
    LanMainMenu,
    LanLobby,
    LanGame,
    LanGameEnding,
    Event,
    HouseAd,
    VideoAd,
    InterstitialAd,
    TransitionScene
}

public enum World
{
    Original = 0,
    Ocean,
    Chinese,
    BigBang,
    BulletHell,
    LaserChallenge,
    Kills,
    /// <summary>
    /// With Original at 0, this value is 7, the number of worlds declared before it.
    /// </summary>
    _LastDoNotUse
}

public enum ComboLevel
{
    /// <summary>
    /// Numbering starts at 1, so Medium is 2, High is 3, and 0 names no level.
    /// </summary>
    Low = 1,
    Medium,
    High
}

public enum ShopType
{
    None = 0,
    FlyerShop,
    CoinShop,
    WeaponShop
}
