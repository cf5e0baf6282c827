// Stand-in for UnityEngine.Analytics (Unity Analytics): records and logs each custom event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public class RecordedEvent
        {
            public string name;
            public Dictionary<string, object> data;
        }

        // Test hook: the custom events sent so far, in order.
        public static readonly List<RecordedEvent> RecordedEvents = new List<RecordedEvent>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            lock (RecordedEvents) RecordedEvents.Add(new RecordedEvent { name = customEventName, data = data });
            Debug.Log("[Analytics] " + customEventName + " {" + string.Join(", ", data.Select(kv => kv.Key + ": " + kv.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
