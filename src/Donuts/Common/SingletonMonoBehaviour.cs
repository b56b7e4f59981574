/*
 * Gives each MonoBehaviour type T one shared Instance: the getter reuses the cached or scene
 * object, or else builds a GameObject named after T that survives scene loads.
 */
using UnityEngine;

namespace Donuts.Common
{
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		protected static T instance;

		public static T Instance {
			get {
				if( instance == null )
				{
					instance = (T)FindObjectOfType( typeof(T) );
					if( instance == null )
					{
						GameObject gameObject = new GameObject();
						instance = gameObject.AddComponent<T>();
						gameObject.name = instance.GetType().ToString();
						DontDestroyOnLoad(gameObject);
					}
				}
				return instance;
			}
		}
	}
}
