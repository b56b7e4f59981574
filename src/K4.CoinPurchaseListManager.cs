/*
 * List manager for the coin purchase list. When it is built for a popup, it turns the scroll
 * list's animation off just before resources load.
 */
using System;

public class CoinPurchaseListManager : ListManagerBase<CoinPurchaseListData, CoinPurchaseScrollList>
{
    /// <summary>
    /// Set by MakeListForPopup and never cleared, so later resource loads also apply the stored
    /// animation value.
    /// </summary>
    private bool overrideHasAnimation;
    private bool hasAnimationValue;

    // ポップアップ表示に使うための初期化処理
    public void MakeListForPopup(System.Collections.Generic.List<CoinPurchaseListData> data, Action callback)
	{
        overrideHasAnimation = true;
        hasAnimationValue = false;
        MakeList(data, callback, 0, 0, -1, -1, 0);
	}

    protected override void resourceLoad(Action callback, int pickupId)
    {
        // overrideによる不具合回避のため
        if (overrideHasAnimation)
        {
            // Set here, right before the base load, so the value is in place when the load runs.
            scrollList.HasAnimation = hasAnimationValue;
        }

        base.resourceLoad(callback, pickupId);
    }
}
