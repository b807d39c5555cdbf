// Stand-in for Steamworks.NET's SteamManager sample script (global namespace): Awake starts the
// in-memory "Steam" (a plain stand-in of an outside service, not rebuilt) and Initialized follows
// SteamAPI.Init until EngineHost.Reset. Without a SteamManager in the scenes, all Steam work is skipped.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager() => EngineHost.Resetting += () => Initialized = false;

    public static bool Initialized { get; private set; }

    void Awake() => Initialized = SteamAPI.Init();
}
