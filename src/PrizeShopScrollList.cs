/*
 * Scroll list of prize entries that can give every created node the same button icon sprite.
 */
using UnityEngine;

public class PrizeShopScrollList : ScrollListBase<PrizeShopListData> {
	public void SetButtonIcon(Sprite sprite) {
		foreach (PrizeShopNode node in nodeInstances) {
			node.SetButtonIcon(sprite);
		}
	}
}
