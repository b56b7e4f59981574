using System;

namespace Donuts.Datas
{
	/// <summary>
	/// Marks a property or field that Json maps; the JSON key is the member's own name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class JsonFieldAttribute : Attribute
	{
	}
}
