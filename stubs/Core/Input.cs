// Stand-in for the Unity engine: UnityEngine.Input, whose state the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, Edge> buttons = new Dictionary<string, Edge>();
        private static readonly Edge[] mouse = { new Edge(), new Edge(), new Edge() };

        private class Edge
        {
            public bool held, was, down, up;
        }

        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => Button(buttonName).held;
        public static bool GetButtonDown(string buttonName) => Button(buttonName).down;
        public static bool GetButtonUp(string buttonName) => Button(buttonName).up;
        public static bool GetMouseButton(int button) => mouse[button].held;
        public static bool GetMouseButtonDown(int button) => mouse[button].down;
        public static bool GetMouseButtonUp(int button) => mouse[button].up;

        /// <summary>
        /// Host side: holds an axis at a value until set again.
        /// </summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        /// <summary>
        /// Host side: holds or lets go of a button; Down / Up are true in the next frame.
        /// </summary>
        public static void SetButton(string name, bool held) => Button(name).held = held;

        public static void SetMouseButton(int button, bool held) => mouse[button].held = held;

        private static Edge Button(string name)
        {
            if (!buttons.TryGetValue(name, out Edge e))
            {
                buttons[name] = e = new Edge();
            }
            return e;
        }

        /// <summary>
        /// At the start of each frame: what changed since the last frame is Down or Up in this one.
        /// </summary>
        internal static void Latch()
        {
            foreach (Edge e in AllEdges())
            {
                e.down = e.held && !e.was;
                e.up = !e.held && e.was;
                e.was = e.held;
            }
        }

        private static IEnumerable<Edge> AllEdges()
        {
            foreach (Edge e in buttons.Values)
            {
                yield return e;
            }
            foreach (Edge e in mouse)
            {
                yield return e;
            }
        }

        internal static void Clear()
        {
            axes.Clear();
            buttons.Clear();
            for (int i = 0; i < mouse.Length; i++)
            {
                mouse[i] = new Edge();
            }
            mousePosition = Vector3.zero;
        }
    }
}
