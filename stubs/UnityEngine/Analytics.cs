// Stand-in for Unity Analytics: custom events are not sent anywhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null) { return AnalyticsResult.Ok; }
    }
}
