// Stands in for the Unity 4 engine's rendering and animation types (Texture, Material, Shader, Renderer,
// ParticleSystem, Animation). Nothing is drawn; an animation clip plays for its length in game time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        [SerializeField] Color[] pixels;
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
        int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
        /// <summary>
        /// Unlike Unity, which uploads the pixels to the GPU, this does nothing.
        /// </summary>
        public void Apply() { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public static Shader Find(string name) =>
            found.TryGetValue(name, out var s) ? s : found[name] = new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; props = new Dictionary<string, object>(); }
        T Get<T>(string key, T fallback) => props.TryGetValue(key, out var v) ? (T)v : fallback;
        public Color color { get => Get("_Color", Color.white); set => props["_Color"] = value; }
        public Texture mainTexture { get => Get<Texture>("_MainTex", null); set => props["_MainTex"] = value; }
        public Vector2 mainTextureScale { get => Get("_MainTexScale", Vector2.one); set => props["_MainTexScale"] = value; }
        public void SetFloat(string propertyName, float value) => props[propertyName] = value;
    }

    public class Renderer : Component
    {
        Material[] mats;
        /// <summary>
        /// Each renderer here starts with one Diffuse material, and every call returns the same
        /// array, whereas Unity's materials gives a fresh array of instanced copies.
        /// </summary>
        public Material[] materials => mats ??= new[] { new Material(Shader.Find("Diffuse")) };
        public Material material => materials[0];
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        AnimationClip playing;
        float start;

        // A clip is made on its first play, with the default length.
        public void CrossFade(string animation)
        {
            if (!clips.TryGetValue(animation, out playing)) clips[animation] = playing = new AnimationClip { name = animation };
            start = Time.time;
        }
        public bool IsPlaying(string name) => playing != null && playing.name == name && Time.time < start + playing.length;
        internal string playingName => playing != null && IsPlaying(playing.name) ? playing.name : null;
    }
}
