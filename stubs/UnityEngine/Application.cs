// Stand-in for the engine's Application, Screen, SystemInfo, Handheld and ScreenCapture: the program
// runs as on the phone it is built for (Android: the device branches run, on the plugins' stand-ins),
// on a 1920x1080 screen; URLs opened and a quit
// request are recorded for the host and tests, and the data folder is a temporary one.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        static string dataPath;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.boardgame.platform";
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>A writable folder for the program's files; the host or a test may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "boardgame-player", Environment.ProcessId.ToString());
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
        public static string streamingAssetsPath { get { string p = Path.Combine(persistentDataPath, "StreamingAssets"); Directory.CreateDirectory(p); return p; } }

        /// <summary>Every URL the code asked to open, oldest first (nothing is opened).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }

        /// <summary>True once the code has asked the player to quit.</summary>
        public static bool QuitRequested { get; private set; }
        public static void Quit() { QuitRequested = true; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static int longSide = 1920, shortSide = 1080;
        static ScreenOrientation orient = ScreenOrientation.LandscapeLeft;
        static bool Portrait { get { return orient == ScreenOrientation.Portrait || orient == ScreenOrientation.PortraitUpsideDown; } }
        public static int width { get { return Portrait ? shortSide : longSide; } }
        public static int height { get { return Portrait ? longSide : shortSide; } }
        public static float dpi { get { return 96f; } }
        /// <summary>The screen the host runs the program on, in landscape (long side first).</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            longSide = Math.Max(width, height); shortSide = Math.Min(width, height);
            orient = width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        }
        public static ScreenOrientation orientation
        {
            get { return orient; }
            set { if (value != ScreenOrientation.AutoRotation && value != ScreenOrientation.Unknown) orient = value; }
        }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>The device's id; the host or a test may set its own.</summary>
        public static string deviceUniqueIdentifier { get; set; } = "00000000000000000000000000000001";
    }

    public static class Handheld
    {
        /// <summary>How many times the code asked the device to vibrate.</summary>
        public static int VibrateCount { get; private set; }
        public static void Vibrate() { VibrateCount++; }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG()); }
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }
}
