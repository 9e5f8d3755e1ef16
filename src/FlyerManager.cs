/*
 * Tracks the player's ships: which one is equipped, how many are owned, unlocking them with tokens
 * and spawning their prefabs. The equipped id and the list of owned but never equipped ships are
 * read lazily from PlayerPrefs into static fields and written back on each change. SetFlyer ties
 * these together: it spawns and equips the prefab through InstantiateFlyer, then saves the id and
 * clears its new-ship mark.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FlyerManager {
  const string PATH_PREFABS_SHIPS = "Prefabs/Ships/";

  public const string PREF_CURRENT_FLYER_ID = "CurrentFlyerId";
  public const string PREFS_UNEQUIPPED_NEW_SHIPS = "FlyerUnequippedOwnedShip";


  /// <summary>
  /// -1 marks the cache as not yet loaded; PlayerPrefs.GetInt yields 0 when the key is missing.
  /// </summary>
  static int _currentFlyerId = -1;
  static int currentFlyerId {
    get {
      if (_currentFlyerId == -1) {
        _currentFlyerId = PlayerPrefs.GetInt(PREF_CURRENT_FLYER_ID);
      }

      return _currentFlyerId;
    }
    set {
      _currentFlyerId = value;
      PlayerPrefs.SetInt(PREF_CURRENT_FLYER_ID, value);
    }
  }

  /// <summary>
  /// Falls back to the item with id 3 when the saved id finds no item.
  /// </summary>
  public static FlyerItem currentFlyerItem {
    get {
      var item = FlyerDatabase.GetItem(currentFlyerId);
      if (item == null) {
        return FlyerDatabase.GetItem(3); //ssmrg-2 is default
      }
      else {
        return FlyerDatabase.GetItem(currentFlyerId);
      }
    }
    set {
      currentFlyerId = value.id;
    }
  }

  /// <summary>
  /// Fetched from the database on every access, so the counts reflect current ownership.
  /// </summary>
  static List<FlyerItem> _flyers { get { return DatabaseManager.GetItems<FlyerItem>(); } }

  public static string currentFlyerName {
    get {
      if (currentFlyerItem != null) {
        return currentFlyerItem.name;
      }
      return string.Empty;
    }
  }

  public static int numOwned { get { return _flyers.Count(i => i.isOwned); } }
  /// <summary>
  /// The default ship is owned from the start, so it is subtracted.
  /// </summary>
  public static int numUnlocked { get { return numOwned - 1; } } //because default flyer is not counted
  public static int numCombosUnlocked { get { return _flyers.Count(i => i.isComboAvaliable); } }

  public static bool HasUnownedFlyers(int rank) {
    return _flyers.Count(i => i.rank == rank && !i.isOwned) > 0;
  }

  /// <summary>
  /// Unlocks only when SpendToken succeeds for the ship's rank. Returns false on null or when the
  /// token could not be spent.
  /// </summary>
  public static bool BuyFlyerSkin(FlyerItem item) {
    if (item == null) {
      Debug.LogError("FlyerSkinManager:ByFlyerSkin - Given flyer item is null.");
      return false;
    }

    bool enoughToken = TokenManager.SpendToken(item.rank);

    if (enoughToken) {
      item.Unlock();
      GameAnalytics.RedeemShipSkinEvent(item.name);
    }

    return enoughToken;
  }

  /// <summary>
  /// Unlocks without spending any tokens.
  /// </summary>
  public static bool UnlockFlyer(FlyerItem item) {
    if (item == null) {
      Debug.LogError("FlyerSkinManager:ByFlyerSkin - Given flyer item is null.");
      return false;
    }

    item.Unlock();

    return true;
  }


  public static void UpdateFlyerItemGroup(int rank) {
    var flyerItemGorup = FlyerDatabase.GetFlyerItemGroupByRank(rank);

    if (flyerItemGorup != null) {
      flyerItemGorup.UpdateOwnedFlag();
    }
  }

  public static void UpdateAllFlyerItemGroups() {
    foreach (var flyerItemGorup in FlyerDatabase.GetAllRankFlyerItemGroups()) {
      flyerItemGorup.UpdateOwnedFlag();
    }
    foreach (var flyerItemGorup in FlyerDatabase.GetAllUnlockKeyFlyerItemGroups()) {
      flyerItemGorup.UpdateOwnedFlag();
    }
  }


  /// <summary>
  /// With saveAsCurrentFlyer false the ship is only spawned and equipped, not saved as the current
  /// choice.
  /// </summary>
  public static void SetFlyer(FlyerItem item, bool saveAsCurrentFlyer = true) {
    var tempGO = InstantiateFlyer(item);
    SpaceShip equippedSpaceShip = tempGO.GetComponent<SpaceShip>();
    if (equippedSpaceShip != null) {
      equippedSpaceShip.Equip();
    }

    if (!saveAsCurrentFlyer) return;

    currentFlyerItem = item;

    RemoveUnequippedNewShips(item.id);
  }


  /// <summary>
  /// Looks in Prefabs/Ships/&lt;name&gt;, then Prefabs/Ships/&lt;unlockKey&gt;/&lt;name&gt;, so a
  /// ship named A with key B is found at Prefabs/Ships/B/A. If both miss, the SSMRG-2 prefab is
  /// spawned instead. A new instance is returned in every case.
  /// </summary>
  public static GameObject InstantiateFlyer(FlyerItem item) {
    var assetPath = PATH_PREFABS_SHIPS + item.name;
    GameObject flyerGO = Resources.Load<GameObject>(assetPath);
    if (flyerGO == null) {
      assetPath = PATH_PREFABS_SHIPS + item.unlockKey + '/' + item.name;
      flyerGO = Resources.Load<GameObject>(assetPath);
    }

    if (flyerGO == null) {
      Debug.LogError("FlyerSkinManager:SetCurrentFlyerSkin - Prefab missing at 'Resource/" + assetPath + "', use default ship.");

      flyerGO = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Ships/SSMRG-2"));
    }
    else {
      flyerGO = Object.Instantiate(flyerGO);
    }

    return flyerGO;
  }


  /// <summary>
  /// Ids of owned ships not yet equipped, loaded once and rewritten as a whole array on each
  /// change. Add does not check for an existing id, and Remove drops one occurrence.
  /// </summary>
  static List<int> _unequippedNewShips;
  static List<int> unequippedNewShips {
    get {
      if (_unequippedNewShips == null) {
        _unequippedNewShips = new List<int>(PlayerPrefsX.GetIntArray(PREFS_UNEQUIPPED_NEW_SHIPS));
      }

      return _unequippedNewShips;
    }
  }
  public static bool hasUneqippedNewShip { get { return unequippedNewShips.Count > 0; } }
  public static bool CheckUnequippedNewShips(int id) {
    return unequippedNewShips.Contains(id);
  }
  public static void AddUnequippedNewShips(int id) {
    unequippedNewShips.Add(id);
    SetUnequippedNewShips();
  }
  public static void RemoveUnequippedNewShips(int id) {
    unequippedNewShips.Remove(id);
    SetUnequippedNewShips();
  }
  static void SetUnequippedNewShips() {
    PlayerPrefsX.SetIntArray(PREFS_UNEQUIPPED_NEW_SHIPS, unequippedNewShips.ToArray());
  }
}
