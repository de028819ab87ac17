/// <summary>
/// The scene Level5.
/// </summary>
public static class Level5Scene
{
    public static void Register()
    {
    }
}
