/*
 * Prints a timestamped line to Output for every game event, scene load and engine log message.
 * Attach subscribes once, by reflection, to each GameEvent subclass. Each event line is the
 * event's type name followed by every public field as name=value. A win or a survival end also
 * sets GameFinished.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static class EventLog
    {
        public static System.IO.TextWriter Output = Console.Out;
        static bool _attached;

        public static void Attach()
        {
            if (_attached) return;
            _attached = true;
            var listen = typeof(EventLog).GetMethod(nameof(Listen), BindingFlags.NonPublic | BindingFlags.Static);
            // Sorting by name makes the listener order the same on every run.
            foreach (var type in typeof(GameEvent).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(GameEvent))).OrderBy(t => t.Name))
                listen.MakeGenericMethod(type).Invoke(null, null);
            EngineHost.SceneLoaded += name => Write("scene " + name);
            EngineHost.Log += line => Write("log " + line);
        }

        // Whether a game has finished in this run (the summary prints the run's XP only then).
        public static bool GameFinished;

        static void Listen<T>() where T : GameEvent =>
            Events.instance.AddListener<T>(e =>
            {
                GameFinished |= e is WinEvent or SurvivalGameFinishedEvent;
                Write(typeof(T).Name + Fields(e));
            });

        /// <summary>
        /// Uses unscaled time with two decimals, padded to 8 characters, so 12.5 prints as "
        /// 12.50"; a null Output silences logging.
        /// </summary>
        public static void Write(string line) =>
            Output?.WriteLine(Time.unscaledTime.ToString("F2", CultureInfo.InvariantCulture).PadLeft(8) + " " + line);

        static string Fields(object o) =>
            string.Concat(o.GetType().GetFields().Select(f => " " + f.Name + "=" + Format(f.GetValue(o))));

        /// <summary>
        /// Order matters: a string is IEnumerable, so it is excluded from the list case. Unity
        /// objects print their name and vectors only x and y. Lists format each item the same way,
        /// and invariant culture keeps '.' as the decimal point.
        /// </summary>
        static string Format(object value) => value switch
        {
            null => "null",
            UnityEngine.Object u => u.name,
            ScoreData s => "{player " + s.PlayerID + " kills " + s.Kills + " hazards " + s.Hazards + " score " + s.Score + "}",
            Vector3 v => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", v.x, v.y),
            float f => f.ToString("F2", CultureInfo.InvariantCulture),
            IEnumerable list and not string => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
            _ => Convert.ToString(value, CultureInfo.InvariantCulture),
        };
    }
}
