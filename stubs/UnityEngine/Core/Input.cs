// Stand-in for Unity (UnityEngine): Input (legacy), the mouse as the host sets it; no keyboard.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<int> pressed = new HashSet<int>();
        static readonly HashSet<int> Down = new HashSet<int>();

        public static Vector3 mousePosition => EngineHost.MousePosition;

        public static bool GetMouseButtonDown(int button) => Down.Contains(button);

        /// <summary>
        /// Keys always read as unpressed here, whatever is held; Unity reports the real keyboard
        /// state.
        /// </summary>
        public static bool GetKey(string name) => false;

        public static bool GetKeyDown(string name) => false;

        public static bool GetKey(KeyCode key) => false;

        internal static void BeginFrame()
        {
            Down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() => Down.Clear();

        internal static void Reset()
        {
            pressed.Clear();
            Down.Clear();
        }
    }
}
