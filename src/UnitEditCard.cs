/*
 * Makes one unit slot tappable and draggable. Tapping opens the card selector, a long tap opens
 * the card's detail popup, and dragging swaps this slot's card with the nearest slot. The card
 * manager's shared dragging icon stands in for the card while it moves, and canDrag blocks
 * dragging while the popup is open.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;
using NetworkModel;
using UnityEngine.UI;
using Event = System.Action;

public class UnitEditCard : UnitEditCardStatus, IBeginDragHandler, IDragHandler, IEndDragHandler {

	/// <summary>
	/// Compared against squared distance, so slots within about 141 units count as a drop target.
	/// </summary>
	const int ContactThreshold = 20000;

	[SerializeField]
	UnitEditManager manager;
	[SerializeField]
	UnitEditCardManager cardManager;
	[SerializeField]
	UnitEditCardSelector cardSelector;
	[SerializeField]
	Button button;
	[SerializeField]
	LongTapController longTapController;
	
	bool canDrag = true;

	protected override void Start() {
		base.Start();
		button.onClick.AddListener(() => cardSelector.Show(this));
		button.AddTapSE();
		
		longTapController.OnLongTap.AddListener(() => {
			// カードを長押し
			if(Data == null) return;
			
			canDrag = false;
			IdolDetailPopup.ShowWithTypeChangedCallback(
				Data,
				() => {
					// タイプ変更時
					setData();
					cardManager.UpdateStatus();
				},
				() => {
					// 終了時
					canDrag = true;
				});
		});
	}

	#region IBeginDragHandler implementation

	public void OnBeginDrag (PointerEventData data) {
		if(!canDrag || Data == null) return;
		
		// Long tap stays off during the drag so holding still cannot open the popup; OnEndDrag
		// turns it back on.
		longTapController.enabled = false;
		cardManager.DraggingIcon.SetData(Data.Master);
		icon.Clear();
	}
	#endregion

	#region IDragHandler implementation

	public void OnDrag (PointerEventData data) {
		if(!canDrag || Data == null) return;
		
		cardManager.DraggingIcon.transform.position = GameUtility.ConvertScreenPosToWorldPos(data.position);
	}
	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData data) {
		if(!canDrag || Data == null) return;
		
		var pos = cardManager.DraggingIcon.transform.position;
		// Parks the shared dragging icon at y 10000 once its drop position has been read.
		cardManager.DraggingIcon.transform.SetPositionY(10000f);
		longTapController.enabled = true;
		
		System.Func<UnitEditCard, float> distance = c => (c.icon.transform.position - pos).sqrMagnitude;
		var closest = cardManager.Cards.OrderBy(distance).First();
		// Dropping on itself, or too far from every slot, restores the icon cleared in
		// OnBeginDrag.
		if(closest == this || distance(closest) > ContactThreshold) {
			// 変更なし
			SetData(Data);
		}
		else {
			// データをスワップ
			var temp = closest.Data;
			closest.SetData(Data);
			SetData(temp);
			cardManager.UpdateStatus();

			manager.IsChanged = true;
		}
	}
	#endregion
}
