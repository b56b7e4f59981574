/// <summary>
/// Indexes a node's serialized heights: closed (body hidden) and open (body shown).
/// </summary>
public enum SizeID
{
	Close,
	Open,
}
