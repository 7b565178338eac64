using UnityEngine;

namespace SpitfireApi{
    internal class UtilsStub : IUtils{
        public UtilsStub(){
            Debug.Log("[Spitfire] Not running on known platform. Using stub utils");
        }

        public string GetAdvertisingId(){
            //implictly return null. As advertising id can be potential invalid
            //Returning an empty string will mean it will make it's way into headers and affect headers
            return null;
        }

        /// <summary>
        /// Stores a generated GUID in PlayerPrefs so the same id comes back across sessions. An
        /// empty stored value also leads to a new one.
        /// </summary>
        public string GetDeviceId(){
            string deviceId = PlayerPrefs.GetString("DAVINCI.DEVICE_ID");
            if (string.IsNullOrEmpty(deviceId)){
                deviceId = System.Guid.NewGuid().ToString();
                PlayerPrefs.SetString("DAVINCI.DEVICE_ID", deviceId);
            }
            return deviceId;
        }

        public string GetLocale(){
            return "en_US";
        }

        public string GetPlatform(){
            return "editor";
        }
    }
}
