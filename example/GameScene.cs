// GameScene: the endless battle. The stage manager, MainGameCtrl with its field markers, the cat, the drop
// manager, and the HUD under FieldUIManager (the three canvases, the pause and result panels, the banners)
// and the tutorial overlay. The field: x from -30 to 30, the cat at z -38, the batting line at z -20, the
// back wall at z 90, everything at height 6; the camera looks down on it from behind the cat.
using System;
using UnityEngine;
using UnityEngine.UI;
using CoCoCatGame;

namespace Example
{
    public static class GameScene
    {
        public static void Build()
        {
            Battle(typeof(StageManager));
        }

        // The battle scene around a stage manager of the given kind (StageManager, or TianTiManager for the
        // ladder stage).
        public static void Battle(Type stageManager)
        {
            // The battle's camera, made before the basics so that it is the main camera.
            GameObject cam = Kit.Obj("FieldCamera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0f, 110f, -105f);
            cam.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -104f, 125f));
            Scenes.AddBasics();

            Kit.Obj("StageManager").AddComponent(stageManager);
            Field();
            Hud();
            Tutorial();
        }

        private static void Field()
        {
            Transform field = Kit.Obj("Field").transform;
            MainGameCtrl main = Kit.Obj("MainGameCtrl", field).AddComponent<MainGameCtrl>();
            main.tranReference = Marker(main.transform, "Reference", new Vector3(0f, 6f, -20f));
            main.tranBackWall = Marker(main.transform, "BackWall", new Vector3(0f, 6f, 90f));
            main.tranRightWall = Marker(main.transform, "RightWall", new Vector3(30f, 6f, 0f));
            main.transOutOfBoundPos = Marker(main.transform, "OutOfBound", new Vector3(0f, 6f, -60f));
            main.transStartPos = Marker(main.transform, "StartPos", new Vector3(0f, 6f, -30f));

            // The cat of the profile: 1 punk, 2 robot, else the white cat.
            int catId = Game.instance != null && Game.instance.playerData != null ? Game.instance.playerData.catId : 0;
            Type catType = catId == 1 ? typeof(PunkCatCtrl) : catId == 2 ? typeof(RobotCatCtrl) : typeof(WhiteCatCtrl);
            GameObject cat = Kit.Obj(Game.instance != null ? Game.instance.masterCat[Mathf.Clamp(catId, 0, 3)] : "WhiteCat", field);
            cat.transform.position = new Vector3(0f, 6f, -38f);
            cat.AddComponent(catType);
            Kit.Obj("model", cat.transform).AddComponent<Animator>();

            // Where the switch tutorial points (next to the switch button).
            Marker(field, "UISpaceholder1", new Vector3(-25f, 6f, -45f));

            DropItemManager drops = Kit.Obj("DropItemManager", field).AddComponent<DropItemManager>();
            drops.prefRecovery = StagePrefabs.Load(StagePrefabs.Drop + "ItemRecover");
            drops.prefPowerUp = StagePrefabs.Load(StagePrefabs.Drop + "ItemPowerUp");
            drops.prefFever = StagePrefabs.Load(StagePrefabs.Drop + "ItemFever");
            drops.prefSp = StagePrefabs.Load(StagePrefabs.Drop + "ItemSp");
            drops.prefHaste = StagePrefabs.Load(StagePrefabs.Drop + "ItemHaste");
        }

        private static Transform Marker(Transform parent, string name, Vector3 pos)
        {
            Transform t = Kit.Obj(name, parent).transform;
            t.position = pos;
            return t;
        }

        private static Transform Canvas(Transform parent, string name)
        {
            GameObject go = Kit.UI(name, parent);
            go.AddComponent<Canvas>();
            return go.transform;
        }

