/// <summary>
/// The scene Level1.
/// </summary>
public static class Level1Scene
{
    public static void Register()
    {
    }
}
