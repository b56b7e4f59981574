// Stand-in for UniRx's CompositeDisposable (library not available here): a set of subscriptions let go together.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public class CompositeDisposable : IDisposable
	{
		readonly List<IDisposable> items = new List<IDisposable>();
		bool disposed;

		public CompositeDisposable()
		{
		}

		// Once this set is disposed, what is added is disposed at once.
		public void Add(IDisposable item)
		{
			if (disposed)
			{
				item.Dispose();
				return;
			}
			items.Add(item);
		}

		// Disposes what the set holds and empties it; the set stays usable.
		public void Clear()
		{
			var list = items.ToArray();
			items.Clear();
			foreach (var item in list)
			{
				item.Dispose();
			}
		}

		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			Clear();
		}
	}
}
