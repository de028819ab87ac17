/*
 * Builds the intro story scene in code and registers it under "StoryPage": a manager with three
 * Spine pages under GameView and their materials, plus a canvas with the text, the top image and
 * the skip button. The top image and the skip button start hidden.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The intro story: three animated pages, the typed lines and the skip button.
/// </summary>
public static class StoryPageScene
{
    public static void Register()
    {
        Engine.RegisterScene("StoryPage", Build);
    }

    static void Build()
    {
        StoryPageManager manager = Kit.Add<StoryPageManager>(Kit.Node("StoryPage"));
        manager.gameView = Kit.Node("GameView");
        // Page1 sits at x 0, and pages 2 and 3 start at x 8, each with its own height.
        manager.page1 = Kit.Add<SkeletonAnimation>(Kit.Node("Page1", manager.gameView, 0, -3));
        manager.page2 = Kit.Add<SkeletonAnimation>(Kit.Node("Page2", manager.gameView, 8, -3.76f));
        manager.page3 = Kit.Add<SkeletonAnimation>(Kit.Node("Page3", manager.gameView, 8, -3.22f));
        manager.page1Mat = Kit.Mat("page1");
        manager.page2Mat = Kit.Mat("page2");
        manager.page3Mat = Kit.Mat("page3");

        RectTransform canvas = Kit.Canvas();
        manager.txtInfo = Kit.Txt("TxtInfo", canvas);
        manager.txtTop = Kit.Add<RawImage>(Kit.UI("TxtTop", canvas, 0, 250));
        manager.txtTop.gameObject.SetActive(false);
        manager.btnSkip = Kit.Btn("BtnSkip", canvas, 560, -300, manager.OnClickSkip).GetComponent<Image>();
        manager.btnSkip.gameObject.SetActive(false);
    }
}
