/*
 * One chart row for a song, looked up by ChartId. GetByPK returns null when no row has that id.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// LiveChartNewMaster
/// </summary>
public class LiveChartNewMaster : MasterBase<LiveChartNewMaster>
{
	public int ChartId { get; private set; }
	public int MusicId { get; private set; }
	public int Difficulty { get; private set; }
	public float DifficultyStar { get; private set; }
	public int ResourceNum { get; private set; }
	public int Category { get; private set; }
	public int CampaignId { get; private set; }
	public int OpenLevel { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static LiveChartNewMaster GetByPK(long chartId)
	{
		// The int ChartId is widened to long for the comparison, so a chartId outside the int
		// range never matches.
		return MasterBase<LiveChartNewMaster>.Load().FirstOrDefault(d => d.ChartId == chartId);
	}
}
