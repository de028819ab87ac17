/// <summary>
/// The scene Level2.
/// </summary>
public static class Level2Scene
{
    public static void Register()
    {
    }
}
