// Stand-in for Rewired (Rewired): Player, one input player. The host drives it with three
// host-side members (not Rewired API): Press(action), Release(action), SetAxis(action, value).
// A press or release made while frame N is current (EngineHost.FrameCount == N) shows from frame
// N + 1: GetButton follows it then, GetButtonDown/GetButtonUp are true during frame N + 1 only.
// A press and its release need a frame between them. Maps: every map starts enabled; while all of
// a player's maps are disabled, buttons read false and axes 0 (any enabled category reads all).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        sealed class Button
        {
            public bool Held, Before;
            public int Frame = -1;

            public bool Now => EngineHost.FrameCount > Frame ? Held : Before;
            public bool Fresh => EngineHost.FrameCount == Frame + 1 && Held != Before;
        }

        readonly Dictionary<string, Button> _buttons = new Dictionary<string, Button>();
        readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(id == 0 ? new List<Joystick>() : new List<Joystick> { new Joystick() });
        }

        public int id { get; }

        public ControllerHelper controllers { get; }

        bool Reads => controllers.maps.Enabled.Count > 0;

        public float GetAxis(string actionName) => Reads && _axes.TryGetValue(actionName, out var v) ? v : 0f;

        public bool GetButton(string actionName) => Reads && _buttons.TryGetValue(actionName, out var b) && b.Now;

        public bool GetButtonDown(string actionName) =>
            Reads && _buttons.TryGetValue(actionName, out var b) && b.Fresh && b.Held;

        public bool GetButtonUp(string actionName) =>
            Reads && _buttons.TryGetValue(actionName, out var b) && b.Fresh && !b.Held;

        public bool GetAnyButtonDown() => _buttons.Keys.Any(GetButtonDown);

        public void Press(string action) => Set(action, true);

        public void Release(string action) => Set(action, false);

        public void SetAxis(string action, float value) => _axes[action] = value;

        void Set(string action, bool held)
        {
            if (!_buttons.TryGetValue(action, out var b)) _buttons[action] = b = new Button();
            b.Before = b.Now;
            b.Held = held;
            b.Frame = EngineHost.FrameCount;
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper(IList<Joystick> joysticks) => Joysticks = joysticks;

            public IList<Joystick> Joysticks { get; }

            public MapHelper maps { get; } = new MapHelper();

            public sealed class MapHelper
            {
                internal readonly HashSet<string> Enabled = new HashSet<string> { "all" };

                public void SetAllMapsEnabled(bool state)
                {
                    Enabled.Clear();
                    if (state) Enabled.Add("all");
                }

                public void SetMapsEnabled(bool state, ControllerType controllerType, string categoryName)
                {
                    if (state) Enabled.Add(controllerType + "/" + categoryName);
                    else Enabled.Remove(controllerType + "/" + categoryName);
                }
            }
        }
    }
}
