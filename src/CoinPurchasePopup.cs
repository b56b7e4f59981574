/*
 * Fetches the coin sale data and shows it as a purchase popup. The response goes to
 * CoinPurchaseManager along with purchaseSucceededAction, and saleCoinList becomes the list rows;
 * Show runs only from the list manager's callback, after the main window is lowered by
 * ListWindowPosY.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コイン購入ポップアップ
/// </summary>
public class CoinPurchasePopup : BasePopUp<CoinPurchasePopup>
{
    /// <summary>
    /// メインウィンドウの初期ｙ座標
    /// </summary>
    private const int ListWindowPosY = 31;

    /// <summary>
    /// 購入アクション
    /// </summary>
    private System.Action purchaseSucceededAction;

    protected override void initialize()
    {

        // The close button is set up before the request starts, so it exists before the popup is
        // shown.
        setCloseButton(false);

        var request = SingletonBase<ApiClient>.Instance.MakeRequest<Res7thCoinMain>();
        request.OnSuccess += res =>
        {
            // ポップアップ表示前の処理
            CoinPurchaseManager coinPurchaseManager = main.GetComponent<CoinPurchaseManager>();
            // purchaseSucceededAction is read when the response arrives, so
            // SetPurchaseSucceededAction must be called before then for the manager to receive it.
            coinPurchaseManager.SetCoinPurchasePopupData(res, purchaseSucceededAction);
            List<CoinPurchaseListData> list = res.saleCoinList.Select(x => new CoinPurchaseListData(x)).ToList();
            CoinPurchaseListManager coinPurchaseListManager = main.GetComponent<CoinPurchaseListManager>();      // リストマネージャー
            coinPurchaseListManager.MakeListForPopup(   list, 
                                                        () => {
                                                                ListScrollRect mainWindow = base.gameObject.GetComponentInChildren<ListScrollRect>(); // メインウィンドウ
                                                                mainWindow.transform.Translate(Vector3.down * ListWindowPosY);                        // 自身を下げる
                                                                Show(); 
                                                              });
        };
        StartCoroutine(request.Connect());

    }
    /// <summary>
    /// 購入処理をセットする
    /// </summary>
    public void SetPurchaseSucceededAction(System.Action action)
    {
        this.purchaseSucceededAction = action;
    }
}
