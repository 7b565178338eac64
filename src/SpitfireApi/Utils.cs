using UnityEngine;
using System.Globalization;

namespace SpitfireApi{
	public class Utils {
		private readonly IUtils _implementation;
		private readonly SpitfireConfig _spitfireConfig;

        public Utils(SpitfireConfig spitfireConfig) {
            _spitfireConfig = spitfireConfig;
#if UNITY_EDITOR
            _implementation = new UtilsStub();
#elif UNITY_ANDROID
            switch(spitfireConfig.GetAndroidStore()){
                case SpitfireConfig.AndroidStore.GooglePlay:
                default:
                    _implementation = new UtilsGoogle();
                    break;
                case SpitfireConfig.AndroidStore.Amazon:
                    _implementation = new UtilsAmazon();
                    break;
            }
#elif UNITY_IOS
			_implementation = new UtilsIphone();
#elif UNITY_WEBGL
			_implementation = new UtilsWebGL();
#else
			_implementation = new UtilsStub();
#endif
        }
		
        public string GetVersion(){
            return Application.version;
        }
		
        public string GetOperatingSystem(){
            return SystemInfo.operatingSystem;
        }

        public string GetDeviceModel(){
            return SystemInfo.deviceModel;
        }

        public string GetDeviceId(){
            return _implementation.GetDeviceId();
        }

        public string GetLocale(){
            return _implementation.GetLocale();
        }

        public string GetAdvertisingId(){
            return _implementation.GetAdvertisingId();
        }

        public string GetPlatform(){
            return _implementation.GetPlatform();
        }

        public string GetUserAgent(){
            return string.Format("{0}/{1}/{2}", GetPlatformTitleCase(), _spitfireConfig.GetApplicationName(), GetVersion());
        }

        private string GetPlatformTitleCase() {
            return System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(GetPlatform());
        }

        public SpitfireConfig.Environment GetEnvironment() {
            return _spitfireConfig.GetEnvironment();
        }

        public static void Log(string tag, object message){
            Debug.Log(string.Format("[{0}] {1}", tag, message));
        }

        public static void LogError(string tag, object message){
            Debug.LogError(string.Format("[{0}] {1}", tag, message));
        }
    }
}
