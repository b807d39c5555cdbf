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

            for (int n = (int)Math.Ceiling(o.Seconds / EngineHost.FrameDuration - 1e-4); n > 0; n--)
            {
                script?.Apply(Time.unscaledTime);
                if (o.Autopilot) Autopilot.Step();
                EngineHost.Step();
            }

            Summary.Print(Console.Out);
            PlayerPrefs.Save();
            return 0;
        }
    }
}
