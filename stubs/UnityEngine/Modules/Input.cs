// Stand-in for UnityEngine.Input: touch and key state that a test or the host sets; there is no device, so no mouse button is held.
using System.Collections.Generic;

namespace UnityEngine
{
    // Touches and "key up" events last one frame: EndFrame, which the frame loop calls after each frame, clears them.
    public static class Input
    {
        static Touch[] currentTouches = new Touch[0];
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        // Test and host helpers (not in Unity).
        public static void SetTouches(params Touch[] touches) { currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
        public static void SetKeyUp(KeyCode key) { keysUp.Add(key); }

        public static void EndFrame()
        {
            currentTouches = new Touch[0];
            keysUp.Clear();
        }
    }
}
