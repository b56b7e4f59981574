using System.Linq;
using UnityEngine;

/// <summary>
/// StoryMaster
/// </summary>
public class StoryMaster : MasterBase<StoryMaster>
{
	public int StoryId { get; private set; }
	public int CityId { get; private set; }
	public string AreaName { get; private set; }
	public int BeforeScenarioId { get; private set; }
	public int AfterScenarioId { get; private set; }
	public string BgImageName { get; private set; }
	public int BattleFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static StoryMaster GetByPK(long id)
	{
		// The lookup is by StoryId; an unknown id returns null and callers must handle that.
		return MasterBase<StoryMaster>.Load().FirstOrDefault(d => d.StoryId == id);
	}
}
