// The result scene, reached after a run: the share comic (ShareSceneController, which opens the result),
// the result panel (EndlessResultUI) with its chests, the ball shop, the double-coins popup, and the
// ranking and share panels.
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

namespace Example
{
    public static class ResultScene
    {
        public static void Build()
        {
            Scenes.AddBasics();
            Kit.Obj("ShareSDK").AddComponent<ShareSDK>();
            Kit.Obj("CatBallRepo").AddComponent<CatBallRepoController>();

            Transform canvas = Kit.UI("Canvas").transform;
            canvas.gameObject.AddComponent<Canvas>();
            GameObject panel = Kit.UI("PanelResult", canvas);
            Kit.Animator(panel.transform, "", ResultController());
            EndlessResultUI result = panel.AddComponent<EndlessResultUI>();
            BallPanel(canvas);
            Popup(canvas, result);
            PanelLeaderboard board = CommonPanels(canvas);
            ResultPanel(panel.transform, result, board);
            Overlays(canvas);
            ShareComic(result);
        }

        // The result's clips: InitiateUI plays Result_ComeOut, whose end starts the count; the count's end
        // (Trigger_FinishCounting) tests the best; a new best switches the best wave; the cat's cheer or
        // fever then enables the buttons and brings in the double popup. From the cat, skipping the double
        // (Trigger_GiveUpDoule) adds up the coins and enables the buttons, or the ad's Trigger_DoubleTheMoney
        // doubles them first and the double's count gives up. A loss sets Trigger_GiveUpDoule with the count's
        // end: its cat is cut short, with no popup, and goes on to add up the coins.
        private static RuntimeAnimatorController ResultController()
        {
            return new RuntimeAnimatorController().AddState("Idle")
                .AddState("Result_ComeOut", Kit.Clip(1f, Kit.Event(1f, "StartCounting")))
                .AddState("Result_FinishCounting", Kit.Clip(0.5f, Kit.Event(0.5f, "TestNewBest")))
                .AddState("Result_NewBest", Kit.Clip(1f, Kit.Event(0.5f, "SwitchBestWaveNumber")))
                .AddState("Result_CatCheer", Kit.Clip(1f, Kit.Event(1f, "EnablePanelButtons")).Active("../Panel_Popup", 1f, true))
                .AddState("Result_CatFever", Kit.Clip(1f, Kit.Event(1f, "EnablePanelButtons")).Active("../Panel_Popup", 1f, true))
                .AddState("Result_DoubleTheMoney", Kit.Clip(0.5f, Kit.Event(0.5f, "DoubleTheMoney")))
                .AddState("Result_AddUpCoin", Kit.Clip(1f, Kit.Event(0.5f, "AddUpCoin"), Kit.Event(1f, "EnablePanelButtons")))
                .AddTransition("Trigger_FinishCounting", "Result_FinishCounting", "Result_ComeOut")
                .AddTransition("Trigger_NewBest", "Result_NewBest", "Result_FinishCounting")
                .AddTransition("Trigger_CatCheer", "Result_CatCheer", "Result_FinishCounting")
                .AddTransition("Trigger_CatFever", "Result_CatFever", "Result_NewBest")
                .AddTransition("Trigger_DoubleTheMoney", "Result_DoubleTheMoney", "Result_CatCheer")
                .AddTransition("Trigger_DoubleTheMoney", "Result_DoubleTheMoney", "Result_CatFever")
                .AddTransition("Trigger_GiveUpDoule", "Result_AddUpCoin", "Result_CatCheer")
                .AddTransition("Trigger_GiveUpDoule", "Result_AddUpCoin", "Result_CatFever")
                .AddTransition("Trigger_GiveUpDoule", "Result_AddUpCoin", "Result_DoubleTheMoney");
        }

