using System.Collections.Generic;

namespace Donuts.Network
{
	/// <summary>
	/// One key with one value, sent as key=value.
	/// </summary>
	public class StringParam<T> : IParamElement
	{
		readonly T value;

		public StringParam(string key, T value)
		{
			Key = key;
			this.value = value;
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
			return new List<KeyValuePair<string, string>> {
				new KeyValuePair<string, string>(Key, NetworkUtil.FormatValue(value))
			};
		}

		public object GetObject()
		{
			return value;
		}
	}
}
