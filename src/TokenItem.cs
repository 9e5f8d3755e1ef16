/*
 * Represents a token row (id, rank, product id) along with how many of that token are owned. The
 * count lives in a saved int list at index id - 1, so ids are treated as 1-based, and it is cached
 * in _numOwned after the first read. EarnToken and SpendToken go through the private setter, which
 * writes the whole list back to the save.
 */
using UnityEngine;

public class TokenItem : DatabaseItem
{
    private const string GAME_SAVE_OWNED_TOKENS = "ownedTokens";
    private const string PREF_TOKENS_OWNSHIP = "TokenItemOwn";

    // Private member fields
    private int _numOwned = -1;

    // Specification properties
    public virtual int id { get; protected set; }
    public virtual int rank { get; protected set; }
    public virtual string productId { get; protected set; }
    public virtual int numOwned
    {
        get
        {
            // -1 means the count has not been read yet. A list shorter than id reads as 0: for id
            // 3, a two-entry list gives 0 and a three-entry list gives token_list[2].
            if (_numOwned == -1)
            {
                var token_list = GameSaveManager.GetIntList(GAME_SAVE_OWNED_TOKENS, 0, 5, false);

                if (token_list == null || token_list.Count < id)
                {
                    _numOwned = 0;
                }
                else
                {
                    _numOwned = token_list[id - 1];
                }
            }
            return _numOwned;
        }
        private set
        {
            _numOwned = value;
            var token_list = GameSaveManager.GetIntList(GAME_SAVE_OWNED_TOKENS, 0, 5, false);
            // Writes index id - 1 directly, so the loaded list must already hold at least id
            // entries.
            token_list[id - 1] = value;
            GameSaveManager.SetIntList(GAME_SAVE_OWNED_TOKENS, token_list, false, SyncBehaviour.AutoSync);
        }
    }

    /// <summary>
    /// Moves a count stored under the per-token PlayerPrefs key into the save list, then deletes
    /// the key so the move happens only once.
    /// </summary>
    public void MigrateOldData()
    {
        if (PlayerPrefs.HasKey(PREF_TOKENS_OWNSHIP + id))
        {
            numOwned = PlayerPrefs.GetInt(PREF_TOKENS_OWNSHIP + id);
            PlayerPrefs.DeleteKey(PREF_TOKENS_OWNSHIP + id);
        }
    }

    public override bool FeedData(string[] data)
    {
        int i = 0;
        int n = data.Length;
        id = n > i ? DatabaseHelper.GetInt(data[i++], -1) : -1;
        rank = n > i ? DatabaseHelper.GetInt(data[i++], -1) : -1;
        productId = n > i ? data[i++] : string.Empty;

        // Debug
        if (id == -1 || rank == -1 || string.IsNullOrEmpty(productId))
        {
            Debug.LogError(string.Format("TokenDatabase:FeedData - Get corrupted data when create item by colum: {0} ", data));
            return false;
        }

        return true;
    }

    #region Transaction
    public void EarnToken()
    {
        numOwned++;
    }

    /// <summary>
    /// All or nothing: with 2 owned, spending 3 returns false and leaves 2, while spending 2 leaves
    /// 0.
    /// </summary>
    public bool SpendToken(int numTokens = 1)
    {
        if (numOwned >= numTokens)
        {
            numOwned -= numTokens;
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    public override string ToString()
    {
        return string.Format("[TokenItem: id={0}, rank={1}, productId={2}, numOwned={3}]",
            id,
            rank,
            productId,
            numOwned);
    }
}
