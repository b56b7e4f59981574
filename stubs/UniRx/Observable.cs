// Stand-in for UniRx's Observable operators (library not available here): the ones the game chains, with timers on the engine's frame clock.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
	public static class Observable
	{
		// Counts 0, 1, 2... once each period of scaled game time (Time.time), on the main thread's frame loop.
		public static IObservable<long> Interval(TimeSpan period)
		{
			return new AnonymousObservable<long>(observer =>
			{
				var state = new IntervalState();
				var dispatcher = MainThreadDispatcher.Instance;
				var coroutine = dispatcher.StartCoroutine(intervalLoop((float)period.TotalSeconds, observer, state));
				return new ActionDisposable(() =>
				{
					state.stopped = true;
					if (dispatcher != null && coroutine != null)
					{
						dispatcher.StopCoroutine(coroutine);
					}
				});
			});
		}

		class IntervalState
		{
			public bool stopped;
		}

		// Each due time counts from the start, so the ticks do not drift by a frame each.
		static IEnumerator intervalLoop(float seconds, IObserver<long> observer, IntervalState state)
		{
			float start = Time.time;
			long count = 0;
			while (!state.stopped)
			{
				float due = start + seconds * (count + 1);
				while (Time.time < due)
				{
					yield return null;
					if (state.stopped)
					{
						yield break;
					}
				}
				observer.OnNext(count++);
			}
		}

		// Subscribes to the source again each time it ends.
		public static IObservable<T> Repeat<T>(this IObservable<T> source)
		{
			return new AnonymousObservable<T>(observer =>
			{
				bool disposed = false;
				bool running = false;
				bool again = false;
				IDisposable current = null;
				Action next = null;
				next = () =>
				{
					if (running)
					{
						// The source ended while it was being subscribed: the loop below subscribes again.
						again = true;
						return;
					}
					running = true;
					try
					{
						do
						{
							again = false;
							if (disposed) return;
							if (current != null)
							{
								current.Dispose();
								current = null;
							}
							current = source.Subscribe(new AnonymousObserver<T>(observer.OnNext, observer.OnError, () => next()));
						} while (again);
					}
					finally
					{
						running = false;
					}
				};
				next();
				return new ActionDisposable(() =>
				{
					disposed = true;
					if (current != null)
					{
						current.Dispose();
						current = null;
					}
				});
			});
		}

		// Ends when the source and every inner sequence have ended.
		public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
		{
			return new AnonymousObservable<TR>(observer =>
			{
				var group = new CompositeDisposable();
				bool outerDone = false;
				int active = 0;
				Action inner = null;
				var outer = source.Subscribe(new AnonymousObserver<T>(x =>
				{
					IObservable<TR> next;
					try
					{
						next = selector(x);
					}
					catch (Exception e)
					{
						observer.OnError(e);
						return;
					}
					active++;
					group.Add(next.Subscribe(new AnonymousObserver<TR>(observer.OnNext, observer.OnError, () =>
					{
						active--;
						if (outerDone && active == 0)
						{
							observer.OnCompleted();
						}
					})));
				}, observer.OnError, () =>
				{
					outerDone = true;
					if (active == 0)
					{
						observer.OnCompleted();
					}
				}));
				group.Add(outer);
				return group;
			});
		}

		public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
		{
			return new AnonymousObservable<T>(observer =>
			{
				int remaining = count;
				return source.Subscribe(new AnonymousObserver<T>(x =>
				{
					if (remaining > 0)
					{
						remaining--;
						return;
					}
					observer.OnNext(x);
				}, observer.OnError, observer.OnCompleted));
			});
		}

		// Passes the source on until other gives its first value, then ends.
		public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
		{
			return new AnonymousObservable<T>(observer =>
			{
				var group = new CompositeDisposable();
				group.Add(other.Subscribe(new AnonymousObserver<TOther>(_ => observer.OnCompleted(), observer.OnError, () => { })));
				group.Add(source.Subscribe(new AnonymousObserver<T>(observer.OnNext, observer.OnError, observer.OnCompleted)));
				return group;
			});
		}
	}
}
