// Stand-in for Unity (UnityEngine.Analytics): Analytics; a custom event becomes a log line.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            EngineHost.RaiseLog($"Analytics {customEventName}: " + string.Join(", ", eventData.Select(kv => $"{kv.Key}={kv.Value}")));
    }
}
