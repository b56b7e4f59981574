/// <summary>
/// Tab positions First to Fourth, which map to zero-based indices 0 to 3.
/// </summary>
public enum TabLocation : int
{
	First = 0,
	Second = 1,
	Third = 2,
	Fourth = 3,
}
