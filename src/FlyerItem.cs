/*
 * Represents one flyer row from the flyer CSV, together with lookups for its ownership, combo and
 * sprite. FeedData fills the fields in column order. On success it adds the item to the
 * FlyerItemGroup for its rank or unlock key, creating the group when none is registered. Ownership
 * is stored in the saved int list GAME_SAVE_OWNED_SHIPS, not in the item, so isOwned, isNew and
 * the group counts read through GameSaveManager. Unlock writes to that list and then refreshes the
 * group.
 */
using System;
using System.Text;
using UnityEngine;

public class FlyerItem : DatabaseItem
{
    public const string GAME_SAVE_OWNED_SHIPS = "ownedShips";

    private const string PATH_FLYER_SPRITE = "FlyerSprites/";

    // Private member fields
    private Sprite _sprite;

    // General spec. parameters
    public virtual int id { get; protected set; }
    public virtual string name { get; protected set; }
    public virtual string spriteName { get; protected set; }
    public virtual string description { get; protected set; }
    public ShipComboData combo { get; private set; }
    public int clawMachineIndexRange { get; private set; }
    public virtual int rank { get; protected set; }
    public virtual string unlockKey { get; protected set; }
    public virtual bool isOwnedOnDefault { get; protected set; }
    public virtual float scale { get; protected set; }
    public virtual float bulletMultiplier { get; protected set; }
    /// <summary>
    /// Default-owned ships count as owned without a save entry; any other ship is owned when its id
    /// is in the saved list. Setting false on a default-owned ship still reads back true.
    /// </summary>
    public virtual bool isOwned
    {
        get
        {
            if (isOwnedOnDefault)
                return true;
            else
                return GameSaveManager.GetIntList(GAME_SAVE_OWNED_SHIPS, 0, 0, true).Contains(id);
        }
        protected set
        {
            if (value)
                GameSaveManager.AddIntList(GAME_SAVE_OWNED_SHIPS, id, true, SyncBehaviour.MannualSync);
            else
                GameSaveManager.RemoveIntList(GAME_SAVE_OWNED_SHIPS, id, true, SyncBehaviour.MannualSync);
        }
    }

    public virtual bool hasCombo { get { return combo != null; } }
    public virtual bool hasLockedCombo { get { return combo != null && !combo.isUnlocked; } }
    public virtual bool isComboAvaliable { get { return combo != null && combo.isUnlocked; } }
    /// <summary>
    /// When the combo is unlocked, the name goes into a Mega format. A raw name containing a space
    /// uses "Mega {0}", while a single word uses "Mega{0}" and so joins the prefix.
    /// </summary>
    public string localizedName
    {
        get
        {
            if (isComboAvaliable)
            {
                if (name.Contains(" ")) { return StringHelper.Localize("Mega {0}", StringHelper.Localize(name)); }
                else { return StringHelper.Localize("Mega{0}", StringHelper.Localize(name)); }
            }
            else { return StringHelper.Localize(name); }
        }
    }

    /// <summary>
    /// Cached after the first success. It tries FlyerSprites/&lt;spriteName&gt; and then
    /// FlyerSprites/&lt;unlockKey&gt;/&lt;spriteName&gt;; on failure it logs, returns null and
    /// tries both paths again on the next get.
    /// </summary>
    public virtual Sprite sprite
    {
        get
        {
            if (_sprite == null)
            {
                _sprite = Resources.Load<Sprite>(PATH_FLYER_SPRITE + spriteName);
            }
            if (_sprite == null)
            {
                _sprite = Resources.Load<Sprite>(PATH_FLYER_SPRITE + unlockKey + "/" + spriteName);
            }
            if (_sprite == null)
            {
                Debug.LogError(string.Format("FlyerItem:sprite - Can't load sprite for item {0}", spriteName));
                return null;
            }

            return _sprite;
        }
    }

    // Advanced specitic
    public bool isRankShip { get { return rank != -1; } }
    public bool isClawShip { get { return rank == -1 && CheckUnlockKeyClaw(unlockKey); } }
    public bool isLikeOrRateShip { get { return rank == -1 && CheckLikeOrRateKey(unlockKey); } }

    /// <summary>
    /// Like and rate ships count as new until they are owned. Other ships count as new only once
    /// owned and while FlyerManager still lists their id as unequipped, which Unlock sets up.
    /// </summary>
    public bool isNew
    {
        get
        {
            if (isLikeOrRateShip)
            {
                return !isOwned;
            }
            else
            {
                if (isOwned)
                {
                    return FlyerManager.CheckUnequippedNewShips(id);
                }
                else
                {
                    return false;
                }
            }
        }
    }

    public static bool CheckLikeOrRateKey(string key)
    {
        return key == "LIKE" || key == "RATE";
    }

    public static bool CheckUnlockKeyClaw(string key)
    {
        return key == "CLAW";
    }

