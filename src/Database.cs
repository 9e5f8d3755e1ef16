/*
 * Builds an in-memory item list from a CSV text asset under Resources/Databases, loading it during
 * construction. InitializeDatabase loads the asset, ReadDatabase splits it into rows, and
 * ReadDatabaseColumn turns each row into a new T through FeedData. A row is kept only when
 * FeedData succeeds and the item is not already in the list. PostDatabaseRead runs after the last
 * row, and PostDatabaseCreated is left for the caller to invoke.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class Database<T> where T : DatabaseItem, new()
{
    protected abstract string filenameDatabase { get; }
    /// <summary>
    /// The base constructor reads this flag, so a subclass that changes it in its own constructor
    /// body is too late for the initial load.
    /// </summary>
    protected bool isEncrypted = true;

    protected List<T> _items = new List<T>();
    public List<T> items { get { return _items; } }
    /// <summary>
    /// Loading runs here, before any derived constructor body, so a body such as WeaponDatabase's
    /// already sees _items filled.
    /// </summary>
    public Database()
    {
        InitializeDatabase();
    }
    public virtual void InitializeDatabase()
    {
        string path = "Databases/" + filenameDatabase;
        TextAsset database = Resources.Load<TextAsset>(path);
        if (database == null)
        {
            Debug.LogError(string.Format("{0}:InitializeDatabase - Can't load database file at {1}", GetType(), path));
        }
        else
        {
            ReadDatabase(database);
        }
    }
    protected virtual void ReadDatabase(TextAsset csv)
    {
        // Collecting datas from file.
        string[] rows = DatabaseHelper.SplitCsvToRows(csv, isEncrypted, false);

        // Starts at 1, so row 0 is skipped as a header. A header-only file adds nothing but still
        // reaches PostDatabaseRead.
        for (int i = 1; i < rows.Length; i++)
        {
            string[] raw = DatabaseHelper.SplitCsvRow(rows[i]);
            ReadDatabaseColumn(raw);
        }
        PostDatabaseRead();
    }
    protected virtual void ReadDatabaseColumn(string[] cols)
    {
        T newItem = new T();
        bool success = newItem.FeedData(cols);
        if (!success)
        {
            return;
        }

        if (newItem == null)
        {
            Debug.LogError(string.Format("{0}:ReadDatabaseColumn - Can't create item by column: {1}", GetType(), cols));
        }
        else
        {
            // Contains uses the item type's Equals, which is reference equality for a type without
            // an override.
            if (!_items.Contains(newItem))
            {
                _items.Add(newItem);
            }
            else
            {
                Debug.LogError(string.Format("{0}:ReadDatabaseColumn - Get duplicated item by column: {1} ", GetType(), cols));
            }
        }
    }
    protected virtual void PostDatabaseRead()
    {

    }
    public virtual void PostDatabaseCreated()
    {

    }

    public virtual List<I> GetItems<I>() where I : DatabaseItem
    {
        return items as List<I>;
    }
    public override string ToString()
    {
        return string.Format("[Database: type={0}, itemCount={1}]", GetType(), _items.Count);
    }

    public virtual void PrintDatabase()
    {
        // Handles only the empty case; the derived overrides call this first and then log each
        // item themselves.
        if (_items == null || _items.Count == 0)
        {
            Debug.Log(string.Format("{0}:PrintDatabase - Haven't create database or database has not been initialized.", GetType()));
            return;
        }
    }
}
