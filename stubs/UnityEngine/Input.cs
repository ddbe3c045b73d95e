// Stand-in for the Unity engine: Input, fed by the host program's finger and mouse commands.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323, Mouse1 = 324 }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];
        static readonly bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        public static Touch[] touches => s_Touches.ToArray();
        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool GetMouseButton(int b) => s_Mouse[b];
        public static bool GetMouseButtonDown(int b) => s_MouseDown[b];
        public static bool GetMouseButtonUp(int b) => s_MouseUp[b];
        /// <summary>
        /// Keys and axes always read as not pressed here, unlike Unity, which reads the devices.
        /// </summary>
        public static bool GetKeyDown(KeyCode k) => false;
        public static bool GetKey(KeyCode k) => false;
        public static bool GetKeyUp(KeyCode k) => false;
        public static float GetAxis(string axis) => 0f;
        public static bool anyKeyDown => false;

        /// <summary>Host hook: the touches (and mouse button 0) seen during the next frame.</summary>
        public static void SetTouches(params Touch[] t)
        {
            s_Touches = t ?? new Touch[0];
            bool down = s_Touches.Length > 0 && s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled;
            // These flags change only when SetTouches is called, so a down or up flag stays set
            // until the next call; in Unity it holds for one frame.
            s_MouseDown[0] = down && !s_Mouse[0]; s_MouseUp[0] = !down && s_Mouse[0]; s_Mouse[0] = down;
            if (s_Touches.Length > 0) mousePosition = s_Touches[0].position;
        }
        internal static void Reset() { s_Touches = new Touch[0]; for (int i = 0; i < 3; i++) s_Mouse[i] = s_MouseDown[i] = s_MouseUp[i] = false; acceleration = new Vector3(0, 0, -1); }
    }
}
