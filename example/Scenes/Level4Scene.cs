/// <summary>
/// The scene Level4.
/// </summary>
public static class Level4Scene
{
    public static void Register()
    {
    }
}
