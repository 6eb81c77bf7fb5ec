// Stand-in for Unity's engine (UnityEngine): Resources (files beside the program and registered
// prefabs), PlayerPrefs (a JSON file), the assets Sprite, TextAsset, AudioClip, and AudioSource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Not Unity's: the path under Resources it was loaded from, for the host to print.</summary>
        public string path { get; internal set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>Plays nothing: isPlaying holds for clip.length of game time after Play.</summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        double t0;
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1;
        [field: SerializeField] public bool loop { get; set; }
        public bool isPlaying => playing && clip is not null && (loop || Engine.now < t0 + clip.length);
        public void Play() { playing = true; t0 = Engine.now; }
        public void Stop() => playing = false;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, string[]> files;
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static string Key(string path) => path.Replace('\\', '/').ToLowerInvariant();
        /// <summary>A file's path under Resources, without its extension.</summary>
        static string Under(string file) => Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            string k = Key(path);
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && Engine.prefabs.TryGetValue(k, out var build))
                return cache.TryGetValue(k, out var p) ? p : cache[k] = Engine.Asset(build);
            if (files is null)
            {
                files = !Directory.Exists(root) ? new Dictionary<string, string[]>() : Directory
                    .GetFiles(root, "*", SearchOption.AllDirectories)
                    .GroupBy(f => Key(Under(f)))
                    .ToDictionary(g => g.Key, g => g.ToArray());
            }
            if (!files.TryGetValue(k, out var fs)) return null;
            foreach (var f in fs)
            {
                if (!cache.TryGetValue(f, out var o)) cache[f] = o = Read(f);
                if (systemTypeInstance.IsInstanceOfType(o)) return o;
            }
            return null;
        }

        static Object Read(string f)
        {
            string n = Path.GetFileNameWithoutExtension(f);
            switch (Path.GetExtension(f).ToLowerInvariant())
            {
                case ".json": return new TextAsset(File.ReadAllText(f)) { name = n };
                case ".png": return new Sprite { name = n, path = Under(f) };
                case ".wav": return new AudioClip { name = n, length = WavLength(File.ReadAllBytes(f)) };
                // Only these three extensions load; a .txt file, which Unity imports as a
                // TextAsset, gives null here, as do other image and audio formats such as .jpg or
                // .ogg.
                default: return null;
            }
        }

        static float WavLength(byte[] b)
        {
            int rate = 0;
            for (int i = 12; i + 8 <= b.Length; )
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                int n = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt ") rate = BitConverter.ToInt32(b, i + 16);
                if (id == "data") return rate > 0 ? (float)n / rate : 0;
                i += 8 + n + (n & 1);
            }
            return 0;
        }
    }

    /// <summary>Strings in a JSON file: $PLAYERPREFS, else PlayerPrefs.json in the working folder.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> data;
        static string FilePath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? "PlayerPrefs.json" : p;
            }
        }
        static Dictionary<string, string> D => data ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Changes stay in memory until Save writes the file; Unity also writes PlayerPrefs to disk
        /// on application quit without a Save call.
        /// </summary>
        public static void SetString(string key, string value) => D[key] = value;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) => D.Remove(key);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
    }
}
