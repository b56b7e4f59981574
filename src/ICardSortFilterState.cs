/// <summary>
/// Card sort and filter state that exposes a single Save method.
/// </summary>
public interface ICardSortFilterState
{
	void Save();
}
