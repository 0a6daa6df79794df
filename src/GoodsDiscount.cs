/// <summary>
/// A discounted good: its store item id (e.g. "currency_coin", "rocket_fragment") and amount.
/// </summary>
public class GoodsDiscount
{
    public string type;
    public int num;
}
