/*
 * Shows a prize trade confirmation: points before and after paying price × count, the selected
 * count, and a coroutine that fills the possessions panel and receives onFinish.
 */
using UnityEngine;
using System;

public class PopupPrizeTradeConfirm : MonoBehaviour
{
	[Header("賞品情報")]
	[SerializeField]
	private PrizeNodeCommonData commonData;

	[SerializeField]
	[Header("所持数パネル")]
	private PopupPartBeforeAfter pointPanel;
	
	/// <summary>
	/// データをセットするMethod。
	/// </summary>
	public void SetData(PrizeShopListData data, Sprite iconSprite, long userPoint, long selectedNum, Action onFinish)
	{
		// 所持数の残数を計算。
		var afterPoint = userPoint - data.Master.Price * selectedNum;
		this.pointPanel.SetData(PopupPartBeforeAfter.Type.Icon, userPoint, afterPoint, string.Empty, iconSprite);
		this.commonData.SelectNumText.text = selectedNum.ToString();
		
		this.StartCoroutine(this.commonData.SetPossessionsPanel(data, selectedNum, onFinish));
	}
}
