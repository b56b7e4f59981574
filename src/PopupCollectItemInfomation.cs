/*
 * Shows one collection item's name from its master entry and the user's held count, then loads the
 * item texture and calls onFinish only after the texture is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupCollectItemInfomation : MonoBehaviour
{
	[SerializeField]
	private RawImage itemImage;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text numText;
	public void SetData(NetworkModel.UserCollectionItem data, Action onFinish)
	{
		var collectionItemMasterData = CollectionItemMaster.GetByPK(data.collectionItemId);

		this.nameText.text = collectionItemMasterData.CollectionItemName;
		this.numText.text = data.retentionNum.ToString();

		ResourceManager.Instance.LoadTexture(collectionItemMasterData.GetItemFileName(), (t) =>
		{
			this.itemImage.texture = t;
			onFinish();
		}, 1f);
	}
}
