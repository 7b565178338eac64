/*
 * Amazon variant of the Android utilities: it reports the platform as "amazon" and an empty
 * advertising ID.
 */
using UnityEngine;

namespace SpitfireApi{
    public class UtilsAmazon : UtilsAndroid {

        public override string GetAdvertisingId() {
            return string.Empty;
        }

        public override string GetPlatform() {
            return "amazon";
        }
    }
}
