using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wave bonus panel: the three raised abilities ("Ability1".."Ability3", each with an "Icon" Image
/// and a "Level" Text) and a newly found ball ("NewBall" with an "Icon" Image). It starts hidden;
/// OK closes it and lets time run again.
/// </summary>
public class EndlessWaveBonusScript : MonoBehaviour
{
    private static EndlessWaveBonusScript _instance;
    public static EndlessWaveBonusScript instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Icons by ability id (0..5).
    /// </summary>
    public Sprite[] abilityIcons;

    void Awake()
    {
        _instance = this;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the panel; true when there is something to show.
    /// </summary>
    public bool SetWaveRandomInfo(bool hasGotNewLevel, int[] randomList, int newBallId)
    {
        for (int i = 0; i < 3; i++)
        {
            Transform ability = transform.FindChild("Ability" + (i + 1));
            bool shown = hasGotNewLevel && i < randomList.Length;
            ability.gameObject.SetActive(shown);
            if (shown)
            {
                int id = randomList[i];
                if (id < abilityIcons.Length)
                {
                    ability.FindChild("Icon").GetComponent<Image>().sprite = abilityIcons[id];
                }
                ability.FindChild("Level").GetComponent<Text>().text = "Lv." + Game.instance.endlessInGameAbilityLevel[id];
            }
        }
        Transform newBall = transform.FindChild("NewBall");
        newBall.gameObject.SetActive(newBallId >= 0);
        if (newBallId >= 0)
        {
            Sprite icon;
            if (AtlasManager.dictSprites.TryGetValue(Game.instance.masterBallData[newBallId, 0], out icon))
            {
                newBall.FindChild("Icon").GetComponent<Image>().sprite = icon;
            }
        }
        return hasGotNewLevel || newBallId >= 0;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Button: close.
    /// </summary>
    public void OnOkPressed()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
    }
}
