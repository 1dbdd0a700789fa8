// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset), written from the game's calls.
// The game's built-in resources are not here, so Load finds nothing and returns null, except
// text: a file <path>.json/.txt/.bytes/.xml/.csv under the folder named by the environment
// variable UNITY_STANDIN_RESOURCES (default <UNITY_STANDIN_DATA>/Resources) loads as a TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };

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
            if (path == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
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
            return null;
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
