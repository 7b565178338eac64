/*
 * Reads device facts through Unity's Java bridge: the device ID, the default locale and the
 * current activity, disposing each Java wrapper after use. Subclasses override the platform name
 * and the advertising ID.
 */
using UnityEngine;

namespace SpitfireApi{
    public class UtilsAndroid : IUtils {

        public virtual string GetAdvertisingId(){
            return string.Empty;
        }

        public virtual string GetDeviceId(){
            AndroidJavaObject currentActivity = GetActivity();
            AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");

            AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
            // Settings.Secure.getString with the ANDROID_ID key reads the per-device Android ID
            // through the activity's content resolver.
            string deviceId = secure.CallStatic<string>("getString", contentResolver, secure.GetStatic<string>("ANDROID_ID"));
            secure.Dispose();
            currentActivity.Dispose();
            contentResolver.Dispose();

            return deviceId;
        }

        public virtual string GetLocale(){
            AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject localeObject = localeClass.CallStatic<AndroidJavaObject>("getDefault");
            string language = localeObject.Call<string>("getLanguage");
            string country = localeObject.Call<string>("getCountry");

            localeClass.Dispose();
            localeObject.Dispose();

            // Joins language and country with an underscore, so "en" and "US" give "en_US".
            return string.Format("{0}_{1}", language, country);
        }

        public virtual string GetPlatform(){
            return "androidunknown";
        }

        protected AndroidJavaObject GetActivity()
        {
            // The using block disposes only the UnityPlayer class wrapper; the caller must dispose
            // the returned activity object.
            using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                return unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
    }
}
