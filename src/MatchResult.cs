/// <summary>
/// Match outcome, with None as 0 ahead of Win, Lose and Draw.
/// </summary>
public enum MatchResult
{
    None,
    Win,
    Lose,
    Draw,
}
