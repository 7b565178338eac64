// Stand-in for the Facebook SDK (Facebook.Unity): FB initialises at once and records the app
// activation and app events it is sent. The SDK's delegate and result types are in src/Facebook/Unity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init(InitDelegate onInitComplete)
        {
            EngineHost.RecordActivity("facebook: initialised");
            onInitComplete();
        }

        public static void ActivateApp()
        {
            EngineHost.RecordActivity("facebook: app activated");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string parameterText = parameters == null ? "" : " {" + string.Join(", ", parameters.Select(pair => pair.Key + "=" + pair.Value)) + "}";
            EngineHost.RecordActivity("facebook: app event " + logEvent + (valueToSum == null ? "" : " " + valueToSum) + parameterText);
        }
    }

    public static class AppEventNames
    {
        public const string ActivatedApp = "activated_app";
    }

    /// <summary>
    /// A signed-in user's token, as the login results name it; nothing reads from it.
    /// </summary>
    public class AccessToken
    {
    }
}
