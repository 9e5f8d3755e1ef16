/*
 * Builds and checks checksums for server calls. Values are joined into a raw string, with each
 * value followed by "|". licenseKey is appended to that string, its MD5 is taken, and the result
 * is compared with the server's "checksum" field. Hashtables keyed "0", "1", … are read as ordered
 * lists, either of strings or of rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Prime31;


public class ServerHelper
{
    private static string licenseKey = "YOUR_LICENSE_KEY";

    public static string AppendParam(string time, string checksum)
    {
        // Only the time is URL-escaped; the checksum is appended as it is.
        return "&t=" + WWW.EscapeURL(time) + "&checksum=" + checksum;
    }

    public static string GetChecksum(string checksumRaw)
    {
        return MD5Wrapper.Md5Sum(checksumRaw + ServerHelper.licenseKey);
    }


    /// <summary>
    /// Reads the values under "0", "1", … up to the table's count, stopping at the first missing
    /// index. For example, keys "0", "1" and "3" yield two values. An exception, from a null table
    /// or a null value, returns whatever was gathered before it, which is empty for a null table.
    /// </summary>
    public static string[] GetOrderedStringArray(Hashtable ht)
    {
        List<string> strList = new List<string>();

        try
        {
            int i = 0;
            int count = ht.Count;
            while (i < count)
            {
                if (!ht.ContainsKey(i.ToString()))
                {
                    break;
                }

                strList.Add(ht[i.ToString()].ToString());

                i++;
            }
        }
        catch
        {

        }

        return strList.ToArray();
    }

    /// <summary>
    /// Works like GetOrderedStringArray, but each value is cast with "as", so an entry that is not
    /// a Hashtable becomes null in the result.
    /// </summary>
    public static Hashtable[] GetOrderedHashtableArray(Hashtable ht)
    {
        List<Hashtable> htArray = new List<Hashtable>();

        try
        {
            int i = 0;
            int count = ht.Count;
            while (i < count)
            {
                if (!ht.ContainsKey(string.Empty + i))
                {
                    break;
                }

                htArray.Add(ht[string.Empty + i] as Hashtable);

                i++;
            }
        }
        catch
        {
        }

        return htArray.ToArray();
    }


    /// <summary>
    /// Keys missing from the table are skipped, so the result lists only the keys that are present,
    /// in the order given. A null value becomes an empty string through the concatenation.
    /// </summary>
    public static string[] GetStringArray(Hashtable ht, params string[] keys)
    {
        List<string> strList = new List<string>();
        try
        {
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                if (ht.ContainsKey(key))
                {
                    strList.Add(string.Empty + ht[key]);
                }
            }
        }
        catch
        {

        }

        return strList.ToArray();
    }

    /// <summary>
    /// For example, ["a","b"] gives "a|b|", and an empty array gives an empty string.
    /// </summary>
    public static string GetChecksumRaw(string[] strList)
    {
        if (strList.Length <= 0)
        {
            return string.Empty;
        }
        else
        {
            return string.Join("|", strList) + "|";
        }
    }

    public static string GetChecksumRaw(Hashtable ht, params string[] keys)
    {
        return ServerHelper.GetChecksumRaw(ServerHelper.GetStringArray(ht, keys));
    }

    // Use this to get checksum of return value, but for request, use other one, GetChecksumRaw
    public static string GetOrderChecksumRaw(Hashtable ht)
    {
        return ServerHelper.GetChecksumRaw(ServerHelper.GetOrderedStringArray(ht));
    }

    /// <summary>
    /// Concatenates one raw string per ordered row. For example, two rows with keys x and y give
    /// "x0|y0|x1|y1|".
    /// </summary>
    public static string GetOrderedChecksumRawWithKeys(Hashtable ht, params string[] keys)
    {
        Hashtable[] htArray = ServerHelper.GetOrderedHashtableArray(ht);

        string result = string.Empty;

        foreach (Hashtable _ht in htArray)
        {
            result += ServerHelper.GetChecksumRaw(_ht, keys);
        }

        return result;
    }

    public static Hashtable GetHashtable(string str)
    {
        return (Hashtable)MiniJSON.jsonDecode(str);
    }

    /// <summary>
    /// Returns false at the first failure, checked in this order: null table, a status other than
    /// "success", a missing checksum, then a checksum that does not match. On a mismatch it logs
    /// the local raw string and, when present, the server's checksum_raw.
    /// </summary>
    public static bool ValidateReturnParam(Hashtable returnParam, string checksumRaw, string functionName, string url, bool askSynOnError = true, bool printError = true)
    {
        if (returnParam == null)
        {

            return false;
        }

        if (!returnParam.ContainsKey("status") || returnParam["status"] == null || returnParam["status"].ToString() != "success")
        {
            return false;
        }

        if (!returnParam.ContainsKey("checksum") || returnParam["checksum"] == null)
        {
            return false;
        }

        if (returnParam["checksum"].ToString() != ServerHelper.GetChecksum(checksumRaw))
        {
            if (printError && returnParam.ContainsKey("checksum_raw"))
            {
                Debug.Log(functionName + "(L):" + checksumRaw);
                Debug.Log(functionName + "(R):" + (returnParam["checksum_raw"] != null ? returnParam["checksum_raw"].ToString() : string.Empty));
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks only the status, not any checksum.
    /// </summary>
    public static bool ValidateReturnParam(Hashtable ht, string functionName)
    {
        if (ht == null)
        {
            return false;
        }
        if (!ht.ContainsKey("status") || ht["status"].ToString() != "success")
        {
            return false;
        }

        return true;
    }

    public static bool IsPost(string functionName)
    {
        // The ordinal, case-sensitive match means only names starting exactly with "Post" count as
        // posts.
        return functionName.StartsWith("Post", StringComparison.Ordinal);
    }
}
