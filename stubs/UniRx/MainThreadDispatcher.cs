// Stand-in for UniRx's MainThreadDispatcher (library not available here): a hidden object whose coroutines run the timers on the frame loop.
using UnityEngine;

namespace UniRx
{
	public class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;

		// Made on first use and kept across scenes; made again if it was destroyed.
		internal static MainThreadDispatcher Instance
		{
			get
			{
				if (instance == null)
				{
					var gameObject = new GameObject("MainThreadDispatcher");
					instance = gameObject.AddComponent<MainThreadDispatcher>();
					DontDestroyOnLoad(gameObject);
				}
				return instance;
			}
		}
	}
}