        // EndlessResultUI's children; AwardControl finds CoinText and ShopButton three levels up from an award.
        private static void ResultPanel(Transform tr, EndlessResultUI result, PanelLeaderboard board)
        {
            Kit.Text(tr, "CoinText", "0").gameObject.AddComponent<HeaderCoinIndicator>();
            Kit.Text(tr, "CurrentWave", "00");
            Kit.Text(tr, "Best", "00");
            Kit.Path(tr, "NewBest");
            Kit.Add<Image>(tr, "WhiteCat");
            Kit.Add<Image>(tr, "Ball1");
            Kit.Add<Image>(tr, "Ball2");
            Kit.Path(tr, "Notify");
            Kit.Text(tr, "coin_Num", "000000");
            Kit.Text(tr, "Header/Text");
            Kit.Text(tr, "Header/TextFailed");

            // These wait for EnablePanelButtons (after the coins are added up).
            PanelButton(tr, "OKButton", result, "onOKButtonPressed");
            Kit.Text(tr, "OKButton/Text");
            PanelButton(tr, "ShareButton", result, "onShareButtonPressed");
            PanelButton(tr, "ShopButton", result, "onShopButtonPressed");
            // A fragment that leaves to the shop plays the button's Scale.
            Kit.Animator(tr, "ShopButton", new RuntimeAnimatorController().AddState("Idle").AddState("Scale", Kit.Clip(0.5f)));
            Kit.Path(tr, "RankingButtonBase");
            PanelButton(tr, "RankingButton", result, "onRankingButtonPressed").onClick.AddPersistentListener(board, "ShowPanel", "result");

            Transform treasures = Kit.Path(tr, "Treasures").transform;
            TreasureChestControl chests = treasures.gameObject.AddComponent<TreasureChestControl>();
            Kit.Text(treasures, "black/Tips");
            Kit.Text(treasures, "black/ADOneMoreChance/Text");
            Kit.Path(treasures, "black/ADOneMoreChance").AddComponent<Animator>();
            Kit.Path(treasures, "black/ADOneMoreChance").AddComponent<EndlessADButton>();
            // Pressable once its clip calls EndlessADButton.EnableButton.
            Kit.Button(treasures, "black/ADOneMoreChance/ADButton/Button").interactable = false;
            for (int c = 1; c <= 2; c++)
            {
                GameObject chest = Kit.Path(treasures, "Chest" + c);
                chest.AddComponent<Animator>();
                Kit.Button(treasures, "Chest" + c, chests, "OnBoxPressed");
                for (int p = 1; p <= 4; p++)
                {
                    GameObject award = Kit.Path(chest.transform, "Award" + p);
                    award.AddComponent<Image>();
                    // A prize pops out of its chest (which scales), shows its number and flies off: the
                    // coins (always the first slot) to the coin count, the fragments to the shop.
                    Kit.Animator(chest.transform, "Award" + p, new RuntimeAnimatorController().AddState("Idle")
                        .AddState("ShowUp", Kit.Clip(2.5f, Kit.Event(0f, "ChestScale"), Kit.Event(0.5f, "ShowNumber"),
                            Kit.Event(2.5f, p == 1 ? "LeaveToCoin" : "LeaveToShop")))
                        .AddTransition("Trigger_ShowUp", "ShowUp"));
                    award.AddComponent<AwardControl>();
                    Kit.Text(award.transform, "Num");
                }
                chest.SetActive(false);
            }
            Kit.Text(tr, "TreasuresFailed/black/Tips");
        }

        private static Button PanelButton(Transform tr, string path, Object target, string method)
        {
            Button b = Kit.Button(tr, path, target, method);
            b.interactable = false;
            return b;
        }

        // The ball shop of the result screen (BallSelectShopForResultScene reads PanelResult/CoinText beside it).
        private static void BallPanel(Transform canvas)
        {
            GameObject panel = Kit.UI("Panel_ball", canvas);
            Transform tr = panel.transform;
            panel.AddComponent<Animator>();
            panel.AddComponent<AnimeEventReceiver>();
            DUIRayIgnore ray = panel.AddComponent<DUIRayIgnore>();
            panel.AddComponent<BallSelectShopForResultScene>();
            BallSelectorPanelCtrlForResultScene ctrl = panel.AddComponent<BallSelectorPanelCtrlForResultScene>();
            Kit.Add<Image>(tr, "Processing");
            Kit.Text(tr, "Processing/Text");
            for (int id = 0; id < ShopScript.ballItemIds.Length; id++)
            {
                string item = "Balls/Ball" + id;
                Kit.Button(tr, item, ctrl, "OnBallPressed", id.ToString());
                Kit.Path(tr, item + "/Lock");
                Kit.Path(tr, item + "/Equipped");
                Kit.Text(tr, item + "/Level");
                Kit.Text(tr, item + "/Fragment");
            }
            Button close = Kit.Button(tr, "Close", ray, "setRaycastLocationValid", "False");
            close.onClick.AddPersistentListener(panel.GetComponent<Animator>(), "SetTrigger", "TriggerHide");
        }

