/*
 * Shared tap-to-popup behaviour for the sort and filter buttons. A subclass must set ActiveState
 * before calling initialize, because updateLabel reads it right away. Deciding in the popup
 * replaces and saves the state, refreshes the label, raises OnDecide and hides the popup;
 * cancelling only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class CardSortFilterButtonBase<T> : MonoBehaviour where T : ICardSortFilterState
{
    [SerializeField]
	private Button button;

    [SerializeField]
	private Text label;

	public T ActiveState { get; protected set; }

	public System.Action OnDecide;

	protected void initialize(SortFilterCategory category)
	{
		button.interactable = !TutorialManager.Instance.InTutorial;
		updateLabel();
		button.AddTapSE();
		button.onClick.AddListener(
			() =>
			{
				BasePopUp<CardSortFilterPopup>.CreateInstance(popup =>
				{
					var manager = getPopupComponent(popup);
					manager.Initialize<ICardSortFilterState>(category, newState =>
					{
						// The popup must hand back a state of type T, or this cast throws.
						ActiveState = (T)newState;
						ActiveState.Save();
						updateLabel();
						// Called without a null check, so a listener must be attached before the
						// user can decide.
						OnDecide();
						popup.Hide();
					}, popup.Hide);
					popup.Show();
				});
			}
		);
	}

	protected void setLabel(string text)
	{
		label.text = text;
	}

	protected abstract CardSortFilterPopupManagerBase getPopupComponent(CardSortFilterPopup popup);

	protected abstract void updateLabel();
}
