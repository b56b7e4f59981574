/// <summary>
/// Values of master data flag columns.
/// </summary>
public static class MasterFlag
{
	/// <summary>
	/// DeleteFlg: 0 marks a row that is in use.
	/// </summary>
	public enum Delete
	{
		Nondeletable = 0,
	}
}
