/*
 * LINQ-style helpers over sequences and lists: iteration, search by position, pairing, lookup of
 * the maximum, and stack-like and queue-like removal from a List.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class LinqExtension {

    /// <summary>
    /// IEnumerableのForEach拡張
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> self, Action<T> action) {
        foreach (var x in self) action(x);
    }

    /// <summary>
    /// 条件に一致する要素の最初の位置を取得する
    /// </summary>
    public static int FirstIndexOf<T>(this IEnumerable<T> self, Func<T, bool> condition) {
        var i = 0;
        foreach (var x in self) {
            // The index counts from 0; -1 means no element matched, which includes an empty
            // sequence.
            if (condition(x)) return i;
            i++;
        }
        return -1;
    }

    /// <summary>
    /// IEnumerableのZip拡張
    /// </summary>
    public static IEnumerable<TResult> Zip<TFirst, TSecond, TResult>(
        this IEnumerable<TFirst> first,
        IEnumerable<TSecond> second,
        Func<TFirst, TSecond, TResult> resultSelector) {
        var itFirst = first.GetEnumerator();
        var itSecond = second.GetEnumerator();
        // Stops at the end of the shorter sequence; second is only advanced while first still has
        // an item.
        while (itFirst.MoveNext() && itSecond.MoveNext())
            yield return resultSelector(itFirst.Current, itSecond.Current);
    }

    /// <summary>
    /// 指定した要素の次の要素を返す
    /// </summary>
    /// <param name="current">キーとなる要素</param>
    /// <returns>次の要素</returns>
    public static T Next<T>(this IEnumerable<T> self, T current) {
        var list = self.ToList();
        // If current is absent, IndexOf gives -1, so Skip(0) returns the first element; after the
        // last element, FirstOrDefault returns default. For [a, b, c], Next(b) is c and Next(c) is
        // default.
        return list.Skip(list.IndexOf(current) + 1).FirstOrDefault();
    }

    /// <summary>
    /// 最大値となるそれぞれの要素の位置を返す(keySelectorで指定した結果の最大値)
    /// </summary>
    public static int MaxIndex<T, TKey>(this IEnumerable<T> self, Func<T, TKey> keySelector)
    where TKey : IComparable {
        var index = 0;
        var iMax = -1;
        var max = default(TKey);
        foreach (var x in self) {
            var current = keySelector(x);
            // The first element always sets the starting maximum; later elements replace it only
            // when strictly greater, so ties keep the earliest index. An empty sequence returns
            // -1.
            if (index == 0 || current.CompareTo(max) > 0) {
                iMax = index;
                max = current;
            }
            ++index;
        }
        return iMax;
    }

	/// <summary>
	/// Listの末尾を取得して、削除する
	/// </summary>
	public static T Pop<T>(this List<T> self) {
		// Last throws InvalidOperationException on an empty list, before anything is removed.
		var item = self.Last();
		self.RemoveAt(self.Count - 1);
		return item;
	}
	
	/// <summary>
	/// Listの先頭を取得して、削除する
	/// </summary>
	public static T Dequeue<T>(this List<T> self) {
		var item = self.First();
		// RemoveAt(0) shifts every remaining item down one place.
		self.RemoveAt(0);
		return item;
	}

    public static void Execute<T>(this IEnumerable<T> self) {
        // Counting walks the whole sequence, which forces deferred side effects, such as those in
        // a Select, to run.
        var _ = self.Count();
    }

    public static string Join(this IEnumerable<string> self, string separator) {
        return string.Join(separator, self.ToArray());
    }
}
