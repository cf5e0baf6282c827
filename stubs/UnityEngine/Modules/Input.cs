// Stand-in for UnityEngine.Input: touch, mouse and key state that a test or the host sets; there is no device.
using System.Collections.Generic;

namespace UnityEngine
{
    // Touches and "key up" events last one frame: EndFrame, which the frame loop calls after each frame, clears them.
    // Mouse buttons stay held until SetMouseButton releases them.
    public static class Input
    {
        static Touch[] currentTouches = new Touch[0];
        static readonly HashSet<int> heldMouseButtons = new HashSet<int>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        public static bool GetMouseButton(int button) { return heldMouseButtons.Contains(button); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        // Test and host helpers (not in Unity).
        public static void SetTouches(params Touch[] touches) { currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
        public static void SetMouseButton(int button, bool held)
        {
            if (held) heldMouseButtons.Add(button); else heldMouseButtons.Remove(button);
        }
        public static void SetKeyUp(KeyCode key) { keysUp.Add(key); }

        public static void EndFrame()
        {
            currentTouches = new Touch[0];
            keysUp.Clear();
        }

        // Back to no input at all (for a fresh test).
        public static void Reset()
        {
            EndFrame();
            heldMouseButtons.Clear();
        }
    }
}
