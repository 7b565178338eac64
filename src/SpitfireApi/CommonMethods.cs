/*
 * Reads typed client settings from the server's Settings object, which GetSettings fetches after
 * login and keeps in _spitfire.Persistence. The properties are flattened once into a key-value
 * dictionary and cached in _clientProperties, and that cache is dropped whenever new Settings are
 * stored. Each GetClientProperty overload returns its def argument when no settings are stored or
 * the key is absent; otherwise it converts the stored string to its own type. Banner campaigns and
 * the ad config string are read straight from the stored Settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorroVel;
using RSG;

namespace SpitfireApi
{
    public class CommonMethods
    {
        private const string Tag = "Common";
        private const string ClientSettingsKey = "client_settings";

        /// <summary>
        /// This is a public delegate field rather than an event, so callers can also assign it or
        /// invoke it directly.
        /// </summary>
        public Action<Settings> OnSettingsReceived;

        private readonly Spitfire _spitfire;
        private readonly CommonRequests _commonRequests;
        private readonly SpitfireConfig.AdConfig _adConfig;
        private Dictionary<string, string> _clientProperties;

        public CommonMethods(Spitfire spitfire, CommonRequests commonRequests, SpitfireConfig.AdConfig adConfig)
        {
            _spitfire = spitfire;
            _commonRequests = commonRequests;
            _adConfig = adConfig;
        }

        public void InitializeOnLogin(SessionUser sessionUser, LoginType loginType)
        {
            GetSettings();
        }

        /// <summary>
        /// Int32.Parse throws when the stored value is not an integer; def covers only the
        /// missing-key case.
        /// </summary>
        public int GetClientProperty(string key, int def)
        {
            Dictionary<string, string> clientProperties = ClientProperties;
            if (clientProperties != null && clientProperties.ContainsKey(key))
            {
                return Int32.Parse(clientProperties[key]);
            }
            return def;
        }

        public int? GetClientProperty(string key, int? def)
        {
            Dictionary<string, string> clientProperties = ClientProperties;
            if (clientProperties != null && clientProperties.ContainsKey(key))
            {
                return Int32.Parse(clientProperties[key]);
            }
            return def;
        }

        public string GetClientProperty(string key, string def)
        {
            Dictionary<string, string> clientProperties = ClientProperties;
            if (clientProperties != null && clientProperties.ContainsKey(key))
            {
                return clientProperties[key];
            }
            return def;
        }

        /// <summary>
        /// The platform key "name@android" is tried before "name", and either value is parsed as
        /// JSON into T. For example, when both "limit" and "limit@android" exist, the latter is
        /// returned. The other overloads read only the plain key.
        /// </summary>
        public T GetClientProperty<T>(string key, T def)
        {
            Dictionary<string, string> clientProperties = ClientProperties;
            if (clientProperties != null)
            {
                string atKey = key + "@android";
                if (clientProperties.ContainsKey(atKey))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(clientProperties[atKey]);    
                }
                if (clientProperties.ContainsKey(key))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(clientProperties[key]);
                }
                
            }
            return def;
        }

        public int[] GetClientProperty(string key, int[] def)
        {
            Dictionary<string, string> clientProperties = ClientProperties;
            if (clientProperties != null && clientProperties.ContainsKey(key))
            {
                List<int> output = new List<int>();
                // "1,2,3" yields {1, 2, 3}. An empty value gives one empty entry, which
                // Int32.Parse rejects.
                string[] storedProperties = clientProperties[key].Split(new[] {","}, StringSplitOptions.None);
                foreach (string property in storedProperties)
                {
                    output.Add(Int32.Parse(property));
                }
                return output.ToArray();
            }
            return def;
        }

        /// <summary>
        /// This is a plain comma split with no trimming, so "a, b" yields "a" and " b".
        /// </summary>
        public string[] GetClientProperty(string key, string[] def)
        {
            Dictionary<string, string> clientProperties = ClientProperties;
            if (clientProperties != null && clientProperties.ContainsKey(key))
            {
                return clientProperties[key].Split(new[] {","}, StringSplitOptions.None);
            }
            return def;
        }

        /// <summary>
        /// Convert.ToBoolean accepts "true" or "false" in any letter case and throws for any other
        /// text.
        /// </summary>
        public bool GetClientProperty(string key, bool def)
        {
            Dictionary<string, string> clientProperties = ClientProperties;
            if (clientProperties != null && clientProperties.ContainsKey(key))
            {
                return Convert.ToBoolean(clientProperties[key]);
            }
            return def;
        }

        /// <summary>
        /// Built lazily from the stored Settings. The null results are not cached, so later calls
        /// try again once settings exist.
        /// </summary>
        private Dictionary<string, string> ClientProperties
        {
            get
            {
                if (_clientProperties == null)
                {
                    if (_spitfire.Persistence == null)
                    {
                        return null;
                    }
                    Settings clientSettings = Settings;
                    if (clientSettings == null || clientSettings.properties == null)
                    {
                        Utils.Log(Tag, "No persisted client settings");
                        return null;
                    }
                    Dictionary<string, string> clientPropertiesDict = new Dictionary<string, string>();
                    foreach (Settings.SettingProperty clientProperty in clientSettings.properties)
                    {
                        // Null entries and empty keys are skipped. Dictionary.Add throws if two
                        // properties share a key.
                        if (clientProperty != null && !string.IsNullOrEmpty(clientProperty.key))
                        {
                            clientPropertiesDict.Add(clientProperty.key, clientProperty.value);
                        }
                    }
                    _clientProperties = clientPropertiesDict;
                }
                return _clientProperties;
            }
        }

        /// <summary>
        /// Returns null when no settings are stored, rather than an empty list; AdConfig below does
        /// the same.
        /// </summary>
        public List<Settings.BannerCampaign> BannerCampaigns
        {
            get
            {
                Settings settings = Settings;
                if (settings == null)
                {
                    Utils.Log(Tag, "No persisted client settings");
                    return null;
                }
                return settings.bannerCampaigns;
            }
        }

        public string AdConfig
        {
            get
            {
                Settings settings = Settings;
                if (settings == null)
                {
                    Utils.Log(Tag, "Common - No persisted client settings");
                    return null;
                }
                return settings.adConfig;
            }
        }

        private Settings Settings
        {
            get { return _spitfire.Persistence != null ? _spitfire.Persistence.Get<Settings>(ClientSettingsKey) : null; }
            set 
            { 
                _spitfire.Persistence.Put(ClientSettingsKey, value);
                // Storing new settings clears the cached dictionary, so the next property read
                // rebuilds it from them.
                _clientProperties = null;
            }
        }

        /// <summary>
        /// Sends the player and the configured ad config id, or null when no ad config was given.
        /// The result is stored before OnSettingsReceived fires.
        /// </summary>
        public IPromise<Settings> GetSettings()
        {
            string adConfig = _adConfig != null ? _adConfig.Id : null;
            return _commonRequests.Settings(_spitfire.Player, adConfig)
                .Then(settings => Settings = settings)
                .Then(settings => TriggerOnSettingsReceived(settings));
        }

        private void TriggerOnSettingsReceived(Settings settings)
        {
            if (OnSettingsReceived != null)
            {
                OnSettingsReceived(settings);
            }
        }
    }
}
