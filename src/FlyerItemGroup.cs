/*
 * Collects flyers that share a rank or an unlock key, for prize draws and ownership progress. The
 * constructor registers the group in one of FlyerDatabase's static registries, so creating a
 * second group with the same rank or key throws. FlyerItem parsing adds the members. AddMember
 * keeps ownedAll and ownedCount up to date as members arrive, and UpdateOwnedFlag recomputes both
 * from save data. The random helpers use UnityEngine.Random.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyerItemGroup
{
    #region Group Members
    public string unlockKey { get; private set; }
    public bool ownedAll { get; private set; }
    public int ownedCount { get; private set; }
    public int drawChance = 10;
    public int rank = -1;

    /// <summary>
    /// A ranked group shows its rank as a localized seconds label; any other group shows its raw
    /// unlock key.
    /// </summary>
    public string name
    {
        get
        {
            if (rank > 0)
            {
                return StringHelper.Localize("{0} seconds", rank);
            }

            return unlockKey;
        }
    }

    private List<FlyerItem> _members = new List<FlyerItem>();
    public int memberCount { get { return _members.Count; } }

    public bool isRankPrize { get { return rank != -1; } }
    public bool isClawPrize { get { return rank == -1 && FlyerItem.CheckUnlockKeyClaw(unlockKey); } }
    public bool isLikeOrRatePrize { get { return rank == -1 && FlyerItem.CheckLikeOrRateKey(unlockKey); } }
    /// <summary>
    /// True for any unlock-key group that is not a claw, like or rate group.
    /// </summary>
    public bool isExtraPrize { get { return rank == -1 && !isLikeOrRatePrize && !isClawPrize; } }
    #endregion

    public FlyerItemGroup(int rnk, string uKey)
    {
        rank = rnk;
        unlockKey = uKey;

        #region Set DrawChance
        // Only ranks 15 through 55 in steps of ten get a nonzero weight. Any other rank, including
        // -1, gets 0, so the initializer of 10 is always overwritten.
        switch (rnk)
        {
            case 15:
                drawChance = 50; break;
            case 25:
                drawChance = 40; break;
            case 35:
                drawChance = 5; break;
            case 45:
                drawChance = 4; break;
            case 55:
                drawChance = 1; break;
            default:
                drawChance = 0; break;
        }
        #endregion

        #region Add To Group Dictionary
        // Starts true so that an empty group counts as fully owned; AddMember clears it at the
        // first unowned member.
        ownedAll = true;
        if (rank > 0)
        {
            FlyerDatabase.AddFlyerItemGroupByRank(this);
        }
        else
        {
            FlyerDatabase.AddFlyerItemGroupByUnlockKey(this);
        }
        #endregion
    }

    public List<FlyerItem> members { get { return _members; } }

    public void AddMember(FlyerItem newMember)
    {
        _members.Add(newMember);
        if (!newMember.isOwned)
        {
            ownedAll = false;
        }
        else
        {
            ownedCount++;
        }
    }

    /// <summary>
    /// Recounts fully from save state. This is needed after any ownership change, because AddMember
    /// only accounts for members as they are added.
    /// </summary>
    public void UpdateOwnedFlag()
    {
        ownedAll = true;
        ownedCount = 0;
        for (int i = 0; i < _members.Count; i++)
        {
            FlyerItem member = _members[i];
            if (!member.isOwned)
            {
                ownedAll = false;
            }
            else
            {
                ownedCount++;
            }
        }
    }

    /// <summary>
    /// Draws count distinct members without replacement, and each pick appears duplicateCount + 1
    /// times in a row. For example, count 2 and duplicateCount 1 on A, B, C can give [B, B, A, A].
    /// If count exceeds memberCount, indexing the emptied list throws.
    /// </summary>
    public List<FlyerItem> GetRandomFlyerItems(int count, int duplicateCount = 0)
    {
        List<FlyerItem> remainingItems = new List<FlyerItem>();
        remainingItems.AddRange(_members);

        List<FlyerItem> result = new List<FlyerItem>();
        for (int i = 0; i < count; i++)
        {
            int randInt = Random.Range(0, remainingItems.Count);
            FlyerItem item = remainingItems[randInt];

            if (duplicateCount > 0)
            {
                for (int j = 0; j < duplicateCount; j++)
                {
                    result.Add(item);
                }
            }

            result.Add(item);
            remainingItems.Remove(item);
        }

        return result;
    }

    /// <summary>
    /// Null for an empty group and for one whose members are all owned.
    /// </summary>
    public FlyerItem GetRandomUnownedItem()
    {
        if (_members.Count <= 0)
        {
            return null;
        }

        List<FlyerItem> unOwnedItems = new List<FlyerItem>();
        for (int i = 0; i < _members.Count; i++)
        {
            FlyerItem item = _members[i];
            if (!item.isOwned)
            {
                unOwnedItems.Add(item);
            }
        }

        if (unOwnedItems.Count <= 0)
        {
            return null;
        }

        int randIndex = Random.Range(0, unOwnedItems.Count);
        return unOwnedItems[randIndex];
    }

    public FlyerItem GetRandomItem()
    {
        if (_members.Count <= 0)
        {
            return null;
        }

        int randIndex = Random.Range(0, _members.Count);
        return _members[randIndex];
    }

    public override string ToString()
    {
        return string.Format("[FlyerItemGroup: rank={0}, unlockKey={1}, ownedAll={2}, ownedCount={3}, memberCount={4}]",
            rank,
            unlockKey,
            ownedAll,
            ownedCount,
            memberCount);
    }
}
