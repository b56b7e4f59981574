/*
 * One keyed parameter that renders its own text, signature and key-value pairs.
 */
using System.Collections.Generic;

namespace Donuts.Network
{
	public interface IParamElement
	{
		string Key { get; }
		string Param();
		string Signature();
		IList<KeyValuePair<string, string>> ToList();
		object GetObject();
	}
}
