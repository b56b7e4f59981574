/// <summary>
/// Filter choices over clear state; All is 0, the default value.
/// </summary>
public enum ClearStateFilter
{
	All,
	Selectable,
	NotClear,
	NotScoreS,
	NotComboS,
	NotClearS,
}
