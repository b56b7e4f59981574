using System.Linq;
using UnityEngine;

/// <summary>
/// DailyStoryMaster
/// </summary>
public class DailyStoryMaster : MasterBase<DailyStoryMaster>
{
	public int StoryId { get; private set; }
	public int Week { get; private set; }
	public int CityId { get; private set; }
	public string StoryName { get; private set; }
	public string AreaName { get; private set; }
	public string BgImageName { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static DailyStoryMaster GetByPK(long id)
	{
		// StoryId is the key; a missing story returns null.
		return MasterBase<DailyStoryMaster>.Load().FirstOrDefault(d => d.StoryId == id);
	}
}
