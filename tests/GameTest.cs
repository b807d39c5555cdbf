using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The engine's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example program does, with a temporary PlayerPrefs file, and keeps the
/// printed event lines. A script exception written to the engine's log fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string _prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    private readonly StringWriter _output = new StringWriter();
    private readonly List<string> _exceptions = new List<string>();
    private InputScript _script;
    private bool _autopilot;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", _prefsPath);
        EventLog.Output = _output;
        EventLog.Attach();
        EngineHost.Log += _onLog;
    }

    /// <summary>
    /// Starts at a scene with the program's command-line options, e.g. Start("Arena", "--player", "Vanguard").
    /// </summary>
    protected void Start(params string[] args)
    {
        var options = Options.Parse(args);
        _autopilot = options.Autopilot;
        _script = null;
        _output.GetStringBuilder().Clear();
        Setup.Start(options);
    }

    /// <summary>
    /// Input script lines ("time, device, action, value"), timed from the start of the run.
    /// </summary>
    protected void Input(params string[] lines) => _script = new InputScript(lines);

    protected void Run(float seconds) => Program.Run(seconds, _script, _autopilot);

    /// <summary>
    /// The printed lines since the start, without their time stamps.
    /// </summary>
    protected List<string> Lines => _output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)
        .Select(line => line.Trim().Split(' ', 2)[1]).ToList();

    protected List<string> LinesOf(string eventName) => Lines.Where(line => line.StartsWith(eventName + " ") || line == eventName).ToList();

    protected Rewired.Player Device(int id) => Rewired.ReInput.players.GetPlayer(id);

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    private void _onLog(string line)
    {
        if (line.Contains("Exception")) {
            _exceptions.Add(line);
        }
    }

    public void Dispose()
    {
        EngineHost.Log -= _onLog;
        EventLog.Output = null;
        File.Delete(_prefsPath);
        Assert.Empty(_exceptions);
    }
}
