using System.Linq;
using UnityEngine;

/// <summary>
/// NnlivePanicMaster
/// </summary>
public class NnlivePanicMaster : MasterBase<NnlivePanicMaster>
{
	public int PanicId { get; private set; }
	public int PanicType { get; private set; }
	public string Name { get; private set; }
	public string Description { get; private set; }
	public int StartTime { get; private set; }
	public int EndTime { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static NnlivePanicMaster GetByPK(long value)
	{
		// This looks up a single PanicId; an id with no row returns null rather than throwing.
		return MasterBase<NnlivePanicMaster>.Load().FirstOrDefault(d => d.PanicId == value);
	}
}
