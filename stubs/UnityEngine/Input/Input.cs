// Stand-in for Unity's Input (UnityEngine): the key and touch state of the current frame, set by
// the host before the frame (the host-facing calls below) and cleared after it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static List<Touch> s_Touches = new List<Touch>();

        internal static void ResetState() {
            s_Down = new HashSet<KeyCode>();
            s_Touches = new List<Touch>();
        }

        /// <summary>Host-facing: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { s_Down.Add(key); }

        /// <summary>Host-facing: the touches the next frame reports.</summary>
        public static void SetTouches(params Touch[] touches) { s_Touches = new List<Touch>(touches); }

        internal static void EndFrame() {
            s_Down.Clear();
            s_Touches.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Menu = 319,
        Mouse0 = 323
    }
}
