using UnityEngine;

//keep track of all possible weapons and if they are owned

public class WeaponItem : DatabaseItem
{
	
	private const string GAME_SAVE_OWNED_WEAPONS = "ownedWeapons";
	
	private const string PREF_CURRENT_WEAPON_ID = "CurrentWeaponId";
	
	private const string PATH_WEAPON_PREFAB = "Prefabs/Weapons/";
	private const string PATH_WEAPON_SPRITE = "WeaponSprites/";
	
	public virtual int id { get; protected set; }
	public virtual string name { get; protected set; }
	public virtual string spriteName { get; protected set; }
	public virtual string prefabName { get; protected set; }
	
	public virtual int level { get; protected set; }
	public virtual string description { get; protected set; }
	
	public virtual bool isOwnedOnDefault { get; protected set; }
	public virtual int coinsCost { get; protected set; }
	public virtual string productId { get; protected set; }
	public virtual bool isOwned
	{
		get
		{
			if (isOwnedOnDefault)
				return true;
			return GameSaveManager.GetIntList(GAME_SAVE_OWNED_WEAPONS, 0, 0, true).Contains(id);
		}
		
		protected set
		{
			if (value) GameSaveManager.AddIntList(GAME_SAVE_OWNED_WEAPONS, id, true, SyncBehaviour.MannualSync);
			else GameSaveManager.RemoveIntList(GAME_SAVE_OWNED_WEAPONS, id, true, SyncBehaviour.MannualSync);
        }
    }
	
	public virtual bool isNew { get; set; }
	
	private Sprite _sprite;
	public virtual Sprite sprite
	{
		get
		{
			if(_sprite == null) _sprite = Resources.Load<Sprite>(PATH_WEAPON_SPRITE + spriteName);
			if (_sprite != null) return _sprite;
	
			Debug.LogError(string.Format("WeaponItem:sprite - Can't load sprite for item {0}", spriteName));
			return null;
		}
	}
	
	public virtual string prefabPath
	{
		get
		{
			return PATH_WEAPON_PREFAB + prefabName;
		}
	}

    public bool isNotForSale
    {
        get
        {
            return coinsCost == 0;
        }
    }

    public string coinsCostString
    {
        get {
            if (isNotForSale)
            {
                if (WeaponManager.ownedAllBuyable) return StringHelper.Localize("Unlock");
                else return StringHelper.Localize("Not For Sale");
            }
            return coinsCost + "G";
        }
    }

    public string priceString
    {
        get
        {
            if (isNotForSale)
            {
                if (WeaponManager.ownedAllBuyable) return StringHelper.Localize("Unlock");
                else return StringHelper.Localize("Not For Sale");
            }
            var tempStr = string.Empty;
#if UNITY_IPHONE || UNITY_ANDROID || UNITY_WP8 || UNITY_SAMSUNG
            tempStr = BillingManager.GetProductPriceString(productId);
#endif
            return string.IsNullOrEmpty(tempStr) ? StringHelper.Localize("Locked") : tempStr;
        }
    }

	//feeding data from database
	public override bool FeedData(string[] data)
	{
		var index			= 0;
		var length			= data.Length;
		id					= length > index ? DatabaseHelper.GetInt(data[index++], -1)		: -1;
		name				= length > index ? data[index++]								: string.Empty;
		spriteName			= length > index ? data[index++]								: string.Empty;
		prefabName			= length > index ? data[index++]								: string.Empty;
		level				= length > index ? DatabaseHelper.GetInt(data[index++], -1)		: -1;
		description			= length > index ? data[index++]								: string.Empty;
		isOwnedOnDefault	= length > index ? DatabaseHelper.GetBool(data[index++])		: false;
		coinsCost			= length > index ? DatabaseHelper.GetInt(data[index++], 0)		: 0;
		productId			= length > index ? data[index++]								: string.Empty;

		//error checking on data
		if (id == -1 || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(spriteName) || 
			string.IsNullOrEmpty(description))
		{
			Debug.LogError(string.Format("{0}:CreateItem - Get corrupted data when create item id: {1}", GetType().ToString(), id.ToString()));
			return false;
		}

		CheckAllOwned();
        CheckCurrentWeapon();
		
		return true;
	}

    public void CheckAllOwned()
    {
        if (!isOwned && !isNotForSale)
            WeaponManager.ownedAllBuyable = false;
    }
	
	public virtual void Unlock()
	{
		isOwned = true;
        isNew = true;
		WeaponManager.CheckOwnedAllBuyable();
        UIMainMenuButtons.ToggleWeaponShopNew(true);
	}
	
	public void Lock()
	{
		isOwned = false;
	}

    private static int _currentWeaponId = -1;
    private static int currentWeaponId {
        get
        {
            if (_currentWeaponId == -1)
                _currentWeaponId = PlayerPrefs.GetInt(PREF_CURRENT_WEAPON_ID);
            return _currentWeaponId;
        }
    }

    public void CheckCurrentWeapon()
    {
        if (currentWeaponId == id)
            WeaponManager.SetCurrentWeapon(this);
    }

	public void SetAsCurrent()
	{
        _currentWeaponId = id;
		PlayerPrefs.SetInt(PREF_CURRENT_WEAPON_ID, id);
	}
	
	public override string ToString ()
	{
		return string.Format ("[WeaponItem: id={0}, name={1}, spriteName={2}, description={3}, sprite={4}, level={5}]", id, name, spriteName, description, sprite, level);
	}
}
