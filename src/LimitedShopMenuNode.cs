/*
 * Builds a coin-priced purchase tab for one limited shop item, counts down its sale time and runs
 * the buy flow. createButtons sets up the timer and the buy button. The button opens either a
 * confirmation popup or the coin purchase popup. Confirming sends the purchase request, and its
 * success handler updates the coin count and disables the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リミテッドショップメニューノード
/// </summary>
public class LimitedShopMenuNode : GachaLikeMenuNodeBase
{
	[SerializeField]
	private LimitedShopTimer timer;

	private Button buyButton;

	protected override void createButtons(TaskQueue task, TabListMenuData dataBase)
	{
		// The explicit cast throws InvalidCastException if this node is given any other menu data
		// type.
		var data = (NetworkModel.ShopLimitedItem)dataBase;

		this.Type = PaymentType.Coin;
		this.PaymentKey = PaymentType.Coin.ToString();

		this.timer.SetTime(data.salesTimeLimit);
		var message = MessageManager.GetMessage(MessageID.ButtonLabelPurchase);
		this.buyButton = this.createButton(
			message,
			null,
			this.PaymentKey,
			this.Type,
			data.price,
			() => this.showConfirmPopup(data)
		);
		// An item already marked unbuyable gets a disabled button, and showConfirmPopup checks
		// canBuy again.
		this.buyButton.interactable = data.canBuy;
	}

	private void showConfirmPopup(NetworkModel.ShopLimitedItem data)
	{
		if (!data.canBuy) { return; }

		// With too few coins, the player is sent to buy coins instead of seeing the confirmation.
		if (this.resourceNum[this.PaymentKey] < data.price && this.Type == PaymentType.Coin)
		{
			this.showCoinPurchasePopup();
			return;
		}

		BasePopUp<SimplePopup>.CreateInstance(popup => {
			popup.AddTitle();
			popup.AddTopInformation(
				data.name + MessageManager.GetMessage(MessageID.LimitedShopConfirm) + "\n" +
				MessageManager.GetMessage(MessageID.GachaCostCoin, data.price)
			);

			var num = this.resourceNum[this.PaymentKey];
			// Shows coins before and after the purchase: 500 held with a price of 300 shows 500 →
			// 200.
			popup.AddBeforeAfterArea(
				PopupPartBeforeAfter.Type.Coin,
				num,
				num - data.price
			);

			popup.AddBottomInformation(MessageID.LimitedShopInfo, TextAnchor.MiddleLeft);

			popup.AddButton(
				MessageID.ButtonLabelYes,
				() => this.buy(data),
				MessageID.ButtonLabelNo
			);
		}, PopUpAlphaType.Light);
	}

	private void buy(NetworkModel.ShopLimitedItem data)
	{
		// shopType 2 is the same value as ShopManager.ShopType.Limited.
		var req = Donuts.Common.SingletonBase<Donuts.Network.ApiClient>.Instance.MakeRequest<NetworkModel.ResShopResult>(
			new Donuts.Network.IParamElement[]
			{
				new Donuts.Network.StringParam<long>("saleItemId", data.shopItemId),
				new Donuts.Network.StringParam<long>("shopType", 2)
			}
		);

		req.OnSuccess += (NetworkModel.ResShopResult res) =>
		{
			Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);

			// After a purchase succeeds, the button is disabled and the banner tap handler is
			// cleared, so this node offers no second purchase.
			this.buyButton.interactable = false;
			this.BannerTapped = null;
			this.resourceNum[this.PaymentKey] = res.userStatus.coin;
			this.manager.Activate(this);
			SimplePopup.OkMessageWindow(MessageID.LimitedShopResult, null);
		};

		StartCoroutine(req.Connect());
	}
}
