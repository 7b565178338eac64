using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SpitfireApi
{
    public class SpitfireConfig : ScriptableObject{
        private const string AssetName     = "SpitfireConfig";
        private const string AssetExtension = "asset";
        private const string SpitfireDir   = "Spitfire";
        private const string ResourcesDir  = "Resources";

        [SerializeField]
        [Tooltip("Server environment type")]
        private Environment _environment;
        [SerializeField]
        [Tooltip("Override for API url, if set will ignore default server urls")]
        private string _apiUrlOverride;
        [SerializeField]
        [Tooltip("Application Key as defined on Leonardo. E.g. WordBrain = <application-key>")]
        private string _applicationKey;
        [SerializeField]
        [Tooltip("Application name used as part of the UserAgent. E.g. WordGenius, Rumble")]
        private string _applicationName;
        [SerializeField]
        [Tooltip("Android only. Which store was the game installed from?")]
        private AndroidStore _androidStore;

        [SerializeField]
        [Tooltip("WebGL only. Facebook game page to redirect to if the player cancels during Facebook login")]
        private string _facebookGamePageUrl = "https://www.facebook.com/examplegamestudio";

        [SerializeField]
        [Tooltip("List of ad configurations per platform and server environment as defined on Leonardo")]
        private List<AdConfig> _adConfigs;

        [SerializeField]
        [Tooltip("List of currency Ids supported by the game. E.g. WordBrain Hints = 7")]
        private List<Currency> _currencies;

        [SerializeField]
        [Tooltip("Whether Spitfire should automatically or manually register the player")]
        private LoginRegistrationType _registrationType;
		
        public string GetServerUrl() {
            if (IsApiUrlOverrideValid()){
                return GetApiUrlOverride();
            }
            switch (_environment){
                case Environment.Staging:
                    return "https://api-staging.example/api/";
                case Environment.Beta:
                    return "https://api-beta.example/api/";
                case Environment.Production:
                    return "https://api.example/api/";
                default:
                    return "https://api-staging.example/api/";
            }
        }

        public Environment GetEnvironment(){
            return _environment;
        }

        public string GetApiUrlOverride() {
            return _apiUrlOverride;
        }

        private bool IsApiUrlOverrideValid() {
            return !string.IsNullOrEmpty(_apiUrlOverride) && System.Uri.IsWellFormedUriString(_apiUrlOverride, System.UriKind.Absolute) && _apiUrlOverride.EndsWith("/api/");
        }

        public string GetApplicationKey() {
            return _applicationKey;
        }

        public AndroidStore GetAndroidStore() {
            return _androidStore;
        }

        public string GetApplicationName(){
            return _applicationName;
        }

        public List<Currency> GetCurrencies(){
            return _currencies;
        }

        public AdConfig GetAdConfig(){
            return _adConfigs.FirstOrDefault(adConfig => adConfig.Platform == GetPlatform() && adConfig.Environment == _environment);
        }

        private Platform GetPlatform() {
#if UNITY_EDITOR
            return Platform.WebGL;
#elif UNITY_ANDROID
            return Platform.Android;
#elif UNITY_IOS
            return Platform.iOS;
#elif UNITY_WEBGL
            return Platform.WebGL;
#else
            Development.Warning("Unknown platform");
            return Platform.Android;
#endif
        }

        public string GetFacebookGamePageUrl() {
            return _facebookGamePageUrl;
        }

        public LoginRegistrationType GetRegistrationType() {
            return _registrationType;
        }

        //Singleton Code

        private static SpitfireConfig _instance;

        public static SpitfireConfig Instance{
            get
            {
                if (_instance == null){

                    _instance = Resources.Load<SpitfireConfig>(AssetName);

                    if (_instance == null){
                        string assetPath = string.Join(".", new string[]{
                            AssetName,
                            AssetExtension
                        });


#if UNITY_EDITOR
                        _instance = CreateInstance<SpitfireConfig>();
                        UnityEditor.AssetDatabase.CreateFolder(string.Format("Assets/{0}", ResourcesDir), SpitfireDir);
                        UnityEditor.AssetDatabase.CreateAsset(_instance, string.Format("Assets/{0}/{1}/{2}", ResourcesDir, SpitfireDir, assetPath));
                        UnityEditor.AssetDatabase.SaveAssets();
                        UnityEditor.AssetDatabase.Refresh();
                        UnityEditor.EditorGUIUtility.PingObject(_instance);
                        UnityEditor.Selection.activeObject = _instance;
                        Development.Error(assetPath + " created", _instance);
#else
                        _instance = CreateInstance<SpitfireConfig>();
                        Development.Error(assetPath + " could not be loaded - Created transient instance.");
#endif
                    }
                }
                return _instance;
            }
        }

        [System.Serializable]
        public enum Environment{
            Staging,
            Beta,
            Production,
        }

        [System.Serializable]
        public enum Platform
        {
            Android,
            iOS,
            Amazon,
            WebGL
        }

		[System.Serializable]
		public enum CurrencyId{
			Coin = 1,
			Star,
			IAP,
			FacebookConnect,
			TournamentPoints,
			Ink,
			Hint,
			Chips,
			Stamp,
			Gem
		}

        [System.Serializable]
        public enum AndroidStore{
            GooglePlay,
            Amazon
        }

        [System.Serializable]
        public enum LoginRegistrationType{
            Auto,
            Manual
        }

        [System.Serializable]
        public class AdConfig{
            [SerializeField]
            private Environment _environment;
            [SerializeField]
            private Platform _platform;
            [SerializeField]
            private string _id;

            public Environment Environment{
                get { return _environment; }
            }

            public Platform Platform{
                get { return _platform; }
            }

            public string Id{
                get { return _id; }
            }
        }

        [System.Serializable]
        public class Currency{
            [SerializeField]
            [Tooltip("The currency of this wallet as defiend by Davinci")]
            private CurrencyId _id;
            [SerializeField]
            [Tooltip("The default amount to give to new players")]
            private int _defaultAmount;

            public CurrencyId Id{
                get { return _id; }
            }

            public int DefaultAmount{
                get { return _defaultAmount; }
            }
        }
    }

}
