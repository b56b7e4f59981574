/// <summary>
/// Null checks usable as calls, so a value that may be missing from a response reads as a
/// condition.
/// </summary>
public static class NullCheckExtension
{
	public static bool IsNotNull(this object self)
	{
		return self != null;
	}
}
