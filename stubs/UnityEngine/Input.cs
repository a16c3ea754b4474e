// Stand-in for the Unity engine (not the engine itself): input as the scripts read it, fed by the
// simulated player of Host (keys, axes, the mouse and touches) one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Escape, G }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static Vector3 mouse;
        internal static bool mouseHeld;
        internal static bool mouseDown;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();

        /// <summary>
        /// Presses last one frame; a touch that ended is gone, the others rest until moved again.
        /// </summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
        }

        internal static void Reset()
        {
            keysDown.Clear();
            axes.Clear();
            touchList.Clear();
            mouse = Vector3.zero;
            mouseHeld = mouseDown = false;
        }
    }
}
