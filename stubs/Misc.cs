// Stand-in for the rest of the Unity engine the scripts use: UnityEngine.PlayerPrefs, Resources, Gizmos, AudioSource,
// AudioClip, Camera, Renderer, MeshRenderer, Material, Texture, Texture2D, Sprite and TextMesh
// (plain, for running the game's scripts on .NET).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // Kept in "PlayerPrefs.txt" in the working folder, one "key<TAB>value" a line; read on first use, written on Save.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> ints;

        static Dictionary<string, int> Ints
        {
            get
            {
                if (ints == null)
                {
                    ints = new Dictionary<string, int>();
                    if (File.Exists(FileName))
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            int tab = line.LastIndexOf('\t');
                            if (tab > 0 && int.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                                ints[line.Substring(0, tab)] = v;
                        }
                }
                return ints;
            }
        }

        internal static void Drop() => ints = null;

        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Ints[key] = value;

        public static void Save() =>
            File.WriteAllLines(FileName, Ints.Select(p => p.Key + "\t" + p.Value.ToString(CultureInfo.InvariantCulture)));
    }

    // Loads from the Resources folder shipped next to the program: a placeholder asset when a file of that path
    // (any extension, any letter case) exists; else null, as for a null or empty path.
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
                dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
            if (dir == null || !Directory.Exists(dir))
                return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"));
            if (file == null)
                return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (type == typeof(Sprite))
                asset = new Sprite();
            else if (type == typeof(AudioClip) || (type == typeof(Object) && (ext == ".wav" || ext == ".mp3" || ext == ".ogg")))
                asset = new AudioClip();
            else if (type == typeof(Texture) || type == typeof(Texture2D) || (type == typeof(Object) && (ext == ".png" || ext == ".jpg" || ext == ".tga")))
                asset = new Texture2D();
            else if (type == typeof(Object))
                asset = new Object();
            else
                return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    // Draws in the editor's scene view only; the player shows nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public class Texture : Object
    {
        internal Texture() { }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }

        // Seconds.
        public float length { get; } = 1f;
    }

    public class Material : Object
    {
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }

        internal Material() { }

        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool enabledValue = true;
        [SerializeField] Material materialValue;
        bool ownMaterial;

        public bool enabled { get => enabledValue; set => enabledValue = value; }

        // This renderer's own material: a copy of the shared one, made on first use.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    materialValue = materialValue != null ? new Material(materialValue) : new Material();
                    ownMaterial = true;
                }
                return materialValue;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        [SerializeField] string textValue = "";
        public string text { get => textValue; set => textValue = value; }
    }

    public class Camera : Behaviour
    {
        // The first enabled camera of the scene, on an active object, tagged "MainCamera".
        public static Camera main =>
            EngineHost.SceneComponents<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip clipValue;
        [SerializeField] bool loopValue;
        [SerializeField] bool playOnAwakeValue = true;
        [SerializeField] float volumeValue = 1f;
        float time;

        public AudioClip clip { get => clipValue; set => clipValue = value; }
        public bool loop { get => loopValue; set => loopValue = value; }
        public bool playOnAwake { get => playOnAwakeValue; set => playOnAwakeValue = value; }
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        // Playing: a looping clip until Stop, another for its length.
        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0f;
            isPlaying = clipValue != null;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        internal override void OnEngineAwake()
        {
            if (playOnAwakeValue && enabled)
                Play();
        }

        // Plays on in real (unscaled) time.
        internal void Advance(float dt)
        {
            if (!isPlaying)
                return;
            if (clipValue == null || destroyed || !gameObject.activeInHierarchy)
            {
                Stop();
                return;
            }
            time += dt;
            if (time >= clipValue.length)
            {
                if (loopValue && clipValue.length > 0f)
                    time %= clipValue.length;
                else
                    Stop();
            }
        }
    }
}
