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
        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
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
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
        T Get<T>(string key, T fallback) => props.TryGetValue(key, out var v) ? (T)v : fallback;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => Get<Texture>("_MainTex", null); set => props["_MainTex"] = value; }
        public Vector2 mainTextureScale { get => Get("_MainTex_ST", Vector2.one); set => props["_MainTex_ST"] = value; }
        public Vector2 mainTextureOffset { get => Get("_MainTex_Offset", Vector2.zero); set => props["_MainTex_Offset"] = value; }
        public void SetFloat(string propertyName, float value) => props[propertyName] = value;
        public float GetFloat(string propertyName) => Get(propertyName, 0f);
        public void SetColor(string propertyName, Color value) => props[propertyName] = value;
        public Color GetColor(string propertyName) => Get(propertyName, Color.white);
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled { get; set; } = true;
        public Material[] materials
        {
            get { if (mats.Length == 0) mats = new[] { new Material(Shader.Find("Diffuse")) }; return mats; }
            set => mats = value;
        }
        public Material material { get => materials[0]; set => mats = new[] { value }; }
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        internal float start;
        public AnimationClip clip;
        public string name;
        public float length => clip.length;
        public float time => Time.time - start;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState playing;
        public AnimationClip clip;

        public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { clip = clip, name = newName };
        public AnimationClip GetClip(string name) => this[name].clip;

        // A clip not added yet is taken as a clip of that name with the default length.
        public AnimationState this[string name]
        {
            get
            {
                if (!states.ContainsKey(name)) AddClip(clip != null && clip.name == name ? clip : new AnimationClip { name = name }, name);
                return states[name];
            }
        }

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string animation)
        {
            playing = this[animation];
            playing.start = Time.time;
            return true;
        }
        public void CrossFade(string animation) => Play(animation);
        public void Stop() => playing = null;
        public bool isPlaying => playing != null && Time.time < playing.start + playing.length;
        public bool IsPlaying(string name) => isPlaying && playing.name == name;
    }
}
