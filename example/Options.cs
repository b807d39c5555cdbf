/*
 * Turns command-line arguments into run settings. Each option that takes a value consumes the next
 * argument. A bare argument names the scene, and the last one wins. Unknown options, missing
 * values and bad numbers or enum names throw, for Program to report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Holds one --player entry; Faction is null when none was given.
    /// </summary>
    public class PlayerOption
    {
        public string Ship;
        public string Faction;
    }

    public class Options
    {
        public string Scene = "Warning";
        public List<PlayerOption> Players = new List<PlayerOption>();
        public Game.GameMode Mode = Game.GameMode.Deathmatch;
        /// <summary>
        /// Run length, which Program.Run turns into a frame count.
        /// </summary>
        public float Seconds = 60f;
        public int Seed;
        public string InputScript;
        public bool Autopilot;
        public bool Exhibition;
        /// <summary>
        /// Random is the default and is passed on to the game as is.
        /// </summary>
        public Game.Environment Environment = Game.Environment.Random;

        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                // Advances i past the value it returns, so the loop skips it; at the end of args
                // it throws.
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value after " + args[i]);
                switch (args[i])
                {
                    case "--player":
                        // Splitting on ':' turns Falcon:Blue into ship Falcon and faction Blue;
                        // each repeated --player adds another player.
                        var parts = Next().Split(':');
                        o.Players.Add(new PlayerOption { Ship = parts[0], Faction = parts.Length > 1 ? parts[1] : null });
                        break;
                    case "--mode": o.Mode = Name<Game.GameMode>(Next()); break;
                    case "--seconds": o.Seconds = float.Parse(Next(), CultureInfo.InvariantCulture); break;
                    case "--seed": o.Seed = int.Parse(Next(), CultureInfo.InvariantCulture); break;
                    case "--input": o.InputScript = Next(); break;
                    case "--autopilot": o.Autopilot = true; break;
                    case "--exhibition": o.Exhibition = true; break;
                    case "--environment": o.Environment = Name<Game.Environment>(Next()); break;
                    default:
                        if (args[i].StartsWith("--")) throw new ArgumentException("unknown option " + args[i]);
                        o.Scene = args[i];
                        break;
                }
            }
            return o;
        }

        // A defined name only: Enum.Parse would also take a number.
        static T Name<T>(string value) where T : struct, Enum =>
            Enum.GetNames<T>().Contains(value, StringComparer.OrdinalIgnoreCase) ? Enum.Parse<T>(value, true)
                : throw new ArgumentException("unknown " + typeof(T).Name + " " + value);
    }
}
