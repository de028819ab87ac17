using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a page: preloads its pictures, then Init, then takes the loading screen down and calls
/// OnLoadingRemoved. What the page preloads is kept in the static dictionaries, read through the type.
/// </summary>
public class BasePageManager : BaseView
{
    public static new Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    public static new Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    public BasePageManager()
    {
        base.loadedSprite = loadedSprite;
        base.loadedTexture2D = loadedTexture2D;
    }

    protected virtual IEnumerator Start()
    {
        // A page that started preloading in Awake is not loaded twice.
        StartPreLoad();
        while (!isPreloaded)
        {
            yield return null;
        }
        Init();
        Loading.Remove();
        OnLoadingRemoved();
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnLoadingRemoved()
    {
    }
}
