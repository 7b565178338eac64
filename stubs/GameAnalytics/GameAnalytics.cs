// Stand-in for the GameAnalytics SDK: records each event it is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// This only records the call; the real GameAnalytics.Initialize starts a session for the
        /// game.
        /// </summary>
        public static void Initialize()
        {
            EngineHost.RecordActivity("analytics: GameAnalytics initialised");
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression)
        {
            EngineHost.RecordActivity("analytics: progression event " + status + " " + progression);
        }

        public static void NewDesignEvent(string eventName)
        {
            EngineHost.RecordActivity("analytics: design event " + eventName);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            EngineHost.RecordActivity(string.Format("analytics: business event {0} {1} {2} {3} {4}", amount, currency, itemType, itemId, cartType));
        }
    }
}
