/*
 * Manages the shop list and swaps it between items and one item's quantity options. It sets the
 * scene back parameter and a back action so going back reloads the earlier list. It also refreshes
 * the coin status bar after purchases.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopListManager : TabListManagerBase<ShopListData, ShopScrollList> {
	[SerializeField]
	private ShopManager shopManager;

	[SerializeField]
	private NewReturner returner;

	public void UpdateListForSelectQuantity(List<ShopListData> data, System.Action callback, ItemCategory category) {
		var param = new ShopLoadParameter(category, data);
		SceneManager.Instance.ChangeBackParameter(param);
		// Captured before listDatas is replaced, so the back action reloads the list that was
		// shown before the options.
		var previousData = listDatas;
		if (returner != null) {
			returner.SetBackAction(() => {
				var shopParam = new ShopLoadParameter(category, null);
				SceneManager.Instance.ChangeBackParameter(shopParam);
				Reload(previousData, null);
			});
		}
		listDatas = data;
		Reload(listDatas, callback);
	}

	public void UpdateItemList() {
		Reload(listDatas);
		if (shopManager != null) {
			shopManager.UpdateStatusBar((int)Player.Instance.UserStatus.coin);
		}
	}

	/// <summary>
	/// 購入個数の選択を抜けるとき，戻るシーンを切り替えるアクションを削除する
	/// </summary>
	public void ResetBackAction() {
		if (returner != null) {
			returner.ResetBackAction();
		}
	}
}
