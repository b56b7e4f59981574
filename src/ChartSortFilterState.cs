/*
 * Holds the active clear-state filter, type filter and sort order. It turns them into a chart
 * predicate, a sort key and a sort direction. New instances start as All / all / Default through
 * Reset.
 */
using NetworkModel;
using Donuts.Common;
using System;
using System.Linq;

public class ChartSortFilterState
{
    public ChartSortFilterState()
    {
        Reset();
    }

    public ClearStateFilter ActiveClearStateFilter { get; private set; }
    public ChartType ActiveTypeFilter { get; private set; }
    public ChartSort ActiveSort { get; private set; }

    public void Reset()
    {
        SetAllState(ClearStateFilter.All, ChartType.all, ChartSort.Default);
    }

    public void SetAllState(ClearStateFilter clearState, ChartType type, ChartSort sort)
    {
        ActiveClearStateFilter = clearState;
        ActiveTypeFilter = type;
        ActiveSort = sort;
    }

    public Func<Chart, bool> GetFilter()
    {
        Func<Chart, bool> clearStateFilter = c => true;
        Func<Chart, bool> typeFilter = c => true;

        switch (ActiveClearStateFilter)
        {
            case ClearStateFilter.All :
                clearStateFilter = c => true;
                break;
            case ClearStateFilter.Selectable :
                clearStateFilter = c => c.IsSelectable;
                break;
            case ClearStateFilter.NotClear:
                // "Not cleared" means achievement index 2 has a highValue of zero. Only selectable
                // charts pass.
                clearStateFilter = c => c.userAchieveList[2].highValue == 0 && c.IsSelectable;
                break;
            case ClearStateFilter.NotScoreS:
            case ClearStateFilter.NotComboS:
            case ClearStateFilter.NotClearS:
                // These three consecutive filters map to achievement indices 0 to 2. A chart
                // passes if its rank on that achievement is below S and it is selectable.
                clearStateFilter = c => c.userAchieveList[(int)ActiveClearStateFilter - 3].highRank < (long)ScoreRank.S && c.IsSelectable; //3 is the first index of achievement of genre
                break;
        }

        // This is a bit-mask test: a chart passes when its Type shares a bit with the filter, so
        // the combined all value lets every type through.
        typeFilter = c => ((int)c.Type & (int)ActiveTypeFilter) > 0;
        // The result is the AND of the clear-state predicate and the type predicate.
        return c => clearStateFilter(c) && typeFilter(c);
    }

    public Func<Chart, object> GetSortKeySelector()
    {
        switch (ActiveSort)
        {
            case ChartSort.NameAsc :
            case ChartSort.NameDesc :
            // The key comes back as object, and IsOrderAsc decides the direction. Default orders
            // by Lineup ascending.
            return c => c.MusicMaster.ReadName;
            case ChartSort.DifficultyStarDesc :
            case ChartSort.DifficultyStarAsc :
            return c => c.Master.DifficultyStar;
            default :
            return c => c.MusicMaster.Lineup;
        }
    }

    public bool IsOrderAsc()
    {
        switch (ActiveSort)
        {
            case ChartSort.Default:
            case ChartSort.NameAsc:
            case ChartSort.DifficultyStarAsc:
                return true;
            case ChartSort.NameDesc:
            case ChartSort.DifficultyStarDesc:
            // Any sort value not listed here sorts descending.
            default:
                return false;
        }
    }
}
