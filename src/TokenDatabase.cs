/*
 * Loads TokenItem rows from the TokenDatabase resource through Database<T>. PrintDatabase logs
 * each token after the base empty check.
 */
using UnityEngine;

public class TokenDatabase : Database<TokenItem>
{
    protected override string filenameDatabase { get { return "TokenDatabase"; } }

    public override void PrintDatabase()
    {
        base.PrintDatabase();
        Debug.Log(@"Token Database:");
        foreach (TokenItem item in _items)
        {
            Debug.Log(item);
        }
    }
}
