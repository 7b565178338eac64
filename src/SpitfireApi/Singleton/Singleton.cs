using UnityEngine;

namespace SpitfireApi.Singleton
{
    /// <summary>
    /// The SDK's name for the game's scene singleton: Instance finds the scene's one, or creates it
    /// on a new GameObject; a destroyed one is found or created again.
    /// </summary>
    public class Singleton<T> : ZalviZo.Singleton<T> where T : MonoBehaviour
    {
    }
}
