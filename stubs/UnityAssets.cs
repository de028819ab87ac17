// Stand-in for the Unity engine's assets and built-in components: textures with real pixels, sprites,
// materials, WWW file loading (PNG/JPEG decoded by StbImageSharp), audio that is traced instead of
// heard, and renderers, particles, animators and 2D colliders that keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        readonly Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode says; Unity's
        /// GetPixel repeats them when the texture's wrap mode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color;
        }

        /// <summary>
        /// Does nothing here, since the pixels live only in the array that GetPixel reads; Unity's
        /// Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        internal static Texture2D Decode(byte[] bytes)
        {
            ImageResult image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
            var tex = new Texture2D(image.Width, image.Height);
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    tex.m_Pixels[y * image.Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            }
            return tex;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The pivot argument is ignored here; Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Texture mainTexture;
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        public Texture GetTexture(string name) => m_Values.TryGetValue(name, out object v) ? v as Texture : null;
    }

    /// <summary>Reads a local file at once; a PNG or JPEG becomes a texture with its real pixels.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes;
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public Texture2D texture => error == null ? Texture2D.Decode(m_Bytes) : new Texture2D(8, 8);
        public Texture2D textureNonReadable => texture;
        public void Dispose() { }
    }

    public class AudioClip : Object
    {
        public float length { get; }

        internal AudioClip(string name, byte[] wav)
        {
            this.name = name;
            // A RIFF/WAVE file: bytes per second at 28, then the data chunk's size.
            int rate = BitConverter.ToInt32(wav, 28);
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a')
                {
                    length = BitConverter.ToInt32(wav, i + 4) / (float)rate;
                    break;
                }
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>Plays nothing: each play and stop is a trace line, and a clip plays for its length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        double m_StartedAt = -1;

        public bool isPlaying => m_StartedAt >= 0 && clip && (loop || Time.m_Time - m_StartedAt < clip.length);

        public void Play()
        {
            m_StartedAt = Time.m_Time;
            Engine.Trace("music", clip.name + (loop ? " (loop)" : "") + Muted());
        }

        public void Stop()
        {
            if (isPlaying) Engine.Trace("stop", clip.name);
            m_StartedAt = -1;
        }

        /// <summary>
        /// Only traces the clip here, ignoring volumeScale and this source's volume; Unity plays
        /// the clip at the source volume scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Engine.Trace("sound", clip.name + Muted());

        static string Muted() => AudioListener.volume == 0 ? " (muted)" : "";
    }

    public class Renderer : Component
    {
        Material m_Material;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material material
        {
            get => m_Material ??= new Material();
            set => m_Material = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public string clip;
        public AnimationState this[string name] => m_States.TryGetValue(name, out AnimationState s) ? s : m_States[name] = new AnimationState();
        public bool Play() => Play("default");

        public bool Play(string animation)
        {
            clip = animation;
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        // Added beside a sprite, the box takes the sprite's size, as Unity does.
        internal override void Added()
        {
            Sprite s = GetComponent<SpriteRenderer>()?.sprite;
            if (s) size = new Vector2(s.rect.width / s.pixelsPerUnit, s.rect.height / s.pixelsPerUnit);
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale, c = transform.position;
            // The box is tested axis-aligned around the transform's position, so rotation is
            // ignored here; Unity's box turns with the transform.
            return Math.Abs(point.x - c.x) < Math.Abs(size.x * scale.x) / 2
                && Math.Abs(point.y - c.y) < Math.Abs(size.y * scale.y) / 2;
        }
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1) =>
            Engine.roots.ToArray().SelectMany(r => r.GetComponentsInChildren<Collider2D>())
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point)).ToArray();
    }

    public static class LayerMask
    {
        static readonly string[] m_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) => Array.IndexOf(m_Layers, layerName);
    }
}
