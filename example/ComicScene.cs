// ComicScene: the intro comic (ComicCtrl_Lite). Its pages are its first children, in order; then the skip buttons.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class ComicScene
    {
        public const int Pages = 4;

        public static void Build()
        {
            Scenes.AddBasics();
            Transform canvas = Kit.UI("Canvas").transform;
            canvas.gameObject.AddComponent<Canvas>();
            Transform comic = Kit.UI("Comic", canvas).transform;
            ComicCtrl_Lite ctrl = comic.gameObject.AddComponent<ComicCtrl_Lite>();
            // One Animator on Comic, beside the ComicCtrl_Lite its events call, plays the pages: each comicAnimators
            // entry is it. PageN plays the page (3 s), then lets the skip button come out again and the page be turned;
            // MoveNext turns it: ChangePage at once, and after the turn (ChangePage's 0.5 s) the next page plays.
            RuntimeAnimatorController pages = new RuntimeAnimatorController();
            for (int i = 1; i <= Pages; i++)
            {
                pages.AddState("Page" + i, Kit.Clip(3f, Kit.Event(3f, "ResetSkipTrigger"), Kit.Event(3f, "SetControllable")))
                    .AddState("Page" + i + "Out", Kit.Clip(0.5f, Kit.Event(0f, "ChangePage")), i < Pages ? "Page" + (i + 1) : null)
                    .AddTransition("MoveNext", "Page" + i + "Out", "Page" + i);
            }
            Animator animator = Kit.Animator(comic, "", pages);
            ctrl.comicAnimators = new Animator[Pages];
            for (int i = 0; i < Pages; i++)
            {
                GameObject page = Kit.UI("Page" + (i + 1), comic);
                page.AddComponent<Image>();
                ctrl.comicAnimators[i] = animator;
                page.SetActive(i == 0);
            }
            ctrl.comicVFX = new Transform[0];
            // The skip button's Animator only moves it out (Trigger_Skip_ComeOut); nothing waits on that clip.
            Kit.Button(comic, "SkipButton", ctrl, "Skip");
            Kit.Add<Animator>(comic, "SkipButton");
            Kit.Button(comic, "SkipButtonStay", ctrl, "Skip");
            Kit.Text(comic, "SkipButtonStay/Text");
        }
    }
}
