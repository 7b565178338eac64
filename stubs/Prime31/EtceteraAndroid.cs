// Stand-in for the Prime31 Etcetera plugin's Android local notifications: keeps the pending
// notifications and records each one scheduled or cancelled.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }

    public static class EtceteraAndroid
    {
        private static int s_lastId;
        private static readonly Dictionary<int, AndroidNotificationConfiguration> s_pending = new Dictionary<int, AndroidNotificationConfiguration>();

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            // Only stores and records the notification; nothing appears on the device, whereas the
            // plugin has Android show it secondsFromNow seconds later.
            int id = ++s_lastId;
            s_pending[id] = config;
            EngineHost.RecordActivity(string.Format("notification scheduled #{0} in {1}s: {2} - {3}", id, config.secondsFromNow, config.title, config.subtitle));
            return id;
        }

        public static void cancelNotification(int id)
        {
            AndroidNotificationConfiguration config;
            s_pending.Remove(id, out config);
            EngineHost.RecordActivity("notification cancelled #" + id + (config == null ? "" : ": " + config.title));
        }
    }
}
