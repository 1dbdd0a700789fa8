// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, EventType), written from the game's calls.
// No device is attached: nothing is pressed, there are no touches, the mouse is at (0, 0).
// Test hook, not the engine's: KeysDown holds the keys a test presses; GetKeyDown reports them for
// every frame until the test takes them out again.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }

        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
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
