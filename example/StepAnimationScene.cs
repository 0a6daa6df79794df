// StepAnimationScene: the step intro (StepAnimationCtrl), a cut of four screens stepped by taps. Nothing in the
// game loads it by name; `call SceneManager ChangeScene StepAnimationScene` does. Under "Step": "1-step/whitecat"
// (its Animator, three poses), the black cat (two effects), the second black cat, the step-3 cat and dialogs, and
// "touches" (the five tap hints).
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class StepAnimationScene
    {
        public const string Name = "StepAnimationScene";

        public static void Build()
        {
            Scenes.AddBasics();
            Transform canvas = Kit.UI("Canvas").transform;
            canvas.gameObject.AddComponent<Canvas>();
            GameObject step = Kit.UI("Step", canvas);
            // The main clips send their ends to StepAnimationCtrl beside them: the background fades in, the fire
            // goes up, the black cat then the white cat speak, the wave plays, and in step 3 the cat moves up and
            // its dialog plays, ending after the 1 s wait that follows the slide (that wait would undo its end).
            Animator main = Kit.Animator(step.transform, "", new RuntimeAnimatorController().AddState("Idle")
                .AddState("FadeIn", Kit.Clip(1f, Kit.Event(1f, "FadeInEnd")))
                .AddState("FireOn", Kit.Clip(1f, Kit.Event(1f, "FireOnEnd")))
                .AddState("BlackCatDialog", Kit.Clip(2f, Kit.Event(1f, "BlackAnimationEnd"), Kit.Event(2f, "WhiteAnimationEnd")))
                .AddState("WaveAnim", Kit.Clip(2f, Kit.Event(2f, "ReadyGotoStep3")))
                .AddState("CatDialogInStep3", Kit.Clip(2f, Kit.Event(1f, "CatMoveUpAnimationEnd"), Kit.Event(2f, "CatDialogAnimationInStep3End")))
                .AddTransition("bgFadeIn", "FadeIn").AddTransition("fireOn", "FireOn").AddTransition("blackCatDialogOn", "BlackCatDialog")
                .AddTransition("startWaveAnim", "WaveAnim").AddTransition("startCatDialogAnim", "CatDialogInStep3"));
            StepAnimationCtrl ctrl = step.AddComponent<StepAnimationCtrl>();
            Transform tr = step.transform;
            ctrl.mainAnimator = main;
            ctrl.catAnimator = Kit.Add<Animator>(tr, "1-step/whitecat");
            for (int i = 0; i < 3; i++)
            {
                Kit.Add<Image>(tr, "1-step/whitecat/Pose" + i).gameObject.SetActive(i == 0);
            }
            ctrl.imgBlackCat1 = Kit.Add<Image>(tr, "1-step/BlackCat1");
            Kit.Add<Animator>(tr, "1-step/BlackCat1");
            Kit.Add<Image>(tr, "1-step/BlackCat1/Fire");
            Kit.Add<Image>(tr, "1-step/BlackCat1/Smoke");
            ctrl.imgBlackCat2 = Kit.Add<Image>(tr, "1-step/BlackCat2");
            ctrl.imgBlackCat2.gameObject.SetActive(false);
            ctrl.imgCatInStep3 = Kit.Add<Image>(tr, "3-step/Cat");
            ctrl.imgBlackCatDialogInStep3 = Kit.Add<Image>(tr, "3-step/BlackCatDialog");
            ctrl.imgWhiteCatDialogInStep3 = Kit.Add<Image>(tr, "3-step/WhiteCatDialog");
            for (int i = 0; i < 5; i++)
            {
                Kit.Add<Image>(tr, "touches/Touch" + i).gameObject.SetActive(i < 4);
            }
            Kit.Path(tr, "touches").SetActive(false);
        }
    }
}
