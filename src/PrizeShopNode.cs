/*
 * Shows one prize-shop entry in a scroll list and runs the flow for trading points for it.
 * ChangeData fills in the price, stock and time-limit labels, and starts a countdown that disables
 * trading when it runs out. A tap then branches on reward type: card rewards open a detail popup,
 * random rewards first fetch their reward table, and other rewards go straight to quantity
 * selection. After selection and confirmation comes a server request. On success it lowers local
 * stock, shows the result and copies the returned user state into the player and the list manager.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Network;
using NetworkModel;

public class PrizeShopNode : ListNodeBase<PrizeShopListData, PrizeShopListManager, PrizeShopScrollList> {
	#region 設定

	[Header("賞品設定")]
	[SerializeField]
	private PrizeNodeCommonData commonData;

	#endregion

	#region ノード情報

	[Header("ノード情報")]
	[SerializeField]
	private Image buttonIcon;

	[SerializeField]
	private Button nodeBaseButton;

	[SerializeField]
	private Text tradeCountLimit;

	[SerializeField]
	private Text countLimitLabel;

	[SerializeField]
	private Text noCountLabel;

	[SerializeField]
	private LimitedShopTimer timer;

	[SerializeField]
	private Text timeOver;
	#endregion

	#region 交換ボタン情報

	[SerializeField, Header("交換ボタン情報")]
	private Button tradeButton;

	[SerializeField]
	private Text tradeButtonPoint;

	#endregion

	[SerializeField]
	private Material disabledMaterial;

	[Header("タップ時のポップアップ")]
	[SerializeField]
	private Sprite popupTitleSelect;
	[SerializeField]
	private Sprite popupTitleConfirm;

	private IEnumerator timerCoroutine;

	/// <summary>
	/// Both the trade button and the node background use the same handler, so a tap anywhere on the
	/// node starts the same flow.
	/// </summary>
	protected void Start() {
		IsSelectable = true;
		tradeButton.AddTapSE();
		tradeButton.onClick.AddListener(buttonCallback);
		nodeBaseButton.AddTapSE();
		nodeBaseButton.onClick.AddListener(buttonCallback);
		UpdateData();
	}

	public void SetButtonIcon(Sprite sprite) {
		buttonIcon.sprite = sprite;
		buttonIcon.SetNativeSize();
	}

	public override void ChangeData(int dataId, IListData iData) {
		// Nodes are rebound to other entries, so the previous countdown is stopped first;
		// otherwise its expiry callback could disable this node's button for the new entry.
		timer.StopTime();
		Data = (PrizeShopListData)iData;

		toggleButton(Data.IsTradable());

		tradeButtonPoint.text = Data.Master.Price.ToString();

		tradeCountLimit.text = MessageManager.GetMessage(MessageID.PrizeShopLeftCount, Data.SupplyCount);
		// A stock of -1 means unlimited, so the remaining-count labels are swapped for the
		// no-limit label.
		var isCountNoLimit = Data.SupplyCount == -1;
		tradeCountLimit.gameObject.SetActive(!isCountNoLimit);
		countLimitLabel.gameObject.SetActive(!isCountNoLimit);
		noCountLabel.gameObject.SetActive(isCountNoLimit);

		// A deadline of 0 means no time limit; otherwise the remaining time is the deadline minus
		// the current Unix time, e.g. 1000 - 940 = 60.
		var isTimeNoLimit = Data.PrizeItem.tradeTimeLimit == 0;
		timer.gameObject.SetActive(!isTimeNoLimit);
		// Reset on every rebind so a reused node does not keep an earlier entry's time-over label.
		timeOver.gameObject.SetActive(false);
		if (!isTimeNoLimit) {
			var limit = Data.PrizeItem.tradeTimeLimit - Donuts.Common.Utility.GetUnixTime();
			// On expiry the count labels and timer are hidden, the time-over label is shown, and
			// trading is disabled without reloading the data.
			timer.SetTime(limit, () => {
				timeOver.gameObject.SetActive(true);
				timer.gameObject.SetActive(false);
				tradeCountLimit.gameObject.SetActive(false);
				countLimitLabel.gameObject.SetActive(false);
				toggleButton(false);
			});
		}

		commonData.UpdateData(Data, null);

		base.ChangeData(dataId, iData);
	}

	/// <summary>
	/// A disabled button also gets disabledMaterial on its icon, and setting the material to null
	/// restores the default.
	/// </summary>
	private void toggleButton(bool isEnable) {
		tradeButton.interactable = isEnable;

		buttonIcon.material = isEnable ? null : disabledMaterial;
	}

	/// <summary>
	/// Only the card branch adds a point check to canTrade. The random branch does its own checks
	/// inside its popup. The other branch relies on showTradePrizePopup to reject a shortage of
	/// points.
	/// </summary>
	private void buttonCallback() {

		var canTrade = Data.IsTradable();
		if (Data.RewardData.Type == RewardType.Card) {
			BasePopUp<IdolDetailPopup>.CreateInstance(popup => {
				// Folded in here so the detail popup's trade button is disabled when points are
				// below the price.
				canTrade &= listManager.PointNum >= Data.Master.Price;
				popup.Manager.SetMaster(Data.RewardData.CardMaster, popup.Show);
				popup.Manager.DisableFetchLargeImage();
				popup.Manager.ShowMessageBar(MessageID.PrizeShopIdolDetailWarning);
				popup.Manager.ShowTradeButton(canTrade, () => {
					popup.Hide();
					showTradePrizePopup();
				});
				popup.Manager.SetEvolutionButton();
			}, PopUpAlphaType.Light);
		} else if (Data.RewardData.Type == RewardType.Random) {
			showRandomPrizeConfirmPopup();
		} else {
			if (canTrade) {
				showTradePrizePopup();
			}
		}
	}

	#region ランダム

	/// <summary>
	/// Asks the server for the contents of the reward table and lists them. OK checks points and
	/// then goes straight to confirmation with a quantity of 1, skipping the quantity selection
	/// popup.
	/// </summary>
	private void showRandomPrizeConfirmPopup() {
		var request = ApiClient.Instance.MakeRequest<ResRandomRewardMain>(
			new StringParam<long>("rewardTableId", Data.RewardData.Id)
		);
		request.OnSuccess += res => {
			BasePopUp<AchieveRewardPopup>.CreateInstance(popup => {
				popup.UpdateTitle(MessageID.ButtonLabelConfirmContent);
				popup.UpdateAttention(MessageID.PrizeShopRandomDescription);
				popup.SetData(res.rewardList.Select(r => new RewardData(r)).ToList());
				popup.OkButton.GetComponentInChildren<Text>().text = MessageManager.GetMessage(MessageID.ButtonLabelTrade);
				// The OK button is enabled or disabled from IsTradable, but its point check only
				// happens when it is clicked.
				popup.OkButton.enabled = Data.IsTradable();
				popup.OkButton.onClick.AddListener(() => {
					if (Data.Master.Price > listManager.PointNum) {
						SimplePopup.OkMessageWindow(MessageManager.GetMessage(MessageID.ItemShortage, listManager.Data.Name));
					} else {
						showConfirmPopup(1);
					}
				});
				popup.Show();
			}, PopUpAlphaType.Light);
		};

		StartCoroutine(request.Connect());
	}

	#endregion

	/// <summary>
	/// defaultNum sets the quantity preselected in the popup; the confirmation popup's No button
	/// passes the last choice back here.
	/// </summary>
	private void showTradePrizePopup(long defaultNum = 1) {
		if (Data.Master.Price > listManager.PointNum) {
			SimplePopup.OkMessageWindow(MessageManager.GetMessage(MessageID.ItemShortage, listManager.Data.Name));
			return;
		}
		BasePopUp<SimplePopup>.CreateInstance(selectPopup => {
			selectPopup.AddTitle(popupTitleSelect);
			selectPopup.AddTopInformation(MessageID.PrizeShopTradeSelect, Data.Master.PrizeName);
			selectPopup.AddPrizeTradeSelectArea(Data, buttonIcon.sprite, listManager.PointNum, defaultNum);
			// OK passes on whatever quantity is currently selected in the popup's trade area.
			selectPopup.AddButton(MessageID.ButtonLabelOK, () => showConfirmPopup(selectPopup.SelectedItemNum), MessageID.ButtonLabelCancel, null, false, false, false);
		}, PopUpAlphaType.Light);
	}

	/// <summary>
	/// Yes sends the trade; No reopens the selection popup with the same quantity still selected.
	/// </summary>
	private void showConfirmPopup(long selectedItemNum) {
		BasePopUp<SimplePopup>.CreateInstance(confirmPopup => {
			confirmPopup.AddTitle(popupTitleConfirm);
			confirmPopup.AddTopInformation(MessageID.PrizeShopTradeConfirm, Data.Master.PrizeName);
			confirmPopup.AddPrizeTradeConfirmArea(Data, buttonIcon.sprite, listManager.PointNum, selectedItemNum);
			confirmPopup.AddButton(MessageID.ButtonLabelYes, () => connectResult(selectedItemNum), MessageID.ButtonLabelNo, () => showTradePrizePopup(selectedItemNum), false, false, false);
		}, PopUpAlphaType.Light);
	}

	private void connectResult(long selectedItemNum) {
		var request = ApiClient.Instance
			.MakeRequest<ResPrizeShopResult>(
				new StringParam<long>("shopPrizeId", Data.PrizeItem.shopPrizeId),
				new StringParam<long>("prizeNum", selectedItemNum)
			);

		// The default error handling is replaced so a failure shows the server's message and then
		// reopens the confirmation popup for another try.
		request.OnError -= request.DefaultError;
		request.OnError += res => {
			SimplePopup.OkMessageWindow(res.errorMessage, () => showConfirmPopup(selectedItemNum));
		};
		request.OnSuccess += res => {
			// Local stock is lowered by the traded quantity before any result is shown, e.g. 5 - 2
			// = 3; unlimited (-1) stays unchanged.
			Data.OnPurchaceItem(selectedItemNum);

			// No random reward means a normal trade. Exactly one reward of rewardType 1 plays the
			// single animation before the result. Any other random outcome shows the result
			// directly.
			if (res.randomReward == null) {
				showGotPrizePopup(res, selectedItemNum);
			// ランダム一個当てのとき（ふわっと演出で返す）
			} else if (res.randomReward.Length == 1 && res.randomReward[0].rewardType == 1) {
				SingleGachaAnimation.Play(res.randomReward[0].rewardId, obj => {
					showGotRandomPrizePopup(res);
					Destroy(obj);
				}, Rarity.None);
			} else {
				showGotRandomPrizePopup(res);
			}
		};

		StartCoroutine(request.Connect());
	}

	private void showGotPrizePopup(ResPrizeShopResult res, long selectedItemNum) {
		BasePopUp<SimplePopup>.CreateInstance(tradedPopup => {
			var message = res.isPresentBox ? MessageID.PrizeShopTradedToPresent : MessageID.PrizeShopTraded;
			if (res.levelUpFlg) {
				// The level-up animation is hooked to close so it plays only after the player
				// dismisses the result.
				tradedPopup.OnClose += listManager.AnimateLevelUp;
			}
			tradedPopup.AddTitle(popupTitleConfirm);
			tradedPopup.AddTopInformation(message, Data.Master.PrizeName);
			tradedPopup.AddPrizeTradeConfirmArea(Data, buttonIcon.sprite, listManager.PointNum, selectedItemNum);
			tradedPopup.AddButton(MessageID.ButtonLabelOK, null, MessageID.None, null, false, false, false);

			// ユーザ情報のアップデートを開く前に行うと，開くときのアニメーションが正常ではない始点になるので，いったんコールバックシチャウ
			tradedPopup.OnShow += () => {
				applyResultData(res);
			};
		}, PopUpAlphaType.Light);
	}

	// 当てたとき
	private void showGotRandomPrizePopup(ResPrizeShopResult res) {
		// Unlike the normal result popup, this one applies the result data right after Show
		// instead of waiting for OnShow.
		BasePopUp<AchieveRewardPopup>.CreateInstance(popup => {
			popup.SetData(res.randomReward.Select(r => new RewardData(r)).ToList());
			popup.UpdateTitle(MessageID.ButtonLabelResult);

			var announce = MessageManager.GetMessage(MessageID.PrizeShopRandomResult);
			if (res.isPresentBox) {
				// The present-box notice goes on its own line in red below the standard result
				// text.
				announce += "\n" + MessageManager.GetMessage(MessageID.PresentDropCardInfo).ToRed();
			}
			popup.UpdateAttention(announce);

			popup.Show();
			applyResultData(res);
		}, PopUpAlphaType.Light);
	}

	/// <summary>
	/// Copies the returned user status into the player and adds only the reward lists the server
	/// sent as non-null. It then updates the manager's event points and rebuilds the prize list
	/// from the returned categories.
	/// </summary>
	private void applyResultData(ResPrizeShopResult res) {
		Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
		// 受け取ったカード
		if (res.userCardList != null) {
			Player.Instance.AddCards(res.userCardList, true);
		}
		// 受け取ったカードのポテンシャル
		if (res.userCardPotential != null) {
			Player.Instance.AddCardPotentials(res.userCardPotential);
		}
		// 受け取ったアイテム
		if (res.userItemList != null) {
			Player.Instance.AddItems(res.userItemList);
		}
		// 受け取ったオーナメント
		if (res.userOrnamentList != null) {
			Player.Instance.AddOrnament(res.userOrnamentList);
		}
		listManager.EventPointNum = res.userStatus.consumableEventPoint;
		listManager.UpdatePrizeList(res.prizeCategoryList);
	}
}
