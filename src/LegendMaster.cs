using System.Linq;
using UnityEngine;

/// <summary>
/// LegendMaster
/// </summary>
public class LegendMaster : MasterBase<LegendMaster>
{
	public int LegendId { get; private set; }
	public string LegendName { get; private set; }
	public string BossName { get; private set; }
	public int CityId { get; private set; }
	public string OpenLegendIds { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static LegendMaster GetByPK(params long[] values)
	{
		// Only the first key value is used; a missing legend returns null.
		return MasterBase<LegendMaster>.Load().FirstOrDefault(d => d.LegendId == values[0]);
	}
}
