// Stand-in for UnityEngine.Analytics, not Unity's analytics service: each event is written to the log
// with its name and data.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null)
            => Send("level_start", levelName, eventData);

        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null)
            => Send("level_fail", levelName, eventData);

        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null)
            => Send("level_complete", levelName, eventData);

        static AnalyticsResult Send(string eventName, string levelName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? string.Empty : " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}";
            Debug.Log($"Analytics {eventName} {levelName}{data}");
            // Always Ok in this stub; Unity's AnalyticsEvent can also return results such as
            // AnalyticsDisabled or TooManyRequests.
            return AnalyticsResult.Ok;
        }
    }
}
