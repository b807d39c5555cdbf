/*
 * Turns a timed script of input lines into engine input during a run. The constructor parses and
 * sorts every line at once and adds a release 0.1 seconds after each tap. Apply then plays every
 * line due by the given time and moves a cursor forward, so its times must never go back. A line
 * that fails is logged with its source line number and skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// Lines of "time, device, action, value" ('#' starts a comment). Device is the Rewired player
    /// id (0 keyboard and mouse, 1-4 gamepads) or "-" for the UI. Actions: a Rewired action with
    /// press, release, tap or an axis value; "mouse" with "x y"; "click" with a mouse button;
    /// "select" with an object name; "move" with left, right, up or down; "submit".
    /// </summary>
    public class InputScript
    {
        public const float TapLength = 0.1f;

        readonly List<(float time, string device, string action, string value, int line)> _lines;
        int _next;

        public InputScript(IEnumerable<string> lines)
        {
            // Line numbers are counted before blank and comment-only lines are dropped, so
            // messages point at the file's real line.
            _lines = lines.Select((text, i) => (text: text.Split('#')[0].Trim(), line: i + 1))
                .Where(l => l.text.Length > 0)
                .Select(l =>
                {
                    // There are at most four fields, so a value may itself hold commas; fewer than
                    // three fields is a format error.
                    var f = l.text.Split(',', 4).Select(s => s.Trim()).ToArray();
                    if (f.Length < 3) throw new FormatException("input script line " + l.line + ": " + l.text);
                    return (float.Parse(f[0], CultureInfo.InvariantCulture), f[1], f[2], f.Length > 3 ? f[3] : "", l.line);
                })
                .ToList();
            foreach (var tap in _lines.Where(l => l.value == "tap").ToList())
                _lines.Add((tap.time + TapLength, tap.device, tap.action, "release", tap.line));
            // OrderBy is stable: lines at the same time keep file order, with the added tap
            // releases after them.
            _lines = _lines.OrderBy(l => l.time).ToList();
        }

        public static InputScript Load(string path) => new InputScript(File.ReadAllLines(path));

        public void Apply(float now)
        {
            // The 1e-4 slack lets a line at 0.1 run when the clock reads a hair under it.
            for (; _next < _lines.Count && _lines[_next].time <= now + 1e-4f; _next++)
            {
                var (_, device, action, value, line) = _lines[_next];
                try
                {
                    Do(device, action, value);
                }
                catch (Exception e)
                {
                    EventLog.Write("input line " + line + " failed: " + e.Message);
                }
            }
        }

        static void Do(string device, string action, string value)
        {
            // UI actions ignore the device field. Every other action treats it as a Rewired player
            // id, so "-" there fails to parse and is logged.
            switch (action)
            {
                case "mouse":
                    var xy = value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    EngineHost.MousePosition = new Vector3(xy[0], xy[1], 0);
                    return;
                case "click":
                    EngineHost.PressMouseButton(value == "" ? 0 : int.Parse(value));
                    return;
                case "select":
                    // GameObject.Find sees only active objects, so a hidden target throws.
                    EventSystem.current.SetSelectedGameObject(GameObject.Find(value) ?? throw new ArgumentException("no active object " + value));
                    return;
                case "move":
                    EngineHost.Move(Enum.Parse<MoveDirection>(value, true));
                    return;
                case "submit":
                    EngineHost.Submit();
                    return;
            }
            var player = ReInput.players.GetPlayer(int.Parse(device));
            // A tap is only pressed here; its release is a separate scheduled line.
            if (value == "press" || value == "tap") player.Press(action);
            else if (value == "release") player.Release(action);
            else player.SetAxis(action, float.Parse(value, CultureInfo.InvariantCulture));
        }
    }
}
