/*
 * Walks a new player through building a unit. Play runs the first story scene and points at the
 * auto-build button. Each tutorial button destroys itself when tapped, so its step runs once. The
 * balance step loads the player's cards into the slots and closes the menu, whose hide runs the
 * next scene and points at save. Outside the tutorial, the object removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using NetworkModel;

public class UnitEditTutorial : TutorialActionBase<UnitEditTutorial> {
	
	const int AdvIdFirst = 2;
	const int AdvIdAfterSetCard = 3;
	
	[SerializeField]
	Button autoEditButton;
	[SerializeField]
	Button balanceButton;
	[SerializeField]
	Button saveAndBackButton;
	
	[SerializeField]
	UnitEditAutoMenu autoEditPopup;
	[SerializeField]
	UnitEditCardManager cardManager;
	#region implemented abstract members of TutorialActionBase

	protected override void SetAction () {
		setButton(autoEditButton, autoEditPopup.Show);
		autoEditPopup.OnShow += () => {
			balanceButton.gameObject.SetActive(true);
			pointer.ShowForClickButton(balanceButton.gameObject);
		};
		setButton(balanceButton, () => {
			// SetData takes three cards per group in list order, so cards past the last group are
			// not placed.
			cardManager.SetData(Player.Instance.UserCardList.ToList());
			autoEditPopup.Hide();
		});
		autoEditPopup.OnHide += () => {
			manager.PlayADV(AdvIdAfterSetCard, () => {
				pointer.ShowForClickButton(saveAndBackButton.gameObject);
				// Reparented to this object with its world position kept, then made tappable.
				saveAndBackButton.transform.SetParent(transform, true);
				saveAndBackButton.interactable = true;
			});
		};
	}

	void setButton(Button button, System.Action action) {
		button.onClick.AddListener(() => {
			Destroy(button.gameObject);
			pointer.Hide();
			action();
		});
		button.AddTapSE();
	}
	#endregion
	
	public void Play() {
		if(manager.InTutorial) {
			manager.PlayADV(AdvIdFirst, () => {
				pointer.ShowForClickButton(autoEditButton.gameObject);
			});
			return;
		}
		Destroy(gameObject);
	}
	
	public void OnSave() {
		var player = Player.Instance;
		// The first card in the player's card list becomes the profile card before returning.
		player.UserStatus.UpdateProfileCardId(player.UserCardList[0].userCardId);
		SceneManager.Instance.Back();
	}
}