        private static void Popup(Transform canvas, EndlessResultUI result)
        {
            Transform tr = Kit.UI("Panel_Popup", canvas).transform;
            tr.gameObject.SetActive(false);
            // The result's cat brings it in on a win; skipping the double or the ad's reward hides it: its clip ends
            // with it inactive.
            Kit.Animator(tr, "", new RuntimeAnimatorController().AddState("Idle")
                .AddState("Hide", Kit.Clip(0.3f).Active("", 0.3f, false)).AddTransition("TriggerHide", "Hide"));
            Kit.Text(tr, "Text");
            Kit.Text(tr, "Desc1");
            Kit.Text(tr, "Desc2");
            Kit.Button(tr, "Ok", result, "OnDoubleOkButtonPressed");
            Kit.Button(tr, "Skip", result, "OnDoubleSkipButtonPressed");
        }

        // Panel_animator shows the ranking and share panels (their Animator is their parent's).
        private static PanelLeaderboard CommonPanels(Transform canvas)
        {
            Transform common = Kit.UI("Panel_animator", canvas).transform;
            common.gameObject.AddComponent<Animator>();
            common.gameObject.AddComponent<AnimeEventReceiver>();

            GameObject go = Kit.UI("PanelLeaderboard", common);
            Transform tr = go.transform;
            PanelLeaderboard board = go.AddComponent<PanelLeaderboard>();
            TabController tab = Kit.Add<TabController>(tr, "ScrollRect/Content/Tabs");
            Kit.Text(tr, "ScrollRect/Content/Tabs/Name");
            string[] cats = { "WhiteCat", "PunkCat", "RobotCat", "DogCat" };
            tab.tabs = new Button[cats.Length];
            for (int i = 0; i < cats.Length; i++)
            {
                tab.tabs[i] = Kit.Button(tr, "ScrollRect/Content/Tabs/" + cats[i]);
            }
            tab.pages = new GameObject[0];
            tab.cursor = Kit.Path(tr, "ScrollRect/Content/Tabs/Cursor");
            board.tab = tab;
            Kit.Text(tr, "ScrollRect/Content/Page1/SelfObject/SelfRank");
            Kit.Text(tr, "ScrollRect/Content/Page1/SelfObject/SelfScore");
            board.listRank1 = new Transform[board.maxRank];
            for (int i = 0; i <= board.maxRank; i++)
            {
                string row = "ScrollRect/Content/Page1/Grid/Rank" + i;
                Kit.Text(tr, row + "/Rank", i.ToString());
                Kit.Text(tr, row + "/Name");
                Kit.Text(tr, row + "/Score", "0");
                GameObject rank = Kit.Path(tr, row);
                rank.SetActive(false);
                if (i > 0)
                {
                    board.listRank1[i - 1] = rank.transform;
                }
            }
            Kit.Button(tr, "Close", board, "HidePanel");

            GameObject share = Kit.UI("PanelShare", common);
            PanelShare ps = share.AddComponent<PanelShare>();
            Kit.Button(share.transform, "QQ", ps, "ShareToQQ");
            Kit.Button(share.transform, "TencentT", ps, "ShareToTencentT");
            Kit.Button(share.transform, "Close", ps, "HidePanel");
            return board;
        }

        // The processing cover (the share panel's wait) and the tutorial overlay (the chests' tutorials).
        private static void Overlays(Transform canvas)
        {
            Kit.Add<Image>(canvas, "Panel_process");
            Kit.Add<ProcessingPanel>(canvas, "Panel_process");
            Kit.Text(canvas, "Panel_process/Text");
            Transform tr = Kit.UI("Tutorial", canvas).transform;
            tr.gameObject.AddComponent<TutorialManager>();
            Kit.Add<Image>(tr, "Mask");
            Kit.Add<Image>(tr, "Pointer");
            Kit.Text(tr, "Message/Text");
            Kit.Path(tr, "EnemyInstruction");
            Kit.Path(tr, "ItemIntroduction");
        }

