/*
 * Holds state shared by shop entries: a SupplyCount of -1 means unlimited stock, and a purchase
 * lowers it but never below zero.
 */
using UnityEngine;

public abstract class BaseShopListData : IListData {

	public bool IsSelected { get; set; }
	public bool IsPickuped { get; set; }
	public long SupplyCount { get; protected set; }

	public void OnPurchaceItem(long getCount = 1) {
		if (SupplyCount == -1) {
			return;
		}

		SupplyCount = Mathf.Max(0, (int)(SupplyCount - getCount));
	}
}
