using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tips shown on loading and result screens. A hint file is a JSON array of localization keys.
/// </summary>
public class HintsManager
{
    public static string resultSceneHitPath = "Text/ResultHints";

    private static HintsManager _instance;

    public static HintsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HintsManager();
            }
            return _instance;
        }
    }

    private List<string> hintKeys = new List<string>();

    /// <summary>
    /// Replaces the hints with those of the file at path (under Resources); a missing file leaves
    /// no hints.
    /// </summary>
    public void ReloadConfigs(string path)
    {
        hintKeys.Clear();
        TextAsset asset = Resources.Load(path) as TextAsset;
        if (asset == null)
        {
            Debug.LogWarning("HintsManager: no hint file " + path);
            return;
        }
        JSONObject list = new JSONObject(asset.text);
        for (int i = 0; i < list.Count; i++)
        {
            hintKeys.Add(list[i].str);
        }
    }

    /// <summary>
    /// One of the loaded hints in the current language, or an empty string when none is loaded.
    /// </summary>
    public string GetRandomHint()
    {
        if (hintKeys.Count == 0)
        {
            return string.Empty;
        }
        string key = hintKeys[Random.Range(0, hintKeys.Count)];
        string text;
        if (LocalizationManager.dictionary.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
