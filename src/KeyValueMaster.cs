using System.Linq;
using UnityEngine;

/// <summary>
/// KeyValueMaster
/// </summary>
public class KeyValueMaster : MasterBase<KeyValueMaster>
{
	public string Key { get; private set; }
	public int Value { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static KeyValueMaster GetByPK(string value)
	{
		// Key matching uses exact, case-sensitive string equality; an unknown key returns null.
		return MasterBase<KeyValueMaster>.Load().FirstOrDefault(d => d.Key == value);
	}
}
