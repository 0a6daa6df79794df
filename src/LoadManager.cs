/*
 * Loads Unity assets from Resources by joining a fixed folder prefix to a caller-supplied name,
 * and returns null when nothing of the requested type is found there. The loaders are static and
 * use neither the singleton instance nor the dictionary field. The instance accessor finds or
 * creates a single LoadManager component in the scene. Localization sprites are resolved by
 * choosing a language folder from the current language.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class LoadManager : MonoBehaviour {

//************************	Applicaion Module	***************************
    private static LoadManager _instance;
	private Dictionary<string, GameObject> loadedPrefabs = new Dictionary<string, GameObject>(); 
//*************************	Prefab Path	********************************
	private static string PREFAB_DIR_ENEMY = "Prefabs/enemy/";
    private static string PREFAB_DIR_VFX = "Prefabs/VFX/";
    private static string PREFAB_DIR_BG = "Prefabs/Backgrounds/";
    private static string PREFAB_DIR_DROP = "Prefabs/Drops/";
    private static string PREFAB_DIR_GUI = "Prefabs/GUI/";

    private static string SPRITE_DIR_FRAGMENT = "Sprite/Fragments/";

    private static string FONT_DIR = "Fonts/";

    public static LoadManager instance 
	{
		get 
		{
			// Unity's bool conversion is false for a destroyed component as well as for null, so a
			// destroyed instance is looked up or recreated instead of being returned.
			if (_instance)
				return _instance;
			_instance = FindObjectOfType<LoadManager>();
			if (_instance != null)
				return _instance;
			// No LoadManager exists in the scene yet, so a new GameObject is created to host one.
			GameObject go = new GameObject("LoadManager");
			_instance = go.AddComponent<LoadManager>();
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			return _instance;
		}
	}

	void Awake()
	{
		// Each LoadManager that wakes takes over the static reference, so a later one replaces an
		// earlier one.
		_instance = this;
	}
//*************************	Localization Sprite Def	********************************
	public const string LC_SPRITE_HOME_FIRST_CAT_SELECTED 			= "home_first_cat_selected";
	public const string LC_SPRITE_HOME_SECOND_CAT_SELECTED 			= "home_second_cat_selected";
	public const string LC_SPRITE_HOME_SHOPPING_A 					= "home_shopping_a";
	public const string LC_SPRITE_HOME_SHOPPING_B 					= "home_shopping_b";
	public const string LC_SPRITE_HOME_TAP_BASE_CAT1 				= "home_tap_base_cat1";
	public const string LC_SPRITE_HOME_TAP_BASE_CAT2 				= "home_tap_base_cat2";
	public const string LC_SPRITE_HOME_TAP_CHANGE_CAT1	 			= "home_tap_change_cat1";
	public const string LC_SPRITE_HOME_TAP_CHANGE_CAT2				= "home_tap_change_cat2";
	public const string LC_SPRITE_HOME_TAP_LEVELUP_CAT1 			= "home_tap_levelup_cat1";
	public const string LC_SPRITE_HOME_TAP_LEVELUP_CAT2 			= "home_tap_levelup_cat2";
	public const string LC_SPRITE_HOME_TAP_UNLOCK_CAT2 				= "home_tap_unlock_cat2";
//*************************	Prefab Load Api	********************************
    public static GameObject LoadPrefab(string prefabName, string prefabDir)
    {
        GameObject enemy;
        string path = prefabDir + prefabName;
        // The "as" cast yields null if the path has no asset or the asset is not a GameObject. For
        // example, LoadEnemyPrefab("Boss") loads "Prefabs/enemy/Boss".
        enemy = Resources.Load(path) as GameObject;
        return enemy;
    }

    public static GameObject LoadEnemyPrefab(string prefabName)
    {
        return LoadPrefab(prefabName, PREFAB_DIR_ENEMY);
    }

    public static GameObject LoadVFXPrefab(string prefabName)
    {
        return LoadPrefab(prefabName, PREFAB_DIR_VFX);
    }

    public static GameObject LoadBackgroundPrefab(string prefabName)
    {
        return LoadPrefab(prefabName, PREFAB_DIR_BG);
    }

    public static GameObject LoadDropPrefab(string prefabName)
    {
        return LoadPrefab(prefabName, PREFAB_DIR_DROP);
    }

    public static GameObject LoadGUIPrefab(string prefabName)
    {
        return LoadPrefab(prefabName, PREFAB_DIR_GUI);
    }

    public static Sprite LoadFragmentSprite(string name)
    {
        string path = SPRITE_DIR_FRAGMENT + name;
        return Resources.Load<Sprite>(path);
    }

    public static Sprite LoadLocalizationSprite(string name)
    {
		// Only the two shopping sprites have JP and KO variants. For any other name, or any other
		// language, control falls through to the ZH/EN choice below.
		if (name == LC_SPRITE_HOME_SHOPPING_A || name == LC_SPRITE_HOME_SHOPPING_B)
		{
			if (LocalizationManager.GetCurrentLanguage() == "JP" 
				|| LocalizationManager.GetCurrentLanguage() == "KO")
			{
				print("LocalizationManager.GetCurrentLanguage() ==" + LocalizationManager.GetCurrentLanguage());
				string temp = LocalizationManager.GetCurrentLanguage();
				string path = "Sprite/Localization/" + temp + "/";
				return Resources.Load<Sprite> (path + name);
			}
		}
		// ZH and ZH_T share the ZH folder, and every other language uses EN. For example, under
		// "KO", "home_tap_base_cat1" loads "Sprite/Localization/EN/home_tap_base_cat1".
		if (LocalizationManager.GetCurrentLanguage () == "ZH" || 
			LocalizationManager.GetCurrentLanguage () == "ZH_T") {
			string temp = "ZH";
			string path = "Sprite/Localization/" + temp + "/";
			return Resources.Load<Sprite> (path + name);
		} else {
			string temp = "EN";
			string path = "Sprite/Localization/" + temp + "/";
			return Resources.Load<Sprite> (path + name);
		}
    }

    public static Font LoadFont(string name)
    {
        // Fonts are loaded from the Fonts folder under Resources, and the result is null if no
        // Font has that name.
        string path = FONT_DIR + name;
        return Resources.Load<Font>(path);
    }
}