    /// <summary>
    /// Reads the cells in order: id, name, spriteName, description, combo requirement, combo cost,
    /// rank-or-unlock-key, clawMachineIndexRange, isOwnedOnDefault, scale, bulletMultiplier. Cells
    /// read behind an n &gt; i guard fall back to -1, empty, false or 1 when absent.
    /// </summary>
    public override bool FeedData(string[] data)
    {
        int i = 0;
        int n = data.Length;
        id = n > i ? DatabaseHelper.GetInt(data[i++], -1) : -1;
        name = n > i ? data[i++] : string.Empty;
        spriteName = n > i ? data[i++] : string.Empty;
        description = n > i ? data[i++] : string.Empty;
        // Arguments are evaluated left to right, so cell 4 is the requirement and cell 5 the cost.
        // Neither read has a length guard, so a row needs at least six cells.
        combo = CreateComboData(data[i++], data[i++], this);
		
        // One cell has two uses: when it yields a rank of -1, its text is kept as unlockKey for
        // the CLAW, LIKE and RATE checks. Ranked rows leave unlockKey unset, and i moves past the
        // cell only after both reads.
        rank = n > i ? DatabaseHelper.GetInt(data[i], -1) : -1;
        if (rank == -1)
        {
            unlockKey = n > i ? data[i] : string.Empty;
        }
        i++;
        clawMachineIndexRange = DatabaseHelper.GetInt(data[i++], 0);

        isOwnedOnDefault = n > i ? DatabaseHelper.GetBool(data[i++]) : false;
        scale = n > i ? DatabaseHelper.GetFloat(data[i++], 1f) : 1f;
        bulletMultiplier = n > i ? DatabaseHelper.GetFloat(data[i++], 1f) : 1f;

        // An unlock-key ship without a key is rejected without any log, before the corruption
        // check runs.
        if (rank == -1)
        {
            if (string.IsNullOrEmpty(unlockKey))
            {
                return false;
            }
        }

        // Debug
        if (id == -1 || string.IsNullOrEmpty(name)
             || string.IsNullOrEmpty(spriteName)
             || string.IsNullOrEmpty(description))
        {
            Debug.LogError(string.Format("FlyerItem:FeedData - Get corrupted data when create item id: {1}", GetType().ToString(), id.ToString()));
            return false;
        }

        // Grouping happens only after every check passes, so a rejected row never joins a group.
        // Owned state is counted from save data as each member is added.
        FlyerItemGroup group = FlyerDatabase.GetFlyerItemGroup(rank, unlockKey);
        if (group == null)
        {
            group = new FlyerItemGroup(rank, unlockKey);
        }
        group.AddMember(this);

        return true;
    }

    /// <summary>
    /// The save entry must be written before UpdateOwnedFlag recounts the group, otherwise this
    /// ship would be counted as unowned.
    /// </summary>
    public virtual void Unlock()
    {
        isOwned = true;
        FlyerItemGroup group = FlyerDatabase.GetFlyerItemGroup(rank, unlockKey);
        if (group != null)
        {
            group.UpdateOwnedFlag();
        }
        FlyerManager.AddUnequippedNewShips(id);
    }

    /// <summary>
    /// Returns null for an empty requirement cell, or when splitting on '=' gives fewer than two
    /// parts. The cost cell is passed on as it is.
    /// </summary>
    private ShipComboData CreateComboData(string data, string dataCost, FlyerItem belongTo)
    {
        if (data == string.Empty || belongTo == null)
        {
            return null;
        }

        string[] rawReq = StringHelper.GetStringArrayBy(data, "=");
        if (rawReq.Length < 2)
        {
            return null;
        }

        return new ShipComboData(data, dataCost, belongTo);
    }

    public void CreatePreComboRequirment()
    {
        if (combo != null)
        {
            combo.CreatePreRequirements();
        }
    }

    public override string ToString()
    {
        return string.Format("[FlyerItem: id={0}, name={1}, spriteName={2}, description={3}, rank={4}, isOwnedOnDefault={5}, hasOwned={6}, sprite={7}]",
            id,
            name,
            spriteName,
            description,
            rank,
            isOwnedOnDefault,
            isOwned,
            sprite);
    }

    public void PrintComboRequirements()
    {
        if (combo == null)
        {
            return;
        }

        ComboReqirement req = combo.requirement;
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        CreateReqirementString(ref sb, req);
        sb.Append("{Cost: " + combo.cost.ToString() + "}");
        sb.Append("},");
        Debug.Log(sb.ToString());
    }

    /// <summary>
    /// Recursive: it appends the required ids, then each pre-requirement nested in braces. For
    /// example, ids 3 and 7 with no pre-requirements produce {RequireID:3, 7},.
    /// </summary>
    private void CreateReqirementString(ref StringBuilder sb, ComboReqirement r)
    {
        if (r != null)
        {
            sb.Append("{RequireID:");
            for (int i = 0; i < r.reqiredIDs.Count; i++)
            {
                sb.Append(r.reqiredIDs[i]);
                if (i < r.reqiredIDs.Count - 1)
                {
                    sb.Append(", ");
                }
            }
            sb.Append("},");

            if (r.preReqirements != null)
            {
                sb.Append("{Pre-Requirment:");
                for (int i = 0; i < r.preReqirements.Count; i++)
                {
                    CreateReqirementString(ref sb, r.preReqirements[i]);
                    if (i < r.preReqirements.Count - 1)
                    {
                        sb.Append(", ");
                    }
                }
                sb.Append("},");
            }
        }
    }
}
