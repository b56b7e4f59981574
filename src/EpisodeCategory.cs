/// <summary>
/// Episode categories: Main is 0, Sub is 1 and Event is 2.
/// </summary>
public enum EpisodeCategory
{
	Main,
	Sub,
	Event,
}
