/*
 * Loads key-to-text tables from JSON text assets under Resources into static dictionaries and
 * gives UI code localized strings and fonts. Awake fills the language table for the current
 * language and a separate staff table. ReloadLanguageResource replaces the language table when the
 * language changes. The current language is the player's saved setting, or else
 * GetDefaultLanguage. Lookups index the dictionaries directly, so a missing key throws instead of
 * falling back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour {
                public const string LANG_ID_ENGLISH = "EN";
                public const string LANG_ID_CHINESE = "ZH";
                public const string LANG_ID_CHINESE_TW = "ZH_T";
                public const string LANG_ID_JAPANESE = "JP";
                public const string LANG_ID_FRENCH = "FR";
                public const string LANG_ID_GERMAN = "DE";
                public const string LANG_ID_KOREAN = "KO";
                public const string LANG_ID_ITALIAN = "IT";
                public const string LANG_ID_RUSSIAN = "RU";
                public const string LANG_ID_PORTUGUESE = "PT";
                public const string LANG_ID_SPANISH = "ES";

                public const string FONT_NAME_ENGLISH = "GALACTIC VANGUARDIAN NCV";
	public const string FONT_NAME_CHINESE = "PingFang Bold";

	/// <summary>
	/// The asset path is this prefix plus the language ID, for example "Text/Localization/" + "ZH".
	/// </summary>
	private static string dataSourcePath = "Text/Localization/";
	/// <summary>
	/// Static and shared by every caller. Awake only adds keys that are not already present, so a
	/// second Awake keeps the entries already loaded.
	/// </summary>
	public static Dictionary<string, string> dictionary = new Dictionary<string, string>();
	public static Dictionary<string, string> staffDictionary = new Dictionary<string, string>();

	public static string[] supportedLanguages = new string[] {
		LANG_ID_ENGLISH, LANG_ID_CHINESE, LANG_ID_CHINESE_TW, LANG_ID_JAPANESE, 
		LANG_ID_FRENCH, LANG_ID_GERMAN, LANG_ID_KOREAN, LANG_ID_ITALIAN, LANG_ID_RUSSIAN,
		LANG_ID_PORTUGUESE, LANG_ID_SPANISH
	};

	void Awake () {
		LoadLanguageResource ();
		LoadStaffResource ();
	}

	/// <summary>
	/// On a duplicate key the first value wins. A missing asset leaves langAsset null, and reading
	/// .text then throws.
	/// </summary>
	void LoadLanguageResource() {
		string name = GetLanguageTextFileName ();
		TextAsset langAsset = Resources.Load(dataSourcePath + name) as TextAsset;
		string text = langAsset.text;
		JSONObject fulltext = new JSONObject(text);
		foreach (var key in fulltext.keys) {
			if (!dictionary.ContainsKey(key)) {
				dictionary.Add(key, fulltext[key].str);
			}
		}
	}

	void LoadStaffResource() {
		TextAsset staffAsset = Resources.Load("Text/Staff") as TextAsset;
		string text = staffAsset.text;
		JSONObject fulltext = new JSONObject(text);
		foreach (var key in fulltext.keys) {
			if (!staffDictionary.ContainsKey(key)) {
				staffDictionary.Add(key, fulltext[key].str);
			}
		}
	}

	static string GetLanguageTextFileName() {
		return GetCurrentLanguage ();
	}

	/// <summary>
	/// Falls back to the default language when there is no player data yet (before sign-in) or
	/// its setting is null or empty.
	/// </summary>
	public static string GetCurrentLanguage() {
		if (Game.instance == null || Game.instance.playerData == null || string.IsNullOrEmpty (Game.instance.playerData.settingLanguage))
			return GetDefaultLanguage();
		return Game.instance.playerData.settingLanguage;
	}

	public static void SetKTPlayLanguage (string lang = null) {
	}

	public static void ReloadLanguageResource () {
		string name = GetLanguageTextFileName ();
		ReloadLanguageResource (name);
		SetKTPlayLanguage (name);
	}

	/// <summary>
	/// Builds a new dictionary instead of clearing the old one, so code holding the previous
	/// reference keeps the old language.
	/// </summary>
	public static void ReloadLanguageResource(string lang) {
		string name = lang;
		TextAsset langAsset = Resources.Load(dataSourcePath + name) as TextAsset;
		string text = langAsset.text;
		JSONObject fulltext = new JSONObject(text);
		dictionary = new Dictionary<string, string>();
		foreach (var key in fulltext.keys) {
			if (!dictionary.ContainsKey(key)) {
				dictionary.Add(key, fulltext[key].str);
			}
		}
	}


	/// <summary>
	/// Each argument replaces the first "%s" still left. For "Wave %s by %s" with ("11", "Cat"),
	/// the first pass gives "Wave 11 by %s" and the second gives "Wave 11 by Cat". Extra arguments
	/// are dropped, and markers without an argument stay as literal "%s".
	/// </summary>
	public static string GetReplacableString( string key, params string[] s) {
		string replacable = dictionary [key];
		for (int i = 0; i < s.Length; i++) {
			int pos = replacable.IndexOf ("%s");
			if (pos >= 0) {
				replacable = replacable.Substring (0, pos) + s[i] + replacable.Substring (pos + 2);
			}
		}
		return replacable;
	}

	/// <summary>
	/// Only English maps to the English font; every other language ID gets FONT_NAME_CHINESE.
	/// </summary>
	public static string GetFontName() {
		string lanuageId = GetCurrentLanguage ();
		string fontName;
		if (lanuageId == LocalizationManager.LANG_ID_ENGLISH) {
			fontName = LocalizationManager.FONT_NAME_ENGLISH;
		}else{
			fontName = LocalizationManager.FONT_NAME_CHINESE;
		}
		return fontName;

	}

	/// <summary>
	/// A fontSize of 0 or less keeps the current size. A null font loads the font for the current
	/// language through LoadManager.
	/// </summary>
	public static void SetUITextContent(Text targetText, string textID, int fontSize=0, Font font=null) {
		targetText.text = dictionary [textID];
		if (fontSize > 0) {
			targetText.fontSize = fontSize;
		}
		if (font != null)
			targetText.font = font;
		else {
			
			targetText.font = LoadManager.LoadFont(GetFontName());
		}

	}
	public static string GetDefaultLanguage() {
		string systemLanguage = Application.systemLanguage.ToString ();

		string ret = LocalizationManager.LANG_ID_CHINESE;
		return ret;
	}
	void Update () {
	
	}
}
