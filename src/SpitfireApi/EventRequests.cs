/*
 * Turns analytics events into requests on the shared queue, each answered by a promise of a
 * Response.
 */
using TorroVel;
using RSG;

namespace SpitfireApi
{
    /// <summary>
    /// The server calls for analytics events.
    /// </summary>
    public class EventRequests
    {
        private readonly QueueExecutor _queueExecutor;

        public EventRequests(QueueExecutor queueExecutor)
        {
            _queueExecutor = queueExecutor;
        }

        public IPromise<Response> LogEvent(DavinciEventType eventType, string screen, string element, string value)
        {
            // The event type goes out as its enum member's name, so renaming a member changes what
            // the server receives.
            return _queueExecutor.Send<Response>("event/log", new { type = eventType.ToString(), screen = screen, element = element, value = value });
        }

        public IPromise<Response> LogCustomEvent(string name, TrackVars trackVars)
        {
            // Only trackVars.Values is sent, under the name vars.
            return _queueExecutor.Send<Response>("event/custom", new { name = name, vars = trackVars.Values });
        }
    }
}
