/*
 * Sends attribution events to Adjust and Facebook. Events are named entries set in the inspector,
 * and callers look them up by name. PostUniqueEvent records each sent name in PlayerPrefs, so an
 * event is reported at most once per device. Start initialises Adjust in its sandbox environment
 * unless the Spitfire config says Production. TriggerTrackerURL requests a tracker link with its
 * query string removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SpitfireApi;

namespace ZalviZo
{
	[Serializable]
	public class AttributionEvent
	{
		public string Name;
		public bool FacebookAttributionEvent;
		public string EventCode_iOS;
		public string EventCode_GooglePlay;
		public string EventCode_Amazon;
		public string EventCode_Web;

		public com.adjust.sdk.AdjustEvent GetEvent()
		{
			// Only the Google Play code is read, whatever platform is running.
			com.adjust.sdk.AdjustEvent newEvent = new com.adjust.sdk.AdjustEvent(EventCode_GooglePlay);
			return newEvent;
		}
	}

	public class AdjustEventReferenceAttribute : PropertyAttribute
	{
	};

	public class AttributionManager: Singleton<AttributionManager>
	{
		[SerializeField] private string m_appTokenIOS;
		[SerializeField] private string m_appTokenAndroid;

		[SerializeField] private bool m_enableFacebookAttribution;

		[SerializeField] private List<AttributionEvent> m_events;
		
		public List<AttributionEvent> AllEvents
		{
			get { return m_events; }
		}

		/// <summary>
		/// Linear search that returns the first event with a matching name, or null when none
		/// matches.
		/// </summary>
		public AttributionEvent EventForName(string name) {
				foreach (AttributionEvent ev in m_events) {
						if (ev.Name == name) {
							return ev;
						}
				}
				return null;
		}

		public void PostUniqueEvent(string eventNameReference)
		{
			// Null or empty names log a warning here; an unknown name reaches the other overload
			// as null and warns there instead.
			if (eventNameReference != null && eventNameReference != "")
			{
				PostUniqueEvent(EventForName(eventNameReference));
			}
			else
			{
				Debug.LogWarning ("[AdjustAttribution] Post Unique Event - eventNameReference == null, not sending any attribution.");
			}
		}

		public void PostNonUniqueFacebookEvent(string facebookEvent, float? value, Dictionary<string, object> parameters)
		{
		  //Post an activate app event and then this event to Facebook.
		  Facebook.Unity.FB.LogAppEvent (Facebook.Unity.AppEventNames.ActivatedApp);
		  Facebook.Unity.FB.LogAppEvent (facebookEvent, value, parameters);
		}
			
		public void PostUniqueEvent(AttributionEvent attributionEvent)
		{
			if (attributionEvent != null) {
				// The key "Attribution_" plus the event name reads 0 until the event is sent; once
				// it is set to 1 and saved, later calls for that name do nothing on this device.
				if (PlayerPrefs.GetInt("Attribution_" + attributionEvent.Name) == 0) {
				    Debug.Log ("[AdjustAttribution] Posting Unique Event - " + attributionEvent.Name);
					var adEvent = attributionEvent.GetEvent();
					com.adjust.sdk.Adjust.trackEvent(adEvent);
                    PlayerPrefs.SetInt("Attribution_" + attributionEvent.Name, 1);
					PlayerPrefs.Save();
				}
			} else {
				Debug.LogWarning ("[AdjustAttribution] PostEvent - AdjustAttributionEvent == null, not sending any attribution.");
			}
		}
        public IEnumerator TriggerTrackerURL(string inputUrlString)
        {
            // Split always yields at least one element, and the request uses only the text before
            // the first '?', so query parameters are dropped.
            string[] urlComponents = inputUrlString.Split('?');
            Debug.Log("Try and trigger adjust tracker " + inputUrlString);
            if (urlComponents.Length > 0 && urlComponents[0] != null)
            {
                string urlString = urlComponents[0];
                Debug.Log ("Trigger adjust tracker " + urlString);
                using (WWW www = new WWW(urlString))
                {
                    // Yielding the WWW suspends the coroutine until the request finishes; a null
                    // error counts as success.
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.Log("Tracker Click Error " + www.error);
                    }
                    else
                    {
                        Debug.Log("Tracker Clicked");
                    }
                }
            }
            else
            {
                yield break;
            }
        }

        void Start() {
            // The Android token is used on every platform; the iOS token field is not read here.
            string appToken = m_appTokenAndroid;
            
            // Any environment other than Production, that is Staging or Beta, starts Adjust in
            // sandbox mode.
            if (SpitfireConfig.Instance.GetEnvironment() != SpitfireConfig.Environment.Production) {
                com.adjust.sdk.AdjustConfig adjustConfig = new com.adjust.sdk.AdjustConfig(appToken, com.adjust.sdk.AdjustEnvironment.Sandbox);
                com.adjust.sdk.Adjust.start(adjustConfig);
            } else {
                com.adjust.sdk.AdjustConfig adjustConfig = new com.adjust.sdk.AdjustConfig(appToken, com.adjust.sdk.AdjustEnvironment.Production);
                com.adjust.sdk.Adjust.start(adjustConfig);
            }
        }
	}
}
