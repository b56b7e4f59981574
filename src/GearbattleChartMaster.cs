using System.Linq;
using UnityEngine;

/// <summary>
/// GearbattleChartMaster
/// </summary>
public class GearbattleChartMaster : MasterBase<GearbattleChartMaster>
{
	public int Id { get; private set; }
	public string ChartName { get; private set; }
	public int Bpm { get; private set; }
	public int StartBeat { get; private set; }
	public int MaxTurn { get; private set; }
	public string FileName { get; private set; }
	public int Rate { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static GearbattleChartMaster GetByPK(long id)
	{
		// This is a single-id lookup on Id; a chart id with no row returns null, which callers
		// must handle.
		return MasterBase<GearbattleChartMaster>.Load().FirstOrDefault(d => d.Id == id);
	}
}
