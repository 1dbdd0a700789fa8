// Stand-in for the Unity engine (UnityEngine.Application), written from the game's calls.
//
// platform is RuntimePlatform.Android, the device the game is built for, so that the game takes its
// device paths (press-and-drag input, Application.Quit really quits) rather than its editor ones.
// isEditor is false, isPlaying true, internetReachability ReachableViaLocalAreaNetwork,
// systemLanguage English.
// Folders: the environment variable UNITY_STANDIN_DATA names the stand-in's data folder (default:
// <temp>/unity-standin); dataPath is <it>/Data, persistentDataPath <it>/persistent,
// and PlayerPrefs keeps its file there too.
// Quit asks the frame loop (Engine) to stop after the frame; OpenURL only logs.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_loadedLevelName = "";
        internal static int s_loadedLevel;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool runInBackground { get; set; }

        // The folder all the stand-in's files live under.
        internal static string StandInFolder
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
                if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "unity-standin");
                return root;
            }
        }

        static string Folder(string name)
        {
            string path = Path.Combine(StandInFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string dataPath { get { return Folder("Data"); } }
        public static string persistentDataPath { get { return Folder("persistent"); } }

        public static string loadedLevelName { get { return s_loadedLevelName; } }
        public static int loadedLevel { get { return s_loadedLevel; } }

        // The level is loaded at the end of the frame: every object not kept by
        // DontDestroyOnLoad is destroyed and the new level is empty.
        public static void LoadLevel(string name) { Engine.RequestLoadLevel(name, -1); }
        public static void LoadLevel(int index) { Engine.RequestLoadLevel(null, index); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoadLevel(levelName, -1); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoadLevel(null, index); }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.s_quitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English = 10,
        Korean = 23
    }
}
