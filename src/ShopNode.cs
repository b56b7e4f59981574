/*
 * Shows one shop entry and handles buying it with coins. A top-level item replaces the list with
 * its quantity options. An option opens a purchase confirmation, or offers the coin purchase scene
 * when coins are short. A successful purchase lowers local stock and copies the returned status
 * and items into the player. It then shows a receipt and reloads the list.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Donuts.Network;
using NetworkModel;

public class ShopNode : ListNodeBase<ShopListData, ShopListManager, ShopScrollList> {
	[SerializeField]
	private Text itemName;

	[SerializeField]
	private Text number;

	[SerializeField]
	private Text price;

	[SerializeField]
	private RawImage itemImage;

	[SerializeField]
	private Text info;

	[SerializeField]
	private CanvasButton button;

	protected void Start() {
		IsSelectable = true;
		// Tapping the button and clicking the node (OnPointerClick) both lead to selectAction.
		button.ButtonTapped += selectAction;
		UpdateData();
	}

	private void createPurchasePopup() {
		BasePopUp<SimplePopup>.CreateInstance(popup => {
			popup.AddTitle();
			popup.AddTopInformation(MessageID.ShopNodeTopInformation);
			popup.AddShopPurchaseConfirmArea(Data, Player.Instance.UserStatus.coin);
			popup.AddButton(MessageID.ButtonLabelYes, () => {
				var request = ApiClient.Instance.MakeRequest<ResShopResult>(
					new StringParam<long>("saleItemId", Data.DetailMaster.ShopItemDetailId),
					new StringParam<long>("shopType", (long)ShopManager.ShopType.Normal)
				);
				request.OnSuccess += res => {
					// Stock drops by exactly one per purchase whichever option was bought, e.g. 3
					// becomes 2; unlimited (-1) stays.
					Data.OnPurchaceItem();

					// Read before the status copy so the receipt popup is built from the balance
					// held before the purchase.
					var oldCoinNum = Player.Instance.UserStatus.coin;
					Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
					Player.Instance.AddItems(res.userItemList);
					BasePopUp<SimplePopup>.CreateInstance(purchasedPopup => {
						purchasedPopup.AddTopInformation(MessageID.ShopNodePurchasedMessage);
						purchasedPopup.AddShopPurchaseConfirmArea(Data, oldCoinNum);
						purchasedPopup.AddButton(MessageID.ButtonLabelOK, null, MessageID.None, null, false, false, false);
					}, PopUpAlphaType.Light);
					listManager.UpdateItemList();
				};
			
				StartCoroutine(request.Connect());
			}, MessageID.ButtonLabelNo, null, false, false, false);
		}, PopUpAlphaType.Light);
	}

	public override void ChangeData(int dataId, IListData iData) {
		Data = (ShopListData)iData;

		var master = Data.Master;
		var detail = Data.DetailMaster;

		// Quantity options take name, price and description from their detail master; top-level
		// items use the shop master.
		var name = Data.IsSelectQuantity ? detail.SaleItemName : master.ShopItemName;
		var price = Data.IsSelectQuantity ? detail.Price : master.Price;
		var description = Data.IsSelectQuantity ? detail.Description : master.Description;

		name = name.ToNonBreakingSpace();
		description = description.ToNonBreakingSpace();

		var itemMaster = Data.ItemMaster;

		// ボタンを設定
		if (Data.IsSelectQuantity) {
			// An option's label shows purchase when coins cover the price and the coin-buy label
			// otherwise; top-level items always show select-quantity.
			if (Player.Instance.UserStatus.coin >= Data.DetailMaster.Price) {
				button.SetType(MessageID.ButtonLabelPurchase);
			} else {
				button.SetType(MessageID.ButtonLabelSeventhCoinBuy);
			}
		} else {
			button.SetType(MessageID.ButtonLabelSelectQuantity);
		}

		// アイテム画像をロード
		ResourceManager.Instance.LoadTexture(itemMaster.GetItemFileName(), t => {
			itemImage.texture = t;
		}, 1.0f);

		var supplyCount = Data.SupplyCount;
		var params_ = Data.ExtraInfo;
		var possess = Player.Instance.GetItemNum(itemMaster.ItemId);

		// Enabled only when stock is not zero (unlimited -1 passes) and the player holds fewer
		// than the item's maximum, e.g. 99 of 99 disables it.
		button.IsEnabled = supplyCount != 0 && possess < itemMaster.MaxNum;

		// テキストを流しこむ
		itemName.text = name;
		this.price.text = string.Format("{0} คอยน์", price);
		// The description is used as a format string: extra info supplies its arguments when
		// present, otherwise the stock count fills {0}.
		if (params_ != null) {
			info.text = string.Format(description, params_);
		} else {
			info.text = string.Format(description, supplyCount);
		}
		number.text = string.Format("{0}/{1}", possess, itemMaster.MaxNum);

		base.ChangeData(dataId, iData);
	}

	public override void OnPointerClick(PointerEventData eventData) {
		base.OnPointerClick(eventData);
		// Clicks that end a drag of the scroll view are ignored, as are clicks while the button is
		// disabled.
		if (!scrollList.ScrollRect.IsDragged) {
			if (button.IsEnabled) {
				selectAction();
			}
		}
	}

	private void selectAction() {
		if (Data.IsSelectQuantity) {
			// コインが足りている時だけ購入リストを表示する
			if (Player.Instance.UserStatus.coin >= Data.DetailMaster.Price) {
				createPurchasePopup();
			} else {
				// 不足していたらコイン購入画面に遷移させる
				BasePopUp<SimplePopup>.CreateInstance(popup => {
					popup.AddTopInformation(MessageID.GachaErrorCoinShortage);
					popup.AddButton(MessageID.ButtonLabelYes, () => {
						SceneManager.Instance.LoadScene(Scene.CoinPurchase);
					}, MessageID.ButtonLabelNo, null, false, false, false);
				}, PopUpAlphaType.Light);
			}
		} else {
			// Creates one option entry per detail master with the same ShopItemId; the reload
			// callback passed with them does nothing.
			var details = ShopItemDetailMaster.FindAll(m => {
				return m.ShopItemId == Data.Master.ShopItemId;
			});
			var addedDatas = details.Select(x => new ShopListData(x, Data)).ToList();
			listManager.UpdateListForSelectQuantity(addedDatas, () => {
				/* なにもしない */
			}, (ItemCategory)Data.Master.ShopCategory);
		}
	}
}
