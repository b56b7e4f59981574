/*
 * Scroll-list node that shows one free-coin entry, with the coin amount in one text and its limit
 * time in another.
 */
using UnityEngine;
using UnityEngine.UI;

// 外部からCoinLimitListDataを入れてもらうやつ
// CoinLimitListDataの変更に注意
// CoinLimitListDataはCoinLimitListManagerにSetされる
// メンテする時に上述の２つを間違えない
public class CoinLimitNode : ListNodeBase<CoinLimitListData, CoinLimitListManager, CoinLimitScrollList>
{
    [SerializeField]
    private Text coinText;

    [SerializeField]
    private Text limitText;

	// スクロールビューに流すデータの差し替え
	public override void ChangeData(int dataId, IListData iData)
	{
		Data = (CoinLimitListData)iData;

        // The amount is printed as a number followed by a localized suffix taken from the message
        // table.
        coinText.text = Data.CoinDetail.limitCoin.ToString () + MessageManager.GetMessage (MessageID.CoinLimitNode);
        // limitTime is cast to int before it is converted from Unix time into the fixed date
        // pattern shown here.
        limitText.text = GameUtility.UnixTimetoDateString ((int)Data.CoinDetail.limitTime, "yyyy/MM/dd(ddd) HH:mm:ss");
        // The base call comes after the texts are filled, so the labels already match the new data
        // when the base node logic runs.
        base.ChangeData(dataId, iData);
	}
}
