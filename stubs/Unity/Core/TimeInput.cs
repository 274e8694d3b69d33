// Stand-in of Unity's Time (a fixed step per frame, simulated clock) and Input (mouse/touch and keys set by the host or
// a test through UnityEngine.StandIn.Engine and .Ui; the Down/Up edges last one frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Runtime.deltaTime; } }
        public static float unscaledDeltaTime { get { return Runtime.deltaTime; } }
        public static float realtimeSinceStartup { get { return (float)Runtime.realtime; } }
    }

    public static class Input
    {
        private static bool held, down, up;
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        internal static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            if (pressed && !held)
                down = true;
            if (!pressed && held)
                up = true;
            held = pressed;
        }

        internal static void KeyUp(KeyCode key) { keysUp.Add(key); }

        internal static void EndFrame()
        {
            down = up = false;
            keysUp.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            held = false;
            mousePosition = Vector3.zero;
        }
    }
}
