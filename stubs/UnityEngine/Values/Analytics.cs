// Stand-in for Unity's UnityEngine.Analytics (engine not available here): events are written to the console, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static string userId { get; private set; }

        public static AnalyticsResult SetUserId(string userId)
        {
            Analytics.userId = userId;
            Console.WriteLine("[Analytics] user id: " + userId);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            // Any number of parameters is accepted here, where Unity's analytics limits the count
            // and reports TooManyItems.
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Console.WriteLine("[Analytics] " + customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}