        private static void Hud()
        {
            GameObject root = Kit.UI("UI");
            FieldUIManager ui = root.AddComponent<FieldUIManager>();
            ui.damageLabelPrefab = StagePrefabs.Load(StagePrefabs.Gui + "DamageLabel");
            ui.enemyIndicatorPrefab = StagePrefabs.Load(StagePrefabs.Gui + "EnemyIndicator");
            ui.enemyBossIndicatorPrefab = StagePrefabs.Load(StagePrefabs.Gui + "EnemyBossIndicator");
            ui.bossIndicatorPrefab = StagePrefabs.Load(StagePrefabs.Gui + "BossIndicator");

            // In the field: the cat's HP/SP bar with its "skill ready" balloon, and the enemies' status icons.
            Transform field = Canvas(root.transform, "InFieldUI_Canvas");
            PlayerIndicatorControl bar = Kit.Add<PlayerIndicatorControl>(field, "PlayerIndicator");
            foreach (string part in new[] { "HP_Quantity", "SP_Quantity", "Shell_HP_Quantity", "SP_Hilight" })
            {
                Kit.Add<Image>(field, "PlayerIndicator/" + part);
            }
            bar.dialog = Kit.Add<CharacterDialogControl>(field, "PlayerIndicator/Dialog");
            bar.dialog.gameObject.SetActive(false);
            for (int i = 1; i <= 3; i++)
            {
                Kit.Add<Image>(field, "StatusLabel" + i);
                Kit.Add<StatusLabelControl>(field, "StatusLabel" + i).statusSprites =
                    new[] { Resources.Load<Sprite>("Sprite/Status/stun"), Resources.Load<Sprite>("Sprite/Status/chaos") };
            }
            Canvas(root.transform, "FieldUpperUI_Canvas");

            Transform screen = Canvas(root.transform, "ScreenUI_Canvas");
            Kit.Path(screen, "Labels");
            Indicators(screen);
            BallSwitch(screen);
            Banners(screen);
            PauseAndResult(screen, ui);

            ReplayCtrl replay = Kit.Add<ReplayCtrl>(screen, "Record");
            Kit.Button(screen, "Record", replay, "OnClickReplay");
            Kit.Add<Image>(screen, "Record/StartImage");
            Kit.Add<Image>(screen, "Record/RecordingImage");
        }

        // The counters along the top: time, fever, combo, coins, souls, score, waves, rally, and the aiming mark.
        private static void Indicators(Transform screen)
        {
            Kit.Add<Image>(screen, "TimeIndicator");
            Kit.Add<TimeIndicator>(screen, "TimeIndicator");
            Kit.Add<Image>(screen, "TimeIndicator/Gauge");
            Kit.Text(screen, "TimeIndicator/CountDown");

            Kit.Add<Animator>(screen, "FeverIndicator");
            Kit.Add<FeverIndicator>(screen, "FeverIndicator");
            Kit.Add<Image>(screen, "FeverIndicator/Gauge");

            Kit.Add<ComboIndicator>(screen, "ComboIndicator");
            Kit.Text(screen, "ComboIndicator/Text");

            Kit.Text(screen, "CoinIndicator", "0");
            Kit.Add<CoinIndicator>(screen, "CoinIndicator").indicatorType = HeaderCoinIndicator.IndicatorType.Coin;
            Kit.Text(screen, "SoulIndicator", "0");
            Kit.Add<SoulIndicator>(screen, "SoulIndicator");

            Kit.Add<ScoreIndicator>(screen, "ScoreIndicator");
            Kit.Text(screen, "ScoreIndicator/Text");
            Kit.Add<Animator>(screen, "ScoreIndicator/Latest");
            Kit.Text(screen, "ScoreIndicator/Latest");

            Kit.Add<WaveIndicator>(screen, "WaveIndicator");
            Kit.Text(screen, "WaveIndicator/NormalWave/Text");
            Kit.Text(screen, "WaveIndicator/BossWave/Text");
            Kit.Add<Image>(screen, "WaveIndicator/TimeWarning");
            Kit.Add<Image>(screen, "WaveIndicator/RedWarning");

            Kit.Add<EndlessWaveIndicator>(screen, "EndlessWaveIndicator");
            Kit.Text(screen, "EndlessWaveIndicator/Wave");
            Kit.Text(screen, "EndlessWaveIndicator/Enemy");

            Kit.Add<RallyIndicator>(screen, "RallyIndicator");

            Kit.Add<Image>(screen, "AimingMark");
            Kit.Add<Animator>(screen, "AimingMark");
            Kit.Add<AimingMark>(screen, "AimingMark");
        }

