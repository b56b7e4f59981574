/// <summary>
/// Story states: None at 0, then Disable, New and Clear in order.
/// </summary>
public enum StoryStatus : int
{
	None = 0,
	Disable = 1,
	New = 2,
	Clear = 3,
}
