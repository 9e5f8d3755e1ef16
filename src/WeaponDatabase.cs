/*
 * Loads WeaponItem rows from the WeaponDatabase resource and keeps them ordered by level. Lookups
 * scan linearly by id or name. GetRandomWeaponByLevel draws uniformly among the weapons of one
 * level, taken from the instance registered in DatabaseManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponDatabase : Database<WeaponItem>
{
    /// <summary>
    /// The base constructor has already loaded the file when this body runs, so the sort covers
    /// every row. OrderBy is stable, so equal levels keep file order.
    /// </summary>
    public WeaponDatabase() //Order Weapon by level
    {
        _items = _items.OrderBy(item => item.level).ToList();
    }

    protected override string filenameDatabase { get { return "WeaponDatabase"; } }

    public override void PrintDatabase()
    {
        base.PrintDatabase();
        Debug.Log(@"Weapon Database:");
        foreach (WeaponItem item in _items)
        {
            Debug.Log(item);
        }
    }

    public static WeaponItem GetItem(int id)
    {
        return (DatabaseManager.GetDatabase<WeaponItem>() as WeaponDatabase).GetItemById(id);
    }

    public WeaponItem GetItemById(int id)
    {
        foreach (WeaponItem item in _items)
        {
            if (item.id == id)
                return item;
        }
        return null;
    }

    /// <summary>
    /// With ignoreDefault set, default-owned weapons are removed before the draw. At least one
    /// weapon must remain, since indexing an empty list throws.
    /// </summary>
    public static WeaponItem GetRandomWeaponByLevel(int level, bool ignoreDefault = true)
    {
        List<WeaponItem> items = GetWeaponsByLevel(level);

        //Remove default WeaponItem
        for (int i = items.Count - 1; i >= 0; i--)
        {
            WeaponItem item = items[i];
            if (item.isOwnedOnDefault && ignoreDefault)
            {
                items.Remove(item);
            }
        }

        return items[Random.Range(0, items.Count)];
    }

    static List<WeaponItem> GetWeaponsByLevel(int level)
    {
        List<WeaponItem> items = new List<WeaponItem>();
        // Reads the registered instance, which lets static callers use it.
        foreach (WeaponItem item in DatabaseManager.GetDatabase<WeaponItem>().items)
        {
            if (item.level == level)
            {
                items.Add(item);
            }
        }
        return items;
    }

    public static WeaponItem GetItem(string weaponName)
    {
        return (DatabaseManager.GetDatabase<WeaponItem>() as WeaponDatabase).GetWeaponItemByName(weaponName);
    }

    public WeaponItem GetWeaponItemByName(string weaponName)
    {
        foreach (WeaponItem item in _items)
        {
            if (item.name == weaponName)
                return item;
        }
        return null;
    }
}
