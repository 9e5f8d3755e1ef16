// Stand-in for I2 Localization's LocalizationManager: the languages and terms of the game's language source (Resources/I2Languages.csv) and the current language.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		const string PrefsKey = "I2 Language";
		static List<string> languages;
		static Dictionary<string, string[]> terms;

		/// <summary>The saved language if the source has it, else the source's first language. Setting an unknown language changes nothing.</summary>
		public static string CurrentLanguage
		{
			get
			{
				Load();
				string saved = PlayerPrefs.GetString(PrefsKey, "");
				return languages.Contains(saved) ? saved : languages.Count > 0 ? languages[0] : "";
			}
			set
			{
				string language = GetSupportedLanguage(value);
				if (language == null || language == CurrentLanguage) return;
				PlayerPrefs.SetString(PrefsKey, language);
				foreach (var go in Engine.LiveObjects())
					foreach (var localize in go.GetComponents<Localize>())
						if (localize.isActiveAndEnabled) localize.OnLocalize();
			}
		}

		/// <summary>The term in the current language; null for an unknown term or an empty cell.</summary>
		public static string GetTermTranslation(string term)
		{
			Load();
			string[] row;
			if (term == null || !terms.TryGetValue(term, out row)) return null;
			int i = languages.IndexOf(CurrentLanguage);
			return i >= 0 && i < row.Length && row[i].Length > 0 ? row[i] : null;
		}

		public static bool HasLanguage(string language, bool allowDiscardingRegion)
		{
			return Find(language, allowDiscardingRegion) != null;
		}

		/// <summary>The language itself if the source has it, else one of the same language in another region, else null.</summary>
		public static string GetSupportedLanguage(string language)
		{
			return Find(language, true);
		}

		public static List<string> GetAllLanguages()
		{
			Load();
			return new List<string>(languages);
		}

		static string Find(string language, bool anyRegion)
		{
			Load();
			if (language == null || languages.Contains(language)) return language;
			if (!anyRegion) return null;
			string baseName = BaseName(language);
			return languages.FirstOrDefault(l => BaseName(l) == baseName);
		}

		static string BaseName(string language)
		{
			int i = language.IndexOf(" (");
			return i < 0 ? language : language.Substring(0, i);
		}

		static void Load()
		{
			if (languages != null) return;
			languages = new List<string>();
			terms = new Dictionary<string, string[]>();
			var source = Resources.Load<TextAsset>("I2Languages");
			if (source == null)
			{
				Debug.LogError("I2Languages not found in Resources");
				return;
			}
			var rows = ParseCsv(source.text);
			if (rows.Count == 0) return;
			languages.AddRange(rows[0].Skip(1));
			foreach (var row in rows.Skip(1))
				if (row[0].Length > 0) terms[row[0]] = row.Skip(1).ToArray();
		}

		static List<List<string>> ParseCsv(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"') field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
				else if (c == '\n')
				{
					row.Add(field.ToString());
					field.Clear();
					rows.Add(row);
					row = new List<string>();
				}
				else if (c != '\r') field.Append(c);
			}
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}
}
