/*
 * One member live skill row. CardMaster.LiveSkillMemberMaster fetches it through LiveMemberSkillId
 * and caches it.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// LiveSkillMemberMaster
/// </summary>
public class LiveSkillMemberMaster : MasterBase<LiveSkillMemberMaster>
{
	public int LiveMemberSkillId { get; private set; }
	public string SkillName { get; private set; }
	public string Description { get; private set; }
	public int Type { get; private set; }
	public int Effect { get; private set; }
	public int InvokeRate { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static LiveSkillMemberMaster GetByPK(params long[] values)
	{
		// Only the first value is read, and an empty array throws. A null result leaves
		// CardMaster's cache empty, so that lookup repeats on each access.
		return MasterBase<LiveSkillMemberMaster>.Load().FirstOrDefault(d => d.LiveMemberSkillId == values[0]);
	}
}
