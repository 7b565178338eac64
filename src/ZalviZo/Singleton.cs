using UnityEngine;

namespace ZalviZo
{
	/// <summary>
	/// Base of the game's managers. Instance is the scene's one, found among inactive objects too, since some managers
	/// sit on screens that are hidden at first. When the scene has none, one is made on a new GameObject named after
	/// the type. The instance is kept until it is destroyed, and then looked up again.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					T[] instances = FindObjectsOfType<T>(true);
					s_instance = instances.Length > 0 ? instances[0] : new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return s_instance;
			}
		}
	}
}
