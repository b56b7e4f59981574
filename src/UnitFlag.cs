/// <summary>
/// Unit roles: None at 0, with distinct power-of-two values 1, 2 and 4.
/// </summary>
public enum UnitFlag : int
{
	None = 0,
	Main = 1,
	Appeal = 2,
	Defense = 4,
}
