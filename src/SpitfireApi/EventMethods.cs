/*
 * Passes analytics events to EventRequests and returns its promise unchanged.
 */
using TorroVel;
using RSG;

namespace SpitfireApi
{
    public class EventMethods
    {
        private readonly Spitfire _spitfire;
        private readonly EventRequests _eventRequests;

        public EventMethods(Spitfire spitfire, EventRequests eventRequests)
        {
            _spitfire = spitfire;
            _eventRequests = eventRequests;
        }

        /// <summary>
        /// Screen, element and value default to empty strings when they are not given.
        /// </summary>
        public IPromise<Response> LogEvent(DavinciEventType eventType, string screen = "", string element = "", string value = "")
        {
            return _eventRequests.LogEvent(eventType, screen, element, value);
        }

        public IPromise<Response> LogCustomEvent(string eventName, TrackVars trackVars)
        {
            return _eventRequests.LogCustomEvent(eventName, trackVars);
        }
    }
}
