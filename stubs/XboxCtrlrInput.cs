// Stand-in for the XboxCtrlrInput pad library: a pad device the host plugs in and drives. XboxController
// numbers pads 1 to 4; Any and None are 0, so a handler with no pad reads nothing. A press lasts one frame.
// Written from the game's calls.
using System.Collections.Generic;
using System.Linq;

namespace XboxCtrlrInput
{
    public enum XboxController { Any = 0, None = 0, First = 1, Second = 2, Third = 3, Fourth = 4 }
    public enum XboxButton { A, B, X, Y, Start, Back, LeftBumper, RightBumper }
    public enum XboxAxis { LeftStickX, LeftStickY, RightStickX, RightStickY, LeftTrigger, RightTrigger }

    public static class XCI
    {
        static int plugged;
        static Dictionary<(int, XboxAxis), float> axes = new Dictionary<(int, XboxAxis), float>();
        static HashSet<(int, XboxButton)> queued = new HashSet<(int, XboxButton)>();
        static HashSet<(int, XboxButton)> down = new HashSet<(int, XboxButton)>();

        internal static void Reset() { plugged = 0; axes.Clear(); queued.Clear(); down.Clear(); }
        internal static void BeginFrame() { down = queued; queued = new HashSet<(int, XboxButton)>(); }

        /// <summary>Host: the number of pads plugged in.</summary>
        public static void Plug(int count) { plugged = count; }
        /// <summary>Host: holds a pad's stick or trigger at a value.</summary>
        public static void SetAxis(int pad, XboxAxis axis, float value) { axes[(pad, axis)] = value; }
        /// <summary>Host: a pad's button is down during the next frame.</summary>
        public static void Press(int pad, XboxButton button) { queued.Add((pad, button)); }

        public static int GetNumPluggedCtrlrs() { return plugged; }

        static IEnumerable<int> Pads(XboxController controller)
        {
            int n = (int)controller;
            return n == 0 ? Enumerable.Range(1, plugged) : (n <= plugged ? new[] { n } : new int[0]);
        }

        public static float GetAxis(XboxAxis axis, XboxController controller = XboxController.Any)
        {
            foreach (int pad in Pads(controller))
            {
                float v;
                if (axes.TryGetValue((pad, axis), out v) && v != 0) return v;
            }
            return 0f;
        }

        public static bool GetButtonDown(XboxButton button, XboxController controller = XboxController.Any)
        {
            return Pads(controller).Any(pad => down.Contains((pad, button)));
        }
    }
}
