/*
 * Declares enums for sync behaviour and claw machine reward ranks.
 */
using UnityEngine;

public enum SyncBehaviour
{
    NoSync,
    AutoSync,
    MannualSync
}

public enum ClawRewardRank
{
    Gold = 0,
    Rare,
    Green,
    Blue,
    Weapon
}
