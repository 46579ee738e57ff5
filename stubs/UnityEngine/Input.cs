// Stand-in for the game engine's API (UnityEngine): Input (fed by the Host hooks), KeyCode, Touch,
// TouchPhase, Cursor and CursorMode.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static HashSet<int> ButtonsDown = new HashSet<int>();
        internal static HashSet<int> ButtonsUp = new HashSet<int>();
        internal static Touch[] Touches = new Touch[0];
        internal static Vector3 MousePosition;

        public static Vector3 mousePosition
        {
            get { return MousePosition; }
        }

        public static float GetAxis(string axisName)
        {
            // An axis name that was never fed gives 0 in this stub; Unity throws an
            // ArgumentException for an axis that is not set up in its input settings.
            return Axes.TryGetValue(axisName, out float v) ? v : 0;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ButtonsDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return ButtonsUp.Contains(button);
        }

        public static int touchCount
        {
            get { return Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        internal static void Clear()
        {
            Axes.Clear();
            KeysDown.Clear();
            ButtonsDown.Clear();
            ButtonsUp.Clear();
            Touches = new Touch[0];
            MousePosition = Vector3.zero;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }

        public int tapCount { get; set; }

        public int fingerId { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    /// <summary>
    /// Only Auto exists here, while Unity also has ForceSoftware.
    /// </summary>
    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            // Only the texture is stored, in Host.Cursor, and hotspot and cursorMode are ignored,
            // while Unity uses the hotspot as the cursor's click point.
            Host.Cursor = texture;
        }
    }
}
