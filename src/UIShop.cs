/*
 * Base class for each shop panel. Subclasses supply Init, which the base runs on Start or on the
 * first Show, whichever comes first, keeping the result in _hasInit. Show and Hide switch
 * shopPanelGO and only log when it is already in the wanted state. canShow and canHide let
 * UIShopsController ask before it switches shops.
 */
using UnityEngine;

public abstract class UIShop : MonoBehaviour
{
    public ShopType shopType;

    public GameObject shopPanelGO;

    private bool _hasInit;

    protected bool hasInit
    {
        get 
        { 
            return _hasInit;
        }
    }

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {
        if (!this._hasInit)
        {
            // A false result from Init leaves _hasInit false, so the next Show calls Init again.
            this._hasInit = this.Init();
        }
    }

    protected abstract bool Init();

    public virtual void Reset()
    {

    }

    public virtual bool canShow
    {
        get
        {
            return true;
        }
    }

    public virtual void Show()
    {
        if (shopPanelGO.activeSelf)
        {
            Debug.Log(string.Format("{0}:Show - This shop is already shown.", GetType()));
            return;
        }
        if (!_hasInit)
        {
            Debug.Log(string.Format("{0}:Show - This shop has not been initialized yet, initialized now.", GetType()));
            _hasInit = Init();
        }
        shopPanelGO.SetActive(true);
    }

    public virtual bool canHide
    {
        get
        {
            // Hiding is possible only while the panel is active.
            return shopPanelGO.activeSelf;
        }
    }

    public virtual void Hide()
    {
        if (!shopPanelGO.activeSelf)
        {
            Debug.Log(string.Format("{0}:Hide - This shop is already hidden.", GetType()));
            return;
        }
        shopPanelGO.SetActive(false);
    }
}
