/*
 * Shows extra body parts under a "Root" child while the combo is on. Awake finds Root by name when
 * it is not assigned, hides it, and collects the BodyPartControllers beneath it. DisableCombo
 * resets each part to its attached pose before hiding the root, so any pieces that were knocked
 * off come back.
 */
using UnityEngine;

public class ComboPart_Assembling : ComboPart
{
    [SerializeField]
    private int[] requireIDs;

    [SerializeField]
    private GameObject rootGO;

    private BodyPartController[] bpcArray;

    protected bool isEnabled
    {
        get
        {
            // The root's own active state serves as the enabled flag, and isComboEnabled is not
            // used here.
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
            // Passing true includes inactive children, which is needed because the root was
            // deactivated on the line above.
            bpcArray = rootGO.GetComponentsInChildren<BodyPartController>(true);
        }
    }

    public override void EnableCombo()
    {
        if (rootGO != null && !isEnabled)
        {
            rootGO.SetActive(true);
        }
    }

    public override void DisableCombo()
    {
        if (!isEnabled)
        {
            return;
        }
		if(this.bpcArray != null){
			for(int i = 0; i < this.bpcArray.Length; i++){
				this.bpcArray[i].Reset();
			}
		}
        if (rootGO != null)
        {
            rootGO.SetActive(false);
        }
    }
}