        // The switch button with its cool-down gauge (the button and its image both switch).
        private static void BallSwitch(Transform screen)
        {
            Kit.Add<Animator>(screen, "BallSwitchIndicator");
            BallSwitchIndicator ballSwitch = Kit.Add<BallSwitchIndicator>(screen, "BallSwitchIndicator");
            Kit.Add<Image>(screen, "BallSwitchIndicator/Gauge");
            Kit.Button(screen, "BallSwitchIndicator/Button", ballSwitch, "OnBallSwitchButtonPressed");
            Kit.Button(screen, "BallSwitchIndicator/ButtonImage", ballSwitch, "OnBallSwitchButtonPressed");
        }

        // The win, lose and time-out banners, each with its letters.
        private static void Banners(Transform screen)
        {
            ResultBanner banner = Kit.Add<ResultBanner>(screen, "ResultBanner");
            banner.showObjects = new System.Collections.Generic.List<GameObject>();
            banner.typeOfObjects = new System.Collections.Generic.List<ResultBanner.ShowType>();
            foreach (ResultBanner.ShowType type in new[] { ResultBanner.ShowType.Win, ResultBanner.ShowType.Lose, ResultBanner.ShowType.TimeOut })
            {
                string path = "ResultBanner/" + type;
                Kit.Add<WinLoseLetters>(screen, path);
                string word = type.ToString().ToUpperInvariant();
                for (int i = 0; i < word.Length; i++)
                {
                    Kit.Text(screen, path + "/Letter" + i, word.Substring(i, 1));
                }
                banner.showObjects.Add(Kit.Path(screen, path));
                banner.typeOfObjects.Add(type);
            }
        }

