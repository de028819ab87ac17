/*
 * Builds the classroom scene and registers the timetable popup and the checklist popup. Build
 * gives a page manager its preload paths, particles and story controller; fills a game container
 * with the character, three desk slots each paired with an item parked far away, a hidden
 * timetable, three rubbish targets and the plane and hand targets; and fills a canvas whose first
 * bar holds drag tools, a click tool and a locked paid tool. Tool makes a draggable icon and keeps
 * its drag component in drager, where the bag hooks its drag end. Timetable builds CHIP_COUNT
 * chips, each disabled at first and tied to one end slot's collider.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The classroom: the desk with its three slots, three pieces of rubbish, the plane's and the hand's
/// targets, the timetable that comes out of the box; the first bar (bag, broom, timetable box, plane,
/// hand and a paid tool), the corner buttons, and the timetable popup.
/// </summary>
public static class Level3Scene
{
    public static void Register()
    {
        Engine.RegisterScene("Level3", Build);
        Engine.RegisterPrefab("TimetablePopup", Timetable);
        Engine.RegisterPrefab("ClassRoomChecklistPopup", () => Popups.CheckList("ClassRoomChecklistPopup"));
    }

    static void Build()
    {
        Transform root = Kit.Node("Level3");
        ClassRoomPageManager manager = Kit.Add<ClassRoomPageManager>(root);
        manager.preloadPaths.AddRange(new[] { "Level3/bg.jpg", "Level3/kechengbiao2.png", "Level3/qianshou.png" });
        Kit.PageParticles(manager, root);
        manager.CharactorMat = Kit.Mat("Charactor");
        manager.m_StoryController = Kit.Add<ClassRoomStoryController>(Kit.Node("Story", root));

        Transform container = Kit.Node("Container");
        ClassRoomGameController game = Kit.Add<ClassRoomGameController>(container);
        manager.m_GameController = game;
        game.preloadPaths.Add("Level3/skeleton.png");
        game.m_Container = container;
        game.m_BackgroundMusic = Kit.Clip("lv3/bgm");
        game.Plane = Kit.Mat("Plane");
        manager.Bg = Kit.SpriteNode("Bg", container);
        // The character stands four units right of the container's centre.
        game.Charactor = Kit.Add<SkeletonAnimation>(Kit.Node("Charactor", container, 4, 0));
        game.Charactor.AnimationName = "standby";

        game.m_Desk = Kit.Node("Desk", container, 0, -1.5f);
        game.m_ObjectOnDesk = new List<ObjectOnDesk>();
        for (int i = 1; i <= 3; i++)
        {
            // Slots stand at x -2, 0 and 2 on the desk.
            Transform slot = Kit.SpriteNode("Slot" + i, game.m_Desk, -4 + i * 2, 0).transform;
            Kit.Box(slot);
            // Each slot has a hidden arrow a unit above it; the first slot's arrow is the bag's
            // dragging tip.
            Kit.Node("Arrow", slot, 0, 1).gameObject.SetActive(false);
            ObjectOnDesk item = Kit.Add<ObjectOnDesk>(Kit.SpriteNode("Item", game.m_Desk).transform);
            // Each item is parked at world (100, 100), far from view, with its slot recorded and
            // its particle spot set to the slot's place on the desk.
            item.transform.position = new Vector3(100, 100, 0);
            item.m_PlaceSlot = slot;
            item.ParticlePos = slot.localPosition;
            game.m_ObjectOnDesk.Add(item);
        }
        // The timetable is transparent and hidden, and both the manager and the game controller
        // hold it.
        SpriteRenderer timetable = Kit.SpriteNode("Timetable", container, -4, 1);
        timetable.color = new Color(1, 1, 1, 0);
        timetable.gameObject.SetActive(false);
        manager.TimeTable = timetable;
        game.m_Timetable = timetable.transform;

        game.RubishPaticlePos = new Vector3[3];
        for (int i = 1; i <= 3; i++)
        {
            // Rubbish lies at x -3, 0 and 3, y -3; the particle spots repeat the same coordinates
            // in index order 0 to 2.
            Kit.Box(Kit.SpriteNode("Rubbish" + i, container, -6 + i * 3, -3).transform);
            game.RubishPaticlePos[i - 1] = new Vector3(-6 + i * 3, -3, 0);
        }
        Kit.Box(Kit.SpriteNode("PlaneTarget", container, 1, 2.5f).transform);
        // The plane animation stands on the plane target's spot.
        game.m_AnimatorPlane = Kit.Add<Animator>(Kit.Node("PlaneFly", container, 1, 2.5f));
        game.m_AnimatorPlane.gameObject.SetActive(false);
        game.m_AnimatorLoveLetter = Kit.Add<Animator>(Kit.Node("LoveLetter", container));
        game.m_AnimatorLoveLetter.gameObject.SetActive(false);
        Transform handTarget = Kit.SpriteNode("HandTarget", container, 3, 0).transform;
        Kit.Box(handTarget);
        // The hand target's point is half a unit right of it.
        Kit.Node("Point", handTarget, 0.5f, 0);

        RectTransform canvas = Kit.Canvas();
        ClassRoomUIController ui = Kit.Add<ClassRoomUIController>(canvas);
        manager.m_UiController = ui;
        ui.m_FirstBar = Kit.UI("FirstBar", Kit.UI("Left", canvas, -640, 0), -90, 0, 150, 720);
        Kit.Img("Bg", ui.m_FirstBar, 0, 0, 150, 720).raycastTarget = false;

        // First-bar icons step 100 pixels down from 250, the paid tool last at -250.
        CollisionTriggerTool bag = Tool("Bag", ui.m_FirstBar, 250);
        Kit.Img("Hand", bag.transform, -20, 0, 60, 60);
        // The bag's Animation component starts disabled.
        Kit.Add<Animation>(bag.transform).enabled = false;
        Transform firstSlot = game.m_ObjectOnDesk[0].m_PlaceSlot;
        // The bag works on the first desk slot alone.
        bag.SetCollider(firstSlot);
        bag.draggingTip = firstSlot.Find("Arrow").gameObject;
        // The bag's handlers run in drag order: start, hover, tool end, and then the drag
        // component's own end.
        bag.onToolStart.AddListener(() => game.StartDragDeskObject(bag));
        bag.onToolHover.AddListener(game.OnDeskHover);
        bag.onToolEnd.AddListener(() => game.StopDeskObjAnim(bag));
        bag.drager.onEndDrag.AddListener(game.EndDragDeskObject);

        CollisionTriggerTool broom = Tool("Broom", ui.m_FirstBar, 150);
        Kit.Particle("Particle", broom.transform);
        // The broom's targets are looked up by the names given to the rubbish above; Find searches
        // the container's direct children, where the rubbish was placed.
        broom.colliders = new Collider2D[3];
        for (int i = 0; i < 3; i++)
        {
            broom.colliders[i] = container.Find("Rubbish" + (i + 1)).GetComponent<Collider2D>();
        }
        broom.onToolHover.AddListener(game.OnTool2Hover);

        ToolIconButton box = Kit.Add<ToolIconButton>(Kit.Img("TimetableBox", ui.m_FirstBar, 0, 50).transform);
        // The box passes its own transform to the click handler.
        box.onClick.AddListener(() => game.OnTool3Click(box.transform));

        CollisionTriggerTool plane = Tool("Plane", ui.m_FirstBar, -50);
        // The plane's only target is the node named PlaneTarget.
        plane.SetCollider(container.Find("PlaneTarget"));
        plane.onToolHover.AddListener(game.OnTool4Hover);

        CollisionTriggerTool hand = Tool("Hand", ui.m_FirstBar, -150);
        // The hand icon is drawn at half scale.
        hand.transform.localScale = Vector3.one * 0.5f;
        Kit.Add<Animation>(hand.transform);
        hand.SetCollider(handTarget);
        hand.onToolHover.AddListener(game.OnTool5Hover);

        ToolIconButton paid = Kit.Add<ToolIconButton>(Kit.Img("PaidTool", ui.m_FirstBar, 0, -250).transform);
        paid.iapShopType = IapPopUp.IapShopType.Full_Level;
        Kit.Img("Lock", paid.transform, 30, -30, 40, 40);

        // The second bar reuses the Left node made for the first bar.
        ui.m_SecondBar = Kit.UI("SecondBar", canvas.Find("Left"), -120, 0, 150, 720);
        // These nested nodes take the default 100 × 100 size.
        Kit.UI("Content", Kit.UI("Viewport", Kit.UI("ScrollBar", ui.m_SecondBar)));
        ui.m_BarContentList = new List<RectTransform>();
        ui.BaghandTips = Kit.Img("BaghandTips", canvas, -400, 250, 80, 80).gameObject;
        ui.BaghandTips.GetComponent<Image>().raycastTarget = false;
        ui.BaghandTips.SetActive(false);

        RectTransform topLeft = Kit.UI("TopLeft", canvas, -640, 360);
        ui.m_BtnHome = Kit.Img("BtnHome", topLeft, 60, 100).rectTransform;
        ui.m_BtnMoregame = Kit.Img("BtnMoregame", topLeft, 170, 100).rectTransform;
        ui.m_BtnStore = Kit.Img("BtnStore", Kit.UI("TopRight", canvas, 640, 360), -60, 100).rectTransform;
        // The button is declared before it is made so the click lambda can name it; the lambda
        // reads it only on a click, after the assignment.
        Button progress = null;
        progress = Kit.Btn("BtnProgress", Kit.UI("Right", canvas, 640, 0), 100, 0, () => ui.ShowProgressPopup(progress.transform));
        ui.m_BtnProgress = (RectTransform)progress.transform;
    }

    static CollisionTriggerTool Tool(string name, Transform bar, float y)
    {
        Transform icon = Kit.Img(name, bar, 0, y).transform;
        CollisionTriggerTool tool = Kit.Add<CollisionTriggerTool>(icon);
        tool.drager = Kit.Add<UGUIDrag>(icon);
        return tool;
    }

    static GameObject Timetable()
    {
        // The popup root is its own canvas, scaled to 0.01 like the others.
        RectTransform root = Kit.Canvas("TimetablePopup");
        Kit.Cover(root);
        TimetablePopup popup = Kit.Add<TimetablePopup>(root);
        popup.preloadPaths.Add("Level3/second_kechengbiao_bg.png");
        Kit.Img("Bg", Kit.UI("Container", root), 0, 0, 900, 600);
        Text progress = Kit.Txt("Progress", root, 0, 250);
        // The counter starts at zero of CHIP_COUNT.
        progress.text = "0 / " + TimetablePopup.CHIP_COUNT;
        popup.m_Progress = progress.transform;
        popup.m_DragStartSlot = new List<RectTransform>();
        popup.m_DragEndSlot = new List<RectTransform>();
        popup.m_DragItemList = new List<RectTransform>();
        RectTransform starts = Kit.UI("StartSlots", root), ends = Kit.UI("EndSlots", root), chips = Kit.UI("Chips", root);
        for (int i = 1; i <= TimetablePopup.CHIP_COUNT; i++)
        {
            // Start slots step 160 pixels from x -320 for the first, at y -200 below the end slots
            // at y 100.
            popup.m_DragStartSlot.Add(Kit.UI("Slot" + i, starts, -480 + i * 160, -200));
            RectTransform end = Kit.Img("Slot" + i, ends, -480 + i * 160, 100, 120, 60).rectTransform;
            // The size is given since the slot has no sprite renderer; 120 × 60 pixels on the 0.01
            // canvas is 1.2 × 0.6 world units.
            Kit.Box(end, 120, 60);
            popup.m_DragEndSlot.Add(end);
            // Every chip starts at the same spot, 400 pixels below the centre.
            RectTransform chip = Kit.Img("Chip" + i, chips, 0, -400, 120, 60).rectTransform;
            CollisionTriggerTool tool = Kit.Add<CollisionTriggerTool>(chip);
            // Both the tool and its drag component start disabled.
            tool.enabled = false;
            tool.drager = Kit.Add<UGUIDrag>(chip);
            tool.drager.enabled = false;
            // Each chip's only target is the end slot with its own number.
            tool.SetCollider(end);
            tool.onToolHover.AddListener(popup.OnItemHover);
            popup.m_DragItemList.Add(chip);
        }
        return root.gameObject;
    }
}
