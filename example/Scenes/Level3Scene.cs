/// <summary>
/// The scene Level3.
/// </summary>
public static class Level3Scene
{
    public static void Register()
    {
    }
}
