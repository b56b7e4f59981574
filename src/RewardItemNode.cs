/*
 * Shows one reward row: the name with a count suffix, the auto-sell icon, and an icon texture that
 * is loaded asynchronously.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬アイテムのコンポーネント
/// </summary>
public class RewardItemNode : ListNodeBase<RewardItemListData, RewardItemListManager, RewardItemScrollList>
{
	/// <summary>
	/// アイテム画像
	/// </summary>
	[SerializeField]
	private RawImage itemImage;

	/// <summary>
	/// アイテム名
	/// </summary>
	[SerializeField]
	private Text itemDescription;

	/// <summary>
	/// 売却アイコンの親
	/// </summary>
	[SerializeField]
	private GameObject autoSell;

	public override void ChangeData(int dataId, IListData iData)
	{
		this.DataId = dataId;
		this.Data = (RewardItemListData)iData;

		// 選択時は普通に表示する
		this.IsSelectable = true;

		this.itemDescription.text = this.Data.RewardData.Name + " ×" + this.Data.RewardData.Num;

		this.autoSell.SetActive(this.Data.IsAutoSell);

		// 画像の読み込み
		var iconFileName = this.Data.RewardData.IconFileName;
		SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(iconFileName, tex =>
		{
			// Rows are reused while scrolling, so by the time the texture arrives this node may be
			// showing another reward. A file name that no longer matches means the load is stale,
			// and its texture is dropped.
			if (this.Data.RewardData.IconFileName != iconFileName)
			{
				return;
			}
			this.itemImage.texture = tex;
		});
	}
}
