// Stand-in for the Unity engine's services and value types (UnityEngine): not the engine, a plain
// replacement written from this project's calls. Time, Random, saved ints, the application and its
// settings, logs, audio, animators, the camera, GUIText, WWW downloads and textures.
// Settings (environment variables): GAME_NETWORK (wifi, the default; carrier; none) and GAME_DATA
// (the folder for persistentDataPath; a temporary folder by default).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)EngineHost.time; } }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static float value { get { return (float)generator.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        /// <summary>
        /// Never returns max, as NextDouble stays below 1, while Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)generator.NextDouble(); }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Saved ints live only in this dictionary while the process runs; Unity writes PlayerPrefs
        /// to storage so they outlast a restart, and it also keeps floats and strings.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always false, even where Unity would report the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Only printed: no browser opens, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Print("[open url] " + url); }

        public static void Quit()
        {
            EngineHost.Print("[quit]");
            // The process goes on running and only the QuitRequested flag is set, where Unity
            // closes the player.
            EngineHost.QuitRequested = true;
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                switch (Environment.GetEnvironmentVariable("GAME_NETWORK"))
                {
                    case "none": return NetworkReachability.NotReachable;
                    case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
                    default: return NetworkReachability.ReachableViaLocalAreaNetwork;
                }
            }
        }

        public static string persistentDataPath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("GAME_DATA");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "game-data") : folder;
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class Debug
    {
        static string with(object message, Object context) { return message + (context ? " (" + context.name + ")" : ""); }

        public static void Log(object message) { EngineHost.Print("log: " + message); }
        public static void Log(object message, Object context) { Log(with(message, context)); }
        public static void LogWarning(object message) { EngineHost.Print("warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(with(message, context)); }
        public static void LogError(object message) { EngineHost.Print("error: " + message); }
        public static void LogError(object message, Object context) { LogError(with(message, context)); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
        public override string ToString() { return string.Format("rgba({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    /// <summary>Plays nothing: it keeps time. isPlaying from Play (or PlayDelayed) until the clip's length has passed; pitch 0 holds it.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public float pitch = 1;

        float delay, position;
        bool audible;

        public bool isPlaying { get; private set; }

        public void Play() { PlayDelayed(0); }

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            this.delay = delay;
            position = 0;
            audible = false;
            isPlaying = true;
            if (!EngineHost.playing.Contains(this)) EngineHost.playing.Add(this);
            if (delay <= 0) begin();
        }

        public void Stop()
        {
            isPlaying = false;
            EngineHost.playing.Remove(this);
        }

        void begin()
        {
            audible = true;
            EngineHost.Print("[audio] " + clip.name);
        }

        internal void tick(float dt)
        {
            if (destroyed) { Stop(); return; }
            if (!audible)
            {
                delay -= dt;
                if (delay <= 0) begin();
                return;
            }
            position += dt * pitch;
            if (position >= clip.length) Stop();
        }

        void OnDisable() { Stop(); }
    }

    /// <summary>Runs no animation: it remembers the parameters that the scripts set, so that a screen print shows them.</summary>
    public sealed class Animator : Behaviour
    {
        readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        int played;
        public IList<string> Triggers { get { return triggers.AsReadOnly(); } }

        public void SetTrigger(string name)
        {
            triggers.Remove(name);
            triggers.Add(name);
        }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void Play(int stateNameHash) { played++; }

        public override string ToString()
        {
            var text = new StringBuilder("Animator");
            if (triggers.Count > 0) text.Append(" triggers: " + string.Join(", ", triggers));
            foreach (var pair in ints) text.Append(" " + pair.Key + "=" + pair.Value);
            if (played > 0) text.Append(" played " + played + "x");
            return text.ToString();
        }

        // The engine puts an animator back to its first state when its object is disabled.
        void OnDisable()
        {
            triggers.Clear();
            ints.Clear();
        }
    }

    /// <summary>An orthographic camera: its view is orthographicSize high above and below its position, aspect times as wide.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(center.x + (position.x - 0.5f) * 2 * orthographicSize * aspect,
                center.y + (position.y - 0.5f) * 2 * orthographicSize, center.z + position.z);
        }
    }

    public enum TextAnchor { LowerLeft }

    public sealed class GUIText : Behaviour
    {
        public string text = "";
        public int fontSize;
        public TextAnchor anchor;
    }

    public sealed class Texture2D : Object
    {
        readonly byte[] data;

        public int width { get; private set; }
        public int height { get; private set; }

        // Made from the downloaded bytes: a PNG's size is read from its header.
        internal Texture2D(byte[] data, string name)
        {
            this.data = data;
            this.name = name;
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            // Only bytes with a PNG signature get their size read from the header. Anything else,
            // JPEG included, comes out 8x8. That matches the small question-mark texture Unity
            // gives for data it cannot decode, but not the real size Unity reads from a JPEG.
            width = png ? bigEndian(data, 16) : 8;
            height = png ? bigEndian(data, 20) : 8;
        }

        static int bigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

        /// <summary>
        /// Gives back a copy of the bytes as downloaded, so a JPEG stays a JPEG; Unity's
        /// EncodeToPNG encodes the pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return (byte[])data.Clone(); }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored and the name is taken from the texture; Unity cuts
            // the sprite to rect.
            return new Sprite { texture = texture, name = texture.name };
        }

        public override string ToString() { return name + " " + texture.width + "x" + texture.height; }
    }

    /// <summary>Really reads its address: http and https through HttpClient, file:// from disk. The read is done when it is made; a coroutine waiting on it goes on the next frame.</summary>
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly byte[] bytes = new byte[0];
        readonly string url;

        public string error { get; private set; }
        public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
        public Texture2D texture { get { return new Texture2D(bytes, Path.GetFileName(url)); } }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring("file://".Length));
                else if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    using (var response = client.GetAsync(url).GetAwaiter().GetResult())
                    {
                        if (response.IsSuccessStatusCode) bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                else error = "unsupported URL";
            }
            catch (Exception e) { error = e.Message; }
        }
    }
}
