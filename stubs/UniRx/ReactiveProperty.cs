// Stand-in for UniRx's ReactiveProperty<T> (library not available here): a value that tells its subscribers when it changes.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public class ReactiveProperty<T> : IObservable<T>
	{
		readonly Subject<T> changed = new Subject<T>();
		T value;

		public ReactiveProperty()
		{
		}

		// Setting an equal value tells no one.
		public T Value
		{
			get { return value; }
			set
			{
				if (EqualityComparer<T>.Default.Equals(this.value, value))
				{
					return;
				}
				this.value = value;
				changed.OnNext(value);
			}
		}

		// A new subscriber gets the current value at once, then each change.
		public IDisposable Subscribe(IObserver<T> observer)
		{
			var subscription = changed.Subscribe(observer);
			observer.OnNext(value);
			return subscription;
		}
	}
}
