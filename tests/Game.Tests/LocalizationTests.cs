using System.Collections.Generic;
using Example;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class LocalizationTests
    {
        // The ZH table is there as the boot scene wakes, before sign-in, and sign-in loads it anew.
        [Fact]
        public void TheTextTableIsLoadedAtBootAndAgainAtSignIn()
        {
            LocalizationManager.dictionary = new Dictionary<string, string>();
            TestGame.FreshDataFolder();
            Scenes.RegisterAll();
            EngineHost.LoadScene(Scenes.Boot);
            Dictionary<string, string> atBoot = LocalizationManager.dictionary;
            Assert.Null(Game.instance.playerData);
            Assert.Equal("登录成功", atBoot["login_success_tips"]);

            EngineHost.Step(Program.BootFrames);
            Assert.NotNull(Game.instance.playerData);
            Assert.NotSame(atBoot, LocalizationManager.dictionary);
            Assert.Equal("登录成功", LocalizationManager.dictionary["login_success_tips"]);
        }

        // A ball upgrade at home shows the file's title, and its message with both blanks filled in order;
        // extra words are dropped and a blank with no word stays.
        [Fact]
        public void TheUpgradeDialogShowsTheFilesTextWithItsBlanksFilledInOrder()
        {
            TestGame.Start();
            StoreInventory.GiveItem("currency_coin", 500);
            TestGame.Goto("StageSelectScene");
            TestGame.Run("press Footer/Powerup", "press Panel_ball/Balls/Ball4", "press PanelUpgradeConfirm/Ok", "step 200");
            Transform dialog = DialogIndicator.instance.transform;
            Assert.Equal("升级成功", dialog.Find("DialogBg/TitleText").GetComponent<Text>().text);
            Assert.Equal("火箭猫球 已升级到 Lv.2！", dialog.Find("DialogBg/ScrollPanel/DialogText").GetComponent<Text>().text);

            Assert.Equal("a 已升级到 b！", LocalizationManager.GetReplacableString("ball_upgraded", "a", "b", "c"));
            Assert.Equal("a 已升级到 %s！", LocalizationManager.GetReplacableString("ball_upgraded", "a"));
        }
    }
}
