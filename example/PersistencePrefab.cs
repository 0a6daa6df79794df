// The Persistence prefab: the global objects SceneManager makes once, as "Persistence", kept across scenes;
// and the sprite atlas AtlasManager loads.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Register must run before any scene needs Persistence, since this field stays null until
    /// Register assigns it.
    /// </summary>
    public static class PersistencePrefab
    {
        // SceneManager.PERSISTENCE_PREFAB in every scene.
        public static GameObject Persistence;

        /// <summary>
        /// Each name, in order, becomes the name of one placeholder sprite, so adding a name here
        /// adds one more sprite to the registered atlas.
        /// </summary>
        private static readonly string[] AtlasSprites =
        {
            "Ball", "BombBall", "SlowBall", "DrillBall", "RocketBall", "FairyBall", "MagnetBall", "FighterBall",
            "normal", "punk", "robot", "dog", "shopButton", "shopButtonAlert"
        };

        public static void Register()
        {
            Sprite[] sprites = new Sprite[AtlasSprites.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                // Every sprite is a blank 64×64 texture with its pivot at the centre (0.5, 0.5),
                // so only the name set on the next line tells them apart.
                sprites[i] = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                sprites[i].name = AtlasSprites[i];
            }
            // The whole array is registered under this single resource path, with one entry per
            // name above.
            EngineHost.RegisterResources("Sprite/Atlas/DynamicSprite", sprites);
            // Build is handed over as a method and is not called here; Persistence holds whatever
            // MakePrefab returns.
            Persistence = EngineHost.MakePrefab(Build);
        }

        private static GameObject Build()
        {
            // Game wakes first: LocalizationManager and the rest read it.
            GameObject root = Kit.Obj("Persistence");
            root.AddComponent<Game>();
            root.AddComponent<GameCenterManager>();
            root.AddComponent<SquaishPersistence>();
            root.AddComponent<LocalizationManager>();
            root.AddComponent<NotificationCtrl>();
            root.AddComponent<AtlasManager>();
            root.AddComponent<AchievementManager>();
            // AudioManager sits on its own child object rather than on the root with the other
            // managers.
            Kit.Obj("AudioManager", root.transform).AddComponent<AudioManager>();

            GameObject remote = Kit.Obj("RemoteRequest", root.transform);
            remote.AddComponent<RemoteRequest>();
            // The server root is read from the GAME_SERVER_URL environment variable; when that
            // variable is unset, the local fallback after ?? is used instead.
            remote.AddComponent<RemoteRequestCubecat>().serverRoot =
                Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8780/";

            // The dialogs hang under a Canvas that is a child of root, so they go wherever the
            // Persistence object goes.
            Transform canvas = Kit.UI("Canvas", root.transform).transform;
            canvas.gameObject.AddComponent<Canvas>();
            // DialogIndicator gets three reward text slots and one image slot, while MDialog gets
            // four of each.
            Dialog<DialogIndicator>(canvas, "DialogIndicator",
                new[] { "rewardText", "rewardNumberText", "rewardNameText" }, new[] { "rewardImage" });
            Dialog<MDialog>(canvas, "MDialog",
                new[] { "rewardText", "rewardText2", "rewardText3", "rewardText4" },
                new[] { "rewardImage", "rewardImage2", "rewardImage3", "rewardImage4" });
            return root;
        }

        // The dialogs' controller: TriggerShow brings a dialog in; TriggerHide takes it out, and the end of that clip
        // runs DialogCloseCallBack. A dialog pauses the game, so it runs in unscaled time.
        public static RuntimeAnimatorController DialogController()
        {
            // Every call builds a new controller, so each dialog owns its own copy; both clips
            // last 0.3 s, and only Hide carries an event, set at 0.3 s.
            return new RuntimeAnimatorController().AddState("Idle").AddState("Show", Kit.Clip(0.3f))
                .AddState("Hide", Kit.Clip(0.3f, Kit.Event(0.3f, "DialogCloseCallBack")))
                .AddTransition("TriggerShow", "Show").AddTransition("TriggerHide", "Hide");
        }

        // DialogIndicator and MDialog look up the same children; only the reward slots differ.
        private static void Dialog<T>(Transform parent, string name, string[] rewardTexts, string[] rewardImages) where T : MonoBehaviour
        {
            // Kit.UI always makes a new object, but every later Kit call finds or reuses the
            // object at its path, so "DialogBg" is made once and then shared.
            Transform d = Kit.UI(name, parent).transform;
            T dialog = d.gameObject.AddComponent<T>();
            // An empty path splits into no parts, so Path returns d itself and the Animator sits
            // on the same object as the T component.
            Kit.Animator(d, "", DialogController(), AnimatorUpdateMode.UnscaledTime);
            Kit.Add<Image>(d, "DialogFade");
            Kit.Text(d, "DialogBg/TitleText");
            Kit.Add<Image>(d, "DialogBg/DialogFooter1");
            Kit.Add<Image>(d, "DialogBg/DialogFooter2");
            Kit.Add<ScrollRect>(d, "DialogBg/ScrollPanel");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText2/Line1");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText2/Line2");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText2/Line3");
            // DialogText3 gets a separate controller: Trigger_Start plays the 0.5 s rewardMove
            // clip and Trigger_End returns it to Idle.
            Kit.Animator(d, "DialogBg/ScrollPanel/DialogText3", new RuntimeAnimatorController().AddState("Idle")
                .AddState("rewardMove", Kit.Clip(0.5f)).AddTransition("Trigger_Start", "rewardMove").AddTransition("Trigger_End", "Idle"));
            foreach (string t in rewardTexts)
            {
                Kit.Text(d, "DialogBg/ScrollPanel/DialogText3/" + t);
            }
            foreach (string i in rewardImages)
            {
                Kit.Add<Image>(d, "DialogBg/ScrollPanel/DialogText3/" + i);
            }
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText4/Line1");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText4/ShopDesc");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText4/AdDesc");
            // Kit.Button adds an Image and a Button, then wires onClick to call the named method
            // on the dialog component, with no argument.
            Kit.Button(d, "DialogBg/ScrollPanel/DialogText4/ShopBtn", dialog, "GotoShop");
            Kit.Button(d, "DialogBg/ScrollPanel/DialogText4/AdBtn", dialog, "ViewAd");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText5/Line1");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText5/Line2");
            Kit.Text(d, "DialogBg/ScrollPanel/DialogText5/ShopDesc");
            Kit.Button(d, "DialogBg/ScrollPanel/DialogText5/ShopBtn", dialog, "GotoShop");

            Kit.Button(d, "DialogBg/ButtonOk", dialog, "HideDialog");
            Kit.Button(d, "DialogBg/ButtonYes", dialog, "YesDialog");
            Kit.Button(d, "DialogBg/ButtonNo", dialog, "NoDialog");
            Kit.Button(d, "DialogBg/ButtonClose", dialog, "HideDialog");
            // Each "…Base" object is a sibling of its button under DialogBg rather than a child of
            // it, and ButtonClose gets no text and no base.
            foreach (string b in new[] { "ButtonOk", "ButtonYes", "ButtonNo" })
            {
                Kit.Text(d, "DialogBg/" + b + "/Text");
                Kit.Add<Image>(d, "DialogBg/" + b + "Base");
                Kit.Text(d, "DialogBg/" + b + "Base/Text");
            }
        }
    }
}
