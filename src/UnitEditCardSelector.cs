/*
 * Slides in a panel for picking a card for one slot, showing the slot's current card as before and
 * the candidate as after. Show records the target slot and lists the cards held by the other
 * filled slots. Decide writes after into the target only if it differs, and every close recomputes
 * the unit's totals.
 */
using UnityEngine;
using System;
using System.Linq;
using NetworkModel;
using UnityEngine.UI;
using uTools;
using Object = UnityEngine.Object;

public class UnitEditCardSelector : MonoBehaviour {
	
	[SerializeField]
	uTweenPosition[] tweens;
	[SerializeField]
	UnitEditManager manager;
	[SerializeField]
	UnitEditCardManager cardManager;
	[SerializeField]
	CardIconListManager listManager;
	[SerializeField]
	UnitEditComparableCardStatus before;
	[SerializeField]
	UnitEditComparableCardStatus after;
	
	[SerializeField]
	Button backButton;
	[SerializeField]
	Button removeButton;
	[SerializeField]
	Button decideButton;

	UnitEditCard target;
	
	void Start () {
		listManager.Initialize();
		
		backButton.onClick.AddListener(hide);
		backButton.AddCancelSE();
		
		removeButton.onClick.AddListener(() => {
			// Remove empties only the candidate; the slot itself changes on decide.
			after.SetData(null);
			listManager.UpdateCp(null);
		});
		removeButton.AddTapSE();

		decideButton.onClick.AddListener(() => {
			// The changed flag is set only when the chosen card differs, so deciding without a
			// change leaves it as it was.
			if(target.Data != after.Data) {
				target.SetData(after.Data);
				manager.IsChanged = true;
			}
			hide();
		});
		decideButton.AddTapSE();
	}
	
	public void Show(UnitEditCard target) {
		this.target = target;
		
		backButton.gameObject.SetActive(true);
		tweens.ForEach(t => t.Replay(PlayDirection.Forward));

		before.SetData(target.Data);
		after.SetData(target.Data);
		var cards = cardManager.Cards.Where(c => c != target && c.Data != null);
		listManager.Reload(cards.Select(c => c.Data).ToList());
	}
	
	void hide () {
		cardManager.UpdateStatus();

		backButton.gameObject.SetActive(false);
		tweens.ForEach(t => t.Replay(PlayDirection.Reverse));
	}
}
