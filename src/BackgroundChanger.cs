/*
 * Swaps the level background under this object. A prefab passed in is instantiated and parented
 * here. Null falls back to the scene's default background, which is only hidden and re-enabled,
 * never destroyed. The static ChangeBackground works through the lazily found instance, so it
 * still works before Awake has cached the transform.
 */
using UnityEngine;

public class BackgroundChanger : MonoBehaviour
{
    #region Attributes

    [SerializeField]
    private GameObject _defaultBackgroundGO;

    private GameObject _currentBackgroundGO;

    private Transform _myTF;

    private static BackgroundChanger _instance;
    #endregion

    #region Methods
    void Awake()
    {
        _myTF = transform;
    }

    /// <summary>
    /// change the background gameobject of the current level
    /// </summary>
    /// <param name="bgGO"></param>
    public static void ChangeBackground(GameObject bgGO)
    {
        // On a tvOS connection, the default background's BG child is stretched to an x scale of 5,
        // night mode is turned off, and no swap happens.
        if(UnityStandardAssets.Network.LobbyManager.isTVOSConnection)
        {
            Transform defaultBgTF = instance._defaultBackgroundGO.transform.FindChild("BG");
            Vector3 bgScale = defaultBgTF.localScale;
            defaultBgTF.localScale = new Vector3(5f, bgScale.y, bgScale.z);
            NightMode.Toggle(false);
            return;
        }

        if (instance._currentBackgroundGO != null)
        {
            // The default background is deactivated and kept; any other current background is a
            // copy made here, and it is destroyed.
            if(instance._currentBackgroundGO == instance._defaultBackgroundGO)
            {
                if(instance._defaultBackgroundGO == null)
                {
                    Debug.LogError("BackgroundChanger.ChangeBackground() _defaultBackgorundGO was not referenced!");
                    return;
                }

                instance._currentBackgroundGO.SetActive(false);
                instance._currentBackgroundGO = null;
            }
            else Destroy(instance._currentBackgroundGO);
        }

        if (bgGO == null) // Pos: use default bg
        {
            bgGO = instance._defaultBackgroundGO;
            bgGO.SetActive(true);
        }
        else // Pos: any other bg
        {
            if (instance._defaultBackgroundGO.activeSelf)
                instance._defaultBackgroundGO.SetActive(false);

            // A copy is made so the passed prefab itself is never reparented or destroyed here.
            bgGO = Instantiate<GameObject>(bgGO);			
        }

        instance._currentBackgroundGO = bgGO;

        // Covers calls made before Awake has cached the transform.
        if (instance._myTF == null)
            instance._myTF = instance.transform;

        Transform bgTF = bgGO.transform;
        bgTF.parent = instance._myTF;
        bgTF.localPosition =Vector3.zero;
        // Reset after parenting so the background sits at this object's origin at unit scale.
        bgTF.localScale = Vector3.one;        
    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static BackgroundChanger instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<BackgroundChanger>();

            return _instance;
        }
    }
    #endregion
}
