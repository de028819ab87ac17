/*
 * Builds the Level5 spa scene in code and registers it under "Level5": a page manager, a view with
 * the background and Bella, a story controller, and a UI canvas, each stored on the manager. The
 * story node and its skip button are scaled to zero rather than deactivated. Bella, the first bar
 * and the next-story panel start inactive.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene Level5, the spa: the room with Bella, the tool bar, the end cutscene with its dialogue
/// and skip button, and the next-story teaser.
/// </summary>
public static class Level5Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level5", Build);
    }

    static void Build()
    {
        SpaPageManager manager = Kit.Add<SpaPageManager>(Kit.Node("SpaPage"));
        manager.preloadPaths.AddRange(new[] { "Level5/bg.jpg", "Level5/ui_1.png" });
        manager.bgMusic = Kit.Clip("lv5/bgm");
        manager.NextStoryBgm = Kit.Clip("nextStory/bgm");
        manager.levelfinishParticle = Kit.Particle("LevelFinishParticle");

        SpaPageViewController view = Kit.Add<SpaPageViewController>(Kit.Node("View"));
        manager.viewController = view;
        view.bg = Kit.SpriteNode("Bg", view.transform);
        view.bella = Kit.Add<SkeletonAnimation>(Kit.Node("Bella", view.transform, -15, -1));
        view.bella.gameObject.SetActive(false);

        SpaPageStoryController story = Kit.Add<SpaPageStoryController>(Kit.Node("Story"));
        manager.storyController = story;
        // Scale zero leaves the story object active while it shows at no size; the skip button
        // below is handled the same way.
        story.transform.localScale = Vector3.zero;
        story.preloadPaths.AddRange(new[] { "Level_Spa/LV6.png", "Level_Spa/sleep.png" });
        story.storyMat = Kit.Mat("LV6");
        story.SleepMat1 = Kit.Mat("sleep");
        story.anim = Kit.Add<SkeletonAnimation>(story.transform);

        RectTransform canvas = Kit.Canvas();
        SpaPageUIController ui = Kit.Add<SpaPageUIController>(canvas);
        manager.uiController = ui;
        ui.btnStore = Kit.Img("BtnStore", canvas, 560, 60).rectTransform;
        ui.btnHome = Kit.Img("BtnHome", canvas, -560, 60).rectTransform;
        ui.btnMoregame = Kit.Img("BtnMoregame", canvas, -560, 60).rectTransform;
        ui.btnProgress = Kit.Img("BtnProgress", canvas, 88, 300).rectTransform;
        ui.firstBar = Kit.UI("FirstBar", canvas, -90, 0, 160, 600);
        ui.firstBar.gameObject.SetActive(false);
        Kit.Img("Bg", ui.firstBar, 0, 0, 160, 600).raycastTarget = false;
        // Adds the step icons for step 1 to the first bar; the callback runs
        // manager.CheckLevelComplete.
        Kit.StepIcons(manager, ui.firstBar, 1, () => manager.CheckLevelComplete());

        story.talkUIController = Kit.TalkUI(canvas);
        story.btnSkip = Kit.Btn("BtnSkip", canvas, 560, -300, story.OnClickSkip).transform;
        story.btnSkip.localScale = Vector3.zero;

        manager.nextStory = Kit.UI("NextStory", canvas, 0, 0, 1280, 720);
        Image nextBg = Kit.Img("Bg", manager.nextStory, 0, 0, 1280, 720);
        // The next-story backdrop starts as fully transparent black.
        nextBg.color = new Color(0, 0, 0, 0);
        Kit.Txt("Text", manager.nextStory);
        manager.nextStory.gameObject.SetActive(false);
    }
}
