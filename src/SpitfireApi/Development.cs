using UnityEngine;

namespace SpitfireApi
{
    /// <summary>
    /// Reports setup problems of the SDK through the Unity log.
    /// </summary>
    public static class Development
    {
        public static void Warning(string message)
        {
            Debug.LogWarning("[Spitfire] " + message);
        }

        public static void Error(string message)
        {
            Debug.LogError("[Spitfire] " + message);
        }
    }
}
