/*
 * Holds the flyer rows loaded from the FlyerDatabase resource, with linear lookups by id, name or
 * unlock key. Two static registries sort flyers into FlyerItemGroups, by rank when it is above 0
 * and by unlock key otherwise. The FlyerItemGroup constructor fills these registries while
 * FlyerItem.FeedData parses rows, and nothing here clears them. The static helpers reach the
 * instance through DatabaseManager and are used for random prize draws and ownership checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyerDatabase : Database<FlyerItem>
{
    protected override string filenameDatabase { get { return "FlyerDatabase"; } }

    /// <summary>
    /// Static, so every instance shares it. Entries arrive as a side effect of parsing, through the
    /// FlyerItemGroup constructor.
    /// </summary>
    private static Dictionary<int, FlyerItemGroup> _flyerItemGroupsDictByRank = new Dictionary<int, FlyerItemGroup>();
    private static Dictionary<string, FlyerItemGroup> _flyerItemGroupsDictByUnlockKey = new Dictionary<string, FlyerItemGroup>();

    public override void PrintDatabase()
    {
        base.PrintDatabase();
        Debug.Log(@"Flyer Database:");
        foreach (FlyerItem item in _items)
        {
            Debug.Log(item);
        }
    }

    /// <summary>
    /// DatabaseManager.Init calls this after the whole file is read, so every flyer row is loaded
    /// before combo pre-requirements are built.
    /// </summary>
    public override void PostDatabaseCreated()
    {
        foreach (FlyerItem item in _items)
        {
            item.CreatePreComboRequirment();
        }
    }


    #region Get Item Methods

    public static FlyerItem GetItem(int id)
    {
        // Goes through the registered instance. If the manager holds no FlyerDatabase, the cast
        // gives null and the call throws.
        return (DatabaseManager.GetDatabase<FlyerItem>() as FlyerDatabase).GetItemById(id);
    }

    /// <summary>
    /// Scans in list order and returns the first item with this id, or null.
    /// </summary>
    public FlyerItem GetItemById(int id)
    {
        foreach (FlyerItem item in _items)
        {
            if (item.id == id)
                return item;
        }
        return null;
    }

    public static FlyerItem GetItem(string flyerName)
    {
        return (DatabaseManager.GetDatabase<FlyerItem>() as FlyerDatabase).GetFlyerItemByName(flyerName);
    }

    public FlyerItem GetFlyerItemByName(string flyerName)
    {
        foreach (FlyerItem item in _items)
        {
            if (item.name == flyerName)
                return item;
        }
        return null;
    }

    public FlyerItem GetFlyerItemByUnlockKey(string unlockKey)
    {
        foreach (FlyerItem item in _items)
        {
            if (item.unlockKey == unlockKey)
                return item;
        }
        return null;
    }
    #endregion

    #region Group Mangement

    public static void AddFlyerItemGroupByRank(FlyerItemGroup newGroup)
    {
        // Dictionary.Add throws on a repeated rank; FlyerItem.FeedData looks the group up first so
        // that an existing group is reused.
        _flyerItemGroupsDictByRank.Add(newGroup.rank, newGroup);
    }

    public static void AddFlyerItemGroupByUnlockKey(FlyerItemGroup newGroup)
    {
        _flyerItemGroupsDictByUnlockKey.Add(newGroup.unlockKey, newGroup);
    }

    #endregion

    #region Get Group Methods

    /// <summary>
    /// Unlike GetFlyerItemGroupByRank, this indexes directly, so an unregistered rank throws
    /// KeyNotFoundException. It returns null when every member is owned.
    /// </summary>
    public static FlyerItem GetRandomUnownedItemFromRankGroup(int rank)
    {
        return _flyerItemGroupsDictByRank[rank].GetRandomUnownedItem();
    }

    public static FlyerItemGroup GetFlyerItemGroupByRank(int rank)
    {
        if (rank > 0)
        {
            if (_flyerItemGroupsDictByRank.ContainsKey(rank))
            {
                return _flyerItemGroupsDictByRank[rank];
            }
        }

        return null;
    }

    public static FlyerItemGroup GetFlyerItemGroupByUnlockKey(string unlockKey)
    {
        if (!string.IsNullOrEmpty(unlockKey))
        {
            if (_flyerItemGroupsDictByUnlockKey.ContainsKey(unlockKey))
            {
                return _flyerItemGroupsDictByUnlockKey[unlockKey];
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same split as the FlyerItemGroup constructor: a rank above 0 selects the rank
    /// registry, and anything else selects the unlock-key registry. For example, rank 25 looks up
    /// 25, while rank -1 with key CLAW looks up CLAW.
    /// </summary>
    public static FlyerItemGroup GetFlyerItemGroup(int rank, string unlockKey)
    {
        if (rank > 0)
        {
            return GetFlyerItemGroupByRank(rank);
        }
        else
        {
            return GetFlyerItemGroupByUnlockKey(unlockKey);
        }
    }
    #endregion

    /// <summary>
    /// Picks uniformly among unlock-key groups and redraws until the pick is a claw prize; the loop
    /// ends only once such a group is drawn.
    /// </summary>
    public static FlyerItemGroup GetRandomClawGroup()
    {
        if (_flyerItemGroupsDictByUnlockKey.Count == 0)
        {
            return null;
        }

        FlyerItemGroup g = null;
        List<FlyerItemGroup> groups = new List<FlyerItemGroup>(_flyerItemGroupsDictByUnlockKey.Values);

        while (true)
        {
            g = groups[Random.Range(0, groups.Count)];
            if (g.isClawPrize)
            {
                break;
            }
        }

        return g;
    }


    public static List<FlyerItemGroup> GetAllRankFlyerItemGroups()
    {
        return new List<FlyerItemGroup>(_flyerItemGroupsDictByRank.Values);
    }

    public static List<FlyerItemGroup> GetAllUnlockKeyFlyerItemGroups()
    {
        return new List<FlyerItemGroup>(_flyerItemGroupsDictByUnlockKey.Values);
    }

    /// <summary>
    /// Only ships with rank above 0 count, so unlock-key ships never make this false. Null entries
    /// are skipped.
    /// </summary>
    public bool isOwnedAllShip
    {
        get
        {
            for (int i = 0; i < items.Count; i++)
            {
                FlyerItem item = items[i];
                if (item != null)
                {
                    if (!item.isOwned && item.rank > 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
