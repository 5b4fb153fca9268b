// Stand-in for Unity Analytics (UnityEngine.Analytics): prints each event and its data.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Engine.Print($"[analytics] {customEventName} {{{string.Join(", ", eventData.Select(e => e.Key + ": " + e.Value))}}}");
    }
}
