/*
 * While the combo is on, subscribes a SelfExplosionMaker's DoExplosion to the shooter's
 * onDyingEvent, so the plane's death triggers the explosion. Awake looks for the maker on this
 * object first, then in its children.
 */
using UnityEngine;

public class ComboPart_Explosion : ComboPart
{
    [SerializeField]
    private int[] requireIDs;

    private SelfExplosionMaker selfExplosion;

    private void Awake()
    {
        selfExplosion = GetComponent<SelfExplosionMaker>();
        if (selfExplosion == null)
        {
            selfExplosion = GetComponentInChildren<SelfExplosionMaker>();
        }
        if (selfExplosion == null)
        {
            Debug.Log(GetType() + ":Awake - Can't find SelfExplosionMaker.cs");
        }
    }

    public override void EnableCombo()
    {
        // Unity's object-to-bool conversion treats missing or destroyed references as false. The
        // isComboEnabled guard keeps the handler from being added more than once.
        if (shooterPlayer && selfExplosion && !isComboEnabled)
        {
            shooterPlayer.onDyingEvent += selfExplosion.DoExplosion;
            isComboEnabled = true;
        }
    }

    public override void DisableCombo()
    {
        if (shooterPlayer && selfExplosion && isComboEnabled)
        {
            shooterPlayer.onDyingEvent -= selfExplosion.DoExplosion;
            isComboEnabled = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes on destroy so the shooter's dying event no longer holds this explosion
        // handler.
        DisableCombo();
    }
}
