// ComicScene: the intro comic (ComicCtrl_Lite). Its pages are its first children, in order, each with the
// Animator of its clip; then the skip buttons.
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
            ctrl.comicAnimators = new Animator[Pages];
            for (int i = 0; i < Pages; i++)
            {
                GameObject page = Kit.UI("Page" + (i + 1), comic);
                page.AddComponent<Image>();
                ctrl.comicAnimators[i] = page.AddComponent<Animator>();
                page.SetActive(i == 0);
            }
            ctrl.comicVFX = new Transform[0];
            Kit.Button(comic, "SkipButton", ctrl, "Skip");
            Kit.Add<Animator>(comic, "SkipButton");
            Kit.Button(comic, "SkipButtonStay", ctrl, "Skip");
            Kit.Text(comic, "SkipButtonStay/Text");
        }
    }
}
