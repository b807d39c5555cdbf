// Stand-in for Rewired (Rewired): ReInput, the entry point. players and controllers stay null until
// an InputManager component wakes; it makes player 0 (keyboard and mouse, no joystick) and players
// 1-4 (one gamepad each). The four joysticks always count as connected. time.unscaledTime is
// Rewired's own clock: unscaled seconds counted by the InputManager's Update.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        static ReInput() => EngineHost.Resetting += () =>
        {
            players = null;
            controllers = null;
            time = new TimeHelper();
        };

        public static PlayerHelper players { get; private set; }

        public static ControllerHelper controllers { get; private set; }

        public static TimeHelper time { get; private set; } = new TimeHelper();

        internal static void Initialize()
        {
            var list = Enumerable.Range(0, 5).Select(id => new Player(id)).ToList();
            players = new PlayerHelper { Players = list };
            controllers = new ControllerHelper { Joysticks = list.SelectMany(p => p.controllers.Joysticks).ToList() };
        }

        internal static void Tick()
        {
            time.unscaledTime += Time.unscaledDeltaTime;
            controllers.Mouse.Track(time.unscaledTime);
        }

        public sealed class PlayerHelper
        {
            public IList<Player> Players { get; internal set; }

            public Player GetPlayer(int playerId) => Players[playerId];
        }

        public sealed class ControllerHelper
        {
            public IList<Joystick> Joysticks { get; internal set; }

            public Mouse Mouse { get; } = new Mouse();
        }

        public sealed class TimeHelper
        {
            public float unscaledTime { get; internal set; }
        }
    }
}
