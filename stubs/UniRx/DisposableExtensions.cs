// Stand-in for UniRx's DisposableExtensions and ObserverExtensions (library not available here): Subscribe with a callback, AddTo a set or an object's lifetime.
using System;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public static class ObservableExtensions
	{
		// An error with no handler is thrown on, as the library does.
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
		}
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}

		// Disposed when the component's GameObject is destroyed (at once if it already is).
		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			if (component == null)
			{
				disposable.Dispose();
				return disposable;
			}
			var gameObject = component.gameObject;
			var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null)
			{
				trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
			}
			trigger.AddDisposableOnDestroy(disposable);
			return disposable;
		}
	}
}
