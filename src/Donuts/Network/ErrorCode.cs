namespace Donuts.Network
{
	/// <summary>
	/// Any other code cast to ErrorCode is legal but matches no member.
	/// </summary>
	public enum ErrorCode : int
	{
		VersionUp = 304,
		Maintenance = 305,
		SNSNotUser = 1003,
	}
}
