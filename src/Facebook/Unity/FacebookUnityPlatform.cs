/*
 * Platforms the Facebook Unity code can tell apart, with Unknown first as the default.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer
    }
}
