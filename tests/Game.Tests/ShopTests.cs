/*
 * Drives the home ball panel and the shop through UI presses, then checks store balances, the
 * player's ball data and the text on screen. The buy and upgrade tests rely on BuyBall's press,
 * confirm and step sequence. Their expected balances follow the config cost table that Costs
 * reads, so changing that table changes the numbers rather than breaking the tests. The real-money
 * tests set static payment flags and reset them in finally blocks, so a failure cannot carry a
 * paying store into later tests. Dialog texts are compared with LocalizationManager strings, not
 * literals.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class ShopTests
    {
        private const string Balls = "GameUI/Canvas/Panel_ball/Balls/Ball";
        private const string Shop = "GameUI/Canvas/Panel_shop/";
        private const string Dialog = "DialogIndicator/DialogBg/";

        private static int Balance(string id)
        {
            return StoreInventory.GetItemBalance(id);
        }

        /// <summary>
        /// masterBallData[ball, 1] picks the cost table for the ball. Row is the level being
        /// bought: 0 for the unlock and 1 to 5 for the upgrades.
        /// </summary>
        private static Config.CatballCosts Costs(int ball, int row)
        {
            return Config.Instance._catballCosts[Game.instance.masterBallData[ball, 1]][row];
        }

        // Ball button, OK on the confirmation, the success dialog after 2 s, closed by its clip's end.
        private static void BuyBall(int id)
        {
            TestGame.Run("press " + Balls + id, "press GameUI/Canvas/PanelUpgradeConfirm/Ok", "step 150",
                "press " + Dialog + "ButtonOk", "step 90");
        }

        [Fact]
        public void UnlockingABallTakesItsCoinsAndFragments()
        {
            HomeTests.Home();
            StoreInventory.GiveItem("currency_coin", 2500);
            // A fresh home profile holds exactly the fighter's unlock fragments, so the balance
            // must fall to 0 after the purchase.
            Assert.Equal(Costs(7, 0).fragment, Balance("fighter_fragment"));
            BuyBall(7);

            Assert.Equal(0, Game.instance.playerData.ball[7].exp);
            Assert.Equal(2500 - Costs(7, 0).coin, Balance("currency_coin"));
            Assert.Equal(0, Balance("fighter_fragment"));
            // The header coin text must show the new balance after the purchase.
            Assert.Equal(Balance("currency_coin").ToString(), TestGame.Text("GameUI/Canvas/Header/CoinText"));
            Assert.False(HomeTests.Shown(Balls + "7/Lock"));
            Assert.False(HomeTests.Shown("GameUI/Canvas/Panel_ball/Processing"));
        }

        // Five upgrades take rows 1-5 of the costs and raise exp to 5; a sixth is refused. At level 1 the confirmation
        // shows the next skill number by its arrow and pulses the level's star.
        [Fact]
        public void UpgradesRaiseTheStarUpToFive()
        {
            HomeTests.Home();
            StoreInventory.GiveItem("currency_coin", 20000);
            StoreInventory.GiveItem("rocket_fragment", 300);
            // These start from the balances after the grants. Each pass of the loop subtracts cost
            // row lv, so they track the expected balance after every upgrade.
            int coins = Balance("currency_coin"), fragments = Balance("rocket_fragment");
            for (int lv = 1; lv <= 5; lv++)
            {
                BuyBall(4);
                Assert.Equal(lv, Game.instance.playerData.ball[4].exp);
                coins -= Costs(4, lv).coin;
                fragments -= Costs(4, lv).fragment;
                Assert.Equal(coins, Balance("currency_coin"));
                Assert.Equal(fragments, Balance("rocket_fragment"));
                if (lv == 1)
                {
                    // The confirmation is reopened at level 1 only to inspect the skill arrow and
                    // the second star. A different alpha after 10 frames shows the star is
                    // animating.
                    TestGame.Run("press " + Balls + "4", "step 1");
                    PanelUpgradeConfirm confirm = PanelUpgradeConfirm.Instance;
                    Assert.True(confirm.skillArrows[0].gameObject.activeInHierarchy);
                    Assert.Equal("2", confirm.skillArrows[0].text);
                    Image star = confirm.starsRoot.GetComponentsInChildren<Image>()[1];
                    float alpha = star.color.a;
                    // Cancelling and stepping 60 frames closes the panel, so the next BuyBall
                    // starts from the ball list.
                    TestGame.Run("step 10", "press GameUI/Canvas/PanelUpgradeConfirm/Cancel", "step 60");
                    Assert.NotEqual(alpha, star.color.a);
                }
            }
            Assert.Equal("MAX", TestGame.Text(Balls + "4/Fragment"));

            // The sixth attempt must show the error_5 dialog and leave exp at 5 and the coins
            // unchanged.
            TestGame.Run("press " + Balls + "4", "press GameUI/Canvas/PanelUpgradeConfirm/Ok");
            Assert.Equal(LocalizationManager.dictionary["error_5"], TestGame.Text(Dialog + "ScrollPanel/DialogText"));
            Assert.Equal(5, Game.instance.playerData.ball[4].exp);
            Assert.Equal(coins, Balance("currency_coin"));
        }

        // A profile with the fighter and no rocket is offered the fighter's first upgrade for an ad; the
        // next ball's upgrade shows its coin price.
        [Fact]
        public void TheFightersAdOfferLeavesOtherBallsTheirPrice()
        {
            HomeTests.Home();
            StoreInventory.GiveItem("currency_coin", 2500);
            BuyBall(7);
            StoreInventory.TakeItem("rocket_ball", 1);
            // One confirmation instance shows each ball's price in turn, so the same coinText is
            // read for both balls.
            Text coin = PanelUpgradeConfirm.Instance.coinText;
            TestGame.Run("press " + Balls + "7", "step 1");
            Assert.Equal(LocalizationManager.dictionary["view_ad_to_revive"], coin.text);
            TestGame.Run("press GameUI/Canvas/PanelUpgradeConfirm/Cancel", "step 60", "press " + Balls + "4", "step 1");
            Assert.Equal(Costs(4, 1).coin.ToString(), coin.text);
        }

        // Pressing a ball draws its stats: the speed spoke is scaled by the ball's speed in 80..130.
        [Fact]
        public void PressingABallDrawsItsStats()
        {
            HomeTests.Home();
            TestGame.Run("press " + Balls + "4");
            Penta penta = GameObject.Find("GameUI/Canvas/Panel_ball/Penta").GetComponent<Penta>();
            // Maps speed 80..130 onto 1/6..1. For example, 80 gives 0.1667, and 130 gives 50 *
            // 0.8333 / 50 + 0.1667 = 1.0.
            float scale = (Config.spdOfBall[4, 0] - 80f) * 0.8333333f / 50f + 0.16666667f;
            // Vertex 1 of the penta mesh is compared with the speed spoke's y times the scale, to
            // 3 decimal places.
            Assert.Equal(penta.TransV1.localPosition.y * scale, penta.mesh.vertices[1].y, 3);
        }

        [Theory]
        [InlineData(7, 0, 20, "DialogText4", "error_3")]
        [InlineData(2, 5000, 0, "DialogText5", "error_10")]
        [InlineData(4, 0, 100, "DialogText4", "error_3")]
        [InlineData(4, 5000, 0, "DialogText5", "error_10")]
        public void ShortOfCoinsOrFragmentsShowsItsDialogAndTakesNothing(int id, int coins, int fragments, string text, string key)
        {
            HomeTests.Home();
            string fragment = ShopScript.ballFragmentIds[id];
            StoreInventory.GiveItem("currency_coin", coins);
            // The fragment balance is emptied before the grant, so it holds exactly the row's
            // number. In these rows, no coins shows DialogText4 with error_3, and no fragments
            // shows DialogText5 with error_10.
            StoreInventory.TakeItem(fragment, Balance(fragment));
            StoreInventory.GiveItem(fragment, fragments);
            // The owned ball ids are joined into one string before the press, so any ball unlocked
            // by mistake changes it.
            string owned = string.Join(",", Game.instance.playerData.ball.Keys);
            TestGame.Run("press " + Balls + id, "press GameUI/Canvas/PanelUpgradeConfirm/Ok", "step 150");

            Assert.Equal(LocalizationManager.dictionary[key], TestGame.Text(Dialog + "ScrollPanel/" + text + "/Line1"));
            Assert.Equal(coins, Balance("currency_coin"));
            Assert.Equal(fragments, Balance(fragment));
            Assert.Equal(owned, string.Join(",", Game.instance.playerData.ball.Keys));
            // Ball 4 stays at exp 0 in every row, including the rows that try balls 7 and 2.
            Assert.Equal(0, Game.instance.playerData.ball[4].exp);
            TestGame.Run("press " + Dialog + "ButtonClose", "step 30");
            Assert.False(HomeTests.Shown("GameUI/Canvas/Panel_ball/Processing"));
        }

        /// <summary>
        /// The row with 10 rubies pays for the pack and receives 1000 coins. The row with 9 keeps
        /// its rubies and gets no coins, and the shop dialog opens instead.
        /// </summary>
        [Theory]
        [InlineData(10, 0, 1000)]
        [InlineData(9, 9, 0)]
        public void ACoinPackTakesItsRubiesOrOffersTheShop(int rubies, int rubiesAfter, int coinsAfter)
        {
            HomeTests.Home();
            StoreInventory.GiveItem("currency_ruby", rubies);
            TestGame.Run("press GameUI/Canvas/Footer/Shop", "step 5", "press " + Shop + "Base/Header/Content/Item",
                "press " + Shop + "Goods/Page2/Content/coin_pack_1");
            Assert.Equal(rubiesAfter, Balance("currency_ruby"));
            Assert.Equal(coinsAfter, Balance("currency_coin"));
            Assert.Equal(coinsAfter == 0, HomeTests.Shown(Dialog + "ScrollPanel/DialogText4"));
        }

        // Real money goes to the store stand-ins: unpaid, nothing is granted; paid (the test's own
        // call), exactly what the code grants.
        [Theory]
        [InlineData("Ruby1", false)]
        [InlineData("Ruby1", true)]
        [InlineData("UnlockAllBall", false)]
        [InlineData("UnlockAllBall", true)]
        [InlineData("Discount/Box1", false)]
        [InlineData("Discount/Box1", true)]
        public void RealMoneyGrantsOnlyWhenTheStorePays(string button, bool pays)
        {
            HomeTests.Home();
            TestGame.Run("press GameUI/Canvas/Footer/Shop", "step 5");
            // Reads the rocket fragments first, because a paid Box1 adds 10 to them.
            int rocket = Balance("rocket_fragment");
            // Both payment flags are set, so whichever path the button takes either pays or
            // refuses.
            Peldara.PlatformSdk.TestPays = pays;
            AppStore.TestPays = pays;
            try
            {
                TestGame.Run("press " + Shop + "Goods/Page1/Content/" + button, "step 5");
            }
            finally
            {
                Peldara.PlatformSdk.TestPays = false;
                AppStore.TestPays = false;
            }

            // Each flag is true only for its own button when the purchase is paid. Every other row
            // must leave its goods at the fresh-profile values.
            bool ruby = pays && button == "Ruby1", all = pays && button == "UnlockAllBall";
            bool box1 = pays && button == "Discount/Box1";
            // A paid unlock-all gives 8 balls and hides its button. Otherwise the fresh profile
            // keeps its 1 ball.
            Assert.Equal(all ? 8 : 1, Game.instance.playerData.ball.Count);
            Assert.Equal(all, Game.instance.HasBuyUnlockAllBall);
            Assert.Equal(all ? 1 : 0, PlayerPrefs.GetInt("buy_unlock_all_ball", 0));
            Assert.Equal(!all, HomeTests.Shown(Shop + "Goods/Page1/Content/UnlockAllBall"));
            Assert.Equal(ruby ? 60 : 0, Balance("currency_ruby"));
            Assert.Equal(rocket + (box1 ? 10 : 0), Balance("rocket_fragment"));
            Assert.Equal(box1 ? 3 : 0, Balance("good_revive"));
            Assert.Equal(box1 ? 5000 : 0, Balance("currency_coin"));
        }

        [Fact]
        public void DiscountBoxesShowTheirGoodsAndPrice()
        {
            HomeTests.Home();
            TestGame.Run("press GameUI/Canvas/Footer/Shop", "step 5");
            string box = Shop + "Goods/Page1/Content/Discount/Box";
            Assert.Equal("¥ 6", TestGame.Text(box + "1/Price"));
            Assert.Equal("¥ 12", TestGame.Text(box + "2/Price"));
            Assert.Equal("10", TestGame.Text(box + "1/1/Amount"));
            Assert.Equal(LocalizationManager.dictionary["rocket_fragment"], TestGame.Text(box + "1/1/Name"));
            Assert.Equal("5000", TestGame.Text(box + "1/3/Amount"));
            Assert.NotNull(GameObject.Find(box + "2/3/Image").GetComponent<Image>().sprite);
        }

        // The pause's remove-ads offer (after its interstitial), here in the first game: Yes pays
        // through the SDK.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RemoveAdsIsSetOnlyWhenTheStorePays(bool pays)
        {
            TestGame.Start();
            TestGame.Run("tap 540 960", "step 200", "tap 540 960", "press Comic/SkipButton", "step 300");
            Assert.Equal("GameScene", Application.loadedLevelName);
            // Pause, then Yes on the pause dialog, starts the remove-ads offer. The flag is set
            // only for the 35 frames in which that purchase resolves.
            TestGame.Run("press UI/ScreenUI_Canvas/Pause/Pause", "step 5", "press " + Dialog + "ButtonYes");
            Peldara.PlatformSdk.TestPays = pays;
            try
            {
                TestGame.Run("step 35");
            }
            finally
            {
                Peldara.PlatformSdk.TestPays = false;
            }
            Assert.Equal(pays, Game.instance.HasBuyRemoveAd);
            Assert.Equal(pays ? 1 : 0, PlayerPrefs.GetInt("buy_remove_ad", 0));
            Assert.Equal(pays, HomeTests.Shown(Dialog + "ScrollPanel/DialogText"));
            // No exception may be recorded by the host anywhere in this flow.
            Assert.Null(EngineHost.LastException);
        }

        // Scrolling the item page re-highlights the header tab of the section in view.
        [Fact]
        public void ScrollingTheShopHighlightsItsTab()
        {
            HomeTests.Home();
            TestGame.Run("press GameUI/Canvas/Footer/Shop", "step 5");
            Assert.True(HomeTests.Shown(Shop + "Base/Header/Content/Ruby/Frame"));
            // The content is moved as if scrolled to the item section, and the scroll handler is
            // then called directly so the tabs are re-evaluated.
            GameObject.Find(Shop + "Goods").transform.Find("Page2/Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(245, -700);
            GameObject.Find("GameUI/Canvas/Panel_shop").GetComponent<ShopUI>().OnScrollValueChanged();
            Assert.False(HomeTests.Shown(Shop + "Base/Header/Content/Ruby/Frame"));
            Assert.True(HomeTests.Shown(Shop + "Base/Header/Content/Item/Frame"));

            // The item section, on the item page, keeps the item tab.
            TestGame.Run("press " + Shop + "Base/Header/Content/Item");
            GameObject.Find(Shop + "Goods/Page2/Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(245, 200);
            GameObject.Find("GameUI/Canvas/Panel_shop").GetComponent<ShopUI>().OnScrollValueChanged();
            Assert.False(HomeTests.Shown(Shop + "Base/Header/Content/Ruby/Frame"));
            Assert.True(HomeTests.Shown(Shop + "Base/Header/Content/Item/Frame"));
        }

        // Ladder boxes give store items; each prize shows its icon.
        [Fact]
        public void LadderBoxPrizesHaveIcons()
        {
            HomeTests.Home();
            TestGame.Run("press GameUI/Canvas/Panel_home/Tianti", "step 5");
            int prizes = 0;
            // Inactive boxes are included. Only awards with non-empty text count as prizes, and
            // each of them must have a sprite, 16 in all.
            foreach (TianTiBoxAward award in GameObject.Find("GameUI/Canvas/PanelTianti").GetComponentsInChildren<TianTiBoxAward>(true))
            {
                if (award.GetComponentInChildren<Text>(true).text != "")
                {
                    prizes++;
                    Assert.NotNull(award.GetComponent<Image>().sprite);
                }
            }
            Assert.Equal(16, prizes);
        }
    }
}
