/*
 * Weapon loot: it registers with RobotMaker when created and grants a weapon to the player who
 * collects it. LocalDoLoot hides it and turns off its collider.
 */
using UnityEngine;

public class OnlineWeaponLoot : OnlineLootBase
{
    public GameObject coinSprite;
    public GameObject glow;
    public CircleCollider2D myCollider;

    void Awake()
    {
        RobotMaker.NotifyWeaponLoot(transform);
    }

    public override void DoLoot(MSOnlinePlane lootPlayer)
    {
        base.DoLoot(lootPlayer);

        if (lootPlayer != null)
        {
            // A null player still plays the collect animation.
            lootPlayer.RPCLootWeapon();
        }
    }

    public void LocalDoLoot()
    {
        coinSprite.SetActive(false);
        glow.SetActive(false);
        myCollider.enabled = false;
    }
}
