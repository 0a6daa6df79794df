using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's discount bundles: each DiscountBox below this object shows one bundle of
/// shopDiscounts (set on the scene object); boxes without a bundle are hidden.
/// </summary>
public class ShopDiscountController : MonoBehaviour
{
    private static ShopDiscountController _instance;

    public List<ShopDiscount> shopDiscounts = new List<ShopDiscount>();

    /// <summary>
    /// True while a shop with bundles on offer exists.
    /// </summary>
    public static bool SomeShopOnDiscount
    {
        get
        {
            return _instance != null && _instance.shopDiscounts.Count > 0;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        DiscountBox[] boxes = GetComponentsInChildren<DiscountBox>(true);
        for (int i = 0; i < boxes.Length; i++)
        {
            bool used = i < shopDiscounts.Count;
            boxes[i].gameObject.SetActive(used);
            if (used)
            {
                boxes[i].Init(shopDiscounts[i]);
            }
        }
    }
}
