using System.Linq;
using UnityEngine;

/// <summary>
/// LiveSkillLeaderMaster
/// </summary>
public class LiveSkillLeaderMaster : MasterBase<LiveSkillLeaderMaster>
{
	public int LiveLeaderSkillId { get; private set; }
	public string SkillName { get; private set; }
	public string Description { get; private set; }
	public int Type { get; private set; }
	public int Effect { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static LiveSkillLeaderMaster GetByPK(params long[] values)
	{
		// Only values[0] is read; an empty array throws, and an unknown id returns null.
		return MasterBase<LiveSkillLeaderMaster>.Load().FirstOrDefault(d => d.LiveLeaderSkillId == values[0]);
	}
}
