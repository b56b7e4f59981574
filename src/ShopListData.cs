/*
 * Builds a shop entry either from a server shop item or as a quantity option under a parent entry.
 * An option copies the parent's master, item, stock and extra info, and adds its own detail
 * master.
 */
using UnityEngine;

public class ShopListData : BaseShopListData {
	public ShopItemMaster Master { get; private set; }
	public ShopItemDetailMaster DetailMaster { get; private set; }
	public ItemMaster ItemMaster { get; private set; }
	public string[] ExtraInfo { get; private set; }

	/// <summary>
	/// Only the second constructor sets DetailMaster, so this tells quantity options apart from
	/// top-level items.
	/// </summary>
	public bool IsSelectQuantity {
		get { return DetailMaster != null; }
	}

	public ShopListData(NetworkModel.ShopItem item) {
		Master = ShopItemMaster.GetByPK(item.shopItemId);
		ItemMaster = global::ItemMaster.GetByPK(Master.ItemId);
		SupplyCount = item.supplyCount;
		ExtraInfo = item.extraInfo;
	}

	public ShopListData(ShopItemDetailMaster itemDetail, ShopListData parentData) {
		DetailMaster = ShopItemDetailMaster.GetByPK(itemDetail.ShopItemDetailId);
		Master = parentData.Master;
		ItemMaster = parentData.ItemMaster;
		SupplyCount = parentData.SupplyCount;
		ExtraInfo = parentData.ExtraInfo;
	}
}
