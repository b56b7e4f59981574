using System.Linq;
using UnityEngine;

/// <summary>
/// StoryRewardMaster
/// </summary>
public class StoryRewardMaster : MasterBase<StoryRewardMaster>
{
	public int StoryRewardId { get; private set; }
	public int StoryId { get; private set; }
	public int UserTypeId { get; private set; }
	public int RewardType { get; private set; }
	public int RewardId { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static StoryRewardMaster GetByPK(long storyRewardId)
	{
		// The lookup is by the reward id, not StoryId; an unknown reward id returns null rather
		// than throwing.
		return MasterBase<StoryRewardMaster>.Load().FirstOrDefault(d => d.StoryRewardId == storyRewardId);
	}
}
