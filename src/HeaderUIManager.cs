using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home header: coin, stamina and ruby numbers, and the free stamina that comes back one point per
/// Game.getMaxRealStaminaSeconds() while fewer than 5 are held.
/// </summary>
public class HeaderUIManager : MonoBehaviour
{
    private static HeaderUIManager _instance;
    public static HeaderUIManager instance
    {
        get
        {
            return _instance;
        }
    }

    public HeaderCoinIndicator headerCoinIndicator;
    public HeaderCoinIndicator headerStaminaIndicator;
    public HeaderCoinIndicator headerRubyIndicator;
    private Text staminaTimeText;

    void Awake()
    {
        _instance = this;
        Transform tr = transform;
        headerCoinIndicator = tr.FindChild("CoinText").GetComponent<HeaderCoinIndicator>();
        headerStaminaIndicator = tr.FindChild("StaminaText").GetComponent<HeaderCoinIndicator>();
        headerRubyIndicator = tr.FindChild("RubyText").GetComponent<HeaderCoinIndicator>();
        headerCoinIndicator.indicatorType = HeaderCoinIndicator.IndicatorType.Coin;
        headerStaminaIndicator.indicatorType = HeaderCoinIndicator.IndicatorType.Stamina;
        headerRubyIndicator.indicatorType = HeaderCoinIndicator.IndicatorType.Ruby;
        staminaTimeText = tr.FindChild("StaminaTime").GetComponent<Text>();
    }

    void Start()
    {
        RefreshAll();
    }

    void Update()
    {
        if (Game.instance == null || Game.instance.playerData == null)
        {
            return;
        }
        if (Game.instance.isFreeRealStaminaFull())
        {
            staminaTimeText.text = string.Empty;
            return;
        }
        // Several points can be due at once after the game was closed for a while.
        bool gained = false;
        while (!Game.instance.isFreeRealStaminaFull() && Game.instance.trySpendRealStaminaSeconds())
        {
            Game.instance.GiveFreeRealStamina(1);
            gained = true;
        }
        if (gained)
        {
            RefreshStamina();
        }
        int left = Game.instance.getMaxRealStaminaSeconds() - Game.instance.getRealStaminaSeconds();
        staminaTimeText.text = Game.instance.isFreeRealStaminaFull() ? string.Empty : Common.FormatSecToTime(Mathf.Max(0, left));
    }

    /// <summary>
    /// Coins and rubies roll to the balances.
    /// </summary>
    public void Refresh()
    {
        headerCoinIndicator.Refresh();
        headerRubyIndicator.Refresh();
    }

    public void RefreshStamina()
    {
        headerStaminaIndicator.Refresh();
    }

    public void RefreshAll()
    {
        Refresh();
        RefreshStamina();
    }
}
