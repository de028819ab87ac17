/*
 * Builds the Level4 canteen scene and its three making popups in code, and registers each builder
 * with Engine under a name. Build creates the page manager, the world view with the table, food,
 * drink and rubbish, and a UI canvas with the tool bars, buttons and table card. The same UI
 * controller is handed to both the manager and the view. Tools on the first bar reach view and UI
 * controller methods through their start, hover and click events. Most pieces are deactivated at
 * build time, so whatever uses them has to switch them on.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scene Level4, the school canteen: the table with the rubbish, the tool bar, the table card on the
/// table and the ending dialogue; and the card, sandwich and drink popups.
/// </summary>
public static class Level4Scene
{
    /// <summary>
    /// Maps the scene name to Build and each prefab name to a builder; the checklist and particle
    /// prefabs are made by lambdas that call shared helpers with their own names.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Level4", Build);
        Engine.RegisterPrefab("MakeTableCardPopup", TableCardPopup);
        Engine.RegisterPrefab("MakeSandwichPopup", SandwichPopup);
        Engine.RegisterPrefab("MakeDrinkPopup", DrinkPopup);
        // The checklist prefab reuses Popups.CheckList and passes its registered name, so the
        // canvas carries that name.
        Engine.RegisterPrefab("CateenChecklistPopup", () => Popups.CheckList("CateenChecklistPopup"));
        Engine.RegisterPrefab("IconParticle", () => Kit.Particle("IconParticle").gameObject);
    }

    static void Build()
    {
        SchoolCanteenPageManager manager = Kit.Add<SchoolCanteenPageManager>(Kit.Node("Level4"));
        // The manager preloads these two paths; the view below adds its own list.
        manager.preloadPaths.AddRange(new[] { "Level4/ui_1.png", "Level4/startpage.png" });
        Kit.PageParticles(manager);
        manager.StoryBgm = Kit.Clip("lv4/storybgm");
        manager.EndStoryMat = Kit.Mat("EndStory");
        manager.BellaIcon = Kit.Pic("BellaIcon");
        manager.BellaName = Kit.Pic("BellaName");
        manager.SpencerIcon = Kit.Pic("SpencerIcon");
        manager.SpencerName = Kit.Pic("SpencerName");
        manager.ZacIcon = Kit.Pic("ZacIcon");
        manager.ZacName = Kit.Pic("ZacName");
        // The story background and the EndStory animation are deactivated at build time and are
        // held only as references on the manager.
        manager.Bg = Kit.SpriteNode("StoryBg", null).transform;
        manager.Bg.gameObject.SetActive(false);
        manager.EndStory = Kit.Add<SkeletonAnimation>(Kit.Node("EndStory", null, 0, -3));
        manager.EndStory.gameObject.SetActive(false);

        // The canteen: the table (where the tools are dropped), the rubbish and its bin, the food box.
        Transform root = Kit.Node("View");
        SchoolCanteenViewController view = Kit.Add<SchoolCanteenViewController>(root);
        // The view is stored on the manager now so that the tool listeners further down can point
        // at its methods.
        manager.schoolCanteenViewController = view;
        view.preloadPaths.AddRange(new[] { "Level4/standby.png", "Level4/bg2.jpg", "Level4/bg1.png", "Level4/table.png" });
        view.bgm = Kit.Clip("lv4/bgm");
        // These are the same three clip paths that the card popup's ClickSound list begins with.
        view.ChangeTableClothSound = new[] { "lv4/great", "lv4/amazing", "lv4/good_job" };
        view.CharactorMat = Kit.Mat("Charactor");
        // bg2 is a child of bg, so it moves with it.
        Kit.SpriteNode("bg2", Kit.SpriteNode("bg", root).transform);
        Transform table = Kit.SpriteNode("Table", root, 0, -1.5f).transform;
        // Drop is a child of the table, so its collider follows the table; each of the three step
        // tools takes it as its only target.
        Collider2D onTable = Kit.Box(Kit.Node("Drop", table), 6, 2);
        Kit.SpriteNode("TableCloth", table).gameObject.SetActive(false);
        Transform food = Kit.Node("Food", table);
        // For i = 1 and 2 the plant x is -1 and 1, symmetric about the Food node; each food sprite
        // and the whole Food node start hidden.
        for (int i = 1; i <= 2; i++)
        {
            Kit.SpriteNode("Food" + i, Kit.Node("Plant" + i, food, i * 2 - 3, 0)).gameObject.SetActive(false);
        }
        food.gameObject.SetActive(false);
        Transform drink = Kit.Node("Drink", table, 1, 0.5f);
        // The water layers stack upward at heights 0.2, 0.4 and 0.6 above the Drink node, which
        // starts hidden.
        for (int i = 1; i <= 3; i++)
        {
            Kit.SpriteNode("Water" + i, drink, 0, i * 0.2f);
        }
        drink.gameObject.SetActive(false);
        Transform garbage = Kit.Node("Garbage", root);
        // rubbish and rubbishTips are index-aligned: entry i of each belongs to the same piece,
        // and both arrays go to the rag tool together.
        Collider2D[] rubbish = new Collider2D[3];
        GameObject[] rubbishTips = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // x runs -2, 0.25 and 2.5 for i = 0 to 2, and y comes from the inline table, so the
            // first piece sits at (-2, 0.2).
            Transform piece = Kit.SpriteNode("Rubbish" + (i + 1), garbage, i * 2.25f - 2, new[] { 0.2f, 2.5f, 1.5f }[i]).transform;
            rubbish[i] = Kit.Box(piece);
            // Each tip sits at its piece's local position under the same Garbage parent, so it
            // lies exactly over that piece.
            rubbishTips[i] = Kit.SpriteNode("Tip" + (i + 1), garbage, piece.localPosition.x, piece.localPosition.y).gameObject;
            rubbishTips[i].SetActive(false);
        }
        // Rubbish4 gets no collider and is in neither array, so the rag tool cannot hit it.
        Kit.SpriteNode("Rubbish4", garbage, 6, -2.5f);
        garbage.gameObject.SetActive(false);
        // FoodBox's collider is not handed to any tool in this builder.
        Kit.Box(Kit.Node("FoodBox", root, 0, 1), 2, 1.5f);

        RectTransform canvas = Kit.Canvas();
        SchoolCanteenUIController ui = Kit.Add<SchoolCanteenUIController>(canvas);
        manager.schoolCanteenUIContoller = ui;
        // Manager and view now hold the same UI controller instance.
        view.schoolCanteenUIContoller = ui;
        // Anchors: the bars hang on the left edge, the top buttons on the top, progress on the right.
        RectTransform left = Kit.UI("Left", canvas, -640, 0);
        RectTransform top = Kit.UI("Top", canvas, 0, 360);
        RectTransform right = Kit.UI("Right", canvas, 640, 0);

        // firstBar is a child of Left, so its x of -90 is measured from the left anchor; it starts
        // hidden.
        ui.firstBar = Kit.UI("FirstBar", left, -90, 0, 150, 720);
        ui.firstBar.gameObject.SetActive(false);
        // The backdrop ignores raycasts, so drags and clicks reach the tool icons above it.
        Kit.Img("Bg", ui.firstBar, 0, 0, 150, 720).raycastTarget = false;
        RectTransform rag = Kit.Img("RagTool", ui.firstBar, 0, 200).rectTransform;
        Kit.Add<UGUIDrag>(rag);
        // The rag is draggable and checks the rubbish colliders: starting a drag calls
        // view.RagToolBefore and each hover over a piece calls view.CleanRubbish.
        CollisionTriggerTool ragTool = Kit.Add<CollisionTriggerTool>(rag);
        ragTool.colliders = rubbish;
        ragTool.draggingTips = rubbishTips;
        // draggingTip is a child of the rag, offset by 40 on each axis, so it moves with the
        // dragged icon; it starts hidden.
        ragTool.draggingTip = Kit.Img("CleanTip", rag, 40, 40, 40, 40).gameObject;
        ragTool.draggingTip.SetActive(false);
        ragTool.onToolStart.AddListener(view.RagToolBefore);
        ragTool.onToolHover.AddListener(view.CleanRubbish);
        // The rag gets only the hidden hand tip, with no Select overlay.
        Tips(rag, false);
        RectTransform cloth = Kit.Img("TableClothMenu", ui.firstBar, 0, 100).rectTransform;
        Kit.Add<ToolIconButton>(cloth).onClick.AddListener(ui.OnClickTableCloth);
        // The tablecloth icon has its click listener, but both the touch scale and the button are
        // disabled here, so a tap does nothing until something enables them.
        Kit.Add<UITouchScale>(cloth).enabled = false;
        cloth.GetComponent<ToolIconButton>().enabled = false;
        Tips(cloth, true);
        // The three step tools stack at y 0, -100 and -200 on the bar, all targeting the table's
        // Drop collider; a hover calls the matching UI controller method.
        MenuTool("TableCardMenu", ui.firstBar, 0, onTable, ui.OnClickTableCard);
        MenuTool("FoodMenu", ui.firstBar, -100, onTable, ui.OnClickFoodMenu);
        MenuTool("DrinkMenu", ui.firstBar, -200, onTable, ui.OnClickDrinkMenu);
        RectTransform paid = Kit.Img("PaidTool", ui.firstBar, 0, -300).rectTransform;
        // The paid tool gets no click listener here, only its shop type; the lock image over it
        // ignores raycasts.
        Kit.Add<ToolIconButton>(paid).iapShopType = IapPopUp.IapShopType.Full_Level;
        Kit.Img("Lock", paid, 30, -30, 40, 40).raycastTarget = false;

        ui.secondBar = Kit.UI("SecondBar", left, -200, 0, 150, 720);
        // ScrollBar, Viewport and Content nest inside secondBar, each 150 by 720.
        Kit.UI("Content", Kit.UI("Viewport", Kit.UI("ScrollBar", ui.secondBar, 0, 0, 150, 720), 0, 0, 150, 720), 0, 0, 150, 720);
        ui.secondBar.gameObject.SetActive(false);

        ui.btnStore = Kit.Img("BtnStore", top, 560, 100).rectTransform;
        ui.btnHome = Kit.Img("BtnHome", top, -560, 100).rectTransform;
        ui.btnMoregame = Kit.Img("BtnMoregame", top, -440, 100).rectTransform;
        ui.btnProgress = Kit.Img("BtnProgress", right, 100, 200).rectTransform;
        // The lambda passes the progress button's own RectTransform to ShowProgressPopup.
        Kit.Add<Button>(ui.btnProgress).onClick.AddListener(() => ui.ShowProgressPopup(ui.btnProgress));
        Kit.Btn("BtnTip", right, -88, 80, ui.OnClickUnlockItem);

        // The table card that RefreshTableCard lays on the table.
        ui.tableCard = Kit.UI("TableCard", canvas, -41, -195, 200, 100);
        // Color is a child of Card, so it sits over the card face.
        Kit.Img("Color", Kit.Img("Card", ui.tableCard).transform).raycastTarget = false;
        Kit.Add<RenderTexturePainter>(Kit.UI("Lipstick", ui.tableCard));
        RectTransform mask = Kit.Img("Mask", Kit.UI("Canvas", ui.tableCard)).rectTransform;
        Kit.Img("Stick", mask);
        // The mask holds Stick and four images named 1 to 4, all hidden, and the Canvas node above
        // the mask is hidden as well.
        for (int i = 1; i <= 4; i++)
        {
            Kit.Img("" + i, mask).gameObject.SetActive(false);
        }
        mask.parent.gameObject.SetActive(false);
        // This runs after every child of the card exists and includes inactive ones, so no image
        // in the card catches touches; an image added after this loop would still be a raycast
        // target.
        foreach (Image image in ui.tableCard.GetComponentsInChildren<Image>(true))
        {
            image.raycastTarget = false;
        }
        ui.tableCard.gameObject.SetActive(false);

        // The tablecloth panel of the second bar: cloth buttons "0".."6" and the done button, below
        // the home button.
        ui.TableCloth = Kit.UI("TableClothBar", canvas, 2000, 2000, 150, 700);
        for (int i = 0; i < 7; i++)
        {
            // Buttons step down by 70 from y 200: button 0 at 200, button 6 at -220, so Done at
            // -310 sits below the last one.
            GameObject button = Kit.Img("" + i, ui.TableCloth, 0, 200 - i * 70, 70, 70).gameObject;
            // button is declared inside the loop, so each lambda captures its own GameObject and
            // OnClickTableCloth receives the button that was clicked.
            Kit.Add<ToolIconButton>(button.transform).onClick.AddListener(() => view.OnClickTableCloth(button));
        }
        Kit.Btn("Done", ui.TableCloth, 0, -310, view.OnClickCompleteTableCloth);
        ui.TableCloth.gameObject.SetActive(false);

        // The talk UI goes on the same canvas; the skip button calls manager.OnClickSkipStory and
        // starts hidden.
        manager.TalkUI = Kit.TalkUI(canvas);
        manager.SkipBtn = Kit.Btn("SkipBtn", canvas, 560, 300, manager.OnClickSkipStory).gameObject;
        manager.SkipBtn.SetActive(false);
    }

    /// <summary>A step tool dragged onto the table; locked (its Select overlay) until its step comes.</summary>
    static void MenuTool(string name, Transform bar, float y, Collider2D target, UnityAction<CollisionTriggerTool> onHover)
    {
        RectTransform t = Kit.Img(name, bar, 0, y).rectTransform;
        // Dragging is disabled at build time, and the tool's collider list holds only the given
        // target.
        Kit.Add<UGUIDrag>(t).enabled = false;
        CollisionTriggerTool tool = Kit.Add<CollisionTriggerTool>(t);
        tool.colliders = new[] { target };
        tool.onToolHover.AddListener(onHover);
        // With select true the tool also gets the Select overlay.
        Tips(t, true);
    }

    /// <summary>
    /// Adds the hand tip to a tool, always hidden; when select is true it first adds the Select
    /// overlay, which starts visible.
    /// </summary>
    static void Tips(Transform tool, bool select)
    {
        if (select)
        {
            Kit.Img("Select", tool, 0, 0, 90, 90);
        }
        Kit.Img("UIHandTips", tool, 50, -30, 60, 60).gameObject.SetActive(false);
    }

    /// <summary>
    /// Makes an 80 by 80 ToolIconButton whose click passes its own GameObject to onClick; go is
    /// local to each call, so each icon reports itself.
    /// </summary>
    static ToolIconButton Icon(string name, Transform parent, float x, float y, UnityAction<GameObject> onClick)
    {
        GameObject go = Kit.Img(name, parent, x, y, 80, 80).gameObject;
        ToolIconButton icon = Kit.Add<ToolIconButton>(go.transform);
        icon.onClick.AddListener(() => onClick(go));
        return icon;
    }

    /// <summary>A card whose mask is opaque inside a border of inset pixels.</summary>
    public static Texture2D CardMask(int w, int h, int inset)
    {
        // Only pixels with x in [inset, w - inset) and y in [inset, h - inset) are set white: for
        // 200, 100, 20 that is x 20 to 179 and y 20 to 79, a 160 by 60 block. An inset of half the
        // height or more sets no pixel.
        Texture2D tex = new Texture2D(w, h);
        for (int y = inset; y < h - inset; y++)
        {
            for (int x = inset; x < w - inset; x++)
            {
                tex.SetPixel(x, y, Color.white);
            }
        }
        return tex;
    }

    /// <summary>
    /// Loads count sprites named by name plus an index from 0, so Pics("CardShap2_", 4) reads
    /// CardShap2_0 to CardShap2_3.
    /// </summary>
    static Sprite[] Pics(string name, int count)
    {
        Sprite[] pics = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            pics[i] = Kit.Pic(name + i);
        }
        return pics;
    }

    static GameObject TableCardPopup()
    {
        RectTransform root = Kit.Canvas("MakeTableCardPopup");
        Kit.Cover(root);
        MakeUpTableCardPopup popup = Kit.Add<MakeUpTableCardPopup>(root);
        popup.preloadPaths.AddRange(new[] { "Level4/board_3_1.png", "Level4/ui_2_4.png", "Level4/ui_2_3.png" });
        // PaintColor, CardTexture, CardShap, CardShap2 and CardPlace each have four entries, the
        // same count as the card buttons 0 to 3; the four masks differ only in inset (20, 10, 30,
        // 5).
        popup.PaintColor = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(0, 1, 0) };
        popup.CardTexture = new[] { CardMask(200, 100, 20), CardMask(200, 100, 10), CardMask(200, 100, 30), CardMask(200, 100, 5) };
        popup.CardShap = Pics("CardShap", 4);
        popup.CardShap2 = Pics("CardShap2_", 4);
        popup.CardPlace = Pics("CardPlace", 4);
        popup.ClickSound = new[] { "lv4/great", "lv4/amazing", "lv4/good_job", "lv4/satisfying", "lv4/iamtalent" };
        RectTransform content = Kit.UI("Content", root);
        popup.selectCardContainer = Kit.UI("SelectCard", content);
        Kit.Img("BG", popup.selectCardContainer, 0, 0, 1000, 500);
        for (int i = 0; i < 4; i++)
        {
            // Cards sit at x -300, -100, 100 and 300; card is captured per iteration, so
            // OnClickCard receives the one clicked.
            GameObject card = Kit.Img("" + i, popup.selectCardContainer, i * 200 - 300, 0, 150, 100).gameObject;
            Kit.Add<Button>(card.transform).onClick.AddListener(() => popup.OnClickCard(card));
        }
        // The paint container is hidden at the end of this block, so the card selection is what
        // shows first.
        popup.paitCardContainer = Kit.UI("Paint", content);
        RectTransform container = Kit.UI("Container", popup.paitCardContainer);
        Kit.Img("BG", container, 0, 0, 1000, 600);
        popup.Card = Kit.Img("Card", container, 0, 60, 400, 200);
        popup.CardColor = Kit.Img("CardColor", popup.Card.transform, 0, 0, 400, 200);
        popup.lisptickPaint = Kit.Add<RenderTexturePainter>(Kit.UI("Lipstick", container, 0, 60, 400, 200));
        popup.StickMask = Kit.Img("Mask", Kit.UI("Canvas", container, 0, 60), 0, 0, 400, 200);
        popup.Stick = Kit.Img("Stick", popup.StickMask.transform);
        // The stick image starts with no sprite.
        popup.Stick.sprite = null;
        for (int i = 1; i <= 4; i++)
        {
            Kit.Img("" + i, popup.StickMask.transform).gameObject.SetActive(false);
        }
        popup.StickMask.transform.parent.gameObject.SetActive(false);
        RectTransform tools = Kit.UI("Tools", container, 0, -200, 900, 120);
        Kit.Img("ToolBg", tools, 0, 0, 900, 120);
        popup.secondContent = Kit.UI("Content", Kit.UI("Viewport", tools, 0, 0, 900, 120), 0, 0, 900, 120);
        popup.paitCardContainer.gameObject.SetActive(false);

        popup.lisptickIcon = Kit.UI("PenBar", root, 0, 0, 900, 100);
        // i runs from -1 to 3, giving Pen_-1 to Pen_3 at x -300 to 100 in steps of 100; Delete at
        // 350 sits right of the last pen.
        for (int i = -1; i < 4; i++)
        {
            Icon("Pen_" + i, popup.lisptickIcon, i * 100 - 200, 0, popup.OnClickPaitColor);
        }
        Kit.Btn("Delete", popup.lisptickIcon, 350, 0, popup.OnClickDelete);
        popup.stickercolorIcons = Kit.UI("ColorBar", root, 0, 0, 900, 100);
        popup.tiezhiIcons = Kit.UI("StickerBar", root, 0, 0, 900, 100);
        // Color_i and Sticker_i sit at x -300, -200, -100 and 0 on their own bars, and a click
        // passes the icon's GameObject to OnClickColor or ChangeLipstick.
        for (int i = 0; i < 4; i++)
        {
            Icon("Color_" + i, popup.stickercolorIcons, i * 100 - 300, 0, popup.OnClickColor);
            Icon("Sticker_" + i, popup.tiezhiIcons, i * 100 - 300, 0, popup.ChangeLipstick);
        }
        RectTransform tabs = Kit.UI("Tabs", container, 0, 0);
        // Each tab passes one of the three icon bars to ShowSecondBar.
        Kit.Btn("Pen", tabs, 450, 150, () => popup.ShowSecondBar(popup.lisptickIcon));
        Kit.Btn("Color", tabs, 450, 40, () => popup.ShowSecondBar(popup.stickercolorIcons));
        Kit.Btn("Sticker", tabs, 450, -70, () => popup.ShowSecondBar(popup.tiezhiIcons));
        Kit.Btn("Close", root, 560, 300, popup.Close);
        return root.gameObject;
    }

    static GameObject SandwichPopup()
    {
        RectTransform root = Kit.Canvas("MakeSandwichPopup");
        Kit.Cover(root);
        MakeUpSandwichPopup popup = Kit.Add<MakeUpSandwichPopup>(root);
        popup.preloadPaths.Add("Level4/board_3_1.png");
        // Loads Food0 to Food8, nine sprites, the same count as CompleteIcons.
        popup.FoodIcons = Pics("Food", 9);
        RectTransform content = Kit.UI("Content", root);
        Kit.Img("BG", Kit.UI("SelectCard", content), 0, 0, 1280, 720).raycastTarget = false;
        Kit.Img("Box", content, 0, 100, 200, 150).raycastTarget = false;
        popup.CompleteIcons = new Image[9];
        // Nine done icons run along y 300 at x -400 to 400 in steps of 100; each starts fully
        // transparent, and its parent carries an Animation.
        for (int i = 0; i < 9; i++)
        {
            RectTransform done = Kit.UI("Done" + i, content, i * 100 - 400, 300);
            Kit.Add<Animation>(done);
            popup.CompleteIcons[i] = Kit.Img("Icon", done, 0, 0, 80, 80);
            popup.CompleteIcons[i].color = new Color(1, 1, 1, 0);
        }
        // PlateNode sits at y -700 and is hidden once its slots are built.
        popup.PlateNode = Kit.UI("PlateNode", content, 0, -700, 900, 200);
        Kit.Img("Arrow", Kit.Img("Image", popup.PlateNode, 0, 0, 900, 200).transform, 0, 150).gameObject.SetActive(false);
        popup.FoodPlate = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // Slots sit at x -250, 0 and 250; each slot drags its food image rather than itself,
            // and the food and its Selected mark start hidden.
            RectTransform slot = Kit.UI("Slot" + i, popup.PlateNode, i * 250 - 250, 0);
            popup.FoodPlate[i] = Kit.Img("Food", slot);
            Kit.Img("Selected", popup.FoodPlate[i].transform).gameObject.SetActive(false);
            popup.FoodPlate[i].gameObject.SetActive(false);
            Kit.Add<UGUIDrag>(slot).dragTarget = popup.FoodPlate[i].transform;
            CollisionTriggerTool tool = Kit.Add<CollisionTriggerTool>(slot);
            // The collider list has one entry, left empty here; drag start and hover go to
            // PickUpFoodBefore and PickUpFood.
            tool.colliders = new Collider2D[1];
            tool.onToolStart.AddListener(popup.PickUpFoodBefore);
            tool.onToolHover.AddListener(popup.PickUpFood);
        }
        popup.PlateNode.gameObject.SetActive(false);
        return root.gameObject;
    }

    static GameObject DrinkPopup()
    {
        // A screen-space canvas: one canvas pixel is one screen (world) unit, as LoopView moves its
        // items by the pointer's screen delta.
        RectTransform root = Kit.Canvas("MakeDrinkPopup");
        root.localScale = Vector3.one;
        Kit.Cover(root);
        MakeUpDrinkPopup popup = Kit.Add<MakeUpDrinkPopup>(root);
        popup.preloadPaths.AddRange(new[] { "Level4/bg_5_1.jpg", "Level4/external_1.png", "Level4/external_2.png", "Level4/external_3.png" });
        popup.Bg = Kit.Img("Bg", root, 0, 0, 1280, 720);
        popup.Bg.raycastTarget = false;
        popup.DrinkBg = new Image[3];
        popup.Cup = Kit.Img("Cup", root, 0, 80, 200, 300).transform;
        popup.WaterSprite = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // The three cup rows sit at y -80, 0 and 80, each a background and a water image at
            // the same spot; fillAmount 0 means every water layer starts empty.
            popup.DrinkBg[i] = Kit.Img("DrinkBg" + (i + 1), popup.Cup, 0, i * 80 - 80, 180, 80);
            popup.WaterSprite[i] = Kit.Img("Water" + (i + 1), popup.Cup, 0, i * 80 - 80, 180, 80);
            popup.WaterSprite[i].fillAmount = 0;
        }
        Kit.Img("Straw", popup.Cup, 30, 300, 20, 200).gameObject.SetActive(false);
        popup.DropWaterAnimNode = Kit.Img("Drop", root, 0, 250, 40, 150).transform;
        popup.DropWaterAnimNode.gameObject.SetActive(false);
        popup.WaterColor = new[] { new Color32(255, 0, 0, 255), new Color32(255, 255, 0, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255), new Color32(255, 255, 255, 255), new Color32(0, 0, 0, 255) };
        popup.WaterColorSprite = Pics("Layer", 18);
        popup.Sounds = new[] { "lv4/great", "lv4/amazing", "lv4/person_flavor" };

        // The carousel: item n at n-1 steps, so Drink_2 sits at one step, the centre, under the cup.
        RectTransform strip = Kit.Img("Carousel", root, -120, -250, 1600, 150).rectTransform;
        LoopView loop = Kit.Add<LoopView>(strip);
        popup.loopView = loop;
        // With ItemWidth 120 and ItemSpace 0 one step is 120, the same spacing the items get
        // below: Drink_1 at 0 through Drink_6 at 600.
        loop.ItemWidth = 120;
        loop.ItemSpace = 0;
        loop.DragSound = "lv4/drink_drag";
        loop.Content = Kit.UI("Content", strip);
        for (int i = 1; i <= 6; i++)
        {
            Transform item = Kit.Img("Drink_" + i, loop.Content, (i - 1) * 120, 0).transform;
            // item is captured per iteration, so OnClickWaterOpen receives the tapped drink.
            Kit.Add<ToolIconButton>(item).onClick.AddListener(() => popup.OnClickWaterOpen(item));
        }
        // The popup and the carousel share one Tips object, which starts hidden.
        popup.Tips = loop.Tips = Kit.Img("Tips", root, 0, -150, 60, 60).gameObject;
        popup.Tips.SetActive(false);
        return root.gameObject;
    }
}
