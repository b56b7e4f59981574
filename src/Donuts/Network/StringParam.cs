using System.Collections.Generic;

namespace Donuts.Network
{
	/// <summary>
	/// One key with one value, sent as key=value. With escape set (free text typed by the player) the value
	/// itself travels percent-escaped, so the signed message stays plain ASCII; the server unescapes it once.
	/// </summary>
	public class StringParam<T> : IParamElement
	{
		readonly T value;
		readonly bool escape;

		public StringParam(string key, T value)
		{
			Key = key;
			this.value = value;
		}

		public StringParam(string key, T value, bool escape) : this(key, value)
		{
			this.escape = escape;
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
				new KeyValuePair<string, string>(Key, escape
					? System.Uri.EscapeDataString(NetworkUtil.FormatValue(value))
					: NetworkUtil.FormatValue(value))
			};
		}

		public object GetObject()
		{
			return value;
		}
	}
}
