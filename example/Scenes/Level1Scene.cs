/*
 * Builds the Level1 scene: a page manager with its music and particles, a ring view whose stone
 * and ring parts carry box colliders, a story view, and a canvas with the progress bar, two tool
 * bars, two parked panels, the dialogue, the skip button and a hand tip. Build stores each object
 * it makes in a field of the manager or of one of its controllers and wires UI events straight to
 * their methods. Tool makes each draggable first-bar icon, giving it the colliders of the parts it
 * works on, zooming the ring out on start and in on end. Panel and Icon build the parked panels,
 * whose buttons pass their own GameObject to the handler.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scene Level1: the vampire intro, the stone and the ring with the parts of each tool, the tool
/// bar, the ring-style and decoration panels, and the progress bar.
/// </summary>
public static class Level1Scene
{
    public static void Register()
    {
        // Only the builder is registered here; the objects are made by Build.
        Engine.RegisterScene("Level1", Build);
    }

    /// <summary>
    /// Four y positions 1.3 units apart and centred on zero, shared by the welds, sprays and dirts.
    /// </summary>
    static readonly float[] Column4 = { 1.95f, 0.65f, -0.65f, -1.95f };

    static void Build()
    {
        RingDesignManager manager = Kit.Add<RingDesignManager>(Kit.Node("Level1"));
        manager.bgMusic = Kit.Clip("lv1/bgm");
        Kit.PageParticles(manager, manager.transform);
        manager.replaceParticle = Kit.Particle("ReplaceParticle", manager.transform);

        // The ring view: the stone, then the ring (inactive until polished) with every tool's parts.
        Transform root = Kit.Node("Ring");
        // The view is both stored in the manager and kept locally, since most of the fields below
        // belong to it.
        RingDesignViewController view = manager.ringViewController = Kit.Add<RingDesignViewController>(root);
        view.preloadPaths.AddRange(new[] { "Level1/ring.png", "Level1/ring2.png", "Level1/stone/stone_2_1.png", "Level1/rings/Ringstyle_0.png", "Level1/LV1bg.jpg" });
        view.ringMat = Kit.Mat("ring");
        view.ringMat2 = Kit.Mat("ring2");
        view.container = Kit.Node("Cotainer", root);
        Kit.SpriteNode("Bg", view.container);
        // The ring container stands ten units to the right inside the container.
        view.ringContainer = Kit.Node("Rings", view.container, 10);
        view.ringAnim = Kit.Add<SkeletonAnimation>(Kit.Node("RingAnim", view.ringContainer));
        view.stone = Kit.SpriteNode("Stone", view.ringContainer);
        // The stone gets a 300 × 300 picture before Box is added, so its collider takes the
        // sprite's size, 3 × 3 units at 100 pixels a unit, not the 1 × 1 of the default picture.
        view.stone.sprite = Kit.Pic("Stone", 300, 300);
        Kit.Box(view.stone.transform);
        view.newRing = Kit.Node("NewRing", view.ringContainer);
        view.ring = Kit.SpriteNode("Ring", view.newRing);
        // The decoration slots sit at x 1.5 and y 0, ±1.2 and ±2.4, the same spots as the five
        // holes made below.
        view.ringCare = Kit.Add<SpriteRenderer>(Kit.Node("RingCare", view.newRing, 1.5f, 0));
        view.bigDiamod = Kit.Add<SpriteRenderer>(Kit.Node("BigDiamod", view.newRing, 1.5f, 0));
        view.leftmediumDiamod = Kit.Add<SpriteRenderer>(Kit.Node("LeftMediumDiamod", view.newRing, 1.5f, 1.2f));
        view.rightMediumDiamod = Kit.Add<SpriteRenderer>(Kit.Node("RightMediumDiamod", view.newRing, 1.5f, -1.2f));
        view.leftSmallDiamod = Kit.Add<SpriteRenderer>(Kit.Node("LeftSmallDiamod", view.newRing, 1.5f, 2.4f));
        view.rightSmallDiamod = Kit.Add<SpriteRenderer>(Kit.Node("RightSmallDiamod", view.newRing, 1.5f, -2.4f));

        // Each tool's parts stand in a column, so the way to one part crosses no other.
        Collider2D[] bumps = new Collider2D[3], welds = new Collider2D[4], sprays = new Collider2D[4], coats = new Collider2D[4], dirts = new Collider2D[4], holes = new Collider2D[5];
        // One tip per spray, handed to the sprayer as its dragging tips.
        GameObject[] sprayTips = new GameObject[4];
        Transform drillTips = Kit.Node("DrillTips", view.newRing);
        // One drill position per hole, indexed like the holes array.
        view.HoleRotation = new RingDesignViewController.Tool5Pos[5];
        for (int i = 0; i < 5; i++)
        {
            // For i from 0 to 4 this gives y = 2.4, 1.2, 0, -1.2, -2.4.
            float y = 2.4f - 1.2f * i;
            SpriteRenderer hole = Kit.SpriteNode("Hole" + (i + 1), view.ring.transform, 1.5f, y);
            // The hole is a transparent child of the ring picture, with a collider so the drill
            // can find it.
            hole.color = new Color(1, 1, 1, 0);
            holes[i] = Kit.Box(hole.transform);
            // A hidden copy with the same name and place goes under DrillTips, which becomes the
            // drill's dragging tip.
            Kit.SpriteNode("Hole" + (i + 1), drillTips, 1.5f, y).gameObject.SetActive(false);
            // The drill's place in the tool bar over the hole of the zoomed ring.
            view.HoleRotation[i] = new RingDesignViewController.Tool5Pos { pos = new Vector3(795, 120 * y), rotation = new Vector3(0, 0, 30) };
        }
        for (int i = 0; i < 3; i++)
        {
            // Three bumps at y 1.3, 0 and -1.3 on the x = -1.5 column.
            bumps[i] = Kit.Box(Kit.SpriteNode("Bump" + (i + 1), view.newRing, -1.5f, 1.3f - 1.3f * i).transform);
        }
        for (int i = 0; i < 4; i++)
        {
            Transform weld = Kit.SpriteNode("Weld" + (i + 1), view.newRing, -0.5f, Column4[i]).transform;
            // Two points 0.3 units left and right of each weld's centre.
            Kit.Node("p1", weld, -0.3f);
            Kit.Node("p2", weld, 0.3f);
            welds[i] = Kit.Box(weld);
            Transform spray = Kit.SpriteNode("Spray" + (i + 1), view.newRing, 0.5f, Column4[i]).transform;
            sprays[i] = Kit.Box(spray);
            // The coat is a transparent child of its spray with its own collider; the coats are
            // the parts of the hidden tool 6.
            SpriteRenderer coat = Kit.SpriteNode("Coat", spray);
            coat.color = new Color(1, 1, 1, 0);
            coats[i] = Kit.Box(coat.transform);
            sprayTips[i] = Kit.SpriteNode("Tip", spray).gameObject;
            sprayTips[i].SetActive(false);
            // The dirts share x = -1.5 with the bumps but use the four-row spacing of Column4.
            dirts[i] = Kit.Box(Kit.SpriteNode("Dirt" + (i + 1), view.newRing, -1.5f, Column4[i]).transform);
        }

        // The story view: Bella, the curtain and the light, with the dialogues and the skip button.
        MakeupStoryViewController story = manager.storyViewController = Kit.Add<MakeupStoryViewController>(Kit.Node("Story"));
        story.preloadPaths.AddRange(new[] { "Level1/VampireBella.png", "Level1/bg2.jpg" });
        story.bellaMateria = Kit.Mat("VampireBella");
        story.container = Kit.Node("Container", story.transform);
        Kit.SpriteNode("Bg", story.container);
        // Bella starts eight units left of the story container.
        story.Bella = Kit.Add<SkeletonAnimation>(Kit.Node("Bella", story.container, -8));
        story.curtain = Kit.Add<SkeletonAnimation>(Kit.Node("Curtain", story.container));
        story.glassLight = Kit.Node("GlassLight", story.container);

        // The canvas is scaled to 0.01, so its pixel sizes below are hundredths of a world unit.
        RectTransform canvas = Kit.Canvas();
        RingDesignUIController ui = manager.uiController = Kit.Add<RingDesignUIController>(canvas);
        // The progress bar sits 450 pixels up, its fill starting empty and the whole bar hidden.
        ui.proBar = Kit.Add<ProgressBar>(Kit.UI("ProBar", canvas, 0, 450, 600, 40));
        ui.proBar.fill = Kit.Img("Fill", ui.proBar.transform, 0, 0, 600, 40);
        ui.proBar.fill.raycastTarget = false;
        ui.proBar.fill.fillAmount = 0;
        ui.proBar.gameObject.SetActive(false);

        // The left anchor is 640 pixels, 6.4 world units, left of the canvas centre.
        RectTransform left = Kit.UI("Left", canvas, -640);
        ui.firstBar = Kit.UI("FirstBar", left, -90, 0, 170, 720);
        ui.firstBar.gameObject.SetActive(false);
        // Tool 0 works on the stone alone; its end calls ZoomIn, added by Tool, and then
        // StoneColorout.
        Tool(ui.firstBar, 0, view, view.OnToolHoverStone, new Collider2D[] { view.stone.GetComponent<Collider2D>() }).onToolEnd.AddListener(view.StoneColorout);
        Tool(ui.firstBar, 1, view, view.OnTool1Hover, bumps);
        Tool(ui.firstBar, 2, view, view.OnTool2Hover, welds);
        CollisionTriggerTool sprayer = Tool(ui.firstBar, 3, view, view.OnTool3Hover, sprays);
        sprayer.draggingTips = sprayTips;
        Kit.Particle("Spray", sprayer.transform);
        Tool(ui.firstBar, 4, view, view.onTool4Hover, dirts);
        // The drill's dragging tip is the whole DrillTips node with the hidden hole copies.
        Tool(ui.firstBar, 5, view, view.onTool5Hover, holes).draggingTip = drillTips.gameObject;
        // Tool 6 is built hidden and works on the coats.
        Tool(ui.firstBar, 6, view, view.OnTool6Hover, coats).gameObject.SetActive(false);

        ui.secondBar = Kit.UI("SecondBar", left, -120, 0, 170, 720);
        // Three nested nodes of the same 170 × 720 size form the second bar's scrolling area.
        Kit.UI("Content", Kit.UI("Viewport", Kit.UI("ScrollBar", ui.secondBar, 0, 0, 170, 720), 0, 0, 170, 720), 0, 0, 170, 720);
        ui.secondBar.gameObject.SetActive(false);

        // Back goes with the ring styles: the decorations end with their own Done.
        ui.ringStyleIcons = Panel("RingStyles", canvas);
        // The four styles land at y 170, 85, 0 and -85 under the panel's top.
        for (int i = 1; i <= 4; i++)
        {
            Icon("Style_" + i, ui.ringStyleIcons, 255 - 85 * i, view.ChangeRingStyle);
        }
        // Back sits at the bottom of the style panel, 255 pixels down.
        Kit.Btn("Back", ui.ringStyleIcons, 0, -255, ui.HideSecondBar);
        ui.decorationIcons = Panel("Decorations", canvas);
        // The decoration icons go down from 255 in steps of 85, with Done last at -255.
        Icon("Color_0", ui.decorationIcons, 255, view.ChangeRingColor);
        Icon("Color_4", ui.decorationIcons, 170, view.ChangeRingColor);
        Icon("Big_1", ui.decorationIcons, 85, view.ChangeBigDiamod);
        Icon("Big_2", ui.decorationIcons, 0, view.ChangeBigDiamod);
        Icon("Medium_1", ui.decorationIcons, -85, view.ChangeMediumDiamod);
        Icon("Small_1", ui.decorationIcons, -170, view.ChangeSmallDiamod);
        Kit.Btn("Done", ui.decorationIcons, 0, -255, manager.OnClickDone);

        story.talkUIController = Kit.TalkUI(canvas);
        story.btnSkip = Kit.Btn("BtnSkip", canvas, 560, -300, story.OnClickSkip).transform;
        // The skip button starts at zero scale as well as inactive.
        story.btnSkip.localScale = Vector3.zero;
        story.btnSkip.gameObject.SetActive(false);

        // The hand tip takes no taps and starts hidden; the UI controller keeps only its
        // transform.
        Image hand = Kit.Img("HandTip", canvas);
        hand.raycastTarget = false;
        hand.gameObject.SetActive(false);
        ui.handTip = hand.transform;
    }

    /// <summary>Tool N of the first bar: dragged, zooming the ring in and out, hovering over its parts.</summary>
    static CollisionTriggerTool Tool(RectTransform bar, int n, RingDesignViewController view, UnityAction<CollisionTriggerTool> hover, Collider2D[] parts)
    {
        // Tools step 90 pixels down from 270: tool 0 at 270, tool 3 at 0, tool 6 at -270.
        Image icon = Kit.Img("Tool" + n, bar, 0, 270 - 90 * n);
        icon.gameObject.AddComponent<UGUIDrag>();
        CollisionTriggerTool tool = icon.gameObject.AddComponent<CollisionTriggerTool>();
        tool.colliders = parts;
        // Listeners fire in the order added, so any onToolEnd listener the caller adds runs after
        // ZoomIn.
        tool.onToolStart.AddListener(view.ZoomOut);
        tool.onToolEnd.AddListener(view.ZoomIn);
        tool.onToolHover.AddListener(hover);
        return tool;
    }

    static RectTransform Panel(string name, Transform parent)
    {
        // The panel is parked 2000 pixels up and right, well off the layout, and hidden.
        RectTransform panel = Kit.UI(name, parent, 2000, 2000, 170, 720);
        panel.gameObject.SetActive(false);
        return panel;
    }

    static void Icon(string name, Transform panel, float y, UnityAction<GameObject> onClick)
    {
        ToolIconButton button = Kit.Add<ToolIconButton>(Kit.Img(name, panel, 0, y).transform);
        Kit.Img("Icon", button.transform).raycastTarget = false;
        // The lambda captures the button, so each handler call receives the icon that was tapped.
        button.onClick.AddListener(() => onClick(button.gameObject));
    }
}
