// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset), written from the game's calls.
// The game's built-in resources are not here. Text: a file <path>.json/.txt/.bytes/.xml/.csv under
// the folder named by the environment variable UNITY_STANDIN_RESOURCES (default
// <UNITY_STANDIN_DATA>/Resources) loads as a TextAsset, and a missing text file is null, as in the
// engine. Art is a blank placeholder of the type asked for: a prefab, that is a GameObject named
// after the path's last part (with the component asked for, if one is), kept inactive out of the
// scene so that its copies start active. A path gives the same placeholder each time, as the engine
// gives the one asset, so a caller may dress it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        static readonly Dictionary<string, GameObject> s_blanks = new Dictionary<string, GameObject>();
        static GameObject s_blankHolder;

        static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("UNITY_STANDIN_RESOURCES");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Application.StandInFolder, "Resources") : folder;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in s_textExtensions)
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file))
                    {
                        TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                        asset.name = Path.GetFileName(path);
                        return asset;
                    }
                }
            }
            return Blank(path, Path.GetFileName(path), systemTypeInstance);
        }

        // The blank prefab kept under key, as the type asked for; null for a type that is no prefab
        // or component of one (a missing text among them).
        internal static Object Blank(string key, string name, Type type)
        {
            bool component = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
            if (!component && !type.IsAssignableFrom(typeof(GameObject))) return null;
            if (s_blankHolder == null)
            {
                s_blanks.Clear();
                s_blankHolder = new GameObject("Resources");
                s_blankHolder.SetActive(false);
                Object.DontDestroyOnLoad(s_blankHolder);
            }
            GameObject blank;
            if (!s_blanks.TryGetValue(key, out blank) || blank == null)
            {
                blank = new GameObject(name);
                blank.transform.parent = s_blankHolder.transform;
                s_blanks[key] = blank;
            }
            if (!component) return blank;
            return blank.GetComponent(type) ?? blank.AddComponent(type);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get
            {
                string s = System.Text.Encoding.UTF8.GetString(m_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() { return text; }
    }
}
