// Stand-in for the Unity engine (UnityEngine): keyboard Input whose key state the host or a test sets
// (Input.SetKey, stand-in only); Down/Up edges are computed at the start of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_set = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_previous = new HashSet<KeyCode>();

        // Stand-in only: the key is held from the next frame on (or released).
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                s_set.Add(key);
            }
            else
            {
                s_set.Remove(key);
            }
        }

        public static bool GetKey(KeyCode key)
        {
            return s_held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_held.Contains(key) && !s_previous.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !s_held.Contains(key) && s_previous.Contains(key);
        }

        internal static void NewFrame()
        {
            s_previous.Clear();
            s_previous.UnionWith(s_held);
            s_held.Clear();
            s_held.UnionWith(s_set);
        }

        internal static void ResetAll()
        {
            s_set.Clear();
            s_held.Clear();
            s_previous.Clear();
        }
    }

    /// <summary>
    /// This stub has only some of Unity's KeyCode members, at Unity's values; JoystickButton6 (336)
    /// is not among them.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        E = 101,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        O = 111,
        P = 112,
        Q = 113,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5,
        JoystickButton7 = 337, JoystickButton8, JoystickButton9
    }
}
