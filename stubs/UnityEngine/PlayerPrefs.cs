// Stand-in for the Unity engine (UnityEngine.PlayerPrefs), written from the game's calls.
// Keys and values are kept in a JSON file, PlayerPrefs.json, in the folder named by the
// environment variable UNITY_STANDIN_DATA (default <temp>/unity-standin). Every change is written
// through at once, so Save only writes again.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps preferences in one lazily loaded Store with separate int, float and string maps.
    /// Current reloads it when the folder path changes, and Set clears a key from all three maps
    /// first, so each key lives in only one.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_store;
        static string s_path;

        static string FilePath { get { return Path.Combine(Application.StandInFolder, "PlayerPrefs.json"); } }

        static Store Current
        {
            get
            {
                string path = FilePath;
                if (s_store == null || s_path != path)
                {
                    s_path = path;
                    s_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return s_store;
            }
        }

        public static void Save()
        {
            Store store = Current;
            Directory.CreateDirectory(Path.GetDirectoryName(s_path));
            File.WriteAllText(s_path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key)
        {
            Store s = Current;
            return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Store s = Current;
            s.Ints.Remove(key);
            s.Floats.Remove(key);
            s.Strings.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            s_store = new Store();
            s_path = FilePath;
            Save();
        }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            Store s = Current;
            s.Ints.Remove(key);
            s.Floats.Remove(key);
            s.Strings.Remove(key);
            into[key] = value;
            // This writes the whole file on every set or delete, whereas Unity keeps changes in
            // memory until Save or a normal quit.
            Save();
        }

        public static void SetInt(string key, int value) { Set(Current.Ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Current.Floats, key, value); }
        public static void SetString(string key, string value) { Set(Current.Strings, key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return Current.Ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { float v; return Current.Floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Current.Strings.TryGetValue(key, out v) ? v : defaultValue; }
    }
}
