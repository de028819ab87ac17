using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the editor does when a scene is laid out: plain nodes in world units, a UI canvas whose pixels
/// are a hundredth of a unit, blank placeholder pictures, and buttons wired to their handlers.
/// </summary>
public static class Kit
{
    public static Transform Node(string name, Transform parent = null, float x = 0, float y = 0)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    public static T Add<T>(Transform t) where T : Component
    {
        return t.gameObject.AddComponent<T>();
    }

    public static SpriteRenderer SpriteNode(string name, Transform parent, float x = 0, float y = 0)
    {
        SpriteRenderer r = Add<SpriteRenderer>(Node(name, parent, x, y));
        r.sprite = Pic(name);
        return r;
    }

    /// <summary>A box the size of the object's sprite (or one unit), or of the size given.</summary>
    public static BoxCollider2D Box(Transform t, float w = 0, float h = 0)
    {
        BoxCollider2D box = Add<BoxCollider2D>(t);
        if (w > 0)
        {
            box.size = new Vector2(w, h);
        }
        return box;
    }

    public static RectTransform Canvas(string name = "Canvas")
    {
        RectTransform canvas = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        canvas.localScale = Vector3.one * 0.01f;
        return canvas;
    }

    public static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        RectTransform t = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        t.SetParent(parent, false);
        t.anchoredPosition = new Vector2(x, y);
        t.sizeDelta = new Vector2(w, h);
        return t;
    }

    public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        Image image = Add<Image>(UI(name, parent, x, y, w, h));
        image.sprite = Pic(name);
        return image;
    }

    public static Button Btn(string name, Transform parent, float x, float y, UnityAction onClick)
    {
        Button button = Add<Button>(Img(name, parent, x, y).transform);
        button.onClick.AddListener(onClick);
        return button;
    }

    public static Text Txt(string name, Transform parent, float x = 0, float y = 0)
    {
        Text text = Add<Text>(UI(name, parent, x, y, 600, 100));
        text.raycastTarget = false;
        return text;
    }

    /// <summary>A full-screen image that takes every tap behind a popup.</summary>
    public static Image Cover(Transform parent)
    {
        return Img("Cover", parent, 0, 0, 100000, 100000);
    }

    public static ParticleSystem Particle(string name, Transform parent = null)
    {
        return Add<ParticleSystem>(Node(name, parent));
    }

    /// <summary>The four particles every level page shares.</summary>
    public static void PageParticles(GamePageManager page, Transform parent = null)
    {
        page.quanpingParticle = Particle("QuanpingParticle", parent);
        page.quanpingsmallParticle = Particle("QuanpingSmallParticle", parent);
        page.togetherParticle = Particle("TogetherParticle", parent);
        page.levelfinishParticle = Particle("LevelFinishParticle", parent);
    }

    /// <summary>
    /// Icons standing for a level's tools that are not among the scripts: Tool n finishes step n, once.
    /// </summary>
    public static void StepIcons(GamePageManager page, Transform bar, int first, System.Action checkLevelComplete)
    {
        for (int i = first; i <= 5; i++)
        {
            System.Reflection.FieldInfo step = typeof(GamePageManager).GetField("STEP_" + i);
            Add<ToolIconButton>(Img("Tool" + i, bar, 0, 300 - i * 100).transform).onClick.AddListener(() =>
            {
                if (!(bool)step.GetValue(page))
                {
                    step.SetValue(page, true);
                    checkLevelComplete();
                }
            });
        }
    }

    /// <summary>The dialogue: bubbles "Left" and "Right" with their text, icon and name pictures, and "Next".</summary>
    public static TalkUIController TalkUI(Transform canvas)
    {
        RectTransform talk = UI("TalkUI", canvas);
        foreach (string side in new[] { "Left", "Right" })
        {
            RectTransform bubble = UI(side, talk, side == "Left" ? -300 : 300, 150, 500, 200);
            foreach (string part in new[] { "Text", "Icon", "Name" })
            {
                Img(part, bubble).raycastTarget = false;
            }
            bubble.gameObject.SetActive(false);
        }
        Add<Button>(Img("Next", talk, 500, -250).transform).gameObject.SetActive(false);
        talk.gameObject.SetActive(false);
        return Add<TalkUIController>(talk);
    }

    public static Material Mat(string name)
    {
        return new Material { name = name, mainTexture = Pic(name).texture };
    }

    /// <summary>A blank placeholder picture standing for art the scene references.</summary>
    public static Sprite Pic(string name, int w = 100, int h = 100)
    {
        Texture2D tex = new Texture2D(w, h) { name = name };
        return UnityEngine.Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
    }

    public static AudioClip Clip(string path)
    {
        return Resources.Load<AudioClip>(path);
    }
}
