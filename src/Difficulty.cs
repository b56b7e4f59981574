/// <summary>
/// Difficulty levels, with none at 0, then easy up to panic at 4.
/// </summary>
public enum Difficulty
{
	none,
	easy,
	normal,
	hard,
	panic,
}