        // The pause button (Pause/Pause, and Pause/Restart/button to go on), the pause panel (Exit asks, Home
        // leaves), the exit confirmation (Ok retires), and the continue / add-time popup (Panel_result).
        private static void PauseAndResult(Transform screen, FieldUIManager ui)
        {
            Kit.Button(screen, "Pause/Pause", ui, "OnPauseButtonPressedNew");
            Kit.Button(screen, "Pause/Restart/button", ui, "OnUnpauseButtonPressedNew");
            Kit.Path(screen, "Pause/Restart").SetActive(false);

            // The pause panel's clips run in unscaled time, as the run is frozen: TriggerOff counts 3, 2, 1 and unpauses.
            Kit.Animator(screen, "Panel_pause", new RuntimeAnimatorController().AddState("Idle")
                .AddState("On", Kit.Clip(0.3f))
                .AddState("Off", Kit.Clip(3f, Kit.Event(0f, "SetCountDown", 3), Kit.Event(1f, "SetCountDown", 2),
                    Kit.Event(2f, "SetCountDown", 1), Kit.Event(3f, "Unpause")))
                .AddTransition("TriggerOn", "On").AddTransition("TriggerOff", "Off"), AnimatorUpdateMode.UnscaledTime);
            PauseScript pause = Kit.Add<PauseScript>(screen, "Panel_pause");
            pause.countDownColor = new[] { Color.green, Color.yellow, Color.red };
            Kit.Text(screen, "Panel_pause/Black/CountDown");
            Kit.Text(screen, "Panel_pause/Black/Pause_icon/Info");
            Kit.Button(screen, "Panel_pause/Black/Exit", pause, "OnExitPressed");
            Kit.Button(screen, "Panel_pause/Black/Home", ui, "gotoStageSelectScene");

            // Its hide clip ends with the panel made inactive.
            Kit.Animator(screen, "Panel_exit_confirm", new RuntimeAnimatorController().AddState("Idle")
                .AddState("Show", Kit.Clip(0.3f)).AddState("Hide", Kit.Clip(0.3f).Active("", 0.3f, false))
                .AddTransition("TriggerShow", "Show").AddTransition("TriggerHide", "Hide"), AnimatorUpdateMode.UnscaledTime);
            Kit.Text(screen, "Panel_exit_confirm/Desc");
            Kit.Button(screen, "Panel_exit_confirm/Ok", ui, "Retire");
            Kit.Text(screen, "Panel_exit_confirm/Ok/Text");
            Kit.Button(screen, "Panel_exit_confirm/Cancel", pause, "OnExitCanceled");
            Kit.Text(screen, "Panel_exit_confirm/Cancel/Text");
            Kit.Path(screen, "Panel_exit_confirm").SetActive(false);

            // Awake of FieldUIManager finds it, so it starts active; FieldUIManager.Start hides it. Trigger_Up brings
            // its Base in, Trigger_Down takes Base off screen (the popup stays active: its give-up coroutine runs on).
            // EndlessPopUpMenu sets the Animator to unscaled time itself.
            Kit.Animator(screen, "Panel_result", new RuntimeAnimatorController().AddState("Idle")
                .AddState("Up", Kit.Clip(0.3f).Active("Base", 0f, true)).AddState("Down", Kit.Clip(0.3f).Active("Base", 0.3f, false))
                .AddTransition("Trigger_Up", "Up").AddTransition("Trigger_Down", "Down"));
            EndlessPopUpMenu popup = Kit.Add<EndlessPopUpMenu>(screen, "Panel_result");
            popup.shopUIPref = HomePrefabs.ShopPanel;
            popup.reviveItemSprite = Resources.Load<Sprite>("Sprite/Items/revive");
            popup.reviveItemIcon = popup.reviveItemSprite;
            popup.addTimeItemSprite = Resources.Load<Sprite>("Sprite/Items/time_revive");
            popup.addTimeItemIcon = popup.addTimeItemSprite;
            popup.useRubySprite = Resources.Load<Sprite>("Sprite/Items/ruby");
            Kit.Text(screen, "Panel_result/Base/Has", "0");
            popup.currentHasIndicator = Kit.Add<HeaderCoinIndicator>(screen, "Panel_result/Base/Has");
            Kit.Text(screen, "Panel_result/Base/Result/Current");
            Kit.Text(screen, "Panel_result/Base/Result/Best");
            Kit.Text(screen, "Panel_result/Base/Text");
            Kit.Add<Image>(screen, "Panel_result/Base/icon");
            // Ad and Item get their OnClick from the popup itself (by case); Exit gives up.
            Kit.Button(screen, "Panel_result/Base/Ad");
            Kit.Add<BtnOpenClose>(screen, "Panel_result/Base/Ad");
            Kit.Text(screen, "Panel_result/Base/Ad/Text");
            Kit.Button(screen, "Panel_result/Base/Coin");
            Kit.Text(screen, "Panel_result/Base/Coin/Text");
            Kit.Button(screen, "Panel_result/Base/Item");
            foreach (string text in new[] { "Text", "TextDesc", "TextDesc2", "MinusText", "ProText" })
            {
                Kit.Text(screen, "Panel_result/Base/Item/" + text);
            }
            Kit.Button(screen, "Panel_result/Base/Exit", popup, "Exit");
        }

        // The tutorial overlay on its own canvas.
        private static void Tutorial()
        {
            Transform canvas = Canvas(null, "Tutorial_Canvas");
            Kit.Add<TutorialManager>(canvas, "Tutorial");
            foreach (string part in new[] { "Mask", "Pointer", "EnemyInstruction", "ItemIntroduction" })
            {
                Kit.Add<Image>(canvas, "Tutorial/" + part);
            }
            Kit.Text(canvas, "Tutorial/Message/Text");
        }
    }
}
