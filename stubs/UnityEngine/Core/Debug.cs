// Stand-in for Unity (UnityEngine): Debug, whose lines go to EngineHost.Log.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => EngineHost.RaiseLog(message?.ToString());
        public static void LogError(object message) => EngineHost.RaiseLog(message?.ToString());
    }
}
