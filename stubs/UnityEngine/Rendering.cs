// Stand-in for Unity's rendering, animation, audio and 2D physics components: they keep the state the
// scripts set (sprites, colours, sorting, animator triggers and bools, audio volume and playing) and draw
// or play nothing. Physics2D hits the 2D collider whose world box holds the point; Camera converts between
// screen and world with its orthographic size and Screen's size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
    }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public class Texture2D : Texture
    {
        private Color[] pixelData;
        private Color[] pixels => pixelData ?? (pixelData = new Color[Math.Max(width * height, 0)]);
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        private Texture2D() : this(4, 4) { }
        /// <summary>
        /// Coordinates outside the texture give clear here. Unity clamps or repeats them according
        /// to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear;
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            var r = new Color[w * h];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
        }
        /// <summary>Nothing is rendered, so reading the screen gives clear pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        private RenderTexture() : this(4, 4, 0) { }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// The bounds are centred on zero whatever pivot was passed to Create, which ignores it. In
        /// Unity the pivot shifts the bounds' centre.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
    }
    public class Shader : Object
    {
    }
    public class Material : Object
    {
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; color = source?.color ?? Color.white; }
        private Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetFloat(string prop, float f) => props[prop] = f;
        public void SetTexture(string prop, Texture t) => props[prop] = t;
        public void SetVector(string prop, Vector4 v) => props[prop] = v;
    }

    public struct Bounds
    {
        public Vector3 extents;
        /// <summary>
        /// The center is not stored, so every Bounds here holds size only and renderer bounds lose
        /// their position. Unity's Bounds keeps the center.
        /// </summary>
        public Bounds(Vector3 center, Vector3 size) { extents = size * 0.5f; }
        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class SpriteRenderer : Renderer
    {
        /// <summary>Missing art: a blank sprite until a script sets one.</summary>
        public Sprite sprite { get; set; } = (Sprite)Resources.Placeholder(typeof(Sprite), "blank");
        public Color color { get; set; } = Color.white;
        public override Bounds bounds
        {
            get
            {
                var s = sprite != null ? sprite.bounds.size : Vector3.one;
                return new Bounds(transform.position, Vector3.Scale(s, transform.lossyScale));
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }
    /// <summary>Keeps the triggers, bools, ints and floats that scripts set; plays no clip.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> Triggers = new List<string>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string state = "";
        public void SetTrigger(string name) { Triggers.Add(name); parameters[name] = true; }
        public void SetBool(string name, bool v) => parameters[name] = v;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => state = stateName;
        /// <summary>No clip runs, so every state is at its end.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state, normalizedTime = 1f, length = 0f };
    }
    public class AudioClip : Object
    {
    }
    /// <summary>Keeps clip, volume, pitch and whether it is playing; makes no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public int PlayCount { get; private set; }
        public void Play() { isPlaying = true; PlayCount++; }
        /// <summary>
        /// Playback starts at once and the delay is ignored. Unity starts playback after delay
        /// seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c, float scale = 1f) => PlayCount++;
        public void Stop() => isPlaying = false;
    }
    public class AudioListener : Behaviour
    {
    }

    /// <summary>Keeps its settings; emits nothing.</summary>
    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 1f;
        public float startLifetime { get; set; } = 1f;
        public void Play() { }
        public void Play(bool withChildren) => Play();
        public void Stop() { }
        public void Stop(bool withChildren) => Stop();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.FindComponents(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal abstract bool Contains(Vector2 world);
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override bool Contains(Vector2 p)
        {
            var s = transform.lossyScale;
            var c = (Vector2)transform.position + Vector2.Scale(offset, s);
            // Rotation is ignored, so the box stays axis-aligned in world space. Unity's box turns
            // with the transform.
            return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2f && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2f;
        }
    }
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }
    public static class Physics2D
    {
        private static IEnumerable<Collider2D> At(Vector2 p) =>
            Engine.FindComponents(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.Contains(p))
                .OrderBy(c => c.transform.position.z);
        /// <summary>Hits the nearest collider holding the origin point (the game casts from a touch point).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            // The direction, distance and layerMask arguments are ignored. Unity's Raycast follows
            // direction up to distance and skips colliders outside layerMask.
            var c = At(origin).FirstOrDefault();
            return new RaycastHit2D { collider = c };
        }
    }
}
