// Stand-in for the Unity engine's device classes (Screen, SystemInfo, Handheld), written from the
// game's calls. A fixed 1280x720 landscape screen; the device describes this machine.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        AutoRotation = 5
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        // Stable for this machine and data folder: made once and kept beside PlayerPrefs.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = System.IO.Path.Combine(Application.StandInFolder, "device-id");
                if (System.IO.File.Exists(path)) return System.IO.File.ReadAllText(path).Trim();
                string id = Guid.NewGuid().ToString("N");
                System.IO.Directory.CreateDirectory(Application.StandInFolder);
                System.IO.File.WriteAllText(path, id);
                return id;
            }
        }
    }

    public static class Handheld
    {
        // There is no screen to play on: the movie is logged and counts as played.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }
    }

    public enum FullScreenMovieControlMode
    {
        Hidden = 3
    }

    public enum FullScreenMovieScalingMode
    {
        Fill = 3
    }
}
