/*
 * Shows a combo's requirements in the shop as a serialized array of slot objects, each filled
 * either with a texture or with a combo icon GameObject, plus one holder for the combo's own icon.
 * Both UpdateIcons overloads ignore out-of-range indices, activate the slot and look up its
 * children by the fixed paths "Bundle/Texture" and "Bundle/ComboIconHolder", so slot prefabs must
 * keep that hierarchy. Requirements not yet activated are drawn in black rather than hidden. The
 * unlock button forwards to the onUnlockBtnClick callback set by the owner.
 */
using UnityEngine;
using UnityEngine.Events;

//////////////////////////////////////////////////////////////////////
/// 
///UIComboIcon
/// <summary>
/// Combo UI in shop
/// </summary>
public class UICombo : MonoBehaviour
{

	#region INNER VARIABLES

	[SerializeField]
	GameObject[] reqireIconGO = new GameObject[6];
	[SerializeField]
	Transform comboIconHolder;

	#endregion

	#region UnityEngine.MonoBehaviour implementation

	// Property for if any combo icon is attached
	public bool hasComboIcon
	{
		get
		{
			// True once anything, such as SetComboIcon, has parented a child under the holder.
			return comboIconHolder != null && comboIconHolder.childCount > 0;
		}
	}

	#endregion

	#region PUBLIC METHOD

	public void UpdateIcons(int index, bool isActivated, Texture2D texture)
	{
		if (index > reqireIconGO.Length -1 || index < 0)
		{
			return;
		}

		reqireIconGO[index].SetActive(true);
		UITexture reqIconTex = reqireIconGO[index].transform.Find("Bundle/Texture").GetComponentInChildren<UITexture>();

		if (reqIconTex != null)
		{
			reqIconTex.mainTexture = texture;
			reqIconTex.MakePixelPerfect();
			
			// A black tint marks an unmet requirement; white shows the texture in its own colors.
			if(!isActivated)
			{
				reqIconTex.color = Color.black;
			}
			else
			{
				reqIconTex.color = Color.white;
			}
		}
	}

    public void UpdateIcons(int index, bool isActivated, GameObject comboIconGO)
    {
	    // Unlike the texture overload, this one also guards against a null slot or icon.
	    if (index > reqireIconGO.Length - 1 || index < 0 || comboIconGO == null || reqireIconGO[index] == null)
        {
            return;
        }

        reqireIconGO[index].SetActive(true);
		
		//Hide the requirement plane icon
        UITexture reqIconTex = reqireIconGO[index].transform.Find("Bundle/Texture").GetComponentInChildren<UITexture>();
        if (reqIconTex != null)
        {
            // Clears the slot's plane texture so only the attached combo icon shows.
            reqIconTex.mainTexture = null;
        }
		
		//Add the planes for combo
        Transform holder = reqireIconGO[index].transform.Find("Bundle/ComboIconHolder");

        // USe holder to attach combo icon used in shop
        if (holder != null)
        {
            // Setting parent keeps the world pose, so the three resets below snap the icon to the
            // holder's origin at the holder's scale.
            comboIconGO.transform.parent = holder.transform;
            comboIconGO.transform.localPosition = Vector3.zero;
            comboIconGO.transform.localRotation = Quaternion.identity;
            comboIconGO.transform.localScale = Vector3.one;

            if (!isActivated)
            {
                // Passing true also blackens renderers on inactive children.
                SpriteRenderer[] renderers = comboIconGO.GetComponentsInChildren<SpriteRenderer>(true);

                if (renderers != null)
                {
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        renderers[i].color = Color.black;
                    }
                }
            }
        }
        else
        {
            Debug.LogError(GetType() + ":UpdateIcons() - Can't find comboIconHolder on index: " + index);
        }
    }

	public void SetComboIcon(GameObject comboIconGO)
	{
		if (comboIconHolder != null && comboIconGO != null)
		{	
			// Same reparent-and-reset as in UpdateIcons; with no holder or a null icon nothing
			// happens.
			comboIconGO.transform.parent = comboIconHolder.transform;
			comboIconGO.transform.localPosition = Vector3.zero;
			comboIconGO.transform.localRotation = Quaternion.identity;
			comboIconGO.transform.localScale = Vector3.one;
		}
	}

	public void HideAlIcons()
	{
		for (int i = 0; i < reqireIconGO.Length; i++)
		{
			if ( reqireIconGO[i].activeSelf )
			{
				reqireIconGO[i].SetActive( false );
			}
		}
	}

	public void Toggle( bool isActivated )
	{
		if ( gameObject.activeSelf != isActivated )
		{
			gameObject.SetActive( isActivated );
		}
	}

    public UnityAction onUnlockBtnClick;
    public void OnUnlockBtnClick()
    {
        if(onUnlockBtnClick !=null)
        {
            onUnlockBtnClick();
        }
    }
	#endregion
}
