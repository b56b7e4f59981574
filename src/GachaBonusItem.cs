/*
 * Fills one bonus item popup with the item's icon, a name-and-count line and its message. The OK
 * and close buttons both hide the enclosing GachaBonusItemPopup, the first with the tap sound and
 * the second with the cancel sound.
 */
using NetworkModel;
using UnityEngine.UI;

public class GachaBonusItem : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private GachaBonusItemIcon itemIcon;

	[UnityEngine.SerializeField]
	private Text itemNameText;
	
	[UnityEngine.SerializeField]
	private Text popupMessageText;

	[UnityEngine.SerializeField]
	private Button okButton;

	[UnityEngine.SerializeField]
	private Button closeButton;


	#region Public methods

	public void SetData(BonusItem item)
	{
		// ボーナスアイテム情報 //
		itemIcon.SetData(item);
		// For example, a name "Coin" with itemNum 3 shows "Coin×3".
		itemNameText.text = string.Format("{0}×{1}", item.RewardData.Name, item.itemNum);
		popupMessageText.text = item.message;

		var popup = GetComponentInParent<GachaBonusItemPopup>();

		// OKボタン情報 //
		okButton.AddTapSE();
		okButton.onClick.AddListener(popup.Hide);

		// 閉じるボタン情報 //
		closeButton.AddCancelSE();
		closeButton.onClick.AddListener(popup.Hide);
	}

	#endregion
}
