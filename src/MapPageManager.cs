using UnityEngine;

/// <summary>
/// The level map page: starts the map view and the map buttons once the map's pictures are loaded.
/// </summary>
public class MapPageManager : BasePageManager
{
    public static MapPageManager Instance;

    public ParticleSystem togetherParticle;
    public MapPageViewController viewController;
    public MapUIController uiController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());
    }
}
