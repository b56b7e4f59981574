/*
 * Concrete filter button that builds a CardFilterState for the given category and then runs the
 * shared base setup. Its label shows one of two messages, depending on whether all three filter
 * masks still equal their defaults.
 */
using UnityEngine;

public class CardFilterButton : CardSortFilterButtonBase<CardFilterState>
{
	public void Initialize(SortFilterCategory category)
	{
		ActiveState = new CardFilterState(category);
		initialize(category);
	}

	protected override void updateLabel()
	{
		var messageId = ActiveState.IsDefaultValue ?
			MessageID.ButtonLabelFilterOff :
			MessageID.ButtonLabelFilterOn;
		var text = MessageManager.GetMessage(messageId);
		setLabel(text);
	}

	#region 実装

	protected override CardSortFilterPopupManagerBase getPopupComponent(CardSortFilterPopup popup)
	{
		return popup.GetComponentInChildren<CardFilterPopupManager>();
	}

	#endregion
}
