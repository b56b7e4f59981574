/*
 * Sort counterpart of the filter button: it creates a CardSortState for the category and shows the
 * text of the current order condition as its label.
 */
using UnityEngine;

public class CardSortButton : CardSortFilterButtonBase<CardSortState>
{
	public void Initialize(SortFilterCategory category)
	{
		ActiveState = new CardSortState(category);
		initialize(category);
	}

	protected override void updateLabel()
	{
		var text = ActiveState.ActiveSetting.OrderCondition.GetText();
		setLabel(text);
	}

	#region 実装

	protected override CardSortFilterPopupManagerBase getPopupComponent(CardSortFilterPopup popup)
	{
		return popup.GetComponentInChildren<CardSortPopupManager>();
	}

	#endregion
}
