/*
 * Fills the shop purchase confirmation with item name, sale count and the coin balance before and
 * after subtracting the price. It then loads the item texture and calls onFinish only after the
 * texture is assigned.
 */
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class PopupShopPurchaseConfirm : MonoBehaviour
{
	[SerializeField]
	private RawImage itemImage;
	[SerializeField]
	private Text itemName;
	[SerializeField]
	private Text purchaseNumber;
	[SerializeField]
	private PopupPartBeforeAfter coinBeforeAfter;
	

	public void SetData(ShopListData item, long coin, System.Action onFinish)
	{
		this.itemName.text = item.DetailMaster.SaleItemName;
		this.purchaseNumber.text = item.DetailMaster.SaleNum.ToString();
		coinBeforeAfter.SetData(PopupPartBeforeAfter.Type.Coin, coin, coin - item.DetailMaster.Price);
		SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(item.ItemMaster.GetItemFileName(),
				(Texture2D t) =>
				{
					this.itemImage.texture = t;
					onFinish();
				}, 1.0f);
	}
}
