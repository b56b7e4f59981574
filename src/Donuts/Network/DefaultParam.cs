using System.Collections.Generic;
using System.Linq;

namespace Donuts.Network
{
	/// <summary>
	/// The set of elements one request sends, in the order they were added.
	/// </summary>
	public class DefaultParam : IParam
	{
		readonly List<IParamElement> elements = new List<IParamElement>();

		public DefaultParam(params IParamElement[] elements)
		{
			if (elements != null) {
				foreach (IParamElement elem in elements) {
					AddParam(elem);
				}
			}
		}

		/// <summary>
		/// Form-encoded body: key=value pairs joined by '&amp;', keys and values escaped.
		/// </summary>
		public string Param()
		{
			return NetworkUtil.JoinPairs(pairs(), true);
		}

		/// <summary>
		/// The text a request signs: unescaped key=value pairs ordered by key (pairs of one key keep
		/// their order), joined by '&amp;'.
		/// </summary>
		public string Signature()
		{
			return NetworkUtil.JoinPairs(pairs().OrderBy(p => p.Key, System.StringComparer.Ordinal), false);
		}

		public IList<IParamElement> ToList()
		{
			return elements.AsReadOnly();
		}

		public void AddParam(IParamElement elem)
		{
			if (elem != null) {
				elements.Add(elem);
			}
		}

		public void Merge(IParam other)
		{
			if (other != null) {
				foreach (IParamElement elem in other.ToList().ToArray()) {
					AddParam(elem);
				}
			}
		}

		IEnumerable<KeyValuePair<string, string>> pairs()
		{
			return elements.SelectMany(e => e.ToList());
		}
	}
}
