/*
 * Sends a map as one parameter. ToList expands each entry into a pair named Key[formatted key]
 * with the formatted value, and Param and Signature join those same pairs, differing only in the
 * flag they pass to JoinPairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace Donuts.Network
{
	/// <summary>
	/// One key with a map, sent as key[k1]=v1&amp;key[k2]=v2 (nothing when empty).
	/// </summary>
	public class DictParam<TKey, TValue> : IParamElement
	{
		readonly Dictionary<TKey, TValue> values;

		public DictParam(string key, IDictionary<TKey, TValue> values)
		{
			Key = key;
			// The map is copied, so later changes to the caller's map do not change what is sent.
			// A null map gives an empty one.
			this.values = values == null ? new Dictionary<TKey, TValue>() : new Dictionary<TKey, TValue>(values);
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
			return values.Select(kv => new KeyValuePair<string, string>(
				Key + "[" + NetworkUtil.FormatValue(kv.Key) + "]", NetworkUtil.FormatValue(kv.Value))).ToList();
		}

		public object GetObject()
		{
			return new Dictionary<TKey, TValue>(values);
		}
	}
}
