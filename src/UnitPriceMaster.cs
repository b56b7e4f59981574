using System.Linq;
using UnityEngine;

/// <summary>
/// UnitPriceMaster
/// </summary>
public class UnitPriceMaster : MasterBase<UnitPriceMaster>
{
	public int UnitCount { get; private set; }
	public int Price { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static UnitPriceMaster GetByPK(long value)
	{
		// The row key is the unit count itself, so a count with no row gives null rather than a
		// computed price.
		return MasterBase<UnitPriceMaster>.Load().FirstOrDefault(d => d.UnitCount == value);
	}
}
