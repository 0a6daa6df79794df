// The home screen's prefabs and repeated rows: the ladder reward box (PanelTianti.boxPref), the shop panel
// (also EndlessPopUpMenu.shopUIPref), and the achievement, login and daily mission rows the panel holds.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Register must run before a scene is built from these fields: both statics stay null until
    /// then, and HomeScene.LadderPanel and GameScene's popup copy them into inspector fields when
    /// they are built, so a late Register leaves those fields null.
    /// </summary>
    public static class HomePrefabs
    {
        // An asset for inspector fields: PanelTianti.boxPref.
        public static GameObject LadderBox;

        // An asset for inspector fields: the coin shop panel (EndlessPopUpMenu.shopUIPref).
        public static GameObject ShopPanel;

        /// <summary>
        /// Box already fits the parameterless builder MakePrefab takes; Shop needs a parent
        /// argument, so a lambda supplies null for it.
        /// </summary>
        public static void Register()
        {
            LadderBox = EngineHost.MakePrefab(Box);
            ShopPanel = EngineHost.MakePrefab(() => Shop(null));
        }

        // Named blank sprites, as the editor would point at art.
        public static Sprite[] Sprites(string prefix, int count)
        {
            // Slots follow the suffix: Sprites("Sprite/UI/rare_icon_", 3) loads rare_icon_0,
            // rare_icon_1 and rare_icon_2 into slots 0 to 2.
            Sprite[] list = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                // Resources.Load gives null for a name it cannot find, so a missing sprite leaves
                // a null in its slot and the array keeps its length.
                list[i] = Resources.Load<Sprite>(prefix + i);
            }
            return list;
        }

        // One box of the ladder: "WaveText", "Award1".."Award4" (icon and "x n"), "Closed", "Opened",
        // "Box/Button" (opens it).
        private static GameObject Box()
        {
            // The box's Animator and BoxController sit on the root, so the open button below can
            // target the controller of the same box.
            GameObject box = Kit.UI("Box");
            box.AddComponent<Animator>();
            BoxController controller = box.AddComponent<BoxController>();
            Transform tr = box.transform;
            Kit.Text(tr, "WaveText");
            // Four award slots, each an Image with a TianTiBoxAward and an "x n" Text child.
            for (int i = 1; i <= 4; i++)
            {
                Kit.Add<Image>(tr, "Award" + i);
                Kit.Add<TianTiBoxAward>(tr, "Award" + i);
                Kit.Text(tr, "Award" + i + "/Text");
                // Every award slot starts inactive, so a fresh box shows no awards.
                Kit.Path(tr, "Award" + i).SetActive(false);
            }
            Kit.Add<Image>(tr, "Closed");
            // Opened starts inactive, so a fresh box shows only Closed.
            Kit.Add<Image>(tr, "Opened").gameObject.SetActive(false);
            // Instantiated copies remap references to their own components, so each box's button
            // calls the OnClickOpenBox of its own box.
            Kit.Button(tr, "Box/Button", controller, "OnClickOpenBox");
            ((RectTransform)tr).sizeDelta = new Vector2(300, 400);
            return box;
        }

        // The shop (CoinShop + ShopUI): header tabs "Base/Header/Content/Ruby|Item", "Base/Close"; page 1
        // (rubies for money, unlock-all, discount bundles), page 2 (fragments, items and coins for rubies).
        public static GameObject Shop(Transform parent)
        {
            GameObject shop = Kit.UI("Panel_shop", parent);
            Kit.Add<Image>(shop.transform, "");
            CoinShop coinShop = shop.AddComponent<CoinShop>();
            ShopUI ui = shop.AddComponent<ShopUI>();
            Transform tr = shop.transform;
            // The tab buttons pass their argument as a string: Ruby sends "2" and Item sends "1"
            // to ShopUI.OnTabSelected.
            Kit.Button(tr, "Base/Header/Content/Ruby", ui, "OnTabSelected", "2");
            Kit.Add<Image>(tr, "Base/Header/Content/Ruby/Frame");
            Kit.Button(tr, "Base/Header/Content/Item", ui, "OnTabSelected", "1");
            Kit.Add<Image>(tr, "Base/Header/Content/Item/Frame");
            Kit.Button(tr, "Base/Close", coinShop, "DeactivePanel");
            Kit.Add<ScrollRect>(tr, "Goods");

            // One ShopItemAssets serves both pack loops below, so both pages walk the same packs
            // in the same order.
            ShopItemAssets assets = new ShopItemAssets();
            Transform page1 = Kit.Path(tr, "Goods/Page1/Content").transform;
            // Only market packs advance this counter, and the post-increment names the button
            // before it grows. For packs [market, ruby-priced, market], the buttons are Ruby1 and
            // Ruby2.
            int ruby = 1;
            foreach (Soomla.Store.VirtualCurrencyPack pack in assets.GetCurrencyPacks())
            {
                // Market-priced packs go to page 1 and all others to page 2 (the loop further
                // down), so each pack gets a button on exactly one of the two pages.
                if (pack.PurchaseType is Soomla.Store.PurchaseWithMarket)
                {
                    Kit.Button(page1, "Ruby" + ruby++, coinShop, "BuyWithMarket", pack.ItemId);
                }
            }
            Kit.Button(page1, "UnlockAllBall", coinShop, "BuyWithMarket", "3");
            GameObject discount = Kit.Path(page1, "Discount");
            ShopDiscountController bundles = discount.AddComponent<ShopDiscountController>();
            // Each Bundle call lists goods as type/amount pairs after its id and price. Bundle 1
            // costs 6 and holds 10 rocket_fragment, 3 good_revive and 5000 currency_coin.
            bundles.shopDiscounts = new List<ShopDiscount>
            {
                Bundle(1, 6, "rocket_fragment", 10, "good_revive", 3, "currency_coin", 5000),
                Bundle(2, 12, "fighter_fragment", 10, "good_time_revive", 3, "currency_ruby", 60),
            };
            // Two boxes, Box1 and Box2, one for each of the two bundles above. Each has three
            // slots, since each bundle lists three goods.
            for (int i = 1; i <= 2; i++)
            {
                Transform box = Kit.Path(discount.transform, "Box" + i).transform;
                Kit.Add<Image>(box, "");
                box.gameObject.AddComponent<Button>();
                DiscountBox db = box.gameObject.AddComponent<DiscountBox>();
                // Each box gets its own five sprites, discount_0 to discount_4.
                db.ItemSprites = Sprites("Sprite/Items/discount_", 5);
                Kit.Text(box, "Price");
                for (int slot = 1; slot <= 3; slot++)
                {
                    // Slot children are named by number: "1/Amount", "1/Name", "1/Image" and so on
                    // up to 3.
                    Kit.Text(box, slot + "/Amount");
                    Kit.Text(box, slot + "/Name");
                    Kit.Add<Image>(box, slot + "/Image");
                }
            }

            Transform page2 = Kit.Path(tr, "Goods/Page2/Content").transform;
            // Each fragment's button takes its name from the fragment id and passes the same id to
            // BuyWithRuby.
            foreach (string fragment in ShopScript.ballFragmentIds)
            {
                Kit.Button(page2, fragment, coinShop, "BuyWithRuby", fragment);
            }
            foreach (Soomla.Store.VirtualCurrencyPack pack in assets.GetCurrencyPacks())
            {
                if (!(pack.PurchaseType is Soomla.Store.PurchaseWithMarket))
                {
                    Kit.Button(page2, pack.ItemId, coinShop, "BuyWithRuby", pack.ItemId);
                }
            }
            // Page2 starts inactive, so the shop opens showing page 1.
            Kit.Path(tr, "Goods/Page2").SetActive(false);
            return shop;
        }

        /// <summary>
        /// The goods alternate a string type and a boxed int amount: ("good_revive", 3) adds one
        /// good. An odd count reads past the end and throws IndexOutOfRangeException. An amount
        /// that is not an int, such as 3L or "3", fails the unboxing cast with
        /// InvalidCastException.
        /// </summary>
        private static ShopDiscount Bundle(int id, int price, params object[] goods)
        {
            ShopDiscount bundle = new ShopDiscount();
            bundle.id = id;
            bundle.price = price;
            for (int i = 0; i < goods.Length; i += 2)
            {
                GoodsDiscount good = new GoodsDiscount();
                good.type = (string)goods[i];
                good.num = (int)goods[i + 1];
                bundle.goods.Add(good);
            }
            return bundle;
        }

        // The parts every reward row has: "Title", "Desc", "GetText", "GetFrame", "Icon", "IconBorder",
        // "Reward" with "Reward/Icon"; the row itself is an Image and a Button.
        private static GameObject Row(Transform parent, string name)
        {
            // Shared by all three row kinds. The Button on the row itself is left unwired here;
            // only DailyRow adds a listener to it.
            GameObject row = Kit.UI(name, parent);
            row.AddComponent<Image>();
            row.AddComponent<Button>();
            Transform tr = row.transform;
            Kit.Text(tr, "Title");
            Kit.Text(tr, "Desc");
            Kit.Text(tr, "GetText");
            Kit.Add<Image>(tr, "GetFrame");
            Kit.Add<Image>(tr, "Icon");
            Kit.Add<Image>(tr, "IconBorder");
            Kit.Text(tr, "Reward");
            Kit.Add<Image>(tr, "Reward/Icon");
            return row;
        }

        // An achievement row (its button is wired by AchievementItem.Start).
        public static AchievementItem AchievementRow(Transform parent, string name)
        {
            // Achievement rows add a progress text and a bar nested in its background on top of
            // the shared parts.
            GameObject row = Row(parent, name);
            Kit.Text(row.transform, "progressText");
            Kit.Add<Image>(row.transform, "progressBg");
            Kit.Add<Image>(row.transform, "progressBg/progressBar");
            AchievementItem item = row.AddComponent<AchievementItem>();
            // Nine fragment sprites and 39 icons (icon_0 to icon_38); AchievementsPanel builds the
            // same number of rows, 39.
            item.fragmentsSprite = Sprites("Sprite/Fragments/fragment_", 9);
            item.iconSprite = Sprites("Sprite/Achievements/icon_", 39);
            item.coinSprite = Resources.Load<Sprite>("Sprite/Items/coin");
            item.reviveSprite = Resources.Load<Sprite>("Sprite/Items/revive");
            item.timeSprite = Resources.Load<Sprite>("Sprite/Items/time_revive");
            item.staminaSprite = Resources.Load<Sprite>("Sprite/Items/stamina");
            return item;
        }

        // A 7-day login row for day index (its button is wired by LoginAchievementItem.Start).
        public static LoginAchievementItem LoginRow(Transform parent, int index)
        {
            // The row is named LoginItem<index>, and the same index is stored on the item;
            // LoginRow uses eight fragment sprites where AchievementRow uses nine.
            LoginAchievementItem item = Row(parent, "LoginItem" + index).AddComponent<LoginAchievementItem>();
            item.index = index;
            item.fragmentsSprite = Sprites("Sprite/Fragments/fragment_", 8);
            item.iconSprite = Sprites("Sprite/Achievements/login_", 4);
            item.coinSprite = Resources.Load<Sprite>("Sprite/Items/coin");
            item.reviveSprite = Resources.Load<Sprite>("Sprite/Items/revive");
            item.timeSprite = Resources.Load<Sprite>("Sprite/Items/time_revive");
            item.staminaSprite = Resources.Load<Sprite>("Sprite/Items/stamina");
            return item;
        }

        // A daily mission row for mission index; pressing it claims.
        public static DailyMissionItem DailyRow(Transform parent, int index)
        {
            GameObject row = Row(parent, "DailyMission" + index);
            Kit.Text(row.transform, "progressText");
            DailyMissionItem item = row.AddComponent<DailyMissionItem>();
            item.index = index;
            // OnPressed of this row's DailyMissionItem is added as a persistent listener to the
            // Button that Row put on the same object.
            row.GetComponent<Button>().onClick.AddPersistentListener(item, "OnPressed");
            return item;
        }
    }
}
