// Stand-in for the Unity engine (UnityEngine): Input, keys pressed by the host through EngineLoop.PressKey.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> sUpNext = new HashSet<KeyCode>();
        static HashSet<KeyCode> sUp = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }

        // Key names as the engine writes them, e.g. "c".
        public static bool GetKeyDown(string name)
        {
            KeyCode key;
            return TryKeyCode(name, out key) && sDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return sUp.Contains(key);
        }

        static bool TryKeyCode(string name, out KeyCode key)
        {
            return Enum.TryParse<KeyCode>(name, true, out key);
        }

        // A pressed key is down on the next frame and up on the frame after.
        internal static void Press(KeyCode key)
        {
            sPressed.Add(key);
        }

        internal static void BeginFrame()
        {
            sUp = sUpNext;
            sDown = sPressed;
            sUpNext = new HashSet<KeyCode>(sDown);
            sPressed = new HashSet<KeyCode>();
        }

        internal static void EndFrame()
        {
            sDown.Clear();
            sUp.Clear();
        }

        internal static void Clear()
        {
            sPressed.Clear();
            sDown.Clear();
            sUpNext.Clear();
            sUp.Clear();
        }
    }
}
