using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Text helpers: localized formatting through the I2 terms, and small string tests and splits.
/// </summary>
public static class StringHelper
{
	/// <summary>
	/// Looks fmt up as a term; an unknown term is used as it is. With args the result is formatted.
	/// </summary>
	public static string Localize(this string fmt, params object[] args)
	{
		string text = I2.Loc.LocalizationManager.GetTermTranslation(fmt) ?? fmt;
		return args.Length == 0 ? text : string.Format(text, args);
	}

	/// <summary>
	/// "BigBang" becomes "Big Bang".
	/// </summary>
	public static string CamelCase2Space(string s)
	{
		return Regex.Replace(s, "(?<=[a-z0-9])(?=[A-Z])", " ");
	}

	/// <summary>
	/// "Bat(Clone)" becomes "Bat".
	/// </summary>
	public static string StripParenthesis(string s)
	{
		return Regex.Replace(s, @"\s*\([^)]*\)", string.Empty);
	}

	public static string StripName(string name, int maxLength)
	{
		return name.Length > maxLength ? name.Substring(0, maxLength) : name;
	}

	public static string[] GetStringArrayBy(string s, string separator)
	{
		return DatabaseHelper.GetStringArrayBy(s, separator);
	}

	public static string ListToString(IList list)
	{
		if (list == null) return "null";
		StringBuilder builder = new StringBuilder("[");
		for (int i = 0; i < list.Count; i++)
		{
			if (i > 0) builder.Append(", ");
			builder.Append(list[i]);
		}
		return builder.Append("]").ToString();
	}

	public static string DictionaryToString(IDictionary dictionary)
	{
		if (dictionary == null) return "null";
		StringBuilder builder = new StringBuilder("{");
		foreach (DictionaryEntry entry in dictionary)
		{
			if (builder.Length > 1) builder.Append(", ");
			builder.Append(entry.Key).Append(":").Append(entry.Value);
		}
		return builder.Append("}").ToString();
	}

	public static bool IsChinese(string s)
	{
		return Regex.IsMatch(s, @"^[\u4e00-\u9fa5]+$");
	}

	public static bool IsEngOrNum(string s)
	{
		return Regex.IsMatch(s, "^[A-Za-z0-9]+$");
	}

	/// <summary>
	/// True for a dotted IPv4 address such as "127.0.0.1".
	/// </summary>
	public static bool IsValidIP(this string s)
	{
		string[] parts = s.Split('.');
		return parts.Length == 4 && Array.TrueForAll(parts, p => byte.TryParse(p, out _));
	}
}
