/*
 * Parses options, loads any input script, attaches the event log and starts the game. It then
 * steps the engine for the requested time and prints a summary. Bad arguments, bad formats or
 * unreadable files exit with code 2 and a usage line.
 */
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options o;
            InputScript script;
            try
            {
                o = Options.Parse(args);
                script = o.InputScript != null ? InputScript.Load(o.InputScript) : null;
                EventLog.Attach();
                Setup.Start(o);
            }
            catch (Exception e) when (e is ArgumentException or FormatException or System.IO.IOException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: <scene> [--player <ship>[:<faction>]]... [--mode deathmatch|teamdeathmatch|survival]"
                    + " [--seconds N] [--seed N] [--input <file>] [--autopilot] [--exhibition] [--environment <name>]");
                return 2;
            }

            Run(o.Seconds, script, o.Autopilot);
            Summary.Print(Console.Out);
            PlayerPrefs.Save();
            return 0;
        }

        public static void Run(float seconds, InputScript script, bool autopilot)
        {
            // The frame count rounds up with a small slack, so 60 seconds at 1/60 per frame gives
            // 3600 steps even if the division lands a hair above 3600.
            for (int n = (int)Math.Ceiling(seconds / EngineHost.FrameDuration - 1e-4); n > 0; n--)
            {
                // Scripted and autopilot input are set before each engine step, so that step sees
                // them.
                script?.Apply(Time.unscaledTime);
                if (autopilot) Autopilot.Step();
                EngineHost.Step();
            }
        }
    }
}
