// Stand-in for PlayerPrefsX: int and string arrays, each kept as one PlayerPrefs string.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetIntArray(string key, int[] intArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", intArray));
	}

	public static int[] GetIntArray(string key)
	{
		string data = PlayerPrefs.GetString(key, "");
		return data.Length == 0 ? new int[0] : Array.ConvertAll(data.Split(','), int.Parse);
	}

	/// <summary>Each string is kept as its length, ':' and its characters, so any character round-trips.</summary>
	public static void SetStringArray(string key, string[] stringArray)
	{
		var data = new StringBuilder();
		foreach (var s in stringArray) data.Append(s.Length).Append(':').Append(s);
		PlayerPrefs.SetString(key, data.ToString());
	}

	public static string[] GetStringArray(string key)
	{
		string data = PlayerPrefs.GetString(key, "");
		var list = new List<string>();
		for (int i = 0; i < data.Length;)
		{
			int colon = data.IndexOf(':', i);
			int length = int.Parse(data.Substring(i, colon - i));
			list.Add(data.Substring(colon + 1, length));
			i = colon + 1 + length;
		}
		return list.ToArray();
	}
}
