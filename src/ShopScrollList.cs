/*
 * Scroll list for shop entries that can set its base, mask and scroll bar to fixed sizes for the
 * quantity-selection view.
 */
using UnityEngine;

public class ShopScrollList : ScrollListBase<ShopListData> {
	[SerializeField]
	private RectTransform baseRectTrans;

	[SerializeField]
	private RectTransform scrollBarRectTrans;

	[SerializeField]
	private RectTransform mask;

	/// <summary>
	/// These are fixed sizeDelta values, and the mask is slightly smaller than the base area.
	/// </summary>
	private readonly Vector2 SelectQuantityMask = new Vector2(776f, 394f);
	private readonly Vector2 SelectQuantityVec = new Vector2(790f, 395.5f);
	private readonly Vector2 SelectScrollBarRect = new Vector2(14f, 398f);

	public void SetRectTransForSelectQuantity() {
		baseRectTrans.sizeDelta = SelectQuantityVec;
		mask.sizeDelta = SelectQuantityMask;
		scrollBarRectTrans.sizeDelta = SelectScrollBarRect;
	}
}
