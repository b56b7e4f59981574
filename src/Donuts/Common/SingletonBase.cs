/*
 * Lazily creates a shared T on the first Instance read; the setter may replace it.
 */
using UnityEngine;

namespace Donuts.Common
{
	public class SingletonBase<T> where T : new()
	{
		private static T instance;

		public static T Instance {
			get {
				if ( instance == null ) {
					instance = new T();
				}
				return instance;
			}
			set {
				instance = value;
			}
		}
	}
}
