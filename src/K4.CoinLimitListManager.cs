/*
 * List manager for the free-coin limit list, with one popup entry point that builds the list from
 * given rows.
 */
using System;

public class CoinLimitListManager : ListManagerBase<CoinLimitListData, CoinLimitScrollList>
{
	// ポップアップ表示に使うための初期化処理
	public void MakeListForPopup(System.Collections.Generic.List<CoinLimitListData> data, Action callback)
	{
        MakeList(data, callback, 0, 0, -1, -1, 0);
	}
}
