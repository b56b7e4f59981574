/*
 * Scroll list for received reward entries with no members beyond its base.
 */
using UnityEngine;

public class ReceivedPresentScrollList : ScrollListBase<RewardItemListData> {
}
