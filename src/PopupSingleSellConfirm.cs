/*
 * Shows the sell price with thousands separators and gold before and after the sale.
 */
using System;
using System.Linq;
using Donuts;
using Donuts.Common;
using Donuts.Datas;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupSingleSellConfirm : MonoBehaviour
{
	[SerializeField]
	private Text sellPriceText;
	[SerializeField]
	private PopupPartBeforeAfter beforeAfter;
	

	public void SetData(int sellPrice, int playerGold)
	{
		this.sellPriceText.text = sellPrice.ToString("#,0");
		// The after-value is capped at the server max gold, e.g. 900 gold plus a 300 sale with a
		// 1,000 cap shows 1,000.
		this.beforeAfter.SetData(PopupPartBeforeAfter.Type.Gold, playerGold, Mathf.Min(playerGold + sellPrice, ServerConstKey.MaxGold.GetValue()));
	}
}
