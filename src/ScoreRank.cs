/// <summary>
/// Score grades rise from D at 0 to S at 4, so numeric order follows rank.
/// </summary>
public enum ScoreRank : int
{
	D = 0,
	C = 1,
	B = 2,
	A = 3,
	S = 4,
}
