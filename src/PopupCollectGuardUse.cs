/*
 * Lets the user pick how many of the item with master id 5 to use, from 1 up to maxSettableNum,
 * and writes each pick into the popup's SelectedItemNum. SetData wires taps and long taps on the
 * plus and minus buttons to one-step changes of the reactive point value. The subscription made in
 * setModel then sets which buttons are enabled, refreshes the count text and updates the popup.
 * onFinish runs only once the item texture has loaded and been assigned.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PopupCollectGuardUse : AddTakeButtonBase
{
	public const long CollectGuardId = 5;

	[SerializeField]
	private RawImage itemImage;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text numText;
	[SerializeField]
	private CanvasButton plusButton;
	[SerializeField]
	private CanvasButton minusButton;

	private ReactiveProperty<int> point = new ReactiveProperty<int>();
	/// <summary>
	/// Starting count; SetData pushes it into point only after subscribing, so the callback that
	/// sets buttons and SelectedItemNum runs for it.
	/// </summary>
	private int useNum = 1; // 最初の使用アイテム数
	private int maxSettableNum;
	private SimplePopup popup;

	public void SetData(SimplePopup popup, int maxSettableNum, Action onFinish)
	{
		
		this.popup = popup;
		this.maxSettableNum = maxSettableNum;
		var itemMasterData = ItemMaster.GetByPK(PopupCollectGuardUse.CollectGuardId);
		nameText.text = itemMasterData.ItemName;

		numText.text = this.useNum.ToString();
		
		plusButton.SetType(MessageID.ButtonLabelPlus);
		minusButton.SetType(MessageID.ButtonLabelMinus);

		plusButton.ButtonTapped += this.increaseItemNum;
		minusButton.ButtonTapped += this.decreaseItemNum;
		this.addLongTapEvent(plusButton.GetComponent<Button>(), this.increaseItemNum);
		this.addLongTapEvent(minusButton.GetComponent<Button>(), this.decreaseItemNum);

		// Must come before the next line, because the assignment to point.Value is what triggers
		// the subscribed callback.
		this.setModel();
		this.point.Value = this.useNum;
		
		ResourceManager.Instance.LoadTexture(itemMasterData.GetItemFileName(), (t) =>
		{
			this.itemImage.texture = t;
			onFinish();
		}, 1f);

	}
	private void setModel()
	{
		this.point.Subscribe(t =>
		{
			// Minus works only above 1 and plus only below the cap; with maxSettableNum 3 and t 3
			// only minus is enabled, and with a cap of 1 or less plus never enables.
			this.minusButton.IsEnabled = t > 1;
			this.plusButton.IsEnabled = t < this.maxSettableNum;
			this.numText.text = t.ToString();
			popup.SelectedItemNum = t;
		}).AddTo(this);
	}

	private void increaseItemNum()
	{
		this.addValue(1);
	}

	private void decreaseItemNum()
	{
		this.takeValue(1);
	}
	
	private void addValue(int value)
	{
		if (value < 0)
		{
			return;
		}

		// Clamped at the cap; with point 3 and maxSettableNum 3 the value stays 3.
		this.point.Value = Mathf.Min(this.point.Value + value, this.maxSettableNum);
	}

	private void takeValue(int value)
	{
		// A count of 1 is the floor: at 1 nothing changes, otherwise the result is clamped to at
		// least 1.
		if (value < 0 || this.point.Value <= 1)
		{
			return;
		}

		this.point.Value = Mathf.Max(this.point.Value - value, 1);
	}
}
