// Stand-in for the engine's Input: keys and mouse buttons come from the host, which presses one
// between frames (Input.PressKey); the press is seen by GetKeyDown/GetKey in the next frame and by
// GetKeyUp in the frame after. A desktop player has no touches, no tilt and no location service.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
        public float altitude { get; set; }
    }

    /// <summary>A desktop player's location service: not enabled by the user, so it never runs.</summary>
    public class LocationService
    {
        public bool isEnabledByUser { get { return false; } }
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get { return default(LocationInfo); } }
        public void Start() { status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Stopped; }
        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
        static readonly LocationService locationService = new LocationService();

        /// <summary>The host presses a key: down (and held) in the next frame, up in the frame after.</summary>
        public static void PressKey(KeyCode key) { pressedAt[key] = Time.frameCount; }
        /// <summary>The host clicks a mouse button (0 left, 1 right, 2 middle) at the mouse position.</summary>
        public static void PressMouseButton(int button) { PressKey(KeyCode.Mouse0 + button); }

        static int Age(KeyCode key) { return pressedAt.TryGetValue(key, out int at) ? Time.frameCount - at : -1; }
        public static bool GetKeyDown(KeyCode key) { return Age(key) == 1; }
        public static bool GetKey(KeyCode key) { return Age(key) == 1; }
        public static bool GetKeyUp(KeyCode key) { return Age(key) == 2; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>Where the mouse is, in screen pixels; the host may move it.</summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>The mouse and wheel do not move on their own: axes are still unless a button is clicked ("Fire1").</summary>
        public static float GetAxis(string axisName) { return axisName == "Fire1" && GetMouseButton(0) ? 1f : 0f; }

        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
        public static bool multiTouchEnabled { get; set; } = true;
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
        public static LocationService location { get { return locationService; } }
    }
}
