/*
 * Base shop slot: the selection and lock toggles do nothing unless overridden, and every slot must
 * handle its own click.
 */
using UnityEngine;

public abstract class UIShopSlot : MonoBehaviour
{
    public virtual void ToggleSelected(bool isSelected = true)
    {

    }

    public virtual void ToggleLock(bool isLocked = true)
    {

    }

    public abstract void OnClick();
}
