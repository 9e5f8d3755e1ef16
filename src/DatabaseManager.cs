/*
 * Creates one instance of each listed database type through reflection and stores it keyed by the
 * item type it holds. Init runs once, guarded by _isInitialized, and must run before any lookup;
 * until then every getter logs an error and returns null. GetDatabase casts the stored object back
 * to Database<T>. GetItems and GetItemByPredicate layer list access and a first-match search over
 * that lookup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class DatabaseManager
{
    public const string DIR_DATABASES = "Databases/";
    public const bool ENCRYPTION_ENABLE = true;

    /// <summary>
    /// Each type must derive directly from Database&lt;T&gt;, because Init takes T from its
    /// BaseType to use as the key.
    /// </summary>
    private static readonly Type[] DATABASE_TYPES = { typeof(FlyerDatabase), typeof(TokenDatabase), typeof(WeaponDatabase) };
    private static Dictionary<Type, object> databases = new Dictionary<Type, object>();
    private static bool _isInitialized = false;


    public static void Init()
    {
        if (!_isInitialized)
        {
            foreach (Type databaseType in DATABASE_TYPES)
            {
                object database = Activator.CreateInstance(databaseType);
                Type itemType = databaseType.BaseType.GetGenericArguments()[0];

                // Dictionary.Add throws if two listed databases share an item type.
                databases.Add(itemType, database);

                // This is called inside the loop, right after each database is created, so a
                // database's PostDatabaseCreated runs before later types in DATABASE_TYPES exist.
                // Invoke dispatches to the override.
                MethodInfo postDatabaseCreatedMethod = database.GetType().GetMethod("PostDatabaseCreated");
                if (postDatabaseCreatedMethod != null)
                {
                    postDatabaseCreatedMethod.Invoke(database, null);
                }
            }

            _isInitialized = true;
        }
    }

    public static Database<T> GetDatabase<T>() where T : DatabaseItem, new()
    {
        if (databases.ContainsKey(typeof(T)))
        {
            return (Database<T>)databases[typeof(T)];
        }

        Debug.LogError(string.Format("DatabaseManager:GetDatabase - No database initialized with type: {0}", typeof(T)));
        return null;
    }

    public static List<T> GetItems<T>() where T : DatabaseItem, new()
    {
        // Returns null when Init has not run or the type is not listed; errors are then logged
        // both here and in GetDatabase.
        Database<T> database = GetDatabase<T>();
        if (database != null)
        {
            return GetDatabase<T>().GetItems<T>();
        }

        Debug.LogError(string.Format("DatabaseManager:GetItems - No database for item type: {0}", typeof(T)));
        return null;
    }

    public static T GetItemByPredicate<T>(Predicate<T> predicate) where T : DatabaseItem, new()
    {
        List<T> items = GetItems<T>();
        if (items == null)
        {
            Debug.LogError(string.Format("DatabaseManager:GetItemsByPredicate - Can't find database of {0} or database has not been initiliazed.", typeof(T)));
            return null;
        }
        else
        {
            // List.Find returns the first match in load order, or null.
            return items.Find(predicate);
        }
    }
}
