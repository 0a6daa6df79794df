/*
 * Builds the catalogue the Soomla store reads through IStoreAssets: five currencies, the goods,
 * the currency packs and two categories. GetGoods walks ShopScript.ballItemIds and
 * ShopScript.ballFragmentIds. A ball's index in ballItemIds is its ball id, which picks its row of
 * BALL_PRICE_ENDLESS, so the two must stay in the same order. Each ball becomes one lifetime good
 * plus an upgrade chain linked by previous and next item ids. Market packs sell rubies for real
 * money, and rubies buy coins, stamina, revives and fragments.
 */
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// The store catalogue. Coins and rubies are the money; stamina, revives and time revives are
/// counted as currencies too. Each ball is a lifetime good ("x_ball") with an upgrade chain
/// "x_ball_lv_1".."x_ball_lv_5", priced in coins by BALL_PRICE_ENDLESS; fragments are single-use
/// goods. Ball and fragment names are localization keys.
/// </summary>
public class ShopItemAssets : IStoreAssets
{
    /// <summary>
    /// Item ids that goods and packs name as the currency they cost or give; renaming one here
    /// changes every purchase that refers to it.
    /// </summary>
    private const string COIN_ID = "currency_coin";
    private const string RUBY_ID = "currency_ruby";
    private const string STAMINA_ID = "good_stamina";
    private const string REVIVE_ID = "good_revive";
    private const string TIME_REVIVE_ID = "good_time_revive";

    /// <summary>
    /// Rubies spent to revive, or to add time, when a run ends.
    /// </summary>
    public const int PRICE_REVIVE_PACK_0 = 20;
    public const int PRICE_TIME_REVIVE_PACK_0 = 10;

    /// <summary>
    /// Rubies of the small market packs "11" (revive) and "12" (add time) bought when a run ends.
    /// </summary>
    public const int RUBY_NUM_RUBY_PACK_4 = 20;
    public const int RUBY_NUM_RUBY_PACK_5 = 10;

    /// <summary>
    /// Upgrade steps per ball: GetGoods reads columns 1 through MAX_BALL_LEVEL of
    /// BALL_PRICE_ENDLESS, so each row needs MAX_BALL_LEVEL + 1 entries.
    /// </summary>
    private const int MAX_BALL_LEVEL = 5;

    /// <summary>
    /// Coin price per ball id: [id, 0] unlocks the ball, [id, n] buys upgrade level n.
    /// </summary>
    public static readonly int[,] BALL_PRICE_ENDLESS = {
        { 3000, 1000, 2000, 4000, 8000, 16000 },
        { 1000, 500, 1000, 2000, 4000, 8000 },
        { 1000, 500, 1000, 2000, 4000, 8000 },
        { 2000, 800, 1500, 3000, 6000, 12000 },
        { 1000, 500, 1000, 2000, 4000, 8000 },
        { 2000, 800, 1500, 3000, 6000, 12000 },
        { 3000, 1000, 2000, 4000, 8000, 16000 },
        { 2000, 800, 1500, 3000, 6000, 12000 },
    };

    /// <summary>
    /// Ruby price of every fragment, whatever its ball.
    /// </summary>
    private const int PRICE_FRAGMENT = 5;

