// Stand-in for Firebase.Analytics: logs the event through UnityEngine.Debug.Log and keeps it in a list.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        // Test hook: the event names logged so far, in order.
        public static readonly List<string> LoggedEvents = new List<string>();

        public static void LogEvent(string name)
        {
            lock (LoggedEvents) LoggedEvents.Add(name);
            UnityEngine.Debug.Log("[FirebaseAnalytics] " + name);
        }
    }
}
