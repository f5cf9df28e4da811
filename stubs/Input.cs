// Stand-in for the Unity engine's UnityEngine.Input and KeyCode, and for Standard Assets'
// UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager (plain, for running the game's scripts on .NET):
// buttons, keys, mouse buttons and axes come from the host, which feeds them by name between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Escape
    }

    public static class Input
    {
        // Names are button names ("Submit", "Pass/Press"), KeyCode names ("Escape") or "mouse0"/"mouse1".
        static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> pressed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly List<(string name, int kind)> pending = new List<(string, int)>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

        // What GetJoystickNames returns.
        public static string[] HostJoystickNames = new string[0];

        // Down in the next frame and released at the start of the frame after.
        public static void HostPress(string name) => pending.Add((name, 0));
        // Down in the next frame and held until HostRelease.
        public static void HostHold(string name) => pending.Add((name, 1));
        // Released in the next frame.
        public static void HostRelease(string name) => pending.Add((name, 2));
        public static void HostSetAxis(string name, float value) => axes[name] = value;

        internal static void HostReset()
        {
            held.Clear();
            down.Clear();
            pressed.Clear();
            pending.Clear();
            axes.Clear();
            HostJoystickNames = new string[0];
        }

        // At the start of a frame: last frame's presses are released, then the host's changes take effect in order.
        internal static void BeginFrame()
        {
            down.Clear();
            foreach (string n in pressed)
                held.Remove(n);
            pressed.Clear();
            foreach ((string name, int kind) in pending)
            {
                if (kind == 2)
                {
                    held.Remove(name);
                    pressed.Remove(name);
                }
                else if (held.Add(name))
                {
                    down.Add(name);
                    if (kind == 0)
                        pressed.Add(name);
                }
            }
            pending.Clear();
        }

        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetMouseButton(int button) => held.Contains("mouse" + button);
        public static bool anyKeyDown => down.Count > 0;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static string[] GetJoystickNames() => (string[])HostJoystickNames.Clone();
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    // Reads the same input as UnityEngine.Input.
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => UnityEngine.Input.GetAxis(name);
        public static bool GetButton(string name) => UnityEngine.Input.GetButton(name);
        public static bool GetButtonDown(string name) => UnityEngine.Input.GetButtonDown(name);
    }
}
