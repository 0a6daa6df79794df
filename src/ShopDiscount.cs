using System.Collections.Generic;

/// <summary>
/// A discount bundle of the shop: its id, price in yuan and the goods inside.
/// </summary>
public class ShopDiscount
{
    public int id;
    public int price;
    public List<GoodsDiscount> goods = new List<GoodsDiscount>();
}
