// Stand-in for Steamworks.NET (Steamworks): SteamAPI. The "Steam" of these files is a plain
// in-memory stand-in of an outside service (it is not rebuilt): one local user, achievements and
// leaderboards kept until EngineHost.Reset. Call results and callbacks wait in thread-safe queues
// until RunCallbacks, which the game calls from Update and from a System.Threading.Timer thread.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static readonly object Gate = new object();
        static ulong _lastCall;
        static readonly Dictionary<ulong, object> Results = new Dictionary<ulong, object>();
        static readonly Dictionary<ulong, Action<object>> Listeners = new Dictionary<ulong, Action<object>>();
        static readonly List<object> Posted = new List<object>();
        static readonly List<(Type type, Delegate target, Action<object> handler)> Handlers =
            new List<(Type, Delegate, Action<object>)>();

        static SteamAPI() => EngineHost.Resetting += () =>
        {
            lock (Gate)
            {
                Results.Clear();
                Listeners.Clear();
                Posted.Clear();
                Handlers.Clear();
            }
        };

        public static bool Init() => true;

        public static void RunCallbacks()
        {
            var due = new List<(Action<object>, object)>();
            lock (Gate)
            {
                // A handler whose component was destroyed counts as collected, as its Callback would be.
                Handlers.RemoveAll(h => h.target.Target is UnityEngine.Object o && o == null);
                foreach (var value in Posted)
                    due.AddRange(Handlers.Where(h => h.type == value.GetType()).Select(h => (h.handler, value)));
                Posted.Clear();
                foreach (var id in Results.Keys.Where(Listeners.ContainsKey).ToList())
                {
                    due.Add((Listeners[id], Results[id]));
                    Results.Remove(id);
                    Listeners.Remove(id);
                }
            }
            foreach (var (handler, value) in due) handler(value);
        }

        internal static SteamAPICall_t Complete(object result)
        {
            lock (Gate)
            {
                Results[++_lastCall] = result;
                return new SteamAPICall_t { m_SteamAPICall = _lastCall };
            }
        }

        internal static void Listen(SteamAPICall_t call, Action<object> handler)
        {
            lock (Gate) Listeners[call.m_SteamAPICall] = handler;
        }

        internal static void Post(object callback)
        {
            lock (Gate) Posted.Add(callback);
        }

        internal static void Register(Type type, Delegate target, Action<object> handler)
        {
            lock (Gate) Handlers.Add((type, target, handler));
        }
    }
}
