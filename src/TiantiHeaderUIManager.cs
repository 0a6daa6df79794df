/*
 * Shows the ladder screen's header coin count through the "CoinText" child's indicator, which
 * Awake sets to coins and which is refreshed in Start or on any Refresh call.
 */
using UnityEngine;

/// <summary>
/// Coin number in the header of the ladder (TianTi) screen.
/// </summary>
public class TiantiHeaderUIManager : MonoBehaviour
{
    private static TiantiHeaderUIManager _instance;
    public static TiantiHeaderUIManager instance
    {
        get
        {
            return _instance;
        }
    }

    public HeaderCoinIndicator headerCoinIndicator;

    void Awake()
    {
        _instance = this;
        headerCoinIndicator = transform.FindChild("CoinText").GetComponent<HeaderCoinIndicator>();
        headerCoinIndicator.indicatorType = HeaderCoinIndicator.IndicatorType.Coin;
    }

    void Start()
    {
        // Start follows Awake, so the indicator's coin type is already set here.
        Refresh();
    }

    public void Refresh()
    {
        headerCoinIndicator.Refresh();
    }
}
