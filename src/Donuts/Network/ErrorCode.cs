namespace Donuts.Network
{
	/// <summary>
	/// Any other code cast to ErrorCode is legal but matches no member.
	/// </summary>
	public enum ErrorCode : int
	{
		VersionUp = 304,
		Maintenance = 305,
		/// <summary> The client's resources are older than the server needs: download them first. </summary>
		ResourceUpdate = 306,
		SNSNotUser = 1003,
	}
}
