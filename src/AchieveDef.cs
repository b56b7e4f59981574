/// <summary>
/// Achievement kinds and ranks; rank values rise from none through c, b, a to s.
/// </summary>
public enum AchieveType
{
	score,
	combo,
	clear
}

public enum AchieveRank
{
	none,
	c,
	b,
	a,
	s
}
