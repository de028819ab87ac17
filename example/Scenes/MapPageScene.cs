/*
 * Builds the level map scene in code and registers it under "MapPage". A page manager, a world
 * container holding the map sprites, the five road nodes, the sign, the shop and the cloud, and a
 * UI canvas with its buttons are created and linked onto the manager and its view and UI
 * controllers. The view also receives four status sprites, and each road node starts with the gray
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level map: the road of level nodes L1 to L5 with the sign, the shop and the cloud, and the
/// map's buttons.
/// </summary>
public static class MapPageScene
{
    public static void Register()
    {
        Engine.RegisterScene("MapPage", Build);
    }

    static void Build()
    {
        MapPageManager manager = Kit.Add<MapPageManager>(Kit.Node("MapPage"));
        manager.preloadPaths.AddRange(new[] { "MapPage/bg.jpg", "MapPage/bsg.png", "MapPage/school.png", "MapPage/stadium.png", "MapPage/Teaching.png", "MapPage/shop.png" });
        manager.togetherParticle = Kit.Particle("TogetherParticle");

        Transform container = Kit.Node("Map");
        MapPageViewController view = Kit.Add<MapPageViewController>(container);
        Kit.Add<SpriteLayerInputManager>(container);
        manager.viewController = view;
        view.container = container;
        view.bg = Kit.SpriteNode("Bg", container);
        view.bsg = Kit.SpriteNode("Bsg", container);
        view.school = Kit.SpriteNode("School", container, -4, 2);
        view.stadium = Kit.SpriteNode("Stadium", container, 4, 2);
        view.teaching = Kit.SpriteNode("Teaching", container, -4, -2);
        view.shop = Kit.SpriteNode("ShopHouse", container, 4, -2);
        view.mapStatusGray = Kit.Pic("mapStatusGray");
        view.mapStatusUnlocked = Kit.Pic("mapStatusUnlocked");
        view.mapStatusCurrent = Kit.Pic("mapStatusCurrent");
        view.mapStatusClick = Kit.Pic("mapStatusClick");
        view.roadLvs = Kit.Node("RoadLvs", container);
        for (int i = 1; i <= 5; i++)
        {
            // Nodes L1 to L5 sit at x -4, -2, 0, 2 and 4, and y alternates -1 for odd and 1 for
            // even, a zig-zag; each has a disabled collider and a Point child.
            SpriteRenderer node = Kit.SpriteNode("L" + i, view.roadLvs, -6 + i * 2, i % 2 == 0 ? 1 : -1);
            node.sprite = view.mapStatusGray;
            Kit.Box(node.transform).enabled = false;
            Kit.Node("Point", node.transform);
        }
        view.sign = Kit.SpriteNode("Sign", container).transform;
        // Unlike the road nodes, the shop and cloud keep their colliders enabled, and the cloud
        // also gets MoveObjInScreen.
        Kit.Box(Kit.SpriteNode("Shop", container, 6, 3).transform);
        Transform cloud = Kit.SpriteNode("Cloud", container, -6, 3.5f).transform;
        Kit.Box(cloud);
        Kit.Add<MoveObjInScreen>(cloud);

        RectTransform canvas = Kit.Canvas();
        MapUIController ui = Kit.Add<MapUIController>(canvas);
        manager.uiController = ui;
        ui.btnHome = Kit.Img("BtnHome", canvas, -560, 60).rectTransform;
        ui.btnMoregame = Kit.Img("BtnMoregame", canvas, -560, 60).rectTransform;
        // The sound button is a Toggle rather than a plain image button.
        ui.btnSound = Kit.Add<Toggle>(Kit.Img("BtnSound", canvas, 560, 60).transform);
        ui.btnStore = Kit.Img("BtnStore", canvas, 700, 300).rectTransform;
    }
}
