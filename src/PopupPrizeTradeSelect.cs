/*
 * Popup body for trading points for a prize: the user picks a quantity with plus and minus buttons
 * (tap or long press) and sees the point balance and the possession count before and after the
 * trade. SetData first works out the highest allowed quantity from points, stock and reward type.
 * It then wires the buttons and starts the possessions-panel coroutine. When that coroutine
 * completes, the quantity property is subscribed, so every change refreshes the button states, the
 * count text, the base popup's selected number and both before/after panels. onFinish runs only
 * after that first update.
 */
using System;
using Donuts.Common;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts;

/// <summary>
/// 最初のポイントと交換後のポイント、それぞれ確認することができます。
/// </summary>
public class PopupPrizeTradeSelect : AddTakeButtonBase
{
	[SerializeField, Header("賞品情報")]
	private PrizeNodeCommonData commonData;
	[SerializeField, Header("個数選択")]
	private CanvasButton plusButton;
	[SerializeField]
	private CanvasButton minusButton;
	[SerializeField, Header("所持数パネル")]
	private PopupPartBeforeAfter pointPanel;
	[SerializeField]
	private Text nextLvText;
	private PrizeShopListData data;
	/// <summary>
	/// Holds the selected quantity, not a point balance; every change runs tradeModelBehaviour once
	/// the subscription in SetData exists.
	/// </summary>
	private ReactiveProperty<long> point = new ReactiveProperty<long>();
	private long currentTradePoint;
	private long afterTradePoint;
	private int maxPrizeNum;
	private SimplePopup basePopup;


	public void SetData(SimplePopup basePopup, PrizeShopListData data, Sprite iconSprite, long userPoint, long selectedNum, Action onFinish)
	{
		this.basePopup = basePopup;
		this.data = data;
		this.currentTradePoint = userPoint;

		setMaxPrizeNum();

		plusButton.SetType(MessageID.ButtonLabelPlus);
		minusButton.SetType(MessageID.ButtonLabelMinus);

		// ボタンを操作したら数値変えたい
		plusButton.ButtonTapped += addValue;
		minusButton.ButtonTapped += takeValue;

		// 長押し
		addLongTapEvent(plusButton.GetComponent<Button>(), addValue);
		addLongTapEvent(minusButton.GetComponent<Button>(), takeValue);

		// Starting after-value for one unit; updateAddPointData overwrites it as soon as the
		// quantity is set.
		this.afterTradePoint = this.currentTradePoint - this.data.Master.Price;

		this.pointPanel.SetData(PopupPartBeforeAfter.Type.Icon, this.currentTradePoint, this.afterTradePoint, string.Empty, iconSprite);
		this.StartCoroutine(this.commonData.SetPossessionsPanel(this.data, selectedNum, () =>
		{
			// Subscribed only inside the callback, after the possessions panel is set up, because
			// tradeModelBehaviour reads commonData.PossessionsPanel.
			this.point.Subscribe(this.tradeModelBehaviour).AddTo(this);
			this.point.Value = (int)selectedNum;
			onFinish();
		}));
	}


	private void setMaxPrizeNum()
	{
		// The cap starts as how many units the points can buy, e.g. 1,000 points at price 300
		// gives 3; a SupplyCount of -1 leaves it without a stock limit.
		this.maxPrizeNum = (int)(this.currentTradePoint / this.data.Master.Price);
		if (this.data.SupplyCount != -1)
		{
			// 売り切れ
			this.maxPrizeNum = Mathf.Min(this.maxPrizeNum,(int)this.data.SupplyCount);
		}

		switch(this.data.RewardData.Type)
		{
			case RewardType.Exp:
				UserStatus userStatus = Player.Instance.UserStatus;
				
				// Caps at the units needed to reach the next level, rounding up, e.g. nextLvExp
				// 250 with PrizeNum 100 gives ceil(2.5) = 3.
				int maxExpPrizeNum = Mathf.CeilToInt(userStatus.nextLvExp / (float)this.data.Master.PrizeNum);
				this.maxPrizeNum = Mathf.Min(this.maxPrizeNum, maxExpPrizeNum);
				break;
			case RewardType.Item:
				ItemMaster itemMaster = data.RewardData.ItemMaster;
				this.maxPrizeNum = Mathf.Min(this.maxPrizeNum, itemMaster.MaxNum);
				// Items that are not consumable are also capped by the room left, e.g. MaxNum 10
				// with 7 owned allows at most 3.
				if (!itemMaster.IsConsumeItem())
				{
					this.maxPrizeNum = Mathf.Min(this.maxPrizeNum, itemMaster.MaxNum - (int)Player.Instance.GetItemNum(itemMaster.ItemId));
				}
				// アイテムマスタの所持数も
				break;
		}
	}


	private void tradeModelBehaviour(long value)
	{
		// Minus is disabled at 1 and plus at the cap, matching the guards in takeValue and
		// addValue.
		minusButton.IsEnabled = (value > 1);
		plusButton.IsEnabled = (value < this.maxPrizeNum);
		commonData.SelectNumText.text = value.ToString();
		this.basePopup.SelectedItemNum = value;
		updateAddPointData();
		if (commonData.PossessionsPanel != null)
		{
			long current = this.data.RewardData.GetCurrentNum();
			if(this.data.RewardData.Type == RewardType.Exp)
			{
				// レベルアップ時は表示が変わるよ
				this.nextLvText.text = this.commonData.GetNextLevelText(value);
			}
			else
			{
				PopupPartBeforeAfter panel = commonData.PossessionsPanel.GetComponent<PopupPartBeforeAfter>();
				// After-value is owned plus quantity times units per prize, e.g. 5 owned, quantity
				// 3, PrizeNum 2 gives 11.
				panel.UpdateData(current, current + value * data.Master.PrizeNum);
			}
		}
	}

	private void addValue()
	{
		if (this.point.Value < this.maxPrizeNum)
		{
			addValue(this.point);
		}
	}

	private void takeValue()
	{
		if (this.point.Value > 1)
		{
			takeValue(this.point);
		}
	}

	private void updateAddPointData()
	{
		// E.g. 1,000 points, quantity 3, price 300 leaves 100.
		this.afterTradePoint = (int)this.currentTradePoint - this.point.Value * this.data.Master.Price;
		pointPanel.UpdateData(this.currentTradePoint, this.afterTradePoint);
	}
}
