/*
 * Fetches the player's free-coin limit entries and shows them as a list popup. The popup is shown
 * only from the list manager's callback after the list is built, once the main window has been
 * lowered by ListWindowPosY.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 購入上限一覧ポップアップ
/// </summary>
public class CoinLimitListPopup : BasePopUp<CoinLimitListPopup>
{
    /// <summary>
    /// メインウィンドウのｙ座標
    /// </summary>
    private const int ListWindowPosY = 44;

    protected override void initialize()
    {
        var request = SingletonBase<ApiClient>.Instance.MakeRequest<ResFreeCoinDetail>();
        request.OnSuccess += res =>
        {
            // Starts empty so a null freeCoinLimitList still yields an empty list rather than a
            // null one.
            List<CoinLimitListData> list = new List<CoinLimitListData>();
            // 購入上限データがない場合があるかもしれないので、null参照エラー防止
            if (res.freeCoinLimitList != null)
            {
                list = res.freeCoinLimitList.Select(x => new CoinLimitListData(x)).ToList();
            }
            CoinLimitListManager coinLimitListManager = main.GetComponent<CoinLimitListManager>();

            // ポップアップ初期化前の処理
            coinLimitListManager.MakeListForPopup(
                        list,
                        ()     => {
                                    ListScrollRect mainWindow = base.gameObject.GetComponentInChildren<ListScrollRect>(); // メインウィンドウ
                                    mainWindow.transform.Translate(Vector3.down * ListWindowPosY);                        // 自身を下げる
                                    Show(); 
                                  });
        };
        StartCoroutine(request.Connect());

        // Runs right after the request is started, before its response arrives.
        setCloseButton(false);
    }
}
