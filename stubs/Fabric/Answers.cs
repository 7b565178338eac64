// Stand-in for the Fabric Answers analytics SDK: records each event it is sent with its attributes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogLevelStart(string levelName)
        {
            EngineHost.RecordActivity("answers: level start " + levelName);
        }

        public static void LogLevelEnd(string levelName)
        {
            EngineHost.RecordActivity("answers: level end " + levelName);
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            EngineHost.RecordActivity("answers: " + eventName + Attributes(customAttributes));
        }

        public static void LogStartCheckout(decimal totalPrice, string currency, int itemCount, Dictionary<string, object> customAttributes)
        {
            EngineHost.RecordActivity(string.Format("answers: start checkout {0} {1} x{2}{3}", totalPrice, currency, itemCount, Attributes(customAttributes)));
        }

        public static void LogPurchase(decimal price, string currency, bool success, string itemName, string itemType, string itemId)
        {
            // The record leaves out itemType and itemId, which the real SDK sends to Answers.
            EngineHost.RecordActivity(string.Format("answers: purchase {0} {1} {2} success {3}", itemName, price, currency, success));
        }

        public static void LogAddToCart()
        {
            EngineHost.RecordActivity("answers: add to cart");
        }

        private static string Attributes(Dictionary<string, object> customAttributes)
        {
            return " {" + string.Join(", ", customAttributes.Select(pair => pair.Key + "=" + pair.Value)) + "}";
        }
    }
}
