using System.Collections.Generic;

/// <summary>
/// Display names of reward items, by item id (the keys of PlayerData.item).
/// </summary>
public class ItemAccessor
{
    public Dictionary<int, string> itemName = new Dictionary<int, string>
    {
        { 1, "Coin" },
        { 2, "Revive" },
        { 3, "Time Revive" },
        { 4, "Ruby" },
        { 5, "Fragment" },
        { 6, "Stamina" },
        { 7, "Cat Ball" },
        { 8, "Exp" },
    };
}
