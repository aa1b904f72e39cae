// Stand-in for the engine's API, written for this project: the keyboard, as held keys set by the host each frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Space, Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, D, E, Q, S, W
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        internal static void Advance(IEnumerable<KeyCode> keys)
        {
            heldBefore = held;
            held = new HashSet<KeyCode>(keys);
        }

        static KeyCode Code(string name) => Enum.Parse<KeyCode>(name, true);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
        public static bool GetKey(string name) => GetKey(Code(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Code(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Code(name));
        public static bool anyKeyDown => held.Any(key => !heldBefore.Contains(key));

        // No smoothing: -1, 0 or 1.
        public static float GetAxisRaw(string axis)
        {
            if (axis != "Horizontal") return 0;
            return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0)
                - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
        }

        public static float GetAxis(string axis) => GetAxisRaw(axis);
    }
}
