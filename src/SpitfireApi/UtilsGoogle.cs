/*
 * Google Play variant of the Android utilities: it reports the platform as "android" and reads the
 * advertising ID from Google Play services' AdvertisingIdClient with the current activity, then
 * disposes the Java wrappers.
 */
using UnityEngine;

namespace SpitfireApi{
    internal class UtilsGoogle : UtilsAndroid {

        public override string GetAdvertisingId(){
            AndroidJavaObject currentActivity = GetActivity();
            AndroidJavaClass clientClass = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
            AndroidJavaObject advertisingInfo = clientClass.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
            string advertisingId = advertisingInfo.Call<string>("getId");
			
			currentActivity.Dispose();
			clientClass.Dispose();
			advertisingInfo.Dispose();

            return advertisingId;
        }

        public override string GetPlatform(){
            return "android";
        }
    }
}
