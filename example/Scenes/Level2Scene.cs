/*
 * Builds the makeup scene and registers the lipstick popup as a prefab. Build makes a page manager
 * with two particles, a game view whose Bella sprite carries a mouth node with light, sticker and
 * gem holders, a bare story view, and a canvas with corner buttons and a first bar holding the
 * lipstick icon and step icons for tools 2 to 5. LisptickPopup builds the popup: a covering canvas
 * with the head, a render-texture painter, three icon rows that the side buttons show one at a
 * time in the second bar, a hand tip, a close button, and a world-space mouth whose trigger
 * collider sits on the UI layer. Bar centres each row and locks its last item.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The makeup level: the room with Bella, the makeup toolbar and the lipstick popup.
/// </summary>
public static class Level2Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level2", Build);
        Engine.RegisterPrefab("MakeupLisptickPopup", LisptickPopup);
    }

    static void Build()
    {
        MakeupPageManager manager = Kit.Add<MakeupPageManager>(Kit.Node("MakeupPage"));
        // Only two of the four page particles are made here, not the set Kit.PageParticles would
        // give.
        manager.quanpingParticle = Kit.Particle("QuanpingParticle");
        manager.levelfinishParticle = Kit.Particle("LevelfinishParticle");

        // Active from the start, since the manager's Awake starts its preload; Bella waits off screen.
        Transform view = Kit.Node("GameView");
        MakeupGameViewController game = Kit.Add<MakeupGameViewController>(view);
        manager.gameViewController = game;
        game.preloadPaths.AddRange(new[] { "Level2/bg.jpg", "Level2/bella.png", "Level2/mouthpopup/mouscecolor.png", "Level2/mouthpopup/mousecolorshadow.png" });
        game.bgm = Kit.Clip("lv2/bgm");
        game.bg = Kit.SpriteNode("Bg", view);
        game.bella = Kit.SpriteNode("Bella", view, 10, -0.5f);
        Transform mouth = Kit.Node("Mouth", game.bella.transform, 0, 1.2f);
        // The mouth is scaled to 0.3, so its light, sticker and gems draw at that scale.
        mouth.localScale = Vector3.one * 0.3f;
        game.mouthlight = Kit.SpriteNode("Light", mouth);
        game.sticker = Kit.SpriteNode("Sticker", mouth);
        // No sticker shows until one is chosen.
        game.sticker.sprite = null;
        game.diamods = Kit.Node("Diamods", mouth);

        // The story view is an empty node with its controller.
        manager.storyViewController = Kit.Add<MakeupStoryViewController>(Kit.Node("StoryView"));

        RectTransform canvas = Kit.Canvas();
        MakeupUIController ui = Kit.Add<MakeupUIController>(canvas);
        manager.uiController = ui;
        // Corner nodes stand for the anchors the buttons and the bar slide from.
        RectTransform topLeft = Kit.UI("TopLeft", canvas, -640, 360), topRight = Kit.UI("TopRight", canvas, 640, 360);
        ui.btnHome = Kit.Img("BtnHome", topLeft, 60, 100).rectTransform;
        ui.btnStore = Kit.Img("BtnStore", topRight, -60, 100).rectTransform;
        ui.btnMoregame = Kit.Img("BtnMoregame", topRight, -60, 100).rectTransform;
        // The progress button sits 100 pixels right of the top-right corner and 300 below it.
        ui.btnProgress = Kit.Img("BtnProgress", topRight, 100, -300).rectTransform;
        ui.firstBar = Kit.UI("FirstBar", Kit.UI("Left", canvas, -640, 0), -90, 0, 160, 720);
        Kit.Img("Bg", ui.firstBar, 0, 0, 160, 720).raycastTarget = false;
        ToolIconButton lipstick = Kit.Add<ToolIconButton>(Kit.Img("Lipstick", ui.firstBar, 0, 200).transform);
        // The popup is given the lipstick icon's own transform.
        lipstick.onClick.AddListener(() => ui.ShowLisptickPopup(lipstick.transform));
        // Step icons start at 2, so Tool2 to Tool5 land at y 100, 0, -100 and -200, below the
        // lipstick at 200; each sets its STEP_ field once and then checks for completion.
        Kit.StepIcons(manager, ui.firstBar, 2, () => manager.CheckLevelComplete());
    }

    static GameObject LisptickPopup()
    {
        Transform root = Kit.Node("MakeupLisptickPopup");
        MakeupLisptickPopupController popup = Kit.Add<MakeupLisptickPopupController>(root);
        popup.preloadPaths.Add("Level2/mouthpopup/mousewindow.png");
        RectTransform canvas = Kit.Canvas();
        // The canvas is made a child of the popup root, so the prefab's one object carries its UI.
        canvas.SetParent(root, false);
        // The cover is the canvas's first child, so the images after it draw over it.
        Kit.Cover(canvas);
        popup.head = Kit.Img("Head", canvas, 0, 50, 700, 600);
        // The painter's rect, 300 × 150 pixels at y -100, is 3 × 1.5 world units at y -1 under the
        // 0.01 canvas, matching the mouth container and collider below.
        popup.lisptickPaint = Kit.Add<RenderTexturePainter>(Kit.UI("LisptickPaint", canvas, 0, -100, 300, 150));
        popup.secondContent = Kit.UI("Content", Kit.UI("SecondBar", canvas, 0, -280, 800, 120), 0, 0, 800, 120);
        popup.lisptickIcon = Bar("LisptickIcons", canvas, new[] { "Color_-1", "Color_0", "Color_12", "Color_29" }, popup.ChangeLipstickColor);
        popup.stickercolorIcons = Bar("StickerIcons", canvas, new[] { "Sticker_1", "Sticker_2", "Sticker_3" }, popup.ChangeMouthSticker);
        popup.tiezhiIcons = Bar("GemIcons", canvas, new[] { "Gem_1", "Gem_2", "Gem_3" }, popup.AddDiamod);
        // Passing true includes inactive icons; a name such as "Gem_2" gives "2" after its first
        // four characters, so the picture is "diamod_2".
        foreach (Transform gem in popup.tiezhiIcons.GetComponentsInChildren<ToolIconButton>(true).Select(t => t.transform))
        {
            Kit.Img("Icon", gem, 0, 0, 80, 80).sprite = Kit.Pic("diamod_" + gem.name.Substring(4));
        }
        // Each side button shows one of the three rows in the second bar.
        Kit.Btn("BtnLipstick", canvas, -560, 150, () => popup.ShowSecondBar(popup.lisptickIcon));
        Kit.Btn("BtnSticker", canvas, -560, 0, () => popup.ShowSecondBar(popup.stickercolorIcons));
        Kit.Btn("BtnGem", canvas, -560, -150, () => popup.ShowSecondBar(popup.tiezhiIcons));
        popup.handTip = Kit.Img("HandTip", canvas, 0, -100, 80, 80).rectTransform;
        popup.handTip.GetComponent<Image>().raycastTarget = false;
        popup.handTip.gameObject.SetActive(false);
        Kit.Btn("BtnClose", canvas, 560, 300, popup.Close);

        // The painted mouth in world units over the painter's rect; its collider on the UI layer
        // tells whether a dropped gem is on the mouth.
        popup.mouthContainer = Kit.Node("MouthContainer", root, 0, -1);
        popup.mouthlight = Kit.Add<SpriteRenderer>(Kit.Node("Mouthlight", popup.mouthContainer));
        popup.sticker = Kit.Add<SpriteRenderer>(Kit.Node("Sticker", popup.mouthContainer));
        Transform mouth = Kit.Node("Mouth", popup.mouthContainer);
        mouth.gameObject.layer = LayerMask.NameToLayer("UI");
        // A trigger 3 × 1.5 units wide, the painter's size in world units.
        Kit.Box(mouth, 3, 1.5f).isTrigger = true;
        Kit.Node("Diamods", popup.mouthContainer);
        return root.gameObject;
    }

    /// <summary>A second-bar row of tool icons, each passing itself to the handler; the last is locked.</summary>
    static RectTransform Bar(string name, Transform parent, string[] items, System.Action<GameObject> onClick)
    {
        // Rows are 150 pixels per item and parked 2000 pixels off the layout until shown.
        RectTransform bar = Kit.UI(name, parent, 2000, 2000, 150 * items.Length, 100);
        for (int i = 0; i < items.Length; i++)
        {
            // Items are centred on zero: with four items x is -225, -75, 75 and 225.
            ToolIconButton tool = Kit.Add<ToolIconButton>(Kit.Img(items[i], bar, 150 * i - 75 * (items.Length - 1), 0).transform);
            tool.onClick.AddListener(() => onClick(tool.gameObject));
            if (i == items.Length - 1)
            {
                tool.iapShopType = IapPopUp.IapShopType.Full_Level;
                Kit.Img("Lock", tool.transform, 30, -30, 40, 40);
            }
        }
        return bar;
    }
}