        // The share comic: the player's cat, balls and last enemies over the stage background, caught by
        // cameras into four panels; its Start opens the result.
        private static void ShareComic(EndlessResultUI result)
        {
            Transform tr = Kit.Obj("ShareScene").transform;
            ShareSceneController share = tr.gameObject.AddComponent<ShareSceneController>();
            // Its animator, beside the controller: the comic starts at once (TakeScreenShotCoroutine);
            // each panel caught (share1..share4) clicks the camera, and share5 fills in the result.
            tr.gameObject.AddComponent<AnimeEventReceiver>();
            share.shareAnimator = Kit.Animator(tr, "", new RuntimeAnimatorController()
                .AddState("Start", Kit.Clip(0.4f, Kit.Event(0f, "TakeScreenShotCoroutine")))
                .AddState("share1", Kit.Clip(0.4f, Kit.Event(0f, "CameraSound")))
                .AddState("share2", Kit.Clip(0.4f, Kit.Event(0f, "CameraSound")))
                .AddState("share3", Kit.Clip(0.4f, Kit.Event(0f, "CameraSound")))
                .AddState("share4", Kit.Clip(0.4f, Kit.Event(0f, "CameraSound")))
                .AddState("share5", Kit.Clip(1f, Kit.Event(0f, "SetCanvas")))
                .AddTransition("share1", "share1").AddTransition("share2", "share2").AddTransition("share3", "share3")
                .AddTransition("share4", "share4").AddTransition("share5", "share5"));
            share.endlessResult = result;
            for (int i = 1; i <= 3; i++)
            {
                Kit.Obj("Background" + i, tr).transform.localPosition = new Vector3(-1726f + 200f * i, 14f, 23f);
            }
            Transform chara = Kit.Obj("Character", tr).transform;
            Kit.Set(share, "mainChara", chara.gameObject.AddComponent<ShareSceneCharacterControl>());
            foreach (string cat in new[] { "WhiteCat", "PunkCat", "RobotCat", "DogCat" })
            {
                Kit.Obj(cat, chara);
            }
            Transform balls = Kit.Obj("Catballs", tr).transform;
            Kit.Set(share, "catballs", balls.gameObject.AddComponent<ShareSceneCatballControl>());
            for (int i = 1; i <= 4; i++)
            {
                Kit.Obj("Catball" + i, balls);
            }
            Transform enemies = Kit.Obj("Enemies", tr).transform;
            Kit.Set(share, "enemy", enemies.gameObject.AddComponent<ShareSceneEnemyControl>());
            Kit.Obj("Enemy1", enemies);
            Kit.Obj("Enemy2", enemies);
            share.shareCamera = Kit.Obj("ShareCamera", tr).AddComponent<Camera>();
            share.shareCamera.enabled = false;
            // The four panel cameras (cam1..cam4), each rendered into its own texture.
            for (int i = 1; i <= 4; i++)
            {
                Camera cam = Kit.Obj("Camera" + i, tr).AddComponent<Camera>();
                cam.enabled = false;
                Kit.Set(share, "cam" + i, cam);
            }

            Transform ui = Kit.UI("Canvas_share", tr).transform;
            ui.gameObject.AddComponent<Canvas>();
            share.comic1 = Kit.Add<RawImage>(ui, "Comic1");
            share.comic2 = Kit.Add<RawImage>(ui, "Comic2");
            share.comic3 = Kit.Add<RawImage>(ui, "Comic3");
            share.comic4 = Kit.Add<RawImage>(ui, "Comic4");
            share.waveText = Kit.Text(ui, "Result/Wave", "00");
            share.dateText = Kit.Text(ui, "Result/Date");
            share.catSprite = Kit.Add<Image>(ui, "Result/Cat");
            share.shareImg = Kit.Add<Image>(ui, "ShareImage");
        }
    }
}
