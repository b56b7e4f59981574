using System.Linq;
using UnityEngine;

/// <summary>
/// CharacterMotionMaster
/// </summary>
public class CharacterMotionMaster : MasterBase<CharacterMotionMaster>
{
	public int CharacterId { get; private set; }
	public int PersonalityId { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static CharacterMotionMaster GetByPK(params long[] values)
	{
		// Characters are the key, so if several rows share a CharacterId only the first one is
		// ever returned.
		return MasterBase<CharacterMotionMaster>.Load().FirstOrDefault(d => d.CharacterId == values[0]);
	}
}
