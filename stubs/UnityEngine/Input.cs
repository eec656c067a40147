// Stand-in for UnityEngine.Input, the legacy input manager (Unity engine): reports the keys and
// pointer that the host feeds it; a pressed key is down for one frame, a held one until released.
// Also UnityEngine.Cursor, the mouse pointer's visibility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32, Comma = 44, Period = 46,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static readonly List<KeyCode> s_queued = new List<KeyCode>();
        private static readonly HashSet<KeyCode> s_holding = new HashSet<KeyCode>();
        private static float s_scroll;
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>This frame's turn of the mouse wheel.</summary>
        public static Vector2 mouseScrollDelta { get; private set; }

        /// <summary>Host side: the key goes down at the start of the next frame and up the frame after.</summary>
        public static void Press(KeyCode key) => s_queued.Add(key);

        /// <summary>Host side: the key goes down at the start of the next frame and stays held until Release.</summary>
        public static void Hold(KeyCode key) => s_holding.Add(key);

        public static void Release(KeyCode key) => s_holding.Remove(key);

        /// <summary>Host side: the wheel turns by the amount in the next frame.</summary>
        public static void Scroll(float amount) => s_scroll += amount;

        internal static void BeginFrame()
        {
            s_up.Clear();
            foreach (var key in s_held.Where(k => !s_holding.Contains(k)).ToList())
            {
                s_held.Remove(key);
                s_up.Add(key);
            }
            s_down.Clear();
            foreach (var key in s_queued.Concat(s_holding))
            {
                if (s_held.Add(key)) s_down.Add(key);
            }
            s_queued.Clear();
            mouseScrollDelta = new Vector2(0f, s_scroll);
            s_scroll = 0f;
        }

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKey(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
