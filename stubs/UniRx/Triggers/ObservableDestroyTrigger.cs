// Stand-in for UniRx's ObservableDestroyTrigger (library not available here): disposes what was added to it when its GameObject is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		readonly List<IDisposable> disposables = new List<IDisposable>();
		bool destroyed;

		public void AddDisposableOnDestroy(IDisposable disposable)
		{
			if (destroyed)
			{
				disposable.Dispose();
				return;
			}
			disposables.Add(disposable);
		}

		void OnDestroy()
		{
			if (destroyed) return;
			destroyed = true;
			var list = disposables.ToArray();
			disposables.Clear();
			foreach (var d in list)
			{
				d.Dispose();
			}
		}
	}
}
