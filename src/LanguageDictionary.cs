using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The game's texts in every language, read once from StreamingAssets/translations.txt. Loading
/// starts on the first call that needs the table; until it is parsed, lookups give an empty string.
/// </summary>
public static class LanguageDictionary {
	// The table is tab-separated: a header row "Key" plus the language names, then one row per key.
	const string tableFile = "translations.txt";

	static WWW reader;
	static string[] languages;
	static Dictionary<string, string[]> texts;
	static string language = "English";

	/// <summary>
	/// Polls the read and parses the table once it is done. An error is logged and the read is
	/// dropped, so the next call starts it again.
	/// </summary>
	public static bool isReady {
		get {
			if (texts != null)
				return true;

			if (reader == null)
				reader = new WWW(Path.Combine(Application.streamingAssetsPath, tableFile));

			if (!reader.isDone)
				return false;

			if (reader.error != null) {
				Debug.LogError("LanguageDictionary: " + reader.error);
				reader = null;
				return false;
			}

			Parse(reader.text);
			reader = null;
			return true;
		}
	}

	public static float progress {
		get {
			if (isReady)
				return 1f;
			return reader != null ? reader.progress : 0f;
		}
	}

	public static string progressText {
		get { return "Loading " + Mathf.RoundToInt(progress * 100f) + "%"; }
	}

	public static string currentLanguage {
		get { return language; }
		set { language = value; }
	}

	/// <summary>
	/// The header's language names, English first; empty until the table is ready.
	/// </summary>
	public static string[] allLanguages {
		get { return isReady ? languages : new string[0]; }
	}

	public static string GetText(string key) {
		return GetText(key, language);
	}

	/// <summary>
	/// A key, language or cell that is missing gives an empty string, which LanguageText treats as
	/// no translation and leaves its label alone.
	/// </summary>
	public static string GetText(string key, string lang) {
		int column = System.Array.IndexOf(allLanguages, lang) + 1;
		string[] row;
		if (column == 0 || !texts.TryGetValue(key, out row) || column >= row.Length)
			return string.Empty;
		return row[column];
	}

	/// <summary>
	/// Loads "base_Language" from Resources for the current language ("base" for English), where a
	/// name ending in "_" plus any table language is first taken back to its base; when that is not
	/// there, loads the texture asked for.
	/// </summary>
	public static Texture GetTexture(string name) {
		string baseName = name;
		foreach (string lang in allLanguages) {
			if (name.EndsWith("_" + lang))
				baseName = name.Substring(0, name.Length - lang.Length - 1);
		}

		string localName = language == "English" ? baseName : baseName + "_" + language;
		Texture tex = Resources.Load(localName) as Texture;
		if (tex == null)
			tex = Resources.Load(name) as Texture;
		return tex;
	}

	static void Parse(string table) {
		StringReader sr = new StringReader(table);
		string[] header = sr.ReadLine().Split('\t');
		languages = new string[header.Length - 1];
		System.Array.Copy(header, 1, languages, 0, languages.Length);

		texts = new Dictionary<string, string[]>();
		string line;
		while ((line = sr.ReadLine()) != null) {
			string[] cells = line.Split('\t');
			texts[cells[0]] = cells;
		}
	}
}
