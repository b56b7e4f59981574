/*
 * Binds the generic scroll list to reward item data and adds no behaviour.
 */
using UnityEngine;

public class RewardItemScrollList : ScrollListBase<RewardItemListData>
{
}
