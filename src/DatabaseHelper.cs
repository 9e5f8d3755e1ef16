using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads the CSV tables: decrypts a table with SimpleEncryptor, splits it into rows and fields, and
/// parses field values.
/// </summary>
public static class DatabaseHelper
{
	/// <summary>
	/// Empty lines are dropped; the header row is dropped too when skipHeader is true.
	/// </summary>
	public static string[] SplitCsvToRows(TextAsset csv, bool isEncrypted, bool skipHeader)
	{
		string text = isEncrypted ? SimpleEncryptor.Decrypt(csv.bytes) : csv.text;
		List<string> rows = new List<string>();
		foreach (string line in text.Split('\n'))
		{
			string row = line.TrimEnd('\r');
			if (row.Trim().Length > 0) rows.Add(row);
		}
		if (skipHeader && rows.Count > 0) rows.RemoveAt(0);
		return rows.ToArray();
	}

	/// <summary>
	/// Splits on commas outside quotes; a quoted field may hold commas and doubled quotes ("").
	/// </summary>
	public static string[] SplitCsvRow(string row)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool inQuotes = false;
		for (int i = 0; i < row.Length; i++)
		{
			char c = row[i];
			if (c == '"')
			{
				if (inQuotes && i + 1 < row.Length && row[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else inQuotes = !inQuotes;
			}
			else if (c == ',' && !inQuotes)
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else field.Append(c);
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}

	public static int GetInt(string s, int defaultValue = 0)
	{
		int value;
		return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	/// <summary>
	/// "1" and "true" (any case) are true.
	/// </summary>
	public static bool GetBool(string s)
	{
		s = s.Trim();
		return s == "1" || s.ToLowerInvariant() == "true";
	}

	public static float GetFloat(string s, float defaultValue)
	{
		float value;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	/// <summary>
	/// Empty fields are kept: "a||b" gives "a", "", "b".
	/// </summary>
	public static string[] GetStringArrayBy(string s, string separator = "|")
	{
		return s.Split(new string[] { separator }, System.StringSplitOptions.None);
	}
}
