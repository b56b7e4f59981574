/*
 * Turns one key and its values into key[]=value pairs; Param (escaped) and Signature (raw) both
 * join the pairs from ToList, so they list the same values in the same order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Donuts.Network
{
	/// <summary>
	/// One key with a list of values, sent as key[]=v1&amp;key[]=v2 in list order (nothing when empty).
	/// </summary>
	public class ListParam<T> : IParamElement
	{
		readonly T[] values;

		public ListParam(string key, params T[] values)
		{
			Key = key;
			// A null array becomes empty. Cloning keeps later changes to the caller's array out of
			// this parameter.
			this.values = values == null ? new T[0] : (T[])values.Clone();
		}

		public ListParam(string key, IEnumerable<T> values)
		{
			Key = key;
			this.values = values == null ? new T[0] : values.ToArray();
		}

		public string Key { get; private set; }

		public string Param()
		{
			return NetworkUtil.JoinPairs(ToList(), true);
		}

		public string Signature()
		{
			return NetworkUtil.JoinPairs(ToList(), false);
		}

		public IList<KeyValuePair<string, string>> ToList()
		{
			// For example, key "ids" with values 3 and 5 gives the raw signature ids[]=3&ids[]=5.
			return values.Select(v => new KeyValuePair<string, string>(Key + "[]", NetworkUtil.FormatValue(v))).ToList();
		}

		public object GetObject()
		{
			// Returns a copy, so callers cannot change the stored values.
			return (T[])values.Clone();
		}
	}
}
