using UnityEngine;

public enum SyncBehaviour
{
    /// <summary>
    /// NoSync is 0, the default value of this enum.
    /// </summary>
    NoSync,
    AutoSync,
    MannualSync
}

public enum ClawRewardRank
{
    /// <summary>
    /// Gold is 0 and Weapon is 4; these values follow declaration order.
    /// </summary>
    Gold = 0,
    Rare,
    Green,
    Blue,
    Weapon
}
