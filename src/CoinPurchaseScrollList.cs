/*
 * Scroll list for coin-purchase rows. On Awake, if the scene's CoinPurchaseManager has
 * IgnoreInitialize set, it resizes its parent Mask to a fixed 790 by 420.
 */
using UnityEngine;

public class CoinPurchaseScrollList : ScrollListBase<CoinPurchaseListData> {
    private readonly Vector2 PurchasePopUpMaskSize = new Vector2(790, 420);
    // Use this for initialization
    void Awake () {
        //通常はポップアップを開くため
        CoinPurchaseManager cpm = FindObjectOfType<CoinPurchaseManager>();
        if(cpm.IgnoreInitialize)
        {
            UnityEngine.UI.Mask mask = GetComponentInParent<UnityEngine.UI.Mask>();
            mask.GetComponent<RectTransform>().sizeDelta = PurchasePopUpMaskSize;
        }
    }
}
