/*
 * Scroll list for LegendListData rows, adding nothing to its base.
 */
using UnityEngine;

public class LegendScrollList : ScrollListBase<LegendListData>
{
}
