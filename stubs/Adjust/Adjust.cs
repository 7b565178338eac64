// Stand-in for the Adjust attribution SDK (com.adjust.sdk): records the start and every tracked event.
using System.Globalization;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public class AdjustConfig
    {
        public readonly string appToken;
        public readonly AdjustEnvironment environment;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }
    }

    public class AdjustEvent
    {
        public readonly string eventToken;
        private double? m_revenue;
        private string m_currency;
        private string m_transactionId;
        private string m_receipt;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            m_revenue = amount;
            m_currency = currency;
        }

        public void setTransactionId(string transactionId)
        {
            m_transactionId = transactionId;
        }

        public void setReceipt(string receipt, string transactionId)
        {
            m_receipt = receipt;
            m_transactionId = transactionId;
        }

        public override string ToString()
        {
            string text = eventToken;
            if (m_revenue != null)
            {
                text += " revenue " + m_revenue.Value.ToString(CultureInfo.InvariantCulture) + " " + m_currency;
            }
            if (m_transactionId != null)
            {
                text += " transaction " + m_transactionId;
            }
            if (m_receipt != null)
            {
                text += " with receipt";
            }
            return text;
        }
    }

    public static class Adjust
    {
        /// <summary>
        /// This only records the app token and environment. The real Adjust.start initialises the
        /// SDK, which then tracks sessions and sends them to Adjust's servers.
        /// </summary>
        public static void start(AdjustConfig config)
        {
            EngineHost.RecordActivity("adjust: start " + config.appToken + " in " + config.environment);
        }

        /// <summary>
        /// The event is only recorded as text here; the real SDK sends it to Adjust.
        /// </summary>
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            EngineHost.RecordActivity("adjust: event " + adjustEvent);
        }
    }
}
