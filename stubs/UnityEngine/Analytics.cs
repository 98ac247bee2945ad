// Stand-in for Unity Analytics: custom events are not sent anywhere; they are recorded in Events
// (name and parameters) for the host and tests to read.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data)));
            return AnalyticsResult.Ok;
        }
        public static void Reset() { Events.Clear(); }
    }
}
