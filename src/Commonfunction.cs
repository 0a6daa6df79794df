using UnityEngine;

/// <summary>
/// Helpers shared by the UI: per-user PlayerPrefs keys, item icons and list sizing.
/// </summary>
public class Commonfunction
{
    private static readonly string[] StoreItemIds = { "good_revive", "good_time_revive", "good_stamina", "currency_ruby", "currency_coin" };
    private static readonly string[] StoreItemIcons = { "revive", "time_revive", "stamina", "ruby", "coin" };

    /// <summary>
    /// The key for the signed-in user: the same suffix as the user's save files (see Game.GenFileName),
    /// so values of different accounts do not mix.
    /// </summary>
    public static string GetPrefKey(string key)
    {
        if (Game.instance == null)
        {
            return key;
        }
        return Game.instance.GenFileName(key);
    }

    /// <summary>
    /// The icon of a store item id (as ladder boxes give them: currencies, goods, fragments); the
    /// shop's pack ids get their pack's icon.
    /// </summary>
    public static Sprite GetItemSpriteByItemID(string itemID)
    {
        int i = System.Array.IndexOf(StoreItemIds, itemID);
        if (i >= 0)
        {
            return Resources.Load<Sprite>("Sprite/Items/" + StoreItemIcons[i]);
        }
        return GoodsdiscountController.GetItemSpriteByItemID(itemID);
    }

    /// <summary>
    /// Sizes a list container to hold its active children one after another: their widths when
    /// horizontal, their heights otherwise.
    /// </summary>
    public static void UpdateGridLayoutSize(Transform grid, bool horizontal)
    {
        RectTransform gridRect = grid.GetComponent<RectTransform>();
        float total = 0f;
        for (int i = 0; i < grid.childCount; i++)
        {
            Transform child = grid.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            RectTransform childRect = child.GetComponent<RectTransform>();
            if (childRect == null)
            {
                continue;
            }
            total += horizontal ? childRect.sizeDelta.x : childRect.sizeDelta.y;
        }
        Vector2 size = gridRect.sizeDelta;
        if (horizontal)
        {
            size.x = total;
        }
        else
        {
            size.y = total;
        }
        gridRect.sizeDelta = size;
    }
}
