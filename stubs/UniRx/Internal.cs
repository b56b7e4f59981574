// Stand-in for UniRx's observable plumbing (library not available here): plain observers, observables and subscriptions used by the operators.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UniRx
{
	internal sealed class ActionDisposable : IDisposable
	{
		Action action;

		public ActionDisposable(Action action)
		{
			this.action = action;
		}

		public void Dispose()
		{
			var a = action;
			action = null;
			if (a != null)
			{
				a();
			}
		}
	}

	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;

		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext;
			this.onError = onError ?? (e => ExceptionDispatchInfo.Capture(e).Throw());
			this.onCompleted = onCompleted ?? (() => { });
		}

		public void OnNext(T value)
		{
			onNext(value);
		}

		public void OnError(Exception error)
		{
			onError(error);
		}

		public void OnCompleted()
		{
			onCompleted();
		}
	}

	// Passes nothing on after the end of the sequence, and then lets the subscription go.
	internal sealed class AutoDetachObserver<T> : IObserver<T>
	{
		readonly IObserver<T> observer;
		IDisposable resource;
		bool stopped;

		public AutoDetachObserver(IObserver<T> observer)
		{
			this.observer = observer;
		}

		public void SetResource(IDisposable resource)
		{
			this.resource = resource;
			if (stopped)
			{
				resource.Dispose();
			}
		}

		public void OnNext(T value)
		{
			if (!stopped)
			{
				observer.OnNext(value);
			}
		}

		public void OnError(Exception error)
		{
			if (stopped) return;
			stopped = true;
			try { observer.OnError(error); }
			finally { if (resource != null) resource.Dispose(); }
		}

		public void OnCompleted()
		{
			if (stopped) return;
			stopped = true;
			try { observer.OnCompleted(); }
			finally { if (resource != null) resource.Dispose(); }
		}
	}

	internal sealed class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;

		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
		{
			this.subscribe = subscribe;
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			var detach = new AutoDetachObserver<T>(observer);
			var resource = subscribe(detach) ?? new ActionDisposable(null);
			detach.SetResource(resource);
			return resource;
		}
	}

	// Hands each value to every current observer; an observer added while a value is handed on waits for the next one.
	internal sealed class Subject<T> : IObservable<T>
	{
		readonly List<IObserver<T>> observers = new List<IObserver<T>>();

		public IDisposable Subscribe(IObserver<T> observer)
		{
			observers.Add(observer);
			return new ActionDisposable(() => observers.Remove(observer));
		}

		public void OnNext(T value)
		{
			foreach (var o in observers.ToArray())
			{
				// One let go by an earlier observer's handler gets nothing more.
				if (observers.Contains(o))
				{
					o.OnNext(value);
				}
			}
		}
	}
}
