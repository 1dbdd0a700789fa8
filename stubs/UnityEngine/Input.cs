// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, EventType), written from the game's calls.
// No device is attached: nothing is pressed by itself and there are no touches.
// Test hooks, not the engine's: KeysDown holds the keys a test presses; GetKeyDown reports them for
// every frame until the test takes them out again. Pointer is where a test's pointer is (the
// mousePosition) and PointerDown whether it is pressed: GetMouseButton(0) is true while it is, and
// GetMouseButtonUp(0) on the first frame after it is released.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static Vector3 Pointer;
        static bool s_pointerDown;
        static int s_releaseFrame = -1;

        public static bool PointerDown
        {
            get { return s_pointerDown; }
            set
            {
                if (s_pointerDown && !value) s_releaseFrame = Time.frameCount + 1;
                s_pointerDown = value;
            }
        }

        // Engine.Reset: the pointer is let go, with no release to report.
        internal static void ResetPointer()
        {
            Pointer = Vector3.zero;
            s_pointerDown = false;
            s_releaseFrame = -1;
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return Pointer; } }
        public static int touchCount { get { return 0; } }

        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && s_pointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_releaseFrame == Time.frameCount; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    // The kind of UI event the game's tutorials test for.
    public enum EventType
    {
        MouseUp = 1
    }
}