    public int GetVersion()
    {
        return 1;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] {
            new VirtualCurrency("item_coin_name", "", COIN_ID),
            new VirtualCurrency("item_ruby_name", "", RUBY_ID),
            new VirtualCurrency("item_stamina_name", "", STAMINA_ID),
            new VirtualCurrency("item_revive_name", "", REVIVE_ID),
            new VirtualCurrency("item_time_name", "", TIME_REVIVE_ID),
        };
    }

    public VirtualGood[] GetGoods()
    {
        List<VirtualGood> goods = new List<VirtualGood>();
        // With eight price rows, a ninth entry in ShopScript.ballItemIds would index past the
        // table and throw.
        for (int id = 0; id < ShopScript.ballItemIds.Length; id++)
        {
            string ballItemId = ShopScript.ballItemIds[id];
            // Replace changes every "_ball" in the id, so "x_ball" is shown under the key "x_cat".
            string nameKey = ballItemId.Replace("_ball", "_cat");
            goods.Add(new LifetimeVG(nameKey, "", ballItemId,
                new PurchaseWithVirtualItem(COIN_ID, BALL_PRICE_ENDLESS[id, 0])));
            for (int lv = 1; lv <= MAX_BALL_LEVEL; lv++)
            {
                // Level 1 has no previous id and level 5 no next, which ends the chain at both
                // sides. Level 3 of "x_ball", for example, links back to "x_ball_lv_2" and on to
                // "x_ball_lv_4".
                string prev = lv > 1 ? ballItemId + "_lv_" + (lv - 1) : "";
                string next = lv < MAX_BALL_LEVEL ? ballItemId + "_lv_" + (lv + 1) : "";
                // The label is one ahead of the step, because the unlocked ball is Lv.1: upgrade 1
                // reads "Lv.2" and costs column 1.
                goods.Add(new UpgradeVG(ballItemId, next, prev, nameKey, "Lv." + (lv + 1), ballItemId + "_lv_" + lv,
                    new PurchaseWithVirtualItem(COIN_ID, BALL_PRICE_ENDLESS[id, lv])));
            }
        }
        for (int id = 0; id < ShopScript.ballFragmentIds.Length; id++)
        {
            string fragmentId = ShopScript.ballFragmentIds[id];
            goods.Add(new SingleUseVG(fragmentId, "", fragmentId, new PurchaseWithVirtualItem(RUBY_ID, PRICE_FRAGMENT)));
        }
        goods.Add(new SingleUseVG("item_ruby_name", "", "11", new PurchaseWithMarket("11", 2.0)));
        goods.Add(new SingleUseVG("item_ruby_name", "", "12", new PurchaseWithMarket("12", 1.0)));
        return goods.ToArray();
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        // Coin packs are priced in rubies. For example, coin_pack_2 gives 5500 coins for 50 rubies
        // (110 a ruby) against 100 a ruby in coin_pack_1.
        return new VirtualCurrencyPack[] {
            new VirtualCurrencyPack("item_ruby_name", "", "com.solvetec.cubecatboom1.1.6", 60, RUBY_ID,
                new PurchaseWithMarket("com.solvetec.cubecatboom1.1.6", 6.0)),
            new VirtualCurrencyPack("item_ruby_name", "", "com.solvetec.cubecatboom1.2.30", 330, RUBY_ID,
                new PurchaseWithMarket("com.solvetec.cubecatboom1.2.30", 30.0)),
            new VirtualCurrencyPack("item_ruby_name", "", "com.solvetec.cubecatboom1.3.68", 800, RUBY_ID,
                new PurchaseWithMarket("com.solvetec.cubecatboom1.3.68", 68.0)),
            new VirtualCurrencyPack("item_coin_name", "", "coin_pack_1", 1000, COIN_ID, new PurchaseWithVirtualItem(RUBY_ID, 10)),
            new VirtualCurrencyPack("item_coin_name", "", "coin_pack_2", 5500, COIN_ID, new PurchaseWithVirtualItem(RUBY_ID, 50)),
            new VirtualCurrencyPack("item_coin_name", "", "coin_pack_3", 12000, COIN_ID, new PurchaseWithVirtualItem(RUBY_ID, 100)),
            new VirtualCurrencyPack("item_revive_name", "", "revive_pack_1", 5, REVIVE_ID, new PurchaseWithVirtualItem(RUBY_ID, 80)),
            new VirtualCurrencyPack("item_time_name", "", "time_revive_pack_1", 5, TIME_REVIVE_ID, new PurchaseWithVirtualItem(RUBY_ID, 40)),
            new VirtualCurrencyPack("item_stamina_name", "", "stamina_pack_1", 5, STAMINA_ID, new PurchaseWithVirtualItem(RUBY_ID, 10)),
        };
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] {
            new VirtualCategory("balls", new List<string>(ShopScript.ballItemIds)),
            new VirtualCategory("fragments", new List<string>(ShopScript.ballFragmentIds)),
        };
    }
}
