/*
 * Contract for a set of parameter elements that renders text and a signature, and merges.
 */
using System.Collections.Generic;

namespace Donuts.Network
{
	public interface IParam
	{
		string Param();
		string Signature();
		IList<IParamElement> ToList();
		void AddParam(IParamElement elem);
		void Merge(IParam other);
	}
}
