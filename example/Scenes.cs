/// <summary>
/// Every scene and prefab of the game, as the build settings and Resources would hold them.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Popups.Register();
        StoryPageScene.Register();
        MapPageScene.Register();
        Level1Scene.Register();
        Level2Scene.Register();
        Level3Scene.Register();
        Level4Scene.Register();
        Level5Scene.Register();
    }
}
