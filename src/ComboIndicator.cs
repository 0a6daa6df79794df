using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Combo count of the stage HUD in the child "Text", shown while a combo runs; keeps the best
/// combo of the stage.
/// </summary>
public class ComboIndicator : MonoBehaviour
{
    private static ComboIndicator _instance;
    public static ComboIndicator Instance
    {
        get
        {
            return _instance;
        }
    }

    private Text comboText;
    private int combo;
    private int maxCombo;

    void Awake()
    {
        _instance = this;
        comboText = transform.FindChild("Text").GetComponent<Text>();
        ShowCombo();
    }

    public void AddUpCombo(int add)
    {
        combo += add;
        maxCombo = Mathf.Max(maxCombo, combo);
        ShowCombo();
    }

    public void ResetCombo()
    {
        combo = 0;
        ShowCombo();
    }

    public void ResetMaxCombo()
    {
        maxCombo = 0;
    }

    private void ShowCombo()
    {
        comboText.text = combo.ToString();
        comboText.gameObject.SetActive(combo > 0);
    }
}
