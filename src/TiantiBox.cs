using System.Collections.Generic;

/// <summary>
/// A ladder reward box: it opens once the ladder best reaches wave, and gives up to four items.
/// </summary>
public class TiantiBox
{
    public int id;
    public int wave;
    public List<Item> items = new List<Item>();

    /// <summary>
    /// A store item id (e.g. "currency_coin") and how many.
    /// </summary>
    public class Item
    {
        public string type;
        public int num;
    }
}
