using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class ResultTests
    {
        private static int Fragments()
        {
            return ShopScript.ballFragmentIds.Sum(id => StoreInventory.GetItemBalance(id));
        }

        // Wave 4 is a checkpoint, so reaching it wins the run: two of the three chests are drawn and what
        // they hold is granted, waves and coins count up, the coins are credited once, the ad doubles them
        // and OK goes home. A slot set empty shows the prize it is set to next.
        [Fact]
        public void AWonRunGrantsTwoChestsCountsUpDoublesTheCoinsAndGoesHome()
        {
            Play.FirstGame();
            int coins = Game.instance.getUserCoin();
            int fragments = Fragments();
            Play.ClearTo(5);
            TestGame.Run("step 300");
            Assert.Equal("ResultScene", Application.loadedLevelName);
            Assert.True(Game.instance.isWin);

            int stage = Game.instance.stagePlayData.StageCoin;
            AwardControl[] awards = GameObject.Find("PanelResult/Treasures").GetComponentsInChildren<AwardControl>();
            Assert.Equal(8, awards.Length);
            Assert.Equal(2, awards.Count(a => a.type == PrizeType.coin));
            int chestCoins = awards.Where(a => a.type == PrizeType.coin).Sum(a => a.prizeNumber);
            Assert.Equal(awards.Where(a => a.type == PrizeType.fragment).Sum(a => a.prizeNumber), Fragments() - fragments);
            Assert.True(stage > 0 && chestCoins > 0);
            Assert.Equal(coins + chestCoins + stage, Game.instance.getUserCoin());

            TestGame.Run("press DialogIndicator/DialogBg/ButtonNo", "step 150");
            Assert.Equal("03", TestGame.Text("PanelResult/CurrentWave"));
            Assert.Equal(stage.ToString("000000"), TestGame.Text("PanelResult/coin_Num"));

            TestGame.Run("step 330", "press Panel_Popup/Ok", "step 100");
            Assert.Equal(coins + chestCoins + 2 * stage, Game.instance.getUserCoin());
            Assert.Equal((2 * stage).ToString("000000"), TestGame.Text("PanelResult/coin_Num"));

            awards[0].SetPrize(PrizeType.none, 0, 0, 0);
            awards[0].SetPrize(PrizeType.coin, 0, 5, 0);
            Assert.Equal(1f, awards[0].prizeIcon.color.a);

            TestGame.Run("press PanelResult/OKButton", "step 200");
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
            Assert.Equal(coins + chestCoins + 2 * stage, Game.instance.getUserCoin());
        }

        // A run ended at wave 1 has no wave to count: the count ends at 00 with the run's coins, which are
        // credited once, and on a loss adding them up enables OK, with no offer to double them.
        [Fact]
        public void ARunEndedAtWaveOneCountsToZeroAndCreditsItsCoinsOnce()
        {
            Play.FirstGame();
            int coins = Game.instance.getUserCoin();
            Play.AimUntil(() => Game.instance.stagePlayData.StageCoin > 0);
            Assert.Equal(1, StageManager.Instance.waveCnt);
            int stage = Game.instance.stagePlayData.StageCoin;
            TestGame.Run("press UI/ScreenUI_Canvas/Pause/Pause", "press DialogIndicator/DialogBg/ButtonNo", "step 30");
            Play.Retire();
            Assert.Equal(coins + stage, Game.instance.getUserCoin());

            Assert.Equal("00", TestGame.Text("PanelResult/CurrentWave"));
            Assert.Equal(stage.ToString("000000"), TestGame.Text("PanelResult/coin_Num"));
            TestGame.Run("step 300");
            Assert.Null(GameObject.Find("Panel_Popup"));
            TestGame.Run("press PanelResult/OKButton", "step 200");
            Assert.Equal("StageSelectScene", Application.loadedLevelName);
            Assert.Equal(coins + stage, Game.instance.getUserCoin());
        }
    }
}
