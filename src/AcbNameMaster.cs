using System.Linq;
using UnityEngine;

/// <summary>
/// AcbNameMaster
/// </summary>
public class AcbNameMaster : MasterBase<AcbNameMaster>
{
	public int Type { get; private set; }
	public string Label { get; private set; }
	public int Digit { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static AcbNameMaster GetByPK(params long[] values)
	{
		// Rows are looked up by Type; when a Type is duplicated, only the first row is ever found.
		return MasterBase<AcbNameMaster>.Load().FirstOrDefault(d => d.Type == values[0]);
	}
}
