// The home scene ("StageSelectScene"): header, footer tabs and their panels, the wave map, the ladder,
// the ball shop, the coin shop, achievements, leaderboard, share, rate, settings, and the home cat.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Each builder returns its panel's root, so Build can wire header, home and menu buttons with
    /// GetComponent on panels it has already made. A panel must therefore be built before any
    /// button that targets it.
    /// </summary>
    public static class HomeScene
    {
        /// <summary>
        /// An entry's index is the ball id: its button passes that id as a string ("Balls/Ball3"
        /// sends "3"), and each name also gets a 3D object under Root3d.
        /// </summary>
        private static readonly string[] Balls =
            { "Ball", "BombBall", "SlowBall", "DrillBall", "RocketBall", "FairyBall", "MagnetBall", "FighterBall" };

        /// <summary>
        /// An entry's index is the cat id used by the cat shop's "Cats/Cat&lt;id&gt;" buttons; the
        /// leaderboard's tabs follow the same order and are named after the entries.
        /// </summary>
        private static readonly string[] Cats = { "WhiteCat", "PunkCat", "RobotCat", "DogCat" };

        /// <summary>
        /// Each step s becomes the icon StageIcon&lt;s&gt; at height -900 + 36 * s: step 0 is at
        /// -900, step 25 would be at 0, and step 50 is at 900.
        /// </summary>
        private static readonly int[] MapSteps = { 0, 3, 6, 10, 13, 16, 20, 23, 26, 30, 33, 36, 40, 43, 46, 50 };

        public static void Build()
        {
            Scenes.AddBasics();
            // Roots wake in this order: FooterScript finds "HomeCamera"; the wave map hides itself
            // (Start) before the footer may show it.
            Kit.Obj("HomeCamera").AddComponent<Camera>();
            GameObject catSpace = Kit.Obj("WhiteCatSpace");
            GameObject powerupSpace = Kit.Obj("PowerupSpace");
            GameObject top = Kit.UI("Canvas_top");
            GameObject gameUI = Kit.UI("GameUI");

            foreach (string part in new[] { "Floor", "Ball1", "Ball2" })
            {
                Kit.Obj(part, catSpace.transform);
            }
            GameObject cat = Kit.Obj("Cat", catSpace.transform);
            cat.AddComponent<HomeCatCtrl>();
            foreach (string name in Cats)
            {
                Kit.Obj(name, cat.transform);
            }
            Transform root3d = Kit.Obj("Root3d", powerupSpace.transform).transform;
            foreach (string name in Balls)
            {
                Kit.Obj(name, root3d);
            }
            // The ball models are built first and their space is then made inactive;
            // PowerupUIManager keeps a reference to root3d below.
            powerupSpace.SetActive(false);

            // TopPanels runs before the home panel because the FreeCoin button finds
            // Panel_ToWatchAd under top.
            TopPanels(top.transform);

            Kit.Add<Canvas>(gameUI.transform, "Canvas_bg");
            Kit.Add<Image>(gameUI.transform, "Canvas_bg/home_bg");
            Transform canvas = Kit.Path(gameUI.transform, "Canvas").transform;
            canvas.gameObject.AddComponent<Canvas>();
            // The canvas's controller runs in unscaled time, and its events reach the
            // AnimeEventReceiver added to the same object next.
            Kit.Animator(canvas, "", CanvasController(), AnimatorUpdateMode.UnscaledTime);
            canvas.gameObject.AddComponent<AnimeEventReceiver>();

            Kit.UI("PowerupUI", canvas).AddComponent<PowerupUIManager>().root3d = root3d;
            GameObject tianti = LadderPanel(canvas);
            GameObject achievements = AchievementsPanel(canvas);
            GameObject leaderboard = LeaderboardPanel(canvas);
            GameObject share = SharePanel(canvas);
            GameObject catShop = CatPanel(canvas);
            GameObject config = ConfigPanel(canvas);
            RatePanel(canvas);
            UpgradeConfirm(canvas);
            // This is a scene copy of the shop under the canvas, separate from the
            // HomePrefabs.ShopPanel asset that the battle popup uses.
            HomePrefabs.Shop(canvas);

            Transform header = Kit.UI("Header", canvas).transform;
            header.gameObject.AddComponent<HeaderUIManager>();
            header.gameObject.AddComponent<HeaderConfigScript>();
            // Each header number starts as "0" and gets a HeaderCoinIndicator on the same object
            // as its Text.
            foreach (string number in new[] { "CoinText", "StaminaText", "RubyText" })
            {
                Kit.Text(header, number, "0");
                Kit.Add<HeaderCoinIndicator>(header, number);
            }
            Kit.Text(header, "StaminaTime");
            // GetComponent on the panels returned above; a builder that no longer adds
            // PanelAchievements or ConfigScript would leave these buttons without a target.
            Kit.Button(header, "Achievement", achievements.GetComponent<PanelAchievements>(), "PopupPanel");
            Kit.Add<Image>(header, "Achievement/Notify");
            Kit.Button(header, "Config", config.GetComponent<ConfigScript>(), "ActivePanel");

            Kit.Add<Image>(canvas, "Panel_fade");
            GameObject ball = BallPanel(canvas);
            GameObject home = Kit.UI("Panel_home", canvas);
            home.AddComponent<HomeManager>();
            Transform h = home.transform;
            Kit.Text(h, "BestWave");
            Kit.Add<Image>(h, "CatBallNotify");
            Kit.Button(h, "Tianti", tianti.GetComponent<PanelTianti>(), "ShowPanel");
            // Find looks only at top's direct children, so renaming or nesting Panel_ToWatchAd
            // makes it return null and this line throw.
            Kit.Button(h, "FreeCoin", top.transform.Find("Panel_ToWatchAd").GetComponent<PanelToWatchAd>(), "ShowPanel");
            Kit.Button(h, "Cat", catShop.GetComponent<CatShopScript>(), "ActivePanel");
            BtnDropDown menu = Kit.Add<BtnDropDown>(h, "Menu");
            Kit.Button(h, "Menu", menu, "Dropdown");
            Kit.Add<Image>(h, "Menu/Arrow");
            menu.arrowSprite = Resources.Load<Sprite>("Sprite/UI/arrow");
            menu.setupSprite = Resources.Load<Sprite>("Sprite/UI/setup");
            // btns and showPos are parallel lists: Ranking at index 0 pairs with (0, -150) and
            // Share at index 1 with (0, -300). Ranking passes "home" to ShowPanel.
            menu.btns = new List<Transform>
            {
                Kit.Button(h, "Menu/Ranking", leaderboard.GetComponent<PanelLeaderboard>(), "ShowPanel", "home").transform,
                Kit.Button(h, "Menu/Share", share.GetComponent<PanelShare>(), "ShowPanel").transform,
            };
            menu.showPos = new List<Vector3> { new Vector3(0, -150, 0), new Vector3(0, -300, 0) };

            // The resume menu starts inactive; the canvas's ShowResume clip fires
            // ActiveResumePanel at its start.
            GameObject resume = Kit.UI("Resume", canvas);
            EndlessResumeMenu resumeMenu = resume.AddComponent<EndlessResumeMenu>();
            Kit.Text(resume.transform, "Wave");
            Kit.Text(resume.transform, "Coin");
            Kit.Button(resume.transform, "Resume", resumeMenu, "OnResumePressed");
            Kit.Button(resume.transform, "GiveUp", resumeMenu, "OnGiveUpPressed");
            resume.SetActive(false);
            Kit.Add<EndlessTransport>(canvas, "Panel_transport");

            // The footer comes last, after every panel its buttons switch between.
            Transform footer = Kit.UI("Footer", canvas).transform;
            FooterScript footerScript = footer.gameObject.AddComponent<FooterScript>();
            Kit.Button(footer, "Home", footerScript, "HomeButtonPressed");
            Kit.Button(footer, "Stage", footerScript, "StageButtonPressed");
            Kit.Button(footer, "Powerup", footerScript, "PowerupButtonPressed");
            Kit.Button(footer, "Shop", footerScript, "ShowShop");
        }

        // The home canvas's clips, their events taken by its AnimeEventReceiver; unscaled, as home's dialogs
        // and wave map stop time. Init (the default state, FooterScript's CrossFade) keeps the share panel
        // hidden; a panel's show clip opens it, its hide clip closes it at its end.
        private static RuntimeAnimatorController CanvasController()
        {
            // Each trigger leads to the state whose name follows it. Show clips fire their
            // activate event at 0 s, and hide clips fire their deactivate event at the clip's end
            // (0.5 s). For example, Trigger_hide_leaderboard plays HideLeaderboard, which calls
            // DeactiveLeadboardPanel after 0.5 s. The share panel is switched by an active curve
            // on PanelShare instead of an event.
            return new RuntimeAnimatorController()
                .AddState("Init", Kit.Clip(0.3f).Active("PanelShare", 0f, false))
                .AddState("ShowResume", Kit.Clip(0.5f, Kit.Event(0f, "ActiveResumePanel")))
                .AddState("ShowAchievements", Kit.Clip(0.5f, Kit.Event(0f, "ActiveAchievementsPanel")))
                .AddState("HideAchievements", Kit.Clip(0.5f, Kit.Event(0.5f, "DeactiveAchievementsPanel")))
                .AddState("ShowLeaderboard", Kit.Clip(0.5f, Kit.Event(0f, "ActiveLeadboardPanel")))
                .AddState("HideLeaderboard", Kit.Clip(0.5f, Kit.Event(0.5f, "DeactiveLeadboardPanel")))
                .AddState("ShowShare", Kit.Clip(0.5f).Active("PanelShare", 0f, true))
                .AddState("HideShare", Kit.Clip(0.5f).Active("PanelShare", 0.5f, false))
                .AddState("ShowRate", Kit.Clip(1f, Kit.Event(0f, "ActiveRatePanel")))
                .AddState("HideRate", Kit.Clip(0.5f, Kit.Event(0.5f, "DeactiveRatePanel")))
                .AddTransition("Trigger_showResume", "ShowResume")
                .AddTransition("Trigger_show_achievements", "ShowAchievements")
                .AddTransition("Trigger_hide_achievements", "HideAchievements")
                .AddTransition("Trigger_show_leaderboard", "ShowLeaderboard")
                .AddTransition("Trigger_hide_leaderboard", "HideLeaderboard")
                .AddTransition("Trigger_show_share", "ShowShare")
                .AddTransition("Trigger_hide_share", "HideShare")
                .AddTransition("Trigger_show_rate", "ShowRate")
                .AddTransition("Trigger_hide_rate", "HideRate");
        }

        // The panels PanelManager finds by name (it activates them first): the processing cover, the
        // tutorial, the wave map, the watch-ad offer, and the scene's copy of the dialog.
        private static void TopPanels(Transform top)
        {
            // The Animator, PanelManager and AnimeEventReceiver share top's object, so events from
            // the watch-ad clips go to components on that object.
            top.gameObject.AddComponent<Canvas>();
            // The watch-ad offer's clips (unscaled, as a dialog may stop time when it closes): its hide clip
            // ends with DeactiveToWatchAdPanel.
            Kit.Animator(top, "", new RuntimeAnimatorController().AddState("Idle")
                .AddState("ShowToWatchAd", Kit.Clip(0.5f, Kit.Event(0f, "ActiveToWatchAdPanel")))
                .AddState("HideToWatchAd", Kit.Clip(0.5f, Kit.Event(0.5f, "DeactiveToWatchAdPanel")))
                .AddTransition("Trigger_show_ToWatchAd", "ShowToWatchAd").AddTransition("Trigger_hide_ToWatchAd", "HideToWatchAd"),
                AnimatorUpdateMode.UnscaledTime);
            top.gameObject.AddComponent<PanelManager>();
            top.gameObject.AddComponent<AnimeEventReceiver>();

            // The processing cover is an Image with a ProcessingPanel and a Text child.
            Kit.Add<Image>(top, "Panel_process");
            Kit.Add<ProcessingPanel>(top, "Panel_process");
            Kit.Text(top, "Panel_process/Text");

            // The home tutorial has the same parts as the battle's overlay, but TutorialManager
            // sits on PanelTutorial itself.
            Transform tutorial = Kit.Path(top, "PanelTutorial").transform;
            tutorial.gameObject.AddComponent<TutorialManager>();
            Kit.Add<Image>(tutorial, "Mask");
            Kit.Add<Image>(tutorial, "Pointer");
            Kit.Text(tutorial, "Message/Text");
            Kit.Add<Image>(tutorial, "EnemyInstruction");
            Kit.Add<Image>(tutorial, "ItemIntroduction");

            Kit.Add<Image>(top, "Panel_Cover");
            WaveMap(top);

            Transform ad = Kit.Path(top, "Panel_ToWatchAd").transform;
            ad.gameObject.AddComponent<Animator>();
            PanelToWatchAd offer = ad.gameObject.AddComponent<PanelToWatchAd>();
            HomeAdScript adScript = ad.gameObject.AddComponent<HomeAdScript>();
            adScript.coinSprite = Resources.Load<Sprite>("Sprite/Items/coin");
            Kit.Text(ad, "CoinText");
            // OK has two persistent listeners, called in the order they were added: first
            // GetFreeCoinAds("home"), then the offer's OnShowAdFinished.
            Button watch = Kit.Button(ad, "OK", adScript, "GetFreeCoinAds", "home");
            watch.onClick.AddPersistentListener(offer, "OnShowAdFinished");
            // Close only calls the offer's Hide.
            Kit.Button(ad, "Close", offer, "Hide");

            // The persistent dialog is Persistence's; this copy removes itself on waking.
            Kit.UI("MDialog", top).AddComponent<MDialog>();
        }

        // EndlessWaveMap: "Base/ScrollPanel/Verticle" holds "StageIcon<step>" (with "Text"), "Pointer" and
        // "BlackHole"; "Base/LeftBar/bar"; "Base/Close"; "ButtonBase/OK". The icons get their buttons in Start.
        private static void WaveMap(Transform parent)
        {
            GameObject map = Kit.UI("WaveMap", parent);
            // Unscaled, as the open map stops time: Trigger_hide's clip ends with the OK button gone and
            // DisablePanel taking the map's base away.
            Kit.Animator(map.transform, "", new RuntimeAnimatorController().AddState("Idle")
                .AddState("Show", Kit.Clip(0.5f))
                .AddState("Hide", Kit.Clip(0.5f, Kit.Event(0.5f, "DisablePanel")).Active("ButtonBase", 0.5f, false))
                .AddTransition("Trigger_show", "Show").AddTransition("Trigger_hide", "Hide"), AnimatorUpdateMode.UnscaledTime);
            // EndlessWaveMap is added to the same object as the Animator, so the Hide clip's
            // DisablePanel event reaches it.
            EndlessWaveMap waveMap = map.AddComponent<EndlessWaveMap>();
            Transform tr = map.transform;
            ScrollRect scroll = Kit.Add<ScrollRect>(tr, "Base/ScrollPanel");
            Transform verticle = Kit.Path(tr, "Base/ScrollPanel/Verticle").transform;
            // The content is 640 by 2000 to take icons from -900 to 900 and the BlackHole at 1000;
            // the cast needs a RectTransform.
            scroll.content = (RectTransform)verticle;
            ((RectTransform)verticle).sizeDelta = new Vector2(640, 2000);
            foreach (int s in MapSteps)
            {
                // Step 13, for example, sits at -900 + 468 = -432.
                Kit.Add<Image>(verticle, "StageIcon" + s).transform.localPosition = new Vector3(0, -900 + 36 * s, 0);
                // Each icon's label shows its step number.
                Kit.Text(verticle, "StageIcon" + s + "/Text", s.ToString());
            }
            Kit.Add<Image>(verticle, "Pointer");
            // The BlackHole is placed at 1000, above the highest icon (step 50 at 900).
            Kit.Add<Image>(verticle, "BlackHole").transform.localPosition = new Vector3(0, 1000, 0);
            Kit.Add<Image>(tr, "Base/LeftBar/bar");
            Kit.Button(tr, "Base/Close", waveMap, "Hide");
            Kit.Button(tr, "ButtonBase/OK", waveMap, "OnOK");
            Kit.Text(tr, "ButtonBase/OK/Text");
        }

        // Rows "Rank0" (the hidden template) to "Rank<count>" under grid, each with "Rank", "Name" and
        // "Score"; the inspector's list holds Rank1 on.
        private static Transform[] Ranks(Transform grid, int count)
        {
            // The loop makes count + 1 rows but the array holds count, with row i stored at index
            // i - 1. For count 3, rows Rank0 to Rank3 are made and the list is [Rank1, Rank2,
            // Rank3]. For count 0, only Rank0 is made and the list is empty.
            Transform[] list = new Transform[count];
            for (int i = 0; i <= count; i++)
            {
                Transform row = Kit.Path(grid, "Rank" + i).transform;
                ((RectTransform)row).sizeDelta = new Vector2(600, 80);
                Kit.Text(row, "Rank");
                Kit.Text(row, "Name");
                Kit.Text(row, "Score", "0");
                if (i > 0)
                {
                    list[i - 1] = row;
                }
            }
            return list;
        }

        // PanelTianti: "Panel/Base" (own rank, tips, name, OK, Close), the ranking under
        // "Panel/ScrollRect/Content/Page1/Grid", the boxes under "Panel/BoxList/ScrollRect/Content".
        private static GameObject LadderPanel(Transform canvas)
        {
            GameObject panel = Kit.UI("PanelTianti", canvas);
            PanelTianti tianti = panel.AddComponent<PanelTianti>();
            Transform tr = panel.transform;
            Kit.Text(tr, "Panel/Base/SelfObject/SelfScore", "-");
            Kit.Text(tr, "Panel/Base/SelfObject/SelfRank", "-");
            Kit.Text(tr, "Panel/Base/Tips");
            Kit.Text(tr, "Panel/Base/Name");
            Kit.Button(tr, "Panel/Base/OK", tianti, "OnClickOK");
            Kit.Button(tr, "Panel/Base/Close", tianti, "HidePanel");
            Kit.Add<ScrollRect>(tr, "Panel/ScrollRect");
            // maxRank is read from the component just added, so the number of ranking rows follows
            // PanelTianti's own value.
            tianti.listRank = Ranks(Kit.Path(tr, "Panel/ScrollRect/Content/Page1/Grid").transform, tianti.maxRank);
            Kit.Add<ScrollRect>(tr, "Panel/BoxList/ScrollRect");
            Kit.Path(tr, "Panel/BoxList/ScrollRect/Content");
            Kit.Add<Image>(tr, "Panel/RewardBlack").gameObject.SetActive(false);
            // This copies whatever LadderBox holds now, so HomePrefabs.Register must have run
            // first.
            tianti.boxPref = HomePrefabs.LadderBox;
            return panel;
        }

        // PanelAchievements: "Tabs/Tab1..3" (login, daily, achievements), "ScrollRect1..3" with their rows.
        private static GameObject AchievementsPanel(Transform canvas)
        {
            GameObject panel = Kit.UI("PanelAchievements", canvas);
            PanelAchievements achievements = panel.AddComponent<PanelAchievements>();
            Transform tr = panel.transform;
            achievements.selectedTabImg = Resources.Load<Sprite>("Sprite/UI/tab_on");
            achievements.unselectedTabImg = Resources.Load<Sprite>("Sprite/UI/tab_off");
            for (int i = 1; i <= 3; i++)
            {
                // The tab argument is one less than the tab's number: Tab1 sends "0", Tab3 sends
                // "2".
                Kit.Button(tr, "Tabs/Tab" + i, achievements, "TabPressed", (i - 1).ToString());
                Kit.Text(tr, "Tabs/Tab" + i + "/Text");
                Kit.Add<Image>(tr, "Tabs/Tab" + i + "/Notify");
                Kit.Add<ScrollRect>(tr, "ScrollRect" + i);
            }
            Kit.Button(tr, "Close", achievements, "HidePanel");

            Transform login = Kit.Path(tr, "ScrollRect1/Content").transform;
            // Seven login rows, for day indices 0 to 6.
            for (int day = 0; day < 7; day++)
            {
                HomePrefabs.LoginRow(login, day);
            }
            Transform daily = Kit.Path(tr, "ScrollRect2/Content").transform;
            // Three daily mission rows, indices 0 to 2.
            for (int i = 0; i < 3; i++)
            {
                HomePrefabs.DailyRow(daily, i);
            }
            Transform list = Kit.Path(tr, "ScrollRect3/Content").transform;
            // The template row is named without a number, made inactive and handed to the panel as
            // item. Below it come 39 live rows, AchievementItem0 to AchievementItem38.
            AchievementItem template = HomePrefabs.AchievementRow(list, "AchievementItem");
            template.gameObject.SetActive(false);
            achievements.item = template.gameObject;
            achievements.items = new AchievementItem[39];
            for (int i = 0; i < achievements.items.Length; i++)
            {
                achievements.items[i] = HomePrefabs.AchievementRow(list, "AchievementItem" + i);
            }
            return panel;
        }

        // PanelLeaderboard: tabs per cat ("ScrollRect/Content/Tabs/<Cat>", a TabController), the player's
        // name, own rank and the rows under "ScrollRect/Content/Page1".
        private static GameObject LeaderboardPanel(Transform canvas)
        {
            GameObject panel = Kit.UI("PanelLeaderboard", canvas);
            PanelLeaderboard board = panel.AddComponent<PanelLeaderboard>();
            Transform tr = panel.transform;
            Kit.Add<ScrollRect>(tr, "ScrollRect");
            TabController tabs = Kit.Add<TabController>(tr, "ScrollRect/Content/Tabs");
            // One tab per cat, each named after its cat; pages is left empty.
            tabs.tabs = new Button[Cats.Length];
            for (int i = 0; i < Cats.Length; i++)
            {
                tabs.tabs[i] = Kit.Button(tr, "ScrollRect/Content/Tabs/" + Cats[i]);
            }
            tabs.pages = new GameObject[0];
            Kit.Text(tr, "ScrollRect/Content/Tabs/Name");
            board.tab = tabs;
            Kit.Text(tr, "ScrollRect/Content/Page1/SelfObject/SelfRank", "-");
            Kit.Text(tr, "ScrollRect/Content/Page1/SelfObject/SelfScore", "-");
            // As for the ladder, the number of rows comes from the new component's maxRank.
            board.listRank1 = Ranks(Kit.Path(tr, "ScrollRect/Content/Page1/Grid").transform, board.maxRank);
            Kit.Button(tr, "Close", board, "HidePanel");
            return panel;
        }

        // PanelShare: hidden by the canvas's clips until the menu's Share opens it.
        private static GameObject SharePanel(Transform canvas)
        {
            GameObject panel = Kit.UI("PanelShare", canvas);
            PanelShare share = panel.AddComponent<PanelShare>();
            Kit.Button(panel.transform, "QQ", share, "ShareToQQ");
            Kit.Button(panel.transform, "TencentT", share, "ShareToTencentT");
            Kit.Button(panel.transform, "Close", share, "HidePanel");
            return panel;
        }

        // RateScript: shown by the canvas animation (ActiveRatePanel); "Yes" and "No" answer. Its own
        // controller has the "Default" state they return it to.
        private static void RatePanel(Transform canvas)
        {
            GameObject panel = Kit.UI("Panel_rate", canvas);
            // A controller with one state, "Default".
            Kit.Animator(panel.transform, "", new RuntimeAnimatorController().AddState("Default"));
            RateScript rate = panel.AddComponent<RateScript>();
            Kit.Text(panel.transform, "Desc");
            Kit.Button(panel.transform, "Yes", rate, "OnClickYes");
            Kit.Button(panel.transform, "No", rate, "OnClickNo");
        }

        private static GameObject ConfigPanel(Transform canvas)
        {
            GameObject panel = Kit.UI("Panel_config", canvas);
            ConfigScript config = panel.AddComponent<ConfigScript>();
            // The LogoutButton and the Button that calls its Logout share the "Logout" object.
            LogoutButton logout = Kit.Add<LogoutButton>(panel.transform, "Logout");
            Kit.Button(panel.transform, "Logout", logout, "Logout");
            Kit.Button(panel.transform, "Staff", config, "StaffButtonPressed");
            // Each setting gets a Button that calls <name>SwitchPressed (for example
            // MusicSwitchPressed) and an "Off" Image child.
            foreach (string name in new[] { "Music", "Sound", "Tutorial" })
            {
                Kit.Button(panel.transform, name, config, name + "SwitchPressed");
                Kit.Add<Image>(panel.transform, name + "/Off");
            }
            Kit.Button(panel.transform, "Close", config, "DeactivePanel");
            return panel;
        }

        // CatShopScript: "Cats/Cat<id>" with "Lock" and "Selected".
        private static GameObject CatPanel(Transform canvas)
        {
            GameObject panel = Kit.UI("Panel_cat", canvas);
            CatShopScript shop = panel.AddComponent<CatShopScript>();
            for (int id = 0; id < Cats.Length; id++)
            {
                // The cat id goes to OnCatPressed as a string.
                Kit.Button(panel.transform, "Cats/Cat" + id, shop, "OnCatPressed", id.ToString());
                Kit.Add<Image>(panel.transform, "Cats/Cat" + id + "/Lock");
                Kit.Add<Image>(panel.transform, "Cats/Cat" + id + "/Selected");
            }
            Kit.Button(panel.transform, "Close", shop, "DeactivePanel");
            return panel;
        }

        // The ball shop (BallSelectShop + BallSelectorPanelCtrl): "Balls/Ball<id>" (press to unlock or
        // upgrade; "Equip" puts it in the chosen slot), "Slots/First|Second", "Processing", and the stat
        // pentagon.
        private static GameObject BallPanel(Transform canvas)
        {
            GameObject panel = Kit.UI("Panel_ball", canvas);
            panel.AddComponent<BallSelectShop>();
            BallSelectorPanelCtrl ctrl = panel.AddComponent<BallSelectorPanelCtrl>();
            Transform tr = panel.transform;
            // The processing cover starts inactive.
            Kit.Add<Image>(tr, "Processing").gameObject.SetActive(false);
            for (int id = 0; id < Balls.Length; id++)
            {
                string path = "Balls/Ball" + id;
                // Both the ball's button and its Equip child pass the same id string.
                Kit.Button(tr, path, ctrl, "OnBallPressed", id.ToString());
                Kit.Add<Image>(tr, path + "/Lock");
                Kit.Add<Image>(tr, path + "/Equipped");
                Kit.Text(tr, path + "/Level");
                Kit.Text(tr, path + "/Fragment");
                Kit.Button(tr, path + "/Equip", ctrl, "OnEquipPressed", id.ToString());
            }
            // The slots pass "0" for First and "1" for Second.
            Kit.Button(tr, "Slots/First", ctrl, "OnSlotPressed", "0");
            Kit.Button(tr, "Slots/Second", ctrl, "OnSlotPressed", "1");

            // The MeshFilter is added before Penta, so it can be handed to penta.meshFilter.
            GameObject pentaObj = Kit.Path(tr, "Penta");
            pentaObj.AddComponent<MeshFilter>();
            Penta penta = pentaObj.AddComponent<Penta>();
            penta.meshFilter = pentaObj.GetComponent<MeshFilter>();
            Transform[] corners = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                // Corner 0 is "C" and keeps its default local position; corners 1 to 5 are "V1" to
                // "V5".
                corners[i] = Kit.Path(pentaObj.transform, i == 0 ? "C" : "V" + i).transform;
                if (i > 0)
                {
                    // V1 starts at π/2 (straight up) and each next corner turns a further 2π/5
                    // (72°) counter-clockwise on a radius of 100. V1 lands at (0, 100), and V2 at
                    // a ≈ 2.827 lands at about (-95.1, 30.9).
                    float a = Mathf.PI / 2 + (i - 1) * 2 * Mathf.PI / 5;
                    corners[i].localPosition = new Vector3(Mathf.Cos(a) * 100, Mathf.Sin(a) * 100, 0);
                }
            }
            penta.TransC = corners[0];
            penta.TransV1 = corners[1];
            penta.TransV2 = corners[2];
            penta.TransV3 = corners[3];
            penta.TransV4 = corners[4];
            penta.TransV5 = corners[5];
            // Six UVs, one per corner, left at zero.
            penta.newUV = new Vector2[6];
            // A fan of five triangles from C (index 0) over neighbouring corners, (0,1,2) to
            // (0,4,5), closed by (0,5,1).
            penta.newTriangles = new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, 5, 1 };
            return panel;
        }

        // PanelUpgradeConfirm: title, costs, the ball's icon and name (each on a background Image), stars,
        // current and next stats, skill arrows, "Ok" and "Cancel".
        private static void UpgradeConfirm(Transform canvas)
        {
            GameObject panel = Kit.UI("PanelUpgradeConfirm", canvas);
            PanelUpgradeConfirm confirm = panel.AddComponent<PanelUpgradeConfirm>();
            Transform tr = panel.transform;
            // The Animator goes on the panel itself and is also stored in confirm.animator.
            confirm.animator = panel.AddComponent<Animator>();
            // Kit.Text and Kit.Add return the new components, so each field is wired to the object
            // just made.
            confirm.titleText = Kit.Text(tr, "Title");
            confirm.coinText = Kit.Text(tr, "Coin/Text");
            confirm.fragmentText = Kit.Text(tr, "Fragment/Text");
            confirm.fragmentImage = Kit.Add<Image>(tr, "Fragment/Image");
            Kit.Add<Image>(tr, "IconBg");
            confirm.iconImage = Kit.Add<Image>(tr, "IconBg/Icon");
            Kit.Add<Image>(tr, "NameBg");
            confirm.nameText = Kit.Text(tr, "NameBg/Name");
            confirm.attackText = Kit.Text(tr, "Properties/Attack/Value");
            confirm.criticalText = Kit.Text(tr, "Properties/Critical/Value");
            confirm.speedText = Kit.Text(tr, "Properties/Speed/Value");
            confirm.skillText = Kit.Text(tr, "Properties/Skill/Value");
            confirm.nextAttackText = Kit.Text(tr, "Properties/Attack/Next");
            confirm.nextCriticalText = Kit.Text(tr, "Properties/Critical/Next");
            confirm.nextSpeedText = Kit.Text(tr, "Properties/Speed/Next");
            confirm.nextSkillText = Kit.Text(tr, "Properties/Skill/Next");
            foreach (string stat in new[] { "Attack", "Critical", "Speed", "Skill" })
            {
                Kit.Text(tr, "Properties/" + stat + "/Text");
            }
            confirm.starsRoot = Kit.Path(tr, "Stars").transform;
            // Six stars, Star1 to Star6, under the starsRoot set above.
            for (int i = 1; i <= 6; i++)
            {
                Kit.Add<Image>(tr, "Stars/Star" + i);
            }
            // Six skill arrows, Arrow0 to Arrow5, are stored in the same order.
            confirm.skillArrows = new Text[6];
            for (int i = 0; i < confirm.skillArrows.Length; i++)
            {
                confirm.skillArrows[i] = Kit.Text(tr, "Properties/Skill/Arrow" + i);
            }
            // Three backgrounds each for the icon and the name: rare_icon_0 to rare_icon_2 and
            // rare_name_0 to rare_name_2.
            confirm.rareIconBgs = HomePrefabs.Sprites("Sprite/UI/rare_icon_", 3);
            confirm.rareNameBgs = HomePrefabs.Sprites("Sprite/UI/rare_name_", 3);
            // Ok calls OnOK and Cancel calls OnNO on the same PanelUpgradeConfirm.
            Kit.Button(tr, "Ok", confirm, "OnOK");
            Kit.Text(tr, "Ok/Text");
            Kit.Button(tr, "Cancel", confirm, "OnNO");
            Kit.Text(tr, "Cancel/Text");
        }
    }
}
