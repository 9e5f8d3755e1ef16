/*
 * Uses a child "Root" object as the combo's on/off switch. Awake finds Root by name when it is not
 * assigned and starts it hidden.
 */
using UnityEngine;

public class ComboPart_Shot : ComboPart
{
    [SerializeField]
    private int[] requireIDs;

    [SerializeField]
    private GameObject rootGO;

    protected bool isEnable
    {
        get
        {
            // Because enabled means the root is active, activating Root from any other code also
            // counts as enabled.
            return rootGO != null && rootGO.activeSelf;
        }
    }

    private void Awake()
    {
        if (rootGO == null)
        {
            Transform t = transform.Find("Root");
            if (t != null)
            {
                rootGO = t.gameObject;
            }
            else
            {
                Debug.Log(GetType() + ":Awake - Haven't assigne a root object.");
            }
        }
        if (rootGO != null)
        {
            rootGO.SetActive(false);
        }
    }

    public override void EnableCombo()
    {
        if (rootGO != null && !isEnable)
        {
            rootGO.SetActive(true);
        }
    }

    public override void DisableCombo()
    {
        if (rootGO != null && isEnable)
        {
            rootGO.SetActive(false);
        }
    }
}
